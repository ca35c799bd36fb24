// Stand-in of the Android host (not Android code): Firebase Cloud Messaging on this device. The
// token is made here on first use (as FCM does, the app's FirebaseMessagingService then gets
// OnNewToken); topics are recorded; Deliver hands a push to the app's service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Firebase.Messaging;

namespace Android.Host
{
    public static class Push
    {
        static readonly object gate = new object();
        static string token;
        public static readonly HashSet<string> Topics = new HashSet<string>();

        public static string Token { get { lock (gate) return token; } }

        internal static string GetToken()
        {
            string made;
            lock (gate)
            {
                if (token != null) return token;
                token = made = Settings.DeviceId + ":" + Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            }
            Log.Print("FCM", "new token " + made);
            var service = Service();
            if (service != null) Task.Run(() => service.OnNewToken(made));
            return made;
        }

        internal static void DeleteToken()
        {
            lock (gate) token = null;
            Log.Print("FCM", "token deleted");
        }

        internal static void Subscribe(string topic, bool subscribe)
        {
            lock (Topics) { if (subscribe) Topics.Add(topic); else Topics.Remove(topic); }
            Log.Print("FCM", (subscribe ? "subscribed " : "unsubscribed ") + topic);
        }

        /// <summary>Delivers a push (an FCM send payload) to the app's FirebaseMessagingService, on a
        /// worker thread as FCM does; returns when the service has handled it.</summary>
        public static void Deliver(string payloadJson)
        {
            var service = Service() ?? throw new InvalidOperationException("the app has no FirebaseMessagingService");
            Log.Print("FCM", "push " + payloadJson);
            Task.Run(() => service.OnMessageReceived(RemoteMessage.FromPayload(payloadJson))).GetAwaiter().GetResult();
        }

        static FirebaseMessagingService Service()
        {
            var type = Launcher.App?.GetTypes().FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract);
            return type == null ? null : (FirebaseMessagingService)Activator.CreateInstance(type);
        }
    }
}
