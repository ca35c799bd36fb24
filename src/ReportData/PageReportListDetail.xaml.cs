/*
 * Shows the detail rows of one report in a paginated grid and turns the report's configured
 * actions into button columns. On first appearance LoadQuery gets the report's setting entries
 * from StaticItems.GetReportSetting, or from the REPORTACTIONDATANEW call when that returns none,
 * and parses them into lists of hidden, width, separator and action-input columns. It then fetches
 * rows from getDetailReportList: the first row becomes the column titles through addHeader and the
 * rest become listData. addHeader reads the parsed lists through isHidenColumn, getWidhtColumn and
 * isSeparatorColumn, so settings are parsed before rows are handled. Button clicks reach
 * actionReportClick, which finds the action by its caption and then posts it or opens another
 * page; the export toolbar item writes the same visible columns to a spreadsheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using TalsaVex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.ReportData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageReportListDetail : ContentPage
    {
        /// <summary>
        /// Passed as the link parameter on every getDetailReportList request; set once in the
        /// constructor and reused when runAction reloads the page.
        /// </summary>
        string KodeData = "";
        /// <summary>
        /// Pagination control wrapped around dataGridReport; it receives the rows through
        /// dataGridReport.FilterData or through its ItemsSource.
        /// </summary>
        DataGridPagination<Service.Respons.ReportList> footerGrid = null;
        /// <summary>
        /// Data rows only; the header row returned by the service is kept in headerData instead.
        /// The list is cleared before each repopulation, and actionReportClick and the export read
        /// it.
        /// </summary>
        List<Service.Respons.ReportList> listData = null;
        /// <summary>
        /// Customers fetched by the ajukandiskon action, matched by Kode, so a later click for the
        /// same id can use the stored customer without another PELANGGAN request.
        /// </summary>
        List<Service.Respons.Customer> ListCustomer = null;

        /// <summary>
        /// The report being shown: its Kode keys settings, row requests and export, and its
        /// Keterangan forms the page title and is passed to the follow-up and reminder pages.
        /// </summary>
        Service.Respons.MasterReport dataReport;
        /// <summary>
        /// Holds every setting entry for the report, not only button actions; LoadQuery parses
        /// settings only while this list is empty.
        /// </summary>
        List<Service.Respons.ModelUmum> listAction;

        /// <summary>
        /// Width overrides parsed from WIDTHCOLUMN, with the column name in Kode and the width in
        /// CountData; both column titles and action captions are looked up here.
        /// </summary>
        List<Service.Respons.ModelUmum> listColumnWidth;
        /// <summary>
        /// 200 counts as "not configured": addHeader copies this value onto a column only when it
        /// differs from 200, so a DEFWIDTHCOLUMN of exactly 200 leaves the grid's own column width.
        /// </summary>
        public int defWidthColumn = 200;
        /// <summary>
        /// DATACOLUMNACTION entries, handed to PageInputDataReport by the ACTIONINPUT and
        /// ACTIONUPDATE actions.
        /// </summary>
        List<Service.Respons.ModelUmum> listColActionInput = new List<Service.Respons.ModelUmum>();
        /// <summary>
        /// All lists are created here before any load, because LoadQuery and addHeader append to
        /// them and read them without null checks.
        /// </summary>
        public PageReportListDetail(Service.Respons.MasterReport report, string kode)
        {
            InitializeComponent();
            dataReport = report;
            KodeData = kode;
            listData = new List<Service.Respons.ReportList>();
            listAction = new List<Service.Respons.ModelUmum>();
            listColumnWidth = new List<Service.Respons.ModelUmum>();
            ListCustomer = new List<Service.Respons.Customer>();
            listColumnHide = new List<string>();
            listColumnNormal = new List<string>();
            listColActionInput = new List<Service.Respons.ModelUmum>();
            listColumnSeparator = new List<string>();
            // The flag is shared static state: setting it here makes the first OnAppearing load
            // the data, and anything that sets it true again triggers a reload the next time the
            // page appears.
            StaticItems.refreshDataReport = true;
            // Read once per page; isHidenColumn uses it to hide phone and address columns when the
            // user lacks this access.
            showPhoneAndAddress = StaticItems.hasAkses("SHOWPHONEADDRESS");
            Title = "Detail " + report.Keterangan;
            // The pagination footer wraps the grid and is added below it in the content layout.
            footerGrid = new DataGridPagination<Service.Respons.ReportList>(dataGridReport);
            layoutContent.Children.Add(footerGrid);
            // The command receives the column key to sort by and re-sorts listData through the
            // footer. A USESORTING setting other than "1" removes the command.
            dataGridReport.ActionSort = new Command(delegate (object s)
            {
                dataGridReport.FilterSort(listData, (string)s, footerGrid);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The flag is cleared before loading so that coming back from a pushed page does not
            // reload unless something set it again.
            if (StaticItems.refreshDataReport)
            {
                StaticItems.refreshDataReport = false;
                LoadQuery(dataReport.Kode, KodeData);
            }
        }

        /// <summary>
        /// When the grid has a filter dialog open, Back resets the filter and returns true to
        /// consume the press; otherwise it returns false and normal navigation goes ahead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            bool ret = true;
            if (dataGridReport.HasShowDialog())
            {
                dataGridReport.resetFilter();
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Runs in two phases inside one loading dialog: settings parsing, then the row request,
        /// followed by a module-access fetch. It is async void, so callers such as runAction do not
        /// wait for it. Exceptions in every phase are swallowed; only a non-success status from the
        /// row request sets adaErrorLoad and leads to the reload prompt.
        /// </summary>
        public async void LoadQuery(string kode, string link)
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    string hideColumn = "";
                    string normalColumn = "";
                    string widthColumn = "";
                    string FilterData = "";
                    string separatorList = "";
                    // Parsing runs only while listAction is empty, so the column lists below are
                    // filled on the first load, and reloads after an action or a retry reuse them.
                    if (listAction.Count <= 0)
                    {
                        listAction = StaticItems.GetReportSetting(dataReport.Kode, 0);
                        if (listAction.Count <= 0)
                        {
                            // params[0] is the report code and params[1] is "0", matching the
                            // second argument passed to GetReportSetting above.
                            Dictionary<string, string> pars = new Dictionary<string, string>();
                            pars.Add("params[0]", dataReport.Kode);
                            pars.Add("params[1]", "0");
                            Service.Respons.ModelUmum data2 = await WebService.PostApiLoad<Service.Respons.ModelUmum>("REPORTACTIONDATANEW", pars);
                            if (listAction.Count > 0) listAction.Clear();
                            // WebService.pesan holds the status of the most recent call, so it is
                            // checked right after each request. Each fetched entry is kept locally
                            // and also stored through SetReportSetting.
                            if (WebService.pesan.ToLower().Equals("success") && data2.result.Count > 0)
                            {
                                foreach (Service.Respons.ModelUmum data3 in data2.result)
                                {
                                    listAction.Add(data3);
                                    StaticItems.SetReportSetting(data3);
                                }
                            }
                        }
                        // The entry's Type decides which setting it feeds. For the single-value
                        // types a later entry overwrites an earlier one, while DATACOLUMNACTION
                        // entries accumulate.
                        foreach (Service.Respons.ModelUmum dt in listAction)
                        {
                            if (dt.Type.Equals("HIDECOLUMN"))
                            {
                                hideColumn = dt.Data;
                            }
                            else if (dt.Type.Equals("DATACOLUMNACTION"))
                            {
                                listColActionInput.Add(dt);
                            }
                            else if (dt.Type.Equals("NORMALCOLUMN"))
                            {
                                normalColumn = dt.Data;
                            }
                            else if (dt.Type.Equals("DEFWIDTHCOLUMN"))
                            {
                                try
                                {
                                    // A non-numeric value throws, and the exception is swallowed,
                                    // so defWidthColumn keeps its previous value, 200 by default.
                                    defWidthColumn = Convert.ToInt32(dt.Data);
                                }
                                catch { }
                            }
                            else if (dt.Type.Equals("WIDTHCOLUMN"))
                            {
                                widthColumn = dt.Data;
                            }
                            else if (dt.Type.Equals("SHOW"))
                            {

                            }
                            else if (dt.Type.Equals("FILTERDATA"))
                            {
                                FilterData = dt.Data;
                            }
                            else if (dt.Type.Equals("USESORTING"))
                            {
                                // Sorting stays enabled only when Data is exactly "1"; any other
                                // value drops the sort command set in the constructor.
                                if (!dt.Data.Equals("1"))
                                {
                                    dataGridReport.ActionSort = null;
                                }
                            }
                            else if (dt.Type.Equals("EXPORTEXCEL"))
                            {
                                // The export item is added only while the page has no toolbar
                                // items, so repeated EXPORTEXCEL entries add a single button.
                                if (ToolbarItems.Count <= 0)
                                {
                                    ToolbarItem menuExport = new ToolbarItem();
                                    menuExport.IconImageSource = Icon64.getIcon("iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAAA3klEQVR42u3bORKDQBBDUd2cfTu1HDmZcmEwScv1/wn0EhJ6JCIiIiJ6mDt3yfN723afOn/wuyF7fiLBo9vGpPmTPzVlz08hePZZc/X5i7+1ZM+vTPDqq63Z8ysSvPluW6X5u39pz55fheDDTzrqflKbyg4FAAAAAAAAAAAoACgHBgAAAAAAAAAAAAAAQFkwAAAAAAAAAABAIuAPfoyHnyY8IFSZL8Wf50jxB1I3CRXnS/FHghcJledL8YeyUvyp8gkhZb4Uf64vxT+YaAiJ86X4R0NS/LMtIiIioiK9APAmmfY9h9onAAAAAElFTkSuQmCC");
                                    menuExport.Clicked += menuExport_Clicked;
                                    ToolbarItems.Add(menuExport);
                                }
                            }
                            else if (dt.Type.Equals("SEPARATORCOLUMN"))
                            {
                                separatorList = dt.Data;
                            }
                        }
                        try
                        {
                            // WIDTHCOLUMN is a '#'-separated list of name=width pairs with all
                            // spaces removed. For example "Nama = 150#Telp=90" gives Nama 150 and
                            // Telp 90. A piece with no '=' or a non-integer width throws inside
                            // the inner try and is skipped, which also covers the single empty
                            // piece left by an empty setting.
                            string[] widths = widthColumn.Replace(" ", "").Split('#');
                            foreach (string strlw in widths)
                            {
                                try
                                {
                                    string[] sss = strlw.Split('=');
                                    int columnWidth = Convert.ToInt32(sss[1]);
                                    listColumnWidth.Add(new Service.Respons.ModelUmum() { Kode = sss[0], Keterangan = sss[0], CountData = columnWidth });
                                }
                                catch { }
                            }
                        }
                        catch { }
                        try
                        {
                            // Hidden, normal and separator lists use the same '#' format with
                            // spaces stripped and are later compared case-insensitively. An empty
                            // setting still adds one empty entry, because splitting "" yields one
                            // empty piece.
                            string[] listHColumn = hideColumn.Replace(" ", "").Split('#');
                            string[] listNColumn = normalColumn.Replace(" ", "").Split('#');
                            foreach (string cl in listHColumn)
                            {
                                listColumnHide.Add(cl);
                            }
                            foreach (string cl in listNColumn)
                            {
                                listColumnNormal.Add(cl);
                            }
                            string[] listSColumn = separatorList.Replace(" ", "").Split('#');
                            foreach (string cl in listSColumn)
                            {
                                listColumnSeparator.Add(cl);
                            }
                        }
                        catch { }
                    }
                }
                catch { }
                //get Report Data
                try
                {
                    // The row request identifies the report, the link value and the logged-in
                    // staff code and user name taken from App.StaffLogin.
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("token", "YOUR_REPORT_TOKEN");
                    param.Add("kode", kode);
                    param.Add("link", link);
                    param.Add("kodestaff", MelsaFen.App.StaffLogin.KodeStaff);
                    param.Add("username", MelsaFen.App.StaffLogin.UserName);
                    Service.Respons.ReportList data = await WebService.PostApiURL<Service.Respons.ReportList>("getDetailReportList", param);
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("RePort : " + data.result.Count);
                        if (data.result.Count > 0)
                        {
                            // The first returned row holds the column titles. For example, 4 rows
                            // give a header from row 0 and 3 entries in listData, and messageView
                            // stays hidden; a header-only result leaves listData empty and shows
                            // messageView. An empty result changes nothing, so the grid keeps its
                            // previous rows.
                            if (listData.Count > 0) listData.Clear();
                            int stax = 0;
                            foreach (Service.Respons.ReportList dat in data.result)
                            {
                                if (stax == 0)
                                {
                                    addHeader(dat);
                                }
                                else
                                {
                                    listData.Add(dat);
                                }
                                stax++;
                            }
                            messageView.IsVisible = listData.Count <= 0;
                            // The rows go through the grid's filter, with a new
                            // CallBackMultySelect(true) and the footer, rather than being assigned
                            // directly.
                            dataGridReport.FilterData(listData, new Dialog.CallBackMultySelect(true), footerGrid);
                        }
                    }
                    else
                    {
                        // Only a non-success status reaches the retry prompt; an exception thrown
                        // while handling the response is swallowed without a prompt.
                        adaErrorLoad = true;
                    }
                }
                catch
                {
                }
                try
                {
                    // Module access is fetched only when StaticItems holds none, so it happens at
                    // most once while the list stays filled.
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        await MasterData.GetModulAkses();
                    }
                }
                catch
                {
                }
            }
            // The prompt comes after the loading dialog is disposed. Yes clears listData and
            // starts LoadQuery again without awaiting it, and that run can prompt again if it
            // fails too.
            if (adaErrorLoad)
            {
                var strconf = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (strconf)
                {
                    listData.Clear();
                    LoadQuery(kode, link);
                }
            }
        }

        /// <summary>
        /// Posts a raw query through WebService.PostData and handles the result the same way as the
        /// other overload: the first row is the header and the rest are data, followed by the same
        /// module-access fetch and retry prompt.
        /// </summary>
        private async void LoadQuery(string query)
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    var data = await WebService.PostData<Service.Respons.ReportList>(2, query, "");
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("RePort : " + data.result.Count);
                        if (data.result.Count > 0)
                        {
                            if (listData.Count > 0) listData.Clear();
                            int stax = 0;
                            foreach (Service.Respons.ReportList dat in data.result)
                            {
                                if (stax == 0)
                                {
                                    addHeader(dat);
                                }
                                else
                                {
                                    listData.Add(dat);
                                }
                                stax++;
                            }
                            messageView.IsVisible = listData.Count <= 0;
                            // The rows are assigned straight to the footer's ItemsSource, so the
                            // grid's FilterData step is not applied on this path.
                            footerGrid.ItemsSource = listData;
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
                var strconf = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (strconf)
                {
                    listData.Clear();
                    LoadQuery(query);
                }
            }
        }

        /// <summary>
        /// The header row is kept so that actionReportClick and the export can pair column titles
        /// with row values by position.
        /// </summary>
        public Service.Respons.ReportList headerData;
        /// <summary>
        /// Clears the grid columns and rebuilds them from the header row: the title at position i
        /// binds to property "Column" + (i + 1). Hidden titles are skipped but the index still
        /// advances, so bindings stay aligned. For example, titles [Kode, Telp, Nama] with Telp
        /// hidden bind Kode to Column1 and Nama to Column3. Button columns for the permitted
        /// actions come after the data columns.
        /// </summary>
        public void addHeader(Service.Respons.ReportList head)
        {
            headerData = head;
            string[] list = head.toArray;
            dataGridReport.clearColumnHeader();
            for (int stax = 0; stax < list.Length; stax++)
            {
                if (!isHidenColumn(list[stax]))
                {
                    // A blank title ends the loop, so later titles are dropped. isHidenColumn runs
                    // first, so a blank title that matches the empty entry left in listColumnHide
                    // by an empty HIDECOLUMN setting is skipped instead of ending the loop.
                    if (string.IsNullOrEmpty(list[stax]) || string.IsNullOrWhiteSpace(list[stax])) break;
                    DataGridColumn newColumn = new DataGridColumn() { Text = list[stax] ?? "", BindingName = "Column" + (stax + 1) };
                    // Only a configured default width is applied; the value 200 is treated as
                    // unset.
                    if (defWidthColumn != 200)
                    {
                        newColumn.width = defWidthColumn;
                    }
                    // Every title containing "telp" becomes a clickable phone cell, which the two
                    // Equals checks also match. BindingID points at the same column, and
                    // actionCallPhone_Clicked reads the number from the clicked Button's ClassId.
                    // These columns appear only when showPhoneAndAddress is true, because
                    // isHidenColumn hides them otherwise.
                    if (list[stax].ToLower().Equals("notelpn") || list[stax].ToLower().Contains("telp") || list[stax].ToLower().Equals("telpn"))
                    {
                        newColumn.type = TypeCell.TextClicked;
                        newColumn.BindingID = "Column" + (stax + 1);
                        newColumn.Clicked += actionCallPhone_Clicked;
                        newColumn.isPhone = true;
                    }
                    // An explicit WIDTHCOLUMN entry for this title takes precedence over the
                    // default width set above.
                    int width = getWidhtColumn(list[stax]);
                    if (width > 0)
                    {
                        newColumn.width = width;
                    }
                    newColumn.useSeparator = isSeparatorColumn(list[stax]);
                    dataGridReport.AddHeader = newColumn;
                }
            }
            // Only entries with IsSetting "0" whose HakAkses passes StaticItems.ActionBtnAkses
            // become button columns. Both BindingName and BindingID are the entry's LinkDetail,
            // the caption is its Keterangan, and the width falls back to 120 when WIDTHCOLUMN
            // gives none. actionReportClick later finds the entry again by that caption.
            foreach (Service.Respons.ModelUmum item in listAction)
            {
                bool su = StaticItems.ActionBtnAkses(item.HakAkses);
                if (item.IsSetting.Equals("0") & su) // Menampilkan link Action
                {
                    string data = item.LinkDetail;
                    int width = getWidhtColumn(item.Keterangan);
                    if (width <= 0)
                    {
                        width = 120;
                    }
                    dataGridReport.AddHeader = new DataGridColumn() { Text = item.Keterangan, BindingName = data, BindingID = data, width = width, type = TypeCell.Button, Clicked = actionReportClick };
                }
            }
        }

        public bool showPhoneAndAddress = false;
        public List<string> listColumnHide;
        public List<string> listColumnNormal;
        public List<string> listColumnSeparator;
        /// <summary>
        /// The match is an exact, case-insensitive comparison; a null argument throws, the
        /// exception is caught, and the column counts as not separated.
        /// </summary>
        public bool isSeparatorColumn(string Column)
        {
            try
            {
                foreach (string col in listColumnSeparator)
                {
                    if (col.ToLower().Equals(Column.ToLower()))
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// When showPhoneAndAddress is false, any title containing "telp", "alamat" or "address" is
        /// hidden by substring, so "Alamat Rumah" is hidden too. Other titles are hidden only by an
        /// exact, case-insensitive match in listColumnHide. A null title throws inside the try and
        /// returns false.
        /// </summary>
        public bool isHidenColumn(string Column)
        {
            try
            {
                if (Column.ToLower().Contains("telp") && !showPhoneAndAddress)
                {
                    return true;
                }

                if (Column.ToLower().Contains("alamat") && !showPhoneAndAddress)
                {
                    return true;
                }

                if (Column.ToLower().Contains("address") && !showPhoneAndAddress)
                {
                    return true;
                }
                foreach (string col in listColumnHide)
                {
                    if (col.ToLower().Equals(Column.ToLower()))
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returns the first matching width and -1 when none matches; callers treat any value of 0
        /// or below as "no override".
        /// </summary>
        public int getWidhtColumn(string Column)
        {
            int ret = -1;
            try
            {
                foreach (Service.Respons.ModelUmum col in listColumnWidth)
                {
                    if (col.Kode.ToLower().Equals(Column.ToLower()))
                    {
                        ret = col.CountData;
                        break;
                    }
                }
            }
            catch { }
            return ret;
        }

        /// <summary>
        /// The Button's ClassId carries the phone number for the clicked cell, and it is passed
        /// unchanged to StaticItems.CallNumber.
        /// </summary>
        private void actionCallPhone_Clicked(object sender, EventArgs e)
        {
            string nope = (sender as Button).ClassId;
            Global.ShowLog("Call : " + nope);
            StaticItems.CallNumber(nope, "");
        }

        /// <summary>
        /// The clicked Button's ClassId is used as the row id and its Text as the action caption.
        /// Each branch picks what to do from the action's Type, compared case-insensitively. Any
        /// exception, including one from a caption that matches no action, is swallowed, so the
        /// click then does nothing visible.
        /// </summary>
        private async void actionReportClick(object sender, EventArgs e)
        {
            string id = (sender as Button).ClassId;
            string ket = (sender as Button).Text;
            Global.ShowLog("Data : " + id + " <> " + ket);
            try
            {
                // The first entry whose Keterangan equals the caption, ignoring case, wins, so two
                // actions with the same caption both resolve to the first one.
                Service.Respons.ModelUmum action = listAction.Where(arg => arg.Keterangan.ToUpper().Equals(ket.ToUpper())).FirstOrDefault();
               
                // ACTION and ACTIONINFO both ask for confirmation first; they differ in the
                // endpoint they post to and in how they report the result.
                if (action.Type.ToUpper().Equals("ACTION"))
                {
                    var strconf = await DisplayAlert("Confirm", "Are you sure with this action?", "Yes", "No");
                    if (strconf)
                    {
                        runAction(action, id);
                    }
                }
                else if (action.Type.ToUpper().Equals("ACTIONINFO"))
                {
                    var strconf = await DisplayAlert("Confirm", "Are you sure with this action?", "Yes", "No");
                    if (strconf)
                    {
                        runActionInfo(action, id);
                    }
                }
                else if (action.Type.ToUpper().Equals("ACTIONREVIEW"))
                {
                    bool showReason = true;
                    List<Service.Respons.ModelUmum> listreview = new List<Service.Respons.ModelUmum>();
                    try
                    {
                        // The row is the first one whose Column1 or Column2 equals the id,
                        // ignoring case. Its values are paired by position with the header titles,
                        // and blank titles are skipped. If no row matches, or a row has fewer
                        // values than there are titles, the exception is swallowed and the review
                        // list stays empty or holds only the pairs built before the failure.
                        Service.Respons.ReportList datalist = listData.Where(arg => arg.Column1.ToUpper().Equals(id.ToUpper()) 
                        || arg.Column2.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper())).FirstOrDefault();
                        string[] val = datalist.toArray;
                        string[] key = headerData.toArray;

                        for (int a = 0; a < key.Length; a++)
                        {
                            if (StaticItems.CekNotEmpty(key[a]))
                            {
                                listreview.Add(new Service.Respons.ModelUmum() { Kode = key[a], Keterangan = val[a] });
                            }
                        }
                    }
                    catch
                    {
                    }
                    // Data of "0" or "noaction" opens the review page without the reason input.
                    if ("0".Equals(action.Data) || "noaction".Equals(action.Data))
                    {
                        showReason = false;
                    }
                    await Navigation.PushAsync(new PageActionReviewReport(listreview, showReason, "Accept") { action = action, Kode = id });
                }
                else if (action.Type.ToUpper().Equals("ACTIONINPUT"))
                {
                    // The input fields are filled through RefreshInput only after the page has
                    // been pushed, using the action's Data and the DATACOLUMNACTION entries.
                    PageInputDataReport page = new PageInputDataReport("Action Input Report") { action = action, Kode = id };
                    await Navigation.PushAsync(page);
                    page.RefreshInput(action.Data, listColActionInput);
                }
                else if (action.Type.ToUpper().Equals("ACTIONUPDATE"))
                {
                    List<Service.Respons.ModelUmum> listreview = new List<Service.Respons.ModelUmum>();
                    try
                    {
                        // Same row lookup and title-to-value pairing as the review branch; the
                        // pairs are passed to RefreshUpdate so the update page can show the
                        // current values.
                        Service.Respons.ReportList datalist = listData.Where(arg => arg.Column1.ToUpper().Equals(id.ToUpper())
                        || arg.Column2.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper())).FirstOrDefault();
                        string[] val = datalist.toArray;
                        string[] key = headerData.toArray;

                        for (int a = 0; a < key.Length; a++)
                        {
                            if (StaticItems.CekNotEmpty(key[a]))
                            {
                                listreview.Add(new Service.Respons.ModelUmum() { Kode = key[a], Keterangan = val[a] });
                            }
                        }
                    }
                    catch
                    {
                    }
                    PageInputDataReport page = new PageInputDataReport("Update Report") { action = action, Kode = id };
                    await Navigation.PushAsync(page);
                    page.RefreshUpdate(action.Data, listColActionInput, listreview);
                }
                else if (action.Type.ToUpper().Equals("PAGE"))
                {
                    // For PAGE actions, Data names the target page (compared in lower case), and
                    // the row id serves as the key passed to that page.
                    if (action.Data.ToLower().Equals("pagedetailbooking"))
                    {
                        Service.Respons.Booking data = new Service.Respons.Booking();
                        data.Kode = id;
                        // Only pagedetailbooking sets IsReschadule; pagemrabooking opens the same
                        // page without it.
                        await Navigation.PushAsync(new PageBooking.PageBookingDetail(data) { IsReschadule=true});
                    }
                    else if (action.Data.ToLower().Equals("pagemrabooking"))
                    {
                        Service.Respons.Booking data = new Service.Respons.Booking();
                        data.Kode = id;
                        await Navigation.PushAsync(new PageBooking.PageBookingDetail(data));
                    }
                    else if (action.Data.ToLower().Equals("historynoka"))
                    {
                        await Navigation.PushAsync(new PageHistoryService(id, 0, "",""));
                    }
                    else if (action.Data.ToLower().Equals("detailmachingunit"))
                    {
                        try
                        {
                            await Navigation.PushAsync(new Unit.PageDetailMachingUnit(id));
                        }
                        catch { }
                    }
                    else if (action.Data.ToLower().Equals("bookingnow"))
                    {
                        // Loads the booking for the id and opens only the first result in
                        // PageAddBooking; an empty result shows a no-data message, and a failed
                        // status or an exception shows a retry message.
                        using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                        {
                            try
                            {
                                Dictionary<string, string> pars = new Dictionary<string, string>();
                                pars.Add("params[0]", id);

                                Service.Respons.Booking data = await WebService.PostApiLoad<Service.Respons.Booking>("BOOKINGGETDATA", pars);
                                if (WebService.pesan.ToLower().Equals("success"))
                                {
                                    bool adaData = false;
                                    if (data.result.Count > 0)
                                    {
                                        foreach (Service.Respons.Booking dat in data.result)
                                        {
                                            adaData = true;
                                            await Navigation.PushAsync(new PageBooking.PageAddBooking(dat, false));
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
                    else if (action.Data.ToLower().Equals("ajukandiskon"))
                    {
                        // The customer comes from ListCustomer when present; otherwise it comes
                        // from the PELANGGAN call, where every result is stored and the last one
                        // becomes cust. If none is found, cust stays null, the check below throws,
                        // the exception is swallowed, and nothing is shown.
                        Service.Respons.Customer cust = ListCustomer.Where(arg => arg.Kode == id).FirstOrDefault();
                        if (string.IsNullOrEmpty(cust?.Kode))
                        {
                            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                            {
                                try
                                {
                                    Dictionary<string, string> pars = new Dictionary<string, string>();
                                    pars.Add("params[0]", id);

                                    Service.Respons.Customer data2 = await WebService.PostApiLoad<Service.Respons.Customer>("PELANGGAN", pars);
                                    if (WebService.pesan.ToLower().Equals("success"))
                                    {
                                        Global.ShowLog("GETCUST : " + data2.result.Count);
                                        if (data2.result.Count > 0)
                                        {
                                            foreach (Service.Respons.Customer dat in data2.result)
                                            {
                                                cust = dat;
                                                ListCustomer.Add(dat);
                                            }
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                        try
                        {
                            // Three cases, decided by owner and discount flags: another staff's
                            // customer with SudahPengajuanDiskon "0" only gets a message; the
                            // user's own customer with both flags "0" gets a message to set the
                            // PLANT SPK first; everything else opens PagePengajuanDiskon, with
                            // isNew true when no discount request exists yet.
                            if (!cust.KodeStaff.Equals(MelsaFen.App.StaffLogin.KodeStaff) && cust.SudahPengajuanDiskon.Equals("0"))
                            {
                                await DisplayAlert("Info", "Pemilik Pelanggan belum mengajuakan Diskon. Silahkan Hubungi yang bersangkutan.", "OK");
                            }
                            else if (cust.KodeStaff.Equals(MelsaFen.App.StaffLogin.KodeStaff) && cust.SudahPengajuanDiskon.Equals("0") && cust.BolehPengajuanDiskon.Equals("0"))
                            {
                                await DisplayAlert("Info", "Silahkan set PLANT SPK dahulu sebelum anda melakukan pengajuan diskon.", "OK");
                            }
                            else
                            {
                                bool isNew = cust.SudahPengajuanDiskon.Equals("0");
                                await Navigation.PushAsync(new Unit.PagePengajuanDiskon(cust, isNew));
                            }
                        }
                        catch (Exception) { }
                    }
                    else if (action.Data.ToLower().Equals("pagedetailcust"))
                    {
                        // Fetches the customer through GETDATACUST and keeps only the first
                        // result; when none is found, an info message is shown instead of the
                        // detail page.
                        try
                        {
                            Service.Respons.Customer cust = null;
                            try
                            {
                                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                                {
                                    try
                                    {
                                        Dictionary<string, string> pars = new Dictionary<string, string>();
                                        pars.Add("params[0]", id);

                                        Service.Respons.Customer data2 = await WebService.PostApiLoad<Service.Respons.Customer>("GETDATACUST", pars);
                                        if (WebService.pesan.ToLower().Equals("success"))
                                        {
                                            Global.ShowLog("Customer : " + data2.result.Count);
                                            if (data2.result.Count > 0)
                                            {
                                                foreach (Service.Respons.Customer dat in data2.result)
                                                {
                                                    cust = dat;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    catch { }
                                }
                            }
                            catch { }
                            if (cust != null)
                            {
                                await Navigation.PushAsync(new DetailView.PageMainDetailCust(cust));
                            }
                            else
                            {
                                await DisplayAlert("Info", "Pelanggan Tidak di temukan", "OK");
                            }

                        }
                        catch { }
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
                        // Any other Data value calls WebService.cekVersiApps instead of
                        // navigating.
                        WebService.cekVersiApps();
                    }
                }
                else if (action.Type.ToUpper().Equals("FOLLOWUP"))
                {

                    // The follow-up page gets the report code and name, the row id and the
                    // follow-up status taken from the action's Data.
                    await Navigation.PushAsync(new PageReportFollowUP()
                    {
                        ReportKode = dataReport.Kode,
                        ReportName = dataReport.Keterangan,
                        ReportDataKode = id,
                        FollowUPStatus = action.Data
                    });
                }
                else if (action.Type.ToUpper().Equals("DETAIL"))
                {
                    // The reminder page is titled with the action's caption and receives the
                    // action's Kode along with the report and the row id.
                    String title = action.Keterangan;
                    String reminderKode = action.Kode;
                    await Navigation.PushAsync(new PageReminderListDetail(title)
                    {
                        ActionKode = reminderKode,
                        ReportKode = dataReport.Kode,
                        ReportName = dataReport.Keterangan,
                        ReportDataKode = id,
                    });
                }
                else if (action.Type.ToUpper().Equals("SENDWHATSAPP"))
                {
                    // The action and row id are handed to MasterData.GetWhatsAppData without
                    // awaiting.
                    MasterData.GetWhatsAppData(action, id);
                }
            }
            catch { }
        }

        /// <summary>
        /// Posts the action's Kode with the row id as params[0]. Success requires both a "success"
        /// transport status and respon.status "true". It then sets StaticItems.adaBookingBaru and
        /// reloads the rows; that reload skips settings parsing because listAction is already
        /// filled, and it is not awaited.
        /// </summary>
        public async void runAction(Service.Respons.ModelUmum data, string IDData = "")
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    Dictionary<string, string> sea = new Dictionary<string, string>();
                    sea.Add("kode", data.Kode);
                    sea.Add("token", "YOUR_REPORT_TOKEN");
                    sea.Add("params[0]", IDData);
                    sea.Add("kodestaff", MelsaFen.App.StaffLogin.KodeStaff);
                    sea.Add("username", MelsaFen.App.StaffLogin.UserName);

                    Service.ResponseMain respon = await WebService.PostApiURL<Service.ResponseMain>("detailReportAction", sea);
                    if (WebService.pesan.ToLower().Equals("success") && respon.status.ToLower().Equals("true"))
                    {
                        StaticItems.adaBookingBaru = true;
                        Global.ShowLog("Sukses Simpan ");
                        await DisplayAlert("Success", "Success!", "Oke");
                        LoadQuery(dataReport.Kode, KodeData);
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + respon.pesan);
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
        /// Posts to detailReportActionInfo and, on success, shows only the first result's
        /// Keterangan as the message. Unlike runAction, it does not reload the rows.
        /// </summary>
        public async void runActionInfo(Service.Respons.ModelUmum data, string IDData = "")
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    Dictionary<string, string> sea = new Dictionary<string, string>();
                    sea.Add("kode", data.Kode);
                    sea.Add("token", "YOUR_REPORT_TOKEN");
                    sea.Add("params[0]", IDData);
                    sea.Add("kodestaff", MelsaFen.App.StaffLogin.KodeStaff);
                    sea.Add("username", MelsaFen.App.StaffLogin.UserName);
                    Service.Respons.ModelUmum respon = await WebService.PostApiURL<Service.Respons.ModelUmum>("detailReportActionInfo", sea);
                    if (WebService.pesan.ToLower().Equals("success") && respon.result.Count>0)
                    {
                        StaticItems.adaBookingBaru = true;
                        foreach (Service.Respons.ModelUmum mod in respon.result)
                        {
                            await DisplayAlert("Success", mod.Keterangan, "Oke");
                            break;
                        }
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + respon.pesan);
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
        /// Asks for confirmation, then exports only when listData has rows. Titles come from
        /// headerData with the same hidden-column check as addHeader, and each exported column
        /// binds to "Column" + (index + 1), so it lines up with the grid.
        /// </summary>
        private async void menuExport_Clicked(Object sender, EventArgs e)
        {
            var strconf = await DisplayAlert("Confirm", "Apakah anda yakin ingin Export Report ini?", "Ya", "Tidak");
            if (strconf)
            {
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                {
                    // The export object is keyed by the report code and collects its column list
                    // before ItemsSource is set.
                    Utils.ExportFile export = new Utils.ExportFile(dataReport.Kode);
                    if (listData.Count > 0)
                    {
                        string[] list = headerData.toArray;
                        // The loop covers every header entry. As in addHeader, a blank name ends
                        // the list, and binding names stay one-based.
                        for (int stax = 0; stax < list.Length; stax++)
                        {
                            if (!isHidenColumn(list[stax]))
                            {
                                if (string.IsNullOrEmpty(list[stax]) || string.IsNullOrWhiteSpace(list[stax])) break;
                                export.Column.Add(new ExportFileData() {
                                    Text = list[stax],
                                    BindingText = "Column" + (stax + 1) });
                            }
                        }
                        // The rows are assigned only after the columns are added, and ToExcell is
                        // awaited inside the loading dialog so the dialog stays up until writing
                        // finishes.
                        export.ItemsSource = listData;
                        await export.ToExcell();
                    }
                }
            }
        }
    }
}
