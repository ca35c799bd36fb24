/*
 * Turns server-defined report settings into a configured data grid and handles the grid's row
 * buttons. LoadData fills listAction from the StaticItems cache or the REPORTACTIONDATANEW call,
 * then parses its rows into column-hide, width, status-filter, review-layout and UI flag state
 * held on the instance. addHeader then reads that state to build the grid's columns, plus one
 * button column per permitted action. A button click runs actionReportClick, which finds the
 * action by its label and then posts it to the server, opens a page with the row's data, or looks
 * up a customer first. LoadData has to run before addHeader, and addHeader before any review or
 * update action, because those actions read headerData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using Xamarin.Forms;

namespace TalsaVex.Utils
{
    public class DataGridSettingColumn
    {
        /// <summary>
        /// Report code used with IsMaster as the settings cache key and sent as params[0] when
        /// settings are fetched; also passed to CallNumber and to the follow-up and detail pages.
        /// </summary>
        public string Kode { get; set; } = "";
        public int IsMaster { get; set; } = 1;
        /// <summary>
        /// Holds every setting row for the report: layout rows such as HIDECOLUMN or WIDTHCOLUMN as
        /// well as the actions that addHeader turns into button columns. LoadData does nothing
        /// while this list is non-empty.
        /// </summary>
        public List<ModelUmum> listAction { get; set; }
        /// <summary>
        /// Per-column width overrides parsed from WIDTHCOLUMN, with Kode as the column name and
        /// CountData as its width.
        /// </summary>
        public List<ModelUmum> listColumnWidth { get; set; }
        /// <summary>
        /// Column names to leave out of the grid, parsed from HIDECOLUMN with all spaces removed.
        /// </summary>
        public List<string> listColumnHide { get; set; }
        public List<string> listColumnNormal { get; set; }
        /// <summary>
        /// Width given to every data column in addHeader, but only when DEFWIDTHCOLUMN changed it
        /// away from 200.
        /// </summary>
        public int defWidthColumn { get; set; } = 200;
        /// <summary>
        /// Customer cache searched by Kode before the PELANGGAN request; fetched customers are
        /// appended, so a later lookup of the same id skips the network call.
        /// </summary>
        public List<Customer> ListCustomer { get; set; }
        /// <summary>
        /// Rows shown in the grid; review and update actions find the clicked row here by matching
        /// its id against Column1 or Column2.
        /// </summary>
        public List<ReportList> ListData { get; set; }
        /// <summary>
        /// Header row stored by addHeader; its names are paired by index with a row's values to
        /// build review and update items.
        /// </summary>
        public ReportList headerData { get; set; }

        /// <summary>
        /// Running order number for review items; reset to 1 for each review click and advanced by
        /// getDataActionReview.
        /// </summary>
        private int actionReviewCounter { get; set; } = 1;
        /// <summary>
        /// False hands pages to MessagingCenter for another page to host; true pushes them straight
        /// onto the main page's navigation stack.
        /// </summary>
        public bool useDirectPage { get; set; }
        /// <summary>
        /// Choices for the status filter, first taken from FILTERDATA and later replaced by
        /// getDataFilter when it returns rows.
        /// </summary>
        public List<ModelUmum> ListStatus { get; set; }
        /// <summary>
        /// Kode of the first ListStatus entry, refreshed each time ListStatus is filled.
        /// </summary>
        public string defStatus = "1";
        /// <summary>
        /// DATACOLUMNACTION rows, handed to the input and update pages as their field definitions.
        /// </summary>
        public List<ModelUmum> listColActionInput { get; set; }
        /// <summary>
        /// Review layout parsed from the ACTIONREVIEW JSON: Kode matches a header name, Keterangan
        /// is the label to use and Urutan an optional fixed position.
        /// </summary>
        public List<ModelUmum> listSettingActionReview { get; set; }
        /// <summary>
        /// Only ever set to true, by HIDE and SHOW rows in LoadData; SHOW CALENDER sets both
        /// useCalender and hideRangeDate.
        /// </summary>
        public bool hideSales, hideFilter, hideRangeDate, useCalender;
        /// <summary>
        /// Executed with an empty string by addHeader when the report has no setting rows at all.
        /// </summary>
        public Command actionDefButton { get; set; }
        /// <summary>
        /// ERRMESSAGE rows reduced to Kode and Keterangan, passed on to the review page.
        /// </summary>
        public List<ModelUmum> listErrMessage { get; set; }

        /// <summary>
        /// Grid that addHeader fills. It must be assigned before LoadData whenever a USESORTING row
        /// is present, because that branch writes its ActionSort.
        /// </summary>
        public DataGrid dataGrid { get; set; }

        /// <summary>
        /// All lists are created here so every method can iterate them without null checks;
        /// listAction starts empty so the first LoadData fetches settings.
        /// </summary>
        public DataGridSettingColumn(string kode = "",int isMaster = 1)
        {
            Kode = kode;
            IsMaster = isMaster;

            listAction = new List<ModelUmum>();
            listColumnWidth = new List<ModelUmum>();
            listColumnHide = new List<string>();
            listColumnNormal = new List<string>();
            ListCustomer = new List<Customer>();
            ListData = new List<ReportList>();
            ListStatus = new List<ModelUmum>();

            listColActionInput = new List<ModelUmum>();
            listSettingActionReview = new List<ModelUmum>();
            listErrMessage = new List<ModelUmum>();
        }
        /// <summary>
        /// Runs only while listAction is empty, so a call after a successful load does nothing. An
        /// exception in the outer try ends loading silently and keeps whatever state was parsed up
        /// to that point.
        /// </summary>
        public async System.Threading.Tasks.Task LoadData()
        {
            if (listAction.Count <= 0)
            {
                try
                {
                    string hideColumn = "", normalColumn = "",widthColumn="",filterdata="",actionReview="",kodeFilterdata="";

                    string defActionData = "";

                    // The StaticItems cache is tried first; the web request below runs only when
                    // the cache has nothing for this Kode and IsMaster pair.
                    listAction = StaticItems.GetReportSetting(Kode,IsMaster);
                    if(listAction.Count <= 0)
                    {
                        Dictionary<string, string> param = new Dictionary<string, string>
                    {
                        {"params[0]",  Kode},
                        {"params[1]",  IsMaster + ""},
                    };
                        var resdata = await WebService.PostApiLoad<ModelUmum>("REPORTACTIONDATANEW", param);
                        if (listAction.Count > 0)
                        {
                            this.listAction.Clear();
                        }
                        // Rows are kept and cached only when the service reports success (in any
                        // case) and sends at least one row; otherwise listAction stays empty and
                        // the next LoadData call retries.
                        if (WebService.pesan.ToLower().Equals("success") && resdata.result.Count > 0)
                        {
                            foreach (var v in resdata.result)
                            {
                                listAction.Add(v);
                                StaticItems.SetReportSetting(v);
                            }
                        }
                    }
                    // Each row is tested against two separate if-chains, so a type from the first
                    // chain never stops one from the second. For HIDECOLUMN, NORMALCOLUMN,
                    // WIDTHCOLUMN, FILTERDATA and ACTIONREVIEW the last matching row wins.
                    foreach (var v in listAction)
                    {
                        // Types in the first chain are compared case-sensitively.
                        if (v.Type.Equals("HIDECOLUMN"))
                        {
                            hideColumn = v.Data;
                        }
                        else if (v.Type.Equals("NORMALCOLUMN"))
                        {
                            normalColumn = v.Data;
                        }else if (v.Type.Equals("DEFWIDTHCOLUMN"))
                        {
                            // A non-numeric value leaves the previous width in place.
                            try
                            {
                                defWidthColumn = Convert.ToInt32(v.Data);
                            }
                            catch
                            {

                            }
                        }
                        else if (v.Type.Equals("WIDTHCOLUMN"))
                        {
                            widthColumn = v.Data;
                        }else if (v.Type.Equals("DATACOLUMNACTION"))
                        {
                            listColActionInput.Add(v);
                        }
                        
                        // HIDE and SHOW values are upper-cased before comparing, so they match in
                        // any case.
                        if (v.Type.Equals("HIDE"))
                        {
                            if (v.Data.ToUpper().Equals("SALES"))
                            {
                                hideSales = true;
                            }
                            else if (v.Data.ToUpper().Equals("FILTER"))
                            {
                                hideFilter = true;
                            }
                            else if (v.Data.ToUpper().Equals("RANGEDATE"))
                            {
                                hideRangeDate = true;
                            }
                        }
                        else if (v.Type.Equals("SHOW"))
                        {
                            if (v.Data.ToUpper().Equals("CALENDER"))
                            {
                                // Calendar mode also hides the date range control.
                                useCalender = true;
                                hideRangeDate = true;
                            }else if (v.Data.ToUpper().Equals("SEARCHDATA")) {

                            }
                        }else if (v.Type.Equals("DEFAULTDATA"))
                        {
                            if (v.Data.ToUpper().Equals("FILTER")) {
                                defActionData = v.Data;
                            }
                            
                        }else if (v.Type.Equals("FILTERDATA"))
                        {
                            filterdata = v.Data;
                            kodeFilterdata = v.Kode;
                        }else if (v.Type.Equals("USESORTING"))
                        {
                            // Any value other than exactly "1" turns sorting off for the grid.
                            if (!v.Data.Equals("1"))
                            {
                                dataGrid.ActionSort = null;
                            }
                        }
                        else if (v.Type.ToUpper().Equals("ACTIONREVIEW"))
                        {
                            actionReview = v.Data;
                        }
                        else if (v.Type.ToUpper().Equals("ERRMESSAGE"))
                        {
                            this.listErrMessage.Add(new ModelUmum {Kode= v.Kode,Keterangan= v.Keterangan });
                        }
                    }

                    try
                    {
                        // Example: "Nama=150#No Telpn = 90" becomes Nama → 150 and NoTelpn → 90
                        // once spaces are removed. A piece with no "=" or with a non-integer width
                        // throws and is skipped by the inner catch; this also covers the single
                        // empty piece that an empty setting produces.
                        var datawidthColumn = widthColumn.Replace(" ", "").Split("#");
                        if (this.listColumnWidth.Count > 0)
                        {
                            this.listColumnWidth.Clear();
                        }
                        foreach (var cl in datawidthColumn)
                        {
                            try
                            {
                                var dCol = cl.Split("=");
                                var idat = Convert.ToInt32(dCol[1]);
                                this.listColumnWidth.Add(new ModelUmum { Kode = dCol[0], Keterangan = dCol[0], CountData = idat });
                            }
                            catch { }
                        }
                    }
                    catch { }



                    try
                    {
                        if (StaticItems.CekNotEmpty(actionReview))
                        {
                            var Action_setting = new Newtonsoft.Json.JsonSerializerSettings
                            {
                                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                                MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore
                            };
                            // The setting holds a bare JSON array. Wrapping it as the result
                            // property lets it deserialize into ModelUmum's result list, and
                            // Newtonsoft accepts the unquoted property name. A parse failure
                            // leaves listSettingActionReview as it was; on success, items are
                            // appended without clearing.
                            actionReview = "{result:" + actionReview + "}";
                            var resAR = Newtonsoft.Json.JsonConvert.DeserializeObject<ModelUmum>(actionReview, Action_setting);
                            if (resAR.result.Count > 0)
                            {
                                foreach (var kt in resAR.result)
                                {
                                    this.listSettingActionReview.Add(kt);
                                }
                            }
                        }
                    }
                    catch
                    {

                    }

                    try
                    {
                        // Split always returns at least one element, so the Length check always
                        // passes and an empty setting leaves one empty entry. That entry makes
                        // isHidenColumn treat an empty header name as hidden. Names are stored
                        // without spaces, so a header name that contains spaces never matches.
                        var dat = hideColumn.Replace(" ", "").Split("#");
                        if (dat.Length > 0)
                        {
                            if (this.listColumnHide.Count > 0)
                            {
                                this.listColumnHide.Clear();
                            }
                            foreach (var add in dat)
                            {
                                this.listColumnHide.Add(add);
                            }

                        }


                        var dats = normalColumn.Replace(" ", "").Split("#");
                        if (dats.Length > 0)
                        {
                            if (this.listColumnNormal.Count > 0)
                            {
                                this.listColumnNormal.Clear();
                            }
                            foreach (var add in dats)
                            {
                                this.listColumnNormal.Add(add);
                            }
                        }

                        // Empty pieces are skipped, so an empty FILTERDATA adds nothing. Entries
                        // are appended to ListStatus without clearing it first.
                        var datfts = filterdata.Replace(" ", "").Split("#");
                        foreach (var df in datfts)
                        {
                            if (!string.IsNullOrEmpty(df))
                                this.ListStatus.Add(new ModelUmum {Kode = df,Keterangan = df });
                        }

                        if (this.ListStatus.Count > 0)
                        {
                            defStatus = this.ListStatus[0].Kode;
                        }

                        // getDataFilter is async void and is not awaited, so LoadData returns
                        // before the filter list arrives and ListStatus may be replaced
                        // afterwards. The call is made even when no FILTERDATA row supplied a
                        // code.
                        this.getDataFilter(kodeFilterdata);
                        
                    }
                    catch
                    {

                    }

                }
                catch
                {

                }
            }

        }


        /// <summary>
        /// Fetches filter choices for the given code, with a loading dialog open for the whole
        /// request. On success with rows it replaces ListStatus and uses each row's Kode as both
        /// value and label; with no rows the FILTERDATA entries stay.
        /// </summary>
        public async void getDataFilter(string kode)
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                Dictionary<string, string> param = new Dictionary<string, string>
                    {
                        {"token",  "YOUR_API_TOKEN"},
                        {"kode",  kode },
                        {"staff",  MelsaFen.App.StaffLogin.KodeStaff},
                        {"username",  MelsaFen.App.StaffLogin.UserName},
                    };
                // The code is sent together with the logged-in staff code and user name.
                var resdata = await WebService.PostApiURL<ModelUmum>("getReportSetting", param);
                if (WebService.pesan.ToLower().Equals("success"))
                {
                    Global.ShowLog("DAta :  " + resdata.result.Count + " <> Kode : "+kode);
                    if (resdata.result.Count > 0)
                    {
                        this.ListStatus.Clear();
                        foreach (var v in resdata.result)
                        {
                            this.ListStatus.Add(new ModelUmum { Kode = v.Kode, Keterangan = v.Kode });
                        }

                        if (this.ListStatus.Count > 0)
                        {
                            defStatus = this.ListStatus[0].Kode;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the grid header from a header row, then appends a button column for each
        /// permitted action. Data columns bind by their original position, so hiding the second
        /// name still binds the third to "Column3" and row values keep their indexes. Any exception
        /// leaves the header partly built and shows no message.
        /// </summary>
        public void addHeader(ReportList head)
        {
            try
            {
                headerData = head;

                var da = head.toArray;
                dataGrid.clearColumnHeader();
                // The hidden check comes before the blank check, so a hidden blank name is skipped
                // instead of ending the loop.
                for (var i = 0; i < da.Length; i++)
                { 
                    if (!isHidenColumn(da[i]))
                    {
                        // The first visible blank or whitespace name ends the column list; names
                        // after it are not added even if non-empty.
                        if (string.IsNullOrEmpty(da[i]) || string.IsNullOrWhiteSpace(da[i]))
                        {
                            break;
                        }
                        var dc = new DataGridColumn { Text = da[i] + "", BindingName = "Column" + (i + 1) };
                        // A WIDTHCOLUMN entry for the same name, applied below, overrides this
                        // default width.
                        if (defWidthColumn != 200)
                        {
                            dc.width = defWidthColumn;
                        }
                        // Any name containing "telp", in any case, becomes a clickable cell whose
                        // click dials the value through ActionCallPhone_Clicked.
                        if (da[i].ToLower().Equals("notelpn") || da[i].ToLower().Contains("telp") || da[i].ToLower().Equals("telpn"))
                        {
                            dc.type = TypeCell.TextClicked;
                            dc.BindingID = "Column" + (i + 1);
                            dc.Clicked += ActionCallPhone_Clicked;
                            dc.isPhone = true;
                        }
                        int wc = getWidhtColumn(da[i]);
                        if (wc > 0)
                        {
                            dc.width = wc;
                        }
                        dataGrid.AddHeader = dc;
                    }
                }
                // Only action rows with IsSetting "0" get a button, and only when
                // StaticItems.ActionBtnAkses returns true for their HakAkses; a true hideBtnAction
                // adds the button.
                if (this.listAction.Count > 0)
                {
                    
                    foreach (var al in this.listAction)
                    {
                        bool hideBtnAction = StaticItems.ActionBtnAkses(al.HakAkses);
                        if ((al.IsSetting.Equals("0")) && hideBtnAction)
                        {
                            string linkD = al.LinkDetail;
                            // Button columns are 120 wide unless WIDTHCOLUMN names the action's
                            // Keterangan. That label is also the button text that
                            // actionReportClick later uses to find the action, and LinkDetail is
                            // the button's binding.
                            int wd = 120;
                            int wdc = getWidhtColumn(al.Keterangan);
                            if(wdc > 0)
                            {
                                wd = wdc;
                            }
                            dataGrid.AddHeader = new DataGridColumn { Text = al.Keterangan, BindingName = linkD, width = wd, type = TypeCell.Button,Clicked= actionReportClick };
                        }

                    }
                }
                else
                {
                    // With no setting rows at all, the default command runs and no buttons are
                    // added.
                    if(actionDefButton != null)
                    {
                        actionDefButton.Execute("");
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Case-insensitive exact match against the space-stripped HIDECOLUMN names.
        /// </summary>
        public bool isHidenColumn(string Column)
        {
            foreach (var c in this.listColumnHide)
            {
                if (c.ToLower().Equals(Column.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the width of the first case-insensitive match in listColumnWidth, or -1 when
        /// there is none; callers treat only values above 0 as an override.
        /// </summary>
        public int getWidhtColumn(string Column)
        {
            int width = -1;
            try {
                foreach (var c in listColumnWidth)
                {
                    if (c.Kode.ToLower().Equals(Column.ToLower()))
                    {
                        width = c.CountData;
                        break;
                    }
                }
            }
            catch { }

            return width;
        }

        /// <summary>
        /// Same case-insensitive lookup, made against the NORMALCOLUMN names.
        /// </summary>
        public bool isNormalColumn(string Column)
        {
            foreach (var c in this.listColumnNormal)
            {
                if (c.ToLower().Equals(Column.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds one review item from a header name and its cell value, choosing its label and its
        /// three-digit order. A configured name takes the configured Keterangan as its Kode, plus
        /// the configured Urutan if one is set. An unconfigured name takes the next counter value
        /// that no configured Urutan claims.
        /// </summary>
        public ModelUmum getDataActionReview(string kode,string ket)
        {
            var adata = new ModelUmum { Kode = kode, Keterangan = ket,Urutan = (actionReviewCounter+"").PadLeft(3, '0') };

            try
            {
                if (listSettingActionReview.Count > 0)
                {
                    bool contActionReviewCounter = false,adaKode=false;
                    foreach (var arl in listSettingActionReview)
                    {
                        if (arl.Kode.ToLower().Equals(kode.ToLower()))
                        {
                            adaKode = true;
                            adata.Kode = arl.Keterangan;
                            if (StaticItems.CekNotEmpty(arl.Urutan))
                            {
                                adata.Urutan = arl.Urutan.PadLeft(3, '0');
                            }
                            break;
                        }
                    }
                    if (!adaKode) {
                        // Repeats until no configured Urutan equals the counter. Example:
                        // configured Urutan "1" and "2" with counter 1: "1" matches → 2, "2"
                        // matches → 3, no match → Urutan "003". The comparison uses the unpadded
                        // number, so a configured "01" does not block 1.
                        do
                        {
                            bool cek = false;
                            foreach (var arl in listSettingActionReview)
                            {
                                if (StaticItems.CekNotEmpty(arl.Urutan))
                                {
                                    if (arl.Urutan.Equals(actionReviewCounter + ""))
                                    {
                                        cek = true;
                                        actionReviewCounter += 1;
                                        break;
                                    }
                                }
                            }
                            contActionReviewCounter = cek;
                        } while (contActionReviewCounter);
                        adata.Urutan = (actionReviewCounter + "").PadLeft(3, '0');
                    }
                }
            }
            catch
            {

            }
            // The counter advances after every item, matched or not, so configured items also use
            // up a number. Example: A configured with Urutan "1", then unconfigured B: A gets
            // "001" and the counter becomes 2, so B gets "002".
            actionReviewCounter += 1;

            return adata;
        }

        /// <summary>
        /// Handles every action button. The button's ClassId is the row id and its Text is the
        /// action label, which is looked up in listAction case-insensitively; the first action with
        /// that label is used. With no match, action is null and the resulting exception reaches
        /// the outer catch, which shows the failure alert.
        /// </summary>
        public async void actionReportClick(object sender, EventArgs e)
        {
            string id = ((Button)sender).ClassId;
            string ket = ((Button)sender).Text;
            Global.ShowLog("Data : " + id+" <> "+ket);

            try
            {
                var action = listAction.Where(arg => arg.Keterangan.ToUpper().Equals(ket.ToUpper())).FirstOrDefault();

                // ACTION and ACTIONINFO post to the server only after the user confirms; a
                // cancelled dialog, or one that cannot be shown, does nothing.
                if (action.Type.ToUpper().Equals("ACTION"))
                {
                    if (await ShowConfirm("Confirm", "Are you sure with this action?"))
                    {
                        this.runAction(action, id);
                    }
                }
                else if (action.Type.ToUpper().Equals("ACTIONINFO"))
                {
                    if (await ShowConfirm("Confirm", "Are you sure with this action?"))
                    {
                        this.runActionInfo(action, id);
                    }
                }
                else if (action.Type.ToUpper().Equals("ACTIONREVIEW"))
                {
                    bool autosubmit = true;
                    List<ModelUmum> listDatReview = new List<ModelUmum>();
                    try
                    {
                        // The clicked row is the first row in ListData whose Column1 or Column2
                        // equals the id, compared case-insensitively.
                        var datselected = this.ListData.Where(arg => arg.Column1.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper())).FirstOrDefault();
                        var dataReview = datselected.toArray;
                        var dataReviewKode = headerData.toArray;
                        // Resetting here makes the numbering start at 001 for every review that is
                        // opened.
                        actionReviewCounter = 1;
                        // Each non-empty header name is paired with the row value at the same
                        // index. A row shorter than the header throws and shows the alert, and the
                        // page still opens with the items gathered so far.
                        for (int a = 0; a < dataReviewKode.Length; a++)
                        {
                            if (StaticItems.CekNotEmpty(dataReviewKode[a]))
                            {
                                var adata = getDataActionReview(dataReviewKode[a], dataReview[a]);

                                listDatReview.Add(adata);
                            }
                        }
                        // Data "0" or "noaction" opens the review page without automatic submit.
                        if (action.Data.Equals("0") || action.Data.Equals("noaction"))
                        {
                            autosubmit = false;
                        }
                    }
                    catch (Exception err)
                    {
                        ShowAlert("Info", "Gagal Ambil Data, Silahkan Reload Halaman Ini. Message:" + err.Message, "OK");
                    }
                    ShowPageAction(new ReportData.PageActionReviewReport(listDatReview, autosubmit, action.Keterangan) { action = action, Kode = id, ErrMessageList=this.listErrMessage });
                }
                else if (action.Type.ToUpper().Equals("ACTIONINPUT"))
                {
                    var page = new ReportData.PageInputDataReport("Action Input Report") { action = action, Kode = id };
                    ShowPageAction(page);
                    // The page is shown first and only then given the action's Data and the
                    // DATACOLUMNACTION definitions.
                    page.RefreshInput(action.Data,this.listColActionInput);
                }
                else if (action.Type.ToUpper().Equals("ACTIONUPDATE"))
                {
                    
                    List<ModelUmum> listDataUpdate = new List<ModelUmum>();
                    try
                    {
                        var datselected = this.ListData.Where(arg => arg.Column1.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper()) || arg.Column2.ToUpper().Equals(id.ToUpper())).FirstOrDefault();
                        var dataReview = datselected.toArray;
                        var dataReviewKode = headerData.toArray;
                        // Same pairing as for review, but with the raw header names and no
                        // numbering. Any failure is swallowed, and the update page opens with a
                        // partial or empty list.
                        for (int a = 0; a < dataReviewKode.Length; a++)
                        {
                            if (StaticItems.CekNotEmpty(dataReviewKode[a]))
                            {
                                listDataUpdate.Add(new ModelUmum {Kode = dataReviewKode[a],Keterangan = dataReview[a] });
                            }
                        }
                    }
                    catch { }

                    var page = new ReportData.PageInputDataReport("Update Report") { action = action, Kode = id };
                    ShowPageAction(page);
                    page.RefreshUpdate(action.Data, this.listColActionInput,listDataUpdate);
                }
                else if (action.Type.ToUpper().Equals("PAGE"))
                {
                    // For PAGE actions, Data names the target and is compared in lower case; a
                    // value that matches no branch opens nothing.
                    if (action.Data.ToLower().Equals("pagedetailbooking"))
                    {
                        var cust = new Booking { Kode = id };

                        ShowPageAction(new PageBooking.PageBookingDetail(cust) { IsReschadule=true});
                    }
                    else if (action.Data.ToLower().Equals("pagemrabooking"))
                    {
                        var cust = new Booking { Kode = id };

                        ShowPageAction(new PageBooking.PageBookingDetail(cust));
                    }
                    else if (action.Data.ToLower().Equals("historynoka"))
                    {
                        ShowPageAction(new ReportData.PageHistoryService(id));
                    }
                    else if (action.Data.ToLower().Equals("bookingnow"))
                    {
                        // The cached customer is used first. PELANGGAN is queried only when that
                        // customer is missing or has no Kode; every returned customer is then
                        // cached, and cust ends up as the last one.
                        var cust = ListCustomer.Where(arg => arg.Kode == id).FirstOrDefault();

                        if (string.IsNullOrEmpty(cust?.Kode))
                        {
                            using (UserDialogs.Instance.Loading("Loading..."))
                            {
                                try
                                {
                                    Dictionary<string, string> param = new Dictionary<string, string>
                                {
                                    {"params[0]",  id},
                                };
                                    var resdatas1 = await WebService.PostApiLoad<Customer>("PELANGGAN", param);
                                    if (WebService.pesan.ToLower().Equals("success"))
                                    {
                                        Global.ShowLog("GETCUST : " + resdatas1.result.Count);
                                        if (resdatas1.result.Count > 0)
                                        {
                                            foreach (var pl in resdatas1.result)
                                            {
                                                cust = pl;
                                                this.ListCustomer.Add(pl);
                                            }
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                        // A customer with an empty Kode is handled the same as no customer.
                        if (cust != null)
                        {
                            if (StaticItems.CekNotEmpty(cust.Kode))
                            {
                                Booking data = new Booking();
                                try
                                {
                                    data.NamaBooking = cust.Nama;
                                    data.NoTelpn = cust.NoTelpn;
                                }
                                catch { }
                                ShowPageAction(new PageBooking.PageAddBooking(data, false));
                            }
                            else
                            {
                                ShowAlert("Info", "Pelanggan Tidak di temukan", "OK");
                            }
                        }
                        else
                        {
                            ShowAlert("Info", "Pelanggan Tidak di temukan", "OK");
                        }
                    }
                    else if (action.Data.ToLower().Equals("pagedetailcust"))
                    {
                        try
                        {
                            Customer cust = null;

                            // Customer detail always queries the service and takes the first
                            // returned customer, without reading or filling ListCustomer.
                            try
                            {
                                using (UserDialogs.Instance.Loading("Loading..."))
                                {
                                    try
                                    {
                                        Dictionary<string, string> param = new Dictionary<string, string>
                                                {
                                                    {"params[0]",  id},
                                                };
                                        var resdatas1 = await WebService.PostApiLoad<Customer>("PELANGGAN", param);
                                        if (WebService.pesan.ToLower().Equals("success"))
                                        {
                                            Global.ShowLog("Customer : " + resdatas1.result.Count);
                                            if (resdatas1.result.Count > 0)
                                            {
                                                foreach (var dt in resdatas1.result)
                                                {
                                                    cust = dt;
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
                                ShowPageAction(new DetailView.PageMainDetailCust(cust));
                            }
                            else
                            {
                                ShowAlert("Info", "Pelanggan Tidak di temukan", "OK");
                            }
                        }
                        catch { }
                    }
                    else if (action.Data.ToLower().Equals("ajukandiskon"))
                    {
                        var cust = ListCustomer.Where(arg => arg.Kode == id).FirstOrDefault();

                        if (string.IsNullOrEmpty(cust?.Kode))
                        {
                            using (UserDialogs.Instance.Loading("Loading..."))
                            {
                                try
                                {
                                    Dictionary<string, string> param = new Dictionary<string, string>
                                {
                                    {"params[0]",  id},
                                };
                                    var resdatas1 = await WebService.PostApiLoad<Customer>("PELANGGAN", param);
                                    if (WebService.pesan.ToLower().Equals("success"))
                                    {
                                        Global.ShowLog("GETCUST : " + resdatas1.result.Count);
                                        if (resdatas1.result.Count > 0)
                                        {
                                            foreach (var pl in resdatas1.result)
                                            {
                                                cust = pl;
                                                this.ListCustomer.Add(pl);
                                            }
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                        try
                        {
                            // Someone other than the owner cannot continue until the owner has
                            // submitted. The owner cannot submit while BolehPengajuanDiskon is
                            // "0". Otherwise the discount page opens, told whether this is a first
                            // submission. When no customer was found, the property access throws
                            // and the empty catch ends the click with no message.
                            if (!cust.KodeStaff.Equals(MelsaFen.App.StaffLogin.KodeStaff) && cust.SudahPengajuanDiskon.Equals("0"))
                            {
                                ShowAlert("Info", "Pemilik Pelanggan belum mengajuakan Diskon. Silahkan Hubungi yang bersangkutan.", "OK");
                            }
                            else
                            {
                                if (cust.KodeStaff.Equals(MelsaFen.App.StaffLogin.KodeStaff) && cust.SudahPengajuanDiskon.Equals("0") && cust.BolehPengajuanDiskon.Equals("0"))
                                {
                                    ShowAlert("Info", "Silahkan set PLANT SPK dahulu sebelum anda melakukan pengajuan diskon.", "OK");
                                }
                                else
                                {
                                    ShowPageAction(new Unit.PagePengajuanDiskon(cust, cust.SudahPengajuanDiskon.Equals("0")));
                                }
                                
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    else if (action.Data.ToLower().Equals("followupcust"))
                    {
                        ShowPageAction(new DetailView.PageAddFollowUp(id));
                    }
                }
                else if (action.Type.ToUpper().Equals("FOLLOWUP"))
                {

                    // Follow-up list for this report and row, with the action's Data passed as the
                    // follow-up status.
                    ShowPageAction(new ReportData.PageReportFollowUP { ReportKode=this.Kode,ReportName="",ReportDataKode=id,FollowUPStatus= action.Data });
                }
                else if (action.Type.ToUpper().Equals("DETAIL"))
                {
                    var title = action.Keterangan;
                    var kodeAct = action.Kode;
                    // The detail list is keyed by the action's Kode, the report Kode and the row
                    // id.
                    ShowPageAction(new ReportData.PageReminderListDetail(title) { ActionKode=kodeAct,ReportKode = this.Kode, ReportName = "", ReportDataKode = id });
                }
                else if (action.Type.ToUpper().Equals("SENDWHATSAPP"))
                {
                    MasterData.GetWhatsAppData(action, id);
                }
                else
                {
                    // Any other Type shows a settings-not-found alert.
                    ShowAlert("Info", "Setting Action Tidak di temukan, Silahkan Restart TORLEVEX Sales", "OK");
                }
            }
            catch (Exception err)
            {
                ShowAlert("Info", "Gagal Memproses Data, Silahkan Restart TORLEVEX Sales. Message:"+err.Message, "OK");
            }
        }

        /// <summary>
        /// True while no setting rows are loaded, which is exactly when LoadData would fetch
        /// settings again.
        /// </summary>
        public bool CekReload()
        {
            try
            {
                return listAction.Count <= 0;
            }
            catch
            {

            }
            return false;
            
        }

        /// <summary>
        /// Posts one action for one row: kode is the action's Kode, params[0] is the row id, and
        /// the logged-in staff is added. The loading dialog stays open until the request finishes.
        /// </summary>
        public async void runAction(ModelUmum data,string IDData="")
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    Dictionary<string, string> param = new Dictionary<string, string>
                    {
                        {"kode",  data.Kode},
                        {"token",  "YOUR_API_TOKEN"},
                        {"params[0]",  IDData},
                        {"kodestaff",  MelsaFen.App.StaffLogin.KodeStaff},
                        {"username",  MelsaFen.App.StaffLogin.UserName},
                    };
                    var resdata = await WebService.PostApiURL<ResponseMain>("detailReportAction", param);
                    // Success needs both the transport message "success" and a response status of
                    // "true", compared in any case; it then sets StaticItems.adaBookingBaru to
                    // true.
                    if (WebService.pesan.ToLower().Equals("success")&& resdata.status.ToLower().Equals("true"))
                    {
                        StaticItems.adaBookingBaru = true;
                        Global.ShowLog("Sukses Simpan ");
                        ShowAlert("Success", "Success!", "Oke");
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan+" <> "+resdata.pesan);
                        // The failure text comes from StaticItems.getErrMessage based on the
                        // transport message, with the text given here as fallback.
                        var msg = StaticItems.getErrMessage(WebService.pesan, 1, "Some Proses Failed, Please Submit again!");
                        ShowAlert("Info", msg, "Oke");
                    }
                }
                catch (Exception err)
                {
                    ShowAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + err.Message);
                }
            }
        }

        /// <summary>
        /// Same request as runAction, but sent to detailReportActionInfo. Success means at least
        /// one result row, and only the first row's Keterangan is shown.
        /// </summary>
        public async void runActionInfo(ModelUmum data, string IDData = "")
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    Dictionary<string, string> param = new Dictionary<string, string>
                    {
                        {"kode",  data.Kode},
                        {"token",  "YOUR_API_TOKEN"},
                        {"params[0]",  IDData},
                        {"kodestaff",  MelsaFen.App.StaffLogin.KodeStaff},
                        {"username",  MelsaFen.App.StaffLogin.UserName},
                    };
                    var resdata = await WebService.PostApiURL<ModelUmum>("detailReportActionInfo", param);
                    if (WebService.pesan.ToLower().Equals("success") && resdata.result.Count > 0)
                    {
                        StaticItems.adaBookingBaru = true;
                        foreach (var m in resdata.result)
                        {
                            ShowAlert("Success", m.Keterangan, "Oke");
                            break;
                        }
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + resdata.pesan);
                        var msg = StaticItems.getErrMessage(WebService.pesan, 1, "Some Proses Failed, Please Submit again!");
                        ShowAlert("Info", msg, "Oke");
                    }
                }
                catch (Exception err)
                {
                    ShowAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + err.Message);
                }
            }
        }

        /// <summary>
        /// Reads the number from the button's ClassId and passes it, along with the report Kode, to
        /// StaticItems.CallNumber.
        /// </summary>
        private void ActionCallPhone_Clicked(object sender, EventArgs e)
        {
            string id = ((Button)sender).ClassId;
            Global.ShowLog("Call : " + id);
            StaticItems.CallNumber(id,this.Kode);
        }

        /// <summary>
        /// MessagingCenter matches subscribers by sender type and message name, so tab pages go out
        /// as "LoadTabPage" here and content pages as "LoadPage" in the other overload. PushAsync
        /// is not awaited, and errors here are swallowed.
        /// </summary>
        void ShowPageAction(TabbedPage page)
        {
            try
            {
                if (!this.useDirectPage)
                {
                    MessagingCenter.Send((TabbedPage)page, "LoadTabPage");
                }
                else
                {
                    Application.Current.MainPage.Navigation.PushAsync(page);
                }
            }
            catch (Exception)
            {

            }
        }

        void ShowPageAction(ContentPage page)
        {
            try
            {
                if (!this.useDirectPage)
                {
                    MessagingCenter.Send((ContentPage)page, "LoadPage");
                }
                else
                {
                    Application.Current.MainPage.Navigation.PushAsync(page);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// DisplayAlert is not awaited, so callers carry on at once; any failure to show the alert
        /// is ignored.
        /// </summary>
        void ShowAlert(string title, string message, string action)
        {
            try
            {
                Application.Current.MainPage.DisplayAlert(title, message, action);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns true only when the user picks actionYes; a dialog that cannot be shown gives
        /// false.
        /// </summary>
        async System.Threading.Tasks.Task<bool> ShowConfirm(string title, string message, string actionYes = "Yes", string actionNo = "No")
        {
            bool result = false;
            try
            {
                result = await Application.Current.MainPage.DisplayAlert(title, message, actionYes, actionNo);
            }
            catch
            {

            }
            return result;
        }
    }
}
