/*
 * Shows a paginated, sortable and searchable PRA-SBE reminder report for the logged-in staff
 * member and turns each row into booking-related actions. The constructor fills the two filter
 * pickers and attaches the pager. OnAppearing and the picker change handlers call
 * LoadMasterReport, which posts the staff code, sales user, SBE type and month range, then uses
 * the first returned row as column headers and the rest as data. ListMasterData keeps the full
 * result while listData holds what the grid shows, so searching filters locally without a new
 * request. Row buttons lead to ActionSBE or BatalPraBooking; ActionSBE caches customer details in
 * ListDataDetail and pulls action settings through GetSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalsaVex.Utils;
using DocumentFormat.OpenXml.Drawing.Spreadsheet;
using TalsaVex.Dialog;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.PageBooking;
using Rg.Plugins.Popup.Services;
using System.Net.Http;
using Acr.UserDialogs;

using MelsaFen;
using Plugin.CurrentActivity;



namespace TalsaVex.ReportData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageReminderPraSbe : ContentPage
    {
        /// <summary>
        /// Month range sent as params[3]; it is the month picker's index plus one, so index 0 means
        /// one month.
        /// </summary>
        public int monthRange;
        List<ModelUmum> listColumnWidth = new List<ModelUmum>();
        List<ModelUmum> listColActionInput = new List<ModelUmum>();
        /// <summary>
        /// True while the constructor sets up the pickers, so the month picker's change handler
        /// does not start a load before construction finishes.
        /// </summary>
        bool isNotLoadData;
        public string sales = "";
        /// <summary>
        /// SBE filter sent as params[2]; it becomes "%" when ALL is picked.
        /// </summary>
        public string sbetype = "";

        /// <summary>
        /// Indexed by the SBE picker's selected index when a booking is opened, e.g. index 0 stores
        /// "SBE1K" in the booking's Keterangan.
        /// </summary>
        string[] arraySBEType = new string[] { "SBE1K", "SBE10K", "SBE20K", "SBE30K", "SBE40K", "SBE50K", "SBE60K", "SBE70K", "SBE80K", "SBE90K", "SBE100K", "SERVICE", "ALL", "TARGET" };
        string[] arraySBE = new string[] { "1000 km saja", "10K km saja", "20K km saja", "30K km saja", "40K km saja", "50K km saja", "60K km saja", "70K km saja", "80K km saja", "90K km saja", "100K km saja", "SERVICE", "ALL", "TARGET"};
        /// <summary>
        /// Shares indices with arraySBE, and the value sent comes from here rather than from the
        /// label: picking index 0 (shown as "1000 km saja") sends "Belum 1K", and index 1 (shown as
        /// "10K km saja") sends "1000 km saja".
        /// </summary>
        string[] arraySBEValue = new string[] { "Belum 1K", "1000 km saja", "10K km saja", "20K km saja", "30K km saja", "40K km saja", "50K km saja", "60K km saja", "70K km saja", "80K km saja", "90K km saja", "Non SBE", "ALL", "TARGET" };

        /// <summary>
        /// Number of month-range entries, giving picker items "Range 1 Bulan" through "Range 12
        /// Bulan".
        /// </summary>
        public int rangeBulan = 12;
        DataGridPagination<ReportList> footerGrid;

        /// <summary>
        /// Rows currently shown in the grid: the same row objects as ListMasterData, or a filtered
        /// subset of them.
        /// </summary>
        List<ReportList> listData;
        /// <summary>
        /// Every data row of the last load, without the header row; this is the source for local
        /// searches.
        /// </summary>
        List<ReportList> ListMasterData;

        public List<string> listColumnHide;
        public List<string> listColumnNormal;

        /// <summary>
        /// Cache of customer details fetched by ActionSBE, matched by Kode or NoRangka so repeated
        /// taps on the same row skip the request.
        /// </summary>
        List<Booking> ListDataDetail;
        List<ModelUmum> listAction;
        /// <summary>
        /// Set by GetSetting from an ACTIONINPUT setting whose Keterangan is NonBooking; stays null
        /// until such a setting is found.
        /// </summary>
        ModelUmum actionFUNonBooking;
        ModelUmum actionSendWA;
        List<ModelUmum> mySetting = new List<ModelUmum>();

        public PageReminderPraSbe(List<ModelUmum> setting)
        {
            InitializeComponent();
            Title = "Reminder PRA-SBE";
            mySetting = setting;


            listColumnWidth = new List<ModelUmum>();
            listColActionInput = new List<ModelUmum>();
            listColumnHide = new List<string>();
            listData = new List<ReportList>();
            ListMasterData = new List<ReportList>();
            ListDataDetail = new List<Booking>();

            for (int i = 1; i <= rangeBulan; i++)
            {
                pickerSBEBulan.Items.Add("Range " + i.ToString() + " Bulan");
            }

            sales = App.StaffLogin.UserName;
            sbetype = "1000 km saja";
            monthRange = 1;
            isNotLoadData = true;
            // Selects "Range 1 Bulan". The flag is still true here, so if this raises the change
            // event, the handler does not reload.
            pickerSBEBulan.SelectedIndex = monthRange - 1;

            footerGrid = new DataGridPagination<ReportList>(dataGridReport);
            layoutContent.Children.Add(footerGrid);

            // Sorting works on listData, the currently filtered rows, not on the full master list.
            dataGridReport.ActionSort = new Command((s) => {
                dataGridReport.FilterSort(listData, (string)s, footerGrid);
            });

            layoutHeaderSBE.IsVisible = true;
            layoutHeaderSBEBulan.IsVisible = true;

            foreach (string s in arraySBE)
            {
                pickerSBE.Items.Add(s);
            }

            layoutHeaderSBE.IsVisible = true;
            pickerSBE.SelectedIndex = 0;

            // From here on, month picker changes trigger reloads.
            isNotLoadData = false;

        }


        /// <summary>
        /// Runs every time the page becomes visible, including when returning from pages pushed by
        /// ActionSBE, so the report refreshes after a booking or follow up.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadMasterReport();
        }

        private void SelectedSBEBulanValue_Changed(object sender, EventArgs e)
        {
            try
            {
                if (!isNotLoadData)
                {
                    // For example, index 5 gives monthRange 6.
                    monthRange = pickerSBEBulan.SelectedIndex + 1;
                    LoadMasterReport();
                }
            }
            catch
            {

            }
        }


        private void ActionSearch_Tapped(object sender, EventArgs e)
        {
            try
            {
                string search = searchData.Text;


                // An empty search box becomes "%", which is treated as match-all instead of being
                // passed to CekFilter.
                if (!StaticItems.CekNotEmpty(search)) { search = "%"; }

                listData.Clear();
                foreach (ReportList data in ListMasterData)
                {
                    if (search.Equals("%"))
                    {
                        listData.Add(data);
                    }
                    else
                    {
                        if (data.CekFilter(search))
                        {
                            listData.Add(data);
                        }
                    }
                }

                // Gives the filtered rows to the pager for display; the empty message appears when
                // nothing matched.
                footerGrid.ItemsSource = listData;
                messageView.IsVisible = listData.Count <= 0;
            }
            catch
            {

            }

        }

        private void SelectedSBEValue_Changed(object sender, EventArgs e)
        {
            try
            {
                // Converts the picker index to the value that is sent, as described at
                // arraySBEValue.
                sbetype = arraySBEValue[pickerSBE.SelectedIndex];

                if (sbetype.Equals("ALL"))
                {
                    // "%" is sent as the SBE type in place of ALL. ALL and TARGET also raise
                    // WebService's timeout to 240, while other choices leave the timeout
                    // unchanged.
                    sbetype = "%";
                    WebService.SetTimeout = 240;
                }else if (sbetype.Equals("TARGET"))
                {
                    WebService.SetTimeout = 240;
                }

                LoadMasterReport();
            }
            catch { }
        }




        /// <summary>
        /// Posts REMINDERPRASBE with the staff code, sales user, SBE type and month range, then
        /// rebuilds the grid. Row 0 of the result describes the columns and goes to addHeader; rows
        /// 1 onward go into both listData and ListMasterData. A non-success message or an exception
        /// marks the load as failed. After the loading dialog closes, the user is asked whether to
        /// retry, and a yes calls this method again.
        /// </summary>
        private async void LoadMasterReport()
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    var values = new Dictionary<string, string>
                    {
                        { "params[0]", App.StaffLogin.KodeStaff},
                        { "params[1]", sales},
                        { "params[2]", sbetype},
                        { "params[3]", monthRange.ToString() ?? ""}
                    };

                    ReportList rp = await WebService.PostApiLoad<ReportList>("REMINDERPRASBE", values,true);


                     // Both lists are emptied before the status check, so a failed load leaves
                     // them empty.
                     listData.Clear();
                     ListMasterData.Clear();

                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                     if (rp.result.Count > 0)
                     {
                        int i = 0;
                        foreach (ReportList data in rp.result)
                        {

                            // For example, a result of 4 rows gives one header row and 3 data
                            // rows.
                            if (i == 0)
                            {
                                addHeader(data);
                            }
                            else
                            {
                                listData.Add(data);
                                ListMasterData.Add(data);
                            }

                            i++;
                        }
                    }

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
                    adaErrorLoad = true;
                }

                try
                {

                    // The module access list is fetched only when it is empty; errors here are
                    // ignored and do not count as a failed load.
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        await MasterData.GetModulAkses();
                    }

                }
                catch { }

            }

            if (adaErrorLoad)
            {
                // The retry call is not awaited, so this invocation returns while the new load
                // runs.
                if (await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No"))
                {
                    listData.Clear();
                    LoadMasterReport();
                }
            }
        }


        /// <summary>
        /// Builds one grid column per header text, bound to ColumnN where N is the 1-based
        /// position, e.g. header index 2 binds Column3. Hidden names are skipped but still count in
        /// the numbering, and the first blank header ends the loop. Button columns are then
        /// appended after the data columns.
        /// </summary>
        public void addHeader(ReportList head)
        {
            string[] array = head.toArray;
            dataGridReport.clearColumnHeader();
            for (int i = 0; i < array.Length; i++)
            {
                if (!isHidenColumn(array[i]))
                {
                    if (string.IsNullOrEmpty(array[i]) ||
                        string.IsNullOrWhiteSpace(array[i]))
                        break;

                    DataGridColumn column = new DataGridColumn()
                    {
                        Text = (array[i] ?? ""),
                        BindingName = "Column" + (i + 1).ToString()

                    };

                    // A header containing "notelpn" in any letter case becomes clickable text, and
                    // clicks go to actionCallPhone_Clicked.
                    if (array[i].ToLower().Contains("notelpn"))
                    {
                        column.type = TypeCell.TextClicked;
                        column.BindingID = "Column" + (i + 1).ToString();
                        column.Clicked += actionCallPhone_Clicked;
                        column.isPhone = true;
                    }

                    // A width is applied only when a listColumnWidth entry matches; -1 keeps the
                    // grid's default width.
                    int width = getWidhtColumn(array[i]);
                    if (width > 0)
                    {
                        column.width = width;
                    }

                    dataGridReport.AddHeader = column;

                }
            }

            // The Action button column is bound to Column1; actionClick reads the tapped button's
            // ClassId and passes it to ActionSBE as the code.
            dataGridReport.AddHeader = new DataGridColumn()
            {
                Text = "Action",
                BindingName = "Column1",
                width = 100,
                type = TypeCell.Button,
                Clicked = actionClick
            };

            // The cancel column is added only for non-sales staff.
            if (!App.isSales)
            {
                dataGridReport.AddHeader = new DataGridColumn()
                {
                    Text = "Batal Booking",
                    BindingName = "Column2",
                    width = 100,
                    type = TypeCell.Button,
                    Clicked = actionClickBatal
                };
            }

        }

        /// <summary>
        /// Resolves the booking for a row code, first from ListDataDetail and otherwise from
        /// GETDATACUSTPRASBE. It then offers an action sheet whose choices depend on access rights
        /// and user type, and routes the chosen action to booking, follow up, history or WhatsApp
        /// handling. Errors are only logged.
        /// </summary>
        public async void ActionSBE(string Kode)
        {
            try
            {

                // The code may match either a booking's Kode or its NoRangka.
                List<Booking> l = ListDataDetail.Where(arg => arg.Kode == Kode || arg.NoRangka == Kode).ToList();


                Booking booking = new Booking();

                if (l.Count <= 0)
                {
                    using (UserDialogs.Instance.Loading("Loading..."))
                    {
                        try
                        {
                            var values = new Dictionary<string, string>
                            {
                                { "params[0]", Kode}
                            };

                            Booking dc = await WebService.PostApiLoad<Booking>("GETDATACUSTPRASBE", values);

                            if (WebService.pesan.ToLower().Equals("success"))
                            {
                                Global.ShowLog("GETCUST : " + dc.result.Count);

                                if (dc.result.Count > 0)
                                {
                                    // When several results come back, all of them are cached and
                                    // the last one becomes the booking.
                                    foreach (Booking d in dc.result)
                                    {
                                        booking = d;
                                        ListDataDetail.Add(d);
                                    }
                                }
                            }


                        }
                        catch { }

                    }

                }
                else
                {
                    foreach (Booking d in l)
                    {
                        booking = d;
                        break;
                    }
                }


                // When neither the cache nor the server supplied a booking, booking is the freshly
                // created object; the method returns here if its Kode is empty.
                if (!StaticItems.CekNotEmpty(booking.Kode)) return;


                try
                {
                    // A blank NOPOL is shown as "NEW" in the action sheet title.
                    if (string.IsNullOrEmpty(booking.NOPOL) ||
                    string.IsNullOrWhiteSpace(booking.NOPOL))
                        booking.NOPOL = "NEW";
                }
                catch { }

                List<string> arrAction = new List<string>()
                  {
                     "Booking",
                     "FOLLOW UP",
                     "History NoKa",
                     "History FollowUP",
                  };

                // With NEWREASON access, FOLLOW UP is replaced by Non Booking.
                if (StaticItems.hasAkses("NEWREASON"))
                {
                    arrAction = new List<string>()
                       {
                     "Booking",
                     "Non Booking",
                     "History NoKa",
                     "History FollowUP",
                       };
                }

  

                // Sales users cannot open the booking page from this sheet.
                if (App.isSales)
                {
                    arrAction.Remove("BATAL PRA BOOKING");
                    arrAction.Remove("Booking");
                }

                var action = await DisplayActionSheet("Action PRA-SBE (" + booking.NamaBooking + "-" + booking.NOPOL + ")", null, null, arrAction.ToArray());

                if (action != null)
                {
                    if (action.ToLower().Equals("booking"))
                    {
                        // The booking type comes from the SBE picker index, e.g. index 2 stores
                        // "SBE20K".
                        booking.Keterangan = arraySBEType[pickerSBE.SelectedIndex];

                        PageAddBooking page = new PageAddBooking(booking, true);
                        await Navigation.PushAsync(page);
                    }else if (action.ToLower().Equals("non booking"))
                    {
                        using (UserDialogs.Instance.Loading("Loading..."))
                        {
                            // Loading REMINDERSBE settings fills actionFUNonBooking and
                            // listColActionInput, which the next steps need.
                            await GetSetting("REMINDERSBE");
                            if (actionFUNonBooking != null)
                            {
                                var page = new PageInputDataReport("Follow Up Non Booking")
                                {
                                    action = actionFUNonBooking,
                                    Kode = booking.NoRangka
                                };
                                await Navigation.PushAsync(page);

                                // The input page is filled after it is pushed, using the setting's
                                // Data and the DATACOLUMNACTION settings.
                                page.RefreshInput(actionFUNonBooking.Data,listColActionInput);


                            }
                            else
                            {
                                await DisplayAlert("Info", "Setting Tidak ditemukan, Silahakan hub bagian Admin", "Ok");
                            }
                        }
                    }else if (action.ToLower().Equals("history noka"))
                    {
                        // Both history choices open PageHistoryService with the same NoRangka;
                        // this one passes 0 and the follow-up history passes 1.
                        await Navigation.PushAsync(new PageHistoryService(booking.NoRangka, 0));

                    }else if (action.ToLower().Equals("history followup"))
                    {
                        await Navigation.PushAsync(new PageHistoryService(booking.NoRangka, 1));

                    }else if (action.ToLower().Equals("follow up"))
                    {
                        await Navigation.PushAsync(new PageDetailReminderSBE(){
                            NomorRangka = booking.NoRangka,
                            Nopol = booking.NOPOL,
                            ReportDataKode = Kode
                        });
                    }
                    else if (actionSendWA != null && action.ToLower().Equals(actionSendWA.Keterangan.ToLower()))
                    {
                        MasterData.GetWhatsAppData(actionSendWA, booking.NoRangka);
                    }

                }
            }
            catch (Exception e)
            {
                Global.ShowLog("Error REport To Booking : " + e.Message);
            }

        }


        void actionCallPhone_Clicked(object sender, EventArgs e)
        {
            // The phone number is carried in the tapped button's ClassId.
            string Col = ((Button)sender).ClassId;
            Global.ShowLog("Call : " + Col);
            StaticItems.CallNumber(Col, "");
        }

        /// <summary>
        /// Compares exact names, ignoring case, against listColumnHide; returns false when the list
        /// is empty.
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
        /// Returns the CountData of the first listColumnWidth entry whose Kode equals the name
        /// (ignoring case), otherwise -1; an exception during the search also yields -1.
        /// </summary>
        public int getWidhtColumn(string Column)
        {
            int widh = -1;
            try
            {
                foreach (ModelUmum s in listColumnWidth)
                {
                    if (s.Kode.ToLower().Equals(Column.ToLower()))
                    {
                        widh = s.CountData;
                        break;
                    }
                }
            }
            catch { }

 
            return widh;
        }

        void actionClick(object sender, EventArgs e)
        {
            string Data = ((Button)sender).ClassId;
            Global.ShowLog("Data : " + Data);
            ActionSBE(Data);
        }

        void actionClickBatal(object sender, EventArgs e)
        {
            // The tapped cancel button's ClassId is the pra-booking code.
            string Data = ((Button)sender).ClassId;
            Global.ShowLog("Data : " + Data);
            BatalPraBooking(Data);
        }

        /// <summary>
        /// Asks for a cancel reason and then a confirmation. Pressing Batal on the prompt returns
        /// null and stops; an empty reason is still sent, since only null stops. Posts the user
        /// name, code and reason to BATALPRABOOKING, reloads the report on success and shows an
        /// alert otherwise. An empty code only shows "Kode Booking Kosong".
        /// </summary>
        async void BatalPraBooking(string KodePraBooking)
        {
            if (StaticItems.CekNotEmpty(KodePraBooking))
            {

                string result = await DisplayPromptAsync("FORM BATAL", "Keterangan Batal:", "OK", "Batal", "Keterangan");

                if (result != null)
                {
                    if (await DisplayAlert("Confirm", "Yakin akan membatalkan PRA-BOOKING", "Yes", "No"))
                    {
                        using (UserDialogs.Instance.Loading("Loading..."))
                        {
                            try
                            {
                                var values = new Dictionary<string, string>
                                {
                                    { "params[0]", App.StaffLogin.UserName},
                                    { "params[1]", KodePraBooking},
                                    { "params[2]", result}
                                };

                                ResponseMain rp = await WebService.PostApiLoad<ResponseMain>("BATALPRABOOKING", values);

                                if (WebService.pesan.ToLower().Equals("success"))
                                {
                                    LoadMasterReport();
                                }
                                else
                                {
                                    await DisplayAlert("Info", "Gagal Submit, Ulangi Lagi!", "Ok");
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            else
            {
                await DisplayAlert("Info", "Kode Booking Kosong", "Ok");
            }
        }

        /// <summary>
        /// Fills listAction for the query from the StaticItems cache. It requests
        /// REPORTACTIONDATANEW with the query and "1" only when the cache returns nothing, and
        /// writes each fetched setting back to the cache. It then sorts the settings into the
        /// column inputs, the Non Booking action and the WhatsApp action.
        /// </summary>
        public async Task GetSetting(string query)
        {
            try
            {
                if (listAction == null)
                {
                    listAction = new List<ModelUmum>();
                }

                listAction = StaticItems.GetReportSetting(query, 1);
                if (listAction.Count <= 0)
                {
                    var values = new Dictionary<string, string>
                    {
                      { "params[0]", query},
                      { "params[1]", "1"},
                    };

                    ModelUmum mu = await WebService.PostApiLoad<ModelUmum>("REPORTACTIONDATANEW", values);
                          if (listAction.Count > 0) { listAction.Clear(); }
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        if (mu.result.Count > 0)
                        {
                            foreach (ModelUmum s in mu.result)
                            {
                                listAction.Add(s);
                                StaticItems.SetReportSetting(s);
                            }

                        }
                    }
                }

                // listColActionInput is rebuilt on every call, but actionFUNonBooking and
                // actionSendWA are overwritten only when a match is found, so earlier values
                // otherwise remain.
                listColActionInput.Clear();
                foreach (ModelUmum s in listAction)
                {
                    // DATACOLUMNACTION and ACTIONINPUT are compared case-sensitively, while
                    // SENDWHATSAPP is compared ignoring case.
                    if (s.Type.Equals("DATACOLUMNACTION"))
                    {
                        listColActionInput.Add(s);
                    }
                    else if (s.Type.Equals("ACTIONINPUT"))
                    {
                        if (s.Keterangan.Equals("NonBooking"))
                        {
                            actionFUNonBooking = s;
                        }
                    }
                    else if (s.Type.ToUpper().Equals("SENDWHATSAPP"))
                    {
                        actionSendWA = s;
                    }

                }

            }
            catch { }
        }
    }
}
