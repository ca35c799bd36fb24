/*
 * Shows one chat conversation to a logged-in staff user and lets them send, transfer or close it
 * through web service calls. The constructor picks which controls are available from the display
 * mode and the chat's closed flag. OnAppearing runs the first full load, and reloadLastChat
 * appends newer messages when other code calls it through App.chatPage. Every message, whether
 * loaded or typed here, passes through AddToChat, which carries the previous message's date and
 * sender forward and appends to listData; ShowChatAndToLast then rebinds the list and scrolls to
 * the end. After each awaited call the methods read the shared WebService.pesan status, and most
 * failure paths offer to rerun the same method.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalsaVex.Service.Respons;
using TalsaVex.Service;
using MelsaFen;
using Acr.UserDialogs;
using System.Net.Http;
using Xamarin.Essentials;

namespace TalsaVex.Chatting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageChatting : ContentPage
    {
        /// <summary>
        /// Public and cleared by OnAppearing, so the full reload runs only on the first appearance
        /// and not each time the page returns to view.
        /// </summary>
        public bool firstLoad = true;
        /// <summary>
        /// listData is the list bound to listViewChat and grows with every AddToChat call;
        /// ListMasterData is filled only by the full load in reloadChat.
        /// </summary>
        List<DetailChat> listData;
        List<DetailChat> ListMasterData;
        /// <summary>
        /// Cache of staff the chat can be transferred to; it is fetched only while empty, so later
        /// clicks reuse the first non-empty result.
        /// </summary>
        List<ModelUmum> listUserTransfer;
        MasterChat dataChat;
        /// <summary>
        /// Previous message's date, handed to CekDate before being replaced; it starts six months
        /// after today and is not reset by reloadChat.
        /// </summary>
        DateTime dateTemp = DateTime.Today.AddMonths(6);
        /// <summary>
        /// Sender of the previous message, handed to CekId; it starts empty, so the first message
        /// is compared against no sender.
        /// </summary>
        string lastSenderID = "";
        public string kodeStaff = "";
        public bool isStaffChat;
        public bool isNotifChat;
        /// <summary>
        /// Used only in notification mode to number id_asal suffixes; both load methods reset it to
        /// zero before adding messages.
        /// </summary>
        int counterChat = 0;
        /// <summary>
        /// Registers the page as App.chatPage so outside code can reach reloadLastChat, and sets up
        /// the controls according to the isStaff and isNotif flags.
        /// </summary>
        public PageChatting(MasterChat chat, bool isStaff = false, bool isNotif = false)
        {
            InitializeComponent();
            App.chatPage = this;
            isStaffChat = isStaff;
            isNotifChat = isNotif;
            kodeStaff = App.StaffLogin?.KodeStaff;
            listData = new List<DetailChat>();
            ListMasterData = new List<DetailChat>();
            listUserTransfer = new List<ModelUmum>();
            dataChat = chat;
            this.Title = chat.NamaCust;
            this.firstLoad = true;
            listViewChat.ItemSelected += ListViewChat_ItemSelected;
            // Three cases. Notification view hides the whole send area. A closed chat (StClose 1)
            // disables the entry and button. An open chat outside staff-chat mode gets transfer
            // and close toolbar items. An open staff chat gets neither item.
            if (isNotif)
            {
                layoutSendMessage.IsVisible = false;
            }
            else
            {
                if (chat.StClose == 1)
                {
                    buttonSend.IsEnabled = false;
                    entryMessage.IsEnabled = false;
                }
                else
                {
                    if (!isStaff)
                    {
                        ToolbarItem item = new ToolbarItem();
                        item.IconImageSource = "icon_transfer.png";
                        item.Clicked += ToolbarTransfer_Clicked;
                        this.ToolbarItems.Add(item);

                        ToolbarItem item2 = new ToolbarItem();
                        item2.IconImageSource = "icon_close.png";
                        item2.Clicked += ToolbarClose_Clicked;
                        this.ToolbarItems.Add(item2);
                    }
                }
            }
        }

        /// <summary>
        /// Re-registers App.chatPage because pressing back clears it; the full load runs only while
        /// firstLoad is still true.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.chatPage = this;
            if (this.firstLoad)
            {
                this.firstLoad = false;
                reloadChat();
            }
        }

        /// <summary>
        /// Clears App.chatPage and returns false so the normal back navigation still happens.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            App.chatPage = null;
            return false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Asks for confirmation only while the chat is open (StClose 0) and then calls CloseChat;
        /// any exception from the dialogs is swallowed.
        /// </summary>
        private async void ToolbarClose_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (this.dataChat.StClose == 0)
                {
                    var answer = await DisplayAlert("Confirm", "Apakah kamu yakin ingin mengakhiri Chat ini?", "Ya", "Tidak");
                    if (answer)
                    {
                        CloseChat();
                    }
                }
                else
                {
                    await DisplayAlert("Info", "Chat telah di tutup", "Ok");
                }
            }
            catch { }
        }

        private async void ToolbarTransfer_Clicked(object sender, EventArgs e)
        {
            if (this.dataChat.StClose == 0)
            {
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                {
                    try
                    {
                        // Fetches the transfer list only when the cache is empty and leaves out
                        // the current staff, comparing Kode trimmed and upper-cased on both sides.
                        if (listUserTransfer.Count <= 0)
                        {
                            var kodestaff = App.StaffLogin?.KodeStaff;
                            var content = new Dictionary<string, string>
                            {
                                 { "params[0]", "TRANSFER" }
                            };
                            var jsonResult = await WebService.PostApiLoad<ModelUmum>("DATAMODULCHAT", content, false);
                            listUserTransfer.Clear();
                            if (WebService.pesan.ToLower().Equals("success"))
                            {
                                Global.ShowLog("Model : " + jsonResult.result.Count.ToString());
                                if (jsonResult.result.Count > 0)
                                {
                                    foreach (ModelUmum item in jsonResult.result)
                                    {
                                        if (!item.Kode.ToUpper().Trim().Equals(kodestaff.ToUpper().Trim()))
                                        {
                                            listUserTransfer.Add(item);
                                        }
                                    }
                                }
                            }
                        }
                        // The action sheet lists each Keterangan in cache order. A dismissed sheet
                        // returns null and does nothing. The choice is matched back by trimmed
                        // upper-case text, so with duplicate labels the first match wins.
                        if (listUserTransfer.Count > 0)
                        {
                            var actionSheet = new string[listUserTransfer.Count];
                            var number = 0;
                            foreach (ModelUmum umum in listUserTransfer)
                            {
                                actionSheet[number] = umum.Keterangan;
                                number++;
                            }
                            var action = await DisplayActionSheet("Transfer To", null, null, actionSheet);
                            if (action != null)
                            {
                                foreach (ModelUmum umum in listUserTransfer)
                                {
                                    if (action.Trim().ToUpper().Equals(umum.Keterangan.Trim().ToUpper()))
                                    {
                                        // Sends a notice naming the current staff member to the
                                        // chosen Kode; TransferChat then marks this chat closed on
                                        // success.
                                        TransferChat(App.StaffLogin?.NamaLengkap + " Tranfer Chat to You, Please Check!", umum.Kode);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            await DisplayAlert("Info", "No User Active", "Ok");
                        }
                    }
                    catch
                    { }
                }
            }
            else
            {
                await DisplayAlert("Info", "Chat telah di tutup", "Ok");
            }
        }

        /// <summary>
        /// Resets the selection at once, so no row stays highlighted and tapping the same row again
        /// raises the event again.
        /// </summary>
        void ListViewChat_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;//... Remove focus / selected on data  
        }

        /// <summary>
        /// Full load: requests the chat's messages with "%" as the second parameter. Both lists are
        /// cleared only after the response arrives, and every row is fed through AddToChat in
        /// order.
        /// </summary>
        public async void reloadChat()
        {
            var adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                counterChat = 0;
                try
                {
                    var content = new Dictionary<string, string>
                    {
                         { "params[0]", dataChat.Kode},
                         { "params[1]", "%"}
                    };
                    var jsonResult = await WebService.PostApiLoad<DetailChat>("SHOWLASTCHATSTAFF", content, false);
                    listData.Clear();
                    ListMasterData.Clear();
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Chat : " + jsonResult.result.Count.ToString());
                        if (jsonResult.result.Count > 0)
                        {
                            var count = 0;
                            foreach (DetailChat data in jsonResult.result)
                            {
                                AddToChat(data);
                                ListMasterData.Add(data);
                                count++;
                            }
                            
                        }
                        // Runs even when no rows came back; with zero items the placeholder label
                        // is shown and the scroll step fails inside ShowChatAndToLast's own try.
                        ShowChatAndToLast(true);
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
            }
            // The retry prompt comes after the loading dialog is disposed; answering Yes runs the
            // whole load again.
            if (adaErrorLoad)
            {
                var answ = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (answ)
                {
                    listData.Clear();
                    reloadChat();
                }
            }
        }

        /// <summary>
        /// Appends the rows returned for the given kode to the existing list without clearing it.
        /// The work is marshalled to the main thread because it touches the UI, the loading dialog
        /// cannot be cancelled, and errors are dropped silently.
        /// </summary>
        public void reloadLastChat(string kode)
        {
            counterChat = 0;
            Device.BeginInvokeOnMainThread(async () =>
            {
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", false, null))
                {
                    try
                    {
                        Global.ShowLog("Kode : " + kode);
                        var content = new Dictionary<string, string>
                        {
                             { "params[0]", dataChat.Kode},
                             { "params[1]", kode }
                        };
                        var jsonResult = await WebService.PostApiLoad<DetailChat>("SHOWLASTCHATSTAFF", content, false);
                        var count = 0;
                        if (WebService.pesan.ToLower().Equals("success") && jsonResult.result.Count > 0)
                        {
                            foreach (DetailChat data in jsonResult.result)
                            {
                                AddToChat(data);
                                count++;
                            }
                            ShowChatAndToLast(true);
                        }
                    }
                    catch
                    {}
                }
            });
        }

        /// <summary>
        /// In staff-chat mode IsAdmin is rewritten from the sender: with kodeStaff "S01", a row
        /// with id_asal "s01" and IsAdmin "0" becomes "1", and a row from anyone else marked "1"
        /// becomes "0". In notification mode a sender "C5" becomes "C5_1", then "C5_2", so
        /// consecutive rows never share an id_asal.
        /// </summary>
        public void AddToChat(DetailChat data)
        {
            if (this.isStaffChat)
            {
                if (data.id_asal.ToUpper().Equals(this.kodeStaff.ToUpper()) && data.IsAdmin.Equals("0"))
                {
                    data.IsAdmin = "1";
                }
                else
                {
                    if (!data.id_asal.ToUpper().Equals(this.kodeStaff.ToUpper()) && data.IsAdmin.Equals("1"))
                    {
                        data.IsAdmin = "0";
                    }
                }
            }
            else
            {
                if (this.isNotifChat)
                {
                    counterChat++;
                    data.id_asal = data.id_asal + "_" + counterChat.ToString();
                }
            }
            // These checks must run before dateTemp and lastSenderID are overwritten below,
            // because they compare each message against the one added just before it.
            data.CekDate(dateTemp);
            data.CekId(lastSenderID);
            listData.Add(data);
            dateTemp = data.ChatDate;
            lastSenderID = data.id_asal;
        }

        /// <summary>
        /// Copies the tapped label's text to the clipboard and confirms with a toast.
        /// </summary>
        async void TextMessage_Clicked(object sender, EventArgs e)
        {
            var message = ((Label)sender).Text;
            await Clipboard.SetTextAsync(message);
            Global.ShowToast("Text Copied");
        }

        /// <summary>
        /// Adds the message to the list straight away with status "N", before any network call. Its
        /// id is KodePelanggan, an underscore and a 14-digit timestamp down to the second, so two
        /// sends within the same second share an id and both get updated by SendChat.
        /// </summary>
        void buttonSend_Clicked(object sender, EventArgs e)
        {
            if (StaticItems.CekEntrysNotEmpty(this.entryMessage))
            {
                string id = dataChat.KodePelanggan + "_" + DateTime.Now.ToString(@"yyyyMMddHHmmss");
                DetailChat test = new DetailChat()
                {
                    Kode = id,
                    id_asal = App.StaffLogin?.KodeStaff,
                    id_tujuan = dataChat.KodePelanggan,
                    Chatting = this.entryMessage.Text?.Trim(),
                    StatusMessage = "N",
                    ChatDate = DateTime.Now,
                    Pengirim = App.StaffLogin?.NamaLengkap
                };
                AddToChat(test);
                ShowChatAndToLast(true);
                // Sends directly when no staff is assigned to the chat or in staff-chat mode;
                // otherwise it first checks with the server that the chat is still this staff
                // member's.
                if (!dataChat.KodeStaff.CekNotEmpty() || this.isStaffChat)
                {
                    SendChat(this.entryMessage.Text?.Trim(), id);
                }
                else
                {
                    //cek dulu ke admin apakah dia boleh lanjut atau tidak
                    CekSendChat(this.entryMessage.Text?.Trim(), id);
                }
            }
            else
            {
                DisplayAlert("Info", "Silahkan Isi Pesan yang akan di kirim", "Ok");
            }
            // Cleared in every case; the message text has already been passed as an argument
            // before this line runs.
            entryMessage.Text = "";
        }

        //Untuk cek apakah chat sudah di ambil oleh yang lain atau belum
        public async void CekSendChat(string message, string idPesan)
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    var kodeStaff = App.StaffLogin?.KodeStaff;
                    var content = new Dictionary<string, string>
                    {
                         { "params[0]", dataChat.Kode},
                         { "params[1]", kodeStaff}
                    };
                    var jsonResult = await WebService.PostApiLoad<MasterChat>("CEKFREECHAT", content, false);    
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        if (jsonResult.result.Count > 0)
                        {
                            foreach (MasterChat data in jsonResult.result)
                            {
                                Global.ShowLog(data.KodeStaff + " <> " + kodeStaff);
                                if (data.KodeStaff.ToUpper().Trim().Equals(kodeStaff.ToUpper().Trim()) || !data.KodeStaff.CekNotEmpty())
                                {
                                    SendChat(message, idPesan);
                                }
                                else
                                {
                                    dataChat.KodeStaff = data.KodeStaff;
                                    this.dataChat.StClose = 1;
                                    buttonSend.IsEnabled = false;
                                    await DisplayAlert("Info", "Chat Sudah di ambil oleh Staff Lain", "Ok");
                                }
                                break;
                            }
                        }
                        else
                        {
                            await DisplayAlert("Info", "Gagal Kirim, Silahkan coba lagi", "Ok");
                        }
                    }
                    else
                    {
                        // A failed status lets the user rerun the whole check with the same
                        // message and id.
                        var answer = await Application.Current.MainPage.DisplayAlert("Info", "Gagal kirim pesan, apakah anda ingin kirim ulang?", "Ya", "Tidak");
                        if (answer)
                        {
                            CekSendChat(message, idPesan);
                        }
                    }
                }
                catch
                {
                    await DisplayAlert("Info", "Gagal Kirim, Silahkan coba lagi", "Ok");
                }
            }
        }

        /// <summary>
        /// Posts the message as admin. In staff-chat mode the kode and staff values are swapped and
        /// the endpoint name gets a "Staff" suffix.
        /// </summary>
        public async void SendChat(string message, string idPesan)
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", false, null))
            {
                var content = new Dictionary<string, string>
                {
                     { "token", "YOUR_API_TOKEN" },
                     { "kode", dataChat.KodePelanggan },
                     { "pesan", message },
                     { "staff", App.StaffLogin?.KodeStaff },
                     { "isadmin", "1" }
                };
                if (isStaffChat)
                {
                    content["kode"] = kodeStaff;
                    content["staff"] = dataChat.KodePelanggan;
                }
                var jsonResult = await WebService.PostApiURL<ResponseMain>("SendChat" + (isStaffChat?"Staff":""), content);
                // Both the transport status and the response's status field must report success
                // before the local message is marked "D" and the list is redrawn.
                if (WebService.pesan.ToLower().Equals("success") && jsonResult.status.ToLower().Equals("true"))
                {
                    foreach (DetailChat data in listData)
                    {
                        if (data.Kode.Equals(idPesan))
                        {
                            data.StatusMessage = "D";
                        }
                    }
                    ShowChatAndToLast(true);
                }
                else
                {
                    Global.ShowLog("Pesan : " + WebService.pesan);
                    var answer = await Application.Current.MainPage.DisplayAlert("Info", "Gagal kirim pesan, apakah anda ingin kirim ulang?", "Ya", "Tidak");
                    if (answer)
                    {
                        SendChat(message, idPesan);
                    }
                }
            }
        }

        /// <summary>
        /// Reuses the SendChat endpoint with isadmin "0" and istransfer "1", with the target staff
        /// as staff. The parameter kodeStaff hides the field of the same name.
        /// </summary>
        public async void TransferChat(string message, string kodeStaff)
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                var content = new Dictionary<string, string>
                {
                     { "token", "YOUR_API_TOKEN" },
                     { "kode", dataChat.KodePelanggan },
                     { "pesan", message },
                     { "staff", kodeStaff },
                     { "isadmin", "0" },
                     { "istransfer", "1"}
                };
                var jsonResult = await WebService.PostApiURL<ResponseMain>("SendChat",content);
                if (WebService.pesan.ToLower().Equals("success") && jsonResult.status.ToLower().Equals("true"))
                {
                    // After a successful transfer the chat is treated as closed here, so further
                    // sends are blocked.
                    this.dataChat.StClose = 1;
                    buttonSend.IsEnabled = false;
                    await Application.Current.MainPage.DisplayAlert("Info", "Transfer Chat Berhasil", "Ok");
                }
                else
                {
                    var answer = await Application.Current.MainPage.DisplayAlert("Info", "Gagal kirim pesan, apakah anda ingin kirim ulang?", "Ya", "Tidak");
                    if (answer)
                    {
                        this.TransferChat(message, kodeStaff);
                    }
                }
            }
        }
        /// <summary>
        /// Closes the chat on the server by its Kode. On success it sets StClose 1 and disables the
        /// send button, just as a transfer does.
        /// </summary>
        public async void CloseChat()
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                var content = new Dictionary<string, string>
                {
                     { "params[0]", dataChat.Kode }
                };
                var jsonResult = await WebService.PostApiLoad<ResponseMain>("CLOSECHATTING", content, true);
                if (WebService.pesan.ToLower().Equals("success") && jsonResult.status.ToLower().Equals("true"))
                {
                    this.dataChat.StClose = 1;
                    buttonSend.IsEnabled = false;
                    await Application.Current.MainPage.DisplayAlert("Info", "Chatting is Closed", "Ok");
                }
                else
                {
                    var answer = await Application.Current.MainPage.DisplayAlert("Info", "Gagal Close Chatting, apakah anda ingin mengulangi?", "Ya", "Tidak");
                    if (answer)
                    {
                        this.CloseChat();
                    }
                }
            }
        }
        /// <summary>
        /// ItemsSource is set to null before being reassigned because listData is the same List
        /// instance each time and raises no change events, so only a new assignment makes the
        /// ListView redraw. Scrolling targets the last item; an empty list makes the index -1 and
        /// the exception is caught.
        /// </summary>
        public void ShowChatAndToLast(bool toLast = true)
        {
            try
            {
                this.messageChat.IsVisible = listData.Count <= 0;
                this.listViewChat.ItemsSource = null;
                this.listViewChat.ItemsSource = this.listData;
                if (toLast)
                {
                    DetailChat item = listData[listData.Count - 1];
                    this.listViewChat.ScrollTo(item, ScrollToPosition.Start, true);
                }
            }
            catch
            {}
        }
    }
}
