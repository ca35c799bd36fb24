/*
 * Shows a staff member's bookings in a paged, sortable data grid and lets the user filter them by
 * status, search them, open a booking's detail page and add a booking. OnAppearing starts the
 * first load through LoadMasterBookingNew. That method checks the module permissions, posts the
 * staff code and the picker's filter index to the web service, and splits the reply into a header
 * row and data rows. It fills two parallel lists, one that the search filters from and one that
 * the sort works on. StaticItems.adaBookingBaru decides when a reload happens: it is true until
 * the first appearance and false afterward, and only then do picker changes reload the data. Load
 * failures end in a Yes/No prompt that reruns the load when the user chooses Yes.
 */
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace TalsaVex.PageBooking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageMasterBooking : ContentPage
    {
        /// <summary>
        /// Pager wrapped around dataGridBooking; loads and searches set its ItemsSource instead of
        /// the grid's.
        /// </summary>
        DataGridPagination<ReportList> footerGrid;

        /// <summary>
        /// Filled only by LoadMasterBooking. LoadMasterBookingNew clears it when the user retries
        /// after a failed load.
        /// </summary>
        List<Booking> listBooking;//List untuk menampung ListView
        List<Booking> ListMasterbooking; //List untuk menampung Data Master

        public bool AddBooking;
        public bool isReadBooking;
        public bool isRealisasiBooking;
        /// <summary>
        /// Lets the MRASENT call run once per page instance. It is cleared before that call, so a
        /// retry never sends it again.
        /// </summary>
        public bool isFirstLoad = true;

        #region "Action Filter()"
        /* 
         * 0 = SELECT ALL - KETERANGAN SELECT ALL
         * 1 = OUTSTANDING - KETERANGAN STATUS SEMUA SELAIN WORKSHOP 
         * 2 = EXPIRED - KETERANGAN JIKA BOOKING SUDAH LEWAT HARI
         * 3 = TODAY
         */
        public int actionFilter;
        #endregion

        /// <summary>
        /// The rows the sort command reorders. They are the same items as ListMasterData, minus the
        /// header row.
        /// </summary>
        List<ReportList> listData;
        /// <summary>
        /// Unfiltered copy of the loaded rows. The search always filters from this list, so results
        /// do not narrow from a previous search.
        /// </summary>
        List<ReportList> ListMasterData;
        DataGridSettingColumn setting;

        public PageMasterBooking()
		{
			InitializeComponent();
			listBooking = new List<Booking>();
			ListMasterbooking = new List<Booking>();
            listData = new List<ReportList>();
            ListMasterData = new List<ReportList>();

			this.Title = "Booking";
			// Set to true here so that the first OnAppearing performs the initial load.
			StaticItems.adaBookingBaru = true;

            isFirstLoad = true;
            AddBooking = false;
            isReadBooking = false;
            isRealisasiBooking = false;

            #region "Footer Setting"             
            // The pager is added to layoutContent in code, after whatever the XAML places there.
            footerGrid = new DataGridPagination<ReportList>(dataGridBooking);
            layoutContent.Children.Add(footerGrid);
            #endregion

            // Picker items are added in the same order as the actionFilter codes above, so
            // SelectedIndex can be sent to the service unchanged.
            actionFilter = 0;
			pickerStatus.Items.Add("ALL");
			pickerStatus.Items.Add("OUTSTANDING");
			pickerStatus.Items.Add("EXPIRED");
			pickerStatus.Items.Add("TODAY");
			pickerStatus.SelectedIndex = 0; // Default Select

            #region "Header Grid"
            dataGridBooking.AddHeader = new DataGridColumn { Text = "Kode ", BindingName = "Kode", width = 150 };
            dataGridBooking.AddHeader = new DataGridColumn { Text = "Nama Booking ", BindingName = "NamaBooking", width = 150 };
            dataGridBooking.AddHeader = new DataGridColumn { Text = "Tgl Booking ", BindingName = "FormatedTglBooking", width = 150 };
            dataGridBooking.AddHeader = new DataGridColumn { Text = "Status Booking ", BindingName = "StatusBooking", width = 150 };
            dataGridBooking.AddHeader = new DataGridColumn { Text = "NOPOL ", BindingName = "NOPOL", width = 150 };
            dataGridBooking.AddHeader = new DataGridColumn { Text = "TypeUnit ", BindingName = "TypeUnit", width = 150 };
            dataGridBooking.AddHeader = new DataGridColumn { Text = "OdooMeter ", BindingName = "OdooMeter", width = 150 };
            dataGridBooking.AddHeader = new DataGridColumn { Text = "CreateDate", BindingName = "FormatedTglCreate", width = 150 };
            dataGridBooking.AddHeader = new DataGridColumn { Text = "Booking Altius", BindingName = "KodeBookingAltius", width = 200 };
            // OnButtonDetailClicked reads the booking code from the clicked Button's ClassId.
            dataGridBooking.AddHeader = new DataGridColumn { Text = "Detail", BindingName = "Kode", width = 100, type = TypeCell.Button, Clicked = OnButtonDetailClicked };

            // Column settings for this grid. addHeader is later fed the first row of each load
            // result.
            setting = new DataGridSettingColumn("MASTERBOOKING", 1);
            setting.dataGrid = dataGridBooking;
            // When setting runs this command, it adds a Detail button column bound to Column1
            // rather than Kode.
            setting.actionDefButton = new Command(s => {
                dataGridBooking.AddHeader = new DataGridColumn { Text = "Detail", BindingName = "Column1", width = 100, type = TypeCell.Button, Clicked = OnButtonDetailClicked };
            });
            setting.listColumnHide = new List<string>();
            #endregion

            // The command parameter is cast to string and passed to FilterSort together with
            // listData and the pager.
            dataGridBooking.ActionSort = new Command(e => {
                dataGridBooking.FilterSort(listData, (string)e, footerGrid);
            });

            #region "Tap Search"
            var tapGestureRecognizerTapSearch = new TapGestureRecognizer();
            tapGestureRecognizerTapSearch.Tapped += ActionSearch_Tapped;
            searchAction.GestureRecognizers.Add(tapGestureRecognizerTapSearch);
            #endregion
        }

        #region "Search"
        /// <summary>
        /// Filters ListMasterData by the text in searchData and shows the matches in the pager.
        /// </summary>
        void ActionSearch_Tapped(object sender, EventArgs e)
        {
            try
            {
                string keyword = searchData.Text;
                // An empty keyword becomes "%", and "%" shows every row unfiltered. Text that is
                // exactly "%" has the same effect.
                if (!StaticItems.CekNotEmpty(keyword))
                {
                    keyword = "%";
                }
                List<ReportList> lData = new List<ReportList>();
                foreach (ReportList b in ListMasterData)
                {
                    if (keyword.Equals("%"))
                    {
                        lData.Add(b); // Bypass Jika tidak ada kata kunci
                    }
                    else if(b.CekFilter(keyword))
                    {
                            lData.Add(b);
                    }
                }
                // The result goes to the pager only. listData is left unchanged, so a later sort
                // reorders the full list.
                footerGrid.ItemsSource = lData;
                // Shows the no-data layout when nothing matches, for example a keyword with zero
                // hits.
                layoutNoData.IsVisible = lData.Count <= 0;
            }
            catch
            {

            }
        }
        #endregion

        #region "Picker Action"
        /// <summary>
        /// Stores the new filter index and reloads from the service. The reload is skipped while
        /// adaBookingBaru is still true, because OnAppearing does the first load and clears the
        /// flag.
        /// </summary>
        private void SelectedValue_Changed(object sender, EventArgs e)
        {
            try
            {
                actionFilter = pickerStatus.SelectedIndex;
                if (!StaticItems.adaBookingBaru)
                {
                    LoadMasterBookingNew();
                }
            }
            catch
            {
            }
        }
        #endregion

        #region "Detail"
        /// <summary>
        /// Builds a Booking that carries only the code and sends its detail page through
        /// MessagingCenter under "LoadPage" for a subscriber to show. Exceptions, such as a sender
        /// that is not a Button, are swallowed.
        /// </summary>
        async void OnButtonDetailClicked(object sender, EventArgs e)
        {
            try
            {
                string kodeBooking = ((Button)sender).ClassId;
                Global.ShowLog("Data : " + kodeBooking);
                Booking item = new Booking { Kode = kodeBooking }; // Parsing Data

                MessagingCenter.Send((ContentPage)new PageBookingDetail(item), "LoadPage");
            }
            catch
            {
                
            }            
        }
        #endregion

        #region "Realisasi"
        async void OnButtonRealisasiClicked(object sender, EventArgs e)
        {
            try
            {
                string kodeBooking = ((Button)sender).ClassId;
				Global.ShowLog("Data : " + kodeBooking);
				// FirstOrDefault returns null when no booking in listBooking has this code.
				Booking itemData = listBooking.Where(arg => arg.Kode == kodeBooking).FirstOrDefault();
            }
            catch
            {

            }
		}
        #endregion



        /// <summary>
        /// Sets each permission flag once its permission is granted and never resets it. A
        /// permission that is missing is checked again on every load, because loads call this
        /// method each time.
        /// </summary>
        public void cekAddBooking()
        {
            if (!isReadBooking)
            {
                try
                {
                    if (StaticItems.hasAkses("READBOOKING"))
                    {
                        isReadBooking = true;
                    }
                }
                catch
                {
                }
            }

            if (!AddBooking)
            {
                try
                {
                    // AddBooking is set only after the toolbar item is added, so repeated loads
                    // cannot add a second Add button.
                    if (StaticItems.hasAkses("ADDBOOKING"))
                    {
                        #region "Toolbar item Add"
                        var toolbarItem = new ToolbarItem
                        {
                            Text = "Add"
                        };
                        toolbarItem.Clicked += ToolbarItemAddBooking_Clicked;
                        ToolbarItems.Add(toolbarItem);
                        #endregion
                        AddBooking = true;
                    }
                }
                catch
                {
                }
            }

            if (!isRealisasiBooking)
            {
                try
                {
                    if (StaticItems.hasAkses("REALISASIBOOKING"))
                    {
                        isRealisasiBooking = true;
                    }
                }
                catch
                {
                }
            }
        }

        private void ToolbarItemAddBooking_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Opens an empty add-booking page through the same "LoadPage" message as the
                // detail view.
                MessagingCenter.Send((ContentPage)new PageAddBooking(null, false), "LoadPage");
            }
            catch
            {

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

			Global.ShowLog("Appearing Booking");
			// The flag is cleared before loading, so returning to this page does not load the data
			// again.
			if (StaticItems.adaBookingBaru)
			{
				StaticItems.adaBookingBaru = false; // agar tidak di load ulang pada onAppearing
                LoadMasterBookingNew();
			}

        }

        #region "Load Data"
        /// <summary>
        /// Loads the filtered booking report and fills the grid. The steps run in order:
        /// permissions, report, and then the one-time MRASENT call. All of them run under a
        /// cancellable loading dialog.
        /// </summary>
        async void LoadMasterBookingNew()
        {
            Console.WriteLine("stafflogin username", MelsaFen.App.staffLogin.UserName);
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                #region "Cek Akses"
                try
                {
                    // Fetches the module permissions only when none are cached, so that
                    // cekAddBooking has data to check.
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        await MasterData.GetModulAkses();
                    }
                }
                catch
                {
                }
                cekAddBooking();
				#endregion

                try
                {
                    Dictionary<string, string> up = new Dictionary<string, string>();
                    // Sends the staff code and the filter index as a string, for example "2" when
                    // EXPIRED is chosen.
                    up.Add("params[0]", MelsaFen.App.staffLogin.KodeStaff);
                    up.Add("params[1]", actionFilter + "");

                    ReportList report = await WebService.PostApiLoad<ReportList>("MASTERBOOKINGNEW", up, true);

                    // Both lists are cleared once the call returns, even when pesan reports a
                    // failure. The pager's source is reassigned only on success.
                    if (listData.Count > 0)
                    {
                        listData.Clear();
                    }
                    if (ListMasterData.Count > 0)
                    {
                        ListMasterData.Clear();
                    }

                    // Success is judged by the service's shared pesan text, compared without
                    // regard to case.
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("JmlBooking : " + report.result.Count.ToString());
                        if (report.result.Count > 0)
                        {
                            int iReoport = 0;
                            foreach (ReportList item in report.result)
                            {
                                // The first result row is the column header for the grid, not
                                // data. For example, a result of 4 rows gives 1 header and 3 grid
                                // rows.
                                if (iReoport == 0)
                                {
                                    setting.addHeader(item);
                                }
                                else
                                {
                                    listData.Add(item);
                                    ListMasterData.Add(item);
                                }
                                iReoport = iReoport + 1;
                            }

                        }

                        footerGrid.ItemsSource = listData;

                        // With a header-only result, listData is empty and the no-data layout is
                        // shown.
                        layoutNoData.IsVisible = listData.Count <= 0;

                    }
                    else
                    {
                        adaErrorLoad = true;
                    }
                }
                catch
                {
                }

                /* Read MRA */
                try
                {
                    // Runs only for users with READBOOKING access, and only on the first load.
                    if (isReadBooking && isFirstLoad)
                    {
                        isFirstLoad = false;
                        Dictionary<string, string> up2 = new Dictionary<string, string>();
                        up2.Add("params[0]", MelsaFen.App.staffLogin.UserName); // UserName Staff
                        up2.Add("params[1]", MelsaFen.App.staffLogin.NamaLengkap); // Nama Staff
                        up2.Add("params[2]", "%"); // Kode Booking

                        Booking respon = await WebService.PostApiLoad<Booking>("MRASENT", up2, false);
                        if (!WebService.pesan.ToLower().Equals("success"))
                        {
                            adaErrorLoad = true;
                        }
                    }
                }
                catch
                {
                }

            } // Loading

            // The prompt appears after the loading dialog has been disposed.
            if (adaErrorLoad)
            {
                bool yesErr = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (yesErr)
                {
                    listBooking.Clear();
                    // The retry is not awaited, so this call returns while the new load runs. Each
                    // further failure asks again.
                    LoadMasterBookingNew();
                }
            }
        }

        /// <summary>
        /// Older load path. It posts the UserName instead of the staff code to MASTERBOOKING and
        /// fills listBooking and ListMasterbooking instead of the grid lists. It follows the same
        /// permission, MRASENT and retry flow as LoadMasterBookingNew.
        /// </summary>
        async void LoadMasterBooking()
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                #region "Cek Akses"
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
                cekAddBooking();
                #endregion

                try
                {
                    Dictionary<string, string> up = new Dictionary<string, string>();
                    up.Add("params[0]", MelsaFen.App.staffLogin.UserName);
                    up.Add("params[1]", actionFilter + "");

                    Booking report = await WebService.PostApiLoad<Booking>("MASTERBOOKING", up, false);

                    if (listBooking.Count > 0)
                    {
                        listBooking.Clear();
                    }
                    if (ListMasterbooking.Count > 0)
                    {
                        ListMasterbooking.Clear();
                    }

                    if (WebService.pesan.ToLower().Equals("success"))
                    {
						Global.ShowLog("Report : " + report.result.Count.ToString());
						if (report.result.Count > 0)
						{
							foreach (Booking ts in report.result)
							{
								listBooking.Add(ts);
								ListMasterbooking.Add(ts);
							}

						}

						// Only the no-data layout is updated here. The pager's ItemsSource is not
						// set by this method.
						layoutNoData.IsVisible = listBooking.Count <= 0;

					}
                    else
                    {
                        adaErrorLoad = true;
                    }
                }
                catch
                {
                }

                /* Read MRA */
                try
                {
                    if (isReadBooking && isFirstLoad)
                    {
                        isFirstLoad = false;
                        Dictionary<string, string> up2 = new Dictionary<string, string>();
                        up2.Add("params[0]", MelsaFen.App.staffLogin.UserName); // UserName Staff
                        up2.Add("params[1]", MelsaFen.App.staffLogin.NamaLengkap); // Nama Staff
                        up2.Add("params[2]", "%"); // Kode Booking

                        Booking respon = await WebService.PostApiLoad<Booking>("MRASENT", up2, false);
                        if (!WebService.pesan.ToLower().Equals("success"))
                        {
                            adaErrorLoad = true;
                        }
                    }
                }
                catch
                {
                }

            } // Loading

            if (adaErrorLoad)
            {
                bool yesErr = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (yesErr)
                {
                    listBooking.Clear();
                    LoadMasterBooking();
                }
            }
        }

        /// <summary>
        /// Posts the staff's user name, full name and a booking code to MRAREAD. The default "%" is
        /// the same value MRASENT receives.
        /// </summary>
        async Task ReadMRABooking(string kodeBooking = "%")
        {
            bool adaErrorLoad = false;

            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    Dictionary<string, string> up = new Dictionary<string, string>();
                    up.Add("params[0]", MelsaFen.App.staffLogin.UserName); // UserName Staff
                    up.Add("params[1]", MelsaFen.App.staffLogin.NamaLengkap); // Nama Staff
                    up.Add("params[2]", kodeBooking); // Kode Booking

                    Booking respon = await WebService.PostApiLoad<Booking>("MRAREAD", up, false);
                    if (!WebService.pesan.ToLower().Equals("success"))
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
                bool yesErr = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (yesErr)
                {
                    // The retry passes no argument, so it uses "%" whatever kodeBooking the first
                    // call received. Unlike the load methods, it is awaited.
                    await ReadMRABooking();
                }
            }
        }
        #endregion
    }
}
