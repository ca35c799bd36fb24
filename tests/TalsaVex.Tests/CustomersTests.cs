using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TalsaVex.MainHome;
using TalsaVex.MainView;
using TalsaVex.ReportData;
using Xamarin.Forms;
using Xunit;

namespace TalsaVex.Tests
{
    public class CustomersTests
    {
        [Fact]
        public void DashboardCountsTilesAndOpensTheirPages()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("sales");
            var menu = phone.Shown<PageMenu>();
            Assert.True(phone.Get(() => menu.FindByName<StackLayout>("stackImgInfo").IsVisible));
            Assert.Equal(new[] { "SBE", "SUSPECT", "PROSPECT", "HOTPRO HIGH", "HOTPRO MEDIUM", "HOTPRO LOW", "PENAGIHAN", "BOOKING", "ULANGTAHUN", "SPK REG" },
                phone.Get(() => Tiles(menu).Select(t => t.labelChild.Text).ToArray()));
            Assert.Equal("2", Badge(phone, menu, "SUSPECT"));
            Assert.Equal("4", Badge(phone, menu, "PENAGIHAN"));
            Assert.Null(Badge(phone, menu, "HOTPRO LOW"));

            phone.Rows("INSERT INTO MasterCustomer (Kode, KodeStaff, Nama, Status, CreateBy) VALUES ('CST000009', 'STF003', 'Tono Baru', 'SUSPECT', 'sales')");
            phone.Do(() => menu.FindByName<RefreshView>("refreshViewDashboard").Command.Execute(null));
            Assert.Equal("3", Badge(phone, menu, "SUSPECT"));

            Tap(phone, menu, "SUSPECT");
            var list = phone.Shown<PageFollowUPCustomerNew>();
            Assert.Equal("SUSPECT", list.newKeterangan);
            Assert.Equal(3, phone.Get(() => list.ListDataReport.Count));

            phone.Do(() => home.ShowPage(1));
            Tap(phone, phone.Shown<PageMenu>(), "PENAGIHAN");
            phone.Shown<PageJanjiTagih>();

            phone.Do(() => home.ShowPage(1));
            Tap(phone, phone.Shown<PageMenu>(), "BOOKING");
            phone.Shown<PageReportList>();
            phone.Do(() => home.Navigation.PopAsync());

            Tap(phone, phone.Shown<PageMenu>(), "SBE");
            var sbe = phone.Shown<PageReminderSBE>();
            Assert.Equal(6, phone.Get(() => sbe.FindByName<Picker>("pickerSBEBulan").Items.Count));
        }

        static List<CustomIsi> Tiles(PageMenu menu) =>
            menu.FindByName<CustomPageMenu>("customPageMenu").gridOutliner.Children.OfType<CustomIsi>().ToList();

        /// <summary>The tile's count as shown, null when its badge is hidden.</summary>
        static string Badge(Phone phone, PageMenu menu, string title) => phone.Get(() =>
        {
            var badge = Tiles(menu).First(t => t.labelChild.Text == title).labelBadge;
            return badge.IsVisible ? badge.Text : null;
        });

        static void Tap(Phone phone, PageMenu menu, string title)
        {
            phone.Do(() => Tiles(menu).First(t => t.labelChild.Text == title).frameOutliner.GestureRecognizers.OfType<TapGestureRecognizer>().First().Command.Execute(null));
        }
    }
}
