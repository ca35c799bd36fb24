using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using AndroidX.Core.App;
using Firebase.Messaging;
using Newtonsoft.Json;
using Plugin.Geolocator.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Android.Gms.Extensions;
using Xamarin.Essentials;
using TalsaVex.Service;

namespace TalsaVex.Droid
{
    [Activity(Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]

    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        internal static readonly string CHANNEL_ID = "my_notification_channel";
		internal static readonly int NOTIFICATION_ID = 100;
		public const int REQUEST_LOCATION_ID = 101404;

		public static Context context;

        public bool isFromStart;

        static long[] pattern { get; set; }

        /// <summary>
        /// Built once and cached. Android reads it as alternating off/on durations in milliseconds,
        /// starting with a pause. Ten entries give {0, 1000, 1000, ...}: no initial delay, then
        /// five 1 s vibrations separated by 1 s pauses.
        /// </summary>
        public static long[] Pattern
        {
            get
            {
                if (pattern == null)
                {
                    int delay = 500;
                    int iterations = 10;

                    pattern = new long[iterations];

                    for (int i = 0; i < iterations; i++)
                    {
                        pattern[i] = (i == 0) ? 0 : (2 * delay);
                    }
                }
                return pattern;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            isFromStart = true;
            // This runs before Forms is initialised and before LoadApplication. With fromcreate
            // true, a tapped notice only records its target in idLoadPageNotif. OnNewIntent later
            // passes false and opens the page at once through pageutama.
            processIntent(Intent, true);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            // Each library init sits in its own try, so one failure is logged without stopping
            // start-up.
            try
            {
                Rg.Plugins.Popup.Popup.Init(this);
                Acr.UserDialogs.UserDialogs.Init(this);
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Set pupup dan userdialog " + ex.Message);
            }

            try
            {
                var metrics = this.Resources.DisplayMetrics;
                StaticItems.deviceDPI = this.Resources.DisplayMetrics.Density;

                StaticItems.deviceWidth = StaticItems.toDPI(metrics.WidthPixels);
                StaticItems.deviceHeight = StaticItems.toDPI(metrics.HeightPixels);
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Set Width " + ex.Message);
            }

            try
            {
                SuaveControls.MaterialForms.Android.RendererInitializer.Init();
                SuaveControls.FloatingActionButton.Droid.Renderers.FloatingActionButtonRenderer.Initialize();

                Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, savedInstanceState);
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error other " + ex.Message);
            }

            CreateNotificationChannel();
            myAlarm();

            try
            {
                // A failed subscription to the "all" topic is ignored so start-up continues.
                FirebaseMessaging.Instance.SubscribeToTopic("all");
            }
            catch
            {
            }

            LoadApplication(new MelsaFen.App());
        }

        /// <summary>
        /// Xamarin.Essentials needs the result forwarded here, or its Permissions.RequestAsync
        /// calls never complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);

            processIntent(intent);
        }

        /// <summary>
        /// Clears the static reference so it does not keep the destroyed activity alive.
        /// </summary>
        protected override void OnDestroy()
        {
            context = null;
            Global.ShowLog("OnDestroy Activity 1");
            base.OnDestroy();
            Global.ShowLog("OnDestroy Activity 2");
        }

        protected override void OnResume()
        {
            base.OnResume();
            Global.ShowLog("OnResume Activity");
            context = this;

            try
            {
                // isFromStart is set only in OnCreate and cleared here, so the token check runs
                // once per activity creation rather than on every resume. It runs on a pool
                // thread, and every failure is only logged.
                if (isFromStart)
                {
                    isFromStart = false;
                    Global.ShowLog("run task");
                    Task.Run(async () =>
                    {
                        try
                        {
                            Global.ShowLog("get token");
                            Java.Lang.Object response = await FirebaseMessaging.Instance.GetToken();
                            WebService.TOKEN_FIREBASE = response?.ToString() ?? "";

                            if (!string.IsNullOrWhiteSpace(WebService.TOKEN_FIREBASE))
                            {
                                Global.ShowLog("Token Resume :" + WebService.TOKEN_FIREBASE);
                                string response2 = WebService.SendPayloadFirebase(WebService.TOKEN_FIREBASE);

                                Global.ShowLog("Result: " + response2);

                                // A reply containing NotRegistered leads to the token being
                                // deleted and a fresh one fetched. The fresh token replaces
                                // TOKEN_FIREBASE only when it is not blank.
                                if (response2.Contains("NotRegistered"))
                                {
                                    Global.ShowLog("FCM : Token InValid, Delete Token");
                                    await FirebaseMessaging.Instance.DeleteToken();

                                    Java.Lang.Object response1 = await FirebaseMessaging.Instance.GetToken();
                                    var token = response1;
                                    Global.ShowLog("Token New :" + (token?.ToString() ?? ""));

                                    if (!string.IsNullOrWhiteSpace(token?.ToString() ?? ""))
                                        WebService.TOKEN_FIREBASE = token?.ToString() ?? "";
                                }
                                else
                                {
                                    Global.ShowLog("FCM : Token Valid");
                                    ResponseMain response1 = await WebService.regFirebaseToken();
                                    Global.ShowLog("Updated Token: " + response1.pesan);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            Global.ShowLog(ex.ToString());
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Global.ShowLog(ex.ToString());
            }
        }



        /// <summary>
        /// Two extras are read in turn, "paket" and then "data". Each has its own catch, so a
        /// failure in one does not skip the other. When both match, the data block's assignment or
        /// ShowPage call comes last. A missing extra gives null, whose Equals call throws and is
        /// swallowed, skipping that block. Keys are matched with Contains on the lowercased text,
        /// so the first matching branch wins.
        /// </summary>
        private void processIntent(Android.Content.Intent intent, bool fromcreate = false)
        {
            if (intent != null)
            {
                try
                {
                    string paket = intent.GetStringExtra("paket");

                    if (!paket.Equals(""))
                    {
                        if (paket.ToLower().Contains("notiffollowup"))
                        {
                            try
                            {
                                if (fromcreate)
                                    StaticItems.idLoadPageNotif = 3;
                                else
                                    MelsaFen.App.pageutama?.ShowPage(3);
                            }
                            catch
                            {

                            }
                        }
                        else if (paket.ToLower().Contains("notifpenagihan"))
                        {
                            try
                            {
                                if (fromcreate)
                                    StaticItems.idLoadPageNotif = 4;
                                else
                                    MelsaFen.App.pageutama?.ShowPage(4);
                            }
                            catch
                            {

                            }
                        }
                        else if (paket.ToLower().Contains("sendchat"))
                        {
                            // Fields are '#'-separated, so "a#b#c#K" gives d[3] = "K". With fewer
                            // than four fields the index throws before any page is chosen, and the
                            // outer catch ends the paket handling.
                            string[] d = paket.Split('#');

                            StaticItems.kodeMasterChat = d[3];
                            StaticItems.kodeMasterChatStaff = d[3];

                            try
                            {
                                if (fromcreate)
                                    StaticItems.idLoadPageNotif = 8;
                                else
                                    MelsaFen.App.pageutama?.ShowPage(8);
                            }
                            catch
                            {

                            }
                        }
						else if (paket.ToLower().Contains("remider"))
                        {
							try
							{
								// Here the split sits inside the inner try, so a short message is
								// dropped quietly. d[2] is the third field.
								string[] d = paket.Split('#');

								StaticItems.kodeMasterReport = d[2];

								if (fromcreate)
									StaticItems.idLoadPageNotif = 7;
								else
									MelsaFen.App.pageutama?.ShowPage(7);
							}
							catch
							{

							}
						}
                        else if (paket.ToLower().Contains("needapproveizin"))
                        {
                            // As with sendchat, a message with fewer than three fields throws
                            // before any page is chosen.
                            string[] d = paket.Split('#');
                            StaticItems.kodeDataApps = d[2];
                            try
                            {
                                if (fromcreate)
                                    StaticItems.idLoadPageNotif = 1003;
                                else
                                    MelsaFen.App.pageutama?.ShowPage(1003);
                            }
                            catch
                            {

                            }
                        }
                    }
                }
                catch
                {
                }

                try
                {
                    string pesan = intent.GetStringExtra("data");

                    if (!pesan.Equals(""))
                    {
                        if (pesan.ToLower().Contains("sendchat"))
                        {
                            string[] messages_pesan = pesan.Split('#');

                            try
                            {
                                // Unlike the paket branch, a short data message still opens page 8
                                // and keeps the previous chat codes.
                                if (messages_pesan.Length > 3)
                                {
                                    StaticItems.kodeMasterChat = messages_pesan[3];
                                    StaticItems.kodeMasterChatStaff = messages_pesan[3];
                                }
                            }
                            catch
                            {

                            }
                            try
                            {
                                if (fromcreate)
                                    StaticItems.idLoadPageNotif = 8;
                                else
                                    MelsaFen.App.pageutama?.ShowPage(8);
                            }
                            catch
                            {

                            }
                        }
                        else if (pesan.ToLower().Contains("newbook"))
                        {
                            StaticItems.kodeMasterReport = "REPORT_20200917104913";
                            try
                            {
                                if (fromcreate)
                                    StaticItems.idLoadPageNotif = 5;
                                else
                                    MelsaFen.App.pageutama?.ShowPage(5);
                            }
                            catch
                            {

                            }

                        }
                        else if (pesan.ToLower().Contains("requestlocation"))
                        {
                            // context is null until the first OnResume and after OnDestroy, so the
                            // activity itself is the fallback. On cold start no location is sent
                            // here; only 1002 is recorded.
                            AndroidX.Core.App.NotificationManagerCompat.From(context ?? this).Cancel(REQUEST_LOCATION_ID);

                            if (fromcreate)
                                StaticItems.idLoadPageNotif = 1002;
                            else
                                GetLocation();
                        }
                        else if (pesan.ToLower().Contains("sendnotifdisc"))
                        {
                            string[] d = pesan.Split('#');

                            StaticItems.kodeCustomerDiskon = d[2];

                            try
                            {
                                if (fromcreate)
                                    StaticItems.idLoadPageNotif = 1001;
                                else
                                    MelsaFen.App.pageutama?.ShowPage(1001);
                            }
                            catch
                            {

                            }
                        }
                        else if (pesan.ToLower().Contains("needapproveizin"))
                        {
                            try
                            {
                                string[] d = pesan.Split('#');
                                StaticItems.kodeDataApps = d[2];
                                if (fromcreate)
                                    StaticItems.idLoadPageNotif = 1003;
                                else
                                    MelsaFen.App.pageutama?.ShowPage(1003);
                            }
                            catch
                            {

                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }


        public async void requestPermition()
        {
            var locationStatus = await CheckAndRequestPermissionAsync<Permissions.StorageWrite>();
            var cameraStatus = await CheckAndRequestPermissionAsync<Permissions.LocationWhenInUse>();
            var storageStatus = await CheckAndRequestPermissionAsync<Permissions.Camera>();
        }

        /// <summary>
        /// Covers location-when-in-use only. A granted status returns at once. On iOS a denial is
        /// returned without asking again, since iOS shows its prompt only once.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestPermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status == PermissionStatus.Granted)
                return status;

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status;
            }

            Permissions.ShouldShowRationale<Permissions.LocationWhenInUse>();

            status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

            return status;
        }

        /// <summary>
        /// T needs a public parameterless constructor for Activator. Outside iOS, any non-granted
        /// status leads to a request, and the status returned is the one after that request.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>() where T : Permissions.BasePermission
        {
            Type t = typeof(T);
            PermissionStatus status;

            T akses = (T)Activator.CreateInstance(t, new object[] { });
            status = await akses.CheckStatusAsync();

            if (status != PermissionStatus.Granted && DeviceInfo.Platform != DevicePlatform.iOS)
            {
                akses.ShouldShowRationale();

                status = await akses.RequestAsync();
            }

            return status;
        }



        public void GetLocation()
        {
            Task.Run(async () =>
            {
                try
                {
                    DLocation dataLocation = new DLocation();
                    int counter = 0;
                    double latitude = 0.0, longitude = 0.0;
                    string status = "";

                    try
                    {
                        // If access is missing or GPS is off, no fix is tried and the reason goes
                        // into status.
                        bool isAksesAvailable = await Global.cekPermition(4);

                        if (isAksesAvailable)
                        {
                            if (Global.cekLokasiAktif())
                            {
                                // Up to three attempts, stopping as soon as either coordinate is
                                // non-zero.
                                do
                                {
                                    Global.ShowLog("getting Location....");
                                    dataLocation = await Global.GetLocation(20, 20);
                                    counter += 1;
                                } while (dataLocation.Latitude == 0.0 && dataLocation.Longitude == 0.0 && counter < 3);


                                // Both coordinates must be non-zero to count as a fix. Otherwise 0
                                // and 0 are posted with the reason in status.
                                if (dataLocation.Latitude != 0.0 && dataLocation.Longitude != 0.0)
                                {
                                    latitude = dataLocation.Latitude;
                                    longitude = dataLocation.Longitude;


                                    Global.ShowLog("Location : " + latitude.ToString() + "," + longitude.ToString());
                                }
                                else
                                {
                                    status = "Gagal Ambil Lokasi : " + dataLocation.Message;
                                    Global.ShowLog("Gagal ambil Lokasi: " + dataLocation.Message);
                                }
                            }
                            else
                                status = "GPS belum aktif";
                        }
                        else
                        {
                            status = "Akses Lokasi belum aktif";
                        }
                    }
                    catch (Exception ex)
                    {
                        status = "Error : " + ex.Message;
                    }

                    // The report is posted even without a fix. With no logged-in staff, the first
                    // MasterLastLogin row supplies the code; an empty table leaves it unset.
                    string kodestaff = MelsaFen.App.StaffLogin?.KodeStaff;

                    try
                    {
                        if (!StaticItems.CekNotEmpty(kodestaff))
                        {
                            var stafflogin = SQLiteDB.DBLite.Query<MasterLastLogin>("SELECT * FROM MasterLastLogin ");
                            if (stafflogin.Count > 0)
                            {
                                foreach (var ii in stafflogin)
                                {
                                    kodestaff = ii.KodeStaff;
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {

                    }

                    string urlAPI = $"SAVELOCATION";

                    var data = new Dictionary<string, string>() {
                                    {  "params[0]", kodestaff },
                                    {  "params[1]", latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? ""},
                                    {  "params[2]", longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? "" },
                                    {  "params[3]", status }
                                };

                    var response = await WebService.PostApiLoad<ResponseMain>(urlAPI, data);

                    // Counted as saved only when the transport message is "success" and the
                    // response status is "true", both compared case-insensitively.
                    if (WebService.pesan.ToLower().Equals("success") && response.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog("Sukses Simpan Lokasi : " + WebService.pesan);
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan Lokasi : " + WebService.pesan);
                    }
                }
                catch
                {

                }
            });
        }



        /// <summary>
        /// Channels exist only from Android 8.0 (API 26). Once a channel with this id exists,
        /// Android keeps its user-visible settings, so later changes to vibration or sound here do
        /// not reach devices that already have it.
        /// </summary>
        void CreateNotificationChannel()
        {
            try
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    NotificationChannel channel = new NotificationChannel(CHANNEL_ID, "FCM Notifications", NotificationImportance.Default)
                    {
                        Description = "Firebase Cloud Messages appear in this channel"
                    };

                    channel.EnableLights(true);
                    channel.EnableVibration(true);
                    channel.SetVibrationPattern(Pattern);
                    try
                    {
                        // A null sound makes the channel silent while lights and vibration stay
                        // on.
                        channel.SetSound(null, null);
                    }
                    catch
                    {
                    }

                    var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
                    notificationManager.CreateNotificationChannel(channel);
                }

            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Set Channel " + ex.Message);
            }
        }

        /// <summary>
        /// Schedules NotificationReceiver hourly. The first trigger is 08:01 today, with seconds
        /// kept from now. If that time has passed, it moves forward by the current hour minus 8, so
        /// at 14:30 it becomes 14:01. A repeating alarm whose start has passed fires right away.
        /// </summary>
        public void myAlarm()
        {
            try
            {

                Java.Util.Calendar calendar = Java.Util.Calendar.Instance;

                DateTime tanggal = DateTime.Now;

                calendar.Set(Java.Util.CalendarField.HourOfDay, 8);
                calendar.Set(Java.Util.CalendarField.Minute, 1);

                var jamkurang = DateTime.Now.Hour - 8;

                if (calendar.Time.CompareTo(new Java.Util.Date()) < 0)
                    calendar.Add(Java.Util.CalendarField.HourOfDay, jamkurang);

                AlarmManager manager = (AlarmManager)GetSystemService(Android.Content.Context.AlarmService);

                Intent myintent = new Intent(this, typeof(NotificationReceiver));

                Android.App.PendingIntentFlags flags;

                // From Android 12 (API 31) a PendingIntent must state its mutability.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.S)
                {
                    flags = PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent;
                }
                else
                {
                    flags = PendingIntentFlags.UpdateCurrent;
                }

                // Request code 0 with UpdateCurrent yields the same PendingIntent on every start,
                // so SetRepeating replaces the earlier alarm instead of adding another.
                PendingIntent pendingIntent = PendingIntent.GetBroadcast(this, 0, myintent, flags);

                if (manager != null)
                {
                    // 60 * 60 * 1000 ms is one hour. RtcWakeup wakes the device at wall-clock
                    // times.
                    manager.SetRepeating(AlarmType.RtcWakeup, calendar.TimeInMillis, 60 * 60 * 1000, pendingIntent);//jam
                }
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Set Alarm " + ex.Message + " <> " + ex.StackTrace);
            }
        }

        /// <summary>
        /// On Android 13 (API 33) and later, this asks for POST_NOTIFICATIONS when missing and
        /// returns false at once. The user's answer arrives later through
        /// OnRequestPermissionsResult with code 100001. Earlier versions always return true.
        /// </summary>
        public bool cekNotifEnable()
        {
            bool isGranted = true;
            var permission = Android.Manifest.Permission.PostNotifications;
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Tiramisu)
            {
                if (this.CheckSelfPermission(permission) != (int)Android.Content.PM.Permission.Granted)
                {
                    isGranted = false;
                    this.RequestPermissions(new string[] { permission }, 100001);
                }
            }

            return isGranted;
        }
    }
}
