/*
 * A Xamarin.Forms page that fetches reminder rows from the REMINDERSBENEW web call and shows them
 * in a sortable, searchable, paginated grid. The constructor reads the setting list through
 * SettingColumn to fill the hidden-column, width and month-range values, then fills both pickers.
 * Picker changes set sbetype and monthRange and call LoadMasterReport, which turns the first
 * returned row into grid headers through addHeader. The rest become data held in both listData and
 * ListMasterData. A row's Action button goes through actionClick to ActionSBE, which caches
 * customer details in ListDataDetail, loads action settings through GetSetting when needed and
 * opens the chosen follow-up page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using TalsaVex.Dialog;
using TalsaVex.PageBooking;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using static MelsaFen.App;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.ReportData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageReminderSBE : ContentPage
    {
        /// <summary>
        /// Setting items passed to the constructor; SettingColumn reads them once, so later changes
        /// to the list have no effect.
        /// </summary>
        List<ModelUmum> listSetting { get; set; } = new List<ModelUmum>();
        /// <summary>
        /// Header names never shown in the grid, compared case-insensitively; the five defaults are
        /// extended by the HIDECOLUMN setting.
        /// </summary>
        public List<string> listColumnHide;
        public List<string> listColumnNormal;

        /// <summary>
        /// Per-column widths parsed from the WIDTHCOLUMN setting, looked up by header name in
        /// getWidhtColumn.
        /// </summary>
        List<ModelUmum> listColumnWidth = new List<ModelUmum>();

        DataGridPagination<ReportList> footerGrid;
        /// <summary>
        /// Rows currently shown; ActionSearch_Tapped refills it from ListMasterData, so the two
        /// must stay separate list instances.
        /// </summary>
        List<ReportList> listData;
        /// <summary>
        /// Every data row of the last load, the source for local searches.
        /// </summary>
        List<ReportList> ListMasterData;
        /// <summary>
        /// Customer records already fetched by ActionSBE, reused so the same Kode or NoRangka is
        /// not requested twice.
        /// </summary>
        List<Booking> ListDataDetail;

        /// <summary>
        /// The three arrays are read at the same pickerSBE index: arraySBE is the label shown,
        /// arraySBEValue is the value sent to the server, and arraySBEType is copied into a
        /// booking.
        /// </summary>
        string[] arraySBEType = new string[14] { "SBE1K", "SBE10K", "SBE20K", "SBE30K", "SBE40K", "SBE50K", "SBE60K", "SBE70K", "SBE80K", "SBE90K", "SBE100K", "SERVICE", "ALL", "TARGET" };
        string[] arraySBE = new string[14] { "1000 km saja", "10K km saja", "20K km saja", "30K km saja", "40K km saja", "50K km saja", "60K km saja", "70K km saja", "80K km saja", "90K km saja", "100K km saja", "SERVICE", "ALL", "TARGET" };
        /// <summary>
        /// Shifted by one against arraySBE for the first entries: index 0 shows "1000 km saja" but
        /// sends "Belum 1K", and index 11 shows "SERVICE" but sends "Non SBE".
        /// </summary>
        string[] arraySBEValue = new string[14] { "Belum 1K", "1000 km saja", "10K km saja", "20K km saja", "30K km saja", "40K km saja", "50K km saja", "60K km saja", "70K km saja", "80K km saja", "90K km saja", "Non SBE", "ALL", "TARGET" };

        /// <summary>
        /// Months sent as params[3]; equals the month picker index plus one.
        /// </summary>
        public int monthRange;
        string sales = "";
        string sbetype = "";


        /// <summary>
        /// While true, SelectedSBEBulanValue_Changed ignores index changes, so the constructor can
        /// preset the month picker without starting a load.
        /// </summary>
        bool isNotLoadData;

        //setting
        List<ModelUmum> listAction;
        /// <summary>
        /// ACTIONINPUT setting whose Keterangan is "NonBooking"; null until GetSetting finds one,
        /// which makes the "Non Booking" action show an info alert instead.
        /// </summary>
        ModelUmum actionFUNonBooking;
        /// <summary>
        /// SENDWHATSAPP setting from either the constructor settings or GetSetting; when set, its
        /// Keterangan becomes an extra action label in ActionSBE.
        /// </summary>
        ModelUmum actionSendWA;
        /// <summary>
        /// DATACOLUMNACTION items handed to PageInputDataReport.RefreshInput.
        /// </summary>
        List<ModelUmum> listColActionInput = new List<ModelUmum>();
        public int defWidthColumn = 200;
        /// <summary>
        /// Number of month-range options; the FILTERDATA setting can override it.
        /// </summary>
        public int rangeBulan = 12;

        public PageReminderSBE(List<ModelUmum> setting)
        {
            InitializeComponent();
            Title = "Reminder SBE";
            listSetting = setting;

            // Clears a leftover flag so OnAppearing does not reload just because a booking was
            // made before this page existed.
            StaticItems.adaBookingBaru = false;
            listData = new List<ReportList>();
            ListMasterData = new List<ReportList>();
            listColumnHide = new List<string>
            {
                "KodeNota",
                "KDSales",
                "KDSpv",
                "LastSBE",
                "NamaSpv"
            };
            listColumnNormal = new List<string>();
            listColumnWidth = new List<ModelUmum>();
            listColActionInput = new List<ModelUmum>();
            ListDataDetail = new List<Booking>();

            // Must run before the loop below, because a FILTERDATA setting changes rangeBulan and
            // so the number of month options.
            SettingColumn();
            for (var i = 1; i <= rangeBulan; i++)
            {
                pickerSBEBulan.Items.Add("Range " + i.ToString() + " Bulan");
            }

            sales = StaffLogin.kodesales;
            sbetype = "1000 km saja";
            monthRange = 1;
            // Set before choosing the month index so that this assignment does not trigger a load;
            // a load is then triggered only by the SBE picker.
            isNotLoadData = true;
            pickerSBEBulan.SelectedIndex = monthRange - 1;

            // The pagination footer wraps the grid and is placed under it; FilterData, FilterSort
            // and ItemsSource are given this footer so paging follows the data.
            footerGrid = new DataGridPagination<ReportList>(dataGridReport);
            layoutContent.Children.Add(footerGrid);
            dataGridReport.ActionSort = new Command(
                (s) =>
                {
                    dataGridReport.FilterSort(listData, (string)s, footerGrid);
                }
            );


            layoutHeaderSBE.IsVisible = true;
            layoutHeaderSBEBulan.IsVisible = true;
            foreach (var item in arraySBE)
            {
                pickerSBE.Items.Add(item);
            }

            // Cleared before pickerSBE gets its index, so any later month change loads data again.
            isNotLoadData = false;

            // Selecting the first SBE type is what leads to the first load, through
            // SelectedSBEValue_Changed.
            pickerSBE.SelectedIndex = 0;
        }



        /// <summary>
        /// Other pages raise these shared flags; each flag is cleared before reloading so one
        /// signal gives one reload.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (StaticItems.adaBookingBaru)
            {
                StaticItems.adaBookingBaru = false;
                LoadMasterReport();
            }

            if (StaticItems.refreshDataReport)
            {
                StaticItems.refreshDataReport = false;
                LoadMasterReport();
            }
        }
        /// <summary>
        /// Returning true consumes the back press: an open grid dialog is closed by resetting the
        /// filter and the page stays. With no dialog, false lets normal back navigation proceed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            bool result = true;

            if (dataGridReport.HasShowDialog())
            {
                dataGridReport.resetFilter();
                return result;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Posts the current filters, rebuilds headers and rows, and then makes sure module access
        /// data is loaded. An exception is swallowed without a retry prompt. Only a response
        /// message other than "success" sets adaErrorLoad, and the user may then retry, which calls
        /// this method again.
        /// </summary>
        private async void LoadMasterReport()
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> param = new Dictionary<string, string>
                    {
                        {"params[0]",sales },
                        {"params[1]",StaffLogin.KodeStaff },
                        {"params[2]",sbetype },
                        {"params[3]",monthRange.ToString() }
                    };

                    ReportList dataList = await WebService.PostApiLoad<ReportList>("REMINDERSBENEW", param);

                    // Both lists are cleared before the status check, so a failed load leaves the
                    // grid data empty.
                    listData.Clear();
                    ListMasterData.Clear();
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("RePort : " + dataList.result.Count.ToString());
                        if (dataList.result.Count > 0)
                        {
                            // The service returns the column names as its first row; every later
                            // row is data. With one row returned, headers are rebuilt but the grid
                            // is empty.
                            int indexHead = 0;
                            foreach (ReportList rl in dataList.result)
                            {
                                if (indexHead == 0)
                                {
                                    addHeader(rl);
                                }
                                else
                                {
                                    listData.Add(rl);
                                    // The same row object goes into both lists, so edits to a row
                                    // show in both.
                                    ListMasterData.Add(rl);
                                }
                                indexHead++;
                            }
                        }
                        if (listData.Count <= 0)
                        {
                            messageView.IsVisible = true;
                        }
                        else
                        {
                            messageView.IsVisible = false;
                        }

                        dataGridReport.FilterData(listData, new CallBackMultySelect(true), footerGrid);
                    }
                    else
                    {
                        adaErrorLoad = true;
                    }

                }
                catch { }

                try
                {
                    // Module access is fetched here only when the shared list is empty, inside the
                    // same loading dialog.
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        await MasterData.GetModulAkses();
                    }
                }
                catch { }
            }

            if (adaErrorLoad)
            {
                bool status = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (status)
                {
                    listData.Clear();
                    // Retrying runs a fresh load that can prompt again, so the user can retry as
                    // many times as loads fail.
                    LoadMasterReport();
                }
            }
        }

        /// <summary>
        /// Builds grid columns from a header row. Each visible column binds to "Column" plus its
        /// original position, so hidden columns leave gaps. For example, with headers KodeNota,
        /// Nama, Telp and KodeNota hidden, Nama binds Column2 and Telp binds Column3. An Action
        /// button column is always added last.
        /// </summary>
        public void addHeader(ReportList head)
        {
            string[] header = head.toArray;
            dataGridReport.clearColumnHeader();



            for (int i = 0; i < header.Length; i++)
            {
                if (!isHidenColumn(header[i]))//show
                {
                    // The first empty or whitespace name among non-hidden headers ends the loop,
                    // so no later column is shown, even a named one.
                    if (string.IsNullOrEmpty(header[i]) || string.IsNullOrWhiteSpace(header[i]))
                    {
                        break;
                    }
                    DataGridColumn des = new DataGridColumn
                    {
                        Text = header[i] ?? "",
                        BindingName = "Column" + (i + 1).ToString()
                    };

                    // Any header containing "telp", in any case, becomes a clickable cell that
                    // dials the value through actionCallPhone_Clicked.
                    if (header[i].ToLower().Contains("telp"))
                    {
                        des.type = TypeCell.TextClicked;
                        des.BindingID = "Column" + (i + 1).ToString();
                        des.Clicked += actionCallPhone_Clicked;
                        des.isPhone = true;
                    }
                    //custom width




                    int widht = getWidhtColumn(header[i]);
                    // getWidhtColumn returns -1 when no width is set, so the grid keeps its
                    // default width.
                    if (widht > 0)
                    {
                        des.width = (GridLength)widht;
                    }

                    dataGridReport.AddHeader = des;
                }
            }


            // The Action column is bound to Column1, the first field of every row; actionClick
            // reads the key for ActionSBE from the pressed button's ClassId.
            dataGridReport.AddHeader = new DataGridColumn
            {
                Text = "Action",
                BindingName = "Column1",
                width = (GridLength)100,
                type = TypeCell.Button,
                Clicked = actionClick,
            };
        }
        /// <summary>
        /// Case-insensitive match against listColumnHide, so "telp" hides a header named "Telp".
        /// </summary>
        public bool isHidenColumn(string Column)
        {
            foreach (string item in listColumnHide)
            {
                if (item.ToLower().Equals(Column.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The first width entry whose Kode matches the name, ignoring case, wins. An exception
        /// stops the search and returns whatever width was found so far, -1 if none.
        /// </summary>
        public int getWidhtColumn(string Column)
        {
            int width = -1;
            try
            {
                foreach (ModelUmum item in listColumnWidth)
                {
                    if (item.Kode.ToLower().Equals(Column.ToLower()))
                    {
                        width = item.CountData;
                        break;
                    }
                }
            }
            catch { }

            return width;
        }

        /// <summary>
        /// Filters locally without calling the server. An empty box is turned into "%", which
        /// copies every master row; otherwise ReportList.CekFilter decides per row.
        /// </summary>
        private void ActionSearch_Tapped(object sender, EventArgs e)
        {
            try
            {
                string search = searchData.Text;
                if (!StaticItems.CekNotEmpty(search))
                {
                    search = "%";
                }
                listData.Clear();
                foreach (ReportList rl in ListMasterData)
                {
                    if (search.Equals("%"))
                    {
                        listData.Add(rl);
                    }
                    else
                    {
                        if (rl.CekFilter(search))
                        {
                            listData.Add(rl);
                        }
                    }
                }
                // The footer gets the new list so paging restarts on the filtered rows.
                footerGrid.ItemsSource = listData;

                if (listData.Count <= 0)
                {
                    messageView.IsVisible = true;
                }
                else
                {
                    messageView.IsVisible = false;
                }
            }
            catch { }
        }

        private void actionCallPhone_Clicked(object sender, EventArgs e)
        {
            // The phone cell's button carries the number in ClassId; the empty second argument is
            // passed to CallNumber as is.
            string Data = ((Button)sender).ClassId;
            Global.ShowLog("Call : " + Data);

            StaticItems.CallNumber(Data, "");
        }

        private void actionClick(object sender, EventArgs e)
        {
            string Data = ((Button)sender).ClassId;

            Global.ShowLog("Data : " + Data);
            ActionSBE(Data);
        }




        /// <summary>
        /// Finds the customer for a row key, first in ListDataDetail by Kode or NoRangka, otherwise
        /// from GETDATACUSTSBE. The key is then turned into a choice from an action sheet. If
        /// several records come back, all are cached and the last is used. With no record, or one
        /// with an empty Kode, it returns without any message.
        /// </summary>
        public async void ActionSBE(string Kode)
        {
            try
            {

                List<Booking> list = ListDataDetail.Where(arg => arg.Kode == Kode || arg.NoRangka == Kode).ToList();

                Booking data = new Booking();
                if (list.Count <= 0)
                {
                    using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                    {
                        try
                        {
                            Dictionary<string, string> param = new Dictionary<string, string>();

                            param.Add("params[0]", Kode);

                            Booking dataBooking = await WebService.PostApiLoad<Booking>("GETDATACUSTSBE", param, false);

                            if (WebService.pesan.ToLower().Equals("success"))
                            {
                                Global.ShowLog("GETCUST : " + dataBooking.result.Count);
                                if (dataBooking.result.Count > 0)
                                {
                                    foreach (Booking booking in dataBooking.result)
                                    {
                                        data = booking;
                                        ListDataDetail.Add(booking);
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                }
                else
                {
                    // Only the first cached match is used.
                    foreach (Booking item in list)
                    {
                        data = item;
                        break;
                    }
                }

                if (!StaticItems.CekNotEmpty(data.Kode))
                {
                    return;
                }

                try
                {
                    if (string.IsNullOrEmpty(data.NOPOL) || string.IsNullOrWhiteSpace(data.NOPOL))
                    {
                        // A missing plate number is shown and passed on as "NEW".
                        data.NOPOL = "NEW";
                    }
                }
                catch { }


                List<string> action = new List<string>
                {
                    "Booking",
                    "FOLLOW UP",
                    "History NoKa",
                    "History FollowUP"
                };

                // With NEWREASON access the list keeps four entries, but "FOLLOW UP" is replaced
                // by "Non Booking".
                if (StaticItems.hasAkses("NEWREASON"))
                {
                    action = new List<string>
                    {
                        "Booking",
                        "Non Booking",
                        "History NoKa",
                        "History FollowUP"
                    };
                }

                if (actionSendWA != null)
                {
                    action.Add(actionSendWA.Keterangan);
                }

                string x = await DisplayActionSheet("Action SBE ("+data.NamaBooking+"-"+data.NOPOL+")", null, null, action.ToArray());
                // Matching is on the lowercased label, so the cases must stay lowercase. A
                // dismissed sheet gives null, which falls to default and does nothing.
                switch (x?.ToLower())
                {
                    case "booking":
                        // Stores the SBE type code for the current picker index; index 0 gives
                        // "SBE1K".
                        data.Keterangan = arraySBEType[pickerSBE.SelectedIndex];

                        PageAddBooking pageAddBooking = new PageAddBooking(data, false);
                        await Navigation.PushAsync(pageAddBooking);
                        break;
                    case "non booking":
                        using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                        {
                            // Loads action settings on demand so actionFUNonBooking and
                            // listColActionInput are current before the page opens.
                            await GetSetting("REMINDERSBE");

                            if (actionFUNonBooking != null)
                            {
                                PageInputDataReport page = new PageInputDataReport("Follow Up Non Booking")
                                {
                                    action = actionFUNonBooking,
                                    Kode = data.NoRangka
                                };
                                await Navigation.PushAsync(page);
                                // RefreshInput is called after the push, so the page is already on
                                // the navigation stack when its inputs are filled.
                                page.RefreshInput(actionFUNonBooking.Data, listColActionInput);
                            }
                            else
                            {
                                await DisplayAlert("Info", "Setting Tidak ditemukan, Silahakan hub bagian Admin", "Ok");
                            }
                        }

                        break;
                    case "history noka":
                        await Navigation.PushAsync(new PageHistoryService(data.NoRangka, 0, "", ""));
                        break;
                    case "history followup":
                        await Navigation.PushAsync(new PageHistoryService(data.NoRangka, 1, "", ""));
                        break;
                    case "follow up":
                        await Navigation.PushAsync(new PageDetailReminderSBE
                        {
                            NomorRangka = data.NoRangka,
                            Nopol = data.NOPOL,
                            ReportDataKode = Kode
                        });
                        break;
                    default:
                        // The WhatsApp label comes from settings, so it is matched here, ignoring
                        // case, and not as a fixed case.
                        if (actionSendWA != null && x != null)
                        {
                            if (x.ToLower().Equals(actionSendWA.Keterangan.ToLower()))
                            {
                                //kirim Pesan sendWA
                                MasterData.GetWhatsAppData(actionSendWA, data.NoRangka);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error REport To Booking : " + ex.Message);
            }
        }
        /// <summary>
        /// Fills action settings for a report query: cached items from StaticItems.GetReportSetting
        /// are used, otherwise REPORTACTIONDATANEW is called and each result is cached with
        /// SetReportSetting. Then the items are sorted into input columns, the non-booking action
        /// and the WhatsApp action. Any exception is swallowed and leaves the fields as they were.
        /// </summary>
        public async Task GetSetting(string query)
        {
            try
            {
                if (listAction == null)
                {
                    listAction = new List<ModelUmum>();
                }
                // The cached list replaces listAction, so the empty list created above is only a
                // placeholder.
                listAction = StaticItems.GetReportSetting(query, 1);

                if (listAction.Count <= 0)
                {
                    Dictionary<string, string> data = new Dictionary<string, string>
                    {
                        { "params[0]",query },
                        { "params[1]","1" }
                    };
                    ModelUmum dataList = await WebService.PostApiLoad<ModelUmum>("REPORTACTIONDATANEW", data, false);
                    if (listAction.Count > 0)
                    {
                        listAction.Clear();
                    }
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        if (dataList.result.Count > 0)
                        {
                            foreach (ModelUmum act in dataList.result)
                            {
                                listAction.Add(act);
                                StaticItems.SetReportSetting(act);
                            }
                        }
                    }
                }

                listColActionInput.Clear();
                foreach (ModelUmum act in listAction)
                {
                    // DATACOLUMNACTION and ACTIONINPUT are compared case-sensitively, while
                    // SENDWHATSAPP is compared in upper case.
                    if (act.Type.Equals("DATACOLUMNACTION"))
                    {
                        // listColActionInput is rebuilt on each call from the current
                        // DATACOLUMNACTION items.
                        listColActionInput.Add(act);
                    }
                    else if (act.Type.Equals("ACTIONINPUT"))
                    {
                        if (act.Keterangan.Equals("NonBooking"))
                        {
                            // Not cleared when no match is found, so a value found by an earlier
                            // call stays in use.
                            actionFUNonBooking = act;
                        }
                    }
                    else if (act.Type.ToUpper().Equals("SENDWHATSAPP"))
                    {
                        actionSendWA = act;
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// Maps the picker index through arraySBEValue, not the shown label, and reloads. "ALL" is
        /// sent as the "%" wildcard; ALL and TARGET set the web service timeout to 240. Other types
        /// do not change the timeout.
        /// </summary>
        private void SelectedSBEValue_Changed(object sender, EventArgs e)
        {
            try
            {
                sbetype = arraySBEValue[pickerSBE.SelectedIndex];
                if (sbetype.Equals("ALL"))
                {
                    sbetype = "%";
                    WebService.SetTimeout = 240;
                }
                else if (sbetype.Equals("TARGET"))
                {
                    WebService.SetTimeout = 240;
                }
                LoadMasterReport();
            }
            catch { }
        }

        private void SelectedSBEBulanValue_Changed(object sender, EventArgs e)
        {
            try
            {
                if (!isNotLoadData)
                {
                    // Index 0 is "Range 1 Bulan", so monthRange is the index plus one.
                    monthRange = pickerSBEBulan.SelectedIndex + 1;
                    LoadMasterReport();
                }
            }
            catch { }
        }



        /// <summary>
        /// Reads the settings list; for each type the last item wins. HIDECOLUMN, NORMALCOLUMN and
        /// WIDTHCOLUMN are lists separated by "#", with all spaces removed. Unparsable numbers keep
        /// the current defaults.
        /// </summary>
        public void SettingColumn()
        {
            //default Widht Column
            defWidthColumn = 200;

            string hide = "";
            string normal = "";
            string width = "";

            try
            {
                foreach (ModelUmum item in listSetting)
                {
                    if (item.Type.Equals("HIDECOLUMN"))
                    {
                        hide = item.Data;
                    }
                    else if (item.Type.Equals("NORMALCOLUMN"))
                    {
                        normal = item.Data;
                    }
                    else if (item.Type.Equals("DEFWIDTHCOLUMN"))
                    {
                        try
                        {
                            defWidthColumn = Convert.ToInt32(item.Data);
                        }
                        catch { }
                    }
                    else if (item.Type.Equals("WIDTHCOLUMN"))
                    {
                        width = item.Data;
                    }
                    else  if (item.Type.Equals("FILTERDATA"))
                    {
                        try
                        {
                            rangeBulan = Convert.ToInt32(item.Data);
                        }
                        catch { }
                    }
                    else if (item.Type.ToUpper().Equals("SENDWHATSAPP"))
                    {
                        actionSendWA = item;
                    }
                }


                //widht per column
                try
                {
                    // Each width entry is "name=number"; for example "Nama=150#Telp=120" gives
                    // widths 150 and 120. An entry without "=" or with a non-number is skipped
                    // alone.
                    string[] widthcol = width.Replace(" ", "").Split(new[] { "#" }, StringSplitOptions.None);
                    foreach (string item in widthcol)
                    {
                        try
                        {
                            string[] pisah = item.Split(new[] { "=" }, StringSplitOptions.None);
                            int count = Convert.ToInt32(pisah[1]);
                            listColumnWidth.Add(new ModelUmum
                            {
                                Kode = pisah[0],
                                Keterangan = pisah[0],
                                CountData = count,
                            });
                        }
                        catch { }
                    }
                }
                catch { }

                //addListColumn
                try
                {
                    // Entries are appended to the defaults. With no HIDECOLUMN item, hide stays
                    // empty and Split yields one empty entry, so an empty header name then counts
                    // as hidden in addHeader and is skipped.
                    string[] hidecol = hide.Replace(" ", "").Split(new[] { "#" }, StringSplitOptions.None);
                    foreach (string item in hidecol)
                    {
                        listColumnHide.Add(item);
                    }

                    string[] normalcol = normal.Replace(" ", "").Split(new[] { "#" }, StringSplitOptions.None);
                    foreach (string item in normalcol)
                    {
                        listColumnNormal.Add(item);
                    }
                }
                catch { }
            }
            catch { }
        }

    }
}
