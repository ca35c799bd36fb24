/*
 * Lists chat notifications for the staff code in App.StaffLogin and opens a chat page when one is
 * chosen. On appearing, the page registers itself in App as the active notification list and
 * clears the other chat page references. It then loads data unless isFromTabbedPage is set.
 * LoadChat wraps LoadChatData in a loading dialog and offers a retry on failure. Every chat page
 * is opened by sending it through MessagingCenter with the "LoadPage" message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MelsaFen;
using Acr.UserDialogs;
using TalsaVex.Service.Respons;

namespace TalsaVex.Chatting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageListChatNotif : ContentPage
    {
        /// <summary>
        /// Bound to the ListView; ListMasterData is filled with the same items in parallel.
        /// </summary>
        List<MasterChat> listData;
        List<MasterChat> ListMasterData;
        public bool isFromTabbedPage { get; set; }
        public PageListChatNotif()
		{
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            this.Title = "List Notif Cust";
            listData = new List<MasterChat>();
            ListMasterData = new List<MasterChat>();

            listViewChat.ItemSelected += ListViewChat_ItemSelected;
             
        }
        private void ListViewChat_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                try
                {
                    // Any exception here, including a failed cast, is swallowed, and the selection
                    // is still reset so the same row can be tapped again.
                    MasterChat item = (MasterChat)e.SelectedItem;
                    Global.ShowLog("MasterChat : " + item.Chatting);

                    MessagingCenter.Send<ContentPage>(new PageChatting(item, false, true), "LoadPage");
                }
                catch
                {

                }
                ((ListView)sender).SelectedItem = null;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only one of the three App page references stays set: this page takes the
            // notification slot and the other two are cleared.
            App.chatListPage = null;
            App.chatPage = null;
            App.chatListNotifPage = this;

            // When the flag is true, this page does not load its own data, so something else must
            // call LoadChat.
            if (!isFromTabbedPage)
            {
                LoadChat();
            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.chatListNotifPage = null;


        }

        public bool sendBack()
        {
            return false;
        }

        public async Task<bool> LoadChatData()
        {
            bool adaErrorLoad = false;
            try
            {
                Dictionary<string, string> values = new Dictionary<string, string>
            {
                { "params[0]", App.StaffLogin.KodeStaff },
            };

                // Success is judged from WebService.pesan, compared case-insensitively, not from
                // the returned result.
                var result = await WebService.PostApiLoad<MasterChat>("LOADLISTCHATNOTIF", values,false);

                listData.Clear();
                ListMasterData.Clear();
                if (WebService.pesan.ToLower().Equals("success"))
                {
                    
                    Global.ShowLog("Chat : " + result.result.Count.ToString());

                    if (result.result.Count > 0)
                    {
                        int index = 0;
                        foreach (MasterChat item in result.result)
                        {
                            listData.Add(item);
                            ListMasterData.Add(item);
                            index++;
                        }

                    }

                    // The empty-state message shows only when no items came back.
                    messageChat.IsVisible = (listData.Count > 0) ? false : true;

                    // Clearing ItemsSource first forces a rebind, because listData is the same
                    // List instance on every load and raises no change notifications.
                    listViewChat.ItemsSource = null;
                    listViewChat.ItemsSource = listData;

                    if (StaticItems.CekNotEmpty(StaticItems.kodeMasterChat))
                    {
                        // A pending chat code is consumed once, being cleared before the page
                        // opens. If no item matches, chat is null and chat.Kode throws; the empty
                        // catch absorbs this, so no page opens.
                        MasterChat chat = listData.Where(arg => arg.Kode == StaticItems.kodeMasterChat).FirstOrDefault();
                        StaticItems.kodeMasterChat = "";
                        try
                        {
                            if (StaticItems.CekNotEmpty(chat.Kode))
                            {

                                MessagingCenter.Send<ContentPage>(new PageChatting(chat, false, false), "LoadPage");
                            }

                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    adaErrorLoad = true;
                }
            }
            catch
            {
                // Any exception counts as a failed load, which triggers the retry prompt in
                // LoadChat.
                adaErrorLoad = true;
                return adaErrorLoad;
            }
            return adaErrorLoad;
        }
        public async void LoadChat()
        {
            bool adaErrorLoad = false;
            // The loading dialog is disposed once the await finishes, before any retry prompt
            // appears.
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                adaErrorLoad = await LoadChatData();
            }
            if (adaErrorLoad)
            {

                bool opsi = await this.DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                // On Yes, the list is cleared and LoadChat runs again without being awaited, so
                // each retry shows its own dialog and prompt.
                if (opsi)
                {
                    listData.Clear();
                    LoadChat();
                }

            }
        }


    }
}
