/*
 * Shows one server-defined report as a paged grid, driven by per-report settings rows and the
 * report's data rows. On load, LoadQuery reads the settings once, from the StaticItems cache or
 * from REPORTACTIONDATANEW, and turns them into the hide, width, separator and filter lists and
 * the toolbar items. It then posts getReportList; the first returned row becomes the column header
 * through addHeader, and the remaining rows fill listData (the rows shown) and ListMasterCustomer
 * (the unfiltered copy that search reads from). Date changes, the filter picker and the search box
 * rebuild the shown rows. Button cells in the grid are matched back to a setting by their caption
 * and dispatched on that setting's Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Acr.UserDialogs;
using TalsaVex.Dialog;
using TalsaVex.PageBooking;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using static MelsaFen.App;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.ReportData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageReportList : ContentPage
    {
        /// <summary>
        /// Pagination footer bound to dataGridReport. LoadData, search and sort hand rows to it so
        /// the grid shows the current page.
        /// </summary>
        private DataGridPagination<ReportList> footerGrid;
        /// <summary>
        /// Rows currently shown in the grid. Search refills it from ListMasterCustomer, and export
        /// and the review and update actions read from it, so it reflects any active search text.
        /// </summary>
        private List<ReportList> listData;
        /// <summary>
        /// Full row set from the last successful getReportList. Only reloads replace it, so
        /// clearing the search can restore every row without another request.
        /// </summary>
        private List<ReportList> ListMasterCustomer;
        /// <summary>
        /// Customers fetched for the discount action, kept for the life of the page so a second tap
        /// on the same row skips the PELANGGAN request.
        /// </summary>
        private List<Customer> ListCustomer;

        /// <summary>
        /// Settings rows for this report. While it is non-empty, LoadQuery skips fetching and
        /// parsing settings again, so the derived lists below are built only once per page
        /// instance.
        /// </summary>
        List<ModelUmum> listAction;
        /// <summary>
        /// Per-column widths parsed from WIDTHCOLUMN. Kode holds the column title and CountData
        /// holds the width.
        /// </summary>
        List<ModelUmum> listColumnWidth;
        List<ModelUmum> ListFilterData;
        /// <summary>
        /// DATACOLUMNACTION settings, passed to the input page so it can build its fields for the
        /// add and input actions.
        /// </summary>
        List<ModelUmum> listColActionInput = new List<ModelUmum>();

        /// <summary>
        /// Default column width. A DEFWIDTHCOLUMN setting replaces it, and addHeader only applies
        /// it to columns when it differs from 200.
        /// </summary>
        public int defWidthColumn = 200;
        /// <summary>
        /// Filter value sent as "filter" to getReportList. It starts as the first picker entry and
        /// then follows the user's picker choice.
        /// </summary>
        public string defFilterData = "";
        private bool firstLoadPage = true;
        /// <summary>
        /// Settings code for loading picker entries from the server. It is set only when the filter
        /// layout is visible, and it is cleared before getDataFilter runs so the fetch starts once.
        /// </summary>
        public string KodeFilterData = "";

        MasterReport dataReport;
        public List<string> listColumnHide;
        public List<string> listColumnNormal;
        public List<string> listColumnSeparator;

        /// <summary>
        /// The ACTIONADD setting behind the toolbar Add button. ToolbarAdd_Clicked reads its
        /// caption, linked code and field list.
        /// </summary>
        public ModelUmum actionAddData;

        /// <summary>
        /// Set after getReportSetting succeeds, so later reloads do not refetch the picker entries.
        /// </summary>
        private bool isFilterLoaded = false;

        /// <summary>
        /// Only builds the page's state here; the first data load happens in OnAppearing.
        /// </summary>
        public PageReportList(MasterReport report)
        {
            InitializeComponent();

            dataReport = report;
            firstLoadPage = true;

            listData = new List<ReportList>();
            ListMasterCustomer = new List<ReportList>();
            listAction = new List<ModelUmum>();
            listColumnWidth = new List<ModelUmum>();
            ListFilterData = new List<ModelUmum>();
            ListCustomer = new List<Customer>();

            listColumnHide = new List<string>();
            listColumnNormal = new List<string>();
            listColumnSeparator = new List<string>();

            // Setting this flag makes the first OnAppearing call LoadQuery.
            StaticItems.refreshDataReport = true;
            Title = report.Keterangan;

            // The footer pages dataGridReport's rows, and it is added below the grid inside
            // layoutContent.
            footerGrid = new DataGridPagination<ReportList>(dataGridReport);
            layoutContent.Children.Add(footerGrid);

            // The date range row shows when the report asks for it here. Settings can also reveal
            // it later through SHOW RANGEDATE or DATERANGE.
            if (report.useRangeDate.Equals("1"))
            {
                layoutFilterDate.IsVisible = true;
            }

            // Sorting reorders listData by the column name passed as the command parameter and
            // re-pages it through the footer. A USESORTING setting other than "1" removes this
            // command.
            dataGridReport.ActionSort = new Command((s) =>
            {
                dataGridReport.FilterSort(listData, (string)s, footerGrid);

            });

        }

        /// <summary>
        /// Reloads on every appearance while StaticItems.refreshDataReport is set, which covers the
        /// first showing and returns from pages that set the flag.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (StaticItems.refreshDataReport)
            {
                LoadQuery(dataReport.Kode);
            }
        }

        /// <summary>
        /// When the grid has a dialog open, the back press closes it by resetting the filter and
        /// returns true, so the page stays. Otherwise it returns false, and normal back navigation
        /// takes place.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            bool closePage = true;
            if (dataGridReport.HasShowDialog())
            {
                dataGridReport.resetFilter();
            }
            else
            {
                closePage = false;
            }

            return closePage;
        }

        /// <summary>
        /// Loads the settings, the report rows, the optional follow-up call and the module access,
        /// each in its own try block so one failure does not stop the later steps. The loading
        /// dialog is disposed before the retry prompt or filter fetch runs. A retry clears the rows
        /// and calls this method again without awaiting it.
        /// </summary>
        private async void LoadQuery(string query)
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                string hideColumn = "";
                string normalColumn = "";

                string widthColumn = "";

                string filterdata = "";

                string separatorList = "";

                string kodeFilterdata = "";

                try
                {
                    // The settings block runs only while listAction is empty. Cached settings are
                    // used first, and the server is asked only when the cache has none for this
                    // report code.
                    if (listAction.Count <= 0)
                    {
                        listAction = StaticItems.GetReportSetting(query);
                        if (listAction.Count <= 0)
                        {
                            Dictionary<string, string> par = new Dictionary<string, string>();
                            par.Add("params[0]", query);
                            par.Add("params[1]", "1");

                            ModelUmum list = await WebService.PostApiLoad<ModelUmum>("REPORTACTIONDATANEW", par, false);


                            if (listAction.Count > 0)
                            {
                                listAction.Clear();
                            }

                            // Each row returned by the server is kept in listAction and also
                            // stored in the cache, so the next page opened for the same report can
                            // skip this request.
                            if (WebService.pesan.ToLower().Equals("success") && list.result.Count > 0)
                            {
                                foreach (ModelUmum dt in list.result)
                                {
                                    listAction.Add(dt);
                                    StaticItems.SetReportSetting(dt);
                                }
                            }
                        }


                        // One pass over the settings keyed by Type. For string settings such as
                        // HIDECOLUMN, a later row of the same Type overwrites an earlier one,
                        // while DATACOLUMNACTION rows accumulate and ACTIONADD adds one toolbar
                        // button per row.
                        foreach (ModelUmum dat in listAction)
                        {
                            if (dat.Type.Equals("HIDECOLUMN"))
                            {
                                hideColumn = dat.Data;
                            }
                            else if (dat.Type.Equals("NORMALCOLUMN"))
                            {
                                normalColumn = dat.Data;
                            }
                            else if (dat.Type.Equals("DEFWIDTHCOLUMN"))
                            {
                                try
                                {
                                    // A non-numeric value throws here and is ignored, so the width
                                    // stays at 200.
                                    defWidthColumn = Convert.ToInt32(dat.Data);
                                }
                                catch
                                {

                                }
                            }
                            else if (dat.Type.Equals("WIDTHCOLUMN"))
                            {
                                widthColumn = dat.Data;
                            }
                            else if (dat.Type.Equals("SHOW"))
                            {
                                if (dat.Data.Equals("FILTER"))
                                {
                                    layoutFilterData.IsVisible = true;
                                }
                                else if (dat.Data.Equals("FILTERDATA"))
                                {
                                    layoutFilterData.IsVisible = true;
                                }
                                else if (dat.Data.Equals("RANGEDATE"))
                                {
                                    layoutFilterDate.IsVisible = true;
                                }
                                else if (dat.Data.Equals("DATERANGE"))
                                {
                                    layoutFilterDate.IsVisible = true;
                                }

                            }
                            else if (dat.Type.Equals("FILTERDATA"))
                            {
                                filterdata = dat.Data;

                                kodeFilterdata = dat.Kode;

                            }
                            else if (dat.Type.Equals("USESORTING"))
                            {
                                // Any value other than "1" turns off header sorting by dropping
                                // the sort command.
                                if (!dat.Data.Equals("1"))
                                {
                                    dataGridReport.ActionSort = null;
                                }
                            }
                            else if (dat.Type.Equals("ACTIONADD"))
                            {
                                actionAddData = dat;
                                ToolbarItem delete = new ToolbarItem()
                                {
                                    Text = "Add",
                                };
                                delete.Clicked += ToolbarAdd_Clicked;

                                ToolbarItems.Add(delete);

                            }
                            else if (dat.Type.Equals("DATACOLUMNACTION"))
                            {
                                listColActionInput.Add(dat);

                            }
                            else if (dat.Type.Equals("EXPORTEXCEL"))
                            {
                                // Export is added only while the toolbar is still empty. If an
                                // ACTIONADD row comes earlier in the settings, its Add button
                                // already exists and no export button is created.
                                if (ToolbarItems.Count <= 0)
                                {
                                    ToolbarItem export = new ToolbarItem()
                                    {
                                        IconImageSource = Icon64.getIcon("iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAAA3klEQVR42u3bORKDQBBDUd2cfTu1HDmZcmEwScv1/wn0EhJ6JCIiIiJ6mDt3yfN723afOn/wuyF7fiLBo9vGpPmTPzVlz08hePZZc/X5i7+1ZM+vTPDqq63Z8ysSvPluW6X5u39pz55fheDDTzrqflKbyg4FAAAAAAAAAAAoACgHBgAAAAAAAAAAAAAAQFkwAAAAAAAAAABAIuAPfoyHnyY8IFSZL8Wf50jxB1I3CRXnS/FHghcJledL8YeyUvyp8gkhZb4Uf64vxT+YaAiJ86X4R0NS/LMtIiIioiK9APAmmfY9h9onAAAAAElFTkSuQmCC"),
                                    };
                                    export.Clicked += menuExport_Clicked;
                                    ToolbarItems.Add(export);
                                }
                            }
                            else if (dat.Type.Equals("SEPARATORCOLUMN"))
                            {
                                separatorList = dat.Data;
                            }
                        }

                        try
                        {
                            // WIDTHCOLUMN has the form "Name=150#Address=300", which gives the
                            // entries (Name,150) and (Address,300); spaces are removed first. An
                            // entry without "=" or with a non-numeric width throws inside the
                            // inner try and is skipped on its own.
                            string[] widthCol = widthColumn.Replace(" ", "").Split("#");
                            foreach (string columnWidth in widthCol)
                            {
                                try
                                {
                                    string[] item = columnWidth.Split("=");
                                    int widthnya = Convert.ToInt32(item[1]);
                                    listColumnWidth.Add(new ModelUmum() { Kode = item[0], Keterangan = item[0], CountData = widthnya });
                                }
                                catch
                                {

                                }

                            }
                        }
                        catch
                        {

                        }

                        try
                        {
                            // Lists are '#'-separated with spaces removed. Splitting an empty
                            // setting still gives one empty entry, so with no HIDECOLUMN row a
                            // blank header title counts as hidden in isHidenColumn.
                            string[] col = hideColumn.Replace(" ", "").Split("#");
                            foreach (string column in col)
                            {
                                listColumnHide.Add(column);
                            }

                            col = normalColumn.Replace(" ", "").Split("#");
                            foreach (string column in col)
                            {
                                listColumnNormal.Add(column);
                            }

                            col = separatorList.Replace(" ", "").Split("#");
                            foreach (string column in col)
                            {
                                listColumnSeparator.Add(column);
                            }

                        }
                        catch
                        {

                        }

                        try
                        {
                            string[] coldata = filterdata.Replace(" ", "").Split("#");
                            foreach (string column in coldata)
                            {
                                // Underscores stand for spaces, because spaces were stripped
                                // above. For example "All_Rows#Open" gives the picker entries "All
                                // Rows" and "Open", and "All Rows" becomes the default filter.
                                string item = column.Replace("_", " ");
                                ListFilterData.Add(new ModelUmum() { Kode = item, Keterangan = item });
                            }

                            if (ListFilterData.Count > 0)
                            {
                                defFilterData = ListFilterData[0].Kode;
                            }

                            pickerFilter.ItemsSource = ListFilterData;


                            if (layoutFilterData.IsVisible)
                            {
                                KodeFilterData = kodeFilterdata;
                            }
                        }
                        catch
                        {

                        }


                    }





                }
                catch
                {

                }

                try
                {
                    Dictionary<string, string> par = new Dictionary<string, string>();
                    // The date range and filter go with every request, so the server returns rows
                    // for the current picker and date choices. Dates are sent as yyyy-MM-dd.
                    par.Add("token", "YOUR_API_TOKEN");
                    par.Add("kode", query);
                    par.Add("kodestaff", MelsaFen.App.StaffLogin.KodeStaff);
                    par.Add("username", MelsaFen.App.StaffLogin.UserName);
                    par.Add("startdate", startDate.Date.ToString("yyyy-MM-dd"));
                    par.Add("enddate", endDate.Date.ToString("yyyy-MM-dd"));
                    par.Add("filter", defFilterData);

                    ReportList list = await WebService.PostApiURL<ReportList>("getReportList", par);

                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        // The old rows are dropped only after a successful response. On failure
                        // the grid keeps showing the previous data.
                        if (listData.Count > 0)
                        {
                            listData.Clear();
                        }

                        if (ListMasterCustomer.Count > 0)
                        {
                            ListMasterCustomer.Clear();
                        }

                        Global.ShowLog("RePort : " + list.result.Count.ToString());

                        if (list.result.Count > 0)
                        {
                            int i = 0;
                            foreach (ReportList data in list.result)
                            {
                                // The first returned row carries the column titles and goes to
                                // addHeader, not to the data lists. With three rows returned, one
                                // header and two data rows result.
                                if (i == 0)
                                {
                                    addHeader(data);
                                }
                                else
                                {
                                    listData.Add(data);
                                    ListMasterCustomer.Add(data);
                                }

                                i++;
                            }
                        }

                        // The empty-state message shows when only a header row, or nothing, came
                        // back.
                        messageView.IsVisible = !(listData.Count > 0);

                        dataGridReport.FilterData(listData, new CallBackMultySelect(true), footerGrid);

                    }
                    else
                    {
                        adaErrorLoad = true;
                    }

                }
                catch
                {

                }

                //Menampilkan FOllowUP
                try
                {
                    // Runs for this single report code and only on the first load of the page.
                    // Only the success status of MRASENT is used here, and a failure triggers the
                    // same retry prompt.
                    if (query.Equals("REPORT_20200727144553") && firstLoadPage)
                    {
                        firstLoadPage = false;
                        Dictionary<string, string> par = new Dictionary<string, string>();
                        par.Add("params[0]", MelsaFen.App.staffLogin.UserName);
                        par.Add("params[1]", MelsaFen.App.staffLogin.NamaLengkap);
                        par.Add("params[2]", "%");

                        Booking list = await WebService.PostApiLoad<Booking>("MRASENT", par, false);
                        if (!WebService.pesan.ToLower().Equals("success"))
                        {
                            adaErrorLoad = true;
                        }
                    }
                }
                catch
                {

                }


                try
                {
                    // Module access is fetched once when the shared list is empty. addHeader
                    // checks button access against it through ActionBtnAkses.
                    if (StaticItems.Items_ModulAkses.Count<=0)
                    {
                        await MasterData.GetModulAkses();
                    }
                }
                catch
                {

                }

            }



            if (adaErrorLoad)
            {
                // The prompt comes after the loading dialog has been disposed. Choosing Yes
                // repeats the whole load, and the settings are skipped if listAction was already
                // filled.
                bool answer = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (answer)
                {
                    listData.Clear();
                    LoadQuery(query);
                }
            }
            else if (StaticItems.CekNotEmpty(KodeFilterData))
            {
                // Picker entries from the server are fetched after the first successful load only.
                // Clearing KodeFilterData before the call keeps a later reload from starting a
                // second fetch.
                if (!isFilterLoaded)
                {
                    string KodeFilter = KodeFilterData;
                    KodeFilterData = "";
                    getDataFilter(KodeFilter);
                }
            }



        }

        /// <summary>
        /// Replaces the picker entries with Kode and Keterangan pairs from getReportSetting and
        /// resets the default filter to the first one. An empty result leaves the entries parsed
        /// from FILTERDATA in place.
        /// </summary>
        public async void getDataFilter(string kode)
        {
            Global.ShowLog("Masuk Get Data Filter");
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> par = new Dictionary<string, string>();
                    par.Add("token", "YOUR_API_TOKEN");
                    par.Add("kode", kode);
                    par.Add("staff", StaffLogin.KodeStaff);
                    par.Add("username", StaffLogin.UserName);

                    ModelUmum list = await WebService.PostApiURL<ModelUmum>("getReportSetting", par);
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        isFilterLoaded = true;
                        Global.ShowLog("DAta :  " + list.result.Count.ToString() + " <> Kode : " + kode);

                        if (list.result.Count > 0)
                        {
                            ListFilterData.Clear();
                            foreach (ModelUmum dat in list.result)
                            {
                                ListFilterData.Add(new ModelUmum() { Kode = dat.Kode, Keterangan = dat.Keterangan });
                            }

                            if (ListFilterData.Count > 0)
                            {
                                defFilterData = ListFilterData[0].Kode;
                            }

                            // ItemsSource is set to null first so the picker rebuilds from the
                            // same list instance that was just refilled.
                            pickerFilter.ItemsSource = null;
                            pickerFilter.ItemsSource = ListFilterData;

                        }
                    }

                }
                catch
                {

                }
            }

        }

        private async void ToolbarAdd_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The setting's Keterangan is the page title and KodeLinked is the code the input
                // page submits under. The fields are built only after the push, from the setting's
                // Data and the DATACOLUMNACTION rows.
                PageInputDataReport pageInput = new PageInputDataReport(actionAddData.Keterangan)
                {
                    action = actionAddData,
                    Kode = actionAddData.KodeLinked
                };
                await Navigation.PushAsync(pageInput);
                pageInput.RefreshInput(actionAddData.Data, listColActionInput);




            }
            catch
            {

            }
        }

        /// <summary>
        /// Reloads only the rows, for a filter change. It fills the same two lists as LoadQuery but
        /// gives the rows to the footer directly, and the header is rebuilt from the first row as
        /// before. On failure it asks to retry and calls itself again.
        /// </summary>
        private async void LoadData(string Kode)
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> par = new Dictionary<string, string>();
                    par.Add("token", "YOUR_API_TOKEN");
                    par.Add("kode", Kode);
                    par.Add("kodestaff", MelsaFen.App.StaffLogin.KodeStaff);
                    par.Add("username", MelsaFen.App.StaffLogin.UserName);
                    par.Add("startdate", startDate.Date.ToString("yyyy-MM-dd"));
                    par.Add("enddate", endDate.Date.ToString("yyyy-MM-dd"));
                    par.Add("filter", defFilterData);

                    ReportList list = await WebService.PostApiURL<ReportList>("getReportList", par);
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        if (listData.Count > 0)
                        {
                            listData.Clear();
                        }

                        if (ListMasterCustomer.Count > 0)
                        {
                            ListMasterCustomer.Clear();
                        }

                        Global.ShowLog("RePort : " + list.result.Count.ToString());

                        if (list.result.Count > 0)
                        {
                            int i = 0;
                            foreach (ReportList data in list.result)
                            {
                                if (i == 0)
                                {
                                    addHeader(data);
                                }
                                else
                                {
                                    listData.Add(data);
                                    ListMasterCustomer.Add(data);
                                }

                                i++;
                            }
                        }

                        messageView.IsVisible = !(listData.Count > 0);
                        footerGrid.ItemsSource = listData;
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

            if (adaErrorLoad)
            {
                bool answer = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (answer)
                {
                    listData.Clear();
                    LoadData(Kode);
                }

            }
        }

        ReportList headerData;

        /// <summary>
        /// Rebuilds the grid columns from the header row, in three groups: data columns in header
        /// order, an optional Detail button, and one button column per permitted action setting.
        /// headerData is kept for export and for the review and update actions.
        /// </summary>
        public void addHeader(ReportList head)
        {
            headerData = head;
            string[] header = head.toArray;
            dataGridReport.clearColumnHeader();
            for (int i = 0; i < header.Length; i++)
            {
                if (!isHidenColumn(header[i]))
                {
                    // A blank title that is not hidden ends the data columns, so any titles after
                    // it are not shown.
                    if (String.IsNullOrEmpty(header[i]) || String.IsNullOrWhiteSpace(header[i]))
                    {
                        break;
                    }
                    else
                    {
                        DataGridColumn column = new DataGridColumn()
                        {
                            Text = header[i] != null ? header[i] : "",
                            BindingName = "Column" + (i + 1).ToString(),
                        };

                        if (defWidthColumn != 200)
                        {
                            column.width = defWidthColumn;
                        }

                        // Any title containing "telp" becomes a tappable phone cell whose value is
                        // also its ID, so actionCallPhone_Clicked can read the number from the
                        // sender.
                        if (header[i].ToLower().Equals("notelpn") || header[i].ToLower().Contains("telp") || header[i].ToLower().Equals("telpn"))
                        {
                            column.type = TypeCell.TextClicked;
                            column.BindingID = "Column" + (i + 1).ToString();
                            column.Clicked += actionCallPhone_Clicked;
                            column.isPhone = true;
                        }

                        // A width set for this title in WIDTHCOLUMN wins over the default width
                        // set above.
                        int widthData = getWidhtColumn(header[i]);
                        if (widthData > 0)
                        {
                            column.width = widthData;
                        }

                        column.useSeparator = isSeparatorColumn(header[i]);

                        dataGridReport.AddHeader = column;
                    }
                }
            }

            // With a detail query defined, a Detail button column is added. It binds to position
            // LinkDetail plus one, so a LinkDetail of 0 binds to Column1, and actionClick receives
            // that value.
            if (!String.IsNullOrEmpty(dataReport.QueryDetail) && !String.IsNullOrWhiteSpace(dataReport.QueryDetail))
            {
                dataGridReport.AddHeader = new DataGridColumn()
                {
                    Text = "Detail",
                    BindingName = "Column" + (dataReport.LinkDetail + 1).ToString(),
                    width = 100,
                    type = TypeCell.Button,
                    Clicked = actionClick,
                };
            }


            foreach (ModelUmum data in listAction)
            {
                //hak akses
                bool akses = StaticItems.ActionBtnAkses(data.HakAkses);
                // Only settings with IsSetting "0" that the staff member may use become button
                // columns. Their binding name comes from the setting's LinkDetail, and the width
                // falls back to 120 when WIDTHCOLUMN has no entry for the caption.
                if (data.IsSetting.Equals("0") & akses)
                {
                    string BindingName = data.LinkDetail;


                    int widthColumn = getWidhtColumn(data.Keterangan);
                    if (widthColumn <= 0)
                    {
                        widthColumn = 120;
                    }

                    dataGridReport.AddHeader = new DataGridColumn()
                    {
                        Text = data.Keterangan,
                        BindingName = BindingName,
                        width = widthColumn,
                        type = TypeCell.Button,
                        Clicked = actionReportClick,

                    };
                }
            }
        }

        /// <summary>
        /// Case-insensitive match against the HIDECOLUMN names; "nama" hides a column titled
        /// "Nama".
        /// </summary>
        public bool isHidenColumn(string Column)
        {
            foreach (string data in listColumnHide)
            {
                if (data.ToLower().Equals(Column.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive match against the SEPARATORCOLUMN names. The result sets the column's
        /// useSeparator flag.
        /// </summary>
        public bool isSeparatorColumn(string Column)
        {
            try
            {
                foreach (string data in listColumnSeparator)
                {
                    if (data.ToLower().Equals(Column.ToLower()))
                    {
                        return true;
                    }
                }
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Returns the WIDTHCOLUMN width for the title, matched case-insensitively, or -1 when
        /// there is none. Callers treat any value of zero or less as no width.
        /// </summary>
        public int getWidhtColumn(string Column)
        {
            int writhnya = -1;
            try
            {
                foreach (ModelUmum mod in listColumnWidth)
                {
                    if (mod.Kode.ToLower().Equals(Column.ToLower()))
                    {
                        writhnya = mod.CountData;
                        break;
                    }
                }
            }
            catch
            {

            }
            return writhnya;
        }

        private void actionCallPhone_Clicked(object sender, EventArgs e)
        {

            // The phone number comes from the tapped cell's ClassId.
            string ReportDataKode = ((Element)sender).ClassId;
            Global.ShowLog("Call : " + ReportDataKode);

            StaticItems.CallNumber(ReportDataKode);
        }

        /// <summary>
        /// Both date pickers share this handler. A start after the end only shows a warning;
        /// otherwise the report reloads with the new range through LoadQuery.
        /// </summary>
        void OnDateSelected(object sender, DateChangedEventArgs args)
        {
            if (DateTime.Compare(startDate.Date, endDate.Date) > 0)
            {
                DisplayAlert("Warning", "Tanggal awal lebih besar dari tanggal akhir. Proses refresh data tidak dijalankan.", "Ok");
                return;
            }
            LoadQuery(dataReport.Kode);

        }

        /// <summary>
        /// Filters ListMasterCustomer into listData by the row's own CekFilter. Empty text is
        /// turned into "%", which restores every row.
        /// </summary>
        private void ActionSearch_Tapped(object sender, EventArgs e)
        {
            try
            {
                string Data = searchData.Text;
                if (!StaticItems.CekNotEmpty(Data))
                {
                    Data = "%";
                }

                listData.Clear();
                foreach (ReportList JenisProdukList in ListMasterCustomer)
                {
                    if (Data.Equals("%"))
                    {
                        listData.Add(JenisProdukList);
                    }
                    else
                    {
                        if (JenisProdukList.CekFilter(Data))
                        {
                            listData.Add(JenisProdukList);
                        }
                    }
                }

                footerGrid.ItemsSource = listData;
                messageView.IsVisible = !(listData.Count > 0);
            }
            catch
            {

            }
        }

        private void actionClick(object sender, EventArgs e)
        {

            // The ClassId holds the value of the column chosen by LinkDetail, and it is passed to
            // the detail page as the row key.
            string ReportDataKode = ((Element)sender).ClassId;
            Global.ShowLog("Data : " + ReportDataKode);

            Navigation.PushAsync(new PageReportListDetail(dataReport, ReportDataKode));
        }

        /// <summary>
        /// The sender's ClassId is the row value and its button text is the setting's caption. The
        /// caption finds the setting, case-insensitively, and its Type picks the behaviour. Every
        /// branch runs inside the outer try, so errors there end silently.
        /// </summary>
        private async void actionReportClick(object sender, EventArgs e)
        {
            string id = ((Element)sender).ClassId;
            string ket = ((Button)sender).Text;
            Global.ShowLog("Data : " + id + " <> " + ket);

            try
            {
                // When two settings share a caption, the first one in listAction is used.
                ModelUmum action = listAction.Where(arg => arg.Keterangan.ToUpper().Equals(ket.ToUpper())).FirstOrDefault();
                if (action.Type.ToUpper().Equals("ACTION"))
                {
                    bool answer = await DisplayAlert("Confirm", "Are you sure with this action?", "Yes", "No");
                    if (answer)
                    {
                        runAction(action, id);
                    }
                }
                else if (action.Type.ToUpper().Equals("ACTIONINFO"))
                {
                    bool answer = await DisplayAlert("Confirm", "Are you sure with this action?", "Yes", "No");
                    if (answer)
                    {
                        runActionInfo(action, id);
                    }
                }
                else if (action.Type.ToUpper().Equals("ACTIONREVIEW"))
                {
                    bool pakeSelasan = true;

                    var listown = new List<ModelUmum>();
                    try
                    {
                        // The tapped row is found by matching the ID against Column1 or Column2.
                        // The header titles are then paired with that row's values, skipping blank
                        // titles, to give the review list.
                        ReportList repdata = listData.Where(arg => arg.Column1.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper())).FirstOrDefault();
                        string[] dataAll = repdata.toArray;
                        string[] header = headerData.toArray;

                        for (int i = 0; i < header.Length; i++)
                        {
                            if (StaticItems.CekNotEmpty(header[i]))
                            {
                                listown.Add(new ModelUmum()
                                {
                                    Kode = header[i],
                                    Keterangan = dataAll[i],
                                });
                            }
                        }

                    }
                    catch
                    {

                    }
                    // A Data value of "0" or "noaction" opens the review page with pakeSelasan set
                    // to false.
                    if ("0".Equals(action.Data) || "noaction".Equals(action.Data))
                    {
                        pakeSelasan = false;
                    }

                    await Navigation.PushAsync(new PageActionReviewReport(listown, pakeSelasan) { action = action, Kode = id });
                }
                else if (action.Type.ToUpper().Equals("ACTIONINPUT"))
                {

                    // Input actions build their fields from the setting's Data and the
                    // DATACOLUMNACTION rows after the page is pushed, as with the toolbar Add
                    // button.
                    PageInputDataReport pageInput = new PageInputDataReport("Action Input Report")
                    {
                        action = action,
                        Kode = id
                    };
                    await Navigation.PushAsync(pageInput);
                    pageInput.RefreshInput(action.Data, listColActionInput);



                }
                else if (action.Type.ToUpper().Equals("ACTIONUPDATE"))
                {
                    // Update collects the same title and value pairs as review, so the input page
                    // can be filled with the row's current values.
                    List<ModelUmum> listreview = new List<ModelUmum>();
                    try
                    {
                        ReportList repdata = listData.Where(arg => arg.Column1.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper())).FirstOrDefault();
                        string[] dataAll = repdata.toArray;
                        string[] header = headerData.toArray;

                        for (int i = 0; i < header.Length; i++)
                        {
                            if (StaticItems.CekNotEmpty(header[i]))
                            {
                                listreview.Add(new ModelUmum()
                                {
                                    Kode = header[i],
                                    Keterangan = dataAll[i],
                                });
                            }
                        }
                    }
                    catch
                    {

                    }


                    PageInputDataReport pageInput = new PageInputDataReport("Update Report")
                    {
                        action = action,
                        Kode = id
                    };
                    await Navigation.PushAsync(pageInput);
                    pageInput.RefreshUpdate(action.Data, listColActionInput, listreview);



                }
                else if (action.Type.ToUpper().Equals("PAGE"))
                {
                    // For Type PAGE, the setting's Data names the page to open, compared in lower
                    // case. The row ID is passed as the booking code, chassis number, document or
                    // customer key.
                    if (action.Data.ToLower().Equals("pagedetailbooking"))
                    {
                        Booking item = new Booking() { Kode = id };
                        await Navigation.PushAsync(new PageBooking.PageBookingDetail(item) { IsReschadule = true });
                    }
                    else if (action.Data.ToLower().Equals("pagemrabooking"))
                    {

                        Booking item = new Booking() { Kode = id };
                        await Navigation.PushAsync(new PageBooking.PageBookingDetail(item) { });

                    }
                    else if (action.Data.ToLower().Equals("historynoka"))
                    {
                        await Navigation.PushAsync(new PageHistoryService(id, 0));
                    }
                    else if (action.Data.ToLower().Equals("bookingnow"))
                    {
                        using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                        {
                            try
                            {
                                Dictionary<string, string> par = new Dictionary<string, string>();
                                par.Add("params[0]", id);

                                // Only the first returned booking opens PageAddBooking. An empty
                                // result shows "No Data Found!".
                                Booking list = await WebService.PostApiLoad<Booking>("BOOKINGGETDATA", par,false);

                                if (WebService.pesan.ToLower().Equals("success"))
                                {
                                    bool adaData = false;

                                    if (list.result.Count > 0)
                                    {
                                        foreach (Booking dat in list.result)
                                        {
                                            adaData = true;

                                            await Navigation.PushAsync(new PageAddBooking(dat, false));
                                            break;
                                        }
                                    }

                                    if (!adaData)
                                    {
                                        await DisplayAlert("Info", "No Data Found!", "Oke");
                                    }
                                }
                                else
                                {
                                    await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                                }
                            }
                            catch (Exception ex)
                            {
                                await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                                Global.ShowLog("Gagal Simpan : " + ex.Message);
                            }
                        }
                    }
                    else if (action.Data.ToLower().Equals("pagedetaildokumen"))
                    {
                        try
                        {
                            await Navigation.PushAsync(new PageDetailDokumenUnit(id));
                        }
                        catch { }
                    }
                    else if (action.Data.ToLower().Equals("pagedetailcust"))
                    {
                        try
                        {
                            Customer cus = null;
                            try
                            {
                                // The loading dialog is disposed before the push or the alert
                                // below, so neither shows under the spinner.
                                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                                {
                                    try
                                    {
                                        Dictionary<string, string> par = new Dictionary<string, string>();
                                        par.Add("params[0]", id);
                                        Customer list = await WebService.PostApiLoad<Customer>("GETDATACUST", par, false);

                                        if (WebService.pesan.ToLower().Equals("success"))
                                        {

                                            Global.ShowLog("Customer : " + list.result.Count.ToString());
                                            if (list.result.Count > 0)
                                            {
                                                foreach (Customer Unit in list.result)
                                                {
                                                    cus = Unit;
                                                    break;
                                                }
                                            }
                                        }


                                    }
                                    catch
                                    {
                                    }

                                }
                            }
                            catch
                            {

                            }

                            if (cus != null)
                            {
                                await Navigation.PushAsync(new DetailView.PageMainDetailCust(cus));
                            }
                            else
                            {
                                await DisplayAlert("Info", "Pelanggan Tidak di temukan", "OK");
                            }


                        }
                        catch { }
                    }
                    else if (action.Data.ToLower().Equals("detailmachingunit"))
                    {
                        try
                        {
                            await Navigation.PushAsync(new Unit.PageDetailMachingUnit(id));

                        }
                        catch { }
                    }
                    else if (action.Data.ToLower().Equals("ajukandiskon"))
                    {
                        // The cache is checked first. When the customer is not cached, every
                        // returned customer is added to ListCustomer and cus ends up as the last
                        // one returned.
                        Customer cus = ListCustomer.Where(arg => arg.Kode == id).FirstOrDefault();
                        if (string.IsNullOrEmpty(cus?.Kode))
                        {
                            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                            {
                                try
                                {
                                    Dictionary<string, string> par = new Dictionary<string, string>();
                                    par.Add("params[0]", id);
                                    Customer list = await WebService.PostApiLoad<Customer>("PELANGGAN", par, false);

                                    if (WebService.pesan.ToLower().Equals("success"))
                                    {

                                        Global.ShowLog("GETCUST : " + list.result.Count.ToString());
                                        if (list.result.Count > 0)
                                        {
                                            foreach (Customer Unit in list.result)
                                            {
                                                cus = Unit;
                                                ListCustomer.Add(Unit);

                                            }
                                        }
                                    }


                                }
                                catch
                                {

                                }

                            }
                        }

                        try
                        {
                            // A customer owned by another staff member who has not yet asked for a
                            // discount is refused. The owner is refused while BolehPengajuanDiskon
                            // is "0". Otherwise the discount page opens, told whether no request
                            // exists yet. A null cus throws here and is caught.
                            if (!cus.KodeStaff.Equals(StaffLogin.KodeStaff)&&cus.SudahPengajuanDiskon.Equals("0"))
                            {
                                await DisplayAlert("Info", "Pemilik Pelanggan belum mengajuakan Diskon. Silahkan Hubungi yang bersangkutan.", "OK");
                            }
                            else if (cus.KodeStaff.Equals(StaffLogin.KodeStaff) && cus.SudahPengajuanDiskon.Equals("0") && cus.BolehPengajuanDiskon.Equals("0"))
                            {
                                await DisplayAlert("Info", "Silahkan set PLANT SPK dahulu sebelum anda melakukan pengajuan diskon.", "OK");
                            }
                            else
                            {
                                await Navigation.PushAsync(new Unit.PagePengajuanDiskon(cus, cus.SudahPengajuanDiskon.Equals("0")));
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    else if (action.Data.ToLower().Equals("fucleasingunit"))
                    {
                        try
                        {
                            await Navigation.PushAsync(new PageFUCleansingUnit() { NoRangka = id });

                        }
                        catch { }
                    }
                    else
                    {
                        // PAGE names not listed above lead to WebService.cekVersiApps.
                        WebService.cekVersiApps();
                    }
                }
                else if (action.Type.ToUpper().Equals("FOLLOWUP"))
                {

                    // The follow-up page gets the report's code and name, the row ID and the
                    // status from the setting's Data.
                    PageReportFollowUP FU = new PageReportFollowUP() {
                        ReportKode = dataReport.Kode,
                        ReportName = dataReport.Keterangan,
                        ReportDataKode = id,
                        FollowUPStatus = action.Data,
                    };
                    await Navigation.PushAsync(FU);
                }
                else if (action.Type.ToUpper().Equals("DETAIL"))
                {
                    // For DETAIL, the setting's Keterangan is passed as the list ID and its Kode
                    // as the action code.
                    string noid = action.Keterangan;
                    string noact = action.Kode;
                    await Navigation.PushAsync(new PageReminderListDetail(noid)
                    {
                        ActionKode = noact,
                        ReportKode = dataReport.Kode,
                        ReportName = dataReport.Keterangan,
                        ReportDataKode = id
                    });
                }
                else if (action.Type.ToUpper().Equals("SENDWHATSAPP"))
                {
                    MasterData.GetWhatsAppData(action, id);
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts the action code with the row ID as params[0]. It counts as success only when the
        /// transport message is "success" and the body status is "true"; then it sets
        /// adaBookingBaru and reloads the report. Otherwise StaticItems.getErrMessage turns the
        /// transport message into the text shown.
        /// </summary>
        public async void runAction(ModelUmum data, string IDData = "")
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> par = new Dictionary<string, string>();
                    par.Add("kode", data.Kode);
                    par.Add("token", "YOUR_API_TOKEN");
                    par.Add("params[0]", IDData);
                    par.Add("kodestaff", StaffLogin.KodeStaff);
                    par.Add("username", StaffLogin.UserName);

                    ResponseMain list = await WebService.PostApiURL<ResponseMain>("detailReportAction", par);

                    if (WebService.pesan.ToLower().Equals("success") && list.status.ToLower().Equals("true"))
                    {
                        StaticItems.adaBookingBaru = true;
                        Global.ShowLog("Sukses Simpan ");
                        await DisplayAlert("Success", "Success!", "Oke");
                        LoadQuery(dataReport.Kode);
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + list.pesan);

                        string omg = StaticItems.getErrMessage(WebService.pesan);
                        await DisplayAlert("Info", omg, "Oke");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Same request shape as runAction but posts to detailReportActionInfo. Only the first
        /// result's Keterangan is shown, and the report is not reloaded.
        /// </summary>
        public async void runActionInfo(ModelUmum data, string IDData = "")
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> par = new Dictionary<string, string>();
                    par.Add("kode", data.Kode);
                    par.Add("token", "YOUR_API_TOKEN");
                    par.Add("params[0]", IDData);
                    par.Add("kodestaff", StaffLogin.KodeStaff);
                    par.Add("username", StaffLogin.UserName);

                    ModelUmum list = await WebService.PostApiURL<ModelUmum>("detailReportActionInfo", par);
                    // An empty result is handled as a failure and shows the mapped error message.
                    if (WebService.pesan.ToLower().Equals("success") && list.result.Count > 0)
                    {
                        StaticItems.adaBookingBaru = true;
                        foreach(ModelUmum data1 in list.result)
                        {
                            await DisplayAlert("Success", data1.Keterangan, "Oke");
                            break;
                        }

                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + list.pesan);

                        string omg = StaticItems.getErrMessage(WebService.pesan);
                        await DisplayAlert("Info", omg, "Oke");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + ex.Message);
                }
            }
        }



        /// <summary>
        /// Stores the chosen entry's Kode as the filter and reloads only the rows through LoadData.
        /// </summary>
        private void SelectedFilterValue_Changed(object sender, EventArgs e)
        {
            ModelUmum filterdata = (ModelUmum)pickerFilter.SelectedItem;
            defFilterData = filterdata.Kode;

            LoadData(dataReport.Kode);
        }

        private async void menuExport_Clicked(object sender, EventArgs e)
        {
            // Exports only after confirmation and only when there are rows, using the header and
            // rows currently shown, so an active search narrows the export.
            bool answer = await DisplayAlert("Confirm", "Apakah anda yakin ingin Export Report ini?", "Ya", "Tidak");
            if (answer)
            {
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    ExportFile exp = new ExportFile(dataReport.Kode);

                    if (listData.Count > 0)
                    {
                        string[] header = headerData.toArray;
                        // Every header cell is exported. Columns stop at the first blank title, the
                        // same as in the grid.
                        for (int i = 0; i < header.Length; i++)
                        {
                            // Hidden columns are left out of the export. Each exported column
                            // binds by its header position, as in addHeader, and the action and
                            // Detail button columns are not exported.
                            if (!isHidenColumn(header[i]))
                            {
                                if (String.IsNullOrEmpty(header[i]) || String.IsNullOrWhiteSpace(header[i]))
                                {
                                    break;
                                }
                                else
                                {
                                    exp.Column.Add(new ExportFileData()
                                    {
                                        Text = header[i],
                                        BindingText = "Column" + (i + 1).ToString(),
                                    });
                                }
                            }
                        }

                        // The export reads listData at this moment, after any search filtering.
                        exp.ItemsSource = listData;

                        await exp.ToExcell();

                    }





                }
            }

        }

    }
}
