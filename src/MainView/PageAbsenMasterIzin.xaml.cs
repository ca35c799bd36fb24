/*
 * Code-behind for a page that lists permission ("izin") form records in a paginated grid, with
 * pickers for the filter and period and a text search. Each time the page appears, loadDataFilter
 * loads the grid column settings once, then fetches the picker choices and the database key from
 * FORMIZINFILTER. It then calls LoadData, which posts the current filter, period and key to
 * FORMIZINMASTERDATA. The fetched rows go into ListDataMaster, and ListDataReport holds the subset
 * shown by footerGrid. The picker handlers and the search tap update filterLoad or periodeLoad and
 * reload, or re-filter the rows already held in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Acr.UserDialogs;
using Xamarin.Forms.Maps;
using TalsaVex.Service.Respons;
using Rg.Plugins.Popup.Services;

namespace TalsaVex.MainView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageAbsenMasterIzin : ContentPage
    {
        /// <summary>
        /// Picker choices seeded with one default entry each in the constructor, so the pickers
        /// have a value before the server replies.
        /// </summary>
        public List<Jawaban> ItemsFilter = null;
        /// <summary>
        /// Holding at most one entry doubles as the "choices not fetched yet" signal checked in
        /// loadDataFilter.
        /// </summary>
        public List<Jawaban> ItemsPeriode = null;
        /// <summary>
        /// Rows currently shown in the grid: the search result over ListDataMaster.
        /// </summary>
        public List<ReportList> ListDataReport = null;
        /// <summary>
        /// Every data row from the last successful load, kept so that a search can re-filter
        /// without calling the server.
        /// </summary>
        public List<ReportList> ListDataMaster = null;
        public bool adminIzin = false;
        public bool showAllData = false;
        public bool hasLoadSetting = false;
        public Utils.DataGridSettingColumn setting;
        /// <summary>
        /// Sent as the first load parameter; it becomes "%" when the ALL filter is chosen.
        /// </summary>
        public string filterLoad = "Staff";
        /// <summary>
        /// Period code in yyyyMM form, the same format the constructor builds for the current
        /// month.
        /// </summary>
        public string periodeLoad = "";
        /// <summary>
        /// Filter code to preselect after the choices load; it is ignored when empty or when no
        /// fetched filter has that code.
        /// </summary>
        public string LoadDefFilter { get;set; }="";
        Utils.DataGridPagination<ReportList> footerGrid;
        
            
        public PageAbsenMasterIzin()
        {
            InitializeComponent();

            Title = "Master Form Izin";
            showAllData = StaticItems.hasAkses("SHOWALLFORMIZIN");
            adminIzin = StaticItems.hasAkses("MANAGEFORMIZIN");
                       
            // Only users with MANAGEFORMIZIN get the toolbar button that opens a new request.
            if(adminIzin)
            {
                var toolbarItemTest = new ToolbarItem();
                toolbarItemTest.IconImageSource= Utils.Icon64.getIcon(Utils.Icon64.PlusCircle);
                toolbarItemTest.Clicked += BtnAddIzin_Clicked;
                ToolbarItems.Add(toolbarItemTest);
            }
            hasLoadSetting = false;
            filterLoad = "Staff";
            periodeLoad = DateTime.Now.ToString("yyyyMM");
            ListDataReport = new List<ReportList>();
            ListDataMaster = new List<ReportList>();

            ItemsFilter = new List<Jawaban>();
            ItemsFilter.Add(new Jawaban(filterLoad, "Izin Saya"));

            ItemsPeriode = new List<Jawaban>();
            ItemsPeriode.Add(new Jawaban(periodeLoad, "Bulan Ini"));
                        
            setting = new Utils.DataGridSettingColumn("FORMIZINMASTERDATA", 1);
            setting.dataGrid = dataGridIzin;
            // The pagination view wraps dataGridIzin and is the one given ItemsSource, so rows
            // reach the grid through it.
            footerGrid = new Utils.DataGridPagination<ReportList>(dataGridIzin);
                        
            layoutUtama.Children.Add(footerGrid);

            var tapSearch = new TapGestureRecognizer();
            tapSearch.Tapped += ActionSearch_Tapped;
            searchAction.GestureRecognizers.Add(tapSearch);

        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, but loadDataFilter itself decides whether anything is
            // fetched.
            loadDataFilter();
        }

        async void loadDataFilter()
        {            
            // Fetches again only on first load or when the shared refreshDataReport flag is set;
            // otherwise returning to the page keeps the existing rows.
            if(ItemsPeriode.Count <= 1 || StaticItems.refreshDataReport)
            {
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                {
                    try
                    {
                        if (!hasLoadSetting)
                        {
                            // The flag is set before the await, so column settings are requested
                            // at most once per page instance, even if that request fails.
                            hasLoadSetting = true;
                            await setting.LoadData();
                        }
                    }
                    catch { }

                    try
                    {
                        var value_data = await WebService.PostApiLoad<Jawaban>("FORMIZINFILTER");
                        var dt = value_data;
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            if (dt.result.Count > 0)
                            {
                                // The pickers are detached before their lists are cleared and then
                                // reassigned, because a plain List raises no change events and
                                // they would not otherwise show the new contents.
                                pickerStatus.ItemsSource = null;
                                pickerPeriode.ItemsSource = null;

                                ItemsFilter.Clear();
                                ItemsPeriode.Clear();

                                foreach (var row in dt.result)
                                {
                                    if (row.KodeAPI.Equals("Filter"))
                                    {
                                        // The ALL choice is listed only for users with
                                        // SHOWALLFORMIZIN access.
                                        if (row.Kode == "ALL")
                                        {
                                            if (showAllData)
                                            {
                                                ItemsFilter.Add(row);
                                            }
                                        }
                                        else
                                        {
                                            ItemsFilter.Add(row);
                                        }

                                    }
                                    else if (row.KodeAPI.Equals("Periode"))
                                    {
                                        ItemsPeriode.Add(row);
                                    }
                                    else if (row.KodeAPI.Equals("DBLOAD"))
                                    {
                                        // The database key is kept in StaticItems and sent as the
                                        // third parameter of every LoadData call.
                                        StaticItems.loadDBFormIzin = row.Keterangan;
                                    }

                                }

                                pickerStatus.ItemsSource = ItemsFilter;

                                pickerPeriode.ItemsSource = ItemsPeriode;

                            }

                            // The filter row is hidden when the user has only one choice, for
                            // example when just the default filter was returned.
                            layoutHeaderFilter.IsVisible = ItemsFilter.Count > 1;
                        }
                    }
                    catch { }
                    // filterChanged is true when selecting the default filter changed the
                    // filter; that fires FilterData_Changed, which loads the data itself, so LoadData is
                    // skipped here to avoid a second load.
                    bool filterChanged = false;
                    if (StaticItems.CekNotEmpty(LoadDefFilter))
                    {
                        foreach (var kd in ItemsFilter)
                        {
                            if (kd.Kode.Equals(LoadDefFilter))
                            {
                                string filterLama = filterLoad;
                                pickerStatus.SelectedItem = kd;
                                filterChanged = !filterLoad.Equals(filterLama);
                                break;
                            }
                        }
                    }
                    if(!filterChanged)
                    {
                        LoadData();
                    }
                }
            }            
        }

        /// <summary>
        /// Failures reported through WebService.pesan lead to a retry prompt; exceptions are
        /// swallowed with no prompt.
        /// </summary>
        async void LoadData(bool reload = false)
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {                
                try
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    // The parameters are positional, params[0] to params[2], and must stay in this
                    // order for FORMIZINMASTERDATA.
                    param.Add("params[0]", filterLoad);
                    param.Add("params[1]", periodeLoad);
                    param.Add("params[2]", StaticItems.loadDBFormIzin);

                    var value_data = await WebService.PostApiLoad<ReportList>("FORMIZINMASTERDATA", param, true);
                    var dt = value_data;
                    // Both lists are cleared before the status check, so any earlier rows are
                    // dropped even when the load fails.
                    ListDataReport.Clear();
                    ListDataMaster.Clear();
                    
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Customer : " + dt.result.Count.ToString());

                        if (dt.result.Count > 0)
                        {
                            int no = 0;
                            foreach (var row in dt.result)
                            {
                                // The first returned row describes the columns and goes to
                                // setting.addHeader; only later rows are data, so 5 rows give 1
                                // header and 4 grid rows.
                                if(no == 0)
                                {
                                    setting.addHeader(row);
                                }
                                else
                                {
                                    ListDataMaster.Add(row);
                                    ListDataReport.Add(row);
                                }
                                no++;
                            }
                        }
                        footerGrid.ItemsSource = ListDataReport;
                        layoutNoData.IsVisible = ListDataReport.Count <= 0;
                        // The settings object receives the full master list, not the searched
                        // subset.
                        setting.ListData = ListDataMaster;
                    }
                    else
                    {
                        adaErrorLoad = true;                        
                    }
                }
                catch
                {
                }
            }

            if(adaErrorLoad)
            {
                var cek = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (cek)
                {
                    // Choosing Yes starts a new load, which may prompt again if it also fails, so
                    // the user can retry any number of times.
                    LoadData();
                }
            }

        }




        private void ActionSearch_Tapped(object sender, EventArgs e)
        {
            try
            {
                string search = searchData.Text;
                // An empty search box becomes "%", which the loop treats as "copy every master
                // row".
                if(!StaticItems.CekNotEmpty(search))
                {
                    search = "%";
                }
                ListDataReport.Clear();                
                foreach (var row in ListDataMaster)
                {
                    if (search.Equals("%"))
                    {
                        ListDataReport.Add(row);
                    }
                    else
                    {
                        // Matching is delegated to ReportList.CekFilter for each row.
                        if(row.CekFilter(search))
                        {
                            ListDataReport.Add(row);
                        }
                    }
                }                
                // Reassigned even though it is the same list object, so the pagination view picks
                // up the new contents.
                footerGrid.ItemsSource = ListDataReport;
                layoutNoData.IsVisible = ListDataReport.Count <= 0;
            }
            catch
            {
            }

        }

        private async void BtnAddIzin_Clicked(object sender, EventArgs e)
        {
            // The "NEW" argument opens the request form for a new entry.
            await Navigation.PushAsync(new PageAbsenPengajuanIzin("NEW"));
        }

        
        void FilterData_Changed(object sender, EventArgs e)
        {
            try
            {
                // If nothing is selected, item is null, and the exception from item.Kode is
                // swallowed by the catch.
                var item = (Jawaban)pickerStatus.SelectedItem;
                string newLoad = item.Kode;
                // The ALL code is matched case-insensitively and sent to the server as the
                // wildcard "%".
                if (newLoad.ToLower().Equals("all"))
                {
                    newLoad = "%";
                }
                // The load runs only when the value really changes, so reselecting the current
                // filter, or setting it in code to the same value, triggers no reload.
                if (!newLoad.Equals(filterLoad))
                {
                    filterLoad = newLoad;
                    LoadData(true);
                }
            }
            catch
            {
            }
        }

        void Periode_Changed(object sender, EventArgs e)
        {
            try
            {
                var item = (Jawaban)pickerPeriode.SelectedItem;
                string newLoad = item.Kode;
                // As with the filter, an unchanged period code causes no reload.
                if (!newLoad.Equals(periodeLoad))
                {
                    periodeLoad = newLoad;
                    LoadData(true);
                }
            }
            catch
            {
            }
        }

    }
}
