/*
 * A framed single-line control shows a text in a label, or a placeholder when the text is blank,
 * beside a close icon that can be suppressed. Setting Keterangan chooses the label text and the
 * icon's visibility, and HideDelete decides whether a non-blank text shows the icon. Tapping the
 * icon hides the view through IsAktif and raises actionData with "DELETE".
 */
using System;
using Xamarin.Forms;

namespace TalsaVex.CustomView
{
    public class ItemlistSingle : ContentView
    {
        Label lblItemList;
        Image btnClose;

        /// <summary>
        /// Read only when Keterangan is set. Assigning it directly does not hide an icon already
        /// shown, whereas SetHideDelete does.
        /// </summary>
        public bool HideDelete { get; set; }

        public string Keterangan
        {
            // Returns the label text, so after a blank set it yields the placeholder "Belum Ada"
            // rather than an empty string.
            get => lblItemList.Text;
            set
            {
                // IsNullOrWhiteSpace alone already covers null and empty. For example, "  " hides
                // the icon and shows the placeholder whatever HideDelete is.
                if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value))
                {
                    btnClose.IsVisible = false;
                    lblItemList.Text = "Belum Ada";
                }
                else
                {
                    if (!HideDelete) // Only show delete button if not hidden
                    {
                        btnClose.IsVisible = true;
                    }
                    lblItemList.Text = value;
                }
            }
        }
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
        /// hideDel is stored before any Keterangan set, so the first non-blank text already
        /// respects it. The icon starts hidden.
        /// </summary>
        public ItemlistSingle(bool hideDel = false)
        {
            HideDelete = hideDel;

            lblItemList = new Label
            {
                Text = "Belum Ada",
                FontSize = 16,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            btnClose = new Image()
            {
                Source = Utils.Icon64.getIcon(5),
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false
            };
            var ActionDel = new TapGestureRecognizer();
            ActionDel.Tapped += ActionDel_Tapped;
            btnClose.GestureRecognizers.Add(ActionDel);

            Content = new Frame
            {
                BorderColor = Color.LightBlue,
                CornerRadius = 5,
                Padding = 5,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    Children = { lblItemList, btnClose }
                }
            };
        }
        public string Kode { get; set; } = "";
        public event EventHandler<string> actionData;
        void InvokeOnChecked(string data)
        {
            actionData?.Invoke(this, data);
        }

        /// <summary>
        /// The label text is not reset, so Keterangan still returns the last value after the view
        /// hides.
        /// </summary>
        private void ActionDel_Tapped(object sender, EventArgs e)
        {
            IsAktif = false;
            InvokeOnChecked("DELETE");
        }

        // Method to programmatically set hide delete and update UI
        public void SetHideDelete(bool hideDelete)
        {
            // Passing false does not show the icon again. It reappears only on the next non-blank
            // Keterangan set.
            HideDelete = hideDelete;
            // Force update UI if button is already visible
            if (hideDelete && btnClose.IsVisible)
            {
                btnClose.IsVisible = false;
            }
        }
    }
}
