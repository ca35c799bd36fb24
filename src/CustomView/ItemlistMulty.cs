/*
 * A framed list control shows one label for each key/value pair of a dictionary, or a placeholder
 * label when there are none, with a close icon at the right edge. The Data setter rebuilds the
 * labels and switches which of the placeholder, the list and the icon is visible. The getter reads
 * the pairs back from the labels' ClassId values rather than from a stored dictionary. Tapping the
 * icon hides the whole view through IsAktif and raises actionData with "DELETE", but the pairs
 * stay in place.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TalsaVex.CustomView
{
    public class ItemlistMulty : ContentView
    {
        /// <summary>
        /// Placeholder shown in place of layoutData while no pairs are set.
        /// </summary>
        Label lblItemList;
        /// <summary>
        /// Holds only the generated pair labels, and its children are the only storage behind Data.
        /// </summary>
        StackLayout layoutData;
        Image btnClose;
        Frame frameData;

        /// <summary>
        /// Pairs round-trip through ClassId, not Text, because Text carries the date-formatted
        /// value.
        /// </summary>
        public Dictionary<string, string> Data
        {
            get
            {
                var result = new Dictionary<string, string>();
                try
                {
                    // Any exception here is swallowed, such as a child that is not a Label or a
                    // ClassId without " : ". The caller then gets only the pairs gathered before
                    // it.
                    foreach (Label lbl in layoutData.Children)
                    {
                        string field = lbl.ClassId;
                        if (!field.Equals("Belum Ada"))
                        {
                            // ClassId was built as key + " : " + value, so fs[0] is the key and
                            // fs[1] the raw value; for example "A : B" gives key "A" and value
                            // "B".
                            var fs = field.Split(" : ", StringSplitOptions.None);
                            result.Add(fs[0], fs[1]);
                        }

                    }
                }
                catch
                {
                }
                return result;
            }
            set
            {
                try
                {
                    // A null or empty dictionary removes the old labels from layoutData and
                    // hides the list, so the getter returns no pairs.
                    if (value != null && value.Count > 0)
                    {
                        // Old labels are cleared first, so repeated sets replace the list rather
                        // than append to it.
                        if (layoutData.Children.Count > 0)
                        {
                            layoutData.Children.Clear();
                        }
                        foreach (var item in value)
                        {
                            // Only the displayed Text uses the formatted value, and ClassId keeps
                            // item.Value unchanged, so the getter returns what was set.
                            string val = StaticItems.formatDate(item.Value, "dd MMMM yyyy");
                            layoutData.Children.Add(new Label
                            {
                                ClassId = item.Key + " : " + item.Value,
                                Text = item.Key + " : " + val,
                                FontSize = 16,
                                HorizontalOptions = LayoutOptions.FillAndExpand
                            });
                        }
                        // A non-empty list shows the pair labels and the close icon and hides the
                        // placeholder.
                        btnClose.IsVisible = true;
                        layoutData.IsVisible = true;
                        lblItemList.IsVisible = false;
                    }
                    else
                    {
                        layoutData.Children.Clear();
                        btnClose.IsVisible = false;
                        layoutData.IsVisible = false;
                        lblItemList.IsVisible = true;
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Maps straight to the view's own IsVisible, so false hides the frame, list and icon
        /// together.
        /// </summary>
        public bool IsAktif
        {
            get
            {
                return IsVisible;
            }
            set
            {
                IsVisible = value;
            }
        }
        /// <summary>
        /// Stacks the placeholder and the list vertically beside the close icon inside one bordered
        /// frame. The list and the icon start hidden until Data receives pairs.
        /// </summary>
        public ItemlistMulty()
        {
            lblItemList = new Label
            {
                Text = "Belum Ada",
                FontSize = 16,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            layoutData = new StackLayout { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand };
            StackLayout stML = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { lblItemList, layoutData }
            };
            btnClose = new Image()
            {
                Source = Utils.Icon64.getIcon(5),
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false
            };
            // The icon is an Image, so a tap recognizer is what lets it react to touches.
            var ActionDel = new TapGestureRecognizer();
            ActionDel.Tapped += ActionDel_Tapped;
            btnClose.GestureRecognizers.Add(ActionDel);
            frameData = new Frame
            {
                BorderColor = Color.LightBlue,
                CornerRadius = 5,
                Padding = 5,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    Children = { stML, btnClose }
                }
            };
            Content = frameData;
        }
        public string Kode { get; set; } = "";
        public event EventHandler<string> actionData;
        void InvokeOnChecked(string data)
        {
            actionData?.Invoke(this, data);
        }

        /// <summary>
        /// Hides the control and notifies listeners. layoutData is not cleared, so Data still
        /// returns the old pairs afterwards.
        /// </summary>
        private void ActionDel_Tapped(object sender, EventArgs e)
        {
            IsAktif = false;
            InvokeOnChecked("DELETE");
        }
    }
}
