/*
 * A display-only field styled like an entry box that acts as a tap target. Tapping it raises
 * onClicked with an ItemModel made from the current text. lblText and lblPlaceholder sit in the
 * same Grid cell, and UpdateTextView shows one and hides the other depending on whether Text has
 * content. Setting Text raises TextChanged with the old and new values, while TextDefault sets the
 * same label without raising it.
 */
using TalsaVex;
using System;
using Xamarin.Forms;

namespace MelsaFen.EvraRex
{
    public class RFSearchEntry:ContentView
    {
        Label lblText, lblPlaceholder;
        Frame layoutMain;
        Frame layoutBack;
        TapGestureRecognizer actionClick;
        /// <summary>
        /// Public delegate fields rather than events. InvokeOnChecked raises onClicked and
        /// InvokeTextChanged raises TextChanged, and each does nothing when unset.
        /// </summary>
        public EventHandler<ItemModel> onClicked;
        public EventHandler<TextChangedEventArgs> TextChanged;
        private void InvokeOnChecked(ItemModel item)
        {
            onClicked?.Invoke(this, item);
        }
        private void InvokeTextChanged(TextChangedEventArgs item)
        {
            TextChanged?.Invoke(this, item);
        }
        public RFSearchEntry()
        {
            actionClick = new TapGestureRecognizer();
            actionClick.Tapped += ActionClick_Tapped;

            lblText = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Text="",
                TextColor=Color.Black,
                IsVisible=false
            };
            lblPlaceholder = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.Gray,
                Text = "Select Option"
            };
            // White inner frame. The outer Silver frame's 1-unit padding shows around it as a thin
            // border.
            layoutBack = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10),
                CornerRadius = 5,
                BackgroundColor = Color.White,
                Content = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    Children =
                    {
                        lblText,
                        lblPlaceholder
                    }
                }
            };
            // The same recognizer is attached to the inner frame and the text label, so a tap on
            // either raises onClicked.
            layoutBack.GestureRecognizers.Add(actionClick);
            lblText.GestureRecognizers.Add(actionClick);
            layoutMain = new Frame
            {
                Content = layoutBack,
                Padding = new Thickness(1),
                CornerRadius = 5,
                BackgroundColor = Color.Silver
            };
            Content = layoutMain;
        }
        private void UpdateTextView()
        {
            try
            {
                // StaticItems.CekNotEmpty decides which label shows. If it throws, both labels
                // keep their current visibility.
                bool notEmpty = StaticItems.CekNotEmpty(Text);
                lblText.IsVisible = notEmpty;
                lblPlaceholder.IsVisible = !notEmpty;
            }
            catch
            {

            }
        }
        private void ActionClick_Tapped(object sender, EventArgs e)
        {
            // Sends the current Text wrapped in a new ItemModel, which may hold no text while only
            // the placeholder shows.
            InvokeOnChecked(new ItemModel(Text));
        }
        public string Text
        {
            get
            {
                return lblText.Text;
            }
            set
            {
                // Keeps the previous text so TextChanged carries both old and new values. The
                // event is raised even when the value is unchanged, and an exception from a
                // subscriber is caught here.
                string oldKode = lblText.Text;
                lblText.Text = value;
                UpdateTextView();
                try
                {
                    InvokeTextChanged(new TextChangedEventArgs(oldKode, value));
                }
                catch { }
            }
        }
        /// <summary>
        /// Loads a value the same way as Text but never raises TextChanged, which suits setting an
        /// initial value.
        /// </summary>
        public string TextDefault
        {
            get
            {
                return lblText.Text;
            }
            set
            {
                string oldKode = lblText.Text;
                lblText.Text = value;
                UpdateTextView();
            }
        }
        public Color TextColor
        {
            get
            {
                return lblText.TextColor;
            }

            set
            {
                lblText.TextColor = value;
            }
        }
        public string Placeholder
        {
            get
            {
                return lblPlaceholder.Text;
            }
            set
            {
                lblPlaceholder.Text = value;
                UpdateTextView();
            }
        }
        public Color PlaceholderColor
        {
            get
            {
                return lblPlaceholder.TextColor;
            }

            set
            {
                lblPlaceholder.TextColor = value;
            }
        }
        /// <summary>
        /// Applies to both labels, so the placeholder and the text keep the same size when they
        /// swap.
        /// </summary>
        public double FontSize
        {
            get
            {
                return lblText.FontSize;
            }

            set
            {
                lblText.FontSize = value;
                lblPlaceholder.FontSize = value;
            }
        }
    }
}
