/*
 * Shows a paged, sortable grid of report rows fetched from the web service, with per-report
 * settings and a button column for each row action. LoadQuery first gets the report's settings
 * rows from StaticItems or the "REPORTACTIONDATANEW" request and parses them into hidden-column,
 * width and input-column lists, toolbar items and sorting. It then posts to
 * "getDetailReportAction". The first returned row becomes the header through addHeader, and the
 * remaining rows fill listData, which is bound to the grid. Clicking an action button calls
 * actionReportClick, which matches the button text to a settings row and branches on its Type.
 * Depending on the type, it asks for confirmation, calls runAction or runActionInfo, or opens
 * another page, including a nested instance of this page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalsaVex.Dialog;
using TalsaVex.PageBooking;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Unit;
using TalsaVex.Utils;
using Newtonsoft.Json;

namespace TalsaVex.ReportData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageReminderListDetail : ContentPage
    {
        /// <summary>
        /// Pagination footer bound to dataGridReport; it is passed to every FilterData and
        /// FilterSort call so paging follows both reloads and re-sorting.
        /// </summary>
        DataGridPagination<ReportList> footerGrid;
        /// <summary>
        /// Filled from the HIDECOLUMN setting by splitting on '#'; isHidenColumn compares entries
        /// without regard to case.
        /// </summary>
        public List<string> listColumnHide;
        /// <summary>
        /// Filled from the NORMALCOLUMN setting in the same '#'-separated way as listColumnHide.
        /// </summary>
        public List<string> listColumnNormal;
        /// <summary>
        /// listAction holds every settings row for ReportKode; once it is non-empty, LoadQuery
        /// skips all settings parsing on later loads. listColumnWidth holds name=width pairs, and
        /// listColActionInput collects DATACOLUMNACTION rows for the input pages.
        /// </summary>
        List<ModelUmum> listAction, listColumnWidth, ListFilterData,listColActionInput = new List<ModelUmum>();
        /// <summary>
        /// Customers fetched by the "ajukandiskon" action are kept here, so a later click for the
        /// same customer code skips the "PELANGGAN" request.
        /// </summary>
        List<Customer> ListCustomer;
        /// <summary>
        /// Starts at 200 and is replaced by the DEFWIDTHCOLUMN setting only when that value parses
        /// as an integer.
        /// </summary>
        public int defWidthColumn = 200;
        /// <summary>
        /// Sent as "kode" in the detail request; callers set it through an object initializer
        /// before the page appears and OnAppearing loads.
        /// </summary>
        public string ActionKode { get; set; } = "";
        /// <summary>
        /// Selects which settings rows are loaded and is sent as params[0] of the detail request.
        /// </summary>
        public string ReportKode { get; set; } = "";
        public string ReportName { get; set; } = "";
        /// <summary>
        /// Sent as params[1] of the detail request; the DETAIL action sets it to the clicked row's
        /// id.
        /// </summary>
        public string ReportDataKode { get; set; } = "";
        /// <summary>
        /// Data rows only; the header row returned by the service is kept separately in headerData.
        /// </summary>
        List<ReportList> listData;
        /// <summary>
        /// First row of the last successful load; its toArray labels line up by index with each
        /// data row's toArray values.
        /// </summary>
        ReportList headerData;
        public PageReminderListDetail(string name)
        {
            InitializeComponent();
            listData = new List<ReportList>(); listColumnHide = new List<string>(); listColumnNormal = new List<string>();
            listAction = new List<ModelUmum>(); listColumnWidth = new List<ModelUmum>();
            ListFilterData = new List<ModelUmum>(); ListCustomer = new List<Customer>();
            Title = name ?? "";
            // The footer goes into layoutContent after the grid, and it must exist before the sort
            // command below captures it.
            footerGrid = new DataGridPagination<ReportList>(dataGridReport);
            layoutContent.Children.Add(footerGrid);
            // The grid passes the column to sort by as the command parameter; a USESORTING setting
            // other than "1" later removes this command.
            dataGridReport.ActionSort = new Command((s) => { dataGridReport.FilterSort(listData, (string)s, footerGrid); });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning from a pushed page refreshes the rows; the
            // settings are parsed only on the first load because listAction stays filled.
            LoadQuery(ActionKode);
        }
        /// <summary>
        /// Loads settings (first call only) and then report rows. It is async void, so callers such
        /// as runAction and the retry prompt cannot await it, and most exceptions are caught and
        /// ignored inside.
        /// </summary>
        public async void LoadQuery(string kode)
        {
            // Set only when the detail request returns a non-success message; exceptions in that
            // step are swallowed and never lead to the retry prompt.
            bool adaErrorLoad = false;
            // The loading dialog is disposed at the end of this block, before any retry prompt is
            // shown.
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                // These raw '#'-separated setting strings stay empty when the matching setting row
                // is absent, and they are parsed after the loop below.
                string hideColumn = "";
                string normalColumn = "";
                string widthColumn = "";
                string FilterData = "";
                try
                {
                    if (listAction.Count <= 0)
                    {
                        // The second argument 0 matches the "0" sent as params[1] when the
                        // settings must be fetched from the server.
                        listAction = StaticItems.GetReportSetting(ReportKode, 0);
                        if (listAction.Count <= 0)
                        {
                            Dictionary<string, string> kirimdata = new Dictionary<string, string>()
                            {
                            { "params[0]", ReportKode },
                              { "params[1]", "0" },
                        };
                            var hasil = await WebService.PostApiLoad<ModelUmum>("REPORTACTIONDATANEW", kirimdata, false);
                            if (listAction.Count > 0)
                            {
                                listAction.Clear();
                            }
                            // Rows are taken only when the message is "success" in any case and
                            // the result is non-empty; each row is also handed to
                            // StaticItems.SetReportSetting.
                            if (WebService.pesan.ToLower().Equals("success") && hasil.result.Count > 0)
                            {
                                foreach (ModelUmum data in hasil.result)
                                {
                                    listAction.Add(data);
                                    StaticItems.SetReportSetting(data);
                                }
                            }
                        }
                        // Types are compared case-sensitively. For the string settings, a later
                        // row of the same type overwrites an earlier one, and SHOW and unknown
                        // types are ignored.
                        foreach (ModelUmum data in listAction)
                        {
                            if (data.Type.Equals("HIDECOLUMN"))
                            {
                                hideColumn = data.Data;
                            }
                            else if (data.Type.Equals("NORMALCOLUMN"))
                            {
                                normalColumn = data.Data;
                            }
                            else if (data.Type.Equals("DEFWIDTHCOLUMN"))
                            {
                                try
                                {
                                    // A value that does not parse leaves the previous width
                                    // unchanged, for example 200.
                                    defWidthColumn = Convert.ToInt32(data.Data);
                                }
                                catch
                                {
                                }
                            }
                            else if (data.Type.Equals("WIDTHCOLUMN"))
                            {
                                widthColumn = data.Data;
                            }
                            else if (data.Type.Equals("SHOW"))
                            {
                            }
                            else if (data.Type.Equals("FILTERDATA"))
                            {
                                FilterData = data.Data;
                            }
                            else if (data.Type.Equals("USESORTING"))
                            {
                                // Any value other than exactly "1" turns sorting off for this page
                                // instance.
                                if (!data.Data.Equals("1"))
                                    dataGridReport.ActionSort = null;
                            }
                            else if (data.Type.Equals("ACTIONADD"))
                            {
                                // The last ACTIONADD row is the one ToolbarAdd_Clicked uses, and
                                // each ACTIONADD row adds its own "Add" toolbar item.
                                actionAddData = data;
                                var logoutButton = new ToolbarItem()
                                {
                                    Text = "Add",
                                };
                                logoutButton.Clicked += ToolbarAdd_Clicked;
                                this.ToolbarItems.Add(logoutButton);
                            }
                            else if (data.Type.Equals("DATACOLUMNACTION"))
                            {
                                // All DATACOLUMNACTION rows are kept in settings order and later
                                // handed to the input pages.
                                listColActionInput.Add(data);
                            }
                            else if (data.Type.Equals("EXPORTEXCEL"))
                            {
                                // The export item is added only while the toolbar is empty. If an
                                // ACTIONADD row comes earlier in the settings list, no export item
                                // appears.
                                if (ToolbarItems.Count <= 0)
                                {
                                    var logoutButton = new ToolbarItem()
                                    {
                                        IconImageSource = Icon64.getIcon("iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAAA3klEQVR42u3bORKDQBBDUd2cfTu1HDmZcmEwScv1/wn0EhJ6JCIiIiJ6mDt3yfN723afOn/wuyF7fiLBo9vGpPmTPzVlz08hePZZc/X5i7+1ZM+vTPDqq63Z8ysSvPluW6X5u39pz55fheDDTzrqflKbyg4FAAAAAAAAAAAoACgHBgAAAAAAAAAAAAAAQFkwAAAAAAAAAABAIuAPfoyHnyY8IFSZL8Wf50jxB1I3CRXnS/FHghcJledL8YeyUvyp8gkhZb4Uf64vxT+YaAiJ86X4R0NS/LMtIiIioiK9APAmmfY9h9onAAAAAElFTkSuQmCC"),
                                    };
                                    logoutButton.Clicked += menuExport_Clicked;
                                    this.ToolbarItems.Add(logoutButton);
                                }
                            }
                        }
                        try
                        {
                            // Example: "Nama = 150#Kota=80" loses its spaces and becomes the pairs
                            // (Nama, 150) and (Kota, 80). An empty string yields one empty entry
                            // whose splt[1] throws, so that entry is skipped, as are non-numeric
                            // widths.
                            string[] tmpCol = widthColumn.Replace(" ", "").Split(new string[] { "#" }, StringSplitOptions.None);
                            foreach (string tmp in tmpCol)
                            {
                                try
                                {
                                    string[] splt = tmp.Split(new string[] { "=" }, StringSplitOptions.None);
                                    var cutAngka = Convert.ToInt32(splt[1]);
                                    listColumnWidth.Add(new ModelUmum
                                    {
                                        Kode = splt[0],
                                        Keterangan = splt[0],
                                        CountData = cutAngka
                                    });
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
                            // Spaces are removed before splitting. An empty HIDECOLUMN value still
                            // adds one empty string to listColumnHide, which makes
                            // isHidenColumn("") true.
                            string[] hidecol = hideColumn.Replace(" ", "").Split(new string[] { "#" }, StringSplitOptions.None);
                            foreach (string x in hidecol)
                            {
                                listColumnHide.Add(x);
                            }
                            string[] widthcol = normalColumn.Replace(" ", "").Split(new string[] { "#" }, StringSplitOptions.None);
                            foreach (string x in widthcol)
                            {
                                listColumnNormal.Add(x);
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

                    // The staff code and user name come from the logged-in staff on
                    // MelsaFen.App.StaffLogin, and "kode" is the action code this page was opened
                    // with.
                    Dictionary<string, string> kirimdata = new Dictionary<string, string>()
                {
                    { "token", "YOUR_API_TOKEN"},
                    {  "kode", kode },
                    { "params[0]", ReportKode },
                    { "params[1]", ReportDataKode },
                    {"kodestaff",MelsaFen.App.StaffLogin.KodeStaff},
                    { "username",MelsaFen.App.StaffLogin.UserName},
                };

                    // WebService.pesan is read right after the await and holds the status text of
                    // this request.
                    var hasil = await WebService.PostApiURL<ReportList>("getDetailReportAction", kirimdata);
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("RePort : " + hasil.result.Count);
                        // Clearing before refilling keeps reloads and retries from duplicating
                        // rows.
                        if (listData.Count > 0)
                        {
                            listData.Clear();
                        }
                        if (hasil.result.Count > 0)
                        {
                            // Row 0 carries the column labels. For example, a result of 3 rows
                            // gives 1 header passed to addHeader and 2 entries in listData.
                            int index = 0;
                            foreach (ReportList list in hasil.result)
                            {
                                if (index == 0)
                                {
                                    addHeader(list);
                                }
                                else
                                {
                                    listData.Add(list);
                                }
                                index++;
                            }
                        }
                        // The empty message also shows when the service returns only the header
                        // row; the grid is refiltered either way so it shows the new list.
                        messageView.IsVisible = listData.Count <= 0;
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
                try
                {
                    // Module access is fetched only when StaticItems.Items_ModulAkses is still
                    // empty, and any failure is ignored.
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        bool Ada_Akses = (await TalsaVex.Utils.MasterData.GetModulAkses()).Count > 0;
                    }
                }
                catch
                {
                }
            }
            // On "Yes" the rows are cleared and LoadQuery restarts without being awaited; each new
            // failure asks again.
            if (adaErrorLoad)
            {
                var adaOrder = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (adaOrder)
                {
                    listData.Clear();
                    LoadQuery(kode);
                }
            }
        }
        /// <summary>
        /// Rebuilds the grid columns from the header row: one column per visible label, bound to
        /// "Column" plus the 1-based index, followed by one button column per permitted action. For
        /// example, label index 0 binds to Column1 and index 4 to Column5.
        /// </summary>
        public void addHeader(ReportList head)
        {
            headerData = head;
            var splitstr = head.toArray;
            dataGridReport.clearColumnHeader();
            for (int i = 0; i < splitstr.Length; i++)
            {
                // The hidden check comes first. An empty label that matches an empty hide entry is
                // skipped, and the loop continues instead of stopping.
                var isHiden = isHidenColumn(splitstr[i]);
                if (!isHiden)
                {
                    // The first visible empty or whitespace label ends the data columns, so labels
                    // after it are never shown.
                    if (string.IsNullOrEmpty(splitstr[i]) || string.IsNullOrWhiteSpace(splitstr[i]))
                    {
                        break;
                    }
                    var col = new DataGridColumn
                    {
                        Text = splitstr[i] ?? "",
                        BindingName = "Column" + (i + 1).ToString(),
                    };
                    // The match ignores case, so any label containing "telp", such as "NoTelp" or
                    // "Telpn Rumah", becomes a clickable phone cell.
                    if (splitstr[i].ToLower().Equals("notelpn") || splitstr[i].ToLower().Contains("telp") || splitstr[i].ToLower().Equals("telpn"))
                    {
                        col.type = TypeCell.TextClicked;
                        // actionCallPhone_Clicked reads the number from the clicked button's
                        // ClassId.
                        col.BindingID = "Column" + (i + 1).ToString();
                        col.Clicked += actionCallPhone_Clicked;
                        col.isPhone = true;
                    }
                    // getWidhtColumn returns -1 when no width was configured, so the grid's own
                    // width is kept.
                    var getWidhtCol = getWidhtColumn(splitstr[i]);
                    if (getWidhtCol > 0)
                    {
                        col.width = getWidhtCol;
                    }
                    dataGridReport.AddHeader = col;
                }
            }
            // Action button columns are appended after all data columns. DETAIL rows and rows
            // whose IsSetting is not "0" get no button, and neither do rows the staff lacks access
            // to.
            foreach (ModelUmum list in listAction)
            {
                if (!list.Type.ToUpper().Equals("DETAIL"))
                {
                    var ada_Akses = StaticItems.ActionBtnAkses(list.HakAkses);
                    // The single & evaluates both sides, so ActionBtnAkses runs for every
                    // non-DETAIL row whatever IsSetting holds.
                    if (list.IsSetting.Equals("0") & ada_Akses)
                    {
                        // LinkDetail becomes the binding of the button column, and the button's
                        // Text is Keterangan. actionReportClick uses that text to find the action
                        // again.
                        var url = list.LinkDetail;
                        var widthCol = getWidhtColumn(list.Keterangan);
                        if (widthCol <= 0)
                        {
                            // Button columns without a configured width get 120.
                            widthCol = 120;
                        }
                        dataGridReport.AddHeader = new DataGridColumn
                        {
                            Text = list.Keterangan,
                            BindingName = url,
                            width = widthCol,
                            type = TypeCell.Button,
                            Clicked = actionReportClick,
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Linear search that ignores case; the first equal entry returns true.
        /// </summary>
        public bool isHidenColumn(string Column)
        {
            foreach (string x in listColumnHide)
            {
                if (x.ToLower().Equals(Column.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the width of the first listColumnWidth entry whose Kode equals Column ignoring
        /// case, or -1 when none matches. For example, "nama" finds (Nama, 150) and returns 150.
        /// Exceptions during the search also yield -1.
        /// </summary>
        public int getWidhtColumn(string Column)
        {
            int grid = -1;
            try
            {
                foreach (ModelUmum x in listColumnWidth)
                {
                    if (x.Kode.ToLower().Equals(Column.ToLower()))
                    {
                        grid = x.CountData;
                        break;
                    }
                }
            }
            catch
            {
            }
            return grid;
        }
        /// <summary>
        /// Set by the ACTIONADD setting; the Add toolbar item that uses it exists only after that
        /// setting was read.
        /// </summary>
        public ModelUmum actionAddData;
        /// <summary>
        /// Opens the input page with the add action and its KodeLinked, pushes it first, then fills
        /// its fields from the action's Data and the DATACOLUMNACTION rows. Errors are swallowed.
        /// </summary>
        private async void ToolbarAdd_Clicked(object sender, EventArgs e)
        {
            try
            {
                PageInputDataReport page = new PageInputDataReport("Add Data")
                {
                    action = actionAddData,
                    Kode = actionAddData.KodeLinked
                };
                await Navigation.PushAsync(page);
                page.RefreshInput(actionAddData.Data, listColActionInput);
            }
            catch
            {
            }
        }
        private void actionCallPhone_Clicked(object sender, EventArgs e)
        {
            // The grid sets the button's ClassId; for phone cells this is the number passed to
            // StaticItems.CallNumber.
            var id = (sender as Button).ClassId;
            Global.ShowLog("Call : " + id);
            StaticItems.CallNumber(id);
        }
        /// <summary>
        /// Resolves the action from the clicked button's text and takes the row id from its
        /// ClassId, then branches on the action Type. All branches run inside one try, so a missing
        /// action or failed navigation ends silently.
        /// </summary>
        private async void actionReportClick(object sender, EventArgs e)
        {
            var id = (sender as Button).ClassId;
            var ket = (sender as Button).Text;
            Global.ShowLog("Data : " + id + " <> " + ket);
            try
            {
                // The text comparison ignores case, and the first matching row wins. If no row
                // matches, action is null, the next line throws, and the outer catch hides it.
                var action = listAction.Where(arg => arg.Keterangan.ToUpper().Equals(ket.ToUpper())).FirstOrDefault();
                if (action.Type.ToUpper().Equals("ACTION"))
                {
                    // ACTION and ACTIONINFO differ only in which request runs after the user
                    // confirms.
                    var adaOrder = await DisplayAlert("Confirm", "Are you sure with this action?", "Yes", "No");
                    if (adaOrder)
                    {
                        runAction(action, id);
                    }
                }
                else if (action.Type.ToUpper().Equals("ACTIONINFO"))
                {
                    var adaOrder = await DisplayAlert("Confirm", "Are you sure with this action?", "Yes", "No");
                    if (adaOrder)
                    {
                        runActionInfo(action, id);
                    }
                }
                else if (action.Type.ToUpper().Equals("ACTIONREVIEW"))
                {
                    // Reject is offered unless the action Data is "0" or "noaction".
                    var isShowReject = true;
                    List<ModelUmum> listreview = new List<ModelUmum>();
                    try
                    {
                        // The row is found when its Column1 or Column2 equals the id, ignoring
                        // case. Header labels and row values are then paired by index for
                        // non-empty labels; for example, labels ["Kode","Status",""] with values
                        // ["B01","Open",""] give two pairs. If the lookup fails, the exception is
                        // caught and the review page opens with whatever pairs were built.
                        var data = listData.Where(arg => arg.Column1.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper())).FirstOrDefault();
                        var valueChild = data.toArray;
                        var keyChild = headerData.toArray;
                        for (int i = 0; i < keyChild.Length; i++)
                        {
                            if (StaticItems.CekNotEmpty(keyChild[i]))
                            {
                                listreview.Add(new ModelUmum
                                {
                                    Kode = keyChild[i],
                                    Keterangan = valueChild[i]
                                });
                            }
                        }
                    }
                    catch
                    {

                    }
                    if ("0".Equals(action.Data) || "noaction".Equals(action.Data))
                    {
                        isShowReject = false;
                    }
                    // The review page receives the action and the row id as its Kode.
                    await Navigation.PushAsync(new PageActionReviewReport(listreview, isShowReject)
                    {
                        action = action,
                        Kode = id
                    });
                }
                else if (action.Type.ToUpper().Equals("ACTIONINPUT"))
                {
                    // The page is pushed before RefreshInput runs, the same order
                    // ToolbarAdd_Clicked uses.
                    var page = new PageInputDataReport("Action Input Report")
                    {
                        action = action,
                        Kode = id
                    };

                    await Navigation.PushAsync(page);
                    page.RefreshInput(action.Data, listColActionInput);
                }
                else if (action.Type.ToUpper().Equals("ACTIONUPDATE"))
                {
                    List<ModelUmum> listreview = new List<ModelUmum>();
                    try
                    {
                        // The same label/value pairing as ACTIONREVIEW; RefreshUpdate receives
                        // these pairs along with the input column rows.
                        var data = listData.Where(arg => arg.Column1.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper())).FirstOrDefault();
                        var valueChild = data.toArray;
                        var keyChild = headerData.toArray;
                        for (int i = 0; i < keyChild.Length; i++)
                        {
                            if (StaticItems.CekNotEmpty(keyChild[i]))
                            {
                                listreview.Add(new ModelUmum
                                {
                                    Kode = keyChild[i],
                                    Keterangan = valueChild[i]
                                });
                            }
                        }
                    }
                    catch
                    {

                    }
                    var page = new PageInputDataReport("Update Report")
                    {
                        action = action,
                        Kode = id
                    };
                    await Navigation.PushAsync(page);
                    page.RefreshUpdate(action.Data, listColActionInput, listreview);
                }
                else if (action.Type.ToUpper().Equals("PAGE"))
                {
                    // For PAGE actions, Data picks the target, compared in lower case; an
                    // unmatched value does nothing.
                    if (action.Data.ToLower().Equals("pagedetailbooking"))
                    {
                        // Only the booking code is set here; the "pagedetailbooking" case opens
                        // the detail page with IsReschadule, and "pagemrabooking" opens it
                        // without.
                        var book = new Booking
                        {
                            Kode = id
                        };
                        await Navigation.PushAsync(new PageBookingDetail(book)
                        {
                            IsReschadule = true
                        });
                    }
                    else if (action.Data.ToLower().Equals("pagemrabooking"))
                    {
                        var book = new Booking
                        {
                            Kode = id
                        };
                        await Navigation.PushAsync(new PageBookingDetail(book));
                    }
                    else if (action.Data.ToLower().Equals("historynoka"))
                    {
                        await Navigation.PushAsync(new PageHistoryService(id));
                    }
                    else if (action.Data.ToLower().Equals("bookingnow"))
                    {
                        using (UserDialogs.Instance.Loading("Loading..."))
                        {
                            try
                            {
                                Dictionary<string, string> kirimdata = new Dictionary<string, string>()
                                {
                                    { "params[0]", id},
                                };
                                // Only the first booking returned opens PageAddBooking; an empty
                                // result shows "No Data Found!".
                                var hasil = await WebService.PostApiLoad<Booking>("BOOKINGGETDATA", kirimdata, false);
                                if (WebService.pesan.ToLower().Equals("success"))
                                {
                                    bool adaData = false;
                                    if (hasil.result.Count > 0)
                                    {
                                        foreach (Booking x in hasil.result)
                                        {
                                            adaData = true;
                                            await Navigation.PushAsync(new PageAddBooking(x, false));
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
                        catch
                        {

                        }
                    }
                    else if (action.Data.ToLower().Equals("ajukandiskon"))
                    {
                        // The cache is checked first by exact code. On a miss, "PELANGGAN" is
                        // requested, every result is cached, and cust becomes the last one. If
                        // cust is still null, the checks below throw and the catch returns without
                        // any message.
                        Customer cust = ListCustomer.Where(arg => arg.Kode == id).FirstOrDefault();
                        if (string.IsNullOrEmpty(cust?.Kode))
                        {
                            using (UserDialogs.Instance.Loading("Loading..."))
                            {
                                try
                                {
                                    Dictionary<string, string> kirimdata = new Dictionary<string, string>()
                                    {
                                            { "params[0]", id},
                                    };
                                    var hasil = await WebService.PostApiLoad<Customer>("PELANGGAN", kirimdata, false);
                                    if (WebService.pesan.ToLower().Equals("success"))
                                    {
                                        Global.ShowLog("GETCUST : " + hasil.result.Count);
                                        if (hasil.result.Count > 0)
                                        {
                                            foreach (Customer x in hasil.result)
                                            {
                                                cust = x;
                                                ListCustomer.Add(x);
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
                            // A customer owned by another staff member who has not yet requested a
                            // discount stops here with a message.
                            if (!cust.KodeStaff.Equals(MelsaFen.App.StaffLogin.KodeStaff) && cust.SudahPengajuanDiskon.Equals("0"))
                            {
                                await DisplayAlert("Info", "Pemilik Pelanggan belum mengajuakan Diskon. Silahkan Hubungi yang bersangkutan.", "OK");
                                return;
                            }
                            // The owner is also stopped when no request exists yet and
                            // BolehPengajuanDiskon is "0".
                            if(cust.KodeStaff.Equals(MelsaFen.App.StaffLogin.KodeStaff) && cust.SudahPengajuanDiskon.Equals("0") && cust.BolehPengajuanDiskon.Equals("0"))
                            {
                                await DisplayAlert("Info", "Silahkan set PLANT SPK dahulu sebelum anda melakukan pengajuan diskon.", "OK");
                                return;
                            }
                            // The second argument is true when no discount request has been
                            // submitted yet.
                            var page = new PagePengajuanDiskon(cust, cust.SudahPengajuanDiskon.Equals("0"));
                            await Navigation.PushAsync(page);
                            
                        }
                        catch (Exception)
                        {
                            return;
                        }
                    }
                    else if (action.Data.ToLower().Equals("pagedetailcust"))
                    {
                        try
                        {
                            // No cache is used here. Each click requests "GETDATACUST" and takes
                            // the first result, and a null result shows the not-found alert.
                            Customer cust = null;
                            try
                            {
                                using (UserDialogs.Instance.Loading("Loading..."))
                                {
                                    try
                                    {
                                        Dictionary<string, string> kirimdata = new Dictionary<string, string>()
                                        {
                                            { "params[0]", id},
                                        };
                                        var hasil = await WebService.PostApiLoad<Customer>("GETDATACUST", kirimdata, false);
                                        if (WebService.pesan.ToLower().Equals("success"))
                                        {
                                            Global.ShowLog("Customer : " + hasil.result.Count);
                                            if (hasil.result.Count > 0)
                                            {
                                                foreach (Customer x in hasil.result)
                                                {
                                                    cust = x;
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
                            if (cust != null)
                            {
                                await Navigation.PushAsync(new DetailView.PageMainDetailCust(cust));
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
                }
                else if (action.Type.ToUpper().Equals("FOLLOWUP"))
                {
                    // The follow-up page gets this report's codes, the row id as ReportDataKode,
                    // and the action Data as its status.
                    await Navigation.PushAsync(new PageReportFollowUP()
                    {
                        ReportKode = ReportKode,
                        ReportName = ReportName,
                        ReportDataKode = id,
                        FollowUPStatus = action.Data
                    });
                }
                else if (action.Type.ToUpper().Equals("DETAIL"))
                {
                    var title = action.Keterangan;
                    var actKode = action.Kode;
                    // Opens another instance of this page for the row. That instance reads the
                    // settings for the same ReportKode again and loads rows with the action's
                    // Kode.
                    await Navigation.PushAsync(new PageReminderListDetail(title)
                    {
                        ActionKode = actKode,
                        ReportKode = ReportKode,
                        ReportName = ReportName,
                        ReportDataKode=id
                    });
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Exports the visible data columns of the loaded rows to Excel, using the header row for
        /// labels. When listData is empty, nothing is exported and the loading dialog simply
        /// closes.
        /// </summary>
        private async void menuExport_Clicked(object sender, EventArgs e)
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                var exportExcel = new ExportFile(ReportKode);
                if (listData.Count > 0)
                {
                    var splitstr = headerData.toArray;
                    // The loop covers every header cell, so the exported columns match those the
                    // grid shows.
                    for (int i = 0; i < splitstr.Length; i++)
                    {
                        // This uses the same hidden and empty-label rules as addHeader, but phone
                        // cells, widths and action button columns do not apply to the export.
                        var isHiden = isHidenColumn(splitstr[i]);
                        if (!isHiden)
                        {
                            if (string.IsNullOrEmpty(splitstr[i]) || string.IsNullOrWhiteSpace(splitstr[i]))
                            {
                                break;
                            }
                            var col = new ExportFileData
                            {
                                Text = splitstr[i],
                                BindingText = "Column" + (i + 1).ToString(),
                            };
                            exportExcel.Column.Add(col);
                        }
                    }
                    exportExcel.ItemsSource = listData;
                    await exportExcel.ToExcell();
                }
            }
        }

        /// <summary>
        /// Posts the action code and row id to "detailReportAction". It succeeds only when the
        /// message is "success" and the response status is "true", and then the rows are reloaded.
        /// A null response or any exception shows the warning alert.
        /// </summary>
        public async void runAction(ModelUmum data, string IDData = "")
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    Dictionary<string, string> kirimdata = new Dictionary<string, string>()
                    {
                        {  "kode", data.Kode },
                        { "token", "YOUR_API_TOKEN"},
                        { "params[0]", IDData},
                        {"kodestaff",MelsaFen.App.StaffLogin.KodeStaff},
                         { "username",MelsaFen.App.StaffLogin.UserName},
                    };
                    var hasil = await WebService.PostApiURL<ResponseMain>("detailReportAction", kirimdata);
                    if (WebService.pesan.ToLower().Equals("success") && hasil.status.ToLower().Equals("true"))
                    {
                        // Set only after a successful action.
                        StaticItems.adaBookingBaru = true;
                        Global.ShowLog("Sukses Simpan ");
                        await DisplayAlert("Success", "Success!", "Oke");
                        // listAction is already filled here, so the reload fetches only the rows
                        // and leaves columns and toolbar untouched.
                        LoadQuery(ActionKode);
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + hasil.pesan);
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
        /// Posts to "detailReportActionInfo" with the same fields as runAction. Success means the
        /// message is "success" and the result is non-empty; only the first result's Keterangan is
        /// shown, and the rows are not reloaded.
        /// </summary>
        public async void runActionInfo(ModelUmum data, string IDData = "")
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    Dictionary<string, string> kirimdata = new Dictionary<string, string>()
                    {
                        {  "kode", data.Kode },
                        { "token", "YOUR_API_TOKEN"},
                        { "params[0]", IDData},
                        {"kodestaff",MelsaFen.App.StaffLogin.KodeStaff},
                         { "username",MelsaFen.App.StaffLogin.UserName},
                    };
                    var hasil = await WebService.PostApiURL<ModelUmum>("detailReportActionInfo", kirimdata);
                    if (WebService.pesan.ToLower().Equals("success") && hasil.result.Count > 0)
                    {
                        StaticItems.adaBookingBaru = true;
                        foreach (ModelUmum x in hasil.result)
                        {
                            await DisplayAlert("Success", x.Keterangan, "Oke");
                            break;
                        }
                    }
                    else
                    {
                        // This branch also runs when the message is "success" but the result list
                        // is empty.
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + hasil.pesan);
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

    }
}
