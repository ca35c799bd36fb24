using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Content;
using Android.Gms.Extensions;
using Android.Host;
using Android.Media;
using Android.Widget;
using Firebase.Messaging;
using TalsaVex.Chatting;
using TalsaVex.Droid;
using TalsaVex.MainHome;
using TalsaVex.MainView;
using TalsaVex.ReportData;
using TalsaVex.Service;
using Xunit;
using static TalsaVex.Tests.Touch;

namespace TalsaVex.Tests
{
    /// <summary>The Android head: notification taps, push messages, the token and the hourly alarm.</summary>
    public class PushTests
    {
        [Fact]
        public void ColdStartFromTappedNoticeOpensItsPageOnceTheMenuLoads()
        {
            if (Fork.Child()) return;
            var phone = new Phone(start: false);
            StoreStaff(phone, "sales");
            Launcher.Start(typeof(MainActivity), MainIntent("data", "torlevex#newbooking").PutExtra("title", "Booking Baru")
                .AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.SingleTop));
            phone.Shown<PageMasterReport>();
            Assert.Equal(0, StaticItems.idLoadPageNotif);
        }

        [Fact]
        public void WarmTapOnPaketNoticeOpensItsPage()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            Tap(phone, "paket", "torlevex#notifpenagihan");
            phone.Shown<PageJanjiTagih>();
            Tap(phone, "paket", "torlevex#remider#RPT01");
            phone.Shown<PageMasterReminder>();
            // A paket sendchat of fewer than four fields opens nothing.
            Tap(phone, "paket", "torlevex#sendchat#budi");
            Assert.IsType<PageMasterReminder>(phone.Top);
            Tap(phone, "paket", "torlevex#sendchat#budi#CHT01");
            phone.Shown<PageTabbedChatting>();
            Tap(phone, "paket", "torlevex#needapproveizin#IZN01");
            phone.Shown<PageAbsenMasterIzin>();
            Assert.Equal("IZN01", StaticItems.kodeDataApps);
        }

        [Fact]
        public void HourlyAlarmRemindsSignedInStaffOfFollowUpAndBilling()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var alarm = Alarms.List.Single(a => a.Operation.Intent.Component == typeof(NotificationReceiver));
            Assert.Equal(TimeSpan.FromHours(1), alarm.Interval);
            Assert.Equal(1, alarm.First.Minute);
            Fire(phone, alarm);
            Assert.Empty(Notifications.Shown);

            phone.SignIn("sales");
            Fire(phone, alarm);
            Fire(phone, alarm);
            Assert.Equal(new[] { "Follow Up", "Penagihan" }, Notifications.Shown.Select(n => n.Title).OrderBy(t => t));
            Notifications.Tap(Notifications.Shown.Single(n => n.Title == "Follow Up"));
            phone.Shown<PageFollowUPCustomerNew>();
        }

        [Fact]
        public void TokenIsRegisteredOnStartAndWhenRenewedAndAnswersPing()
        {
            if (Fork.Child()) return;
            var phone = new Phone(start: false);
            StoreStaff(phone, "sales");
            phone.Launch();
            phone.Shown<PageUtama>();
            string first = Push.Token;
            Assert.Contains("data.ping", (string)phone.Scalar("SELECT Data FROM FcmPush WHERE RegID = @p0", first));
            Until(() => first.Equals(phone.Scalar("SELECT RegID FROM FcmToken WHERE Email = 'sales' AND DeviceID = 'standin-device'")));

            lock (Push.Topics) Push.Topics.Clear();
            FirebaseMessaging.Instance.DeleteToken().GetAwaiter().GetResult();
            string renewed = FirebaseMessaging.Instance.GetToken().GetAwaiter().GetResult().ToString();
            Until(() => renewed.Equals(phone.Scalar("SELECT TokenFireBase FROM MasterStaff WHERE UserName = 'sales'")));
            Assert.Equal(renewed, WebService.TOKEN_FIREBASE);
            Assert.Equal(renewed, phone.Scalar("SELECT RegID FROM FcmToken WHERE Email = 'sales' AND DeviceID = 'standin-device'"));
            Until(() => { lock (Push.Topics) return Push.Topics.SetEquals(new[] { "all", "kristen" }); });

            Deliver(phone, "torlevex#pingcust");
            Until(() => phone.Scalar("SELECT LastPing FROM FcmToken WHERE Email = 'sales' AND RegID = @p0", renewed) != null);
        }

        [Fact]
        public void ForceLogoutSignsOutToTheLoginPage()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            Deliver(phone, "torlevex#forcelogout");
            phone.Shown<Page_Login_Awal>();
            Assert.Equal(0L, phone.Scalar("SELECT LogedIn FROM MasterStaff WHERE UserName = 'sales'"));
            Assert.Empty(Local<MasterStaff>(phone, "SELECT * FROM MasterStaff"));
            Assert.Equal("sales", Local<MasterLastLogin>(phone, "SELECT * FROM MasterLastLogin").Single().UserName);
            Assert.Contains(Notifications.Shown, n => n.Title == "Signout User" && n.Text.Contains("signin again"));
        }

        [Fact]
        public void BroadcastShowsDialogAndAlertAndUnknownDataAlertsOnlyWithoutNotification()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            Deliver(phone, "torlevex#messagebroadcase", "Info Cabang", "Rapat jam 9");
            var dialog = Assert.IsType<ActivityDisplayMessage>(Launcher.Current);
            Assert.Equal(new[] { "Info Cabang", "Rapat jam 9" }, new[] { Text(dialog, Resource.Id.textView125), Text(dialog, Resource.Id.tvHText) });
            var alert = Notifications.Shown.Single(n => n.Title == "Info Cabang");
            Assert.True(alert.AutoCancel && alert.Sound != null);
            Assert.Equal(typeof(ActivityDisplayMessage), alert.ContentIntent.Intent.Component);
            phone.Do(() => ((Button)dialog.FindViewById(Resource.Id.btnCloseDialog)).PerformClick());
            Assert.IsType<MainActivity>(Launcher.Current);

            Deliver(phone, "torlevex#promo", "Promo", "Diskon akhir tahun");
            Assert.Equal("Diskon akhir tahun", Notifications.Shown.Single(n => n.Title == "Promo").Text);
            var before = Notifications.Shown;
            Push.Deliver(Payload("torlevex#promo", null, null, new { title = "Servis", body = "Jadwal servis besok" }));
            phone.Idle();
            var servis = Assert.Single(Notifications.Shown.Except(before));
            Assert.Equal("Jadwal servis besok", servis.Text);
            Assert.Equal(typeof(MainActivity), servis.ContentIntent.Intent.Component);
        }

        [Fact]
        public void AdzanAndSahurPlayUntilDismissedOrClosed()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("supervisor");
            Deliver(phone, "torlevex#triggerapps#adzan#subuh", "Subuh", "Waktunya sholat subuh");
            Assert.Equal(Resource.Raw.adzansubuh, MediaPlayer.Playing);
            Assert.Equal("Waktunya sholat subuh", Text(Assert.IsType<ActivityDisplayMessage>(Launcher.Current), Resource.Id.tvHText));
            var sticky = Notifications.Shown.Single(n => n.Title == "Subuh");
            Assert.False(sticky.AutoCancel);
            Notifications.Tap(sticky, "Dismis");
            phone.Idle();
            Assert.Equal(0, MediaPlayer.Playing);
            Assert.DoesNotContain(Notifications.Shown, n => n.Title == "Subuh");

            Deliver(phone, "torlevex#triggerapps#sahur", "Sahur", "Waktunya sahur");
            Assert.Equal(Resource.Raw.sahur, MediaPlayer.Playing);
            Assert.Equal("Dismis", Notifications.Shown.Single(n => n.Title == "Sahur").Actions.Single().Title);
            var dialog = Assert.IsType<ActivityDisplayMessage>(Launcher.Current);
            phone.Do(() => ((Button)dialog.FindViewById(Resource.Id.btnCloseDialog)).PerformClick());
            Assert.Equal(0, MediaPlayer.Playing);
        }

        [Fact]
        public void AdzanIsNotPlayedForStaffWhoAreNotIslam()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            Deliver(phone, "torlevex#triggerapps#adzan#maghrib", "Maghrib", "Waktunya sholat maghrib");
            Assert.Equal(0, MediaPlayer.Playing);
            Assert.Empty(Notifications.Shown);
            Assert.IsType<MainActivity>(Launcher.Current);
        }

        [Fact]
        public void QuotePushFetchesEveryPageAndShowsOneQuote()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            // With the server away, the page is asked for twice and the quotes are told empty.
            phone.Server.StopAsync().GetAwaiter().GetResult();
            Deliver(phone, "torlevex#triggerapps#quote");
            Until(() => Notifications.Shown.Any(n => n.Text == "Quote masih Kosong"), "the empty-quote notice");
            lock (Log.Lines) Assert.Equal(2, Log.Lines.Count(l => l.Contains("Kode:MASTERQUOTENEW")));
            Server.ServerHost.Start(phone.ServerUrl, phone.ServerDb);
            Deliver(phone, "torlevex#triggerapps#quote");
            Until(() => Launcher.Current is ActivityDisplayMessage);
            phone.Idle();
            var quotes = Local<MasterQuote>(phone, "SELECT * FROM MasterQuote");
            Assert.Equal(51, quotes.Count);
            var shown = quotes.Single(q => q.TglShow != "");
            var dialog = Assert.IsType<ActivityDisplayMessage>(Launcher.Current);
            Assert.Equal(new[] { shown.Quoters, shown.QuoteIndo }, new[] { Text(dialog, Resource.Id.textView125), Text(dialog, Resource.Id.tvHText) });
            Assert.Contains(Notifications.Shown, n => n.Title == shown.Quoters && n.Text == shown.QuoteIndo);
        }

        [Fact]
        public void DataReloadStoresTheStaffAndMenuTheServerNowHas()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            phone.Rows("UPDATE MasterStaff SET NamaLengkap = 'Budi Santoso' WHERE UserName = 'sales'");
            phone.Rows("INSERT INTO MasterMenu (Kode, Keterangan, Jabatan, NamaJabatan, Urutan, Icon) VALUES ('9', 'Customer', 'sales', 'Sales', 8, 'icon_report')");
            Deliver(phone, "torlevex#datareload#staff");
            Until(() => Local<MasterStaff>(phone, "SELECT * FROM MasterStaff").Single().NamaLengkap == "Budi Santoso");
            Assert.Equal("Budi Santoso", MelsaFen.App.StaffLogin.NamaLengkap);
            Deliver(phone, "torlevex#datareload#menu");
            Until(() => Local<MasterMenu>(phone, "SELECT * FROM MasterMenu").Select(m => m.Kode).OrderBy(k => k).SequenceEqual(new[] { "1", "2", "3", "4", "6", "7", "8", "9" }));
            Assert.Equal(new[] { "1", "2", "3", "4", "6", "7", "8", "9" }, StaticItems.Items_Menu.Select(m => m.Kode).OrderBy(k => k));
        }

        [Fact]
        public void NoticePushesKeepNoticesThatOpenTheirPagesUntilCleared()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("sales");
            phone.Do(() => home.ShowPage(8));
            phone.Shown<PageListChat>();
            int loads = ChatListLoads();
            Deliver(phone, "torlevex#sendchat#budi", "Chat Budi", "Halo");
            Assert.Equal(loads + 1, ChatListLoads());
            Deliver(phone, "torlevex#sendnotifdisc#CUST01", "Diskon", "Pengajuan diskon disetujui");
            Assert.Equal("CUST01", StaticItems.kodeCustomerDiskon);
            Deliver(phone, "torlevex#newbooking", "Booking Baru", "Booking servis baru");
            Deliver(phone, "torlevex#needapproveizin#IZN02", "Izin", "Pengajuan izin baru");
            Deliver(phone, "torlevex#tohome", "Home", "Buka aplikasi");
            var notices = Notifications.Shown;
            Assert.Equal(5, notices.Select(n => n.Id).Distinct().Count());

            Notifications.Tap(notices.Single(n => n.Title == "Booking Baru"));
            phone.Shown<PageMasterReport>();
            Notifications.Tap(notices.Single(n => n.Title == "Chat Budi"));
            phone.Shown<PageTabbedChatting>();
            Notifications.Tap(notices.Single(n => n.Title == "Izin"));
            phone.Shown<PageAbsenMasterIzin>();
            Assert.Equal("IZN02", StaticItems.kodeDataApps);
            Assert.Equal(2, Notifications.Shown.Count);
            Deliver(phone, "torlevex#clearnotif");
            Assert.Empty(Notifications.Shown);
        }

        [Fact]
        public void RefreshSoalReplacesTheStoredQuestionsAndRegions()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            phone.Do(() =>
            {
                SQLiteDB.DBLite.Insert(new MasterSoal { Kode = "SOALLAMA", Keterangan = "Soal lama" });
                SQLiteDB.DBLite.Insert(new DetailSoal { Kode = "JWBLAMA", Keterangan = "Jawaban lama", KodePertanyaan = "SOALLAMA" });
                SQLiteDB.DBLite.Insert(new MasterWilayah { Kode = "35", Keterangan = "Jawa Timur" });
            });
            var soal = phone.Rows("SELECT Kode FROM MasterPertanyaan WHERE aktif = 1 ORDER BY Kode").Select(r => (string)r["Kode"]).ToList();
            var jawaban = phone.Rows("SELECT Kode FROM DetailPertanyaan WHERE LoadQuery = '0' ORDER BY Kode").Select(r => (string)r["Kode"]).ToList();
            Deliver(phone, "torlevex#refreshsoalcust");
            Until(() => Local<MasterSoal>(phone, "SELECT * FROM MasterSoal WHERE Kode = 'SOALLAMA'").Count == 0 && Local<MasterSoal>(phone, "SELECT * FROM MasterSoal").Count == soal.Count);
            Assert.Equal(soal, Local<MasterSoal>(phone, "SELECT * FROM MasterSoal ORDER BY Kode").Select(s => s.Kode));
            var stored = Local<DetailSoal>(phone, "SELECT * FROM DetailSoal").Select(s => s.Kode).ToList();
            Assert.Subset(stored.ToHashSet(), jawaban.ToHashSet());
            Assert.DoesNotContain("JWBLAMA", stored);
            Assert.Empty(Local<MasterWilayah>(phone, "SELECT * FROM MasterWilayah"));
        }

        static Intent MainIntent(string key, string value) => new Intent(Application.Context, typeof(MainActivity)).PutExtra(key, value);

        /// <summary>A tap on a kept notice whose intent carries this extra, while the app runs.</summary>
        static void Tap(Phone phone, string key, string value)
        {
            Launcher.Deliver(MainIntent(key, value));
            phone.Idle();
        }

        static void Fire(Phone phone, Alarms.Alarm alarm)
        {
            alarm.Operation.Send();
            phone.Idle();
        }

        static string Payload(string data, string title, string message, object notification = null)
        {
            var d = new Dictionary<string, string> { ["data"] = data };
            if (title != null) d["title"] = title;
            if (message != null) d["message"] = message;
            return JsonSerializer.Serialize(new Dictionary<string, object> { ["to"] = "/topics/all", ["data"] = d, ["notification"] = notification }
                .Where(p => p.Value != null).ToDictionary(p => p.Key, p => p.Value));
        }

        /// <summary>A data push as the server sends it: data, title, message.</summary>
        static void Deliver(Phone phone, string data, string title = null, string message = null)
        {
            Push.Deliver(Payload(data, title, message));
            phone.Idle();
        }

        /// <summary>How often the open chat list has asked the server for its chats.</summary>
        static int ChatListLoads() { lock (Log.Lines) return Log.Lines.Count(l => l.Contains("Kode:LOADLISTCHATCUST")); }

        static string Text(Activity activity, int id) => ((TextView)activity.FindViewById(id)).Text;

        static List<T> Local<T>(Phone phone, string sql) where T : new() => phone.Get(() => SQLiteDB.DBLite.Query<T>(sql));

        /// <summary>The phone as a signed-in staff member left it: their MasterStaff row stored.</summary>
        internal static void StoreStaff(Phone phone, string user)
        {
            var row = phone.Rows("SELECT * FROM MasterStaff WHERE UserName = @p0", user).Single();
            var staff = new MasterStaff();
            foreach (var p in typeof(MasterStaff).GetProperties().Where(p => p.PropertyType == typeof(string) && row.ContainsKey(p.Name)))
                p.SetValue(staff, row[p.Name]?.ToString());
            using var db = new SQLite.SQLiteConnection(Path.Combine(phone.Home, "Documents", "TORLEVEXSales.db3"));
            db.CreateTable<MasterStaff>();
            db.Insert(staff);
        }
    }
}
