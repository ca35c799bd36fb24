using Acr.UserDialogs;
using TalsaVex.MainHome;
using TalsaVex.MainView;
using TalsaVex.ReportData;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using MelsaFen;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PagePenagihanCustomer = TalsaVex.MainView.PageJanjiTagih;

namespace TalsaVex.MainHome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageUtama : FlyoutPage
    {
        /// <summary>
        /// Menu id of the page currently in Detail. Back navigation compares it with defaultPageID;
        /// 1000 marks a page opened through the CustomIsi "LoadPage" message.
        /// </summary>
        public int loadMenuAktif = 1;
        public int defaultPageID = 1;
        /// <summary>
        /// Guards the first-load work in OnAppearing, which runs on every appearance and not only
        /// the first.
        /// </summary>
        private bool isLoadFirstLoad = true;
        /// <summary>
        /// Set while the page is visible. TryLoadPage's timer waits on it so a queued page is
        /// pushed only after this page appears again.
        /// </summary>
        private bool isAppearedPage = true;
        /// <summary>
        /// Stays true until a page id below 20 is shown. While it is true, the action ids 1001–1003
        /// also load the first menu so Detail does not stay on the placeholder.
        /// </summary>
        private bool masihDefaultPage = true;
        /// <summary>
        /// Customers already fetched for discount requests, so a repeated request for the same code
        /// skips the PELANGGAN call.
        /// </summary>
        List<Customer> ListCustomer;
        public PageUtama()
        {
            defaultPageID = 1;
            loadMenuAktif = 1;

            InitializeComponent();
            isLoadFirstLoad = true;
            masihDefaultPage = true;
            isAppearedPage = true;
            Global.ShowLog("Masuk : Page Utama");
            NavigationPage.SetHasNavigationBar(this, false);

            // Stores this instance in a static on App so other code can reach the active main
            // page.
            App.pageutama = this;
            MasterPage.ListView.ItemSelected += ListView_ItemSelected;

            ListCustomer = new List<Customer>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Global.ShowLog($"OnAppearing PUtama");
            isAppearedPage = true;
            try
            {
                // Errors from the topic subscription are swallowed so the page still appears, for
                // example when StaffLogin is not set yet.
                Global.SubscribeFCM(App.StaffLogin.Agama, true);
            }
            catch { }
            // Every subscription made here is removed in OnDisappearing. This keeps them paired,
            // so a page that appears again does not receive each message twice.
            MessagingCenter.Subscribe<Service.Respons.Customer>(this, "LoadCustDetail", (cust) =>
            {
                try
                {
                    Navigation.PushAsync(new DetailView.PageMainDetailCust(cust));
                }
                catch { }

            });



            // Closes the flyout before pushing, so the pushed page is not left behind an open
            // menu.
            MessagingCenter.Subscribe<ContentPage>(this, "LoadPage", (page) =>
            {

                try
                {
                    try
                    {
                        if (IsPresented)
                            IsPresented = false;
                    }
                    catch { }

                    Navigation.PushAsync(page);

                }
                catch { }

            });

            MessagingCenter.Subscribe<TabbedPage>(this, "LoadTabPage", (page) =>
            {

                try
                {
                    try
                    {
                        if (IsPresented)
                            IsPresented = false;
                    }
                    catch { }

                    Navigation.PushAsync(page);

                }
                catch { }

            });



            // Either a page id left by a notification or the first allowed menu item is shown. The
            // notification id is read once and then reset to 0.
            MessagingCenter.Subscribe<string>(this, "ReloadFirstPage", (reload) =>
            {
                try
                {
                    int idx = getFirstMenu();
                    Global.ShowLog("Menu Utama : " + idx);
                    if (idx != defaultPageID)
                        defaultPageID = idx;

                    if (StaticItems.idLoadPageNotif > 0)
                    {
                        int hdl = StaticItems.idLoadPageNotif;
                        StaticItems.idLoadPageNotif = 0;
                        ShowPage(hdl);
                    }
                    else
                        ShowPage(defaultPageID);
                }
                catch { }
            });

            // This uses the same message name as the ContentPage subscription, but the sender type
            // CustomIsi keeps the two apart. An unmatched value is ignored, except that
            // loadMenuAktif is still set to 1000.
            MessagingCenter.Subscribe<CustomIsi, string>(this, "LoadPage", (sender, values) =>
            {
                loadMenuAktif = 1000;
                switch (values)
                {
                    case "suspect":
                    case "prospect":
                        {
                            Detail = new NavigationPage(new PageFollowUPCustomerNew(values.ToUpper()));
                            break;
                        }
                    case "hotprospect high":
                        {
                            Detail = new NavigationPage(new PageFollowUPCustomerNew(values.ToUpper()));
                            break;
                        }
                    case "hotprospect medium":
                        {
                            Detail = new NavigationPage(new PageFollowUPCustomerNew(values.ToUpper()));
                            break;
                        }
                    case "hotprospect low":
                        {
                            Detail = new NavigationPage(new PageFollowUPCustomerNew(values.ToUpper()));
                            break;
                        }
                    case "penagihan":
                        {
                            Detail = new NavigationPage(new PagePenagihanCustomer());
                            break;
                        }

                }
            });

            // ReloadFirstPage is sent here only if the menu has already loaded. Otherwise some
            // other sender is expected to send it after loading.
            if (isLoadFirstLoad)
            {
                isLoadFirstLoad = false;
                StaticItems.CekListDeviceID();
                if (StaticItems.selesaiLoadMenu)
                    MessagingCenter.Send<string>("LoadData", "ReloadFirstPage");
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Global.ShowLog($"OnDisappearing PUtama");
            isAppearedPage = false;
            MessagingCenter.Unsubscribe<Service.Respons.Customer>(this, "LoadCustDetail");
            MessagingCenter.Unsubscribe<ContentPage>(this, "LoadPage");
            MessagingCenter.Unsubscribe<TabbedPage>(this, "LoadTabPage");
            MessagingCenter.Unsubscribe<string>(this, "ReloadFirstPage");
            MessagingCenter.Unsubscribe<CustomIsi, string>(this, "LoadPage");
        }
        /// <summary>
        /// Always returns true, so the system back action never closes the app directly. On the
        /// default page it asks for confirmation; on any other page it goes back to the default
        /// page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            bool handled = this.Detail.SendBackButtonPressed();

            if (!handled)
            {
                if (this.loadMenuAktif == this.defaultPageID)
                {
                    this.DisplayExitDialog();
                }
                else
                {
                    this.ShowPage(this.defaultPageID);
                }
            }
            return true;
        }


        async void DisplayExitDialog()
        {
            var answer = await DisplayAlert("Confirm Exit", "Are you sure you want to exit this application?",
                "Yes", "No");
            {
                if (answer)
                {
                    Global.CloseApp();
                }
            }

        }

        /// <summary>
        /// Returns the Kode of the first menu entry as a page id. It falls back to 1 when the menu
        /// is empty or Kode is not numeric.
        /// </summary>
        public int getFirstMenu()
        {
            int idx = 1;
            try
            {
                if (StaticItems.Items_Menu.Count > 0)
                {
                    ModulAkses mdl = StaticItems.Items_Menu[0];
                    idx = Convert.ToInt32(mdl.Kode);
                }
                else
                {
                    Global.ShowLog($"DataX : Kosong kabeh");
                }
            }
            catch { }

            return idx;
        }


        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as PageUtamaMasterMenuItem;
            if (item == null)
                return;

            ShowPage(item.Id);

            IsPresented = false;
            // The selection is cleared so the same item can be tapped again and still raise
            // ItemSelected.
            MasterPage.ListView.SelectedItem = null;
        }

        /// <summary>
        /// Page ids: 0 logout, 1–11 menu sections, 1001 discount request, 1002 location report,
        /// 1003 leave approvals. Detail-replacing ids swap the root page, while 2 and 10 push onto
        /// the current stack.
        /// </summary>
        public async void ShowPage(int loadPage = 0)
        {
            try
            {
                // Any real menu page (below 20) ends the default state. The action ids above 1000
                // leave it as it is.
                if (loadPage < 20)
                    masihDefaultPage = false;

                if (PageAbsenWithMaps.isAktifPage)
                    PageAbsenWithMaps.isAktifPage = false;

                loadMenuAktif = loadPage;
                if (loadPage == 5)
                {
                    // This id returns early. Every other branch falls through to the end of the
                    // method.
                    Detail = new NavigationPage(new PageMasterReport());
                    return;
                }
                if (loadPage == 1)
                {
                    Detail = new NavigationPage(new PageMenu());
                }
                else if (loadPage == 2)
                {
                    await Navigation.PushAsync(new Page_AddCust());
                }
                else if (loadPage == 10)
                {
                    await Navigation.PushAsync(new Page_AddCust_Staff());
                }
                else if (loadPage == 3)
                {
                    Detail = new NavigationPage(new PageFollowUPCustomerNew("ALL"));
                }
                else if (loadPage == 4)
                {
                    Detail = new NavigationPage(new PagePenagihanCustomer());
                }
                else if (loadPage == 0)
                {
                    var answer = await DisplayAlert("Confirm", "Apakah anda ingin LogOut",
                "Yes", "No");
                    if (answer)
                    {
                        await Logout();
                    }
                }
                else if (loadPage == 6)
                {
                    Detail = new NavigationPage(new PageBooking.PageMasterBooking());
                }
                else if (loadPage == 7)
                {
                    Detail = new NavigationPage(new PageMasterReminder());
                }
                else if (loadPage == 8)
                {
                    Detail = new NavigationPage(new Chatting.PageTabbedChatting());
                }
                else if (loadPage == 9)
                {
                    Detail = new NavigationPage(new PageUtamaDetail());
                }
                else if (loadPage == 11)
                {
                    Detail = new NavigationPage(new FormSparepartSOLVENO());
                }
                #region Menu Diskon Pengajuan
                else if (loadPage == 1001)
                {
                    if (StaticItems.CekNotEmpty(StaticItems.kodeCustomerDiskon))
                    {
                        string idx = StaticItems.kodeCustomerDiskon;
                        // The code is cleared before use so the same notification-driven request
                        // is not handled twice.
                        StaticItems.kodeCustomerDiskon = "";
                        var Cust = ListCustomer.Where((arg) => arg.Kode == idx).FirstOrDefault();

                        // Cache miss: module access and the customer are fetched from the server.
                        // If nothing comes back, Cust stays null and the checks below throw into
                        // the empty catch, so nothing is shown.
                        if (string.IsNullOrEmpty(Cust?.Kode))
                        {
                            using (UserDialogs.Instance.Loading($"Loading...", null, "Cancel", true))
                            {
                                try
                                {
                                    await MasterData.GetModulAkses();
                                }
                                catch { }
                                try
                                {
                                    Dictionary<string, string> values1 = new Dictionary<string, string>()
                                    {
                                        ["params[0]"] = idx
                                    };
                                    var respData = await WebService.PostApiLoad<Customer>("PELANGGAN", values1);
                                    Customer data = respData;

                                    if (WebService.pesan.ToLower().Equals("success"))
                                    {
                                        Global.ShowLog($"GETCUST : {data.result.Count.ToString()}");
                                        if (data.result.Count > 0)
                                        {
                                            foreach (Customer cst in data.result)
                                            {
                                                Cust = cst;
                                                ListCustomer.Add(cst);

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
                            // Another staff member's customer without a submitted request is
                            // blocked. The owner must set the SPK plant first if submission is not
                            // yet allowed. The last argument tells the page whether this is a new
                            // request.
                            if (!Cust.KodeStaff.Equals(App.StaffLogin.KodeStaff) && Cust.SudahPengajuanDiskon.Equals("0"))
                            {
                                await DisplayAlert("Info", "Pemilik Pelanggan belum mengajuakan Diskon. Silahkan Hubungi yang bersangkutan.", "OK");
                            }
                            else if (Cust.KodeStaff.Equals(App.StaffLogin.KodeStaff) && Cust.SudahPengajuanDiskon.Equals("0") && Cust.BolehPengajuanDiskon.Equals("0"))
                            {
                                await DisplayAlert("Info", "Silahkan set PLANT SPK dahulu sebelum anda melakukan pengajuan diskon.", "OK");
                            }
                            else
                            {
                                TryLoadPage(new Unit.PagePengajuanDiskon(Cust, Cust.SudahPengajuanDiskon.Equals("0")));
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    if (masihDefaultPage)
                    {
                        var idx = getFirstMenu();
                        ShowPage(idx);
                    }
                }
                else if (loadPage == 1002)
                {
                    // Runs in the background and returns at once, so the first-menu fallback below
                    // is not delayed by GPS.
                    GetLocation();
                    if (masihDefaultPage)
                    {
                        var idx = getFirstMenu();
                        ShowPage(idx);
                    }
                }
                #endregion
                #region Absensi
                else if (loadPage == 1003)
                {
                    TryLoadPage(new PageAbsenMasterIzin() { LoadDefFilter = "NEEDAPPROVE" });
                    if (masihDefaultPage)
                    {
                        var idx = getFirstMenu();
                        ShowPage(idx);
                    }
                }
                #endregion
            }
            catch (Exception er)
            {
                Global.ShowLog($"Error Load Page : {er.Message}");
                // Retries the same id after any exception with no limit. An id that always fails
                // would keep recursing.
                ShowPage(loadPage);
            }
        }

        #region Function - 
        /// <summary>
        /// Defers the push by 2 s and repeats every 2 s while this page is not visible. It then
        /// goes through the "LoadPage" message so that OnAppearing's subscription handles it.
        /// </summary>
        public void TryLoadPage(ContentPage page)
        {
            Xamarin.Forms.Device.StartTimer(new TimeSpan(0, 0, 2), () =>
            {
                if (!isAppearedPage)
                    return true;



                MessagingCenter.Send<ContentPage>(page, "LoadPage");


                return false; // "returning false" to kill the timer. 
            });
        }


        public void GetLocation()
        {
            Task.Run(async () =>
            {
                try
                {
                    DLocation loc = new DLocation();
                    int counter = 0;
                    double latitude = 0, longitude = 0;
                    string status = "";
                    try
                    {
                        bool isGPS = await Global.cekPermition(4);
                        if (isGPS)
                        {
                            bool isStatusGPS = Global.cekLokasiAktif();
                            if (isStatusGPS)
                            {
                                // Up to 3 fixes are tried. A (0,0) result counts as a failure, so
                                // a real location of exactly 0,0 would be reported as not found.
                                do
                                {
                                    Global.ShowLog($"getting Location....");
                                    loc = await Global.GetLocation(20, 20);
                                    counter += 1;
                                } while (loc.Latitude == 0 && loc.Longitude == 0 && counter < 3);

                                if (loc.Latitude != 0 && loc.Longitude != 0)
                                {
                                    latitude = loc.Latitude;
                                    longitude = loc.Longitude;
                                    Global.ShowLog("Location : " + latitude + "," + longitude);
                                }
                                else
                                {
                                    status = "Gagal Ambil Lokasi : " + loc.Message;
                                    Global.ShowLog($"Gagal ambil Lokasi: {loc.Message}");
                                }
                            }
                            else
                            {
                                status = $"GPS belum aktif";
                            }
                        }
                        else
                        {
                            status = $"Akses Lokasi belum aktif";
                        }
                    }
                    catch (Exception gx)
                    {
                        status = "Error : " + gx.Message;
                    }
                    // If no one is logged in, the staff code is taken from the first
                    // MasterLastLogin row so the location still has an owner.
                    string kdStaf = App.StaffLogin?.KodeStaff;
                    try
                    {
                        if (StaticItems.CekNotEmpty(kdStaf) == false)
                        {
                            var cekStaff = SQLiteDB.DBLite.Query<MasterLastLogin>("SELECT * FROM MasterLastLogin ");
                            if (cekStaff.Count > 0)
                            {
                                foreach (MasterLastLogin ms in cekStaff)
                                {
                                    kdStaf = ms.KodeStaff;
                                    break;
                                }
                            }
                        }
                    }
                    catch { }
                    // The location is always posted, even on failure, with coordinates 0 and the
                    // reason in params[3].
                    Dictionary<string, string> values1 = new Dictionary<string, string>()
                    {
                        ["params[0]"] = kdStaf,
                        ["params[1]"] = latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? "",
                        ["params[2]"] = longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? "",
                        ["params[3]"] = status
                    };
                    var respData = await WebService.PostApiLoad<ResponseMain>("SAVELOCATION", values1);
                    ResponseMain resp = respData;
                    if (WebService.pesan.ToLower().Equals("success") && resp.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog($"Sukses Simpan Lokasi : {WebService.pesan}");
                    }
                    else
                        Global.ShowLog($"Gagal Simpan Lokasi : {WebService.pesan}");
                }
                catch { }
            });


        }

        /// <summary>
        /// Order matters here. The activity is sent first, and only a success marks it synced.
        /// Staff data is then copied into MasterLastLogin before MasterStaff is cleared, so
        /// GetLocation can still find a staff code after logout.
        /// </summary>
        public async Task Logout()
        {
            using (UserDialogs.Instance.Loading($"Loading...", null, "Cancel", true))
            {
                bool isSuccess = false;
                string opCode = "";
                try
                {



                    ActivitasUser actAsyn = SQLiteDB.LoginApps(false);
                    opCode = actAsyn.Kode;
                    Dictionary<string, string> values = new Dictionary<string, string>()
                    {
                        ["params[0]"] = actAsyn.KodeStaff,
                        ["params[1]"] = actAsyn.Operator,
                        ["params[2]"] = actAsyn.Kode,
                        ["params[3]"] = actAsyn.TglOpen,
                        ["params[4]"] = actAsyn.TglClose,
                        ["params[5]"] = actAsyn.TglEntry,
                        ["params[6]"] = actAsyn.VersiAPPS,
                        ["params[7]"] = actAsyn.StatusData.ToString() ?? ""
                    };


                    var resp = await WebService.PostApiLoad<ResponseMain>("ACTIVITYCUSTRECORD2", values);
                    ResponseMain dt = resp;
                    if (WebService.pesan.ToLower().Equals("success") && dt.status.ToLower().Equals("true"))
                    {
                        isSuccess = true;
                    }
                }
                catch { }
                try
                {
                    if (isSuccess)
                        SQLiteDB.SetSyncroned(opCode);
                }
                catch { }

                try
                {
                    try
                    {
                        // The copy depends on MasterLastLogin and MasterStaff sharing a column
                        // layout.
                        SQLiteDB.Execute("DELETE FROM MasterLastLogin");
                        SQLiteDB.Execute("INSERT INTO MasterLastLogin SELECT * FROM MasterStaff ");
                    }
                    catch { }
                    try
                    {
                        // Resets the FCM activity row, presumably so it is sent again on the next
                        // login.
                        SQLiteDB.Execute("UPDATE ActivitasUser SET StatusData = 0 WHERE Kode = 'DATAFCMUSER' ");
                    }
                    catch { }

                    SQLiteDB.Execute("DELETE FROM MasterStaff");
                    SQLiteDB.Execute("DELETE FROM MasterMenu");

                    try
                    {
                        if (StaticItems.Items_Menu.Count > 0)
                            StaticItems.Items_Menu.Clear();
                    }
                    catch { }

                    StaticItems.selesaiLoadMenu = false;
                    MelsaFen.App.staffLogin = null;

                }
                catch { }

                try
                {
                    // App.StaffLogin may already be null after the reset above, so a null topic is
                    // passed here.
                    Global.SubscribeFCM(App.StaffLogin?.Agama, false);
                }
                catch { }

                try
                {
                    await SQLiteDB.cekPandingActivity();
                }
                catch { }

                // This flag is set before App.ToHome, presumably so the home flow can tell it was
                // reached by logging out.
                StaticItems.isFromLogout = true;
                try
                {
                    App.ToHome();
                }
                catch { }

            }
        }

        /// <summary>
        /// Calls itself again when the user agrees to retry; an exception is only logged.
        /// </summary>
        public async void ClearPandingActivity()
        {
            using (UserDialogs.Instance.Loading($"Checking Panding Activity", null, "Cancel", true))
            {
                try
                {
                    var spSyn = await SQLiteDB.cekPandingActivity();
                    if (!spSyn)
                    {
                        var answer = await DisplayAlert("Confirm", "Ada Error Syncron Activity, Apakah anda ingin Syncron Ulang?",
                "Ya", "Tidak");
                        if (answer)
                        {
                            ClearPandingActivity();
                        }
                    }
                }
                catch (Exception ex) { Global.ShowLog(ex.ToString()); }
            }
        }
        #endregion 
    }
}
