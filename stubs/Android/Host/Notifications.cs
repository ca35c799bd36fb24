// Stand-in of the Android host (not Android code): the notification shade and the alarm service.
// Posted notifications are kept (a new one with the same id replaces the old) and printed; Tap
// sends the content intent (or an action's) as the user's tap would. Alarms are recorded only.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Android.Host
{
    public static class Notifications
    {
        public static readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();
        static readonly List<Notification> shown = new List<Notification>();

        public static List<Notification> Shown { get { lock (shown) return shown.ToList(); } }

        internal static void Notify(int id, Notification n)
        {
            n.Id = id;
            lock (shown) { shown.RemoveAll(x => x.Id == id); shown.Add(n); }
            Log.Print("NOTIFY", "#" + id + " " + n.Title + " | " + n.Text + (n.Actions.Count > 0 ? " [" + string.Join(", ", n.Actions.Select(a => a.Title)) + "]" : ""));
        }

        internal static void Cancel(int id) { lock (shown) shown.RemoveAll(x => x.Id == id); }
        internal static void CancelAll() { lock (shown) shown.Clear(); }

        /// <summary>Taps the notification (or, with action, that action's button).</summary>
        public static void Tap(Notification n, string action = null)
        {
            var intent = action == null ? n.ContentIntent : n.Actions.First(a => a.Title == action).ActionIntent;
            Log.Print("NOTIFY", "tap #" + n.Id + (action == null ? "" : " " + action));
            if (action == null && n.AutoCancel) Cancel(n.Id);
            intent?.Send();
        }
    }

    public static class Alarms
    {
        public class Alarm
        {
            public AlarmType Type;
            public DateTimeOffset First;
            public TimeSpan Interval;
            public PendingIntent Operation;
        }

        static readonly List<Alarm> set = new List<Alarm>();
        public static List<Alarm> List { get { lock (set) return set.ToList(); } }

        internal static void Set(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
        {
            var alarm = new Alarm { Type = type, First = DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis).ToLocalTime(), Interval = TimeSpan.FromMilliseconds(intervalMillis), Operation = operation };
            lock (set)
            {
                set.RemoveAll(a => a.Operation.Intent.Component == operation.Intent.Component && a.Operation.RequestCode == operation.RequestCode);
                set.Add(alarm);
            }
            Log.Print("ALARM", operation.Intent.Component?.Name + " from " + alarm.First.ToString("yyyy-MM-dd HH:mm") + " every " + alarm.Interval);
        }
    }
}
