/*
 * Checks runtime permissions through Xamarin.Essentials, requests them when needed, and reports
 * the result as a return value and, optionally, as a status word passed to a Command. CekRequest
 * maps one of the integer constants to a permission type and hands it to the static
 * CheckAndRequestPermissionAsync. The instance overload does the same work but creates the
 * permission object itself. Notification access is not read through Essentials: the Notif key
 * calls Global.CekEnableNotif on Android and reports Granted.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;
using System;
using System.Threading.Tasks;
using TalsaVex;

namespace MelsaFen.EvraRex
{
    public class RFPermission
    {
        /// <summary>
        /// Keys accepted by CekRequest. Any other value returns PermissionStatus.Unknown without
        /// checking or prompting.
        /// </summary>
        public const int Storage = 1,
                         Camera = 2,
                         Location = 3,
                         LocationWhenInUse = 4,
                         Microphone = 5,
                         Notif = 6;

        public async static Task<PermissionStatus> CekRequest(int requestId,Command action = null)
        {
            if(requestId == Storage)
            {
                var status = await CheckAndRequestPermissionAsync<StorageWrite>(new StorageWrite(),action);
                return status;
            }
            else if(requestId == Camera)
            {
                var status = await CheckAndRequestPermissionAsync<Camera>(new Camera(),action);
                return status;
            }
            else if (requestId == Location)
            {
                // Location maps to the always-on permission, while LocationWhenInUse covers
                // foreground-only access.
                var status = await CheckAndRequestPermissionAsync<LocationAlways>(new LocationAlways(), action);
                return status;
            }
            else if (requestId == LocationWhenInUse)
            {
                var status = await CheckAndRequestPermissionAsync<LocationWhenInUse>(new LocationWhenInUse(), action);
                return status;
            }
            else if (requestId == Microphone)
            {
                var status = await CheckAndRequestPermissionAsync<Microphone>(new Microphone(), action);
                return status;
            }
            else if (requestId == Notif)
            {
                // Returns Granted on every platform without reading any status, so callers cannot
                // tell from the result whether notifications are enabled.
                if(DeviceInfo.Platform == DevicePlatform.Android)
                {
                    Global.CekEnableNotif();
                }
                return PermissionStatus.Granted;
            }
            return PermissionStatus.Unknown;
        }

        public static async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission, Command action = null)
            where T : BasePermission
        {
            var status = await permission.CheckStatusAsync();
            // On iOS, a status other than Granted is returned as read, without a request.
            // Elsewhere RequestAsync prompts, and its result replaces the status.
            if (status != PermissionStatus.Granted && DeviceInfo.Platform != DevicePlatform.iOS)
            {
                if (permission.ShouldShowRationale())
                {
                }

                status = await permission.RequestAsync();
            }
            // The Command receives a word, not the enum: Granted, Denied, Disabled or Restricted,
            // and "Belum" for Unknown or any other status. For example, a denied request executes
            // the command with "Denied" and returns PermissionStatus.Denied.
            if (action != null)
            {
                string hasil = "Belum";
                if (status == PermissionStatus.Granted)
                {
                    hasil = "Granted";
                }
                else if (status == PermissionStatus.Denied)
                {
                    hasil = "Denied";
                }
                else if (status == PermissionStatus.Disabled)
                {
                    hasil = "Disabled";
                }
                else if (status == PermissionStatus.Restricted)
                {
                    hasil = "Restricted";
                }
                action.Execute(hasil);
            }
            return status;
        }
        /// <summary>
        /// Same flow as the static overload, but it needs an RFPermission instance and builds T
        /// through Activator.CreateInstance. T must therefore have a public parameterless
        /// constructor, or a MissingMethodException is thrown before any check.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(Command action = null)
            where T : BasePermission
        {
            Type t = typeof(T);

            T akses = (T)Activator.CreateInstance(t);
            var status = await akses.CheckStatusAsync();
            if (status != PermissionStatus.Granted && DeviceInfo.Platform != DevicePlatform.iOS)
            {
                if (akses.ShouldShowRationale())
                {
                }

                status = await akses.RequestAsync();
            }
            if (action != null)
            {
                string hasil = "Belum";
                if (status == PermissionStatus.Granted)
                {
                    hasil = "Granted";
                }
                else if (status == PermissionStatus.Denied)
                {
                    hasil = "Denied";
                }
                else if (status == PermissionStatus.Disabled)
                {
                    hasil = "Disabled";
                }
                else if (status == PermissionStatus.Restricted)
                {
                    hasil = "Restricted";
                }
                action.Execute(hasil);
            }
            return status;
        }
    }
}
