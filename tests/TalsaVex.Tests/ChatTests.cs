using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using TalsaVex.Chatting;
using TalsaVex.Service.Respons;
using Xamarin.Forms;
using Xunit;
using static TalsaVex.Tests.Touch;

namespace TalsaVex.Tests
{
    public class ChatTests
    {
        /// <summary>Signs in and opens menu 8; returns the tabbed page.</summary>
        static PageTabbedChatting OpenChats(Phone phone, string user)
        {
            var home = phone.SignIn(user);
            phone.Do(() => home.ShowPage(8));
            return phone.Shown<PageTabbedChatting>();
        }

        static Page Tab(Phone phone, PageTabbedChatting tabs, int i) => phone.Get(() => ((NavigationPage)tabs.Children[i]).RootPage);

        static List<T> Items<T>(Phone phone, Page page, string name = "listViewChat") =>
            phone.Get(() => ((IEnumerable<T>)page.FindByName<ListView>(name).ItemsSource).ToList());

        /// <summary>Taps the chat of nama in a list tab and waits for the conversation.</summary>
        static PageChatting Tap(Phone phone, Page list, string nama)
        {
            var chat = Items<MasterChat>(phone, list).First(c => c.NamaCust == nama);
            phone.Do(() => list.FindByName<ListView>("listViewChat").SelectedItem = chat);
            return phone.Shown<PageChatting>();
        }

        static string[] Messages(Phone phone, PageChatting chat) => Items<DetailChat>(phone, chat).Select(d => d.Chatting).ToArray();

        static void Send(Phone phone, PageChatting chat, string text) => phone.Do(() =>
        {
            chat.FindByName<Entry>("entryMessage").Text = text;
            chat.FindByName<Button>("buttonSend").SendClicked();
        });

        static void Back(Phone phone, Page page) => phone.Do(() => page.Navigation.PopAsync());

        static void Toolbar(Phone phone, PageChatting chat, int i) => phone.Do(() => ((IMenuItemController)chat.ToolbarItems[i]).Activate());

        static int Rows(Phone phone, string chat) => phone.Rows("SELECT * FROM DetailChat WHERE KodeChat = @p0", chat).Count;

        [Fact]
        public void ListsOpenTheTappedAndThePendingChat()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("supervisor");
            StaticItems.kodeMasterChatStaff = "CS-STF002-STF003";
            phone.Do(() => home.ShowPage(8));
            var pending = phone.Shown<PageChatting>();
            Assert.Equal("Budi Sales", pending.Title);
            Back(phone, pending);
            var tabs = phone.Shown<PageTabbedChatting>();
            Assert.Equal(new[] { "Cust", "Staff", "Notif" }, phone.Get(() => tabs.Children.Select(c => c.Title).ToArray()));
            var cust = Items<MasterChat>(phone, Tab(phone, tabs, 0));
            Assert.Equal(new[] { "Bu Ani:Free", "Pak Darto:" }, cust.Select(c => c.NamaCust + ":" + c.StatusChat));
            Assert.Equal("Bud, laporan SPK hari ini?", Items<MasterChat>(phone, Tab(phone, tabs, 1)).Single().Chatting);
            phone.Do(() => tabs.CurrentPage = tabs.Children[2]);
            var notif = Tap(phone, Tab(phone, tabs, 2), "Pak Joko");
            Assert.False(phone.Get(() => notif.FindByName<StackLayout>("layoutSendMessage").IsVisible));
            Assert.Equal(new[] { "Jadwal servis berkala Anda besok", "Terima kasih" }, Messages(phone, notif));
            Back(phone, notif);
            Assert.Equal("Bu Ani", Tap(phone, Tab(phone, tabs, 0), "Bu Ani").Title);
        }

        [Fact]
        public void ConversationShowsMessagesInOrderAndReadsThem()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var tabs = OpenChats(phone, "sales");
            var chat = Tap(phone, Tab(phone, tabs, 0), "Pak Joko");
            var messages = Items<DetailChat>(phone, chat);
            Assert.Equal(new[] { "Selamat pagi, Avanza hitam ready?", "Ready pak, mau test drive?", "Boleh, besok jam 10" }, messages.Select(m => m.Chatting));
            Assert.Equal(new[] { true, false, true }, messages.Select(m => m.showDate));
            Assert.Equal(new[] { false, true, false }, messages.Select(m => m.isMyChat));
            Assert.Empty(phone.Rows("SELECT * FROM DetailChat WHERE KodeChat = 'CHT001' AND StatusMessage <> 'R'"));
        }

        [Fact]
        public void SendToCustomerStoresItAndMarksItSent()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var tabs = OpenChats(phone, "sales");
            Assert.Equal(2, phone.Get(() => tabs.Children.Count));
            var chat = Tap(phone, Tab(phone, tabs, 0), "Pak Joko");
            Send(phone, chat, "Siap pak, saya tunggu");
            Assert.Equal("D", Items<DetailChat>(phone, chat).Last().StatusMessage);
            Assert.Single(phone.Rows("SELECT * FROM DetailChat WHERE KodeChat = 'CHT001' AND id_asal = 'STF003' AND Chatting = 'Siap pak, saya tunggu'"));
            Back(phone, chat);
            chat = Tap(phone, Tab(phone, tabs, 0), "Bu Ani");
            Send(phone, chat, "DP mulai 20 persen bu");
            Assert.Equal("STF003", phone.Scalar("SELECT KodeStaff FROM MasterChat WHERE Kode = 'CHT002'"));
            Assert.Equal("DP mulai 20 persen bu", Messages(phone, chat).Last());
            Assert.Equal(2, Rows(phone, "CHT002"));
        }

        [Fact]
        public void SendRefusedWhenEmptyOrTakenByAnotherStaff()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var tabs = OpenChats(phone, "sales");
            var chat = Tap(phone, Tab(phone, tabs, 0), "Pak Joko");
            Send(phone, chat, "  ");
            Assert.True(phone.Said("Silahkan Isi Pesan yang akan di kirim"));
            Assert.Equal(3, Messages(phone, chat).Length);
            phone.Rows("UPDATE MasterChat SET KodeStaff = 'STF002' WHERE Kode = 'CHT001'");
            Send(phone, chat, "Halo pak");
            Assert.True(phone.Said("Chat Sudah di ambil oleh Staff Lain"));
            Assert.False(phone.Get(() => chat.FindByName<Button>("buttonSend").IsEnabled));
            Assert.Equal("N", Items<DetailChat>(phone, chat).Last().StatusMessage);
            Assert.Equal(3, Rows(phone, "CHT001"));
        }

        [Fact]
        public void ChatWithColleagueStoresTheMessage()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var tabs = OpenChats(phone, "sales");
            phone.Do(() => tabs.CurrentPage = tabs.Children[1]);
            var list = Tab(phone, tabs, 1);
            phone.Do(() => list.FindByName<ImageButton>("btnAddChat").SendClicked());
            var staff = Items<ModelUmum>(phone, list, "listViewStaff");
            Assert.Equal(new[] { "Andi Administrator", "Siti Supervisor", "Toni Terkunci" }, staff.Select(s => s.Keterangan));
            phone.Do(() => list.FindByName<ListView>("listViewStaff").SelectedItem = staff[0]);
            var chat = phone.Shown<PageChatting>();
            Assert.Equal("Andi Administrator", chat.Title);
            Send(phone, chat, "Pak, stok Avanza hitam?");
            Assert.Equal("D", Items<DetailChat>(phone, chat).Last().StatusMessage);
            Back(phone, chat);
            chat = Tap(phone, list, "Andi Administrator");
            Assert.Equal(new[] { "Pak, stok Avanza hitam?" }, Messages(phone, chat));
            Assert.Single(phone.Rows("SELECT * FROM DetailChat WHERE KodeChat = 'CS-STF001-STF003' AND id_asal = 'STF003' AND id_tujuan = 'STF001'"));
            Back(phone, chat);
            phone.Do(() => list.FindByName<ImageButton>("btnAddChat").SendClicked());
            Assert.Equal(3, Items<ModelUmum>(phone, list, "listViewStaff").Count);
        }

        [Fact]
        public void TransferMovesTheChatToTheTargetsList()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var tabs = OpenChats(phone, "sales");
            var chat = Tap(phone, Tab(phone, tabs, 0), "Pak Joko");
            phone.Answer("Siti Supervisor");
            Toolbar(phone, chat, 0);
            Assert.True(phone.Said("Transfer Chat Berhasil"));
            Assert.Equal("STF002", phone.Scalar("SELECT KodeStaff FROM MasterChat WHERE Kode = 'CHT001'"));
            var target = new HttpClient().PostAsync(phone.ServerUrl + "/Api/api2Load", new StringContent("kode=LOADLISTCHATCUST&params[0]=STF002")).Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("\"Kode\":\"CHT001\"", target);
            Back(phone, chat);
            Assert.DoesNotContain(Items<MasterChat>(phone, Tab(phone, tabs, 0)), c => c.Kode == "CHT001");
        }

        [Fact]
        public void CloseChatClosesItOnTheServerAndInTheList()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var tabs = OpenChats(phone, "sales");
            var chat = Tap(phone, Tab(phone, tabs, 0), "Pak Joko");
            phone.Answer("Ya");
            Toolbar(phone, chat, 1);
            Assert.True(phone.Said("Chatting is Closed"));
            Assert.Equal(1L, phone.Scalar("SELECT StClose FROM MasterChat WHERE Kode = 'CHT001'"));
            Back(phone, chat);
            Assert.Equal("Closed", Items<MasterChat>(phone, Tab(phone, tabs, 0)).Single(c => c.Kode == "CHT001").StatusChat);
        }

        [Fact]
        public void ReceivedMessageShowsLive()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var tabs = OpenChats(phone, "sales");
            var chat = Tap(phone, Tab(phone, tabs, 0), "Pak Joko");
            Receive(phone, "Saya sudah di showroom");
            Assert.Equal(new[] { "Boleh, besok jam 10", "Saya sudah di showroom" }, Messages(phone, chat).TakeLast(2));
            Back(phone, chat);
            Receive(phone, "Halo?");
            Assert.Equal("Halo?", Items<MasterChat>(phone, Tab(phone, tabs, 0)).Single(c => c.Kode == "CHT001").Chatting);
            chat = phone.Shown<PageChatting>();
            Assert.Equal("Halo?", Messages(phone, chat).Last());
            Assert.Equal(5, Messages(phone, chat).Length);
        }

        /// <summary>Pak Joko writes: his message reaches the server and its push the phone.</summary>
        static void Receive(Phone phone, string text)
        {
            phone.Rows("INSERT INTO DetailChat (KodeChat, Chatting, Pengirim, id_asal, id_tujuan) VALUES ('CHT001', @p0, 'Pak Joko', 'P001', 'STF003')", text);
            Android.Host.Push.Deliver("{\"data\":{\"data\":\"torlevex#sendchat#CHT001\",\"title\":\"Pak Joko\",\"message\":\"" + text + "\"}}");
            phone.Idle();
        }

        [Fact]
        public void DoubleTapCopiesTheMessage()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var tabs = OpenChats(phone, "sales");
            var chat = Tap(phone, Tab(phone, tabs, 0), "Pak Joko");
            phone.Do(() =>
            {
                var cell = (ViewCell)chat.FindByName<ListView>("listViewChat").TemplatedItems[1];
                Touch.Tap(Walk(cell.View).OfType<Label>().First(l => l.GestureRecognizers.Count > 0));
            });
            Assert.Equal("Ready pak, mau test drive?", Xamarin.Essentials.Clipboard.GetTextAsync().Result);
        }
    }
}
