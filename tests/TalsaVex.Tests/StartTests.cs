using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Gms.Extensions;
using Android.Host;
using Firebase.Messaging;
using MelsaFen;
using TalsaVex.MainHome;
using TalsaVex.MainView;
using TalsaVex.PageUmum;
using TalsaVex.Server;
using Xamarin.Forms;
using Xunit;
using static TalsaVex.Tests.Touch;

namespace TalsaVex.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsLoginThenHomeFromStoredStaff()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.Shown<Page_Login_Awal>();
            phone.SignIn("sales");
            var home = Restart(phone);
            phone.Shown<PageMenu>();
            Assert.Equal("Budi Sales", phone.Find<Label>(home.Flyout, "namaUser").Text);
            Assert.Equal(new[] { "Dashboard", "Add Cust", "FollowUP", "Penagihan", "Booking", "Reminder", "Chatting", "Logout" }, Menu(phone, home).Select(m => m.Title));
        }

        [Fact]
        public void StartWithTheServerAwayAsksTwiceThenShowsHomeWithLogoutOnly()
        {
            if (Fork.Child()) return;
            var phone = new Phone(start: false);
            PushTests.StoreStaff(phone, "sales");
            phone.Server.StopAsync().GetAwaiter().GetResult();
            phone.Answer("Tidak");
            phone.Launch();
            var home = phone.Shown<PageUtama>();
            Until(() => Menu(phone, home).Count == 1, "the menu's end");
            Assert.Equal("Logout", Menu(phone, home).Single().Title);
            lock (Log.Lines) Assert.Equal(new[] { 2, 2 }, new[] { "PAGEMENU", "MODULAKSES" }.Select(k => Log.Lines.Count(l => l.Contains("Kode:" + k))));
        }

        [Fact]
        public void SignInStoresStaffAndShowsHome()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            Assert.Equal("STF003", phone.Get(() => App.StaffLogin.KodeStaff));
            Assert.Equal(1, phone.Get(() => SQLiteDB.DBLite.ExecuteScalar<int>("SELECT COUNT(*) FROM MasterStaff WHERE UserName = 'sales'")));
            Assert.Equal(1L, phone.Scalar("SELECT COUNT(*) FROM ActivitasUser WHERE KodeStaff = 'STF003' AND StatusData = 3"));
            Assert.Equal(1L, phone.Scalar("SELECT LogedIn FROM MasterStaff WHERE UserName = 'sales'"));
        }

        [Fact]
        public void SignInRefusesWrongPasswordInactiveOtherDeviceAndEmptyField()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.Login("sales", "salah");
            phone.Login("nonaktif", "nonaktif123");
            phone.Login("terkunci", "terkunci123");
            phone.Login("sales", "");
            Assert.True(phone.Said("Username and password not valid"));
            Assert.True(phone.Said("Not Active User, please call admin"));
            Assert.True(phone.Said("User Telah Login pada Device Android_Samsung SM-A515F"));
            Assert.True(phone.Said("Username or password empty"));
            phone.Shown<Page_Login_Awal>();
            Assert.False(phone.Get(App.hasSignin));
            Assert.Equal(0L, phone.Scalar("SELECT COUNT(*) FROM ActivitasUser"));
        }

        [Fact]
        public void UnlockLetsLockedUserSignInOnThisDevice()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var login = phone.Shown<Page_Login_Awal>();
            phone.Answer("Ya");
            phone.Do(() => login.FindByName<Button>("buttonUnLock").SendClicked());
            Assert.True(phone.Said("Unlock 1 user pada device ini berhasil"));
            phone.SignIn("terkunci");
            Assert.Equal("standin-device", phone.Scalar("SELECT DeviceID FROM MasterStaff WHERE UserName = 'terkunci'"));
        }

        [Fact]
        public void MenuItemsOpenTheirPages()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("admin");
            var menu = Menu(phone, home);
            Assert.Equal(new[] { 1, 9, 5, 2, 10, 3, 4, 6, 7, 8, 11, 0 }, menu.Select(m => m.Id));
            Assert.Equal(11, phone.Get(() => SQLiteDB.DBLite.ExecuteScalar<int>("SELECT COUNT(*) FROM MasterMenu")));
            var pages = new (int Id, Type Page)[]
            {
                (1, typeof(PageMenu)), (2, typeof(Page_AddCust)), (3, typeof(PageFollowUPCustomerNew)), (4, typeof(PageJanjiTagih)),
                (5, typeof(ReportData.PageMasterReport)), (6, typeof(PageBooking.PageMasterBooking)), (7, typeof(ReportData.PageMasterReminder)),
                (8, typeof(Chatting.PageTabbedChatting)), (9, typeof(PageUtamaDetail)), (10, typeof(Page_AddCust_Staff)), (11, typeof(FormSparepartSOLVENO)),
            };
            foreach (var (id, type) in pages)
            {
                phone.Do(() => home.Flyout.FindByName<ListView>("MenuItemsListView").SelectedItem = menu.First(m => m.Id == id));
                Until(() => phone.Visible.Any(type.IsInstanceOfType), type.Name + " on screen for menu " + id);
                if (id == 2 || id == 10) phone.Do(() => home.Navigation.PopAsync());
            }
        }

        [Fact]
        public void LogoutRecordsAndShowsLogin()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("sales");
            phone.Answer("Yes");
            phone.Do(() => home.ShowPage(0));
            phone.Shown<Page_Login_Awal>();
            Assert.Equal(1L, phone.Scalar("SELECT COUNT(*) FROM ActivitasUser WHERE KodeStaff = 'STF003' AND StatusData = 4"));
            Assert.Equal(new[] { 0, 0, 1 }, phone.Get(() => new[] { "MasterStaff", "MasterMenu", "MasterLastLogin" }
                .Select(t => SQLiteDB.DBLite.ExecuteScalar<int>("SELECT COUNT(*) FROM " + t)).ToArray()));
        }

        [Fact]
        public void ActivityRecordsOpenAndCloseAndResendsFailedRow()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            Background(phone);
            Assert.Equal(1L, phone.Scalar("SELECT COUNT(*) FROM ActivitasUser WHERE StatusData = 2 AND TglClose <> ''"));
            Foreground(phone);
            phone.Server.StopAsync().GetAwaiter().GetResult();
            // A token renewed while the server is away waits in the device row for a later send.
            FirebaseMessaging.Instance.DeleteToken().GetAwaiter().GetResult();
            string token = FirebaseMessaging.Instance.GetToken().GetAwaiter().GetResult().ToString();
            Background(phone);
            Until(() => phone.Get(() => SQLiteDB.GetActivitasUsers(0).Count) > 0, "a close row left unsent");
            ServerHost.Start(phone.ServerUrl, phone.ServerDb);
            Foreground(phone);
            Until(() => phone.Get(() => SQLiteDB.GetActivitasUsers(0).Count) == 0, "every row sent");
            Assert.Equal(2L, phone.Scalar("SELECT COUNT(*) FROM ActivitasUser WHERE StatusData = 2 AND TglClose <> ''"));
            Assert.Equal(1L, phone.Scalar("SELECT COUNT(*) FROM ActivitasUser WHERE StatusData = 1 AND TglClose = ''"));
            Assert.Equal(token, phone.Scalar("SELECT TokenFireBase FROM MasterStaff WHERE UserName = 'sales'"));
        }

        [Fact]
        public void NewerVersionPromptsOpensLinkAndCloses()
        {
            if (Fork.Child()) return;
            var phone = new Phone(start: false);
            phone.Rows("UPDATE AppsVersi SET Kode = '2.0' WHERE Id = 1");
            phone.Answer("Yes");
            phone.Launch();
            Until(() => phone.Said("V2.0 sudah rilis"), "the update prompt");
            Until(() => Launcher.Activities.Count == 0, "the app closed");
            lock (Android.Host.Settings.OpenedUris) Assert.Contains("https://apps.retailer.example/download/talsavex.apk", Android.Host.Settings.OpenedUris);
        }

        [Fact]
        public void ErrorLogIsUploadedAtStartAndKeptWhenRefused()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var log = Path.Combine(phone.Home, "sdcard", "torlevex-error.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            File.WriteAllText(log, "NullReferenceException at 'PageMenu'");
            phone.Rows("ALTER TABLE ReportApps RENAME TO ReportAppsLama");
            Restart(phone);
            Until(() => { lock (Log.Lines) return Log.Lines.Any(l => l.Contains("ADDREPORTAPPS: Success")); }, "the refused upload");
            Assert.True(File.Exists(log));
            phone.Rows("ALTER TABLE ReportAppsLama RENAME TO ReportApps");
            Restart(phone);
            Until(() => !File.Exists(log), "the log deleted");
            Assert.Equal("NullReferenceException at 'PageMenu'", phone.Scalar("SELECT Isi FROM ReportApps WHERE KodeStaff = 'STF003'"));
        }

        [Fact]
        public void ProfileShowsStaffAndChangesPassword()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("sales");
            Tap(phone, home.Flyout.FindByName<Label>("namaUser"));
            var profile = phone.Shown<PageProfileStaff>();
            Assert.Equal("Budi Sales", phone.Find<Entry>(profile, "edt_Nama").Text);
            Assert.Equal("STF002", phone.Find<Entry>(profile, "edt_spv").Text);
            phone.Do(() => ((IMenuItemController)profile.ToolbarItems[0]).Activate());
            void Change(string old, string baru, string conf) => phone.Do(() =>
            {
                profile.FindByName<Entry>("edt_oldPass").Text = old;
                profile.FindByName<Entry>("edt_newPass").Text = baru;
                profile.FindByName<Entry>("edt_confPass").Text = conf;
                profile.FindByName<Button>("btn_save").SendClicked();
            });
            Change("salah", "baru123", "baru123");
            Assert.True(phone.Said("Invalid Password"));
            Change("sales123", "baru123", "lain123");
            Assert.True(phone.Said("New Password and Confirm Password not same"));
            Assert.Equal("sales123", phone.Password("sales"));
            phone.Answer("Yes");
            Change("sales123", "baru123", "baru123");
            Assert.True(phone.Said("Sukses Update Password"));
            Assert.Equal("baru123", phone.Password("sales"));
            phone.Answer("Yes");
            phone.Do(() => home.ShowPage(0));
            phone.Login("sales", "sales123");
            Assert.True(phone.Said("Username and password not valid"));
            phone.Login("sales", "baru123");
            phone.Shown<PageUtama>();
        }

        [Fact]
        public void DeviceTokenIsStoredOnTheServer()
        {
            if (Fork.Child()) return;
            Environment.SetEnvironmentVariable("TALSAVEX_DEVICE_ID", "hp-budi");
            var phone = new Phone();
            phone.SignIn("sales");
            var row = phone.Rows("SELECT * FROM FcmToken WHERE Email = 'sales'").Single();
            Assert.Equal("hp-budi", row["DeviceID"]);
            Assert.Equal(Push.Token, row["RegID"]);
            Assert.Equal(Push.Token, phone.Scalar("SELECT TokenFireBase FROM MasterStaff WHERE UserName = 'sales'"));
            Assert.Equal(0, phone.Get(() => SQLiteDB.DBLite.ExecuteScalar<int>("SELECT StatusData FROM ActivitasUser WHERE Kode = 'DATAFCMUSER'")));
        }

        static List<PageUtamaMasterMenuItem> Menu(Phone phone, PageUtama home) =>
            phone.Get(() => home.Flyout.FindByName<ListView>("MenuItemsListView").ItemsSource.Cast<PageUtamaMasterMenuItem>().ToList());

        /// <summary>Starts the app again in this process, as Android does after the activity was
        /// closed (finish MainActivity, then launch it again).</summary>
        static PageUtama Restart(Phone phone)
        {
            phone.Do(() => Launcher.Current.Finish());
            phone.Launch();
            return phone.Shown<PageUtama>();
        }

        /// <summary>Another activity (the phone's home screen) comes over the app and leaves again.</summary>
        class HomeScreen : Android.App.Activity { }

        static void Background(Phone phone)
        {
            Launcher.Start(typeof(HomeScreen));
            phone.Idle();
        }

        static void Foreground(Phone phone)
        {
            phone.Do(() => Launcher.Current.Finish());
        }
    }
}
