/*
 * Builds a tabbed customer view whose three tabs each wrap a detail page for the same customer in
 * its own NavigationPage, and while the page is showing it closes itself when a "close" action
 * string arrives through MessagingCenter.
 */
using TalsaVex.Service.Respons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.DetailView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageMainDetailCust : TabbedPage
    {
        public PageMainDetailCust(Customer cust = null)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            Title = "Detail Cust";
            // Every tab gets the same customer argument, which may be null.
            Children.Add(new NavigationPage(new PageDetailCust(cust, false)) { Title = "Detail", Icon = "tab_feed.png" });
            Children.Add(new NavigationPage(new PageDetailFollowUp(cust)) { Title = "FollowUp", Icon = "tab_feed.png" });
            Children.Add(new NavigationPage(new PageDetailPenagihan(cust)) { Title = "Penagihan", Icon = "tab_feed.png" });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribed on each appearance; the unsubscribe in OnDisappearing keeps handlers from
            // stacking.
            MessagingCenter.Subscribe<string>(this, "ReceiveAction", (action) =>
            {
                if (action == "close")
                {
                    // Any other action string is ignored.
                    Navigation.PopAsync();
                }
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<string>(this, "ReceiveAction");
        }
    }
}
