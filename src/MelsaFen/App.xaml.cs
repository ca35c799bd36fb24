/*
 * Starts the app, asks for storage, location and notification permissions, and builds the local
 * SQLite database, then sends the user to the login page or the main page depending on whether a
 * staff row exists locally. Static fields hold the running App instance and the currently
 * registered chat and discount pages, so incoming notifications can be routed to whichever page is
 * set. Start, sleep and resume each record an open or close activity locally and post it to a web
 * service on a background task, then retry pending records; on start it also checks the server app
 * version and uploads a saved error report. The logged-in staff is cached in a static field,
 * loaded lazily from the MasterStaff table, and the role checks compare its Jabatan text.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaVex;
using TalsaVex.Chatting;
using TalsaVex.MainHome;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Unit;
using MelsaFen.EvraRex;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelsaFen
{
    public partial class App : Application
    {

        /// <summary>
        /// Set in the constructor to the running instance; ToHome and ToHomeFromThread cast it to
        /// App, so they can only work after the constructor has run.
        /// </summary>
        public static Application apps;
        public static PageUtama pageutama = null;
        /// <summary>
        /// These page references are only read here, by terimaChat and terimaPengajuanDisc; a null
        /// value means that page gets no notification.
        /// </summary>
        public static PageChatting chatPage = null;
        public static PageListChat chatListPage = null;
        public static PageListChatNotif chatListNotifPage = null;
        public static PageListChatStaff chatListStaffPage = null;
        public static PagePengajuanDiskon discProsesPage = null;
        /// <summary>
        /// True after OnStart or OnResume and false after OnSleep.
        /// </summary>
        public static bool onActivePage = false;

        public static bool UseMockDataStore = true;
        public static string BackendUrl = "https://localhost:5000";
        public const string TransitionMessage = "Transition";
        /// <summary>
        /// Backing field for NavigationService, created on first read.
        /// </summary>
        private static TransitionNavigationService navigationService;

        /// <summary>
        /// Cache of the signed-in staff, filled by hasSignin and the StaffLogin getter; nothing in
        /// this class clears it.
        /// </summary>
        public static MasterStaff staffLogin { set; get; }

        /// <summary>
        /// GenerateDBLite is async void, so the constructor does not wait for the permission
        /// prompts, and MainPage is set to PageRun before they are answered.
        /// </summary>
        public App()
        {
            InitializeComponent();

            GenerateDBLite();

            apps = this;
            MainPage = new TalsaVex.PageRun();
        }

        /// <summary>
        /// Requests are made one after another: storage first, with a command that constructs
        /// SQLiteDB (the object is not kept, so only its constructor's effects matter), then
        /// location and notifications with no follow-up. As async void, any exception here is not
        /// seen by the constructor.
        /// </summary>
        public async void GenerateDBLite()
        {
            await RFPermission.CekRequest(RFPermission.Storage, new Xamarin.Forms.Command((s) =>
            {
                TalsaVex.SQLiteDB database = new TalsaVex.SQLiteDB();
            }));
            await RFPermission.CekRequest(RFPermission.LocationWhenInUse, null);
            await RFPermission.CekRequest(RFPermission.Notif, null);
        }

        /// <summary>
        /// Requests both permissions together only when either is not yet granted, and builds the
        /// database only if storage ends up granted. Any exception is logged; the success message
        /// is logged even when storage was refused.
        /// </summary>
        public async void GenerateDBLite2()
        {
            try
            {
                var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                var locationStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.LocationWhenInUse);

                if (storageStatus != PermissionStatus.Granted || locationStatus != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Storage, Permission.LocationWhenInUse });
                    storageStatus = results[Permission.Storage];
                    locationStatus = results[Permission.LocationWhenInUse];
                }
                if (storageStatus == PermissionStatus.Granted)
                {
                    TalsaVex.SQLiteDB database = new TalsaVex.SQLiteDB();
                }
                Global.ShowLog("Success Permition ");
            }
            catch (Exception Ex)
            {
                Global.ShowLog("Error Permition : " + Ex.Message);
            }
        }

        /// <summary>
        /// DesiredAccuracy is in meters for the Geolocator plugin; the position is only logged and
        /// every failure is swallowed.
        /// </summary>
        async void getCurrentPosition()
        {
            try
            {
                var locator = Plugin.Geolocator.CrossGeolocator.Current;
                locator.DesiredAccuracy = 20;

                var position = await locator.GetPositionAsync();

                if (position != null)
                {
                    Global.ShowLog("Dapatkan Lokasi");
                }
            }
            catch { }
        }
        /// <summary>
        /// hasSignin also fills the staffLogin cache. Assigning a new NavigationPage to MainPage
        /// replaces the whole previous navigation stack; when not signed in, pageutama is cleared
        /// as well.
        /// </summary>
        public void toHome()
        {
            try
            {
                Global.ShowLog("mulai toHome ");
                if (!hasSignin())
                {
                    pageutama = null;
                    MainPage = new NavigationPage(new TalsaVex.MainView.Page_Login_Awal());
                }
                else
                {
                    MainPage = new NavigationPage(new PageUtama());
                }
                Global.ShowLog("Success toHome ");
            }
            catch (Exception Ex)
            {
                Global.ShowLog("Error toHome : " + Ex.Message);
            }
        }

        /// <summary>
        /// Runs toHome on the calling thread, so it must be called from the UI thread;
        /// ToHomeFromThread below queues it onto the main thread instead.
        /// </summary>
        public static void ToHome()
        {
            try
            {
                ((App)apps).toHome();
            }
            catch { }
        }
        public static void ToHomeFromThread()
        {
            try
            {
                // The try only covers queuing; an exception inside toHome runs later and is
                // handled by toHome's own catch.
                Device.BeginInvokeOnMainThread(() => ((App)apps).toHome());
            }
            catch { }
        }

        /// <summary>
        /// The code is stored in StaticItems even when no discount page is registered, and
        /// ReceiveNotif is called on the caller's thread.
        /// </summary>
        public static void terimaPengajuanDisc(string kode = "")
        {
            try
            {
                StaticItems.kodeCustomerDiskon = kode;
                if (discProsesPage != null)
                {
                    discProsesPage.ReceiveNotif(kode);
                }
            }
            catch { }
        }
        /// <summary>
        /// Only the first registered page in order chat page, chat list, staff chat list gets the
        /// notification. The chat page is reloaded on the calling thread, while list reloads are
        /// marshalled to the main thread; if no page is registered the code is dropped.
        /// </summary>
        public static void terimaChat(string kode = "")
        {
            try
            {
                if (chatPage != null)
                {
                    chatPage.reloadLastChat(kode);
                }
                else if (chatListPage != null)
                {
                    StaticItems.kodeMasterChat = kode;
                    Device.BeginInvokeOnMainThread(() => chatListPage.LoadChat());
                }
                else if (chatListStaffPage != null)
                {
                    StaticItems.kodeMasterChatStaff = kode;
                    Device.BeginInvokeOnMainThread(() => chatListStaffPage.LoadChat());
                }
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error bro : " + ex.Message);
            }
        }


        /// <summary>
        /// The only call that passes onStart as true, so the version check and error upload happen
        /// only here.
        /// </summary>
        protected override void OnStart()
        {
            Global.ShowLog("OnStart Apps");
            onActivePage = true;
            simpanActivity(1, true);
            // Handle when your app starts
        }

        /// <summary>
        /// act 0 makes simpanActivity write a close record instead of an open record.
        /// </summary>
        protected override void OnSleep()
        {
            Global.ShowLog("OnSleep Apps");
            onActivePage = false;
            simpanActivity(0, false);
            // Handle when your app sleeps
        }

        /// <summary>
        /// Records an open again but, with onStart left false, skips the version check and error
        /// upload.
        /// </summary>
        protected override void OnResume()
        {
            Global.ShowLog("OnResume Apps");
            onActivePage = true;
            simpanActivity(1);
        }


        /// <summary>
        /// Posts each record returned by GetActivitasUsers(0) with the same eight-field layout as
        /// simpanActivity. A failed post does not stop the loop; that record just stays unmarked.
        /// Returns false only if reading the list throws. simpanActivity calls
        /// SQLiteDB.cekPandingActivity rather than this method.
        /// </summary>
        public async Task<bool> cekPandingActivity()
        {
            bool result = false;
            try
            {
                var actPanding = SQLiteDB.GetActivitasUsers(0);
                Global.ShowLog("JmlPanding=" + actPanding.Count);
                if (actPanding.Count > 0)
                {
                    foreach (ActivitasUser aktifitas in actPanding)
                    {
                        Global.ShowLog("Panding=" + aktifitas.StatusData.ToString() + " Kode=" + aktifitas.Kode);
                        bool isSuccess = false;
                        try
                        {
                            var values = new Dictionary<string, string>
                                {
                                    { "params[0]", aktifitas.KodeStaff },
                                    { "params[1]", aktifitas.Operator },
                                    { "params[2]", aktifitas.Kode },
                                    { "params[3]", aktifitas.TglOpen },
                                    { "params[4]", aktifitas.TglClose },
                                    { "params[5]", aktifitas.TglEntry },
                                    { "params[6]", aktifitas.VersiAPPS },
                                    { "params[7]", aktifitas.StatusData.ToString() ?? "" },
                                };

                            var resp = await WebService.PostApiLoad<ResponseMain>("ACTIVITYCUSTRECORD2", values, false);
                            // A record counts as sent only when WebService.pesan is "success" and
                            // the response status is "true", both compared case-insensitively.
                            if (WebService.pesan.ToLower().Equals("success") && resp.status.ToLower().Equals("true"))
                            {
                                isSuccess = true;
                            }
                        }
                        catch { }

                        try
                        {
                            if (isSuccess)
                            {
                                SQLiteDB.SetSyncroned(aktifitas.Kode);
                            }
                        }
                        catch { }
                    }
                }
                result = true;
            }
            catch { }
            return result;
        }

        /// <summary>
        /// The work runs on Task.Run and is not awaited, so lifecycle callbacks return at once.
        /// Three steps, each in its own try so one failing does not skip the next: record and post
        /// open or close activity, on start check version and upload the error file, then retry
        /// pending activity. act 1 means open; any other value means close.
        /// </summary>
        public void simpanActivity(int act = 1, bool onStart = false)
        {
            try {
                Task.Run(async () => {
                    try
                    {
                        // StaffLogin may query SQLite here on the background thread; with no staff
                        // or no user name the activity step is skipped but the later steps still
                        // run.
                        if (StaticItems.CekNotEmpty(StaffLogin?.KodeStaff))
                        {
                            if (StaticItems.CekNotEmpty(StaffLogin?.UserName))
                            {
                                bool isSuccess = false;
                                ActivitasUser rec = null;
                                try
                                {
                                    if (act == 1)
                                    {
                                        // The record is written locally before posting, so a
                                        // failed post leaves it stored but not passed to
                                        // SetSyncroned.
                                        rec = SQLiteDB.OpenApps();
                                    }
                                    else
                                    {
                                        rec = SQLiteDB.CloseApps();
                                    }
                                    var values = new Dictionary<string, string>
                                {
                                    { "params[0]", rec.KodeStaff },
                                    { "params[1]", rec.Operator },
                                    { "params[2]", rec.Kode },
                                    { "params[3]", rec.TglOpen },
                                    { "params[4]", rec.TglClose },
                                    { "params[5]", rec.TglEntry },
                                    { "params[6]", rec.VersiAPPS },
                                    { "params[7]", rec.StatusData.ToString() ?? "" },
                                };

                                    var resp = await WebService.PostApiLoad<ResponseMain>("ACTIVITYCUSTRECORD2", values, false);
                                    if (WebService.pesan.ToLower().Equals("success") && resp.status.ToLower().Equals("true"))
                                    {
                                        isSuccess = true;
                                    }
                                }
                                catch { }
                                Global.ShowLog("Status: " + isSuccess.ToString());
                                try
                                {
                                    if (isSuccess)
                                    {
                                        SQLiteDB.SetSyncroned(rec.Kode);
                                    }
                                }
                                catch { }
                            }
                        }

                        try
                        {
                            if (onStart)
                            {
                                var up = new Dictionary<string, string>
                                {
                                    { "params[0]", "1" },
                                };
                                // Only the first item of the result is used, because the loop
                                // breaks after one pass.
                                var resp = await WebService.PostApiLoad<TalsaVex.Service.Respons.ModelUmum>("APPSVERSI", up, false);
                                if (WebService.pesan.ToLower().Equals("success") && resp.result.Count > 0)
                                {
                                    TalsaVex.Service.Respons.ModelUmum versiApps = null;
                                    foreach (var itm in resp.result)
                                    {
                                        versiApps = itm;
                                        break;
                                    }
                                    try
                                    {
                                        // Versions are compared part by part. For example, installed
                                        // "2.9" against server "2.10" gives 9 < 10, so the
                                        // prompt is shown. A value that does not parse throws, is
                                        // swallowed, and no prompt appears.
                                        if (new Version(Global.getVersiApps()) < new Version(versiApps.Kode.Trim()))
                                        {
                                            // Marshalled to the main thread because this code runs
                                            // inside Task.Run.
                                            Device.BeginInvokeOnMainThread(async () =>
                                            {
                                                if (versiApps != null)
                                                {
                                                    bool answer = await MainPage.DisplayAlert("Update APPS", "V" + versiApps.Kode + " sudah rilis, Apakah anda ingin update Apps ini?", "Yes", "No");
                                                    if (answer)
                                                    {
                                                        await StaticItems.ExecuteUri(new Uri(versiApps.Keterangan));
                                                    }
                                                    // Runs whatever the answer, so a user on an older
                                                    // version cannot go past the prompt; on Yes,
                                                    // Keterangan is opened as a URI first.
                                                    Global.CloseApp();
                                                }
                                            });
                                        }
                                    }
                                    catch { }
                                }


                                try
                                {
                                    // The report text is sent with single quotes doubled, and the
                                    // file is deleted only after a successful upload, so it is
                                    // sent again on the next start otherwise. A null StaffLogin
                                    // throws here, is swallowed, and the file is kept.
                                    if(StaticItems.FileExist("torlevex-error.txt"))
                                    {
                                        var sourceTxt = StaticItems.ReadFromFile("torlevex-error.txt");
                                        var up2 = new Dictionary<string, string>
                                {
                                    { "params[0]", StaffLogin.KodeStaff },
                                    { "params[1]", Global.getVersiApps() },
                                    { "params[2]", sourceTxt.Replace("'","''") },
                                };

                                        var respWeb = await WebService.PostApiLoad<ResponseMain>("ADDREPORTAPPS", up2, false);
                                        if (WebService.pesan.ToLower().Equals("success") && respWeb.status.ToLower().Equals("true"))
                                        {
                                            StaticItems.DeleteFile("torlevex-error.txt");
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                        catch { }
                        try
                        {
                            // Runs on every start, sleep and resume, whether or not a staff is
                            // signed in.
                            await SQLiteDB.cekPandingActivity();
                        }
                        catch { }
                    }
                    catch { }
                });
            } catch { }
        }

        /// <summary>
        /// Any row in MasterStaff counts as signed in, and the first row overwrites the cache even
        /// if it was already set. A failing query, such as a missing table, returns false.
        /// </summary>
        public static bool hasSignin()
        {
            try
            {
                var loginData = SQLiteDB.DBLite.Query<MasterStaff>("SELECT * FROM MasterStaff");
                Global.ShowLog("Jumlah User : " + loginData.Count);
                if (loginData.Count > 0)
                {
                    staffLogin = loginData[0];
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Queries only while the cache is null, so later changes to the table are not seen unless
        /// hasSignin runs again. Returns null when the table is empty or the query fails.
        /// </summary>
        public static MasterStaff StaffLogin
        {
            get
            {
                if (staffLogin == null)
                {
                    try
                    {
                        var loginData = SQLiteDB.DBLite.Query<MasterStaff>("SELECT * FROM MasterStaff");
                        Global.ShowLog("Jumlah Staff : " + loginData.Count);
                        if (loginData.Count > 0)
                        {
                            staffLogin = loginData[0];
                        }
                    }
                    catch (Exception ex)
                    {
                        Global.ShowLog("Error Staff: " + ex.Message);
                    }
                }
                return staffLogin;
            }
        }

        /// <summary>
        /// True for administrator or sales, not for supervisor.
        /// </summary>
        public static bool isAdminOrSales
        {
            get
            {
                bool flag = false;
                try
                {
                    if (isAdmin || isSales)
                    {
                        flag = true;
                    }
                }
                catch { }
                return flag;
            }
        }

        public static bool isAdmin
        {
            get
            {
                bool flag = false;
                try
                {
                    // A null staff or null Jabatan throws here and is caught, giving false; the
                    // match is exact after lowercasing, so "Administrator" matches but "admin"
                    // does not.
                    if (StaffLogin.Jabatan.ToLower().Equals("administrator"))
                    {
                        flag = true;
                    }
                }
                catch { }
                return flag;
            }
        }

        public static bool isSpv
        {
            get
            {
                bool flag = false;
                try
                {
                    if (StaffLogin.Jabatan.ToLower().Equals("supervisor"))
                    {
                        flag = true;
                    }
                }
                catch { }
                return flag;
            }
        }

        public static bool isSales
        {
            get
            {
                bool flag = false;
                try
                {
                    if (StaffLogin.Jabatan.ToLower().Equals("sales"))
                    {
                        flag = true;
                    }
                }
                catch { }
                return flag;
            }
        }

        /// <summary>
        /// Setting null makes the next read create a fresh TransitionNavigationService.
        /// </summary>
        public static TransitionNavigationService NavigationService
        {
            get {
                if (navigationService == null)
                {
                    navigationService = new TransitionNavigationService();
                }
                return navigationService;
            }
            set
            {
                navigationService = value;
            }
        }

    }
}
