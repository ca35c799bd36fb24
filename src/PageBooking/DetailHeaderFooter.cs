/*
 * Builds a bordered vertical panel whose rows are added in order, either as styled labels or as
 * framed title/value items. Later calls refill those rows by position or in sequence. Each row's
 * ClassId ("label" or "frame") tells the update methods which type to cast it to. A row whose new
 * text is blank is hidden rather than removed, so positions stay stable between updates.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TalsaVex.PageBooking
{
    public class DetailHeaderFooter : ContentView
    {
        private StackLayout layout_utama;
        /// <summary>
        /// Palette indexed by AddLabel's fontcolor. For example, 3 gives Red, and any index of 7 or
        /// more falls back to Black.
        /// </summary>
        private Color[] lsColor;

        public DetailHeaderFooter()
        {
            lsColor = new Color[]
            {
                Color.Black, Color.White, Color.Blue, Color.Red, Color.Green, Color.Gray, Color.LightBlue
            };

            layout_utama = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                Padding = new Thickness(5, 10, 5, 10)
            };
            // The border color reads the "Primary" entry from the application resources, so that
            // key must exist there.
            Frame frame = new Frame
            {
                BorderColor = (Color)Application.Current.Resources["Primary"],
                Margin = new Thickness(0, 5, 0, 5),
                Padding = 0,
                Content = layout_utama
            };
            Content = frame;
        }

        public bool CekNotEmpty(string kata)
        {
            // True only when the string holds a non-space character: null, "" and "   " all give
            // false.
            return !(string.IsNullOrEmpty(kata) || string.IsNullOrWhiteSpace(kata) || kata.Replace(" ", "").Equals(""));
        }

        /// <summary>
        /// typeFont 1 makes the label bold and 2 makes it italic; any other value leaves normal
        /// attributes. marginButtom sets only the bottom gap.
        /// </summary>
        public void AddLabel(string text, double fontsize = 16, double marginButtom = 15, int typeFont = 0, int fontcolor = 0)
        {
            Label label = new Label
            {
                ClassId = "label",
                Text = text,
                TextColor = fontcolor < lsColor.Length ? lsColor[fontcolor] : Color.Black,
                FontSize = fontsize,
                Margin = new Thickness(0, 0, 0, marginButtom)
            };

            if (typeFont == 1)
            {
                label.FontAttributes = FontAttributes.Bold;
            }
            else if (typeFont == 2)
            {
                label.FontAttributes = FontAttributes.Italic;
            }
            layout_utama.Children.Add(label);
        }

        public void AddFrameLabel(string data, string title = "Service")
        {
            // A blank data value hides the item at once but keeps it in the layout, so child
            // positions used by UpdateLabel do not shift.
            DetailListItem detailListItem = new DetailListItem(data, title)
            {
                ClassId = "frame",
                IsVisible = CekNotEmpty(data)
            };
            layout_utama.Children.Add(detailListItem);
        }

        /// <summary>
        /// posisi is the child index in add order, counting labels and frames together. An
        /// out-of-range index is caught and ignored, leaving the panel unchanged.
        /// </summary>
        public void UpdateLabel(string text, int posisi)
        {
            try
            {
                // Visibility is set before the ClassId check, so a child of either kind is shown
                // or hidden by the new text.
                layout_utama.Children[posisi].IsVisible = CekNotEmpty(text);
                string id = layout_utama.Children[posisi].ClassId;
                if (id.Equals("label"))
                {
                    ((Label)layout_utama.Children[posisi]).Text = text;
                }
                else if (id.Equals("frame"))
                {
                    ((DetailListItem)layout_utama.Children[posisi]).Text = text;
                }
            }
            catch { }
        }

        public void UpdateFrameList(List<string> list)
        {
            try
            {
                // index counts only "frame" children, so list[0] fills the first framed item even
                // when labels come before it.
                int index = 0;
                foreach (View el in layout_utama.Children)
                {
                    string id = el.ClassId;
                    if (id.Equals("frame"))
                    {
                        // Framed items beyond the end of the list get an empty string and are
                        // therefore hidden.
                        string text = index < list.Count ? list[index] : "";
                        el.IsVisible = CekNotEmpty(text);
                        ((DetailListItem)el).Text = text;
                        index++;
                    }
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// One bordered horizontal row showing a gray title followed by black value text.
    /// </summary>
    public class DetailListItem : ContentView
    {
        private Label labelModel, labelType;

        public DetailListItem(string data, string title = "Service")
        {
            labelModel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Text = title,
                TextColor = Color.Gray
            };
            labelType = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = data ?? "",
                TextColor = Color.Black
            };
            Frame frame = new Frame
            {
                Margin = 5,
                Padding = 0,
                BorderColor = Color.Gray,
                Content = new StackLayout
                {
                    Padding = 5,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { labelModel, labelType }
                }
            };
            Content = frame;
        }

        /// <summary>
        /// Text and Title read and write the value and title labels directly, with no separate
        /// stored copy.
        /// </summary>
        public string Text { get { return labelType.Text; } set { labelType.Text = value; } }
        public string Title { get { return labelModel.Text; } set { labelModel.Text = value; } }
    }
}
