using Xamarin.Forms;

namespace TalsaVex.MainView
{
    /// <summary>
    /// One attendance tile of PopUpAbsen, image beside title (PageAbsenWithMaps.frameIsiNew is the
    /// same tile with its own action). A tap sends "ShowMenu", which brings PageMenu's menu back.
    /// </summary>
    public class frameIsi : Frame
    {
        public frameIsi(string title, string image)
        {
            Content = new StackLayout()
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Image() { Source = image, HeightRequest = 40, WidthRequest = 40 },
                    new Label
                    {
                        Text = title,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        TextColor = Color.Black,
                        FontSize = 12,
                        Padding = new Thickness(0, 0, 0, 5)
                    }
                }
            };
            HasShadow = true;
            BorderColor = Color.WhiteSmoke;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            CornerRadius = 30;

            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => MessagingCenter.Send(this, "ShowMenu", "showMenu"))
            });
        }
    }
}
