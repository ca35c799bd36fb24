using Acr.UserDialogs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalsaVex.Chatting;
namespace TalsaVex.Chatting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageTabbedChatting : TabbedPage
    {
        PageListChat pageCust;
        PageListChatStaff pageStaff;
        PageListChatNotif pageNotif;
        bool aksesChatNotif;

        /// <summary>
        /// Cust and Staff tabs are always built. The Notif tab is added only for users holding
        /// SHOWCHATNOTIF, and the same flag gates its load in LoadDataChat.
        /// </summary>
        public PageTabbedChatting()
        {
            InitializeComponent();

            this.Title = "Chatting";
            pageCust = new PageListChat() { isFromTabbedPage = true };
            pageStaff = new PageListChatStaff() { isFromTabbedPage = true };
            pageNotif = new PageListChatNotif() { isFromTabbedPage = true };

            aksesChatNotif = StaticItems.hasAkses("SHOWCHATNOTIF");


            this.Children.Add(new NavigationPage(pageCust) { Title = "Cust", IconImageSource = "tab_feed.png" });
            this.Children.Add(new NavigationPage(pageStaff) { Title = "Staff", IconImageSource = "tab_feed.png" });

            if (aksesChatNotif)
                this.Children.Add(new NavigationPage(pageNotif) { Title = "Notif", IconImageSource = "tab_feed.png" });

        
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadDataChat();
        }

        /// <summary>
        /// Returning true keeps the page and false lets the system handle back. The staff list is
        /// checked first when both app list pages are set.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            bool iskembali = false;

            if (MelsaFen.App.chatListStaffPage != null)
            {
                iskembali = pageStaff.sendBack();
            }
            else if (MelsaFen.App.chatListPage != null)
            {
                iskembali = pageCust.sendBack();
            }

            return iskembali;
        }

        /// <summary>
        /// Runs on every OnAppearing. The tabs load one after another under one cancellable loading
        /// dialog. A true result from LoadChatData asks whether to retry; "No" or a false result
        /// moves on to the next tab.
        /// </summary>
        async void LoadDataChat()
        {
            bool lanjutLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                do
                {
                    if (await pageCust.LoadChatData())
                    {
                        bool answer = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");

                        if (!answer)
                            lanjutLoad = true;
                    }
                    else
                        lanjutLoad = true;

                } while (!lanjutLoad);

                // Reset so the next tab gets its own retry loop.
                lanjutLoad = false;

                do
                {
                    if (await pageStaff.LoadChatData())
                    {
                        bool answer = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");

                        if (!answer)
                            lanjutLoad = true;
                    }
                    else
                        lanjutLoad = true;

                } while (!lanjutLoad);

                lanjutLoad = false;

                if (aksesChatNotif)
                {
                    do
                    {
                        if (await pageNotif.LoadChatData())
                        {
                            bool answer = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");

                            if (!answer)
                                lanjutLoad = true;
                        }
                        else
                            lanjutLoad = true;

                    } while (!lanjutLoad);
                }
            }
        }
    }
}
