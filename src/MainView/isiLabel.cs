/*
 * Builds one table cell: a label inside a frame with a WhiteSmoke border and 10 units of side
 * padding, with both colors parsed from hex strings by Color.FromHex. The properties only keep the
 * constructor arguments, so setting them later does not change the label or frame, which are built
 * once.
 */
using Xamarin.Forms;

namespace TalsaVex.MainView
{
    public class isiLabel : ContentView
    {
        public string isi { get; set; }
        public string backColor { get; set; }
        public string labelColor { get; set; }

        public Label isiku;
        public Frame frameInliner;

        public isiLabel(string myIsi, string myBackColor, string myLabelColor)
        {
            isi = myIsi;
            backColor = myBackColor;
            labelColor = myLabelColor;

            isiku = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = isi,
                TextColor = Xamarin.Forms.Color.FromHex(labelColor),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // No top or bottom padding, so the height comes from the grid row and the label is
            // centered vertically in it.
            frameInliner = new Frame
            {
                BorderColor = Xamarin.Forms.Color.WhiteSmoke,
                Padding = new Thickness(10, 0, 10, 0),
                BackgroundColor = Xamarin.Forms.Color.FromHex(backColor),
                Content = isiku
            };
            this.Content = frameInliner;
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
        }
    }
}
