using Xamarin.Forms;

namespace TalsaVex.MainView
{
    /// <summary>
    /// One attendance tile of PopUpAbsen: PageAbsenWithMaps.frameIsiNew's tile, whose tap sends
    /// "ShowMenu" instead, which brings PageMenu's menu back.
    /// </summary>
    public class frameIsi : PageAbsenWithMaps.frameIsiNew
    {
        public frameIsi(string title, string image) : base(title, image, null)
        {
            GestureRecognizers.Clear();
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => MessagingCenter.Send(this, "ShowMenu", "showMenu"))
            });
        }
    }
}
