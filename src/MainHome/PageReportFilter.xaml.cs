using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using TalsaVex.Dialog;
using TalsaVex.DetailView;
using TalsaVex.ReportData;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using MelsaFen;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.MainHome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageReportFilter : ContentPage
    {
        /// <summary>
        /// Rows currently bound to the grid; ActionSearch_Tapped rebuilds it from ListDataMaster,
        /// and the sort commands set in SetSettingColumn pass this list to the grid.
        /// </summary>
        List<ReportList> ListDataReport;
        /// <summary>
        /// Holds one ReportList that AddItem accumulates into; loadData and ActionSearch_Tapped
        /// clear it and add a fresh empty row before summing again.
        /// </summary>
        List<ReportList> ListFooterData;
        /// <summary>
        /// Unfiltered data rows of the last successful load (header excluded); the local search
        /// filters from it and ACTIONREVIEW looks rows up in it.
        /// </summary>
        List<ReportList> ListDataMaster;
        /// <summary>
        /// Cache of customers fetched by the "ajukandiskon" page action, checked by Kode before a
        /// new request is sent.
        /// </summary>
        List<Customer> ListCustomer;
        /// <summary>
        /// Items of the SPV list view and pickerSPV; resetDataSPV always puts an "ALL SALES" entry
        /// with kodesales "%" at index 0.
        /// </summary>
        List<Sales> ListSupervisor;
        List<Sales> ListSales;
        /// <summary>
        /// Filled by LoadSupervisorAndSales with entries whose Jabatan is exactly "SALES";
        /// ListSales is the subset shown in pickerSales.
        /// </summary>
        List<Sales> ListMainSales;
        /// <summary>
        /// Options of pickerStatus; the Kode of the chosen option becomes defStatusBooking, which
        /// loadData sends as params[1].
        /// </summary>
        List<ModelUmum> ListStatusBooking;
        /// <summary>
        /// Selects the SetSettingColumn branch: 0 and 1 use built-in column and status rules, any
        /// other value is driven entirely by listSetting.
        /// </summary>
        public int reportType = 0;
        /// <summary>
        /// Report code passed to WebService.PostApiLoad by loadData; the constructor replaces it
        /// with kdMaster minus spaces, e.g. "REPORT A" becomes "REPORTA".
        /// </summary>
        public string KodeApiMaster { get; set; } = "REPORTBOOKINGSTAFF";
        /// <summary>
        /// Detail report code for PageReportFilterDetail; showPageDetail opens nothing when it is
        /// empty or "NO".
        /// </summary>
        public string KodeApiDetail { get; set; } = "REPORTBOOKINGDETAIL";
        /// <summary>
        /// Used as the key for LoadSettingDetail, for the FOLLOWUP and DETAIL pages and as the
        /// export name; it stays empty unless set from outside after construction.
        /// </summary>
        public string KodeReport { get; set; } = "";
        /// <summary>
        /// Write-only property that just forwards to the page Title.
        /// </summary>
        public string TitlePage
        {
            set
            {
                Title = value;
            }
        }
        /// <summary>
        /// Code sent by the last loadData call; reload, status change, date change and calendar
        /// selection all reuse it so they keep the current SPV or staff scope.
        /// </summary>
        public string lastLoadSPV = "";
        /// <summary>
        /// Holds the kodesales of the item chosen in pickerSales.
        /// </summary>
        public string lastLoadSales = "";
        /// <summary>
        /// Status filter value sent with every load; SetSettingColumn, getDataFilter and the status
        /// picker each overwrite it.
        /// </summary>
        public string defStatusBooking = "1";
        /// <summary>
        /// Key of the FILTERDATA setting; when non-empty after a successful load, loadData clears
        /// it and calls getDataFilter with it, so the server options are requested once.
        /// </summary>
        public string KodeFilterData = "";
        /// <summary>
        /// Hidden, normal and separator column names; isHidenColumn, isNormalColumn and
        /// isSeparatorColumn compare against them ignoring case.
        /// </summary>
        public List<string> listColumnHide;
        public List<string> listColumnNormal;
        public List<string> listColumnSeparator;
        /// <summary>
        /// Settings rows; Type selects the meaning and Data, Kode, Keterangan, LinkDetail, HakAkses
        /// and IsSetting carry its values.
        /// </summary>
        List<ModelUmum> listSetting { get; set; } = new List<ModelUmum>();        
        /// <summary>
        /// Width overrides parsed from WIDTHCOLUMN text: Kode holds the column name and CountData
        /// the width.
        /// </summary>
        public List<ModelUmum> listColumnWidth;
        /// <summary>
        /// Width given to clickable count columns in addHeader; a DEFWIDTHCOLUMN setting replaces
        /// it when Data parses as an integer.
        /// </summary>
        public int defWidthColumn = 90;
        /// <summary>
        /// DATACOLUMNACTION settings, handed to PageInputDataReport.RefreshInput and RefreshUpdate
        /// to build their input fields.
        /// </summary>
        List<ModelUmum> listColActionInput = new List<ModelUmum>();
        /// <summary>
        /// Pagination view wrapped around dataGridReport; the sort command lambdas read this field
        /// when they run, so it is set before any sort can be triggered even though
        /// SetSettingColumn runs earlier.
        /// </summary>
        DataGridPagination<ReportList> footerGrid;
        /// <summary>
        /// The ACTIONADD setting used by the Add toolbar button; if several exist, the last one
        /// read wins but each still adds its own button.
        /// </summary>
        public ModelUmum actionAddData;
        /// <summary>
        /// Flags set from HIDE and SHOW settings in SetSettingColumn; the constructor and
        /// OnAppearing read them afterwards, so their values depend on that method running first.
        /// </summary>
        public bool hideSales = false;
        public bool hideFilter = false;
        public bool hideRangeDate = false;
        public bool useCalender = false;
        /// <summary>
        /// typeReport picks the SetSettingColumn branch, kdMaster replaces KodeApiMaster when
        /// non-empty, and setting supplies the listSetting rows.
        /// </summary>
        public PageReportFilter(int typeReport = 0,string kdMaster="", List<ModelUmum> setting = null)
        {
            InitializeComponent();
            Title = "Report Booking";
            bool isLoadSales = false;
            // Both flags are reset so the first OnAppearing does the initial load and the first
            // successful load may fetch filter options.
            isFirstLoad = true;
            isFilterLoaded = false;
            if (setting != null)
            {
                // The settings must be stored before SetSettingColumn reads them further down.
                listSetting = setting;
                isLoadSales = getHideSales();
            }
            
            reportType = typeReport;
            if (!kdMaster.Equals(""))
            {
                KodeApiMaster = kdMaster.Replace(" ", "");
            }
            // All lists are created before SetSettingColumn, which appends to ListStatusBooking,
            // listColumnWidth and listColActionInput.
            ListDataReport = new List<ReportList>();
            ListFooterData = new List<ReportList>();
            ListDataMaster = new List<ReportList>();
            ListSupervisor = new List<Sales>();
            ListMainSales = new List<Sales>();
            ListSales = new List<Sales>();
            ListStatusBooking = new List<ModelUmum>();
            listColumnWidth = new List<ModelUmum>();
            listColActionInput = new List<ModelUmum>();
            ListCustomer = new List<Customer>();
            listColumnSeparator = new List<string>();
            // Must run before the checks below, because it sets useCalender and hideFilter and may
            // add toolbar items and the sort command.
            SetSettingColumn();
            // In calendar mode the back button is hidden; OnBackButtonPressed reopens the calendar
            // instead of leaving when it is closed.
            if (useCalender)
            {
                NavigationPage.SetHasBackButton(this, false);
            }
            // The pagination view is added after the XAML content so it appears below the existing
            // children of layoutContent.
            footerGrid = new DataGridPagination<ReportList>(dataGridReport);
            layoutContent.Children.Add(footerGrid);

            // The picker is bound to the same list instance that SetSettingColumn filled;
            // getDataFilter rebinds it after changing its contents.
            pickerStatus.ItemsSource = ListStatusBooking;
            listviewSPV.ItemSelected += OnItemSelected;

            // Shows the status filter unless a HIDE FILTER setting was read.
            if (!hideFilter)
            {
                layoutStatus.IsVisible = true;
            }

            dataGridReport.ShowFooter = true;

            // Date buttons of the calendar view route to actionSelectDate, and the calendar opens
            // on the current month.
            calenderView.ClickedCommand += actionSelectDate;
            calenderView.DateShow = DateTime.Now;
            
        }

        /// <summary>
        /// Returns true when any setting has Type exactly "HIDE" and Data equal to "SALES" in any
        /// case; an exception during the scan, such as a null Type, ends it and returns whatever
        /// was found so far.
        /// </summary>
        public bool getHideSales()
        {
            bool isC = false;
            try
            {
                foreach (ModelUmum data in listSetting)
                {
                    if (data.Type.Equals("HIDE") && data.Data.ToUpper().Equals("SALES"))
                    {
                        isC = true;
                        break;
                    }
                }
            }
            catch { }
            return isC;
        }
        /// <summary>
        /// The tapped calendar button carries its date text in ClassId, which DateTime.Parse reads
        /// with the current culture; the calendar closes and the report loads for that single day.
        /// </summary>
        private void actionSelectDate(object sender, EventArgs e)
        {
            string tgl = ((Button)sender).ClassId;
            Global.ShowLog("Show DateX : " + tgl);
            layoutCalender.IsVisible = false;
            try
            {
                // Set before both pickers change so OnDateSelected skips loading for each change,
                // leaving only the loadData call below; loadData clears the flag when it finishes.
                onCalenderSetDate = true;
                DateTime dt = DateTime.Parse(tgl);
                // Start and end are set to the same day, which keeps OnDateSelected's
                // start-after-end check satisfied.
                startDate.Date = dt;
                endDate.Date = dt;
                loadData(lastLoadSPV);
            }
            catch { }

        }

        /// <summary>
        /// In calendar mode, back first brings the calendar back and consumes the press by
        /// returning true; when the calendar is already visible it returns false and normal
        /// navigation happens.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (useCalender && !layoutCalender.IsVisible)
            {
                layoutCalender.IsVisible = true;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Set true in the constructor and cleared on the first OnAppearing, so the initial load
        /// runs once per page instance.
        /// </summary>
        public bool isFirstLoad = true;
        /// <summary>
        /// The first appearance decides what loads: without LOADALLDATA access, or with access but
        /// HIDE SALES set, data loads at once scoped to the logged-in staff; with access and no
        /// HIDE SALES, the SPV list is loaded for the user to choose. Later appearances reload with
        /// lastLoadSPV only when StaticItems.refreshDataReport is set.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (isFirstLoad)
            {
                isFirstLoad = false;
                bool isShow = StaticItems.hasAkses("LOADALLDATA");
                bool isSales = false;
                // A null staffLogin or Jabatan throws here and leaves isSales false, so the code
                // falls back to KodeStaff below.
                try
                {
                    isSales = (App.staffLogin.Jabatan.ToUpper().Equals("SALES") || App.staffLogin.Jabatan.ToUpper().Equals("SUPERVISOR"));
                }
                catch { }
                if (!isShow)
                {
                    // Users without full access get no header filters, so a Reload toolbar item is
                    // added once, on the first appearance only.
                    layoutHeader.IsVisible = false;
                    ToolbarItem toolbarItem = new ToolbarItem();
                    toolbarItem.Text = "Reload";
                    toolbarItem.Clicked += ToolbarItemReload_Clicked;
                    this.ToolbarItems.Add(toolbarItem);

                    // SALES and SUPERVISOR staff are scoped by kodesales, everyone else by
                    // KodeStaff.
                    string kodesales = App.staffLogin?.kodesales;
                    if (!isSales)
                    {
                        kodesales = App.staffLogin?.KodeStaff;
                    }
                    loadData(kodesales);
                }
                else
                {
                    if(hideSales)
                    {
                        string kodesales = App.staffLogin?.kodesales;
                        if (!isSales)
                        {
                            kodesales = App.staffLogin?.KodeStaff;
                        }
                        loadData(kodesales);
                    }
                    else
                    {
                        LoadSupervisor();
                    }
                }

                
            }
            else
            {
                // Returning from another page keeps the grid as it is unless the shared refresh
                // flag asks for a reload.
                if (StaticItems.refreshDataReport)
                {
                    loadData(lastLoadSPV);
                }
            }
        }
        /// <summary>
        /// Builds column rules, status options and date limits for the three report kinds; it must
        /// run after listSetting and reportType are set and before the pickers are bound.
        /// </summary>
        private void SetSettingColumn()
        {
            listColumnSeparator = new List<string>();
            // Type 0 ignores listSetting: dates are capped at today, two columns are hidden,
            // NamaLengkap is a plain column and the status choices are ALL ("%"), SHOW ("1") and
            // NO SHOW ("0") with "1" preselected.
            if (reportType == 0)
            {
                startDate.MaximumDate = DateTime.Now;
                endDate.MaximumDate = DateTime.Now;
                listColumnHide = new List<string> { "KodeStaff", "UserName" };
                listColumnNormal = new List<string> { "NamaLengkap" };
                ListStatusBooking.Add(new ModelUmum { Kode = "%", Keterangan = "ALL" });
                ListStatusBooking.Add(new ModelUmum { Kode = "1", Keterangan = "SHOW" });
                ListStatusBooking.Add(new ModelUmum { Kode = "0", Keterangan = "NO SHOW" });
                defStatusBooking = "1";
            }
            else if (reportType == 1)
            {
                // Type 1 hides the date filter and offers month ranges: the loop adds Kode "6"
                // down to "1", so "6" is both the first option and the default.
                startDate.MaximumDate = DateTime.Now;
                endDate.MaximumDate = DateTime.Now;
                layoutDateFilter.IsVisible = false;
                listColumnHide = new List<string> { "KDSales", "KDSpv", "NamaSpv", "KodeStaff", "Username" };
                listColumnNormal = new List<string> { "NamaSales" };
                for (int i = 6; i > 0; i--)
                {
                    ListStatusBooking.Add(new ModelUmum { Kode = i.ToString(), Keterangan = ("Range " + i.ToString() + " Bulan") });
                }
                defStatusBooking = "6";
                try
                {
                    string hideCol = "";
                    string width = "";

                    // For each setting type, HIDECOLUMN and WIDTHCOLUMN keep only the last value
                    // found, while DATACOLUMNACTION entries accumulate and each ACTIONADD adds
                    // another Add button.
                    foreach (ModelUmum data in listSetting)
                    {
                        if (data.Type.Equals("HIDECOLUMN"))
                        {
                            hideCol = data.Data;
                        }
                        else if (data.Type.Equals("WIDTHCOLUMN"))
                        {
                            width = data.Data;
                        }
                        else if (
                            data.Type.Equals("DATACOLUMNACTION")
                            )
                        {
                            listColActionInput.Add(data);
                        }
                        else if (data.Type.Equals("ACTIONADD"))
                        {
                            actionAddData = data;
                            ToolbarItem toolbarItem = new ToolbarItem();
                            toolbarItem.Text = "Add";
                            toolbarItem.Clicked += ToolbarAdd_Clicked;
                            this.ToolbarItems.Add(toolbarItem);
                        }
                        else if (data.Type.Equals("USESORTING") && data.Data.Equals("1"))
                        {
                            // Sorting is enabled only when USESORTING has Data "1"; the command
                            // sorts ListDataReport by the column name it receives.
                            dataGridReport.ActionSort = new Command((s) =>
                            {
                                dataGridReport.FilterSort(ListDataReport, (string)s, footerGrid);
                            });
                        }
                    }
                    try
                    {
                        // Width text is '#'-separated name=width pairs, e.g. "Nama=150#Kode=80"
                        // gives Nama 150 and Kode 80; a pair without '=' or with a non-integer
                        // width fails only its own try and is skipped, and an empty string adds
                        // nothing.
                        string[] cols2 = width.Replace(" ", "").Split('#');
                        foreach (string s in cols2)
                        {
                            try
                            {
                                string[] g = s.Split('=');
                                int z = Convert.ToInt32(g[1]);
                                listColumnWidth.Add(new ModelUmum { Kode = g[0], Keterangan = g[0], CountData = z });
                            }
                            catch { }
                        }
                    }
                    catch
                    {

                    }
                    try
                    {
                        // Extra hidden columns are appended to the two built-in ones; with no
                        // HIDECOLUMN setting this appends one empty name.
                        string[] cols2 = hideCol.Replace(" ", "").Split('#');
                        foreach (string s in cols2)
                        {
                            listColumnHide.Add(s);
                        }
                    }
                    catch { }

                }
                catch { }
            }
            else
            {
                // Any other report type is configured only from settings; the loop collects raw
                // text here and parses it after the loop.
                string hideCol = "";
                string noCol = "";
                string kdFilter = "";
                string keyFilter = "";
                string separatorCol = "";
                string defWidth = "";
                string defData = "";
                try
                {
                    // An exception on any entry, such as a null Type or Data, ends this loop at
                    // that entry; effects of entries already read remain.
                    foreach (ModelUmum data in listSetting)
                    {
                        if (data.Type.Equals("HIDE"))
                        {
                            // HIDE SALES hides both the SPV header and the pick list; OnAppearing
                            // then loads with the staff's own code instead of loading the SPV
                            // list.
                            if (data.Data.ToUpper().Equals("SALES"))
                            {
                                hideSales = true;
                                layoutHeader.IsVisible = false;
                                layoutPilih.IsVisible = false;
                            }
                            else if (data.Data.ToUpper().Equals("FILTER"))
                            {
                                hideFilter = true;
                                layoutStatus.IsVisible = false;
                            }
                            else if (data.Data.ToUpper().Equals("RANGEDATE"))
                            {
                                hideRangeDate = true;
                                layoutDateFilter.IsVisible = false;
                            }
                        }
                        else if (data.Type.Equals("SHOW"))
                        {
                            // The calendar replaces the range pickers, so RANGEDATE is hidden too
                            // and each calendar tap loads one day.
                            if (data.Data.ToUpper().Equals("CALENDER"))
                            {
                                useCalender = true;
                                layoutCalender.IsVisible = true;
                                hideRangeDate = true;
                                layoutDateFilter.IsVisible = false;
                            }else if (data.Data.ToUpper().Equals("SEARCHDATA"))
                            {
                                layoutHeaderSearch.IsVisible = true;
                            }
                        }
                        else if (data.Type.Equals("DEFAULTDATA"))
                        {
                            if (data.Data.ToUpper().Equals("FILTER"))
                            {
                                defData = data.Data;
                            }
                        }
                        else if (data.Type.Equals("FILTERDATA"))
                        {
                            // FILTERDATA supplies both the local option list (Data) and the key
                            // (Kode) later sent to getDataFilter.
                            kdFilter = data.Data;
                            keyFilter = data.Kode;
                        }
                        else if (data.Type.Equals("HIDECOLUMN"))
                        {
                            hideCol = data.Data;
                        }
                        else if (data.Type.Equals("NORMALCOLUMN"))
                        {
                            noCol = data.Data;
                        }
                        else if (data.Type.Equals("RANGEDATE"))
                        {
                            // "-1" restricts the pickers to today and later, "1" to today and
                            // earlier; any other value leaves them unrestricted.
                            if (data.Data.Equals("-1"))
                            {
                                startDate.MinimumDate = DateTime.Now;
                                endDate.MinimumDate = DateTime.Now;
                            }
                            else if (data.Data.Equals("1"))
                            {
                                startDate.MaximumDate = DateTime.Now;
                                endDate.MaximumDate = DateTime.Now;
                            }
                            
                        }
                        else if (data.Type.Equals("DEFWIDTHCOLUMN"))
                        {
                            try
                            {
                                defWidthColumn = Convert.ToInt32(data.Data);
                            }
                            catch { }
                        }
                        else if (data.Type.Equals("WIDTHCOLUMN"))
                        {
                            defWidth = data.Data;
                        }
                        else if (
                            data.Type.Equals("DATACOLUMNACTION")
                            )
                        {
                            listColActionInput.Add(data);
                        }
                        else if (data.Type.Equals("USESORTING"))
                        {
                            if (data.Data.Equals("1"))
                            {
                                dataGridReport.ActionSort = new Command((s) =>
                                {
                                    dataGridReport.FilterSort(ListDataReport, (string)s, footerGrid);
                                });
                            }
                        }
                        else if (data.Type.Equals("ACTIONADD"))
                        {
                            actionAddData = data;
                            ToolbarItem toolbarItem = new ToolbarItem();
                            toolbarItem.Text = "Add";
                            toolbarItem.Clicked += ToolbarAdd_Clicked;
                            this.ToolbarItems.Add(toolbarItem);
                        }
                        else if (data.Type.Equals("EXPORTEXCEL"))
                        {
                            // The export button is added only when the toolbar is still empty at
                            // this point in the loop, so an ACTIONADD entry read earlier keeps it
                            // out.
                            if (this.ToolbarItems.Count <= 0)
                            {
                                ToolbarItem toolbarItem = new ToolbarItem();
                                toolbarItem.IconImageSource = Icon64.getIcon("iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAAA3klEQVR42u3bORKDQBBDUd2cfTu1HDmZcmEwScv1/wn0EhJ6JCIiIiJ6mDt3yfN723afOn/wuyF7fiLBo9vGpPmTPzVlz08hePZZc/X5i7+1ZM+vTPDqq63Z8ysSvPluW6X5u39pz55fheDDTzrqflKbyg4FAAAAAAAAAAAoACgHBgAAAAAAAAAAAAAAQFkwAAAAAAAAAABAIuAPfoyHnyY8IFSZL8Wf50jxB1I3CRXnS/FHghcJledL8YeyUvyp8gkhZb4Uf64vxT+YaAiJ86X4R0NS/LMtIiIioiK9APAmmfY9h9onAAAAAElFTkSuQmCC");
                                toolbarItem.Clicked += menuExport_Clicked;
                                this.ToolbarItems.Add(toolbarItem);
                            }
                        }
                        else if (data.Type.Equals("SEPARATORCOLUMN"))
                        {
                            separatorCol = data.Data;
                        }
                    }

                }
                catch { }

                // These lists are recreated here, so only names from HIDECOLUMN and NORMALCOLUMN
                // count in this branch.
                listColumnHide = new List<string>();
                listColumnNormal = new List<string>();

                try
                {
                    // Same name=width parsing as the type 1 branch, applied to the WIDTHCOLUMN
                    // text.
                    string[] cols2 = defWidth.Replace(" ", "").Split('#');
                    foreach (string s in cols2)
                    {
                        try
                        {
                            string[] g = s.Split('=');
                            int z = Convert.ToInt32(g[1]);
                            listColumnWidth.Add(new ModelUmum { Kode = g[0], Keterangan = g[0], CountData = z });
                        }
                        catch { }
                    }
                }
                catch
                {

                }

                try
                {
                    // With no HIDECOLUMN setting the split yields one empty name, so blank header
                    // cells count as hidden in addHeader instead of ending the column loop.
                    string[] hideColRep = hideCol.Replace(" ", "").Split('#');
                    foreach (string s in hideColRep)
                    {
                        listColumnHide.Add(s);
                    }
                    string[] normalColProv = noCol.Replace(" ", "").Split('#');
                    foreach (string s in normalColProv)
                    {
                        listColumnNormal.Add(s);
                    }
                    string[] spacolProv = separatorCol.Replace(" ", "").Split('#');
                    foreach (string s in spacolProv)
                    {
                        listColumnSeparator.Add(s);
                    }
                    // Spaces are removed and then underscores become spaces, e.g. "NEW_CUST#OLD"
                    // gives the options "NEW CUST" and "OLD".
                    string[] filterData = kdFilter.Replace(" ", "").Replace("_", " ").Split('#');
                    foreach (string s in filterData)
                    {
                        // Splitting always yields at least one entry, so an absent FILTERDATA
                        // still adds one option with an empty Kode.
                        ListStatusBooking.Add(new ModelUmum { Kode = s, Keterangan = s});
                    }
                    // The first option becomes the default unless the filter is hidden, in which
                    // case the earlier default "1" stays.
                    if (ListStatusBooking.Count > 0 && !hideFilter)
                    {
                        defStatusBooking = ListStatusBooking[0].Kode;
                    }
                    // The server filter lookup is armed only when the status filter is visible.
                    if (!hideFilter)
                    {
                        KodeFilterData = keyFilter;
                    }
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// Set by getDataFilter once the server answers with success, so loadData does not request
        /// the filter options again.
        /// </summary>
        public bool isFilterLoaded = false;
        /// <summary>
        /// Posts the filter key with the staff code and username to getReportSetting; on success it
        /// replaces the status options with the returned Kode and Keterangan pairs and makes the
        /// first one the default. It does not reload the grid, so the new default takes effect on
        /// the next load.
        /// </summary>
        public async void getDataFilter(string kode)
        {
            Global.ShowLog("Masuk Get Data Filter");
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    Dictionary<string, string> Params = new Dictionary<string, string>();
                    Params.Add("token", "YOUR_API_TOKEN");
                    Params.Add("kode", kode);
                    Params.Add("staff", App.StaffLogin.KodeStaff);
                    Params.Add("username", App.StaffLogin.UserName);
                    var pickModel = await WebService.PostApiURL<ModelUmum>("getReportSetting", Params);
                    ModelUmum ResultGet=pickModel;
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        // Marked as loaded even when the server returns no options, in which case
                        // the local options stay.
                        isFilterLoaded = true;
                        Global.ShowLog("DAta :  " + ResultGet.result.Count.ToString() + " <> Kode : "+kode);
                        if (ResultGet.result.Count > 0)
                        {
                            ListStatusBooking.Clear();
                            foreach (var s in ResultGet.result)
                            {
                                ListStatusBooking.Add(new ModelUmum {Kode=s.Kode, Keterangan = s.Keterangan });
                            }
                            if (ListStatusBooking.Count > 0)
                            {
                                defStatusBooking = ListStatusBooking[0].Kode;
                            }
                            // Clearing ItemsSource first makes the picker re-read the same list
                            // instance after its contents changed.
                            pickerStatus.ItemsSource = null;
                            pickerStatus.ItemsSource = ListStatusBooking;
                        }
                    }                    
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// Normal columns are shown as plain text in addHeader; other non-phone columns become
        /// tappable count cells.
        /// </summary>
        public bool isNormalColumn(string Column)
        {
            foreach(string s in listColumnNormal)
            {
                if (s.ToLower().Equals(Column.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Separator flags are looked up the same way, and any exception makes the column count as
        /// not a separator.
        /// </summary>
        public bool isSeparatorColumn(string Column)
        {
            try
            {
                foreach (string s in listColumnSeparator)
                {
                    if (s.ToLower().Equals(Column.ToLower()))
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Case-insensitive, e.g. "username" matches a setting "UserName".
        /// </summary>
        public bool isHidenColumn(string Column)
        {
            foreach (string s in listColumnHide)
            {
                if (s.ToLower().Equals(Column.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the width of the first matching entry or -1, e.g. "nama" finds "Nama=150" and
        /// returns 150; callers treat any value of zero or less as no override.
        /// </summary>
        public int getWidhtColumn(string Column)
        {
            int isW = -1;
            try
            {
                foreach (ModelUmum s in listColumnWidth)
                {
                    if (s.Kode.ToLower().Equals(Column.ToLower()))
                    {
                        isW = s.CountData;
                        break;
                    }
                }
            }
            catch { }
            return isW;
        }

        /// <summary>
        /// Finds the chosen item's index in ListSupervisor by UserName, hides the pick list and
        /// selects the same index in pickerSPV; the index is valid because resetPicker binds
        /// pickerSPV to ListSupervisor.
        /// </summary>
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Sales result = (Sales)e.SelectedItem;
            Global.ShowLog("SPV : " + result.NamaLengkap);
            int i = 0;
            foreach (Sales s in ListSupervisor)
            {
                if (s.UserName.Equals(result.UserName))
                {
                    layoutPilih.IsVisible = false;
                    resetPicker(true, i);
                    break;
                }
                i++;
            }
        }
        /// <summary>
        /// Opens the input page titled by the ACTIONADD setting's Keterangan and linked by its
        /// KodeLinked; RefreshInput runs after the push, with the setting's Data and the
        /// DATACOLUMNACTION list. Any exception, such as no ACTIONADD setting, is swallowed.
        /// </summary>
        private async void ToolbarAdd_Clicked(object sender, EventArgs e)
        {
            try
            {
                PageInputDataReport page = new PageInputDataReport(actionAddData.Keterangan);
                page.action = actionAddData;
                page.Kode = actionAddData.KodeLinked;
                await Navigation.PushAsync(page);
                page.RefreshInput(actionAddData.Data, listColActionInput);
            }
            catch
            {

            }
        }
        /// <summary>
        /// Fetches SALESSPV and keeps every entry whose Jabatan is not exactly "SALES", between the
        /// ALL entry and an appended OTHER entry, then shows them in the pick list. The module
        /// access list is fetched if it is still empty, and after the loading dialog closes a
        /// failed response offers a retry.
        /// </summary>
        async void LoadSupervisor()
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    var ResultGet = await WebService.PostApiLoad<Sales>("SALESSPV");
                    // The list is reset before the response is checked, so a failed load leaves
                    // only the ALL entry.
                    resetDataSPV();
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("SPV : " + ResultGet.result.Count.ToString());
                        if (ResultGet.result.Count > 0)
                        {
                            foreach (Sales s in ResultGet.result)
                            {
                                if (!s.Jabatan.Equals("SALES"))
                                {
                                    ListSupervisor.Add(s);
                                }
                            }
                        }
                        // OTHER is always last, with kodesales "OTHER", which loadData then sends
                        // as the code.
                        Sales sp = new Sales { UserName = "OTHER", NamaLengkap = "OTHER (Staff Lain)", kodesales = "OTHER" };
                        ListSupervisor.Add(sp);
                        resetPicker(false, 0);
                        // With sales hidden the pick list is not shown, so data loads straight
                        // away with the last code.
                        if (hideSales)
                        {
                            loadData(lastLoadSPV);
                        }
                    }
                    else
                    {
                        // Only a non-success reply sets the retry flag; an exception is swallowed
                        // without a prompt.
                        adaErrorLoad = true;
                    }
                }
                catch
                {

                }
                try
                {
                    if (StaticItems.Items_ModulAkses.Count <= 0)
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
                // The retry prompt is shown after the using block so the loading overlay is
                // already gone; answering yes clears the list and repeats the whole load.
                bool result = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (result)
                {
                    ListSupervisor.Clear();
                    LoadSupervisor();
                }
            }
        }
        /// <summary>
        /// Like LoadSupervisor, but also keeps the SALES entries in ListMainSales and fills pickers
        /// directly: a SUPERVISOR login gets pickerSales limited to its own team, anyone else gets
        /// pickerSPV.
        /// </summary>
        async void LoadSupervisorAndSales()
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    var ResultGet = await WebService.PostApiLoad<Sales>("SALESSPV");
                    resetDataSPV();
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("SPV : " + ResultGet.result.Count.ToString());
                        if (ResultGet.result.Count > 0)
                        {
                            foreach (Sales s in ResultGet.result)
                            {
                                if (s.Jabatan.Equals("SALES"))
                                {
                                    ListMainSales.Add(s);
                                }
                                else
                                {
                                    ListSupervisor.Add(s);
                                }
                            }
                        }
                        if (App.staffLogin.Jabatan.ToUpper().Equals("SUPERVISOR"))
                        {
                            // A supervisor's own kodesales becomes lastLoadSPV, so later reloads
                            // stay scoped to that supervisor.
                            lastLoadSPV = App.staffLogin?.kodesales;
                            resetDataSales();
                            foreach (Sales s in ListMainSales)
                            {
                                // Team members are matched by kodesupervisior ignoring case; a "%"
                                // code keeps every sales entry.
                                if (s.kodesupervisior.ToLower().Equals(lastLoadSPV.ToLower()) || lastLoadSPV.Equals("%"))
                                {
                                    ListSales.Add(s);
                                }

                            }
                            pickerSales.ItemsSource = null;
                            pickerSales.ItemsSource = ListSales;
                            // Index 0 is the ALL entry from resetDataSales, so "ALL Sales" is
                            // preselected.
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
                catch
                {

                }
                try
                {
                    if (StaticItems.Items_ModulAkses.Count <= 0)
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
                bool result = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (result)
                {
                    ListSupervisor.Clear();
                    ListSales.Clear();
                    LoadSupervisorAndSales();
                }
            }
        }
        /// <summary>
        /// With isPicker true the SPV picker is bound and set to posisi; with false the list view
        /// is rebound (null first so it refreshes) and shown unless sales are hidden.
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
                    if (!hideSales)
                    {
                        layoutPilih.IsVisible = true;
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Restarts ListSales with an ALL entry whose kodesales "%" matches any code on the server
        /// side.
        /// </summary>
        public void resetDataSales()
        {
            ListSales.Clear();
            Sales sp = new Sales { UserName = "all", NamaLengkap = "ALL Sales", kodesales = "%" };
            ListSales.Add(sp);
        }
        /// <summary>
        /// Restarts ListSupervisor with its ALL entry; report type 1 also restarts the sales list.
        /// </summary>
        public void resetDataSPV()
        {
            ListSupervisor.Clear();
            Sales sp = new Sales { UserName = "all", NamaLengkap = "ALL SALES", kodesales = "%" };
            ListSupervisor.Add(sp);
            if (reportType == 1)
            {
                resetDataSales();
            }
        }
        /// <summary>
        /// Loads the report for one SPV or staff code, the current status filter and the date
        /// range, then rebuilds the grid and footer. The code is stored first, so retries and later
        /// reloads reuse it even if this load fails.
        /// </summary>
        private async void loadData(string kodespv = "%")
        {
            lastLoadSPV = kodespv;
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    Dictionary<string, string> Params = new Dictionary<string, string>();
                    Params.Add("params[0]", kodespv);
                    Params.Add("params[1]", defStatusBooking==null?"":defStatusBooking);
                    // Dates are sent as zero-padded year-month-day text, taken from the pickers at
                    // the time of the call.
                    Params.Add("params[2]", startDate.Date.ToString("yyyy-MM-dd"));
                    Params.Add("params[3]", endDate.Date.ToString("yyyy-MM-dd"));
                    var pickModel = await WebService.PostApiLoad<ReportList>(KodeApiMaster, Params, true);
                    ReportList ResultGet=pickModel;
                    // All three lists are cleared before the reply is checked, so a failed load
                    // leaves the grid data empty.
                    ListDataReport.Clear();
                    ListFooterData.Clear();
                    ListDataMaster.Clear();
                    
                    // A fresh empty footer row that AddItem sums each data row into.
                    ListFooterData.Add(new ReportList());
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Customer ("+ defStatusBooking + ") : " + ResultGet.result.Count.ToString());
                        if (ResultGet.result.Count > 0)
                        {
                            int constIndex = 0;


                            // The first returned row holds the column names and is only used for
                            // the header; e.g. 5 returned rows give a header and 4 data rows.
                            foreach (ReportList s in ResultGet.result)
                            {
                                if (constIndex == 0)
                                {
                                    addHeader(s);
                                }
                                else
                                {
                                    ListDataMaster.Add(s);
                                    ListDataReport.Add(s);
                                    AddItem(s);
                                }
                                constIndex++;
                            }
                        }
                        // The empty message shows when no data rows came back, including a reply
                        // that holds only the header row.
                        messageView.IsVisible=ListDataReport.Count <= 0;
                        dataGridReport.FilterData(ListDataReport, new CallBackMultySelect(true),footerGrid);
                        dataGridReport.ItemsFooter = ListFooterData;
                    }
                    else
                    {
                        adaErrorLoad = true;
                    }
                }
                catch
                {

                }
                try
                {
                    if (StaticItems.Items_ModulAkses.Count <= 0)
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
                bool result = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (result)
                {
                    ListDataMaster.Clear();
                    ListDataReport.Clear();
                    // The retry reloads with lastLoadSPV, the code of the load that failed.
                    loadData(lastLoadSPV);
                }
            } else if (StaticItems.CekNotEmpty(KodeFilterData)&&!isFilterLoaded)
            {
                string setKodeTemp = KodeFilterData;
                KodeFilterData = "";
                getDataFilter(setKodeTemp);
            }
            // Ends the calendar guard started in actionSelectDate, after this load has finished.
            if (onCalenderSetDate)
            {
                onCalenderSetDate = false;
            }
        }
        /// <summary>
        /// Header row of the last load; the review and update actions pair its names with row
        /// values by index, and the export reads its column names.
        /// </summary>
        ReportList headerData;
        /// <summary>
        /// Builds grid columns from the header row, then appends one button column per permitted
        /// action setting. Column a binds to "Column" + (a + 1), e.g. index 0 binds to Column1, and
        /// the loop stops before the array's last element.
        /// </summary>
        public void addHeader(ReportList head)
        {
            headerData = head;
            string[] cols = head.toArray;
            dataGridReport.clearColumnHeader();
            for (int a = 0; a < cols.Length - 1; a++)
            {
                // A hidden column is skipped before the blank check, so a blank name ends the
                // header only when it is not in the hide list.
                if (!isHidenColumn(cols[a]))
                {
                    if (string.IsNullOrEmpty(cols[a]) || string.IsNullOrWhiteSpace(cols[a]))
                    {
                        break;
                    }
                    bool isSetCol1 = isNormalColumn(cols[a]);
                    DataGridColumn coldata = new DataGridColumn
                    {
                        Text = cols[a],
                        BindingName = "Column" + (a + 1).ToString()
                    };
                    // Any name containing "telp" becomes a tappable phone cell whose button
                    // carries that column's own value.
                    if(cols[a].ToLower().Equals("notelpn") ||cols[a].ToLower().Contains("telp")|| cols[a].ToLower().Equals("telpn"))
                    {
                        coldata.type = TypeCell.TextClicked;
                        coldata.BindingID = "Column"+((a + 1).ToString());
                        coldata.Clicked += actionCallPhone_Clicked;
                        coldata.isPhone = true;
                    }
                    else if (!isSetCol1)
                    {
                        coldata.type = TypeCell.TextClicked;
                        coldata.BindingID = "Column1";
                        coldata.Clicked += actionDataSHow_Clicked;
                        coldata.width = defWidthColumn;
                        coldata.useHeaderID = true;
                    }
                    // An explicit width from WIDTHCOLUMN overrides the phone and default widths.
                    int setWidth = getWidhtColumn(cols[a]);
                    if (setWidth > 0)
                    {
                        coldata.width = setWidth;
                    }
                    coldata.useSeparator = isSeparatorColumn(cols[a]);
                    dataGridReport.AddHeader = coldata;
                }
            }
            // Each setting with IsSetting "0" whose HakAkses passes ActionBtnAkses becomes a
            // button column bound to LinkDetail and titled with Keterangan, 120 wide unless
            // WIDTHCOLUMN names it. actionReportClick later finds the setting again by the button
            // text, so Keterangan values need to be distinct.
            foreach (ModelUmum data in listSetting)
            {
                bool isShow = StaticItems.ActionBtnAkses(data.HakAkses);

                if (data.IsSetting.Equals("0") & isShow)
                {
                    string tmpKey =data.LinkDetail;
                    int setWidth = getWidhtColumn(data.Keterangan);
                    if (setWidth <= 0)
                    {
                        setWidth = 120;
                    }
                    dataGridReport.AddHeader = new DataGridColumn
                    {
                        Text = data.Keterangan,
                        BindingName = tmpKey,
                        width = setWidth,
                        type = TypeCell.Button,
                        Clicked = actionReportClick
                    };
                }
            }
        }
        /// <summary>
        /// The phone cell's ClassId holds the number that StaticItems.CallNumber receives.
        /// </summary>
        private  void actionCallPhone_Clicked(object sender, EventArgs e)
        {
            string id = ((Button)sender).ClassId;
            Global.ShowLog("Call : " + id);
            StaticItems.CallNumber(id);
        }
        /// <summary>
        /// The button text must parse as a count above zero, otherwise an info alert is shown.
        /// ClassId is split on '#' with the first part as status and the second as id, e.g. "A#B"
        /// opens the detail for id "B" with status "A"; a ClassId without '#' fails in the try and
        /// does nothing.
        /// </summary>
        private void actionDataSHow_Clicked(object sender, EventArgs e)
        {
            string id = ((Button)sender).ClassId;
            string data = ((Button)sender).Text;
            int jmlData = 0;
            try
            {
                jmlData = Convert.ToInt32(data);
            }
            catch
            {

            }
            Global.ShowLog("Data : " + id+" Jml:"+data);
            if (jmlData > 0)
            {
                try
                {
                    string[] dataS = id.Split('#');
                    showPageDetail(dataS[1], dataS[0]);
                }
                catch
                {

                }
            }
            else
            {
                DisplayAlert("Info", "Data Pada status ini kosong", "Ok");
            }
        }
        /// <summary>
        /// Finds the setting whose Keterangan matches the button text ignoring case and branches on
        /// its Type; ClassId is the row key passed on as id. If no setting matches, action is null
        /// and the outer catch ends the handler silently.
        /// </summary>
        private async void actionReportClick(object sender, EventArgs e)
        {
            string id = ((Button)sender).ClassId;
            string ket = ((Button)sender).Text;
            Global.ShowLog("Data : " + id + " <> " + ket);
            try
            {
                ModelUmum action = listSetting.Where(arg => arg.Keterangan.ToUpper().Equals(ket.ToUpper())).FirstOrDefault();
                // ACTION and ACTIONINFO ask for confirmation first and only then post to the
                // server.
                if (action.Type.ToUpper().Equals("ACTION"))
                {
                    bool result = await DisplayAlert("Confirm", "Are you sure with this action?", "Yes", "No");
                    if (result)
                    {
                        runAction(action, id);
                    }
                }
                else if (action.Type.ToUpper().Equals("ACTIONINFO"))
                {
                    bool result = await DisplayAlert("Confirm", "Are you sure with this action?", "Yes", "No");
                    if (result)
                    {
                        runActionInfo(action, id);
                    }
                }
                else if (action.Type.ToUpper().Equals("ACTIONREVIEW"))
                {
                    bool isShowAccept = true;
                    List<ModelUmum> listreview = new List<ModelUmum>();
                    try
                    {
                        // The row is found in the unfiltered ListDataMaster by Column1 or Column2
                        // equal to id ignoring case.
                        ReportList dataSet = ListDataMaster.Where(arg => arg.Column1.ToUpper().Equals(id.ToUpper())||
                            arg.Column2.ToUpper().Equals(id.ToUpper()) ||
                            arg.Column2.ToUpper().Equals(id.ToUpper())).FirstOrDefault();
                        string[] values = dataSet.toArray;
                        string[] heads = headerData.toArray;
                        // Each non-empty header name is paired with the value at the same index,
                        // giving the label/value list for the review page.
                        for(int a = 0; a < heads.Length; a++)
                        {
                            if (StaticItems.CekNotEmpty(heads[a]))
                            {
                                listreview.Add(new ModelUmum
                                {
                                    Kode = heads[a],
                                    Keterangan = values[a]
                                });
                            }
                        }
                        // Data "0" or "noaction" opens the review page without its Accept button.
                        if (action.Data.Equals("0") || action.Data.Equals("noaction"))
                        {
                            isShowAccept = false;
                        }
                    }
                    catch
                    {

                    }
                    // The review page opens even when the lookup failed, with whatever pairs were
                    // collected before the exception.
                    await Navigation.PushAsync(new ReportData.PageActionReviewReport(listreview, isShowAccept,"Accept")
                    {
                        action = action,
                        Kode = id
                    });
                }
                else if (action.Type.ToUpper().Equals("ACTIONINPUT"))
                {
                    PageInputDataReport page = new PageInputDataReport("Action Input Report")
                    {
                        action = action,
                        Kode = id
                    };
                    await Navigation.PushAsync(page);
                    // The input fields are built after the page is pushed, from the setting's Data
                    // and the DATACOLUMNACTION list.
                    page.RefreshInput(action.Data, listColActionInput);
                }
                else if (action.Type.ToUpper().Equals("ACTIONUPDATE"))
                {
                    List<ModelUmum> listreview = new List<ModelUmum>();
                    try
                    {
                        // Unlike ACTIONREVIEW, this searches ListDataReport, so a row hidden by
                        // the local search is not found and the update page opens with an empty
                        // list.
                        ReportList dataSet = ListDataReport.Where(arg => arg.Column1.ToUpper().Equals(id.ToUpper()) ||
                            arg.Column2.ToUpper().Equals(id.ToUpper()) ||
                            arg.Column2.ToUpper().Equals(id.ToUpper())).FirstOrDefault();
                        string[] values = dataSet.toArray;
                        string[] heads = headerData.toArray;
                        for (int a = 0; a < heads.Length; a++)
                        {
                            if (StaticItems.CekNotEmpty(heads[a]))
                            {
                                listreview.Add(new ModelUmum
                                {
                                    Kode = heads[a],
                                    Keterangan = values[a]
                                });
                            }
                        }
                    }
                    catch
                    {

                    }
                    PageInputDataReport page = new PageInputDataReport("Update Report")
                    {
                        action = action,
                        Kode = id
                    };
                    await Navigation.PushAsync(page);
                    page.RefreshUpdate(action.Data, listColActionInput, listreview);
                }
                else if (action.Type.ToUpper().Equals("PAGE"))
                {
                    // For PAGE, Data names the target page ignoring case and id is the row key
                    // handed to it.
                    if (action.Data.ToLower().Equals("pagedetailbooking"))
                    {
                        // Both booking page names open PageBookingDetail for the same Kode; only
                        // pagedetailbooking sets IsReschadule.
                        Booking data = new Booking { Kode = id };
                        await Navigation.PushAsync(new PageBooking.PageBookingDetail(data)
                        {
                            IsReschadule = true
                        });
                    }
                    else if (action.Data.ToLower().Equals("pagemrabooking"))
                    {
                        Booking data = new Booking { Kode = id };
                        await Navigation.PushAsync(new PageBooking.PageBookingDetail(data));
                    }
                    else if (action.Data.ToLower().Equals("detailmachingunit"))
                    {
                        try
                        {
                            await Navigation.PushAsync(new Unit.PageDetailMachingUnit(id));
                        }
                        catch
                        {

                        }
                    }
                    else if (action.Data.ToLower().Equals("historynoka"))
                    {
                        await Navigation.PushAsync(new ReportData.PageHistoryService(id));
                    }
                    else if (action.Data.ToLower().Equals("bookingnow"))
                    {
                        // Fetches the booking by id and opens the add-booking page with the first
                        // result; an empty result shows an info alert.
                        using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                        {
                            try
                            {
                                Dictionary<string, string> Params = new Dictionary<string, string>();
                                Params.Add("params[0]", id);
                                var pickModel = await WebService.PostApiLoad<Booking>("BOOKINGGETDATA", Params);
                                Booking ResultBox = pickModel;
                                if (WebService.pesan.ToLower().Equals("success"))
                                {
                                    bool adaData = false;
                                    if (ResultBox.result.Count > 0)
                                    {
                                        foreach (Booking so in ResultBox.result)
                                        {
                                            adaData = true;
                                            await Navigation.PushAsync(new PageBooking.PageAddBooking(so));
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
                    else if (action.Data.ToLower().Equals("pagedetailcust"))
                    {
                        try
                        {
                            // Stays null unless GETDATACUST returns at least one customer, in
                            // which case the first one is used and the not-found alert is skipped.
                            Customer result = null;
                            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                            {
                                try
                                {
                                    Dictionary<string, string> Params = new Dictionary<string, string>();
                                    Params.Add("params[0]", id);
                                    var pickModel = await WebService.PostApiLoad<Customer>("GETDATACUST", Params);
                                    Customer ResultGet=pickModel;
                                    if (WebService.pesan.ToLower().Equals("success"))
                                    {
                                        Global.ShowLog("Customer : " + ResultGet.result.Count.ToString());
                                        if (ResultGet.result.Count > 0)
                                        {
                                            foreach (Customer s in ResultGet.result)
                                            {
                                                result = s;
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch
                                {

                                }
                            }
                            if (result != null)
                            {
                                await Navigation.PushAsync(new DetailView.PageMainDetailCust(result));
                            }
                            else
                            {
                                await DisplayAlert("Info", "Pelanggan Tidak di temukan", "OK");
                            }
                        }
                        catch
                        {

                        }
                    }
                    else if (action.Data.ToLower().Equals("pagedetaildokumen"))
                    {
                        try
                        {
                            await Navigation.PushAsync(new ReportData.PageDetailDokumenUnit(id));
                        }
                        catch
                        {

                        }
                    }
                    else if (action.Data.ToLower().Equals("ajukandiskon"))
                    {
                        // The cache is tried first; a miss, or an entry with an empty Kode,
                        // triggers a PELANGGAN request.
                        Customer result = ListCustomer.Where(arg => arg.Kode == id).FirstOrDefault();
                        if (string.IsNullOrEmpty(result?.Kode))
                        {
                            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                            {
                                try
                                {
                                    Dictionary<string, string> Params = new Dictionary<string, string>();
                                    Params.Add("params[0]", id);
                                    var pickModel = await WebService.PostApiLoad<Customer>("PELANGGAN", Params);
                                    Customer ResultGet=pickModel;
                                    if (WebService.pesan.ToLower().Equals("success"))
                                    {
                                        Global.ShowLog("GETCUST : " + ResultGet.result.Count.ToString());
                                        if (ResultGet.result.Count > 0)
                                        {
                                            // Every returned customer is cached, and the last one
                                            // becomes the result.
                                            foreach (Customer s in ResultGet.result)
                                            {
                                                result = s;
                                                ListCustomer.Add(s);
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
                            // Three outcomes: another staff's customer without a submitted
                            // discount shows an info alert; the owner's customer with no
                            // submission and BolehPengajuanDiskon "0" shows another alert;
                            // everything else opens the discount page, told whether no discount
                            // was submitted yet. A null customer throws and is swallowed.
                            if (!result.KodeStaff.Equals(App.StaffLogin.KodeStaff) && result.SudahPengajuanDiskon.Equals("0"))
                            {
                                await DisplayAlert("Info", "Pemilik Pelanggan belum mengajuakan Diskon. Silahkan Hubungi yang bersangkutan.", "OK");
                            } else if (result.KodeStaff.Equals(App.StaffLogin.KodeStaff) && result.SudahPengajuanDiskon.Equals("0") && result.BolehPengajuanDiskon.Equals("0"))
                            {
                                await DisplayAlert("Info", "Silahkan set PLANT SPK dahulu sebelum anda melakukan pengajuan diskon.", "OK");
                            }
                            else
                            {
                                await Navigation.PushAsync(new Unit.PagePengajuanDiskon(result, result.SudahPengajuanDiskon.Equals("0")));
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    else if (action.Data.ToLower().Equals("pagematchingspk"))
                    {
                        await Navigation.PushAsync(new Unit.PageMatchingUnitSPK(id));
                    }else if (action.Data.ToLower().Equals("fucleasingunit"))
                    {
                        try
                        {
                            await Navigation.PushAsync(new ReportData.PageFUCleansingUnit
                            {
                                NoRangka = id
                            }) ;
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        // Any PAGE name not listed above calls WebService.cekVersiApps.
                        WebService.cekVersiApps();
                    }
                }
                else if (action.Type.ToUpper().Equals("FOLLOWUP"))
                {
                    // Follow-up and detail pages get KodeReport and the row key; FOLLOWUP passes
                    // the setting's Data as the follow-up status.
                    await Navigation.PushAsync(new ReportData.PageReportFollowUP
                    {
                        ReportKode = KodeReport,
                        ReportName = "",
                        ReportDataKode = id,
                        FollowUPStatus = action.Data
                    });
                }
                else if (action.Type.ToUpper().Equals("DETAIL"))
                {
                    string tmpKet = action.Keterangan;
                    string tmpSet = action.Kode;
                    await Navigation.PushAsync(new ReportData.PageReminderListDetail(tmpKet)
                    {
                        ActionKode = tmpSet,
                        ReportKode = KodeReport,
                        ReportName = "",
                        ReportDataKode = id
                    });
                }
                else if (action.Type.ToUpper().Equals("SENDWHATSAPP"))
                {
                    // SENDWHATSAPP hands the setting and the row key to
                    // MasterData.GetWhatsAppData.
                    MasterData.GetWhatsAppData(action, id);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Posts the setting's Kode, the row key and the staff identity to detailReportAction;
        /// success needs both a success message and a status of "true" (any case). It sets
        /// StaticItems.adaBookingBaru but does not reload this grid.
        /// </summary>
        public async void runAction(ModelUmum data, string IDData = "")
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    Dictionary<string, string> Params = new Dictionary<string, string>();
                    Params.Add("kode", data.Kode);
                    Params.Add("token", "YOUR_API_TOKEN");
                    Params.Add("params[0]", IDData);
                    Params.Add("kodestaff", App.StaffLogin.KodeStaff);
                    Params.Add("username", App.StaffLogin.UserName);

                    var pickModel = await WebService.PostApiURL<ResponseMain>("detailReportAction", Params);
                    ResponseMain ResultGet = pickModel;
                    if (WebService.pesan.ToLower().Equals("success")&& ResultGet.status.ToLower().Equals("true"))
                    {
                        StaticItems.adaBookingBaru = true;
                        Global.ShowLog("Sukses Simpan ");
                        await DisplayAlert("Success", "Success!", "Oke");
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : "+WebService.pesan+" <> "+ResultGet.pesan);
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
        /// <summary>
        /// Same request to detailReportActionInfo; on success the Keterangan of the first returned
        /// item is shown as the message, and an empty result counts as a failure.
        /// </summary>
        public async void runActionInfo(ModelUmum data, string IDData = "")
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    Dictionary<string, string> Params = new Dictionary<string, string>();
                    Params.Add("kode", data.Kode);
                    Params.Add("token", "YOUR_API_TOKEN");
                    Params.Add("params[0]", IDData);
                    Params.Add("kodestaff", App.StaffLogin.KodeStaff);
                    Params.Add("username", App.StaffLogin.UserName);

                    var pickModel = await WebService.PostApiURL<ModelUmum>("detailReportActionInfo", Params);
                    ModelUmum ResultGet = pickModel;
                    if (WebService.pesan.ToLower().Equals("success") && ResultGet.result.Count>0)
                    {
                        StaticItems.adaBookingBaru = true;
                        foreach (ModelUmum s in ResultGet.result)
                        {
                            await DisplayAlert("Success", s.Keterangan, "Oke");
                            break;
                        }
                        
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + ResultGet.pesan);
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

        /// <summary>
        /// Folds one row's values into the single footer row through fromArrayAdd; a failure for
        /// one row is ignored and the footer keeps the sums so far.
        /// </summary>
        public void AddItem(ReportList data)
        {
            try
            {
                if (ListFooterData.Count > 0)
                {
                    ListFooterData[0].fromArrayAdd(data.toArray);
                }
            }
            catch { }
        }
        /// <summary>
        /// Changing the status option reloads with the last code and dates.
        /// </summary>
        private void SelectedStatusValue_Changed(object sender, EventArgs e)
        {
            ModelUmum datLoad = (ModelUmum)pickerStatus.SelectedItem;
            defStatusBooking = datLoad.Kode;
            loadData(lastLoadSPV);
        }
        /// <summary>
        /// Guard set by actionSelectDate and cleared at the end of loadData; while set,
        /// OnDateSelected does not load.
        /// </summary>
        bool onCalenderSetDate = false;
        /// <summary>
        /// A start date later than the end date shows a warning and skips the load; equal dates
        /// load normally.
        /// </summary>
        void OnDateSelected(object sender, DateChangedEventArgs args)
        {
            if (!onCalenderSetDate)
            {
                if (DateTime.Compare(startDate.Date, endDate.Date) > 0 )
                {
                    DisplayAlert("Warning", "Tanggal awal lebih besar dari tanggal akhir. Proses refresh data tidak dijalankan.", "Ok");
                }
                else
                {
                    loadData(lastLoadSPV);
                }
            }
        }
        /// <summary>
        /// Loads with the chosen entry's kodesales, so the ALL entry sends "%"; a null selection
        /// throws and is swallowed.
        /// </summary>
        private void SelectedValue_Changed(object sender, EventArgs e)
        {
            try
            {
                string kodeSpv = "%";

                Sales result = (Sales)pickerSPV.SelectedItem;
                kodeSpv = result.kodesales;
                loadData(kodeSpv);
            }
            catch
            {

            }

        }
        /// <summary>
        /// Report type 1 reloads with loadData's default "%", which also replaces lastLoadSPV.
        /// </summary>
        private void SelectedSalesValue_Changed(object sender, EventArgs e)
        {
            try
            {
                Sales result = (Sales)pickerSales.SelectedItem;
                lastLoadSales = result.kodesales;
                if (reportType == 1)
                {
                    loadData();
                }
            }
            catch
            {

            }

        }
        private void ToolbarItemReload_Clicked(object sender, EventArgs e)
        {
            loadData(lastLoadSPV);
        }
        /// <summary>
        /// Filters locally from ListDataMaster without a server call: a blank search becomes "%"
        /// and keeps every row, otherwise CekFilter decides each row. The footer is recomputed from
        /// the matching rows only.
        /// </summary>
        private void ActionSearch_Tapped(object sender, EventArgs e)
        {
            try
            {
                string keysearch = searchData.Text;
                if (!StaticItems.CekNotEmpty(keysearch))
                {
                    keysearch = "%";
                }

                ListDataReport.Clear();
                
                ListFooterData.Clear();

                ListFooterData.Add(new ReportList());
                foreach (ReportList r in ListDataMaster)
                {
                    if (keysearch.Equals("%"))
                    {
                        ListDataReport.Add(r);
                        AddItem(r);
                    }
                    else
                    {
                        if (r.CekFilter(keysearch))
                        {
                            ListDataReport.Add(r);
                            AddItem(r);
                        }
                    }
                }
                // The matches go to the pagination view directly, which leaves FilterData and its
                // multi-select callback out of this path.
                footerGrid.ItemsSource = ListDataReport;
                dataGridReport.ItemsFooter = ListFooterData;
                messageView.IsVisible = ListDataReport.Count <= 0;
            }
            catch
            {

            }

        }

        /// <summary>
        /// Packs the row key, status, date range and status filter into Column1 to Column5 for the
        /// detail report, and loads its action settings under the loading dialog before pushing the
        /// page.
        /// </summary>
        private async void showPageDetail(string id, string status)
        {
            Global.ShowLog("masuk sini show page detail "+ id +">>"+status+">>"+KodeReport+">>"+KodeApiDetail);
            if (!KodeApiDetail.Equals("")&& !KodeApiDetail.Equals("NO"))
            {
                ReportList data = new ReportList
                {
                    Column1 = id,
                    Column2 = status,
                    Column3 = startDate.Date.ToString("yyyy-MM-dd"),
                    Column4 = endDate.Date.ToString("yyyy-MM-dd"),
                    Column5 = defStatusBooking
                };
                PageReportFilterDetail pageLoad = new PageReportFilterDetail(KodeApiDetail, data)
                {
                    KodeReport = KodeReport
                };
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                {
                    pageLoad.listSettingDetail = await LoadSettingDetail(KodeReport);
                }
                await Navigation.PushAsync(pageLoad);
            }
        }
        /// <summary>
        /// Same count check as actionDataSHow_Clicked, but ClassId is used whole as the id and the
        /// status is fixed to "SUSPECT".
        /// </summary>
        private  void actionSuspectClick(object sender, EventArgs e) {
            string id = ((Button)sender).ClassId;
            string data = ((Button)sender).Text;
            int jmlData = 0;
            try
            {
                jmlData = Convert.ToInt32(data);
            }
            catch
            {

            }
            if (jmlData > 0)
            {
                showPageDetail(id, "SUSPECT");
            }
            else
            {
                DisplayAlert("Info", "Data Pada status ini kosong", "Ok");
            }
        }

        /// <summary>
        /// Fetches the action settings for a report code from REPORTACTIONDATANEW with a second
        /// parameter "0"; a failed reply or an exception returns an empty list, not null.
        /// </summary>
        public async Task<List<ModelUmum>> LoadSettingDetail(string kode)
        {
            List<ModelUmum> listActionDetail = new List<ModelUmum>();
            try
            {
                Dictionary<string, string> Params = new Dictionary<string, string>();
                Params.Add("params[0]", kode);
                Params.Add("params[1]","0");
                var pickModel = await WebService.PostApiLoad<ModelUmum>("REPORTACTIONDATANEW", Params);
                ModelUmum ResultGet=pickModel;
                if (listActionDetail.Count > 0)
                {
                    listActionDetail.Clear();
                }
                if (WebService.pesan.ToLower().Equals("success"))
                {
                    Global.ShowLog("Setting : " + kode + " <> " + ResultGet.result.Count.ToString());
                    if (ResultGet.result.Count > 0)
                    {
                        foreach (ModelUmum s in ResultGet.result)
                        {
                            listActionDetail.Add(s);
                        }
                    }
                }
            }
            catch
            {

            }
            return listActionDetail;
        }
        /// <summary>
        /// After confirmation, exports the visible rows with the same column rules as addHeader:
        /// hidden names skipped, the last header element excluded, and a blank unhidden name ending
        /// the list. Binding names match the grid's ColumnN, so values line up; action button
        /// columns are not exported, and nothing happens when there are no rows.
        /// </summary>
        private async void menuExport_Clicked(object sender, EventArgs e)
        {
            bool result = await DisplayAlert("Confirm", "Apakah anda yakin ingin Export Report ini?", "Ya", "Tidak");
            if (result)
            {
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                {
                    ExportFile exp = new ExportFile(KodeReport);
                    if (ListDataReport.Count > 0)
                    {
                        string[] cols = headerData.toArray;
                        for (int a = 0; a < cols.Length - 1; a++)
                        {
                            if (!isHidenColumn(cols[a]))
                            {
                                if (string.IsNullOrEmpty(cols[a]) || string.IsNullOrWhiteSpace(cols[a]))
                                {
                                    break;
                                }
                                ExportFileData coldata = new ExportFileData
                                {
                                    Text = cols[a],
                                    BindingText = "Column" + (a + 1).ToString()
                                };
                                exp.Column.Add(coldata);
                            }
                        }
                        exp.ItemsSource = ListDataReport;
                        await exp.ToExcell();
                    }
                }
            }
        }
    }
}
