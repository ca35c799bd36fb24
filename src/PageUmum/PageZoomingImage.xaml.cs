/*
 * Popup page that displays a single image: assigning Source passes it to image_item, logs that
 * control's current height and sizes it from the device height, while Dismiss closes the popup.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.PageUmum
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PageZoomingImage : PopupPage
    {
        public PageZoomingImage()
        {
            InitializeComponent();
            
        }

        public ImageSource Source { 
            get { return image_item.Source; }
            set
            {
                image_item.Source = value;
                Global.ShowLog("height : " + image_item.Height.ToString());
                // Reapplied on every assignment; a deviceHeight of 800 gives a height request of
                // 536.
                this.image_item.HeightRequest = StaticItems.deviceHeight * 0.67;
            }
        }
                   

        async void Dismiss()
        {
           // The true argument animates removing this popup.
           await PopupNavigation.Instance.RemovePageAsync(this, true);

        }

        

        
    }
}
