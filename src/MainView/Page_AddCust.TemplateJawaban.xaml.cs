/*
 * Builds a list-row template that shows each item's Keterangan text in bold gray, with its
 * JawabanUser text in black beneath it.
 */
using SuaveControls.MaterialForms;
using MelsaFen.EvraRex;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO.Compression;
using Xamarin.Essentials;

namespace TalsaVex.MainView
{
    public partial class Page_AddCust : ContentPage
    {
        private static DataTemplate TemplateJawaban()
        {
            // The factory runs once for each cell it creates, so every row gets its own labels and
            // layout instead of sharing view instances.
            return new DataTemplate(() =>
            {
                var labelKeterangan = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Gray
                };
                // The path is resolved against each row's BindingContext by name; if that property
                // is missing, the label stays blank rather than throwing.
                labelKeterangan.SetBinding(Label.TextProperty, "Keterangan");

                var labelJawaban = new Label
                {
                    VerticalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Black
                };
                labelJawaban.SetBinding(Label.TextProperty, "JawabanUser");

                var layoutItem = new StackLayout
                {
                    Padding = new Thickness(8, 2, 8, 2),
                    Margin = new Thickness(1),
                    Orientation = StackOrientation.Vertical
                };
                layoutItem.Children.Add(labelKeterangan);
                layoutItem.Children.Add(labelJawaban);

                // The layout is wrapped in a ViewCell because a ListView item template must
                // produce a Cell, not a bare view.
                return new ViewCell { View = layoutItem };
            });
        }
    }
}
