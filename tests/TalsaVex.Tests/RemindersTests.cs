using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using TalsaVex.Droid;
using TalsaVex.ReportData;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using Xamarin.Forms;
using Xunit;

namespace TalsaVex.Tests
{
    /// <summary>The reminder list (menu 7), the SBE and pra-SBE reminders, their follow-ups and
    /// histories, and the cleansing follow-up of a unit.</summary>
    public class RemindersTests
    {
        [Fact]
        public void ReminderListOpensEachReminderAndAPendingOne()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var list = Reminders(phone, "sales");
            Assert.Equal(new[] { "Reminder SBE", "Booking Konfirmasi H-1", "Reminder Ultah", "Report Pelaporan SPK", "Reminder PRA-SBE", "Reminder Cleansing Unit" },
                phone.Get(() => Items(list).Select(r => r.Keterangan).ToArray()));
            var pages = new (string Reminder, Type Page)[]
            {
                ("Reminder SBE", typeof(PageReminderSBE)), ("Reminder PRA-SBE", typeof(PageReminderPraSbe)),
                ("Reminder Cleansing Unit", typeof(PageReportList)),
            };
            foreach (var (reminder, page) in pages)
            {
                Open(phone, list, reminder);
                Assert.IsType(page, phone.Top);
                phone.Do(() => Nav().PopAsync());
            }

            // A tapped reminder notice names the reminder: the list opens it at once.
            Launcher.Deliver(new Intent(Android.App.Application.Context, typeof(MainActivity)).PutExtra("paket", "torlevex#remider#RM-PRASBE"));
            phone.Shown<PageReminderPraSbe>();
            Assert.Equal("", StaticItems.kodeMasterReport);
        }

        [Fact]
        public void SbeRemindersFilterSearchAndActOnAUnit()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var list = Reminders(phone, "sales");
            Open(phone, list, "Reminder SBE");
            var page = phone.Shown<PageReminderSBE>();
            var grid = phone.Find<DataGrid>(page, "dataGridReport");
            Assert.Equal(new[] { "NoRangka", "Nama", "NoTelp", "Nopol", "Unit", "JatuhTempo", "Sales", "Action" }, phone.Get(() => grid.Columns.Select(c => c.Text).ToArray()));
            // The first kind ("1000 km saja") lists the units that have not had it yet, due within a month.
            Assert.Equal(new[] { "MHRM0000000000003" }, Rows(phone, grid));
            phone.Do(() => page.FindByName<Picker>("pickerSBE").SelectedIndex = 1);
            Assert.Equal(new[] { "MHRM0000000000001" }, Rows(phone, grid));
            phone.Do(() => page.FindByName<Picker>("pickerSBEBulan").SelectedIndex = 1);
            Assert.Equal(new[] { "MHRM0000000000001", "MHRM0000000000002" }, Rows(phone, grid));
            phone.Do(() => page.FindByName<Picker>("pickerSBE").SelectedIndex = 12);
            Assert.Equal(new[] { "MHRM0000000000003", "MHRM0000000000001", "MHRM0000000000002" }, Rows(phone, grid));
            Search(phone, page, "sari");
            Assert.Equal(new[] { "MHRM0000000000002" }, Rows(phone, grid));
            phone.Do(() => page.FindByName<Picker>("pickerSBE").SelectedIndex = 1);

            // The Action sheet of a sales user with NEWREASON: Booking starts a booking of the unit's SBE.
            Act(phone, grid, "MHRM0000000000001", "Booking");
            Assert.Contains(Log.Lines.ToList(), l => l.Contains("Action SBE (Rudi Hartono-N1001RM)") && l.Contains("[Booking, Non Booking, History NoKa, History FollowUP, WhatsApp,"));
            var booking = phone.Shown<PageBooking.PageAddBooking>();
            Assert.Equal(("SBE10K", 1, false), phone.Get(() => (booking.sbetype, booking.isFromReminderSBE, booking.praSbe)));
            phone.Do(() => Nav().PopAsync());

            Act(phone, grid, "MHRM0000000000001", "Non Booking");
            var input = phone.Shown<PageInputDataReport>();
            phone.Do(() =>
            {
                var entries = Views<Entry>(phone, input).Where(e => e.IsVisible).ToList();
                entries[0].Text = "Sudah servis di bengkel lain";
                entries[1].Text = "Dekat rumah";
                input.FindByName<Button>("buttonNextSoal").SendClicked();
            });
            Assert.Same(page, phone.Shown<PageReminderSBE>());
            Act(phone, grid, "MHRM0000000000001", "History FollowUP");
            var history = phone.Shown<PageHistoryService>();
            Assert.Equal("History Follow UP", history.Title);
            Assert.Equal(new[] { "NON BOOKING Sudah servis di bengkel lain|Dekat rumah|sales" }, Rows(phone, phone.Find<DataGrid>(history, "dataGridReport"), 2, 3, 4));
            phone.Do(() => Nav().PopAsync());
            Act(phone, grid, "MHRM0000000000001", "History NoKa");
            history = phone.Shown<PageHistoryService>();
            Assert.Equal(new[] { "GANTI BAN|6200", "SBE 1.000 KM|1000" }, Rows(phone, phone.Find<DataGrid>(history, "dataGridReport"), 2, 3));
            phone.Do(() => Nav().PopAsync());

            Act(phone, grid, "MHRM0000000000001", "WhatsApp");
            Assert.Contains("whatsapp://send?phone=6281355500001&text=Halo Rudi Hartono, N1001RM sudah waktunya servis berkala", Android.Host.Settings.OpenedUris);
        }

        // ---- helpers: the user's touches on the reminder pages ----

        /// <summary>The grid's rows: the columns named by number (Column1 by default), joined by "|".</summary>
        static string[] Rows(Phone phone, DataGrid grid, params int[] columns) =>
            phone.Get(() => ((IEnumerable<ReportList>)grid.ItemsSource ?? new List<ReportList>())
                .Select(r => string.Join("|", (columns.Length == 0 ? new[] { 1 } : columns).Select(c => r.toArray[c - 1]))).ToArray());

        static void Search(Phone phone, Page page, string text) => phone.Do(() =>
        {
            page.FindByName<Entry>("searchData").Text = text;
            var image = page.FindByName<Image>("searchAction");
            ((TapGestureRecognizer)image.GestureRecognizers[0]).SendTapped(image);
        });

        /// <summary>Taps a row's button (Action, Batal Booking, a report action) and answers its sheet.</summary>
        static void Press(Phone phone, DataGrid grid, string row, string button, params string[] answers)
        {
            phone.Answer(answers);
            phone.Do(() => Views<Button>(phone, grid).First(b => b.ClassId == row && b.Text == button).SendClicked());
        }

        static void Act(Phone phone, DataGrid grid, string row, string choice) => Press(phone, grid, row, "Action", choice);

        static NavigationPage Nav() => (NavigationPage)Application.Current.MainPage;

        static PageMasterReminder Reminders(Phone phone, string user)
        {
            var home = phone.SignIn(user);
            phone.Do(() => home.ShowPage(7));
            return phone.Shown<PageMasterReminder>();
        }

        static IEnumerable<MasterReport> Items(PageMasterReminder list) =>
            (IEnumerable<MasterReport>)list.FindByName<ListView>("listviewReport").ItemsSource ?? new List<MasterReport>();

        static void Open(Phone phone, PageMasterReminder list, string reminder) =>
            phone.Do(() => list.FindByName<ListView>("listviewReport").SelectedItem = Items(list).First(r => r.Keterangan == reminder));

        // The views under root (pages built in code have no x:Name to look them up by).
        static List<T> Views<T>(Phone phone, Element root) => phone.Get(() =>
        {
            var found = new List<T>();
            void Walk(Element e)
            {
                if (e is T t) found.Add(t);
                foreach (var c in ((IElementController)e).LogicalChildren) Walk(c);
            }
            Walk(root);
            return found;
        });
    }
}
