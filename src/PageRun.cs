using System;
using Xamarin.Forms;

namespace TalsaVex
{
    /// <summary>
    /// App's first page. It waits until App.GenerateDBLite has built the local database (the
    /// SQLiteDB constructor ends by adding the BAHASA0001 setting row), then hands over to
    /// App.ToHome.
    /// </summary>
    public class PageRun : ContentPage
    {
        public PageRun()
        {
            BackgroundColor = Color.White;
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new ActivityIndicator { IsRunning = true },
                    new Label { Text = "Loading...", TextColor = Color.Black }
                }
            };

            // Checked every half second on the main thread; returning false stops the timer.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                if (SQLiteDB.GetSetting("BAHASA0001") == "")
                {
                    return true;
                }
                Global.ShowLog("Database siap");
                MelsaFen.App.ToHome();
                return false;
            });
        }
    }
}
