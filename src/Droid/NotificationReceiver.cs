using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;

namespace TalsaVex.Droid
{
    /// <summary>
    /// Target of the hourly alarm that MainActivity.myAlarm sets from 08:01. Reminds the signed-in
    /// staff of their follow-ups and billing; a tap opens MainActivity with the "paket" extra that
    /// processIntent maps to page 3 or 4. A page missing from the staff's stored menu gets no
    /// reminder, so nothing is posted after logout.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class NotificationReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Global.ShowLog("Alarm NotificationReceiver " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm"));

            SendNotifPaket(context, "3", MainActivity.NOTIFICATION_ID + 3, "torlevex#notiffollowup", "Follow Up", "Sudah waktunya follow up customer anda");
            SendNotifPaket(context, "4", MainActivity.NOTIFICATION_ID + 4, "torlevex#notifpenagihan", "Penagihan", "Sudah waktunya penagihan customer anda");
        }

        // Each reminder keeps its own ID, so the next hour's replaces it instead of adding another.
        void SendNotifPaket(Context context, string kodeMenu, int idNotif, string paket, string title, string messageBody)
        {
            try
            {
                List<MasterMenu> menu = SQLiteDB.DBLite.Query<MasterMenu>("SELECT * FROM MasterMenu WHERE Kode = ? ", kodeMenu);
                if (menu.Count <= 0)
                {
                    return;
                }

                var notifIntent = new Intent(context, typeof(MainActivity));
                notifIntent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.SingleTop);
                notifIntent.PutExtra("paket", paket);

                var pendingIntent = PendingIntent.GetActivity(context, idNotif, notifIntent, Build.VERSION.SdkInt >= BuildVersionCodes.S ? PendingIntentFlags.Immutable | PendingIntentFlags.OneShot :
                                                      PendingIntentFlags.OneShot);

                var notificationBuilder = new NotificationCompat.Builder(context, MainActivity.CHANNEL_ID)
                                                        .SetSmallIcon(Resource.Drawable.notificon)
                                                        .SetContentTitle(title)
                                                        .SetContentText(messageBody)
                                                        .SetStyle(new NotificationCompat.BigTextStyle().BigText(messageBody))
                                                        .SetAutoCancel(true)
                                                        .SetContentIntent(pendingIntent)
                                                        ;

                NotificationManagerCompat.From(context).Notify(idNotif, notificationBuilder.Build());
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Alarm Notif : " + ex.Message);
            }
        }
    }
}
