using System;
using System.Collections.Generic;
using System.Linq;
using TalsaVex.PageBooking;
using TalsaVex.Service.Respons;
using Xamarin.Forms;
using Xunit;

namespace TalsaVex.Tests
{
    public class BookingsTests
    {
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

        static PageMasterBooking List(Phone phone, string user)
        {
            var home = phone.SignIn(user);
            phone.Do(() => home.ShowPage(6));
            return phone.Shown<PageMasterBooking>();
        }

        static List<string> Rows(Phone phone, PageMasterBooking list) =>
            phone.Get(() => list.FindByName<TalsaVex.Utils.DataGrid>("dataGridBooking").ItemsSource.Cast<ReportList>().Select(r => r.Column1).ToList());

        [Fact]
        public void ListFiltersSearchesAndReportsSent()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var list = List(phone, "supervisor");
            Assert.Equal(new[] { "BK-S01", "BK-S02", "BK-S03" }, Rows(phone, list));
            Assert.Equal(10L, phone.Scalar("SELECT COUNT(*) FROM BookingMRA WHERE UserName = 'supervisor' AND Status = 'SENT'"));
            phone.Do(() => list.FindByName<Picker>("pickerStatus").SelectedIndex = 3);
            Assert.Equal(new[] { "BK-S02" }, Rows(phone, list));
            phone.Do(() => list.FindByName<Picker>("pickerStatus").SelectedIndex = 2);
            Assert.Equal(new[] { "BK-S03" }, Rows(phone, list));
            phone.Do(() => list.FindByName<Picker>("pickerStatus").SelectedIndex = 0);
            phone.Do(() =>
            {
                list.FindByName<Entry>("searchData").Text = "innova";
                ((TapGestureRecognizer)list.FindByName<Image>("searchAction").GestureRecognizers[0]).SendTapped(null);
            });
            Assert.Equal(new[] { "BK-S02" }, Rows(phone, list));
        }
    }
}
