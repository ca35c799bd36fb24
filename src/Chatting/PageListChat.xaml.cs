/*
 * Shows the logged-in staff member's chat list from the web service and opens a chat page when a
 * row is tapped or when a pending chat code matches a loaded row. OnAppearing registers the page
 * in App.chatListPage and loads, unless isFromTabbedPage is set; OnDisappearing unregisters it.
 * LoadChat wraps LoadChatData in a loading dialog and offers a retry on failure. Chat pages are
 * opened by sending them with the "LoadPage" message instead of pushing them here.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using MelsaFen;

namespace TalsaVex.Chatting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageListChat : ContentPage
    {

        /// <summary>
        /// Each load fills both lists with the same rows; only listData is bound to the list view.
        /// </summary>
        List<Service.Respons.MasterChat> listData;
        List<Service.Respons.MasterChat> ListMasterData;
        /// <summary>
        /// When true, OnAppearing does not load, so loading is left to whoever sets it.
        /// </summary>
        public bool isFromTabbedPage { set; get; }

        public PageListChat()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            Title = "List Chat";
            listData = new List<Service.Respons.MasterChat>();
            ListMasterData = new List<Service.Respons.MasterChat>();

            listViewChat.ItemSelected += ListViewChat_ItemSelected;
        }

        void ListViewChat_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection at the end raises this event again with null, and this return
            // stops that second call.
            if (e.SelectedItem == null) return;
            try
            {
                var _selectChat = e.SelectedItem as Service.Respons.MasterChat;
                Global.ShowLog("MasterChat : " + _selectChat.Chatting);
                // Any exception, such as a selected item that is not a MasterChat, is swallowed,
                // and the selection is still cleared.
                MessagingCenter.Send<ContentPage>(new PageChatting(_selectChat, false,false), "LoadPage");
            }
            catch
            {
            }

            ((ListView)sender).SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MelsaFen.App.chatListPage = this;
            // No chat page is active while the list is showing.
            MelsaFen.App.chatPage = null;
            if(!isFromTabbedPage)
            {
                LoadChat();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MelsaFen.App.chatListPage = null;
        }

        public bool sendBack()
        {
            return false;
        }

        /// <summary>
        /// Returns true when loading failed, either on a non-"success" status or on any exception,
        /// not on success.
        /// </summary>
        public async Task<bool> LoadChatData()
        {
            bool adaErrorLoad = false;
            try
            {
                var _params = new Dictionary<string, string>
                 {
                    { "params[0]", MelsaFen.App.StaffLogin.KodeStaff }
                 };

                var _sendData = await WebService.PostApiLoad<Service.Respons.MasterChat>("LOADLISTCHATCUST", _params, false);

                // Both lists are emptied before the status is checked, so they stay empty if the
                // load fails.
                listData.Clear();
                ListMasterData.Clear();
                if (WebService.pesan.ToLower().Equals("success"))
                {
                    Global.ShowLog("Chat : " + _sendData.result.Count.ToString());
                    if (_sendData.result.Count > 0)
                    {
                        int no = 0;
                        foreach (Service.Respons.MasterChat row in _sendData.result)
                        {
                            listData.Add(row);
                            ListMasterData.Add(row);
                            no++;
                        }
                    }

                    messageChat.IsVisible = (listData.Count > 0 ? false : true);

                    // Setting null first makes the list view rebind, because the same List
                    // instance is reassigned.
                    listViewChat.ItemsSource = null;
                    listViewChat.ItemsSource = listData;

                    // The pending code is reset before the lookup, so it opens a chat at most
                    // once. If no row matches, FirstOrDefault returns null, and the exception from
                    // reading Kode is caught.
                    if (StaticItems.CekNotEmpty(StaticItems.kodeMasterChat))
                    {
                        var _chating = listData.Where(x => x.Kode == StaticItems.kodeMasterChat).FirstOrDefault();
                        StaticItems.kodeMasterChat = "";
                        try
                        {
                            if (StaticItems.CekNotEmpty(_chating.Kode))
                            {
                                MessagingCenter.Send<ContentPage>(new PageChatting(_chating, false, false), "LoadPage");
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
                adaErrorLoad = true;
            }
            return adaErrorLoad;
        }

        public async void LoadChat()
        {

            bool adaError = false;
            // The loading dialog is disposed before any retry alert is shown.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
            {
                var _sendData = await LoadChatData();
                adaError = _sendData;
            }

            if(adaError)
            {
                var confrim = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (confrim)
                {
                    listData.Clear();
                    // Retrying calls this method again without awaiting it, and it repeats for as
                    // long as the user keeps choosing Yes.
                    LoadChat();
                }
            }
           
        }
    }
}
