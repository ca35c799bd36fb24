// The start of the app on this machine: what Android does and no more. The stand-in launcher
// starts the [Activity(MainLauncher = true)] class (TalsaVex.Droid.MainActivity: OnCreate,
// OnStart, OnResume) on the main loop; each page that comes on screen is printed.
using System.Threading;

namespace TalsaVex.Host
{
    static class Program
    {
        static void Main()
        {
            Android.Host.Launcher.StartMain(typeof(TalsaVex.Droid.MainActivity).Assembly);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
