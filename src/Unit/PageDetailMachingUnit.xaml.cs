/*
 * Shows a unit's details and matching data for one frame number as two tabs, each wrapped in its
 * own navigation stack. While the page is visible, it listens for "LoadPageUnit" messages and
 * pushes the page each message carries. When the page appears, it loads both tabs' data if the
 * shared reloadData flag is set.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Unit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDetailMachingUnit : TabbedPage
    {
        private PageDetailUnit detailUnit;
        private PageMachingUnit machingUnit;
        private PageJanjiBayarUnit janjiBayarUnit;
        private string nomorRangka = "";
        public static string RRN = "";
        /// <summary>
        /// Public and static, so setting it true anywhere makes the next OnAppearing reload both
        /// tabs.
        /// </summary>
        public static bool reloadData = true;

        public PageDetailMachingUnit(string noRangka)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            reloadData = true;
            nomorRangka = noRangka;
            RRN = "";
            this.Title = "Detail Maching Unit";


            detailUnit = new PageDetailUnit(noRangka);
            machingUnit = new PageMachingUnit(noRangka);
            janjiBayarUnit = new PageJanjiBayarUnit(noRangka);
            this.Children.Add(new NavigationPage(detailUnit) { Title = "Detail Unit" });
            this.Children.Add(new NavigationPage(machingUnit) { Title = "Maching Unit" });
        }
        void pushPage(ContentPage page)
        {
            try
            {
                this.Navigation.PushAsync(page);
            }
            catch { }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed on each appearance and removed in OnDisappearing, so there is one
            // subscription only while the page is visible.
            MessagingCenter.Subscribe<ContentPage>(this, "LoadPageUnit", (page) => {
                try
                {
                    this.Navigation.PushAsync(page);
                }
                catch { }
            });
            if (reloadData)
            {
                // Cleared before refreshing, so returning from a pushed page does not reload
                // again.
                reloadData = false;
                this.refreshView();
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<ContentPage>(this, "LoadPageUnit");
        }
        public async void refreshView()
        {
            // The loading dialog stays up until both loads finish; they run one after the other,
            // details first.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
            {
                bool msg = await this.detailUnit.LoadData(this.nomorRangka);
                bool msgmaching = await this.machingUnit.LoadData(this.nomorRangka);
            }
        }
    }
}
