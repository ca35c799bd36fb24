/*
 * A Xamarin.Forms page that shows a per-staff sales report grid with a totals footer, filtered by
 * a date range, a city and either a supervisor or a sales person. The constructor builds the grid
 * columns and then, depending on report type and the logged-in staff's role, either loads the
 * report at once or first fills the supervisor and sales pickers. loadData is the one path to the
 * "reportNew" call: it fetches the city list once, posts filters taken from the date pickers and
 * the lastLoad fields, fills ListDataReport and sums each row into the single footer row through
 * AddItem. Picker and date handlers update lastLoadKota, lastLoadSPV and lastLoadSales before
 * calling loadData. Count cells open PageUtamaReportDetail through showPageDetail, which passes
 * the active filters in static fields set before that page is constructed.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using MelsaFen;
using TalsaVex.ReportData;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;

namespace TalsaVex.MainHome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    
    public partial class PageUtamaReport : ContentPage
    {
        /// <summary>
        /// Write-only; setting it simply replaces the page Title.
        /// </summary>
        public string TitlePage { set { Title = value; } }
        /// <summary>
        /// Rows bound to the grid; cleared and refilled on every successful or failed report load.
        /// </summary>
        private List<Report> ListDataReport;
        /// <summary>
        /// Holds exactly one Report after each load, a zeroed row from newData that AddItem keeps
        /// adding column totals into.
        /// </summary>
        private List<Report> ListFooterData;
        /// <summary>
        /// Staff from "SALESSPV" whose Jabatan is not "SALES"; for report type 1 an "ALL SPV" entry
        /// with code "%" sits at index 0.
        /// </summary>
        private List<Sales> ListSupervisor;
        private List<Sales> ListSales;
        /// <summary>
        /// Every "SALES" staff member, kept unfiltered so ListSales can be rebuilt for whichever
        /// supervisor is picked.
        /// </summary>
        private List<Sales> ListMainSales;
        /// <summary>
        /// City entries for pickerKota; only fetched while the list is empty, so it is loaded once
        /// per page instance.
        /// </summary>
        private List<ModelUmum> listKota;
        /// <summary>
        /// Filters of the last load, where "%" means all; an empty lastLoadKota is sent as "%".
        /// </summary>
        public string lastLoadKota = "", lastLoadSPV = "", lastLoadSales = "";
        /// <summary>
        /// 0 gives the "Sales" report with four extra columns, 1 the "Per Unit" report, matching
        /// the DataTitle indices.
        /// </summary>
        public int reportType;
        public string[] DataTitle = new string[] { "Sales", "Per Unit" };
        /// <summary>
        /// Unit code sent in the last type 1 request, handed to the detail page; for type 0 it
        /// stays empty.
        /// </summary>
        string kodeSalesLoad = "";
        public PageUtamaReport(int typeReport = 0)
        {
            InitializeComponent();

            // The default title stays when typeReport has no DataTitle entry: for example
            // typeReport 2 throws on the index, the catch swallows it and "Report Sales" remains.
            this.Title = "Report Sales";
            try
            {
                this.Title = "Report " + DataTitle[typeReport];
            }
            catch { }

            reportType = typeReport;
            ListDataReport = new List<Report>();
            ListFooterData = new List<Report>();
            ListSupervisor = new List<Sales>();
            ListMainSales = new List<Sales>();
            ListSales = new List<Sales>();
            listKota = new List<ModelUmum>();
            // Tapping a supervisor in the overlay list selects the same position in pickerSPV.
            listviewSPV.ItemSelected += OnItemSelected;

            // Both dates are capped at today so no future range can be picked.
            startDate.MaximumDate = DateTime.Now;
            endDate.MaximumDate = DateTime.Now;




            // Columns appear in the order AddHeader is assigned. Each TextClicked column carries
            // UserName as BindingID, which the click handlers read back from the button's ClassId,
            // while the button text holds the count.
            dataGridReport.AddHeader = new DataGridColumn { Text = "Nama", BindingName = "NamaLengkap", width = 180 };
            dataGridReport.AddHeader = new DataGridColumn { Text = "LEADS", BindingName = "LEADS", width = 100, BindingID = "UserName", type = TypeCell.TextClicked, Clicked = actionSuspectClick };
            dataGridReport.AddHeader = new DataGridColumn { Text = "PROSPECT", BindingName = "PROSPECT", width = 100, BindingID = "UserName", type = TypeCell.TextClicked, Clicked = actionProspectClick };
            dataGridReport.AddHeader = new DataGridColumn { Text = "HP LOW", BindingName = "HOTPROSPECTLOW", width = 100, BindingID = "UserName", type = TypeCell.TextClicked, Clicked = actionHPLowClick };
            dataGridReport.AddHeader = new DataGridColumn { Text = "HP MEDIUM", BindingName = "HOTPROSPECTMED", width = 100, BindingID = "UserName", type = TypeCell.TextClicked, Clicked = actionHPMediumClick };
            dataGridReport.AddHeader = new DataGridColumn { Text = "HP HIGH", BindingName = "HOTPROSPECTHIGH", width = 100, BindingID = "UserName", type = TypeCell.TextClicked, Clicked = actionHPHighClick };
            dataGridReport.AddHeader = new DataGridColumn { Text = "SPK", BindingName = "SPK", width = 100, BindingID = "UserName", type = TypeCell.TextClicked, Clicked = actionSpkClick };
            dataGridReport.AddHeader = new DataGridColumn { Text = "BATAL SPK", BindingName = "BATALSPK", width = 100, BindingID = "UserName", type = TypeCell.TextClicked, Clicked = actionBatalSPKClick };
            dataGridReport.AddHeader = new DataGridColumn { Text = "SELESAI", BindingName = "LUNAS", width = 100, BindingID = "UserName", type = TypeCell.TextClicked, Clicked = actionSelesaiClick };


            // Only report type 0 gets the FOLLOW UP, PLANSPK, SUSPEND and STOP FOLLOWUP columns.
            if (reportType == 0)
            {
                dataGridReport.AddHeader = new DataGridColumn { Text = "FOLLOW UP", BindingName = "FOLLOWUP", width = 100, BindingID = "UserName", type = TypeCell.TextClicked, Clicked = actionFollowUPClick };
            }
            if (reportType == 0)
            {
                dataGridReport.AddHeader = new DataGridColumn { Text = "PLANSPK", BindingName = "PLANTSPK", width = 100, BindingID = "UserName", type = TypeCell.TextClicked, Clicked = actionPlatSPKClick };
            }
            if (reportType == 0)
            {
                // SUSPEND and STOP FOLLOWUP share actionClickPublic with useHeaderID set; that
                // handler splits the ClassId at "#" and takes part 0 as status and part 1 as user
                // id.
                dataGridReport.AddHeader = new DataGridColumn { Text = "SUSPEND", BindingName = "SUSPEND", width = 100, BindingID = "UserName", type = TypeCell.TextClicked, Clicked = actionClickPublic, useHeaderID = true };
            }
            if (reportType == 0)
            {
                dataGridReport.AddHeader = new DataGridColumn { Text = "STOP FOLLOWUP", BindingName = "STOPFU", width = 100, BindingID = "UserName", type = TypeCell.TextClicked, Clicked = actionClickPublic, useHeaderID = true };
            }

            // The Detail button opens the detail page with status "%", i.e. every status, and
            // skips the count check the other columns make.
            dataGridReport.AddHeader = new DataGridColumn { Text = "Detail", BindingName = "UserName", width = 100, type = TypeCell.Button, Clicked = actionClick };
            dataGridReport.ShowFooter = true;

            // True when Jabatan is "SALES" or "SUPERVISOR" in any case; if staffLogin or Jabatan
            // is null the exception is swallowed and the flag stays false.
            bool bolSales = false;
            try
            {
                bolSales = App.staffLogin.Jabatan.ToUpper().Equals("SALES") || App.staffLogin.Jabatan.ToUpper().Equals("SUPERVISOR");
            }
            catch { }

            // Type 1 has three paths: App.isSales loads at once for the user's own code; sales or
            // supervisor staff get the sales picker only; everyone else gets both pickers.
            if (reportType == 1)
            {
                if (App.isSales)
                {
                    lastLoadSales = App.staffLogin?.kodesales;
                    layoutHeader.IsVisible = false;
                    // Because reportType is 1, loadData leaves lastLoadSPV alone and sends
                    // lastLoadSales as "unit"; "model-unit" is sent as the "staff" and city
                    // parameter.
                    loadData("model-unit");
                }
                else if (bolSales)
                {

                    layoutHeader.IsVisible = false;
                    layoutHeaderSales.IsVisible = true;
                    // Filling the pickers sets SelectedIndex, which fires their change handlers,
                    // and those handlers start the report load.
                    LoadSupervisorAndSales();
                }
                else
                {
                    layoutHeaderSales.IsVisible = true;
                    LoadSupervisorAndSales();
                }
            }
            else
            {
                // Only type 0 shows the city filter.
                layoutHeaderKota.IsVisible = true;
                // The Note column is added last, after Detail, and only when the user has
                // "ADDNOTESALES" access.
                if (StaticItems.hasAkses("ADDNOTESALES"))
                {
                    dataGridReport.AddHeader = new DataGridColumn { Text = "Note", BindingName = "UserName", width = 100, type = TypeCell.Button, Clicked = actionNoteClick };
                }
                // Sales and supervisor staff see only their own code and get a Reload toolbar
                // item; others must first choose a supervisor from the overlay list.
                if (bolSales)
                {
                    layoutHeader.IsVisible = false;
                    var ItemReload = new ToolbarItem();
                    ItemReload.Text = "Reload";
                    ItemReload.Clicked += ToolbarItemReload_Clicked;
                    this.ToolbarItems.Add(ItemReload);
                    loadData(App.staffLogin?.kodesales);
                }
                else
                {
                    LoadSupervisor();
                }
            }
        }

        /// <summary>
        /// Finds the selected supervisor's position in ListSupervisor by UserName, hides the
        /// overlay and selects that position in pickerSPV, whose change handler then loads the
        /// report. An unmatched item changes nothing.
        /// </summary>
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = (Sales)e.SelectedItem;
            Global.ShowLog("SPV : " + item.NamaLengkap);
            int xP = 0;
            foreach (var row in ListSupervisor)
            {
                if (row.UserName.Equals(item.UserName))
                {
                    layoutPilih.IsVisible = false;
                    resetPicker(true, xP);
                    break;
                }
                xP++;
            }
        }

        /// <summary>
        /// Used for report type 0: fetches "SALESSPV", keeps non-"SALES" staff and shows them in
        /// the overlay list rather than the picker.
        /// </summary>
        private async void LoadSupervisor()
        {

            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    var SPV = await WebService.PostApiLoad<Sales>("SALESSPV");
                    // Reset runs after the call returns so each attempt starts from an empty list;
                    // for type 0 resetDataSPV adds no "ALL SPV" entry, so only real supervisors
                    // are listed.
                    resetDataSPV();
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("SPV : " + SPV.result.Count.ToString());
                        if (SPV.result.Count > 0)
                        {
                            foreach (var result in SPV.result)
                            {
                                // The Jabatan match here is case-sensitive, unlike the role check
                                // in the constructor.
                                if (!result.Jabatan.Equals("SALES"))
                                {
                                    ListSupervisor.Add(result);
                                }
                            }
                        }

                        // resetPicker(false, 0) binds the list view and shows the layoutPilih
                        // overlay.
                        resetPicker(false, 0);
                    }
                    else
                    {
                        adaErrorLoad = true;
                    }


                }
                catch { }

                // Module access is fetched only when the static list is empty; failures are
                // ignored.
                try
                {
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        await MasterData.GetModulAkses();
                    }
                }
                catch { }
            }
            // Only a non-success response sets adaErrorLoad, so an exception in the call gives no
            // retry prompt. The prompt waits until the loading dialog is disposed, and Yes starts
            // a fresh load.
            if (adaErrorLoad)
            {
                var resultK = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (resultK)
                {
                    ListSupervisor.Clear();
                    LoadSupervisor();
                }
            }
        }

        /// <summary>
        /// Used for report type 1: splits "SALESSPV" staff into ListMainSales and ListSupervisor,
        /// the latter after the "ALL SPV" entry resetDataSPV adds.
        /// </summary>
        private async void LoadSupervisorAndSales()
        {

            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    var SPV = await WebService.PostApiLoad<Sales>("SALESSPV");
                    resetDataSPV();
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("SPV : " + SPV.result.Count.ToString());
                        if (SPV.result.Count > 0)
                        {
                            foreach (var result in SPV.result)
                            {
                                if (result.Jabatan.Equals("SALES"))
                                {
                                    ListMainSales.Add(result);
                                }
                                else
                                {
                                    ListSupervisor.Add(result);
                                }

                            }
                        }

                        // A supervisor gets their own code as lastLoadSPV and a sales list of "ALL
                        // Sales" plus staff whose kodesupervisior matches case-insensitively;
                        // selecting index 0 fires SelectedSalesValue_Changed. Others get pickerSPV
                        // at index 0, which fires SelectedValue_Changed.
                        if (App.staffLogin.Jabatan.ToUpper().Equals("SUPERVISOR"))
                        {
                            lastLoadSPV = App.staffLogin?.kodesales;
                            resetDataSales();
                            foreach (var itemS in ListMainSales)
                            {
                                if (itemS.kodesupervisior.ToLower().Equals(lastLoadSPV.ToLower()) || lastLoadSPV.Equals("%"))
                                {
                                    ListSales.Add(itemS);
                                }
                            }
                            // Clearing ItemsSource before reassigning the same list makes the
                            // picker pick up the in-place changes.
                            pickerSales.ItemsSource = null;
                            pickerSales.ItemsSource = ListSales;
                            pickerSales.SelectedIndex = 0;
                        }
                        else
                        {
                            pickerSPV.ItemsSource = ListSupervisor;
                            pickerSPV.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        adaErrorLoad = true;
                    }
                }
                catch { }
                try
                {
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        await MasterData.GetModulAkses();
                    }
                }
                catch { }
            }
            if (adaErrorLoad)
            {
                var resultK = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (resultK)
                {
                    ListSupervisor.Clear();
                    ListSales.Clear();
                    LoadSupervisorAndSales();
                }
            }
        }

        /// <summary>
        /// With isPicker true it binds ListSupervisor to pickerSPV and selects posisi; with false
        /// it binds the overlay list and shows it. Exceptions, such as an out-of-range posisi, are
        /// swallowed.
        /// </summary>
        public void resetPicker(bool isPicker = true, int posisi = 0)
        {
            try
            {
                if (isPicker)
                {
                    pickerSPV.ItemsSource = ListSupervisor;
                    pickerSPV.SelectedIndex = posisi;
                }
                else
                {
                    listviewSPV.ItemsSource = null;
                    listviewSPV.ItemsSource = ListSupervisor;
                    layoutPilih.IsVisible = true;
                }
            }
            catch { }
        }
        /// <summary>
        /// Empties ListSales and puts an "ALL Sales" entry with code "%" at index 0, so picker
        /// index 0 always means all sales.
        /// </summary>
        public void resetDataSales()
        {
            ListSales.Clear();
            Sales sales = new Sales();
            sales.UserName = "all";
            sales.NamaLengkap = "ALL Sales";
            sales.kodesales = "%";
            ListSales.Add(sales);
        }
        /// <summary>
        /// Empties ListSupervisor; the "ALL SPV" entry and the sales reset only apply for report
        /// type 1, so type 0 lists have no wildcard entry.
        /// </summary>
        public void resetDataSPV()
        {
            ListSupervisor.Clear();
            Sales sales = new Sales();
            sales.UserName = "all";
            sales.NamaLengkap = "ALL SPV";
            sales.kodesales = "%";
            if (reportType == 1)
            {
                ListSupervisor.Add(sales);
                resetDataSales();
            }
        }
        /// <summary>
        /// Loads the city list if needed and then the report for the given staff code, updating the
        /// grid, footer and empty message.
        /// </summary>
        private async void loadData(string kodespv = "%")
        {
            // For type 1 lastLoadSPV keeps the supervisor picked in pickerSPV, which the unit
            // fallback below still needs.
            if (reportType != 1)
            {
                lastLoadSPV = kodespv;
            }

            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    // Cities are fetched with the first kodespv passed and reused afterwards.
                    // Selecting index 0 fires SelectedKotaValue_Changed while lastLoadKota is
                    // still empty, so it records "%" without a second load.
                    if (listKota.Count <= 0)
                    {
                        var pKotaSend = new Dictionary<string, string>
                    {
                        {"params[0]", kodespv }
                    };
                        var dataKota = await WebService.PostApiLoad<ModelUmum>("GETDATAKOTACUST", pKotaSend);
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            if (dataKota.result.Count > 0)
                            {
                                listKota.Add(new ModelUmum { Kode = "%", Keterangan = "All Kota" });
                                foreach (var item in dataKota.result)
                                {
                                    listKota.Add(item);
                                }
                                pickerKota.ItemsSource = null;
                                pickerKota.ItemsSource = listKota;
                                pickerKota.SelectedIndex = 0;
                            }
                        }
                    }
                }
                catch { }

                try
                {
                    // Dates go out as yyyy-MM-dd; an empty lastLoadKota is sent as "%".
                    var pSend = new Dictionary<string, string>
                    {
                        { "token", "YOUR_API_TOKEN" },
                        { "staff", kodespv },
                        { "startdate", startDate.Date.ToString("yyyy-MM-dd") },
                        { "enddate", endDate.Date.ToString("yyyy-MM-dd") },
                        { "kota", StaticItems.CekNotEmpty(lastLoadKota) ? lastLoadKota : "%" }
                    };
                    // The unit is lastLoadSales, or lastLoadSPV when the sales filter is "%".
                    // Example: supervisor "S01" with ALL Sales sends unit "S01"; picking sales
                    // "A12" sends "A12".
                    if (reportType == 1)
                    {
                        string kd = lastLoadSales;
                        if (lastLoadSales.Equals("%"))
                            kd = lastLoadSPV;
                        Global.ShowLog("Unit : " + kd);
                        kodeSalesLoad = kd;
                        pSend.Add("unit", kd);
                    }
                    var hasilP = await WebService.PostApiURL<Report>("reportNew", pSend);
                    // Lists are cleared and a zeroed footer row added before the response is
                    // checked; the grid is only rebound on success.
                    ListDataReport.Clear();
                    ListFooterData.Clear();
                    ListFooterData.Add(newData());
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Customer : " + hasilP.result.Count.ToString());
                        if (hasilP.result.Count > 0)
                        {
                            foreach (var source in hasilP.result)
                            {
                                ListDataReport.Add(source);
                                AddItem(source);
                            }
                        }
                        // The empty-state message shows when no rows came back.
                        messageView.IsVisible = ListDataReport.Count <= 0;
                        dataGridReport.ItemsSource = ListDataReport;

                        dataGridReport.ItemsFooter = ListFooterData;
                    }
                    else
                    {
                        adaErrorLoad = true;
                    }
                }
                catch { }
                try
                {
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        await MasterData.GetModulAkses();
                    }
                }
                catch { }
            }
            // Yes clears the rows and repeats the load.
            if (adaErrorLoad)
            {
                var resultK = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (resultK)
                {
                    ListDataReport.Clear();
                    // A retry calls loadData with the same staff filter as the failed load.
                    loadData(kodespv);
                }
            }
        }

        /// <summary>
        /// Counters start at "0" so AddItem can parse and add to them.
        /// </summary>
        public Report newData()
        {
            return new Report
            {
                LEADS = "0",
                PROSPECT = "0",
                HOTPROSPECTMED = "0",
                HOTPROSPECTLOW = "0",
                HOTPROSPECTHIGH = "0",
                SPK = "0",
                EDITSPK = "0",
                BATALSPK = "0",
                LUNAS = "0",
                kodesales = "",
                kodesupervisior = "",
                NamaLengkap = "",
                UserName = "",
                Password = "",
                Alamat = "",
                Telp = "",
                Jabatan = ""
            };
        }

        /// <summary>
        /// Adds each positive counter of a row into footer row 0; for example footer LEADS "3" plus
        /// row LEADS "2" gives "5". Only these nine counters are totalled. A non-numeric value
        /// throws, the catch swallows it and the remaining counters of that row are skipped; a null
        /// value converts to 0.
        /// </summary>
        public void AddItem(Report data)
        {
            try
            {
                if (ListFooterData.Count > 0)
                {
                    if (Convert.ToInt32(data.LEADS) > 0)
                    {
                        ListFooterData[0].LEADS = (Convert.ToInt32(ListFooterData[0].LEADS) + Convert.ToInt32(data.LEADS)).ToString() ?? "";
                    }
                    if (Convert.ToInt32(data.PROSPECT) > 0)
                    {
                        ListFooterData[0].PROSPECT = (Convert.ToInt32(ListFooterData[0].PROSPECT) + Convert.ToInt32(data.PROSPECT)).ToString() ?? "";
                    }
                    if (Convert.ToInt32(data.HOTPROSPECTLOW) > 0)
                    {
                        ListFooterData[0].HOTPROSPECTLOW = (Convert.ToInt32(ListFooterData[0].HOTPROSPECTLOW) + Convert.ToInt32(data.HOTPROSPECTLOW)).ToString() ?? "";
                    }
                    if (Convert.ToInt32(data.HOTPROSPECTMED) > 0)
                    {
                        ListFooterData[0].HOTPROSPECTMED = (Convert.ToInt32(ListFooterData[0].HOTPROSPECTMED) + Convert.ToInt32(data.HOTPROSPECTMED)).ToString() ?? "";
                    }
                    if (Convert.ToInt32(data.HOTPROSPECTHIGH) > 0)
                    {
                        ListFooterData[0].HOTPROSPECTHIGH = (Convert.ToInt32(ListFooterData[0].HOTPROSPECTHIGH) + Convert.ToInt32(data.HOTPROSPECTHIGH)).ToString() ?? "";
                    }
                    if (Convert.ToInt32(data.SPK) > 0)
                    {
                        ListFooterData[0].SPK = (Convert.ToInt32(ListFooterData[0].SPK) + Convert.ToInt32(data.SPK)).ToString() ?? "";
                    }
                    if (Convert.ToInt32(data.EDITSPK) > 0)
                    {
                        ListFooterData[0].EDITSPK = (Convert.ToInt32(ListFooterData[0].EDITSPK) + Convert.ToInt32(data.EDITSPK)).ToString() ?? "";
                    }
                    if (Convert.ToInt32(data.BATALSPK) > 0)
                    {
                        ListFooterData[0].BATALSPK = (Convert.ToInt32(ListFooterData[0].BATALSPK) + Convert.ToInt32(data.BATALSPK)).ToString() ?? "";
                    }
                    if (Convert.ToInt32(data.LUNAS) > 0)
                    {
                        ListFooterData[0].LUNAS = (Convert.ToInt32(ListFooterData[0].LUNAS) + Convert.ToInt32(data.LUNAS)).ToString() ?? "";
                    }

                }
            }
            catch { }
        }

        /// <summary>
        /// Fired by either date picker; a start after the end only warns and leaves the grid as it
        /// was.
        /// </summary>
        void OnDateSelected(object sender, DateChangedEventArgs args)
        {

            if (DateTime.Compare(startDate.Date, endDate.Date) > 0)
            {
                DisplayAlert("Warning", "Tanggal awal lebih besar dari tanggal akhir. Proses refresh data tidak dijalankan.", "Ok");
            }
            else
            {
                // Reloads with lastLoadSPV as the staff filter.
                loadData(lastLoadSPV);
            }
        }


        /// <summary>
        /// Type 1 rebuilds ListSales for the chosen supervisor (all sales when the code is "%") and
        /// selects index 0, which reloads through SelectedSalesValue_Changed; type 0 loads directly
        /// for the supervisor's code. A null selection throws and is swallowed.
        /// </summary>
        private void SelectedValue_Changed(object sender, EventArgs e)
        {
            try
            {
                string kd = "%";
                Sales st = (Sales)pickerSPV.SelectedItem;
                kd = st.kodesales;
                if (reportType == 1)
                {
                    lastLoadSPV = kd;
                    resetDataSales();
                    foreach (var itemS in ListMainSales)
                    {
                        if (itemS.kodesupervisior.ToLower().Equals(lastLoadSPV.ToLower()) || lastLoadSPV.Equals("%"))
                        {
                            ListSales.Add(itemS);
                        }
                    }
                    pickerSales.ItemsSource = null;
                    pickerSales.ItemsSource = ListSales;
                    pickerSales.SelectedIndex = 0;
                }
                else
                {
                    loadData(kd);
                }
            }
            catch { }
        }

        /// <summary>
        /// The first selection, made while lastLoadKota is still empty, only records the code;
        /// later selections also reload.
        /// </summary>
        private void SelectedKotaValue_Changed(object sender, EventArgs e)
        {
            try
            {
                ModelUmum st = (ModelUmum)pickerKota.SelectedItem;
                bool bol = StaticItems.CekNotEmpty(lastLoadKota);
                lastLoadKota = st.Kode;
                if (bol)
                {
                    loadData(lastLoadSPV);
                }
            }
            catch { }
        }

        /// <summary>
        /// Records the chosen sales code; for type 1 it reloads with staff "%", and loadData turns
        /// lastLoadSales into the unit parameter.
        /// </summary>
        private void SelectedSalesValue_Changed(object sender, EventArgs e)
        {
            try
            {

                Sales st = (Sales)pickerSales.SelectedItem;
                lastLoadSales = st.kodesales;
                if (reportType == 1)
                {
                    loadData("%");
                }
            }
            catch { }
        }

        /// <summary>
        /// Reloads for the logged-in staff's own code.
        /// </summary>
        private void ToolbarItemReload_Clicked(object sender, EventArgs e)
        {
            loadData(App.staffLogin?.kodesales);
        }

        /// <summary>
        /// The detail page reads dates, unit and city from static fields, so they must be set
        /// before it is constructed.
        /// </summary>
        private void showPageDetail(string id, string status)
        {
            PageUtamaReportDetail.startDate = this.startDate.Date;
            PageUtamaReportDetail.endDate = this.endDate.Date;
            PageUtamaReportDetail.kodeSalesLoad = kodeSalesLoad;
            PageUtamaReportDetail.kodeKotaLoad = lastLoadKota;
            PageUtamaReportDetail mo = new PageUtamaReportDetail(id, status);
            Navigation.PushAsync(mo);
        }

        /// <summary>
        /// Shared by all count columns: ClassId holds the UserName and Text the count. A text that
        /// fails to parse counts as 0, so the info alert shows instead of the detail page.
        /// </summary>
        void actionSuspectClick(object sender, EventArgs e)
        {
            string userId = ((Button)sender).ClassId;
            string cKet = ((Button)sender).Text;
            int ax = 0;
            try
            {
                ax = Convert.ToInt32(cKet);
            }
            catch { }
            if (ax > 0)
            {
                showPageDetail(userId, "SUSPECT");
            }
            else { DisplayAlert("Info", "Data Pada status ini kosong", "Ok"); }
        }

        void actionProspectClick(object sender, EventArgs e)
        {
            string userId = ((Button)sender).ClassId;
            string cKet = ((Button)sender).Text;
            int ax = 0;
            try
            {
                ax = Convert.ToInt32(cKet);
            }
            catch { }
            if (ax > 0)
            {
                showPageDetail(userId, "PROSPECT");
            }
            else { DisplayAlert("Info", "Data Pada status ini kosong", "Ok"); }
        }

        void actionHPLowClick(object sender, EventArgs e)
        {
            string userId = ((Button)sender).ClassId;
            string cKet = ((Button)sender).Text;
            int ax = 0;
            try
            {
                ax = Convert.ToInt32(cKet);
            }
            catch { }
            if (ax > 0)
            {
                showPageDetail(userId, "HOTPROSPECT LOW");
            }
            else { DisplayAlert("Info", "Data Pada status ini kosong", "Ok"); }
        }

        void actionHPMediumClick(object sender, EventArgs e)
        {
            string userId = ((Button)sender).ClassId;
            string cKet = ((Button)sender).Text;
            int ax = 0;
            try
            {
                ax = Convert.ToInt32(cKet);
            }
            catch { }
            if (ax > 0)
            {
                showPageDetail(userId, "HOTPROSPECT MEDIUM");
            }
            else { DisplayAlert("Info", "Data Pada status ini kosong", "Ok"); }
        }

        void actionHPHighClick(object sender, EventArgs e)
        {
            string userId = ((Button)sender).ClassId;
            string cKet = ((Button)sender).Text;
            int ax = 0;
            try
            {
                ax = Convert.ToInt32(cKet);
            }
            catch { }
            if (ax > 0)
            {
                showPageDetail(userId, "HOTPROSPECT HIGH");
            }
            else { DisplayAlert("Info", "Data Pada status ini kosong", "Ok"); }
        }

        void actionSpkClick(object sender, EventArgs e)
        {
            string userId = ((Button)sender).ClassId;
            string cKet = ((Button)sender).Text;
            int ax = 0;
            try
            {
                ax = Convert.ToInt32(cKet);
            }
            catch { }
            if (ax > 0)
            {
                showPageDetail(userId, "SPK");
            }
            else { DisplayAlert("Info", "Data Pada status ini kosong", "Ok"); }
        }

        void actionBatalSPKClick(object sender, EventArgs e)
        {
            string userId = ((Button)sender).ClassId;
            string cKet = ((Button)sender).Text;
            int ax = 0;
            try
            {
                ax = Convert.ToInt32(cKet);
            }
            catch { }
            if (ax > 0)
            {
                showPageDetail(userId, "PEMBATALAN SPK");
            }
            else { DisplayAlert("Info", "Data Pada status ini kosong", "Ok"); }
        }

        void actionSelesaiClick(object sender, EventArgs e)
        {
            string userId = ((Button)sender).ClassId;
            string cKet = ((Button)sender).Text;
            int ax = 0;
            try
            {
                ax = Convert.ToInt32(cKet);
            }
            catch { }
            if (ax > 0)
            {
                showPageDetail(userId, "LUNAS");
            }
            else { DisplayAlert("Info", "Data Pada status ini kosong", "Ok"); }
        }


        /// <summary>
        /// Opens the detail page with status "PLANTSPK", the same text used as the column's binding
        /// name.
        /// </summary>
        void actionPlatSPKClick(object sender, EventArgs e)
        {
            string userId = ((Button)sender).ClassId;
            string cKet = ((Button)sender).Text;
            int ax = 0;
            try
            {
                ax = Convert.ToInt32(cKet);
            }
            catch { }
            if (ax > 0)
            {
                showPageDetail(userId, "PLANTSPK");
            }
            else { DisplayAlert("Info", "Data Pada status ini kosong", "Ok"); }
        }

        void actionFollowUPClick(object sender, EventArgs e)
        {
            string userId = ((Button)sender).ClassId;
            string cKet = ((Button)sender).Text;
            int ax = 0;
            try
            {
                ax = Convert.ToInt32(cKet);
            }
            catch { }
            if (ax > 0)
            {
                showPageDetail(userId, "FOLLOW UP");
            }
            else { DisplayAlert("Info", "Data Pada status ini kosong", "Ok"); }
        }

        /// <summary>
        /// Opens the detail page for every status without checking a count.
        /// </summary>
        void actionClick(object sender, EventArgs e)
        {
            string userId = ((Button)sender).ClassId;

            showPageDetail(userId, "%");
        }

        /// <summary>
        /// ClassId is split at "#", for example "SUSPEND#user1" opens status "SUSPEND" for "user1";
        /// a ClassId without "#" makes cArr[1] throw.
        /// </summary>
        void actionClickPublic(object sender, EventArgs e)
        {
            string userId = ((Button)sender).ClassId;
            string cKet = ((Button)sender).Text;
            int ax = 0;
            try
            {
                ax = Convert.ToInt32(cKet);
            }
            catch { }
            if (ax > 0)
            {
                string[] cArr = userId.Split(new string[] { "#" }, StringSplitOptions.None);
                showPageDetail(cArr[1], cArr[0]);
            }
            else { DisplayAlert("Info", "Data Pada status ini kosong", "Ok"); }
        }
        /// <summary>
        /// Opens the report input page with a fixed action definition for sales notes, with Kode
        /// set to the row's UserName from the button ClassId.
        /// </summary>
        async void actionNoteClick(object sender, EventArgs e)
        {
            string userId = ((Button)sender).ClassId;
            var action = new ModelUmum { Kode = "ACTIONREPORT_20200924115750", KodeLinked = "REPORT_20200505155318", Keterangan = "Catatan Sales", Type = "ACTIONINPUT", Data = "Catatan", LinkDetail = "Column1", IsSetting = "0" };
            await this.Navigation.PushAsync(new PageInputDataReport("Action Input Report") { action = action, Kode = userId, DataSoal = action.Data });
        }
    }
}
