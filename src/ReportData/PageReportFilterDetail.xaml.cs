/*
 * Shows a report fetched from a web service in a paged data grid, with local text search,
 * clickable phone cells, per-row action buttons and Excel export. Whoever creates the page assigns
 * `listSettingDetail`. That parses its settings records into column rules and the action list, and
 * those rules must be in place before the first load builds the columns. `OnAppearing` starts
 * `LoadData` once. `LoadData` treats the first returned row as the header, passes it to
 * `addHeader`, and keeps the remaining rows in a master list and a displayed list. Searches
 * rebuild the displayed list from the master list. Button clicks reach `actionReportClick`, which
 * finds the clicked action by its caption and dispatches on its type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalsaVex.Utils;
using TalsaVex.Dialog;
using TalsaVex.Service.Respons;
using TalsaVex.Service;
using TalsaVex.PageBooking;
using TalsaVex.DetailView;
using TalsaVex.Unit;
using MelsaFen;
using Acr.UserDialogs;

namespace TalsaVex.ReportData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageReportFilterDetail : ContentPage
    {
        /// <summary>
        /// Rows currently shown in the grid; search, sort, the update action and export all read
        /// this list, and it is rebuilt from `ListDataMaster` on each search.
        /// </summary>
        List<ReportList> ListDataReport;
        /// <summary>
        /// Every data row from the last successful load, without the header row; it is the source
        /// each search filters from.
        /// </summary>
        List<ReportList> ListDataMaster;
        /// <summary>
        /// Customers already fetched by the "ajukandiskon" action, so repeated clicks on the same
        /// customer code skip the web call.
        /// </summary>
        List<Customer> ListCustomer;

        /// <summary>
        /// Set from the SHOWPHONEADDRESS access right in the constructor; while false,
        /// `isHidenColumn` hides every column whose name contains telp, alamat or address.
        /// </summary>
        public bool showPhoneAndAddress = false;

        /// <summary>
        /// Passed to `ExportFile` on export and to the follow-up and detail pages; stays empty
        /// unless the caller assigns it.
        /// </summary>
        public string KodeReport { get; set; } = "";

        /// <summary>
        /// Column names parsed from the settings by the `listSettingDetail` setter; every lookup
        /// against these lists ignores case.
        /// </summary>
        public List<string> listColumnHide;
        public List<string> listColumnNormal;
        public List<string> listColumnSeparator;

        /// <summary>
        /// Pager placed under the grid; search results are handed to its `ItemsSource`, and the
        /// sort command passes it to the grid.
        /// </summary>
        DataGridPagination<ReportList> footerGrid;

        /// <summary>
        /// The full settings list as assigned; `addHeader` turns its records into button columns,
        /// and `actionReportClick` looks records up in it by caption.
        /// </summary>
        List<ModelUmum> listAction;
        /// <summary>
        /// Write-only: assigning replaces `listAction` but appends to the column lists and
        /// `listColActionInput`, so assigning twice accumulates their entries. It touches
        /// `dataGridReport` and `ToolbarItems`, so it can only run after the constructor, and it
        /// has to run before the first load for the column rules to take effect.
        /// </summary>
        public List<ModelUmum> listSettingDetail
        {
            set
            {
                listAction = value;
                string stringHideColumn = "";
                string stringNormalColumn = "";
                string stringsColumnWidth = "";
                string stringSeparator = "";
                try
                {
                    // Records of types not matched here, such as the ACTION or PAGE records, are
                    // skipped in this loop but stay in `listAction` for `addHeader`. For the
                    // string settings, the last record of a type wins. An exception stops the
                    // loop, but the strings gathered up to that point are still parsed below.
                    foreach (ModelUmum act in listAction)
                    {
                        if (act.Type.Equals("HIDECOLUMN"))
                        {
                            stringHideColumn = act.Data;
                        }
                        else if (act.Type.Equals("NORMALCOLUMN"))
                        {
                            stringNormalColumn = act.Data;
                        }
                        else if (act.Type.Equals("DEFWIDTHCOLUMN"))
                        {
                            try
                            {
                                // A non-numeric value is ignored and leaves `defWidthColumn` at
                                // its previous value.
                                defWidthColumn = Convert.ToInt32(act.Data);
                            }
                            catch { }
                        }
                        else if (act.Type.Equals("WIDTHCOLUMN"))
                        {
                            stringsColumnWidth = act.Data;
                        }
                        else if (act.Type.Equals("DATACOLUMNACTION"))
                        {
                            listColActionInput.Add(act);
                        }
                        else if (act.Type.Equals("USESORTING"))
                        {
                            // Any value other than "1" removes the sort command set in the
                            // constructor.
                            if (!act.Data.Equals("1"))
                            {
                                dataGridReport.ActionSort = null;
                            }
                        }
                        else if (act.Type.Equals("EXPORTEXCEL"))
                        {
                            // The toolbar is only filled while empty, so a second EXPORTEXCEL
                            // record, or a second assignment, does not add a duplicate export
                            // button.
                            if (ToolbarItems.Count <= 0)
                            {
                                ToolbarItem menuExport = new ToolbarItem();
                                menuExport.IconImageSource = Icon64.getIcon("iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAAA3klEQVR42u3bORKDQBBDUd2cfTu1HDmZcmEwScv1/wn0EhJ6JCIiIiJ6mDt3yfN723afOn/wuyF7fiLBo9vGpPmTPzVlz08hePZZc/X5i7+1ZM+vTPDqq63Z8ysSvPluW6X5u39pz55fheDDTzrqflKbyg4FAAAAAAAAAAAoACgHBgAAAAAAAAAAAAAAQFkwAAAAAAAAAABAIuAPfoyHnyY8IFSZL8Wf50jxB1I3CRXnS/FHghcJledL8YeyUvyp8gkhZb4Uf64vxT+YaAiJ86X4R0NS/LMtIiIioiK9APAmmfY9h9onAAAAAElFTkSuQmCC");
                                menuExport.Clicked += menuExport_Clicked;
                                ToolbarItems.Add(menuExport);
                            }
                        }
                        else if (act.Type.Equals("SEPARATORCOLUMN"))
                        {
                            stringSeparator = act.Data;
                        }
                    }
                }
                catch { }

                try
                {
                    // Format is "name=width" pairs joined by '#', with all spaces removed first;
                    // for example "Nama = 150#Kota=90" yields Nama→150 and Kota→90. A pair with no
                    // '=' or with a non-numeric width throws inside the inner try and is skipped
                    // alone.
                    string[] arrstringsColumn = stringsColumnWidth.Replace(" ", "").Split("#");
                    foreach (string s in arrstringsColumn)
                    {
                        try
                        {
                            string[] arrColumn = s.Split("=");
                            int lbar = Convert.ToInt32(arrColumn[1]);
                            listColumnWidth.Add(new ModelUmum { Kode = arrColumn[0], Keterangan = arrColumn[0], CountData = lbar });
                        }
                        catch { }
                    }
                }
                catch
                {

                }

                try
                {
                    // Splitting an empty string yields one empty element, so when a setting is
                    // absent its list still gets a single "" entry, which can only match an empty
                    // column name.
                    string[] arrstringHideColumn = stringHideColumn.Replace(" ", "").Split("#");
                    foreach (string s in arrstringHideColumn)
                    {
                        listColumnHide.Add(s);
                    }
                    string[] arrstringNormalColumn = stringNormalColumn.Replace(" ", "").Split("#");
                    foreach (string s in arrstringNormalColumn)
                    {
                        listColumnNormal.Add(s);
                    }
                    string[] arrstringSeparator = stringSeparator.Replace(" ", "").Split("#");
                    foreach (string s in arrstringSeparator)
                    {
                        listColumnSeparator.Add(s);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// 200 acts as the "unset" value: `addHeader` applies this width only when it differs from
        /// 200, and otherwise leaves the grid's own default.
        /// </summary>
        public int defWidthColumn = 200;

        /// <summary>
        /// Filled from the WIDTHCOLUMN setting; `Kode` holds the column name and `CountData` the
        /// width, looked up by `getWidhtColumn` for both data columns and action buttons.
        /// </summary>
        List<ModelUmum> listColumnWidth;
        /// <summary>
        /// DATACOLUMNACTION records, handed unchanged to the input and update pages opened by
        /// ACTIONINPUT and ACTIONUPDATE.
        /// </summary>
        List<ModelUmum> listColActionInput = new List<ModelUmum>();

        /// <summary>
        /// Makes `OnAppearing` load only on the first appearance, so returning from a pushed detail
        /// page keeps the current rows and filter.
        /// </summary>
        bool sudahLoadAwal;
        string pKode;
        /// <summary>
        /// `headerData` is the header row of the last load; the review, update and export code pair
        /// its entries by index with a row's `toArray`.
        /// </summary>
        ReportList pParamsData, headerData;

        /// <summary>
        /// `kode` is the service code sent to `PostApiLoad`, and `paramsData.toArray` supplies the
        /// request parameters; loading is deferred to `OnAppearing`.
        /// </summary>
        public PageReportFilterDetail(string kode, ReportList paramsData)
        {
            InitializeComponent();
            Title = "Report Detail";
            sudahLoadAwal = false;
            pKode = kode;
            pParamsData = paramsData;

            listColActionInput = new List<ModelUmum>();
            showPhoneAndAddress = StaticItems.hasAkses("SHOWPHONEADDRESS");

            ListDataReport = new List<ReportList>();
            ListDataMaster = new List<ReportList>();
            listAction = new List<ModelUmum>();
            listColumnHide = new List<string>();
            listColumnNormal = new List<string>();
            listColumnSeparator = new List<string>();
            listColumnWidth = new List<ModelUmum>();
            ListCustomer = new List<Customer>();

            // The pager is built around the grid and appended below it in `layoutContent`.
            footerGrid = new DataGridPagination<ReportList>(dataGridReport);
            layoutContent.Children.Add(footerGrid);
            // The sort command sorts `ListDataReport`, the currently filtered rows, not the master
            // list; `USESORTING` in the settings can later null it out.
            dataGridReport.ActionSort = new Command((s) =>
            {
                dataGridReport.FilterSort(ListDataReport, (string)s, footerGrid);
            });


        }

        /// <summary>
        /// Once `sudahLoadAwal` is set, later appearances skip the load.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!sudahLoadAwal)
            {
                sudahLoadAwal = true;
                LoadData(pKode, pParamsData);
            }
        }

        /// <summary>
        /// Returning true consumes the back press. When the grid has a dialog open, back only
        /// resets the grid filter. Otherwise false lets normal back navigation proceed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            bool aksi = true;
            if (dataGridReport.HasShowDialog())
            {
                dataGridReport.resetFilter();
            }
            else
            {
                aksi = false;
            }
            return aksi;
        }

        /// <summary>
        /// Returns the configured width for a column name, compared ignoring case, or -1 when none
        /// is set; callers only apply values above 0. The catch covers a null name, which also
        /// yields -1.
        /// </summary>
        public int getWidhtColumn(string Column)
        {
            int lebar = -1;
            try
            {
                foreach (ModelUmum s in listColumnWidth)
                {
                    if (s.Kode.ToLower().Equals(Column.ToLower()))
                    {
                        lebar = s.CountData;
                        break;
                    }
                }
            }
            catch
            {

            }
            return lebar;
        }

        /// <summary>
        /// Case-insensitive membership test against the NORMALCOLUMN names.
        /// </summary>
        public bool isNormalColumn(string Column)
        {
            bool adaData = false;
            foreach (string s in listColumnNormal)
            {
                if (s.ToLower().Equals(Column.ToLower()))
                {
                    adaData = true;
                    break;
                }
            }

            return adaData;
        }

        /// <summary>
        /// The phone and address checks run before the explicit list and match substrings: with the
        /// flag false, "AlamatKirim" is hidden even if it is not listed. The explicit list needs an
        /// exact, case-insensitive match. A null name throws inside the try and is treated as not
        /// hidden.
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
                foreach (string s in listColumnHide)
                {
                    if (s.ToLower().Equals(Column.ToLower()))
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
        /// True when the column is listed in SEPARATORCOLUMN, compared ignoring case; `addHeader`
        /// and nothing else uses the result, to set `useSeparator`.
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
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// An empty search box becomes "%", which keeps every master row. Any other text keeps the
        /// rows whose `CekFilter` accepts it. Because the result is always rebuilt from
        /// `ListDataMaster`, successive searches do not narrow each other.
        /// </summary>
        void ActionSearch_Tapped(object sender, EventArgs e)
        {
            try
            {
                string fltr = searchData.Text;
                if (!StaticItems.CekNotEmpty(fltr))
                {
                    fltr = "%";
                }
                ListDataReport.Clear();

                foreach (ReportList d in ListDataMaster)
                {
                    if (fltr.Equals("%"))
                    {
                        ListDataReport.Add(d);
                    }
                    else if (d.CekFilter(fltr))
                    {
                        ListDataReport.Add(d);
                    }
                }
                // The same list instance is reassigned so the pager picks up the new contents, and
                // the empty-state message follows the row count.
                footerGrid.ItemsSource = ListDataReport;
                messageView.IsVisible = (ListDataReport.Count <= 0);

            }
            catch { }
        }

        /// <summary>
        /// Loads the report under a cancellable loading dialog, splits the header row from the data
        /// rows, and offers a retry when the service does not answer with success.
        /// </summary>
        async void LoadData(string kode, ReportList paramsData)
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    // Parameter keys keep the original positions even when blanks are skipped; for
                    // example, toArray ["A", "", "C"] sends params[0]=A and params[2]=C.
                    Dictionary<string, string> ListData = new Dictionary<string, string>();
                    int index = 0;
                    string[] pData = paramsData.toArray;
                    foreach (string iData in pData)
                    {
                        if (StaticItems.CekNotEmpty(iData))
                        {
                            ListData.Add("params[" + index + "]", iData);
                        }
                        index++;
                    }

                    ReportList data = await WebService.PostApiLoad<ReportList>((kode), ListData, true);
                    // Both lists are cleared before the outcome is known, so a failed load leaves
                    // the grid source empty.
                    ListDataReport.Clear();
                    ListDataMaster.Clear();
                    // Success is judged by the shared `WebService.pesan` text set by the call, not
                    // by the returned object.
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Customer : " + data.result.Count);
                        if (data.result.Count > 0)
                        {
                            int no = 0;
                            foreach (ReportList rowData in data.result)
                            {
                                // The first returned row carries the column names and goes only to
                                // `addHeader`. With a single row, the grid gets columns but no
                                // data, and the empty message shows.
                                if (no == 0)
                                {
                                    addHeader(rowData);
                                }
                                else
                                {
                                    ListDataReport.Add(rowData);
                                    ListDataMaster.Add(rowData);
                                }
                                no++;
                            }
                        }
                        messageView.IsVisible = (ListDataReport.Count <= 0);


                        dataGridReport.FilterData(ListDataReport, new CallBackMultySelect(true), footerGrid);

                    }
                    else
                    {
                        // Only a non-success service message sets the retry flag; an exception is
                        // swallowed without prompting.
                        adaErrorLoad = true;
                    }
                }
                catch { }
                try
                {
                    // Fetches module access rights when the shared cache is empty, inside the same
                    // loading dialog, whatever the report outcome.
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        await MasterData.GetModulAkses();
                    }
                }
                catch { }
            }

            // The prompt comes after the loading dialog is disposed. "Yes" re-enters `LoadData`
            // with the same arguments without awaiting it, so each failure can chain another
            // prompt.
            if (adaErrorLoad)
            {
                if (await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No"))
                {
                    ListDataReport.Clear();
                    LoadData(kode, paramsData);
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid columns from the header row. Each entry at index i binds to the row
        /// property "Column" + (i + 1), so the header order must match the `ReportList` column
        /// properties.
        /// </summary>
        public void addHeader(ReportList head)
        {
            headerData = head;
            string[] arrHeader = head.toArray;
            dataGridReport.clearColumnHeader();
            for (int i = 0; i < arrHeader.Length - 1; i++)
            {
                if (!isHidenColumn(arrHeader[i]))
                {

                    // A blank name that is not hidden ends column building, so later header
                    // entries get no column.
                    if (string.IsNullOrEmpty(arrHeader[i]) || string.IsNullOrWhiteSpace(arrHeader[i]))
                    {
                        break;
                    }
                    DataGridColumn lbl = new DataGridColumn { Text = (arrHeader[i] ?? ""), BindingName = "Column" + (i + 1) };
                    // Width precedence: the default from DEFWIDTHCOLUMN first, then a WIDTHCOLUMN
                    // entry if one exists. For example, with a default of 150 and "Nama=300", Nama
                    // gets 300 and the other columns 150.
                    if (defWidthColumn != 200)
                    {
                        lbl.width = defWidthColumn;
                    }
                    // Names equal to "notelpn" or "telp", or containing "telpn", become clickable
                    // cells bound to their own column; the click handler dials the sender Button's
                    // `ClassId`.
                    if (arrHeader[i].ToLower().Equals("notelpn") || arrHeader[i].ToLower().Contains("telpn") || arrHeader[i].ToLower().Equals("telp"))
                    {
                        lbl.type = TypeCell.TextClicked;
                        lbl.BindingID = "Column" + (i + 1);
                        lbl.Clicked += actionCallPhone_Clicked;
                        lbl.isPhone = true;
                    }
                    int lebar = getWidhtColumn(arrHeader[i]);
                    if (lebar > 0)
                    {
                        lbl.width = lebar;
                    }
                    lbl.useSeparator = isSeparatorColumn(arrHeader[i]);
                    dataGridReport.AddHeader = lbl;
                }
            }


            // After the data columns, each settings record with `IsSetting` "0" whose `HakAkses`
            // the user has becomes a button column. `&` evaluates `ActionBtnAkses` for every
            // record. The button binds to `LinkDetail`, so its `ClassId` becomes the row key read
            // in `actionReportClick`.
            foreach (ModelUmum act in listAction)
            {
                bool adaAkses = StaticItems.ActionBtnAkses(act.HakAkses);
                if (act.IsSetting.Equals("0") & adaAkses)
                {
                    string IDBind = act.LinkDetail;

                    // Buttons are sized by a WIDTHCOLUMN entry matching the caption, falling back
                    // to 120.
                    int lebarBtn = getWidhtColumn(act.Keterangan);
                    if (lebarBtn <= 0)
                    {
                        lebarBtn = 120;
                    }

                    dataGridReport.AddHeader = new DataGridColumn { Text = act.Keterangan, BindingName = IDBind, width = lebarBtn, type = TypeCell.Button, Clicked = new EventHandler(actionReportClick) };
                }
            }
        }

        void actionCallPhone_Clicked(object sender, EventArgs e)
        {
            // The button's `ClassId` carries the bound phone column value, which is passed on to
            // `StaticItems.CallNumber`.
            string id = ((Button)sender).ClassId;
            Global.ShowLog("Call : " + id);
            StaticItems.CallNumber(id);
        }

        /// <summary>
        /// Dispatches a row-button click: `ClassId` is the row key, and the button text is the
        /// caption used to find the action record.
        /// </summary>
        async void actionReportClick(object sender, EventArgs e)
        {
            string id = ((Button)sender).ClassId;
            string ket = ((Button)sender).Text;


            Global.ShowLog("Data : " + id + " <> " + ket);


            try
            {
                // Captions are matched ignoring case, and the first match wins when captions
                // repeat. If nothing matches, `action` is null; the next line then throws, the
                // outer catch swallows it, and the click does nothing.
                ModelUmum action = listAction.Where(arg => arg.Keterangan.ToUpper().Equals(ket.ToUpper())).FirstOrDefault();

                if (action.Type.ToUpper().Equals("ACTION"))
                {
                    if (await DisplayAlert("Confirm", "Are you sure with this action?", "Yes", "No"))
                    {
                        runAction(action, id);
                    }
                }
                else if (action.Type.ToUpper().Equals("ACTIONINFO"))
                {
                    if (await DisplayAlert("Confirm", "Are you sure with this action?", "Yes", "No"))
                    {
                        runActionInfo(action, id);
                    }
                }
                else if (action.Type.ToUpper().Equals("ACTIONREVIEW"))
                {
                    // Pairs each non-blank header name with the value at the same index of the
                    // clicked row, for a read-only review page. The row is searched in the master
                    // list by `Column1` or `Column2`. If no row matches, the catch leaves the list
                    // empty and the page still opens.
                    bool adaaksi = true;
                    List<ModelUmum> listreview = new List<ModelUmum>();
                    try
                    {
                        ReportList rowData = ListDataMaster
                            .Where(arg => arg.Column1.ToUpper().Equals(id.ToUpper())
                            || arg.Column2.ToUpper().Equals(id.ToUpper())
                            || arg.Column2.ToUpper().Equals(id.ToUpper())).FirstOrDefault();

                        string[] arrData = rowData.toArray;
                        string[] arrHeader = headerData.toArray;
                        for (int i = 0; i < arrHeader.Length; i++)
                        {
                            if (StaticItems.CekNotEmpty(arrHeader[i]))
                            {
                                listreview.Add(new ModelUmum { Kode = arrHeader[i], Keterangan = arrData[i] });
                            }
                        }
                    }
                    catch { }
                    // Data "0" or "noaction" opens the review page without its accept action.
                    if ("0".Equals(action.Data) || "noaction".Equals(action.Data))
                    {
                        adaaksi = false;
                    }
                    await Navigation.PushAsync(new PageActionReviewReport(listreview, adaaksi, "Accept")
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
                    // `RefreshInput` is called on the page after it is pushed, with the action's
                    // `Data` and the DATACOLUMNACTION records.
                    await Navigation.PushAsync(page);
                    page.RefreshInput(action.Data, listColActionInput);
                }
                else if (action.Type.ToUpper().Equals("ACTIONUPDATE"))
                {
                    // Same header-to-value pairing as ACTIONREVIEW, but the row is looked up in
                    // `ListDataReport`, the currently displayed rows, and the pairs prefill an
                    // update page.
                    List<ModelUmum> listreview = new List<ModelUmum>();
                    try
                    {
                        ReportList rowData = ListDataReport
                            .Where(arg => arg.Column1.ToUpper().Equals(id.ToUpper())
                            || arg.Column2.ToUpper().Equals(id.ToUpper())
                            || arg.Column2.ToUpper().Equals(id.ToUpper())).FirstOrDefault();

                        string[] arrData = rowData.toArray;
                        string[] arrHeader = headerData.toArray;
                        for (int i = 0; i < arrHeader.Length; i++)
                        {
                            if (StaticItems.CekNotEmpty(arrHeader[i]))
                            {
                                listreview.Add(new ModelUmum { Kode = arrHeader[i], Keterangan = arrData[i] });
                            }
                        }
                    }
                    catch { }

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
                    // PAGE actions pick the target screen from `Data`, compared in lower case;
                    // `id` is the key the target receives.
                    if (action.Data.ToLower().Equals("pagedetailbooking"))
                    {
                        Booking m = new Booking
                        {
                            Kode = id
                        };
                        await Navigation.PushAsync(new PageBookingDetail(m)
                        {
                            IsReschadule = true
                        });
                    }
                    else if (action.Data.ToLower().Equals("detailmachingunit"))
                    {
                        try
                        {
                            await Navigation.PushAsync(new PageDetailMachingUnit(id));
                        }
                        catch { }
                    }
                    else if (action.Data.ToLower().Equals("pagemrabooking"))
                    {
                        Booking m = new Booking
                        {
                            Kode = id
                        };
                        await Navigation.PushAsync(new PageBookingDetail(m));
                    }
                    else if (action.Data.ToLower().Equals("historynoka"))
                    {
                        await Navigation.PushAsync(new PageHistoryService(id, 0, ""));
                    }
                    else if (action.Data.ToLower().Equals("bookingnow"))
                    {
                        // Fetches the booking by key and opens the add-booking page with the first
                        // returned record; an empty result or a non-success message only shows an
                        // alert.
                        using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                        {
                            try
                            {
                                Dictionary<string, string> ListData = new Dictionary<string, string>();
                                ListData.Add("params[0]", id);

                                Booking result = await WebService.PostApiLoad<Booking>(("BOOKINGGETDATA"), ListData, false);
                                if (WebService.pesan.ToLower().Equals("success"))
                                {
                                    bool adaData = false;
                                    if (result.result.Count > 0)
                                    {
                                        foreach (Booking rowData in result.result)
                                        {
                                            adaData = true;
                                            await Navigation.PushAsync(new PageAddBooking(rowData, false));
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
                            catch (Exception eq)
                            {
                                await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                                Global.ShowLog("Gagal Simpan : " + eq.Message);
                            }
                        }
                    }
                    else if (action.Data.ToLower().Equals("pagedetailcust"))
                    {
                        try
                        {
                            // `cust` stays null when the call fails, returns no rows, or throws,
                            // and the user then gets the not-found alert.
                            Customer cust = null;
                            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                            {
                                try
                                {
                                    Dictionary<string, string> ListData = new Dictionary<string, string>();
                                    ListData.Add("params[0]", id);
                                    Customer data = await WebService.PostApiLoad<Customer>(("GETDATACUST"), ListData, false);
                                    if (WebService.pesan.ToLower().Equals("success"))
                                    {
                                        Global.ShowLog("Customer : " + data.result.Count);
                                        if (data.result.Count > 0)
                                        {
                                            foreach (Customer ck in data.result)
                                            {
                                                cust = ck;
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch { }
                            }
                            if (cust != null)
                            {
                                await Navigation.PushAsync(new PageMainDetailCust(cust));
                            }
                            else
                            {
                                await DisplayAlert("Info", "Pelanggan Tidak di temukan", "OK");
                            }
                        }
                        catch { }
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
                        // Uses the cached customer when present. Otherwise it fetches by key,
                        // caches every returned record, and keeps the last one. If `cust` is still
                        // null afterwards, the first property access in the next block throws and
                        // is swallowed, so nothing is shown.
                        Customer cust = ListCustomer.Where(arg => arg.Kode == id)
                            .FirstOrDefault();
                        if (string.IsNullOrEmpty(cust?.Kode))
                        {
                            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                            {
                                try
                                {
                                    Dictionary<string, string> ListData = new Dictionary<string, string>();
                                    ListData.Add("params[0]", id);
                                    Customer data = await WebService.PostApiLoad<Customer>(("PELANGGAN"), ListData, false);
                                    if (WebService.pesan.ToLower().Equals("success"))
                                    {
                                        Global.ShowLog("GETCUST : " + data.result.Count);
                                        if (data.result.Count > 0)
                                        {
                                            foreach (Customer ck in data.result)
                                            {
                                                cust = ck;
                                                ListCustomer.Add(ck);
                                            }
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                        try
                        {
                            // A customer owned by another staff member with no discount request
                            // yet gets an "ask the owner" message. The owner with no request and
                            // no permission to request gets a "set PLANT SPK first" message. Every
                            // other case opens the discount page, flagged true when no request
                            // exists yet.
                            if (!cust.KodeStaff.Equals(App.StaffLogin.KodeStaff)
                                && cust.SudahPengajuanDiskon.Equals("0"))
                            {
                                await DisplayAlert("Info", "Pemilik Pelanggan belum mengajuakan Diskon. Silahkan Hubungi yang bersangkutan.", "OK");
                            }
                            else if (cust.KodeStaff.Equals(App.StaffLogin.KodeStaff)
                                && cust.SudahPengajuanDiskon.Equals("0")
                                && cust.BolehPengajuanDiskon.Equals("0"))
                            {
                                await DisplayAlert("Info", "Silahkan set PLANT SPK dahulu sebelum anda melakukan pengajuan diskon.", "OK");
                            }
                            else
                            {
                                await Navigation.PushAsync(new PagePengajuanDiskon(cust, cust.SudahPengajuanDiskon.Equals("0")));
                            }
                        }
                        catch (Exception) { }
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
                        // Any PAGE name not listed above falls through to
                        // `WebService.cekVersiApps`.
                        WebService.cekVersiApps();
                    }
                }
                else if (action.Type.ToUpper().Equals("FOLLOWUP"))
                {
                    // Opens the follow-up page for this row, with the action's `Data` as the
                    // follow-up status and `KodeReport` as the report code.
                    await Navigation.PushAsync(new PageReportFollowUP
                    {
                        ReportKode = KodeReport,
                        ReportName = "",
                        ReportDataKode = id,
                        FollowUPStatus = action.Data
                    });
                }
                else if (action.Type.ToUpper().Equals("DETAIL"))
                {
                    // Opens a detail list titled by the action caption, keyed by the action code,
                    // `KodeReport` and the row key.
                    await Navigation.PushAsync(new PageReminderListDetail(action.Keterangan)
                    {
                        ActionKode = action.Kode,
                        ReportKode = KodeReport,
                        ReportName = "",
                        ReportDataKode = id
                    });
                }
                else if (action.Type.ToUpper().Equals("SENDWHATSAPP"))
                {
                    // Passes the action record and row key to `MasterData.GetWhatsAppData`.
                    MasterData.GetWhatsAppData(action, id);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts the action code, row key and the logged-in staff's code and user name to
        /// "detailReportAction". Success needs both a "success" service message and a response
        /// status of "true". The grid is not reloaded afterwards.
        /// </summary>
        public async void runAction(ModelUmum data, string IDData = "")
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> keyValues = new Dictionary<string, string>();
                    keyValues.Add("kode", data.Kode);
                    keyValues.Add("token", "YOUR_API_TOKEN");
                    keyValues.Add("params[0]", IDData);
                    keyValues.Add("kodestaff", App.StaffLogin.KodeStaff);
                    keyValues.Add("username", App.StaffLogin.UserName);

                    ResponseMain result = await WebService.PostApiURL<ResponseMain>("detailReportAction", keyValues);

                    if (WebService.pesan.ToLower().Equals("success") && result.status.ToLower().Equals("true"))
                    {
                        // Raises the shared `StaticItems.adaBookingBaru` flag after a successful
                        // action.
                        StaticItems.adaBookingBaru = true;
                        Global.ShowLog("Sukses Simpan ");
                        await DisplayAlert("Success", "Success!", "Oke");
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + result.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }

                }
                catch (Exception ev)
                {
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + ev.Message);
                }
            }
        }


        /// <summary>
        /// Same request as `runAction`, sent to "detailReportActionInfo". On success, only the
        /// first returned record's `Keterangan` is shown.
        /// </summary>
        public async void runActionInfo(ModelUmum data, string IDData = "")
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> keyValues = new Dictionary<string, string>();
                    keyValues.Add("kode", data.Kode);
                    keyValues.Add("token", "YOUR_API_TOKEN");
                    keyValues.Add("params[0]", IDData);
                    keyValues.Add("kodestaff", App.StaffLogin.KodeStaff);
                    keyValues.Add("username", App.StaffLogin.UserName);

                    ModelUmum result = await WebService.PostApiURL<ModelUmum>("detailReportActionInfo", keyValues);

                    // A success message with zero records is treated as a failure and gets the
                    // retry alert.
                    if (WebService.pesan.ToLower().Equals("success") && result.result.Count > 0)
                    {
                        StaticItems.adaBookingBaru = true;
                        foreach (ModelUmum rowData in result.result)
                        {
                            await DisplayAlert("Success", rowData.Keterangan, "Oke");
                            break;
                        }
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + result.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }

                }
                catch (Exception ev)
                {
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + ev.Message);
                }
            }
        }

        /// <summary>
        /// Exports after confirmation, building the export columns with the same hide rules,
        /// binding names and blank-name stop as `addHeader`. The rows are `ListDataReport`, so the
        /// current search filter applies. When no rows are shown, nothing is exported and
        /// `headerData` is not read.
        /// </summary>
        private async void menuExport_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Confirm", "Apakah anda yakin ingin Export Report ini?", "Ya", "Tidak"))
            {
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    ExportFile ef = new ExportFile(KodeReport);
                    if (ListDataReport.Count > 0)
                    {
                        string[] arrHeader = headerData.toArray;
                        for (int i = 0; i < arrHeader.Length - 1; i++)
                        {
                            if (!isHidenColumn(arrHeader[i]))
                            {
                                if (string.IsNullOrEmpty(arrHeader[i]) || string.IsNullOrWhiteSpace(arrHeader[i]))
                                {
                                    break;
                                }

                                ef.Column.Add(new ExportFileData
                                {
                                    Text = arrHeader[i],
                                    BindingText = "Column" + (i + 1)
                                });
                            }
                        }
                        ef.ItemsSource = ListDataReport;
                        await ef.ToExcell();
                    }
                }
            }
        }
    }
}
