using System;
using System.Collections.Generic;
using System.Linq;
using TalsaVex.Unit;
using Xamarin.Forms;
using Xunit;
using static TalsaVex.Tests.Touch;

namespace TalsaVex.Tests
{
    public class DiscountTests
    {
        /// <summary>Asks for the request of customer kode as a tapped notification does.</summary>
        static void Ask(Phone phone, MainHome.PageUtama home, string kode) => phone.Do(() =>
        {
            StaticItems.kodeCustomerDiskon = kode;
            home.ShowPage(1001);
        });

        /// <summary>Opens the request of kode and waits for its page.</summary>
        static PagePengajuanDiskon Open(Phone phone, MainHome.PageUtama home, string kode)
        {
            Ask(phone, home, kode);
            return phone.Shown<PagePengajuanDiskon>();
        }

        /// <summary>Opens the page's action menu and taps item.</summary>
        static void Menu(Phone phone, Page page, string item)
        {
            phone.Do(() => Walk(page).OfType<ImageButton>().Last().SendClicked());
            Click(phone, page, item);
        }

        /// <summary>The page's first list as shown, "label: value" (a request's header, a unit's details).</summary>
        static string[] Header(Phone phone, Page page) =>
            phone.Get(() => ((IEnumerable<Service.Respons.ModelUmum>)Walk(page).OfType<ListView>().First().ItemsSource).Select(m => m.Kode + ": " + m.Keterangan).ToArray());

        /// <summary>The rows of the page's data grid, each as its columns joined by " | ".</summary>
        static string[] Grid(Phone phone, Page page, int columns) => phone.Get(() =>
            ((IEnumerable<Service.Respons.ReportList>)Walk(page).OfType<Utils.DataGrid>().First().ItemsSource)
                .Select(r => string.Join(" | ", r.toArray.Take(columns))).ToArray());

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
            Ask(phone, home, "DK002");
            Assert.True(phone.Said("Silahkan set PLANT SPK dahulu"));
            Android.Host.Push.Deliver("{\"data\":{\"data\":\"torlevex#sendnotifdisc#DK001\",\"title\":\"Pengajuan Diskon\",\"message\":\"Ajukan diskon Pak Hendra\"}}");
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
            var page = Open(phone, phone.SignIn("sales"), "DK001");
            Click(phone, page, "SUBMIT");
            Assert.True(phone.Said("Please Select your Answer!"));
            Answer(phone, page, "NominalDiskon", "2500000", "NominalTandaJadi", "1000000", "TandaJadiMethod", "TRANSFER",
                "Keterangan", "Diskon akhir tahun", "Wilayah", "KAB. MALANG", "NominalKomisi", "250000", "NamaKomisi", "Pak Joko",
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
            Pick(phone, "TOYOTA");
            Tap(phone, pickers[1]);
            Pick(phone, "Tahun 2020");
            phone.Do(() => Walk(card).OfType<Entry>().First().Text = "Yaris GR");
            Click(phone, page, "SUBMIT");
            Assert.True(phone.Said("Success Create!"));
            var row = phone.Rows("SELECT * FROM PengajuanDiskon WHERE KodeCust = 'DK001'").Single();
            Assert.Equal(new object[] { "STF003", "2500000", "1000000", "TRANSFER", "KAB. MALANG", "ADD", "KREDIT", "Toyota Astra Finance", "ADA", "TIDAK", Day(5), "SPK-0101", "Pengajuan" },
                new[] { "KodeStaff", "NominalDiskon", "NominalTandaJadi", "TandaJadiMethod", "Wilayah", "Demografi", "PaymentMethod", "NamaLeasing", "AdaKTP", "AdaNPWP", "TglPelunasan", "NoSPK", "StatusPengajuan" }.Select(c => row[c]));
            Assert.Equal(new[] { "Honda Jazz RS 2016", "TOYOTA Yaris GR 2020" }, phone.Rows("SELECT Model || ' ' || Keterangan || ' ' || TahunUnit AS U FROM DetailCustLastUnit WHERE KodeCust = 'DK001' ORDER BY rowid").Select(r => (string)r["U"]));
        }

        [Fact]
        public void OldFormForFirstBuyerSkipsLastUnitsAndStoresIt()
        {
            if (Fork.Child()) return;
            var phone = new Phone(start: false);
            phone.Rows("DELETE FROM ModulAkses WHERE Kode = 'PENGAJUANDISKONBARU'");
            phone.Launch();
            var page = Open(phone, phone.SignIn("sales"), "DK001");
            Answer(phone, page, "NominalDiskon", "1500000", "NominalTandaJadi", "500000", "Keterangan", "Cash keras", "Wilayah", "KOTA MALANG",
                "DownPaymentCustomer", "100", "NoSPK", "SPK-0102", "Demografi", "FIRST");
            Assert.Empty(phone.Get(() => Walk(page).OfType<CustomPertanyaan.DisplayQuestion>().Where(q => q.KodeSoal == "PaymentMethod")));
            Click(phone, page, "SUBMIT");
            Assert.True(phone.Said("Success Create!"));
            var row = phone.Rows("SELECT * FROM PengajuanDiskon WHERE KodeCust = 'DK001'").Single();
            Assert.Equal(new object[] { "1500000", "TUNAI", "FIRST", "", "Pengajuan" }, new[] { "NominalDiskon", "TandaJadiMethod", "Demografi", "NoSPK", "StatusPengajuan" }.Select(c => row[c]));
            Assert.Single(phone.Rows("SELECT * FROM DetailCustLastUnit WHERE KodeCust = 'DK001'"));
        }

        [Fact]
        public void OtherOwnersCustomerIsRefusedUntilAskedThenRequestShowsAndReloads()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("admin");
            Ask(phone, home, "DK001");
            Assert.True(phone.Said("Pemilik Pelanggan belum mengajuakan Diskon"));
            var page = Open(phone, home, "DK003");
            Assert.Equal("Pak Wahyu", phone.Get(() => Find<Label>(phone, page, l => l.Text == "Pak Wahyu").Text));
            Assert.Equal(new[] { "Nominal: 3000000", "Wilayah: KOTA MALANG", "Keterangan: Tukar tambah Avanza lama", "Bonus: Kaca film",
                "Komisi: Pak Joko 500.000", "Janji Bayar: " + Day(5), "Status: Pengajuan", "Unit: Toyota Avanza G 2015" }, Header(phone, page));
            Assert.False(phone.Get(() => Find<Button>(phone, page, b => b.Text == "Update Diskon").IsVisible));
            Assert.Equal(new[] { "Budi Sales | Pengajuan diskon Rp 3000000: Tukar tambah Avanza lama", "Siti Supervisor | Bonus kaca film boleh, komisi dicek dulu" },
                Grid(phone, page, 3).Select(r => r.Substring(r.IndexOf('|') + 2)));
            Tap(phone, Find<Image>(phone, page, i => i.Margin == new Thickness(10)));
            Assert.Contains("Leasing: Toyota Astra Finance", Header(phone, page));
            phone.Rows("INSERT INTO DetailPengajuanDiskon (KodeCust, KodeStaff, Pesan) VALUES ('DK003', 'STF003', 'Customer setuju')");
            Toolbar(phone, page, "Reload");
            Assert.EndsWith("Budi Sales | Customer setuju", Grid(phone, page, 3).Last());
        }

        [Fact]
        public void ApproveOverTheLimitIsRefusedWithinItIsStoredAndPushed()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.Rows("UPDATE MasterStaff SET TokenFireBase = 'token-sales' WHERE KodeStaff = 'STF003'");
            var home = phone.SignIn("supervisor");
            var page = Open(phone, home, "DK004");
            phone.Answer("Ya");
            Menu(phone, page, "Approve");
            Assert.True(phone.Said("Anda tidak dapat mengapprove Pengajuan Diskon ini"));
            Assert.Equal("Pengajuan", phone.Scalar("SELECT StatusPengajuan FROM PengajuanDiskon WHERE KodeCust = 'DK004'"));
            phone.Do(() => page.Navigation.PopAsync());
            page = Open(phone, home, "DK003");
            phone.Answer("Ya");
            Menu(phone, page, "Approve");
            Assert.True(phone.Said("Success Approve!"));
            Assert.Contains("Status: Approve", Header(phone, page));
            var row = phone.Rows("SELECT * FROM PengajuanDiskon WHERE KodeCust = 'DK003'").Single();
            Assert.Equal(new object[] { "Approve", "STF002", 0L, "3000000" }, new[] { "StatusPengajuan", "ConfirmBy", "Special", "NominalDiskon" }.Select(c => row[c]));
            Assert.Contains("torlevex#sendnotifdisc#DK003", (string)phone.Scalar("SELECT Data FROM FcmPush WHERE RegID = 'token-sales'"));
        }

        [Fact]
        public void SpecialApproveTakesARequestOverTheLimit()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = Open(phone, phone.SignIn("admin"), "DK004");
            phone.Answer("Ya", "Ya");
            Menu(phone, page, "Approve");
            Assert.True(phone.Said("special Approve"));
            Assert.True(phone.Said("Success Approve!"));
            Assert.Equal(new object[] { "Approve", 1L }, phone.Rows("SELECT StatusPengajuan, Special FROM PengajuanDiskon WHERE KodeCust = 'DK004'").Single().Values);
            Assert.Equal("Special Approve", phone.Scalar("SELECT Aksi FROM HistoryPengajuanDiskon WHERE KodeCust = 'DK004' ORDER BY Id DESC"));
        }

        [Fact]
        public void EscalateToSmAndKacabPushesAndByWaOpensWhatsApp()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.Rows("UPDATE MasterStaff SET TokenFireBase = 'token-' || UserName WHERE KodeStaff IN ('STF001', 'STF002')");
            var page = Open(phone, phone.SignIn("sales"), "DK003");
            phone.Answer("Ya");
            Menu(phone, page, "Ajukan ke SM");
            Assert.Equal(2L, phone.Scalar("SELECT Diajukan FROM PengajuanDiskon WHERE KodeCust = 'DK003'"));
            Assert.Contains("Budi Sales Mengajuakan Diskon untuk Sales Budi Sales", (string)phone.Scalar("SELECT Data FROM FcmPush WHERE RegID = 'token-supervisor'"));
            phone.Answer("By APPS", "Ya");
            Menu(phone, page, "Ajukan ke Kacab");
            Assert.Equal(3L, phone.Scalar("SELECT Diajukan FROM PengajuanDiskon WHERE KodeCust = 'DK003'"));
            Assert.Contains("torlevex#sendnotifdisc#DK003", (string)phone.Scalar("SELECT Data FROM FcmPush WHERE RegID = 'token-admin'"));
            phone.Answer("By WA");
            Menu(phone, page, "Ajukan ke Kacab");
            Assert.Contains("whatsapp://send?phone=081200000001&text=Mohon approve diskon Pak Wahyu (Sales Budi Sales) Rp 3000000, Tukar tambah Avanza lama", Android.Host.Settings.OpenedUris);
            Assert.Equal(2, phone.Rows("SELECT * FROM FcmPush WHERE Data LIKE '%sendnotifdisc%'").Count);
        }

        [Fact]
        public void DiscussionMessageIsStoredAndAPushReloadsThePage()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.Rows("UPDATE MasterStaff SET TokenFireBase = 'token-spv' WHERE KodeStaff = 'STF002'");
            var page = Open(phone, phone.SignIn("sales"), "DK003");
            phone.Do(() => Find<Entry>(phone, page, e => e.Placeholder == "Type Message").Text = "Komisi untuk Pak Joko ya");
            phone.Do(() => Walk(page).OfType<ImageButton>().First().SendClicked());
            Assert.True(phone.Said("Success Create!"));
            Assert.EndsWith("Budi Sales | Komisi untuk Pak Joko ya", Grid(phone, page, 3).Last());
            Assert.Contains("Komisi untuk Pak Joko ya", (string)phone.Scalar("SELECT Data FROM FcmPush WHERE RegID = 'token-spv'"));
            var http = new System.Net.Http.HttpClient();
            http.PostAsync(phone.ServerUrl + "/Api/api2Load", new System.Net.Http.StringContent("kode=ADDDETAILPENGAJUANDISKON&params[0]=DK003&params[1]=Oke, komisi disetujui&staff=STF002")).Wait();
            http.PostAsync(phone.ServerUrl + "/Api/SendNotifDisc", new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string>
                { ["token"] = "x", ["kodecust"] = "DK003", ["kodestaff"] = "STF002", ["judul"] = "Pengajuan Diskon", ["pesan"] = "Oke, komisi disetujui" })).Wait();
            var push = (string)phone.Scalar("SELECT Data FROM FcmPush WHERE RegID = @p0 ORDER BY Id DESC", Android.Host.Push.Token);
            Android.Host.Push.Deliver("{\"data\":" + push + "}");
            phone.Idle();
            Assert.EndsWith("Siti Supervisor | Oke, komisi disetujui", Grid(phone, page, 3).Last());
        }

        [Fact]
        public void HistoryShowsEveryVersionOfTheRequest()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = Open(phone, phone.SignIn("supervisor"), "DK003");
            Menu(phone, page, "History Diskon");
            var history = phone.Shown<ReportData.PageHistoryService>();
            Assert.Equal("History Diskon", history.Title);
            Assert.Equal(new[] { "Pengajuan | 3500000 | 500000 |  | Budi Sales", "Update | 3000000 | 500000 | Kaca film | Budi Sales" },
                Grid(phone, history, 6).Select(r => r.Substring(r.IndexOf('|') + 2)));
        }

        /// <summary>Presses SUBMIT through the groups and the last units, as far as the page goes.</summary>
        static void Submit(Phone phone, Page page, int times)
        {
            for (int i = 0; i < times; i++) Click(phone, page, "SUBMIT");
        }

        [Fact]
        public void UpdateShowsTheRequestAndStoresTheChange()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = Open(phone, phone.SignIn("sales"), "DK003");
            Menu(phone, page, "Update Diskon");
            Assert.Equal("3000000", phone.Get(() => Walk(Find<CustomPertanyaan.DisplayQuestion>(phone, page, q => q.KodeSoal == "NominalDiskon")).OfType<Entry>().First().Text));
            Answer(phone, page, "NominalDiskon", "2750000", "Keterangan", "Tukar tambah, diskon turun");
            Submit(phone, page, 4);
            Assert.True(phone.Said("Success Update"));
            var row = phone.Rows("SELECT * FROM PengajuanDiskon WHERE KodeCust = 'DK003'").Single();
            Assert.Equal(new object[] { "2750000", "1000000", "Tukar tambah, diskon turun", "REPLACE", "Toyota Astra Finance", Day(6), "TRANSFER", "Pengajuan" },
                new[] { "NominalDiskon", "NominalTandaJadi", "Keterangan", "Demografi", "NamaLeasing", "TglPelunasan", "TandaJadiMethod", "StatusPengajuan" }.Select(c => row[c]));
            Assert.Equal("Update 2750000", phone.Scalar("SELECT Aksi || ' ' || NominalDiskon FROM HistoryPengajuanDiskon WHERE KodeCust = 'DK003' ORDER BY Id DESC"));
            Assert.Contains("Nominal: 2750000", Header(phone, page));
        }

        [Fact]
        public void UpdateOpenedAgainAsksEachQuestionOnce()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = Open(phone, phone.SignIn("sales"), "DK003");
            Menu(phone, page, "Update Diskon");
            Click(phone, page, "BACK");
            Menu(phone, page, "Update Diskon");
            Assert.Single(phone.Get(() => Walk(page).OfType<CustomPertanyaan.DisplayQuestion>().Where(q => q.IsVisible && q.KodeSoal == "NominalDiskon").ToList()));
            Answer(phone, page, "NominalDiskon", "2750000");
            Submit(phone, page, 4);
            Assert.True(phone.Said("Success Update"));
            Assert.Equal("2750000", phone.Scalar("SELECT NominalDiskon FROM PengajuanDiskon WHERE KodeCust = 'DK003'"));
        }

        [Fact]
        public void UpdateByStaffWithAccessSendsTheOlderForm()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = Open(phone, phone.SignIn("supervisor"), "DK003");
            Menu(phone, page, "Update Diskon");
            Answer(phone, page, "NominalDiskon", "2000000", "TandaJadiMethod", "TUNAI");
            Submit(phone, page, 2);
            Assert.True(phone.Said("Success Update"));
            var row = phone.Rows("SELECT * FROM PengajuanDiskon WHERE KodeCust = 'DK003'").Single();
            Assert.Equal(new object[] { "2000000", "TUNAI", "Kaca film", "Toyota Astra Finance" }, new[] { "NominalDiskon", "TandaJadiMethod", "Bonus", "NamaLeasing" }.Select(c => row[c]));
        }

        [Fact]
        public void UpdateIsRefusedOnceTheRequestIsNoLongerAsked()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = Open(phone, phone.SignIn("sales"), "DK003");
            Menu(phone, page, "Update Diskon");
            Answer(phone, page, "NominalDiskon", "2000000");
            phone.Rows("UPDATE PengajuanDiskon SET StatusPengajuan = 'Approve' WHERE KodeCust = 'DK003'");
            Submit(phone, page, 4);
            Assert.True(phone.Said("Anda tidak dapat mengupdate Pengajuan Diskon, Karena Status sudah berubah menjadi Approve"));
            Assert.Equal("3000000", phone.Scalar("SELECT NominalDiskon FROM PengajuanDiskon WHERE KodeCust = 'DK003'"));
        }

        /// <summary>Taps the Matching action of a row of a report grid (Stok Unit, SPK Unit).</summary>
        static void Matching(Phone phone, Page report, string row) =>
            phone.Do(() => ReportsTests.Cell(report.FindByName<Utils.DataGrid>("dataGridReport"), "Matching", row).SendClicked());

        /// <summary>Opens a unit's matching detail from its row of the stock report.</summary>
        static PageDetailMachingUnit Unit(Phone phone, ReportData.PageReportList stock, string noRangka)
        {
            Matching(phone, stock, noRangka);
            return phone.Shown<PageDetailMachingUnit>();
        }

        static Page Tab(Phone phone, TabbedPage tabs, int i)
        {
            phone.Do(() => tabs.CurrentPage = tabs.Children[i]);
            return phone.Get(() => ((NavigationPage)tabs.Children[i]).RootPage);
        }

        [Fact]
        public void MatchingDetailShowsTheUnitAndItsPagedHistoryAndClears()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var detail = Unit(phone, ReportsTests.OpenGrid(phone, "admin", "Stok Unit"), "MHKA1BA1JFK000111");
            Assert.Equal(new[] { "Detail Unit", "Maching Unit" }, phone.Get(() => detail.Children.Select(c => c.Title).ToArray()));
            var unit = Header(phone, phone.Get(() => ((NavigationPage)detail.Children[0]).RootPage));
            Assert.Equal(new[] { "NoRangka: MHKA1BA1JFK000111", "RRN: RRN0111", "Katashiki: F653RM-GMDFJ" }, unit.Take(3));
            Assert.Equal(new[] { "NoSPK: 00001/01/SPK009", "NamaDebitur: Pak Budi" }, unit.TakeLast(2));
            Assert.Equal("RRN0111", PageDetailMachingUnit.RRN);
            var matching = Tab(phone, detail, 1);
            Assert.Equal(10, Grid(phone, matching, 1).Length);
            Assert.EndsWith(" | 00001/01/SPK009 | MATCHING FROM SUGGEST UNIT", Grid(phone, matching, 4)[0]);
            Click(phone, matching, "Next");
            Assert.Equal(2, Grid(phone, matching, 1).Length);
            Toolbar(phone, matching, "CLEAR");
            Assert.True(phone.Said("Success Simpan"));
            Click(phone, matching, "Back");
            Assert.EndsWith(" |  | CLEAR MATCHING UNIT", Grid(phone, matching, 4)[0]);
            Assert.Equal("", phone.Scalar("SELECT NoSPK FROM StokUnit WHERE NoRangka = 'MHKA1BA1JFK000111'"));
            Assert.Equal("", phone.Scalar("SELECT NoRangka FROM MasterSPK WHERE KodeNota = '00001/01/SPK009'"));
        }

        [Fact]
        public void StockUnitIsMatchedFromTheSuggestionAfterItsPromiseAndFromAGridRowWithANote()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var stock = ReportsTests.OpenGrid(phone, "admin", "Stok Unit");
            var detail = Unit(phone, stock, "MHKA1BA1JFK000222");
            Toolbar(phone, Tab(phone, detail, 1), "ADD");
            Assert.True(phone.Said("RRN pada Unit ini masih kosong"));
            phone.Do(() => detail.Navigation.PopAsync());
            detail = Unit(phone, stock, "MHKA1BA1JFK000333");
            Toolbar(phone, Tab(phone, detail, 1), "ADD");
            var stok = phone.Shown<PageMatchingUnitStok>();
            Assert.Equal("SPK001", phone.Find<Label>(stok, "lblNoKaSuggest").Text);
            Click(phone, stok, "Matching From Suggest");
            Assert.True(phone.Said("Silahkan isi Janji Bayar Terlebih dulu!"));
            Answer(phone, stok, "TglJanjiBayar", Day(4), "Keterangan", "DP via transfer");
            Click(phone, stok, "SUBMIT");
            Assert.Equal(new object[] { Day(4), "DP via transfer" }, phone.Rows("SELECT TglJanjiBayar, KetJanjiBayar FROM MasterSPK WHERE KodeNota = '00001/01/SPK001'").Single().Values);
            phone.Answer("Ya");
            Click(phone, stok, "Matching From Suggest");
            Assert.Contains("Suggest sesuai Maching", phone.Get(() => stok.FindByName<Label>("lblDetailUnit").Text));
            Assert.Equal("00001/01/SPK001", phone.Scalar("SELECT NoSPK FROM StokUnit WHERE NoRangka = 'MHKA1BA1JFK000333'"));
            phone.Answer("Ya");
            Click(phone, stok, b => b.Text == "MATCHING NOW" && b.ClassId == "00001/01/SPK002");
            Answer(phone, stok, "Keterangan", "Pindah ke Bu Rina");
            Click(phone, stok, "SUBMIT");
            Assert.Equal("", phone.Scalar("SELECT NoRangka FROM MasterSPK WHERE KodeNota = '00001/01/SPK001'"));
            phone.Do(() => stok.Navigation.PopAsync());
            Assert.Contains("NamaDebitur: Bu Rina", Header(phone, phone.Get(() => ((NavigationPage)detail.Children[0]).RootPage)));
            Assert.EndsWith(" | 00001/01/SPK002 | Pindah ke Bu Rina", Grid(phone, Tab(phone, detail, 1), 4)[0]);
        }

        [Fact]
        public void SpkIsMatchedToTheSuggestedUnitAfterItsPromiseAndTheMatchRemoved()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            ReportsTests.OpenReport(phone, ReportsTests.OpenReports(phone, "admin"), "SPK Unit");
            var spks = phone.Shown<MainHome.PageReportFilter>();
            phone.Do(() => spks.FindByName<Picker>("pickerStatus").SelectedIndex = 1);
            Assert.Equal(new[] { "00001/01/SPK001", "00001/01/SPK002", "00001/01/SPK003", "00001/01/SPK004" },
                Rows(phone, phone.Find<Utils.DataGrid>(spks, "dataGridReport")));
            Matching(phone, spks, "00001/01/SPK004");
            var spk = phone.Shown<PageMatchingUnitSPK>();
            phone.Answer("Ya");
            Click(phone, spk, "Matching From Suggest");
            Assert.True(phone.Said("RRN pada Unit ini masih kosong"));
            phone.Do(() => spk.Navigation.PopAsync());
            Matching(phone, spks, "00001/01/SPK003");
            spk = phone.Shown<PageMatchingUnitSPK>();
            Assert.True(phone.Get(() => spk.FindByName<StackLayout>("layoutPertanyaan").IsVisible));
            Answer(phone, spk, "TglJanjiBayar", Day(2), "Keterangan", "Pencairan leasing");
            Click(phone, spk, "SUBMIT");
            Assert.Equal("MHKE8FB3JNK000444", phone.Get(() => spk.FindByName<Label>("lblNoKaSuggest").Text));
            phone.Answer("Ya");
            Click(phone, spk, "Matching From Suggest");
            Assert.Equal("00001/01/SPK003", phone.Scalar("SELECT NoSPK FROM StokUnit WHERE NoRangka = 'MHKE8FB3JNK000444'"));
            Assert.True(phone.Get(() => spk.FindByName<Button>("btnCancelMaching").IsVisible));
            Assert.Contains("NoRangka: MHKE8FB3JNK000444", Header(phone, spk));
            phone.Answer("Ya");
            Click(phone, spk, "Remove Matching");
            Assert.Equal("", phone.Scalar("SELECT NoRangka FROM MasterSPK WHERE KodeNota = '00001/01/SPK003'"));
            Assert.False(phone.Get(() => spk.FindByName<Button>("btnCancelMaching").IsVisible));
        }
    }
}
