using System;
using System.Collections.Generic;
using System.Linq;
using TalsaVex.Unit;
using Xamarin.Forms;
using Xunit;

namespace TalsaVex.Tests
{
    public class DiscountTests
    {
        /// <summary>Signs in and asks for the request of kode as a tapped notification does.</summary>
        static void Ask(Phone phone, MainHome.PageUtama home, string kode) => phone.Do(() =>
        {
            StaticItems.kodeCustomerDiskon = kode;
            home.ShowPage(1001);
        });

        static IEnumerable<Element> Walk(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Walk));

        static T Find<T>(Phone phone, Element root, Func<T, bool> match) where T : Element => phone.Get(() => Walk(root).OfType<T>().First(match));

        static void Click(Phone phone, Page page, string text) => phone.Do(() => Find<Button>(phone, page, b => b.Text == text).SendClicked());

        /// <summary>Taps a view the way a finger does: its first tap gesture.</summary>
        static void Tap(Phone phone, View view) => phone.Do(() =>
        {
            var target = Walk(view).OfType<View>().First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            target.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(target);
        });

        /// <summary>Picks value in the search list that is on screen.</summary>
        static void Pick(Phone phone, string value)
        {
            var dialog = phone.Shown<Dialog.DialogSearchList>();
            phone.Do(() =>
            {
                var list = dialog.FindByName<ListView>("listViewPopup");
                list.SelectedItem = ((IEnumerable<Dialog.DataPopup>)list.ItemsSource).First(d => d.Value == value);
            });
        }

        /// <summary>Answers the questions on screen: pairs of question code and answer (the text
        /// typed, the date, the radio's code or the search list's entry).</summary>
        static void Answer(Phone phone, Page page, params string[] answers)
        {
            for (int i = 0; i < answers.Length; i += 2)
            {
                string kode = answers[i], value = answers[i + 1];
                var q = Find<CustomPertanyaan.DisplayQuestion>(phone, page, x => x.IsVisible && x.KodeSoal == kode);
                var search = phone.Get(() => Walk(q).OfType<MelsaFen.EvraRex.RFSearchEntry>().FirstOrDefault(v => v.IsVisible));
                if (search != null)
                {
                    Tap(phone, search);
                    Pick(phone, value);
                    continue;
                }
                phone.Do(() =>
                {
                    var radio = Walk(q).OfType<MelsaFen.EvraRex.RFRadioButton>().FirstOrDefault(v => v.IsVisible);
                    var date = Walk(q).OfType<DatePicker>().FirstOrDefault(v => v.IsVisible);
                    if (radio != null) Walk(radio).OfType<RadioButton>().First(r => (string)r.Value == value).IsChecked = true;
                    else if (date != null) date.Date = DateTime.Parse(value);
                    else Walk(q).OfType<Entry>().First(v => v.IsVisible).Text = value;
                });
            }
        }

        /// <summary>A last-unit card as the user reads it: make, car, year.</summary>
        static string Card(View card)
        {
            var picked = Walk(card).OfType<MelsaFen.EvraRex.RFSearchEntry>().ToList();
            return picked[0].Text + " " + Walk(card).OfType<Entry>().First().Text + " " + picked[1].Text;
        }

        static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");

        [Fact]
        public void OpenAsksOwnerForPlanSpkThenShowsNewRequest()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("sales");
            Ask(phone, home, "CD002");
            phone.Idle(2500);
            Assert.True(phone.Said("Silahkan set PLANT SPK dahulu"));
            Android.Host.Push.Deliver("{\"data\":{\"data\":\"torlevex#sendnotifdisc#CD001\",\"title\":\"Pengajuan Diskon\",\"message\":\"Ajukan diskon Pak Hendra\"}}");
            phone.Idle();
            phone.Do(() => Android.Host.Notifications.Tap(Android.Host.Notifications.Shown.Last()));
            var page = phone.Shown<PagePengajuanDiskon>();
            Assert.Equal("Pengajuan Diskon", page.Title);
        }

        [Fact]
        public void NewRequestAsksEveryGroupAndTheLastUnitsThenStoresIt()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("sales");
            Ask(phone, home, "CD001");
            var page = phone.Shown<PagePengajuanDiskon>();
            Click(phone, page, "SUBMIT");
            Assert.True(phone.Said("Please Select your Answer!"));
            Answer(phone, page, "NominalDiskon", "2500000", "NominalTandaJadi", "1000000", "TandaJadiMethod", "TRANSFER",
                "Keterangan", "Diskon akhir tahun", "Wilayah", "Kota Batu", "NominalKomisi", "250000", "NamaKomisi", "Pak Joko",
                "TglJanjiBayar", Day(3), "DownPaymentCustomer", "20", "NoSPK", "SPK-0101", "Demografi", "ADD", "PaymentMethod", "KREDIT");
            Click(phone, page, "SUBMIT");
            Answer(phone, page, "NamaLeasing", "Toyota Astra Finance", "TDP", "50000000", "JmlAngsuran", "4200000");
            Click(phone, page, "SUBMIT");
            Answer(phone, page, "AdaNPWP", "TIDAK", "JadwalSurvey", Day(1), "TglPelunasan", Day(5));
            Click(phone, page, "SUBMIT");
            var units = Find<StackLayout>(phone, page, l => l.Children.OfType<Utils.ModelUnitViewNew>().Any());
            Assert.Equal(new[] { "Honda Jazz RS 2016" }, phone.Get(() => units.Children.Select(Card).ToArray()));
            Click(phone, page, "Add Unit");
            Click(phone, page, "SUBMIT");
            Assert.True(phone.Said("Please Input Last Unit First!"));
            var card = phone.Get(() => units.Children.Last());
            var pickers = phone.Get(() => Walk(card).OfType<MelsaFen.EvraRex.RFSearchEntry>().ToList());
            Tap(phone, pickers[0]);
            Pick(phone, "Toyota");
            Tap(phone, pickers[1]);
            Pick(phone, "Tahun 2020");
            phone.Do(() => Walk(card).OfType<Entry>().First().Text = "Yaris GR");
            Click(phone, page, "SUBMIT");
            Assert.True(phone.Said("Success Create!"));
            var row = phone.Rows("SELECT * FROM PengajuanDiskon WHERE KodeCust = 'CD001'").Single();
            Assert.Equal(new object[] { "STF003", "2500000", "1000000", "TRANSFER", "Kota Batu", "ADD", "KREDIT", "Toyota Astra Finance", "ADA", "TIDAK", Day(5), "SPK-0101", "Pengajuan" },
                new[] { "KodeStaff", "NominalDiskon", "NominalTandaJadi", "TandaJadiMethod", "Wilayah", "Demografi", "PaymentMethod", "NamaLeasing", "AdaKTP", "AdaNPWP", "TglPelunasan", "NoSPK", "StatusPengajuan" }.Select(c => row[c]));
            Assert.Equal(new[] { "Honda Jazz RS 2016", "Toyota Yaris GR 2020" }, phone.Rows("SELECT Model || ' ' || Unit || ' ' || Tahun AS U FROM UnitCustomer WHERE KodeCust = 'CD001' ORDER BY Id").Select(r => (string)r["U"]));
        }
    }
}
