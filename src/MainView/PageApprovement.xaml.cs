/*
 * Defines a row of controls for one approval entry and a process-wide store of ModelApprovement
 * items. isiButton keeps the user code in a hidden label and opens PageDetailIjin with it when its
 * Detail frame is tapped. Its approve and reject buttons answer with a short pulse animation
 * followed by toast feedback, and the reject path first asks for text through a prompt dialog.
 * DataApprov holds one static list that callers fill with Record, read with getListApprov and
 * empty with ClearData.
 */
using Acr.UserDialogs;
using TalsaVex.Models;
using TalsaVex.Service.Respons;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TalsaVex.MainView
{
    public class isiButton : ContentView
    {
        public ImageButton btnApprove;
        public ImageButton btnReject;
        public Label btnDetail;
        public StackLayout stackOutliner;
        public Frame frameOutliner;
        public Frame frameDetail;
        public Label labelUser;

        public string kodeUser { get; set; }

        /// <summary>
        /// Any action other than exactly "No Action" disables both buttons, so an action of
        /// "Approved" leaves only the Detail frame usable; the comparison is case-sensitive.
        /// </summary>
        public isiButton(string kodeOfUser, string action)
        {
            kodeUser = kodeOfUser;
            // Hidden label carrying the code passed to the constructor; frameClicked reads its
            // Text rather than kodeUser, so changing kodeUser later does not change the page that
            // opens.
            labelUser = new Label()
            {
                Text = kodeUser,
                IsVisible = false
            };

            btnApprove = new ImageButton()
            {
                HeightRequest = 25,
                WidthRequest = 25,
                Source = "check.png",
                BackgroundColor = Color.Transparent
            };

            btnReject = new ImageButton()
            {
                HeightRequest = 25,
                WidthRequest = 25,
                Source = "close.png",
                BackgroundColor = Color.Transparent
            };

            btnDetail = new Label()
            {
                Text = "Detail",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(10, 0, 10, 0)
            };

            frameDetail = new Frame
            {
                BackgroundColor = Color.Accent,
                Padding = new Thickness(10, 5, 10, 5),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = true,
                CornerRadius = 5,
                Content = btnDetail
            };

            frameDetail.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    frameClicked();
                })
            });

            stackOutliner = new StackLayout()
            {
                Padding = new Thickness(10, 0, 10, 0),
                Orientation = StackOrientation.Horizontal,
                Children = { frameDetail, btnReject, btnApprove, labelUser }
            };

            frameOutliner = new Frame
            {
                Padding = 0,
                BorderColor = Color.WhiteSmoke,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = stackOutliner
            };

            btnApprove.Clicked += eventApprove;
            btnReject.Clicked += eventReject;

            Content = frameOutliner;
            Padding = 0;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;

            if (action != "No Action")
            {
                btnApprove.IsEnabled = false;
                btnReject.IsEnabled = false;
            }
        }

        /// <summary>
        /// Grows the frame to 1.1 times its size over 100 ms and back, then pushes the detail page;
        /// the push goes through this view's Navigation, so the row must sit on a page inside a
        /// navigation stack.
        /// </summary>
        private async void frameClicked()
        {
            await frameDetail.ScaleTo(1.1, 100);
            await frameDetail.ScaleTo(1, 100);
            await this.Navigation.PushAsync(new PageDetailIjin(labelUser.Text));
        }

        private async void eventApprove(object sender, EventArgs e)
        {
            await btnApprove.ScaleTo(1.1, 100);
            await btnApprove.ScaleTo(1, 100);
            promptApprov();
        }

        private async void eventReject(object sender, EventArgs e)
        {
            await btnReject.ScaleTo(1.1, 100);
            await btnReject.ScaleTo(1, 100);
            promptRejected();
        }

        /// <summary>
        /// Shows only an Approved toast; nothing is recorded in DataApprov or sent elsewhere.
        /// </summary>
        private async void promptApprov()
        {
            UserDialogs.Instance.Toast("Approved");
        }

        /// <summary>
        /// Waits for the prompt; Ok is true only when Confirm is pressed, in which case the typed
        /// text is appended to the toast, otherwise a cancel toast appears.
        /// </summary>
        private async void promptRejected()
        {
            var result = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync("", "Keterangan Reject", "Confirm", "Cancel");
            if (result.Ok)
            {
                UserDialogs.Instance.Toast("keterangan reject " + result.Text);
            }
            else
            {
                UserDialogs.Instance.Toast("cancel");
            }
        }
    }

    internal static class DataApprov
    {
        /// <summary>
        /// Static, so one list is shared by every caller for the life of the process.
        /// </summary>
        static List<ModelApprovement> _listApprov;

        static DataApprov()
        {
            _listApprov = new List<ModelApprovement>();
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so changes made by the caller or by later
        /// Record and ClearData calls show through it; it completes without awaiting anything.
        /// </summary>
        public static async Task<List<ModelApprovement>> getListApprov()
        {
            return _listApprov;
        }

        /// <summary>
        /// Appends without checking for duplicates, so recording the same item twice lists it
        /// twice.
        /// </summary>
        public static void Record(ModelApprovement myData)
        {
            _listApprov.Add(myData);
        }

        public static void ClearData()
        {
            _listApprov.Clear();
        }
    }
}
