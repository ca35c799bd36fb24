using Xamarin.Forms;

namespace TalsaVex.MainHome
{
    /// <summary>
    /// Placeholder shown in Detail until ReloadFirstPage replaces it with the first allowed menu.
    /// </summary>
    public class PageUtamaDefault : ContentPage
    {
        public PageUtamaDefault()
        {
            this.Content = new Label
            {
                Text = "Loading...",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Black,
            };
        }
    }
}
