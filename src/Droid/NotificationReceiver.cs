using Android.App;
using Android.Content;

namespace TalsaVex.Droid
{
    /// <summary>
    /// Target of the hourly alarm that MainActivity.myAlarm sets from 08:01.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class NotificationReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Global.ShowLog("Alarm NotificationReceiver " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
        }
    }
}
