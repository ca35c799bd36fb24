using System;
using System.Collections.Generic;
using System.Linq;
using TalsaVex.MainHome;
using TalsaVex.ReportData;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using Xamarin.Forms;
using Xunit;

namespace TalsaVex.Tests
{
    public class ReportsTests
    {
        [Fact]
        public void ReportListShowsGroupsSearchAndOpensEachReportPage()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var master = OpenReports(phone, "supervisor");
            var groups = phone.Get(() => ((List<ModelUmum>)phone.Find<ListView>(master, "listviewGroup").ItemsSource).Select(g => g.Keterangan).ToList());
            Assert.Equal(new[] { "ALL", "Dokumen", "Penjualan", "Umum" }, groups);
            PickGroup(phone, master, "Penjualan");
            Assert.Equal(new[] { "Daftar Prospek", "Report Sales", "Report Unit", "Rekap Prospek" }, Reports(phone, master));
            Assert.True(phone.Get(() => master.SendBackButtonPressed()));
            Assert.True(phone.Find<StackLayout>(master, "layoutGroup").IsVisible);
            phone.Do(() =>
            {
                phone.Find<Entry>(master, "searchData").Text = "umum";
                Tap(phone.Find<Image>(master, "searchAction"));
            });
            Assert.Empty(Reports(phone, master));
            phone.Do(() =>
            {
                phone.Find<Entry>(master, "searchData").Text = "";
                Tap(phone.Find<Image>(master, "searchAction"));
            });
            // The role sees its own reports only: Staff Aktif is the administrator's.
            Assert.DoesNotContain("Staff Aktif", Reports(phone, master));

            var pages = new (string Report, Type Page)[]
            {
                ("Daftar Prospek", typeof(PageReportList)), ("Report Sales", typeof(PageUtamaReport)),
                ("Report Unit", typeof(PageUtamaReport)), ("Rekap Prospek", typeof(PageReportFilter)),
                ("Report Booking", typeof(PageReportFilter)), ("Reminder SBE", typeof(PageReminderSBE)),
                ("Riwayat Quotation", typeof(TalsaVex.PageUmum.PageHistoryQuotation)),
            };
            foreach (var (report, page) in pages)
            {
                OpenReport(phone, master, report);
                Assert.IsType(page, phone.Top);
                if (page == typeof(PageUtamaReport)) Assert.Equal(report, phone.Top.Title);
                phone.Do(() => Nav().PopAsync());
            }
            OpenReport(phone, master, "Halaman Lain");
            Assert.True(phone.Said("No Pege Loaded"));
            Assert.IsType<PageMasterReport>(phone.Top);
        }

        // ---- helpers: the user's touches on the report pages ----

        static NavigationPage Nav() => (NavigationPage)Application.Current.MainPage;

        static PageMasterReport OpenReports(Phone phone, string user)
        {
            var home = phone.SignIn(user);
            phone.Do(() => home.ShowPage(5));
            return phone.Shown<PageMasterReport>();
        }

        static void PickGroup(Phone phone, PageMasterReport master, string group) => phone.Do(() =>
        {
            var list = master.FindByName<ListView>("listviewGroup");
            list.SelectedItem = ((List<ModelUmum>)list.ItemsSource).First(g => g.Keterangan == group);
        });

        static List<string> Reports(Phone phone, PageMasterReport master) =>
            phone.Get(() => ((IEnumerable<MasterReport>)master.FindByName<ListView>("listviewReport").ItemsSource ?? new List<MasterReport>()).Select(r => r.Keterangan).ToList());

        /// <summary>Shows every report (group ALL) and taps the one named.</summary>
        static void OpenReport(Phone phone, PageMasterReport master, string report)
        {
            if (phone.Get(() => master.FindByName<StackLayout>("layoutGroup").IsVisible)) PickGroup(phone, master, "ALL");
            phone.Do(() =>
            {
                var list = master.FindByName<ListView>("listviewReport");
                list.SelectedItem = ((IEnumerable<MasterReport>)list.ItemsSource).First(r => r.Keterangan == report);
            });
        }

        static void Tap(View view) => ((TapGestureRecognizer)view.GestureRecognizers[0]).SendTapped(view);

        /// <summary>The element and everything inside it.</summary>
        static IEnumerable<Element> All(Element e)
        {
            yield return e;
            IEnumerable<Element> inner = e switch
            {
                Layout<View> l => l.Children,
                ContentView c => new[] { c.Content },
                ScrollView s => new[] { s.Content },
                ContentPage p => new[] { p.Content },
                _ => Array.Empty<Element>(),
            };
            foreach (var i in inner.Where(i => i != null))
                foreach (var d in All(i)) yield return d;
        }
    }
}
