using System;

using Android.App;
using Android.Content;
using AndroidX.Core.App;

namespace TalsaVex.Droid
{
    /// <summary>
    /// The "Dismis" action of the sticky adzan / sahur notification: stops the sound and removes
    /// the notification, which the user cannot swipe away.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class ReceiverDismisAdzan : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            PlayerApps.StopAdzan();

            try
            {
                // The sticky alert is posted under the shared MainActivity.NOTIFICATION_ID.
                NotificationManagerCompat.From(context).Cancel(MainActivity.NOTIFICATION_ID);
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Dismis Adzan : " + ex.Message);
            }
        }
    }
}
