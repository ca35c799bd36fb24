using System;

using Android.Content;
using Android.Media;

namespace TalsaVex.Droid
{
    /// <summary>
    /// Plays the prayer call pushed by the server: tipe 0 the normal adzan, 1 the dawn (subuh)
    /// adzan, 2 the sahur alarm. Only one sound plays at a time; StopAdzan ends it.
    /// </summary>
    public class PlayerApps
    {
        static MediaPlayer player;

        public static void StartAdzan(Context context, int tipe)
        {
            try
            {
                // A new call replaces the one still playing.
                StopAdzan();

                int sound = Resource.Raw.adzan;
                if (tipe == 1)
                {
                    sound = Resource.Raw.adzansubuh;
                }
                else if (tipe == 2)
                {
                    sound = Resource.Raw.sahur;
                }

                player = MediaPlayer.Create(context, sound);
                player.Start();
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error StartAdzan : " + ex.Message);
            }
        }

        public static void StopAdzan()
        {
            try
            {
                if (player != null)
                {
                    player.Stop();
                    player.Release();
                    player = null;
                }
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error StopAdzan : " + ex.Message);
            }
        }
    }
}
