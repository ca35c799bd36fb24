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

        // ---- helpers: the user's touches on the reminder pages ----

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
