/*
 * Shows permission-status data for the logged-in staff member and records, in a shared static
 * flag, whether the page was opened in approver mode. The constructor sets that flag and the
 * search panel's visibility. OnAppearing loads data under a cancelable loading dialog and
 * subscribes to two messages, which OnDisappearing removes. Any exception during loading is only
 * written to the debug log.
 */
using Acr.UserDialogs;
using System;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.MainView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageApproved : ContentPage
    {
        /// <summary>
        /// Only the exact default text "Ijin User" selects the hidden-search mode that records
        /// false; any other value, including null, shows the search panel and records true.
        /// </summary>
        public PageApproved(string dataApprove= "Ijin User")
        {
            InitializeComponent();

            if (dataApprove == "Ijin User")
            {
                stackSearch.IsVisible = false;
                DataCanApprove.recordCanApprove(false);
            }
            else
            {
                stackSearch.IsVisible = true;
                DataCanApprove.recordCanApprove(true);
            }


        }

        async void searchClicked(object sender, EventArgs e)
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {

                    // The search clears DataApprov before reloading, but the load in OnAppearing
                    // does not.
                    DataApprov.ClearData();

                    var myID = MelsaFen.App.StaffLogin.KodeStaff;
                    var myName = this.namaStaff.Text;


                    await customApproved.readStatusIjin(myID, myName);

                }
                catch
                {
                    Debug.WriteLine("Masuk Data Exception================");
                }
            }
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {

                    var myID = MelsaFen.App.StaffLogin.KodeStaff;


                        // Passes null as the name, unlike searchClicked, which passes the typed
                        // namaStaff text.
                        await customApproved.readStatusIjin(myID,null);

                }
                catch
                {
                    Debug.WriteLine("Masuk Data Exception================");
                }
            }

            // Pops this page only when a PageDetailIjin sends "Refresh" with the payload
            // "refresh"; other payloads are ignored.
            MessagingCenter.Subscribe<PageDetailIjin, String>(this, "Refresh", (sender, values) => {
                if (values.Equals("refresh"))
                {
                    Navigation.PopAsync();

                }
            });


            MessagingCenter.Subscribe<CustomTableApproved, String>(this, "ShowMenu", (sender, values) => {
                if (values.Equals("showMenu"))
                {
                    Global.ShowLog("Masuk Show Table");
                    absOutliner.IsVisible = true;
                }
            });

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // These calls undo the two Subscribe calls in OnAppearing, which run again each time
            // the page is shown.
            MessagingCenter.Unsubscribe<PageDetailIjin, String>(this, "Refresh");
            MessagingCenter.Unsubscribe<CustomTableApproved, String>(this, "ShowMenu");

        }
       
    }
    /// <summary>
    /// Holds one process-wide flag that any page can read; it stays false until recordCanApprove
    /// runs, and ClearData resets it to false.
    /// </summary>
    static class DataCanApprove
    {
        private static bool _canApprove;

        static DataCanApprove(){ }

        public static bool getCanApprove()
        {
            return _canApprove;
        }

        public static void recordCanApprove(bool myData)
        {
            _canApprove = myData;
        }

        public static void ClearData()
        {
            _canApprove = false;
        }
    }
}
