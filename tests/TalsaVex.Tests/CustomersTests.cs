using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MelsaFen.EvraRex;
using TalsaVex.MainHome;
using TalsaVex.MainView;
using TalsaVex.ReportData;
using Xamarin.Forms;
using Xunit;
using static TalsaVex.Tests.Touch;

namespace TalsaVex.Tests
{
    public class CustomersTests
    {
        /// <summary>The sales user's customers of this part's seed (other parts seed more).</summary>
        static readonly string[] Own = { "Rina Suspect", "Joko Suspect", "Dewi Prospect", "Agus Hotprospect" };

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
            Assert.Equal(phone.Scalar("SELECT COUNT(*) FROM MasterCustomer WHERE CreateBy = 'sales'").ToString(), Badge(phone, menu, "PENAGIHAN"));
            Assert.Null(Badge(phone, menu, "HOTPRO LOW"));
            // The unit due for its first SBE, tomorrow's booking, today's birthday; the OPEN leave form.
            Assert.Equal(new[] { "1", "1", "1" }, new[] { "SBE", "BOOKING", "ULANGTAHUN" }.Select(t => Badge(phone, menu, t)));
            Assert.True(phone.Get(() => menu.AktifFormIzin));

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
            foreach (var (tile, rows) in new[] { ("BOOKING", "BK-S01"), ("ULANGTAHUN", "CST000003"), ("SPK REG", "00001/01/000101 00001/01/000202 00001/01/000303") })
            {
                Tap(phone, phone.Shown<PageMenu>(), tile);
                var report = phone.Shown<PageReportList>();
                Assert.Equal(rows, string.Join(" ", Rows(phone, phone.Find<TalsaVex.Utils.DataGrid>(report, "dataGridReport"))));
                phone.Do(() => home.Navigation.PopAsync());
            }

            Tap(phone, phone.Shown<PageMenu>(), "SBE");
            var sbe = phone.Shown<PageReminderSBE>();
            Assert.Equal(6, phone.Get(() => sbe.FindByName<Picker>("pickerSBEBulan").Items.Count));
            Assert.Equal("MHRM0000000000003", Rows(phone, phone.Find<TalsaVex.Utils.DataGrid>(sbe, "dataGridReport")).Single());
        }

        [Fact]
        public void AddCustomerWizardStoresCustomerAnswersUnitsAndPhoto()
        {
            if (Fork.Child()) return;
            using var ftp = new FtpServer();
            var photo = Path.Combine(ftp.Dir, "..", Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAQAAAC1HAwCAAAAC0lEQVR42mNkYAAAAAYAAjCB0C8AAAAASUVORK5CYII="));
            Environment.SetEnvironmentVariable("TALSAVEX_PHOTO", photo);
            var phone = new Phone();
            var home = phone.SignIn("sales");
            phone.Do(() => home.ShowPage(2));
            var page = phone.Shown<Page_AddCust>();

            phone.Answer("Camera");
            phone.Do(() => Touch.Tap(Find<Image>(page, i => i.GestureRecognizers.Count > 0)));
            phone.Do(() =>
            {
                Find<Entry>(page, e => e.Placeholder == "Nama Pelanggan").Text = "Siti O'Hara";
                Find<Entry>(page, e => e.Placeholder == "NoTelp").Text = "+62 857-1111-2222";
                Find<Entry>(page, e => e.Placeholder == "Alamat Pelanggan").Text = "Jl. Semeru 9";
            });
            Search(phone, page, "Kota");
            Pick(phone, "KOTA MALANG");
            Search(phone, page, "Kecamatan");
            Pick(phone, "KLOJEN");
            Search(phone, page, "Kelurahan");
            Pick(phone, "KAUMAN");
            Assert.Equal(2, phone.Get(() => SQLiteDB.DBLite.Query<MasterWilayah>("SELECT * FROM MasterWilayah WHERE KodeMaster = ?", "2").Count));
            Check(phone, page, "PROSPECT");
            Check(phone, page, "Additional Customer (Customer yang mau menambah unit)");
            Click(phone, page, "NEXT");

            Search(phone, page, "Select Model");
            Pick(phone, "TOYOTA");
            Search(phone, page, "Select Tahun");
            Pick(phone, "Tahun 2015");
            phone.Do(() => Find<Entry>(page, e => e.Placeholder == "Type Your Car").Text = "Avanza Veloz");
            Click(phone, page, "NEXT");

            Search(phone, Question(phone, page, "Model yang diminati"), "Select Option");
            Pick(phone, "AVANZA");
            phone.Do(() => Find<Entry>(Question(phone, page, "Pekerjaan"), e => true).Text = "Guru, S.Pd");
            Click(phone, page, "NEXT");
            Check(phone, page, "Kredit");
            Click(phone, page, "NEXT");
            Assert.Single(Views<RadioButton>(phone, page), r => (r.Content as string) == "BCA Finance");
            Check(phone, page, "BCA Finance");
            Click(phone, page, "NEXT");
            phone.Do(() => Find<Entry>(page, e => e.Placeholder == "Catatan Customer").Text = "Minta brosur");
            phone.Answer("Yes");
            Click(phone, page, "SUBMIT");
            Until(() => phone.Said("Success Add Customer!"), timeoutMs: 30000);
            phone.Idle();

            var cust = phone.Rows("SELECT * FROM MasterCustomer WHERE Nama = 'Siti O''Hara'").Single();
            var kode = (string)cust["Kode"];
            Assert.Equal(new object[] { "STF003", "PROSPECT", "085711112222", "KAUMAN", "KLOJEN", "KOTA MALANG", "ADD", "sales" },
                new[] { cust["KodeStaff"], cust["Status"], cust["NoTelpn"], cust["Kelurahan"], cust["Kecamatan"], cust["Kota"], cust["demografi"], cust["CreateBy"] });
            Assert.Equal(new[] { "S0003_01=Guru, S.Pd", "S0003_02=Kredit", "S0003_20200205212437=AVANZA", "S0006_01=BCA Finance" },
                phone.Rows("SELECT KodeSoal || '=' || Keterangan AS a FROM DetailCustomer WHERE KodeCust = @p0 ORDER BY KodeSoal", kode).Select(r => (string)r["a"]));
            Assert.Equal("TOYOTA Avanza Veloz 2015", phone.Scalar("SELECT Model || ' ' || Keterangan || ' ' || TahunUnit FROM DetailCustLastUnit WHERE KodeCust = @p0", kode));
            Assert.Equal("Minta brosur", phone.Scalar("SELECT Keterangan FROM DetailStatusCust WHERE KodeCust = @p0", kode));
            Assert.Equal(kode + "_PROFILE.jpg", cust["Photo"]);
            Assert.True(File.Exists(Path.Combine(ftp.Dir, kode + "_PROFILE.jpg")));
            Assert.DoesNotContain(page, phone.Visible);
        }

        [Fact]
        public void AddCustomerWhosePhotoCannotBeUploadedIsSavedWithoutIt()
        {
            if (Fork.Child()) return;
            var photo = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            Environment.SetEnvironmentVariable("TALSAVEX_PHOTO", photo);
            Environment.SetEnvironmentVariable("TALSAVEX_FTP", "ftp://user:pass@127.0.0.1:9/");
            var phone = new Phone();
            var home = phone.SignIn("sales");
            phone.Do(() => home.ShowPage(2));
            var page = phone.Shown<Page_AddCust>();
            phone.Answer("Camera");
            phone.Do(() => Touch.Tap(Find<Image>(page, i => i.GestureRecognizers.Count > 0)));
            phone.Do(() =>
            {
                Find<Entry>(page, e => e.Placeholder == "Nama Pelanggan").Text = "Bayu";
                Find<Entry>(page, e => e.Placeholder == "NoTelp").Text = "0857000111";
            });
            Search(phone, page, "Kota");
            Pick(phone, "KAB. MALANG");
            Search(phone, page, "Kecamatan");
            Pick(phone, "SINGOSARI");
            Search(phone, page, "Kelurahan");
            Pick(phone, "ARDIMULYO");
            Click(phone, page, "NEXT");
            Search(phone, Question(phone, page, "Model yang diminati"), "Select Option");
            Pick(phone, "RUSH");
            phone.Do(() => Find<Entry>(Question(phone, page, "Pekerjaan"), e => true).Text = "Petani");
            Click(phone, page, "NEXT");
            Click(phone, page, "NEXT");
            phone.Do(() => Find<Entry>(Question(phone, page, "Rencana beli (bulan)"), e => true).Text = "3");
            Click(phone, page, "NEXT");
            phone.Do(() => Find<Entry>(page, e => e.Placeholder == "Catatan Customer").Text = "Minta brosur");
            // The upload fails; the user tries once more, then gives up.
            phone.Answer("Yes", "Ya", "Tidak");
            Click(phone, page, "SUBMIT");
            Until(() => phone.Said("Success Add Customer!"), timeoutMs: 30000);
            Assert.Equal(2, phone.DialogsShown.Count(d => d.Contains("Gagal Upload Foto")));
            Assert.Equal("", phone.Scalar("SELECT Photo FROM MasterCustomer WHERE Nama = 'Bayu'"));
        }

        [Fact]
        public void AddCustomerRefusesEmptyFieldsAndReloadsQuestions()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var menu = phone.Shown<PageMenu>();
            Touch.Tap(phone, menu.FindByName<Frame>("frameAddUser"));
            var page = phone.Shown<Page_AddCust>();
            Click(phone, page, "NEXT");
            Assert.True(phone.Said("Please insert Cust Name Or Cust Type!"));
            phone.Do(() =>
            {
                Find<Entry>(page, e => e.Placeholder == "Nama Pelanggan").Text = "Bayu";
                Find<Entry>(page, e => e.Placeholder == "NoTelp").Text = "0857000111";
            });
            Search(phone, page, "Kota");
            Pick(phone, "KAB. MALANG");
            Search(phone, page, "Kecamatan");
            Pick(phone, "SINGOSARI");
            Click(phone, page, "NEXT");
            Assert.True(phone.Said("Please insert Kelurahan first!"));
            Search(phone, page, "Kelurahan");
            Pick(phone, "ARDIMULYO");
            Click(phone, page, "NEXT");

            Search(phone, Question(phone, page, "Model yang diminati"), "Select Option");
            Pick(phone, "RUSH");
            Click(phone, page, "NEXT");
            Assert.True(phone.Said("Please Select your Answer!"));
            phone.Do(() => Find<Entry>(Question(phone, page, "Pekerjaan"), e => true).Text = "Petani");
            Click(phone, page, "NEXT");
            Click(phone, page, "NEXT");
            phone.Do(() => Find<Entry>(Question(phone, page, "Rencana beli (bulan)"), e => true).Text = "3");
            Click(phone, page, "NEXT");
            Click(phone, page, "SUBMIT");
            Assert.True(phone.Said("Silahkan isi Catatan Customer yang anda tambahkan."));
            Assert.Empty(phone.Rows("SELECT * FROM MasterCustomer WHERE Nama = 'Bayu'"));

            phone.Rows("UPDATE MasterPertanyaan SET Keterangan = 'Pekerjaan sekarang' WHERE Kode = 'S0002_01'");
            phone.Answer("Ya");
            phone.Do(() => ((IMenuItemController)page.ToolbarItems.First(t => t.Text == "Reload Soal")).Activate());
            var again = phone.Shown<Page_AddCust>();
            Assert.NotSame(page, again);
            Assert.Equal("Pekerjaan sekarang", phone.Get(() => SQLiteDB.DBLite.Query<MasterSoal>("SELECT * FROM MasterSoal WHERE Kode = ?", "S0002_01").Single().Keterangan));
        }

        [Fact]
        public void AddCustomerClearsDistrictAndVillageWhenTheCityChanges()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("sales");
            phone.Do(() => home.ShowPage(2));
            var page = phone.Shown<Page_AddCust>();
            phone.Do(() =>
            {
                Find<Entry>(page, e => e.Placeholder == "Nama Pelanggan").Text = "Bayu";
                Find<Entry>(page, e => e.Placeholder == "NoTelp").Text = "0857000111";
            });
            Search(phone, page, "Kota");
            Pick(phone, "KAB. MALANG");
            Search(phone, page, "Kecamatan");
            Pick(phone, "SINGOSARI");
            Search(phone, page, "Kelurahan");
            Pick(phone, "ARDIMULYO");
            Search(phone, page, "Kota");
            Pick(phone, "KOTA MALANG");
            Click(phone, page, "NEXT");
            Assert.True(phone.Said("Please insert Kecamatan first!"));
        }

        [Fact]
        public void QuickAddStoresCustomerWithItsAnswers()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("admin");
            phone.Do(() => home.ShowPage(10));
            var page = phone.Shown<Page_AddCust_Staff>();
            phone.Do(() =>
            {
                Find<Entry>(Question(phone, page, "Nama Cust"), e => true).Text = "Rudi Cepat";
                Find<Entry>(Question(phone, page, "No Telpn Cust"), e => true).Text = "081399998888";
                Find<Entry>(Question(phone, page, "Keterangan"), e => true).Text = "Tertarik warna silver";
            });
            Check(phone, page, "PROSPECT");
            Search(phone, Question(phone, page, "Wilayah Cust"), "Select Option");
            Pick(phone, "KOTA MALANG");
            Search(phone, Question(phone, page, "Model Yang di minati"), "Select Option");
            Pick(phone, "AVANZA");
            Search(phone, Question(phone, page, "Type Yang di minati"), "Select Option");
            Pick(phone, "AVANZA 1.5 G CVT");
            Search(phone, Question(phone, page, "Warna Yang di minati"), "Select Option");
            Pick(phone, "SILVER");
            Check(phone, page, "Kredit");
            Click(phone, page, "NEXT");
            phone.Answer("Yes");
            Click(phone, page, "SUBMIT");
            Assert.True(phone.Said("Success Add Cust!"));

            var cust = phone.Rows("SELECT * FROM MasterCustomer WHERE Nama = 'Rudi Cepat'").Single();
            Assert.Equal(new object[] { "STF001", "PROSPECT", "081399998888", "KOTA MALANG", "admin" },
                new[] { cust["KodeStaff"], cust["Status"], cust["NoTelpn"], cust["Kota"], cust["CreateBy"] });
            Assert.Equal(new[] { "Keterangan=Tertarik warna silver", "ModelUnit=AVANZA", "Payment=Kredit", "TypeUnit=AVANZA 1.5 G CVT", "Warna=SILVER" },
                phone.Rows("SELECT KodeSoal || '=' || Keterangan AS a FROM DetailCustomer WHERE KodeCust = @p0 ORDER BY KodeSoal", cust["Kode"]).Select(r => (string)r["a"]));
            Assert.DoesNotContain(page, phone.Visible);
        }

        [Fact]
        public void FollowUpListFiltersByStatusAndOpensRowPages()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("sales");
            phone.Do(() => home.ShowPage(3));
            var page = phone.Shown<PageFollowUPCustomerNew>();
            Assert.Equal(new[] { "Rina Suspect", "Joko Suspect", "Dewi Prospect", "Agus Hotprospect" }, phone.Get(() => page.ListDataReport.Select(r => r.Column2).Where(Own.Contains).ToArray()));
            phone.Do(() => page.FindByName<Picker>("pickerStatus").SelectedIndex = page.Items_Status.FindIndex(j => j.Keterangan == "PROSPECT"));
            Assert.Equal(new[] { "Dewi Prospect" }, phone.Get(() => page.ListDataReport.Select(r => r.Column2).Where(Own.Contains).ToArray()));

            Click(phone, page, b => b.Text == "Detail" && b.ClassId == "CST000003");
            phone.Shown<TalsaVex.DetailView.PageMainDetailCust>();
            phone.Do(() => home.Navigation.PopAsync());
            Click(phone, page, b => b.Text == "FollowUp" && b.ClassId == "CST000003");
            phone.Shown<TalsaVex.DetailView.PageAddFollowUp>();
            phone.Do(() => home.Navigation.PopAsync());
            Click(phone, page, b => b.Text == "Booking" && b.ClassId == "CST000003");
            var booking = phone.Shown<TalsaVex.PageBooking.PageAddBooking>();
            Assert.Contains("Dewi Prospect", phone.Get(() => Walk(booking).OfType<Entry>().Select(e => e.Text).ToList()));
            Assert.Contains("081234500003", phone.Get(() => Walk(booking).OfType<Entry>().Select(e => e.Text).ToList()));
        }

        [Fact]
        public void BillingListShowsOwnCustomersNewestFirst()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("sales");
            phone.Do(() => home.ShowPage(4));
            var page = phone.Shown<PageJanjiTagih>();
            var grid = page.FindByName<Grid>("dataGrid");
            Assert.Equal(new[] { "Dewi Prospect", "Joko Suspect", "Rina Suspect", "Agus Hotprospect" },
                phone.Get(() => grid.Children.OfType<Label>().Where(l => Grid.GetColumn(l) == 0).OrderBy(Grid.GetRow).Select(l => l.Text).Where(Own.Contains).ToArray()));
            Click(phone, grid, b => b.Text == "Detail" && Grid.GetRow(b) == 1);
            phone.Shown<TalsaVex.DetailView.PageMainDetailCust>();
        }

        [Fact]
        public void CustomerFilterByDateAndTextWithRowButtons()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("admin");
            phone.Do(() => home.ShowPage(9));
            var page = phone.Shown<PageUtamaDetail>();
            var grid = page.FindByName<TalsaVex.Utils.DataGrid>("dataGridCust");
            Assert.Equal(new[] { "Agus Hotprospect", "Hendra Admin" }, Rows(phone, grid, 2).OrderBy(n => n));

            Click(phone, grid, b => b.Text == "Ajukan Diskon" && b.ClassId == "CST000004");
            Assert.True(phone.Said("Pemilik Pelanggan belum mengajuakan Diskon."));
            Click(phone, grid, b => b.Text == "Ajukan Diskon" && b.ClassId == "CST000005");
            phone.Shown<TalsaVex.Unit.PagePengajuanDiskon>();
            phone.Do(() => home.Navigation.PopAsync());
            Click(phone, grid, b => b.Text == "Booking" && b.ClassId == "CST000004");
            var booking = phone.Shown<TalsaVex.PageBooking.PageAddBooking>();
            Assert.Contains("Agus Hotprospect", phone.Get(() => Walk(booking).OfType<Entry>().Select(e => e.Text).ToList()));
            phone.Do(() => home.Navigation.PopAsync());

            phone.Do(() =>
            {
                page.FindByName<Entry>("entrySearch").Text = "suspect";
                Touch.Tap(Find<Image>(page, i => (i.Source as FileImageSource)?.File == "icon_search_black.png"));
            });
            Assert.Equal(new[] { "Joko Suspect", "Rina Suspect" }, Rows(phone, grid, 2));
            Click(phone, grid, b => b.Text == "Detail" && b.ClassId == "CST000001");
            phone.Shown<TalsaVex.DetailView.PageMainDetailCust>();
        }

        [Fact]
        public void CallingFromAListLogsTheCallAndOpensPhoneOrWhatsApp()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("sales");
            phone.Do(() => home.ShowPage(3));
            var page = phone.Shown<PageFollowUPCustomerNew>();
            phone.Answer("Phone");
            Click(phone, page, b => b.ClassId == "081234500001" && b.Text == "081234500001");
            phone.Answer("WhatsApp");
            Click(phone, page, b => b.ClassId == "081234500001" && b.Text == "081234500001");
            Assert.Equal(new[] { "tel:081234500001", "whatsapp://send?phone=6281234500001" }, Android.Host.Settings.OpenedUris);
            Assert.Equal(new[] { "081234500001 FOLLOWUPCUST Phone STF003", "081234500001 FOLLOWUPCUST WhatsApp STF003" },
                phone.Rows("SELECT NoTelpn || ' ' || Sumber || ' ' || Media || ' ' || KodeStaff AS a FROM LogCall ORDER BY Id").Select(r => (string)r["a"]));
        }

        [Fact]
        public void SparepartSolvenoFormStoresAnswersAndParts()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("admin");
            phone.Do(() => home.ShowPage(11));
            var page = phone.Shown<FormSparepartSOLVENO>();
            phone.Do(() =>
            {
                Find<Entry>(Question(phone, page, "NoPol"), e => true).Text = "N 1234 AB";
                Find<Entry>(Question(phone, page, "Nama Pelanggan"), e => true).Text = "Hendra Admin";
                Find<Entry>(Question(phone, page, "Alamat"), e => true).Text = "Jl. Merdeka 5";
                Find<Entry>(Question(phone, page, "Keluhan"), e => true).Text = "Rem bunyi";
                Find<Entry>(Question(phone, page, "Kilometer"), e => true).Text = "25000";
            });
            Search(phone, Question(phone, page, "Model Unit"), "Select Option");
            Pick(phone, "INNOVA");
            Search(phone, Question(phone, page, "Jenis Service"), "Select Option");
            Pick(phone, "SBE 20.000 KM");
            Check(phone, page, "Transfer");
            foreach (var (part, jml) in new[] { ("Oli Mesin 4L", "2"), ("Filter Oli", "1"), ("Kampas Rem Depan", "1") })
            {
                Focus(phone, page.FindByName<Entry>("EntrySparepart"));
                Pick(phone, part);
                phone.Do(() => page.FindByName<Entry>("JmlSparepart").Text = jml);
                Click(phone, page, "ADD");
            }
            phone.Do(() =>
            {
                var cell = (ViewCell)page.FindByName<ListView>("listViewSparepart").TemplatedItems[2];
                Walk(cell.View).OfType<Button>().Single(b => b.Text == "Delete").SendClicked();
            });
            phone.Answer("Yes");
            Click(phone, page, "SUBMIT");
            phone.Shown<PageMenu>();

            var form = phone.Rows("SELECT * FROM SparepartSOLVENO").Single();
            Assert.Equal(new object[] { "admin", "N 1234 AB", "Hendra Admin", "INNOVA", "SBE 20.000 KM", "Rem bunyi", "25000", "Transfer" },
                new[] { form["Staff"], form["NoPol"], form["NamaCust"], form["ModelUnit"], form["JenisService"], form["Keluhan"], form["Kilometer"], form["Payment"] });
            Assert.Equal(new[] { "BRG-001 Oli Mesin 4L 2", "BRG-002 Filter Oli 1" },
                phone.Rows("SELECT Brg || ' ' || NamaBarang || ' ' || Jml AS a FROM SparepartSOLVENODetail WHERE IdSOLVENO = @p0 ORDER BY Brg", form["Id"]).Select(r => (string)r["a"]));
        }

        [Fact]
        public void SparepartSolvenoFormRefusesEmptyPartsAndAnswers()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("admin");
            phone.Do(() => home.ShowPage(11));
            var page = phone.Shown<FormSparepartSOLVENO>();
            Click(phone, page, "ADD");
            Assert.True(phone.Said("Spareart Atau Jml Masih Kosong"));
            Focus(phone, page.FindByName<Entry>("EntrySparepart"));
            Pick(phone, "Filter Oli");
            phone.Do(() => page.FindByName<Entry>("JmlSparepart").Text = "0");
            Click(phone, page, "ADD");
            Assert.True(phone.Said("Jumlah Masih Kosong"));
            Assert.Null(phone.Get(() => page.FindByName<ListView>("listViewSparepart").ItemsSource));
            Click(phone, page, "SUBMIT");
            Assert.True(phone.Said("Please Select your Answer!"));
            Assert.Empty(phone.Rows("SELECT * FROM SparepartSOLVENO"));
            Assert.Same(page, phone.Top);
        }

        /// <summary>True when the element and every parent up to its page are visible.</summary>
        static bool Shows(Element e)
        {
            for (; e != null && !(e is Page); e = e.Parent)
                if (e is VisualElement v && !v.IsVisible) return false;
            return true;
        }

        /// <summary>The topmost (last drawn) element on screen that matches.</summary>
        static T Find<T>(Element root, Func<T, bool> match) where T : Element =>
            Walk(root).OfType<T>().Where(Shows).Last(match);

        /// <summary>The question on screen titled so (CustomPertanyaan.DisplayQuestion).</summary>
        static Element Question(Phone phone, Element root, string title) =>
            phone.Get(() => Find<CustomPertanyaan.DisplayQuestion>(root, q => Walk(q).OfType<Label>().First().Text == title));

        static void Click(Phone phone, Element root, string text) => Click(phone, root, b => b.Text == text);

        static void Click(Phone phone, Element root, Func<Button, bool> match) =>
            phone.Do(() => Find(root, match).SendClicked());

        static void Check(Phone phone, Element root, string text) =>
            phone.Do(() => Find<RadioButton>(root, r => (r.Content as string) == text).IsChecked = true);

        /// <summary>Taps a look-up field (RFSearchEntry) by its placeholder.</summary>
        static void Search(Phone phone, Element root, string placeholder) =>
            phone.Do(() => Touch.Tap(Find<RFSearchEntry>(root, s => s.Placeholder == placeholder)));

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
            phone.Do(() => Touch.Tap(Tiles(menu).First(t => t.labelChild.Text == title).frameOutliner));
        }
    }
}
