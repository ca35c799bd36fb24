/*
 * Shows a loading popup that spins an image while other work runs. Show starts a 50 ms timer and
 * pushes the page onto the popup stack. Each tick turns imageLoad 3 degrees on the main thread and
 * keeps the angle between 0 and 360. CloseDialog stops the timer and removes the page, and tapping
 * the background also stops the timer.
 */
using System;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Dialog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogLoading : Rg.Plugins.Popup.Pages.PopupPage
    {
        System.Timers.Timer timer;
        public event EventHandler<string> OnSubmited;
        public bool isClosedDialog = true;

        public DialogLoading()
        {
            InitializeComponent();
            // A 50 ms interval with a 3 degree step turns the image about 60 degrees per second.
            timer = new System.Timers.Timer(50);
            timer.Elapsed += Timer_Elapsed;
            imageLoad.Source = Utils.Icon64.getIcon(11);
            imageLoadText.Source = Utils.Icon64.getIcon(13);
        }

        /// <summary>
        /// System.Timers raises Elapsed on a pool thread, not the UI thread, so the Rotation
        /// property is read and set on the main thread here.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {

            Global.ShowLog(e.SignalTime.ToLongDateString());
            double change = 3;

            Device.BeginInvokeOnMainThread(() =>
            {
            double target = imageLoad.Rotation;
            target -= change; //rotation result will be reverse
            // Example: a rotation of 1 minus 3 gives -2, which wraps to 358, so the angle stays in
            // [0, 360).
            if (target < 0)
            {
                target += 360;
            }
            else if (target >= 360)
            {
                target -= 360;
            }
            imageLoad.Rotation = target;
            });

        }


        public void LoadData(Command action)
        {
            Show();

            if (action != null)
            {
                // Show is async void and returns at its first unfinished await, so the command can
                // start before the popup push completes.
                action.Execute("START");
            }
        }

        public async void CloseDialog()
        {
            try
            {
                isClosedDialog = true;
                timer.Stop();
                // Exceptions from stopping or removing the page are caught and ignored, so they
                // never escape this async void method.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(this);
            }
            catch
            {

            }
        }

        public async void Show()
        {
            timer.Start();
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(this);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            isClosedDialog = true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Only the spin is stopped here; whether the popup closes depends on the base result.
            timer.Stop();
            return base.OnBackgroundClicked();
        }
    }
}
