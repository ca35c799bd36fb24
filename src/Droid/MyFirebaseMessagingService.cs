/*
 * Receives Firebase Cloud Messaging tokens and messages for the Android app and turns them into
 * notifications, popups, local database changes and server calls. A new token is stored in
 * WebService and registered with the server on a background task, after topic subscriptions. Each
 * incoming message is first shown as a notification if it carries a notification payload. Its data
 * map then goes to cekDataFCM, which reads the "data" value and picks a branch by the torlevex#
 * command it contains. The notification and popup helpers rely on the static ctx set in
 * OnMessageReceived. Quote handling keeps a local MasterQuote table that is refilled from the
 * server page by page once every stored quote has been shown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android;
using Android.Net;
using Android.App;
using Android.Util;
using Xamarin.Forms;
using Android.Media;
using Android.OS;
using Android.Graphics;
using Android.Gms.Extensions;
using AndroidX.Core.App;
using Firebase.Messaging;
using TalsaVex.Service.Respons;
using TalsaVex.Service;
using static TalsaVex.Utils.MasterData;
using System.Linq;
using Android.Content;
using TalsaVex.Droid;
using TalsaVex;

namespace TalsaVex.Droid
{
    /// <summary>
    /// Registered as an exported service with the Firebase messaging intent filter, so the Firebase
    /// SDK delivers token and message callbacks to it. The system creates the service instance, so
    /// instance fields such as screenWakeLock and jmlQuoteServer belong to that instance only.
    /// </summary>
    [Android.App.Service(Exported = true, Enabled = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        // Static context set to the current service at the start of every OnMessageReceived.
        // SendNotification, SendNotificationAlert, DisplayPopupDialog, LoadDataQuote and weakLock
        // all read it, so those paths depend on a message having set it first.
        public static Context ctx;
        // Backing store for Pattern, built on first access and reused afterwards.
        private static long[] pattern { get; set; }
        // Created by the first weakLock call on Android 8.0 or later and kept on this instance.
        // The private setter means only this class assigns it.
        public PowerManager.WakeLock screenWakeLock { get; private set; }
        // Item count of the last page that getQuoteFromServer read successfully. It is reset to 0
        // at the start of each request, and LoadDataQuote keeps paging while it is at least 50.
        public int jmlQuoteServer = 0;

        // Vibration pattern in milliseconds used by CreateChannel. Android reads the first entry
        // as a start delay and the rest as alternating vibrate and pause times, so [0, 1000, 1000,
        // ..., 1000] gives five one-second vibrations with four one-second pauses between them.
        public static long[] Pattern
        {
            get
            {
                if (pattern == null)
                {
                    int timeOn = 500;
                    int loopVirbation = 10;
                    pattern = new long[loopVirbation];
                    for (int i = 0; i < loopVirbation; i++)
                    {
                        // Index 0 stays 0 so vibration starts without delay; every later index
                        // gets 2 * 500 = 1000.
                        pattern[i] = i == 0 ? 0 : 2 * timeOn;
                    }
                }
                return pattern;
            }
        }

        // Called by Firebase when the device gets a new registration token. The device ID is only
        // used in the log line. It starts as the literal "DeviceID" so that a failed serial read
        // can be recognised below and replaced.
        public override void OnNewToken(string token)
        {
            string DeviceID = "DeviceID";
            try
            {
                DeviceID = Build.Serial;
            }
            catch (Exception ex)
            {
                Global.ShowLog("EEE : " + ex.Message);
            }

            // The serial read either threw, leaving the starting literal, or reported "unknown",
            // so the Secure.AndroidId setting is read instead. A failure there keeps the earlier
            // value.
            if (DeviceID.Equals("DeviceID") || DeviceID.Equals("unknown"))
            {
                try
                {
                    DeviceID = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                }
                catch (Exception ex)
                {
                    Global.ShowLog("EEE : " + ex.Message);
                }
            }

            Global.ShowLog("Token (" + DeviceID + ") : " + token);
            // Registration goes ahead whatever the device ID lookup produced.
            SendRegistrationToServer(token);
        }

        // Stores the token, then subscribes to topics and registers the token with the server on a
        // thread-pool task that nobody awaits. OnNewToken therefore returns at once, and any
        // failure in that task is only logged.
        void SendRegistrationToServer(string token)
        {
            try
            {
                // The text returned by ConnectSQLite is searched for a mention of Forms.Init in
                // either of two spellings. When one is found, Forms is initialised with this
                // service as context. ConnectSQLite is called once for each test, and any
                // exception from either call is swallowed.
                if (SQLiteDB.ConnectSQLite().ToLower().Contains("xamarin.forms.init") || SQLiteDB.ConnectSQLite().ToLower().Contains("xamarin.forms.forms.init"))
                {
                    try
                    {
                        Xamarin.Forms.Forms.Init((Context)this, new Bundle());
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch { }

            // Assigned on the calling thread before the background task starts, so
            // WebService.TOKEN_FIREBASE already holds the new token when regFirebaseToken runs.
            WebService.TOKEN_FIREBASE = token;
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    // Each subscription has its own empty catch. A failure on the "all" topic
                    // therefore stops neither the next subscription nor the token registration.
                    Global.SubscribeFCM("all", true);
                }
                catch { }
                try
                {
                    // The second topic is the logged-in staff's Agama value; StaffLogin?. passes
                    // null when nobody is logged in.
                    Global.SubscribeFCM(MelsaFen.App.StaffLogin?.Agama, true);
                }
                catch { }

                try
                {
                    // respons.pesan is only logged; a failed registration is not retried here.
                    ResponseMain respons = await WebService.regFirebaseToken();
                    Global.ShowLog("Update onNewToken: " + respons.pesan);
                }
                catch (Exception ex)
                {
                    Global.ShowLog(ex.ToString());
                }
            });
        }

        // Entry point for each incoming FCM message. ctx is set first because the notification
        // helpers called below build with it.
        public override void OnMessageReceived(RemoteMessage message)
        {
            ctx = this;

            Global.ShowLog("Masuk Received FB");

            bool sendNotif = false;
            try
            {
                // GetNotification() returns null for data-only messages, so reading Body throws,
                // the catch swallows it and sendNotif stays false. A message with a notification
                // payload is shown at once under the fixed notification ID.
                var msgBody = message.GetNotification().Body;
                var msgTitle = message.GetNotification().Title;

                Global.ShowLog("Notification Message Body: " + msgBody);

                SendNotification(msgBody, message.Data, msgTitle, false);
                sendNotif = true;
            }
            catch
            {
            }

            // Always runs. sendNotif tells cekDataFCM whether a notification was already posted,
            // so its fallback branch does not post a second one.
            cekDataFCM(message.Data, sendNotif);
        }

        // Acts on a message's data map. It repeats the Forms init check and the topic
        // subscriptions, then reads the "data" entry and takes the first branch whose torlevex#
        // command that value contains. Matching uses Contains on a lowercased copy, so branch
        // order decides when several commands match. requestlocation is matched but does nothing,
        // which keeps it out of the fallback alert. Errors escaping the main try are logged, and
        // many branches swallow their own.
        public void cekDataFCM(IDictionary<string, string> data, bool isNotif = false)
        {
            try
            {
                if (SQLiteDB.ConnectSQLite().ToLower().Contains("xamarin.forms.init") || SQLiteDB.ConnectSQLite().ToLower().Contains("xamarin.forms.forms.init"))
                {
                    Global.ShowLog("Masuk error xamarin.forms.init ");
                    try
                    {
                        Xamarin.Forms.Forms.Init((Context)this, new Bundle());
                    }
                    catch { }
                }
            }
            catch { }

            // Subscriptions are requested again on every message, not only when the token changes.
            try
            {
                Global.SubscribeFCM("all", true);
            }
            catch { }
            try
            {
                Global.SubscribeFCM(MelsaFen.App.StaffLogin?.Agama, true);
            }
            catch { }

            //Kalo Data Dari Server
            try
            {
                // Keys are matched case-insensitively; if several keys match, the last one
                // enumerated wins. With no such key dataValue stays empty, matches none of the
                // commands and ends in the fallback alert.
                string dataValue = "";
                foreach (var key in data.Keys)
                {
                    if (key.ToLower().Equals("data"))
                    {
                        dataValue = data[key];
                    }
                }

                Global.ShowLog("Data : " + (string.IsNullOrEmpty(dataValue) ? "Kosong" : dataValue));

                // Ping: the current token is fetched again and reported through pushReceicePing on
                // a background task. No notification is shown.
                if (dataValue.ToLower().Contains("torlevex#pingcust"))
                {
                    System.Threading.Tasks.Task.Run(async () =>
                    {
                        try
                        {
                            var token = await Firebase.Messaging.FirebaseMessaging.Instance.GetToken();
                            WebService.TOKEN_FIREBASE = token?.ToString() ?? "";
                            ResponseMain respons = await WebService.pushReceicePing();
                            Global.ShowLog("Result2: " + respons.pesan);
                        }
                        catch (Exception ex)
                        {
                            Global.ShowLog(ex.ToString());
                        }
                    });
                }
                else if (dataValue.ToLower().Contains("torlevex#forcelogout"))
                {
                    // The forced logout runs on a background task: first the server logout for the
                    // current user, then local cleanup. If StaffLogin is null, reading UserName
                    // throws, the catch logs it and no local data is removed.
                    System.Threading.Tasks.Task.Run(async () =>
                    {
                        try
                        {
                            var username = MelsaFen.App.StaffLogin.UserName;
                            await WebService.LogOutUser(username);

                            try
                            {
                                // The current MasterStaff rows are copied into MasterLastLogin
                                // before MasterStaff is cleared. This copy has its own catch, so a
                                // failure here does not stop the deletes below.
                                SQLiteDB.Execute("DELETE FROM MasterLastLogin");
                                SQLiteDB.Execute("INSERT INTO MasterLastLogin SELECT * FROM MasterStaff ");
                            }
                            catch { }

                            // These deletes have no catch of their own. A failure here skips
                            // clearing the in-memory menu, the staffLogin reset and the navigation
                            // home.
                            SQLiteDB.Execute("DELETE FROM MasterStaff");
                            SQLiteDB.Execute("DELETE FROM MasterMenu");
                            try
                            {
                                if (StaticItems.Items_Menu.Count > 0)
                                {
                                    StaticItems.Items_Menu.Clear();
                                }
                            }
                            catch { }

                            StaticItems.selesaiLoadMenu = false;

                            MelsaFen.App.staffLogin = null;
                            MelsaFen.App.ToHomeFromThread();
                        }
                        catch (Exception ex)
                        {
                            Global.ShowLog(ex.ToString());
                        }
                    });

                    // Posted at once on the receiving thread, without waiting for the logout task,
                    // so it can appear before the cleanup has finished.
                    SendNotification("Your Account has been Reseted, please signin again!", data, "Signout User");
                }
                else if (dataValue.ToLower().Contains("torlevex#messagekacab") || dataValue.ToLower().Contains("torlevex#messagebroadcase"))
                {
                    // Kacab and broadcast messages take their text from the "title" and "message"
                    // keys, matched case-insensitively. They open the popup with kode "message"
                    // and also post a type 1 alert that opens ActivityDisplayMessage when tapped.
                    string Title = "";
                    string Message = "";
                    foreach (var key in data.Keys)
                    {
                        if (key.ToLower().Equals("title"))
                        {
                            Title = data[key];
                        }
                        else if (key.ToLower().Equals("message"))
                        {
                            Message = data[key];
                        }
                    }

                    DisplayPopupDialog("message", Title, Message);
                    SendNotificationAlert(Message, data, Title, 1);
                }
                else if (!dataValue.ToLower().Contains("data.ping"))
                {
                    // Reaching here means the value does not contain "data.ping"; such values skip
                    // every command, including the fallback alert.
                    if (dataValue.ToLower().Contains("torlevex#triggerapps"))
                    {
                        // The payload format is torlevex#<command>#<action>#<code>. For example,
                        // "torlevex#triggerapps#adzan#subuh" splits into 4 parts: action "adzan"
                        // at index 2 and code "subuh" at index 3. Missing parts leave the value
                        // empty.
                        var parsingData = dataValue.Split("#");
                        var action = "";
                        var Kode = "";
                        try
                        {
                            if (parsingData.Length > 2)
                            {
                                action = parsingData[2];
                            }
                            if (parsingData.Length > 3)
                            {
                                Kode = parsingData[3];
                            }

                            // adzan acts only when the logged-in staff's Agama equals "islam",
                            // ignoring case. A null StaffLogin throws here, and the empty catch
                            // further down drops the message silently.
                            if (action.ToLower().Equals("adzan"))
                            {
                                string agama = MelsaFen.App.StaffLogin.Agama;
                                if (agama.ToLower().Equals("islam"))
                                {
                                    string Title = "";
                                    string Message = "";

                                    try
                                    {
                                        foreach (var key in data.Keys)
                                        {
                                            if (key.ToLower().Equals("title"))
                                            {
                                                Title = data[key];
                                            }
                                            else if (key.ToLower().Equals("message"))
                                            {
                                                Message = data[key];
                                            }
                                        }

                                        // Kode "subuh" selects player type 1 and any other code
                                        // type 0. A failure to start the player is ignored so that
                                        // the alert still posts.
                                        int tipeAduh = 0;
                                        try
                                        {
                                            if (Kode.ToLower().Equals("subuh"))
                                            {
                                                tipeAduh = 1;
                                            }

                                            PlayerApps.StartAdzan(this, tipeAduh);
                                        }
                                        catch { }

                                        // A type 0 alert opens MainActivity with the data extras,
                                        // stays until dismissed and carries the Dismis action.
                                        SendNotificationAlert(Message, data, Title, 0);
                                    }
                                    catch (Exception ex)
                                    {
                                        Global.ShowLog(ex.ToString());
                                    }

                                    // The popup opens even if reading the keys or posting the
                                    // alert failed, using whatever Title and Message had been read
                                    // by then.
                                    DisplayPopupDialog(action, Title, Message);
                                }
                            }
                            else if (action.ToLower().Equals("quote"))
                            {
                                try
                                {
                                    // LoadDataQuote is async void, so this call returns at its
                                    // first await, and only exceptions thrown before that point
                                    // can reach this catch.
                                    LoadDataQuote(action, data);
                                }
                                catch (Exception ex)
                                {
                                    Global.ShowLog(ex.ToString());
                                }
                            }
                            else
                            {
                                string Title = "";
                                string Message = "";

                                try
                                {
                                    foreach (var key in data.Keys)
                                    {
                                        if (key.ToLower().Equals("title"))
                                        {
                                            Title = data[key];
                                        }
                                        else if (key.ToLower().Equals("message"))
                                        {
                                            Message = data[key];
                                        }
                                    }

                                    // sahur gets a persistent type 0 alert and player type 2.
                                    // Every other action gets a type 1 alert with sound and no
                                    // player.
                                    if (action.ToLower().Equals("sahur"))
                                    {
                                        SendNotificationAlert(Message, data, Title, 0);
                                        try
                                        {
                                            PlayerApps.StartAdzan(this, 2);
                                        }
                                        catch { }
                                    }
                                    else
                                    {
                                        SendNotificationAlert(Message, data, Title, 1);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Global.ShowLog(ex.ToString());
                                }
                                // As with adzan, the popup uses the action name as its kode and
                                // runs even after an earlier failure in this block.
                                DisplayPopupDialog(action, Title, Message);
                            }
                        }
                        catch { }
                    }
                    else if (dataValue.ToLower().Contains("torlevex#datareload"))
                    {
                        // Format torlevex#datareload#<staff|menu>. Any other action does nothing.
                        var parsingData = dataValue.Split("#");
                        var action = "";
                        try
                        {
                            if (parsingData.Length > 2)
                            {
                                action = parsingData[2];
                            }

                            // Both loaders return at once, because each makes its server call on a
                            // background task.
                            if (action.ToLower().Equals("staff"))
                            {
                                LoadDataStaff();
                            }
                            else if (action.ToLower().Equals("menu"))
                            {
                                LoadDataMenu();
                            }
                        }
                        catch { }
                    }
                    else if (dataValue.ToLower().Contains("torlevex#sendchat"))
                    {
                        // Format torlevex#sendchat#<username>. The sender's username is passed on
                        // to the chat screen.
                        var parsingData = dataValue.Split("#");
                        var Username = "";
                        string Title = "";
                        string Message = "";

                        try
                        {
                            foreach (var key in data.Keys)
                            {
                                if (key.ToLower().Equals("title"))
                                {
                                    Title = data[key];
                                }
                                else if (key.ToLower().Equals("message"))
                                {
                                    Message = data[key];
                                }
                            }
                            // Without a third part, Username stays empty and is still passed to
                            // terimaChat.
                            if (parsingData.Length > 2)
                            {
                                Username = parsingData[2];
                            }

                            // isChat true gives a random notification ID, so chat notifications
                            // stack instead of replacing the previous one.
                            SendNotification(Message, data, Title, true);
                            MelsaFen.App.terimaChat(Username);
                        }
                        catch { }
                    }
                    else if (dataValue.ToLower().Contains("torlevex#newbooking"))
                    {
                        string Title = "";
                        string Message = "";

                        try
                        {
                            foreach (var key in data.Keys)
                            {
                                if (key.ToLower().Equals("title"))
                                {
                                    Title = data[key];
                                }
                                else if (key.ToLower().Equals("message"))
                                {
                                    Message = data[key];
                                }
                            }
                           
                            // New bookings read the title and message keys and post a stacking
                            // notification, like sendchat, but trigger nothing else.
                            SendNotification(Message, data, Title, true);
                        }
                        catch { }
                    }
                    else if (dataValue.ToLower().Contains("torlevex#refreshsoalcust"))
                    {
                        try
                        {
                            // The three question tables are emptied here on the receiving thread,
                            // then SyncronUlangDataPertanyaan runs in the background. If it
                            // returns false, the tables are emptied again. The task is not
                            // awaited, so this branch returns before the sync finishes.
                            SQLiteDB.Execute("DELETE FROM MasterSoal");
                            SQLiteDB.Execute("DELETE FROM DetailSoal");
                            SQLiteDB.Execute("DELETE FROM MasterWilayah");
                            System.Threading.Tasks.Task.Run(async () =>
                            {
                                var bisa = await TalsaVex.Utils.MasterData.SyncronUlangDataPertanyaan();
                                if (!bisa)
                                {
                                    SQLiteDB.Execute("DELETE FROM MasterSoal");
                                    SQLiteDB.Execute("DELETE FROM DetailSoal");
                                    SQLiteDB.Execute("DELETE FROM MasterWilayah");
                                }
                            });
                        }
                        catch { }
                    }
                    else if (dataValue.ToLower().Contains("torlevex#requestlocation"))
                    {
                    }
                    else if (dataValue.ToLower().Contains("torlevex#sendnotifdisc"))
                    {
                        // Format torlevex#sendnotifdisc#<code>. The code identifies the discount
                        // request given to terimaPengajuanDisc.
                        var parsingData = dataValue.Split("#");
                        var Kode = "";
                        string Title = "";
                        string Message = "";

                        try
                        {
                            foreach (var key in data.Keys)
                            {
                                if (key.ToLower().Equals("title"))
                                {
                                    Title = data[key];
                                }
                                else if (key.ToLower().Equals("message"))
                                {
                                    Message = data[key];
                                }
                            }
                            // Without a third part, Kode stays empty and is still passed to
                            // terimaPengajuanDisc.
                            if (parsingData.Length > 2)
                            {
                                Kode = parsingData[2];
                            }

                            SendNotification(Message, data, Title, true);
                            MelsaFen.App.terimaPengajuanDisc(Kode);
                        }
                        catch { }
                    }
                    else if (dataValue.ToLower().Contains("torlevex#clearnotif"))
                    {
                        // Called without an argument, CancelNotif gets id 0, which removes every
                        // notification of this app.
                        CancelNotif();
                    }
                    else if (dataValue.ToLower().Contains("torlevex#needapproveizin"))
                    {
                        string Title = "";
                        string Message = "";

                        try
                        {
                            foreach (var key in data.Keys)
                            {
                                if (key.ToLower().Equals("title"))
                                {
                                    Title = data[key];
                                }
                                else if (key.ToLower().Equals("message"))
                                {
                                    Message = data[key];
                                }
                            }
                           
                            // Handled like newbooking: a stacking notification built from the
                            // title and message keys.
                            SendNotification(Message, data, Title, true);
                        }
                        catch { }
                    }
                    else if (dataValue.ToLower().Contains("torlevex#tohome"))
                    {
                        string Title = "";
                        string Message = "";

                        try
                        {
                            foreach (var key in data.Keys)
                            {
                                if (key.ToLower().Equals("title"))
                                {
                                    Title = data[key];
                                }
                                else if (key.ToLower().Equals("message"))
                                {
                                    Message = data[key];
                                }
                            }
                           
                            // Only posts a stacking notification; the data entries travel as
                            // extras to MainActivity if it is tapped.
                            SendNotification(Message, data, Title, true);
                        }
                        catch { }
                    }
                    else
                    {
                        // Fallback for values that match no command. A type 1 alert is shown only
                        // when the message had no notification payload, since otherwise
                        // OnMessageReceived already posted one. This key loop has no inner catch,
                        // so a failure here is logged by the outer catch.
                        if (!isNotif)
                        {
                            string Title = "";
                            string Message = "";

                            foreach (var key in data.Keys)
                            {
                                if (key.ToLower().Equals("title"))
                                {
                                    Title = data[key];
                                }
                                else if (key.ToLower().Equals("message"))
                                {
                                    Message = data[key];
                                }
                            }

                            SendNotificationAlert(Message, data, Title, 1);
                        }
                    }
                }
            }
            catch (Exception exx)
            {
                Global.ShowLog("Ada Error Bro : " + exx.Message);
            }
        }

        // Posts a tappable notification that opens MainActivity with every data entry copied into
        // the intent extras. Non-chat calls reuse MainActivity.NOTIFICATION_ID, so each one
        // replaces the last; chat calls draw a random ID. It wakes the screen through weakLock
        // first and builds with ctx, so ctx must already be set.
        void SendNotification(string messageBody, IDictionary<string, string> data, string title = "FCM Message", bool isChat = false)
        {
            weakLock();

            string CHANNEL_ID = MainActivity.CHANNEL_ID;
            string ChannelGroup = "com.torlevex.salesnotif";
            int lastNotifId = MainActivity.NOTIFICATION_ID;

            CekpandingNotif();
            if (isChat)
            {
                Random rnd = new Random();
                // Random.Next excludes its upper bound, so IDs run from 10000 to 99998. Two chats
                // that draw the same ID replace each other.
                lastNotifId = rnd.Next(10000, 99999);
            }

            try
            {
                var intent = new Intent(this, typeof(MainActivity));
                // ClearTop with SingleTop reuses a running MainActivity instead of stacking a new
                // one. NewTask is needed to start an activity from a service context.
                intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.SingleTop);
                foreach (var key in data.Keys)
                {
                    intent.PutExtra(key, data[key]);
                    if (key.ToLower().Equals("data"))
                    {
                        ChannelGroup = getGroupFromKode(data[key]);
                    }
                }

                if (!CHANNEL_ID.Equals(MainActivity.CHANNEL_ID))
                {
                    CreateChannel(CHANNEL_ID);
                }

                // The notification ID doubles as the request code, which keeps chat pending
                // intents distinct. From Android 12 (S) an explicit mutability flag is expected,
                // hence Immutable there. OneShot lets the intent fire only once.
                var pendingIntent = PendingIntent.GetActivity(this, lastNotifId, intent, Build.VERSION.SdkInt >= BuildVersionCodes.S ? PendingIntentFlags.Immutable | PendingIntentFlags.OneShot :
                                                      PendingIntentFlags.OneShot);

                // Builds an android.resource URI from the package name and the resource ID held in
                // ActivityDisplayMessage.Notsound.
                var defaultSoundUri = Android.Net.Uri.Parse("android.resource://" + Android.App.Application.Context.PackageName + "/" + ActivityDisplayMessage.Notsound.ToString());

                var notificationBuilder = new NotificationCompat.Builder(ctx, CHANNEL_ID)
                                                        .SetSmallIcon(Resource.Drawable.notificon)
                                                        .SetLargeIcon(BitmapFactory.DecodeResource(ctx.Resources, Resource.Drawable.notificon))
                                                        .SetContentTitle(title)
                                                        .SetContentText(messageBody)
                                                        .SetStyle(new NotificationCompat.BigTextStyle().BigText(messageBody))
                                                        .SetAutoCancel(true)
                                                        .SetContentIntent(pendingIntent)
                                                        ;
                try
                {
                    // Uses MainActivity.Pattern rather than this class's Pattern. A failure leaves
                    // the notification without a vibration pattern.
                    notificationBuilder.SetVibrate(MainActivity.Pattern);
                }
                catch { }

                notificationBuilder.SetSound(defaultSoundUri);
                    

                var notificationManager = NotificationManagerCompat.From(this);
                // Notify with an ID that is already showing replaces that notification.
                notificationManager.Notify(lastNotifId, notificationBuilder.Build());
            }
            catch (Exception ex)
            {
                Global.ShowLog("Masuk sini: " + ex.Message +" <> "+ex.StackTrace);
            }
        }

        // Posts an alert in one of two styles. Type 0 wakes the screen, opens MainActivity with
        // the data extras, uses the fixed NOTIFICATION_ID, stays after tapping and has a Dismis
        // action. Any other type opens ActivityDisplayMessage with Title, Message and Kode "notif"
        // under a random ID from 1000 to 9998. Only type 1 also gets the sound and auto-cancel, so
        // type 2, for example, would still get the Dismis action.
        public void SendNotificationAlert(string messageBody, IDictionary<string, string> data, string title = "FCM Message", int type = 0)
        {
            int lastNotifId = MainActivity.NOTIFICATION_ID;
            string ChannelGroup = "com.torlevex.salesnotif";
            string CHANNEL_ID = MainActivity.CHANNEL_ID;

            CekpandingNotif();
            try {
                Intent notifIntent = new Intent(this, typeof(MainActivity));
                if (type == 0)
                {
                    weakLock();
                    notifIntent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.SingleTop);
                    foreach (var key in data.Keys)
                    {
                        notifIntent.PutExtra(key, data[key]);
                        if (key.ToLower().Equals("data"))
                        {
                            ChannelGroup = getGroupFromKode(data[key]);
                        }
                    }
                } 
                else
                {
                    Random rnd = new Random();
                    lastNotifId = rnd.Next(1000, 9999);

                    notifIntent = new Intent(this, typeof(ActivityDisplayMessage));
                    notifIntent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.SingleTop);
                    notifIntent.PutExtra("Title", title);
                    notifIntent.PutExtra("Message", messageBody);
                    notifIntent.PutExtra("Kode", "notif");

                    foreach (var key in data.Keys)
                    {
                        if (key.ToLower().Equals("data"))
                        {
                            ChannelGroup = getGroupFromKode(data[key]);
                            break;
                        }
                    }
                }

                if (!CHANNEL_ID.Equals(MainActivity.CHANNEL_ID))
                {
                    CreateChannel(CHANNEL_ID);
                }

                var pendingIntent = PendingIntent.GetActivity(this, lastNotifId, notifIntent, Build.VERSION.SdkInt >= BuildVersionCodes.S ? PendingIntentFlags.Immutable | PendingIntentFlags.OneShot :
                                                       PendingIntentFlags.OneShot);

                // The Dismis action broadcasts to ReceiverDismisAdzan. Request code 0 with
                // UpdateCurrent makes every alert share one pending broadcast, which is updated on
                // each call.
                Intent actionIntent = new Intent(this, typeof(ReceiverDismisAdzan));

                var actionPendingIntent = PendingIntent.GetBroadcast(this, 0, actionIntent, Build.VERSION.SdkInt >= BuildVersionCodes.S ? PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent :
                                                      PendingIntentFlags.UpdateCurrent);

                var defaultSoundUri = Android.Net.Uri.Parse("android.resource://" + Android.App.Application.Context.PackageName + "/" + ActivityDisplayMessage.Notsound.ToString());

                // The builder uses this, but the large icon still reads ctx.Resources, so ctx must
                // be set here too.
                var notificationBuilder = new NotificationCompat.Builder(this, CHANNEL_ID)
                                                        .SetSmallIcon(Resource.Drawable.notificon)
                                                        .SetLargeIcon(BitmapFactory.DecodeResource(ctx.Resources, Resource.Drawable.notificon))
                                                        .SetContentTitle(title)
                                                        .SetContentText(messageBody)
                                                        .SetStyle(new NotificationCompat.BigTextStyle().BigText(messageBody))
                                                        .SetContentIntent(pendingIntent)
                                                        ;
                try
                {
                    notificationBuilder.SetVibrate(MainActivity.Pattern);
                }
                catch { }

                if (type == 1)
                {
                    notificationBuilder.SetSound(defaultSoundUri)
                                        .SetAutoCancel(true);
                }
                else
                {
                    // Without auto-cancel, tapping leaves the notification in place until Dismis
                    // is pressed or it is cleared.
                    notificationBuilder
                        .AddAction(0, "Dismis", actionPendingIntent)
                        .SetAutoCancel(false);
                }

                var notificationManager = NotificationManagerCompat.From(this);
                notificationManager.Notify(lastNotifId, notificationBuilder.Build());
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error : "+ex.Message);
            }
        }

        // Starts ActivityDisplayMessage straight from the service with Title, Message and Kode
        // extras. NewTask is needed because a service has no activity task, and SingleTop reuses
        // the activity when it is already on top. Any failure is only logged.
        public void DisplayPopupDialog(string kode, string title, string message)
        {
            try
            {
                Global.ShowLog("Jalankan Dialog");
                var intentMall = new Intent(ctx, typeof(ActivityDisplayMessage));
                intentMall.SetFlags(ActivityFlags.SingleTop | ActivityFlags.NewTask);

                intentMall.PutExtra("Title", title);
                intentMall.PutExtra("Message", message);
                intentMall.PutExtra("Kode", kode);
                this.StartActivity(intentMall);
                Global.ShowLog("Selesai Jalankan Dialog");
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Show : " + ex.Message);
            }
        }

        public void CekpandingNotif()
        {
        }

        // An id of 0 means cancel all, so a notification whose own ID is 0 cannot be cancelled
        // alone through this method.
        public void CancelNotif(int id = 0)
        {
            NotificationManagerCompat notificationmanagercompat = NotificationManagerCompat.From(this);

            if (id == 0)
            {
                notificationmanagercompat.CancelAll();
            }
            else
            {
                notificationmanagercompat.Cancel(id);
            }
        }

        // Turns a payload into a channel name from its first two parts. For example,
        // "torlevex#sendchat#budi" becomes "torlevex_sendchat". A value with no '#' makes index 1
        // throw, and the input is returned unchanged.
        public string getChannelFromKode(string kode)
        {
            string result = kode;

            try
            {
                var parsingData = kode.Split("#");
                result = parsingData[0] + "_" + parsingData[1];
            }
            catch { }

            return result;
        }

        // Same parsing as getChannelFromKode. For example, "torlevex#newbooking" becomes
        // "com.torlevex.newbooking". A value with no '#' is returned unchanged.
        public string getGroupFromKode(string kode)
        {
            string result = kode;
            try
            {
                var parsingData = kode.Split("#");
                result = "com." + parsingData[0] + "." + parsingData[1];
            }
            catch { }

            return result;
        }

        // Creates a channel whose ID and visible name are both channelName, with lights, vibration
        // from Pattern and a null sound, so notifications on it play no channel sound. Below
        // Android 8.0 channels do not exist, and it returns at once.
        public void CreateChannel(string channelName)
        {
            try
            {
                if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                {
                    return;
                }

                var notificationChannel = new NotificationChannel(channelName, channelName, NotificationImportance.Default)
                {
                    Description = "Channel For " + channelName,
                };
                notificationChannel.EnableLights(true);
                 notificationChannel.EnableVibration(true);
                notificationChannel.SetVibrationPattern(Pattern);
                try
                {
                    notificationChannel.SetSound(null, null);//MUTING PUsh
                }
                catch { }

                NotificationManager mNotificationManager = (NotificationManager)GetSystemService(NotificationService);
                mNotificationManager.CreateNotificationChannel(notificationChannel);
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Set Channel " + ex.Message);
            }
        }

        public void CloseNotifLocation()
        {
            try
            {
                NotificationManagerCompat notificationmanagercompat = NotificationManagerCompat.From(this);
                // MainActivity.REQUEST_LOCATION_ID is the fixed ID of the location notification, so
                // this removes only that one.
                notificationmanagercompat.Cancel(MainActivity.REQUEST_LOCATION_ID);
            }
            catch { }
        }

        // Refreshes the menu for the logged-in staff on a background task, but only when both
        // UserName and Password are non-empty. The request sends the staff's Jabatan as params[0].
        // On a success status with at least one item, MasterMenu and StaticItems.Items_Menu are
        // cleared and refilled, and each item is also passed to simpanTLocal. An empty or failed
        // reply keeps the current menu.
        void LoadDataMenu()
        {
            try
            {
                if (StaticItems.CekNotEmpty(MelsaFen.App.StaffLogin?.UserName))
                {
                    if (StaticItems.CekNotEmpty(MelsaFen.App.StaffLogin?.Password))
                    {
                        System.Threading.Tasks.Task.Run(async () =>
                        {
                            try
                            {
                                var param = new Dictionary<string, string>() {
                                    {"params[0]", MelsaFen.App.StaffLogin?.Jabatan  },
                                };
                                ModulAkses respons = await WebService.PostApiLoad<ModulAkses>("PAGEMENU", param, false);
                                // Success is read from the static WebService.pesan after the
                                // await, not from respons.
                                if (WebService.pesan.ToLower().Equals("success"))
                                {
                                    Global.ShowLog("modul akses : " + respons.result.Count);
                                    if (respons.result.Count > 0)
                                    {
                                        SQLiteDB.Execute("DELETE FROM MasterMenu");
                                        StaticItems.Items_Menu.Clear();
                                        foreach (ModulAkses modulAkses in respons.result)
                                        {
                                            StaticItems.Items_Menu.Add(modulAkses);
                                            simpanTLocal(modulAkses);
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        });
                    }
                }
            }
            catch { }
        }

        // Repeats the login request in the background with the stored UserName and Password. On
        // success with at least one record, the first record is saved through simpanStaff. Other
        // records are ignored, and a failure leaves the stored staff unchanged.
        void LoadDataStaff()
        {
            try
            {
                if (StaticItems.CekNotEmpty(MelsaFen.App.StaffLogin?.UserName))
                {
                    if (StaticItems.CekNotEmpty(MelsaFen.App.StaffLogin?.Password))
                    {
                        System.Threading.Tasks.Task.Run(async () =>
                        {
                            try
                            {
                                var param = new Dictionary<string, string>() {
                                    {"params[0]", MelsaFen.App.StaffLogin?.UserName  },
                                    {"params[1]", MelsaFen.App.StaffLogin?.Password  },
                                };
                                Sales respons = await WebService.PostApiLoad<Sales>("ACTIVITYLOGIN", param, false);
                                Global.ShowLog("Pesan: " + WebService.pesan);
                                if (WebService.pesan.ToLower().Equals("success") && respons.result.Count > 0)
                                {
                                    await simpanStaff(respons.result[0]);
                                }
                            }
                            catch
                            {
                            }
                        });
                    }
                }
            }
            catch { }
        }

        // Copies the Sales values into a new MasterStaff, builds a query keyed on UserName with
        // createQueryLite mode 2, runs it, and makes the copy the current staffLogin. It contains
        // no await, so it finishes synchronously. staffLogin changes only if Execute did not
        // throw.
        private async Task simpanStaff(Sales sales)
        {
            try
            {
                MasterStaff masterMenu = (MasterStaff)SQLiteDB.CopyObjectValue(sales, new MasterStaff());
                string query1 = SQLiteDB.createQueryLite(masterMenu, new string[] { "UserName" }, 2, "MasterStaff");
                int jmlData = SQLiteDB.Execute(query1);
                MelsaFen.App.staffLogin = masterMenu;
                Global.ShowLog("Sukses Simpan(" + jmlData + ") : " + query1);
            }
            catch (Exception ex)
            {
                Global.ShowLog("Gagal Simpan : " + ex.Message);
            }
        }

        // Shows one quote as a type 1 alert plus a popup. RandQuote takes an unshown quote and
        // marks it shown. If none is left, pages are fetched from the server with the newest
        // stored TglEntry, and a failed page resets TglShow on every row so old quotes can be
        // drawn again. Being async void, it cannot be awaited, and its exceptions are logged here.
        public async void LoadDataQuote(string Kode,IDictionary<string, string> data)
        {
            string last;
            try
            {
                MasterQuote rQ = RandQuote();
                if (rQ == null)
                {
                    last = GetLastQuote();
                    await System.Threading.Tasks.Task.Run(async () =>
                    {
                        int page = 1;
                        // Paging continues while the last page held 50 or more items; pages of 50,
                        // 50 and 12 fetch pages 1 to 3 and stop. A page that fails or is empty
                        // returns false, triggers the reset and leaves jmlQuoteServer at 0, which
                        // ends the loop.
                        do
                        {
                            bool bisaGetQuote = await getQuoteFromServer(last, page);
                            if (!bisaGetQuote)
                            {
                                //Reset Show
                                SQLiteDB.DBLite.Execute(" UPDATE MasterQuote SET TglShow = '' ");
                            }
                            page++;
                        } while (jmlQuoteServer >= 50);
                    });

                    // Second draw after the refill. It can still be null if the table is empty,
                    // which leads to the "Quote masih Kosong" alert.
                    rQ = RandQuote();
                }

                if (rQ != null)
                {
                    string Pesan = rQ.QuoteIndo;
                    // Setting BAHASA0001: an empty value or "0" keeps QuoteIndo, and any other
                    // value switches to QuoteIngris.
                    string BHS = SQLiteDB.GetSetting("BAHASA0001", 0);
                    Global.ShowLog("BHS : "+ BHS);
                    if (StaticItems.CekNotEmpty(BHS) && !BHS.Equals("0"))
                    {
                        Pesan = rQ.QuoteIngris;
                    }

                    SendNotificationAlert(Pesan, data, rQ.Quoters, 1);
                    try
                    {
                        // Opens the popup with the quoter as title and Kode set to the incoming
                        // action. ClearTop is added here, unlike in DisplayPopupDialog.
                        var intentMall = new Intent(ctx, typeof(ActivityDisplayMessage));
                        intentMall.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.SingleTop);

                        intentMall.PutExtra("Title", rQ.Quoters);
                        intentMall.PutExtra("Message", Pesan);
                        intentMall.PutExtra("Kode", Kode);
                        this.StartActivity(intentMall);
                    }
                    catch (Exception ex)
                    {
                        Global.ShowLog("Error Show LoadDataQuote Dialog : " + ex.Message);
                    }
                }
                else
                {
                    SendNotificationAlert("Quote masih Kosong", data, "Info", 1);
                }
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Show LoadDataQuote : " + ex.Message);
            }
        }

        // Requests one page of quotes with LastTglENtry and the page number, saves each quote
        // returned, and returns true only for a success status with at least one item. ulang
        // counts the retries left: with the default 1, a status other than success or "no
        // internet" asks once more, so each page gets at most two requests. "no internet", an
        // empty page and any exception return false without a retry.
        public async Task<bool> getQuoteFromServer(string LastTglENtry, int page = 1, int ulang = 1)
        {
            try
            {
                // Cleared first so that a failed or empty request leaves 0 for the paging loop in
                // LoadDataQuote.
                jmlQuoteServer = 0;
                var param = new Dictionary<string, string>() {
                                        { "params[0]", LastTglENtry},
                                        { "params[1]", page + ""},
                                    };
                Quote respons = await WebService.PostApiLoad<Quote>("MASTERQUOTENEW", param, false);
                if (WebService.pesan.ToLower().Equals("success"))
                {
                    Global.ShowLog("QuoteData : " + respons.result.Count);
                    jmlQuoteServer = respons.result.Count;
                    if (respons.result.Count > 0)
                    {
                        foreach (Quote quote in respons.result)
                        {
                            await simpanQuote(quote);
                        }
                        return true;
                    }
                }
                else if (WebService.pesan.ToLower().Equals("no internet"))
                {
                    Global.ShowLog("No Internet");
                }
                else if (ulang > 0)
                {
                    // Any reply other than success or "no internet" asks for the same page again,
                    // ulang more times.
                    return await getQuoteFromServer(LastTglENtry, page, ulang - 1);
                }
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Show getQuoteFromServer : " + ex.Message);
            }

            return false;
        }

        // Upserts one quote by Kode. createQueryLiteAll yields select, insert and update
        // statements; the select checks for an existing row, and the update runs if one exists,
        // otherwise the insert. It has no await and so runs synchronously. A failure is logged,
        // and the caller moves on to the next quote.
        private async Task simpanQuote(Quote quote)
        {
            try
            {
                MasterQuote masterQuote = (MasterQuote)SQLiteDB.CopyObjectValue(quote, new MasterQuote());
                DataQuerySQLLite query1 = SQLiteDB.createQueryLiteAll(masterQuote, new string[] { "Kode" }, "MasterQuote");
                string selectmenu = query1.select;
                List<MasterQuote> mps = SQLiteDB.DBLite.Query<MasterQuote>(query1.select);
                string insertmenu = query1.insert;
                if (mps.Count > 0)
                {
                    insertmenu = query1.update;
                }
                int jmlData = SQLiteDB.Execute(insertmenu);
                Global.ShowLog("Sukses Simpan Quote(" + jmlData + ") ");
            }
            catch (Exception ex)
            {
                Global.ShowLog("Gagal Simpan : " + ex.Message);
            }
        }

        // Draws one quote with an empty TglShow, meaning not yet shown, in random order. It stamps
        // TglShow with the current local time as yyyy-MM-dd HH:mm:ss so the quote is not drawn
        // again until a reset. Returns null when no such row exists or the query fails.
        public MasterQuote RandQuote()
        {
            MasterQuote result = null;
            try
            {
                List<MasterQuote> mps = SQLiteDB.DBLite.Query<MasterQuote>("SELECT * FROM MasterQuote WHERE TglShow ='' order by RANDOM() LIMIT 1 ");
                Global.ShowLog("Jumlah Quote : " + mps.Count);
                if (mps.Count > 0)
                {
                    foreach (var item in mps)
                    {
                        result = item;
                    }

                    // If this update throws, the catch still returns the quote already drawn, but
                    // the quote stays unshown and can be drawn again.
                    SQLiteDB.DBLite.Execute(" UPDATE MasterQuote SET TglShow = ? WHERE Kode = ? ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), result.Kode);
                }
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Show RandQuote : " + ex.Message);
            }

            return result;
        }

        // Returns the TglEntry of the row that sorts highest on TglEntry. It returns an empty
        // string when the table is empty or the query fails. LoadDataQuote sends this value as
        // params[0].
        public string GetLastQuote()
        {
            string result = "";
            try
            {
                List<MasterQuote> mps = SQLiteDB.DBLite.Query<MasterQuote>("SELECT * FROM MasterQuote Order By TglEntry DESC LIMIT 1 ");
                Global.ShowLog("Jumlah Quote : " + mps.Count);
                if (mps.Count > 0)
                {
                    foreach (var item in mps)
                    {
                        result = item.TglEntry;
                    }
                }
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Show : " + ex.Message);
            }

            return result;
        }
        
        // On Android 8.0 (API 26) and later, the first call creates a screen-dim wake lock with
        // AcquireCausesWakeup and acquires it, which turns the screen on, then releases it
        // straight away. Later calls find the field already set and go straight to Release. Errors
        // are ignored, and older versions do nothing.
        public void weakLock()
        {
            try
            {
                if ((int)Android.OS.Build.VERSION.SdkInt < 26)
                {
                    return;
                }
                if (screenWakeLock == null)
                {
                    PowerManager powerManager = (PowerManager)ctx.GetSystemService(Context.PowerService);
                    screenWakeLock = powerManager.NewWakeLock(WakeLockFlags.ScreenDim | WakeLockFlags.AcquireCausesWakeup, "ScreenLock tag from AlarmListener");
                    screenWakeLock.Acquire();
                }
                screenWakeLock.Release();
            }
            catch { }
        }
    }
}
