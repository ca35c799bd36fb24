// Stand-in of Xamarin.Firebase.Messaging and Xamarin.GooglePlayServices.Tasks (Firebase.Messaging,
// Android.Gms.Tasks, Android.Gms.Extensions): only what the app calls. The token and the topics
// are kept by the host (Android.Host.Push); a push is delivered by calling the app service's
// OnMessageReceived with a RemoteMessage (Android.Host.Push.Deliver does that).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Android.Host;

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnNewToken(string token) { }
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        readonly Notification notification;

        public RemoteMessage(IDictionary<string, string> data, string title = null, string body = null)
        {
            Data = data ?? new Dictionary<string, string>();
            if (title != null || body != null) notification = new Notification(title, body);
        }

        /// <summary>Builds the message a device gets from an FCM send payload
        /// ({"to":…, "notification":{"title","body"}, "data":{…}}).</summary>
        public static RemoteMessage FromPayload(string json)
        {
            var root = JsonDocument.Parse(json).RootElement;
            var data = new Dictionary<string, string>();
            if (root.TryGetProperty("data", out var d))
                foreach (var p in d.EnumerateObject()) data[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
            if (!root.TryGetProperty("notification", out var n)) return new RemoteMessage(data);
            string Get(string name) => n.TryGetProperty(name, out var v) ? v.GetString() : null;
            return new RemoteMessage(data, Get("title") ?? "", Get("body") ?? "");
        }

        public IDictionary<string, string> Data { get; }

        /// <summary>The notification part, or null for a data-only message.</summary>
        public Notification GetNotification() => notification;

        public class Notification
        {
            internal Notification(string title, string body) { Title = title; Body = body; }
            public string Title { get; }
            public string Body { get; }
        }
    }

    public class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        public Android.Gms.Tasks.Task SubscribeToTopic(string topic) => Android.Gms.Tasks.Task.Run(() => { Push.Subscribe(topic, true); return null; });
        public Android.Gms.Tasks.Task UnsubscribeFromTopic(string topic) => Android.Gms.Tasks.Task.Run(() => { Push.Subscribe(topic, false); return null; });
        public Android.Gms.Tasks.Task GetToken() => Android.Gms.Tasks.Task.Run(() => new Java.Lang.String(Push.GetToken()));
        public Android.Gms.Tasks.Task DeleteToken() => Android.Gms.Tasks.Task.Run(() => { Push.DeleteToken(); return null; });
    }
}

namespace Android.Gms.Tasks
{
    public class Task : Java.Lang.Object
    {
        internal System.Threading.Tasks.Task<Java.Lang.Object> Inner;

        internal static Task Run(Func<Java.Lang.Object> work) => new Task { Inner = System.Threading.Tasks.Task.Run(work) };
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        public static TaskAwaiter<Java.Lang.Object> GetAwaiter(this Android.Gms.Tasks.Task task) => task.Inner.GetAwaiter();
    }
}
