/*
 * Shows a dialog-styled screen with a title and message taken from the launching intent, turning
 * the screen on and appearing over the lock screen. OnCreate and OnNewIntent both copy the
 * "Message", "Title" and "Kode" extras into the two text views and the Kode field, so a reused
 * instance shows the latest values. The close button reads Kode to decide whether to stop adzan
 * playback before finishing.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using AndroidX.AppCompat.App;

namespace TalsaVex.Droid
{
    [Activity(Theme = "@style/DialogThemeBack", Label = "ActivityDisplayMessage")]
    public class ActivityDisplayMessage : AndroidX.AppCompat.App.AppCompatActivity
    {   
        // Raw resource id of the notification sound, used in the notification's sound URI.
        public static readonly int Notsound = Resource.Raw.notifsound;

        /// <summary>
        /// Set from the "Kode" extra; if that extra is missing it becomes null, ToLower throws
        /// inside the caught block, and the close button only finishes.
        /// </summary>
        string Kode = "";
        Android.OS.PowerManager.WakeLock wakelock;
        TextView textV, textVT;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                Global.ShowLog("Masuk Dialog");
                // Window features must be requested before SetContentView, which runs later.
                RequestWindowFeature(WindowFeatures.NoTitle);
                Window.AddFlags(WindowManagerFlags.Fullscreen);
                Window.AddFlags(WindowManagerFlags.ShowWhenLocked);
                Window.AddFlags(WindowManagerFlags.DismissKeyguard);
                Window.AddFlags(WindowManagerFlags.TurnScreenOn);

                Kode = "";
                try
                {
                    PowerManager pm = (PowerManager)GetSystemService(Context.PowerService);
                    wakelock = pm.NewWakeLock(WakeLockFlags.ScreenDim, "servicewakelock");
                    // Not reference-counted, so the single Release below frees the lock however
                    // many times it was acquired.
                    wakelock.SetReferenceCounted(false);
                    wakelock.Acquire();
                    wakelock.Release();
                }
                catch
                {

                }
                SetContentView(Resource.Layout.DialogKonfirmasi1);
                textV = (TextView)FindViewById(Resource.Id.tvHText);
                textVT = (TextView)FindViewById(Resource.Id.textView125);
                Button btClose = (Button)FindViewById(Resource.Id.btnCloseDialog);

                try
                {
                    string te = this.Intent.GetStringExtra("Message");
                    textV.Text = te;
                    string te2 = this.Intent.GetStringExtra("Title");
                    textVT.Text = te2;
                    Kode = this.Intent.GetStringExtra("Kode");
                }
                catch { }

                btClose.Click += BtnClose_Click;
            }
            catch (Exception ex)
            {
                Global.ShowLog("Eror Dialog : " + ex.Message);
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Without SetIntent, this.Intent would still return the first intent and the reads
            // below would show stale extras.
            SetIntent(intent);
            try
            {
                string te = this.Intent.GetStringExtra("Message");
                textV.Text = te;
                string te2 = this.Intent.GetStringExtra("Title");
                textVT.Text = te2;
                Kode = this.Intent.GetStringExtra("Kode");
            }
            catch { }
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            try
            {
                // Case-insensitive, so "Adzan" or "SAHUR" also stop playback.
                if (Kode.ToLower().Equals("adzan") || Kode.ToLower().Equals("sahur"))
                {
                    PlayerApps.StopAdzan();
                }
            }
            catch { }

            // Kept in its own try so a failure while stopping audio still lets the dialog close.
            try
            {
                this.Finish();
            }
            catch { }
        }
    }

}
