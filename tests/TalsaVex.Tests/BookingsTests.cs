using System;
using System.Collections.Generic;
using System.Linq;
using TalsaVex.PageBooking;
using TalsaVex.Service.Respons;
using Xamarin.Forms;
using Xunit;
using static TalsaVex.Tests.Touch;

namespace TalsaVex.Tests
{
    public class BookingsTests
    {
        static PageMasterBooking List(Phone phone, string user)
        {
            var home = phone.SignIn(user);
            phone.Do(() => home.ShowPage(6));
            return phone.Shown<PageMasterBooking>();
        }

        static string[] Rows(Phone phone, PageMasterBooking list) => Touch.Rows(phone, phone.Find<TalsaVex.Utils.DataGrid>(list, "dataGridBooking"));

        // Taps the Detail cell of the booking's row and waits for its detail page.
        static PageBookingDetail Open(Phone phone, PageMasterBooking list, string kode)
        {
            Touch.Click(phone, list, b => b.Text == "Detail" && b.ClassId == kode);
            return phone.Shown<PageBookingDetail>();
        }

        // The header grid's rows, "title: value".
        static List<string> Header(Phone phone, PageBookingDetail page) => phone.Get(() =>
        {
            var cells = page.FindByName<Grid>("gridDetailBooking").Children.OfType<Label>().Select(l => l.Text).ToList();
            return Enumerable.Range(0, cells.Count / 3).Select(i => cells[i * 3] + ": " + cells[i * 3 + 2]).ToList();
        });

        // The texts of the rows in a layout of createViewDetail frames ("title value").
        static List<string> Lines(Phone phone, PageBookingDetail page, string layout) => phone.Get(() =>
            page.FindByName<StackLayout>(layout).Children.Select(f => string.Join(" ", ((StackLayout)((Frame)f).Content).Children.OfType<Label>().Select(l => l.Text))).ToList());

        static List<string> Buttons(Phone phone, PageBookingDetail page) =>
            Views<Button>(phone, page).Where(b => b.IsVisible && b.ClassId != null).Select(b => b.ClassId).ToList();

        static void Check(Phone phone, Element root, string title) =>
            phone.Do(() => Views<MelsaFen.EvraRex.RFCheckBox>(phone, root).First(c => c.Title == title).IsChecked = true);

        static void Radio(Phone phone, Element root, string text) =>
            phone.Do(() => Views<RadioButton>(phone, root).First(r => (string)r.Content == text).IsChecked = true);

        static TalsaVex.CustomPertanyaan.DisplayQuestion Soal(Phone phone, PageAddBooking page, string kode) =>
            Views<TalsaVex.CustomPertanyaan.DisplayQuestion>(phone, page).Single(q => phone.Get(() => q.KodeSoal) == kode);

        static void Jawab(Phone phone, PageAddBooking page, string kode, string text)
        {
            var entry = Views<Entry>(phone, Soal(phone, page, kode)).First();
            phone.Do(() => entry.Text = text);
        }

        // Opens the booking form from the list's Add and answers its first step; time is picked
        // from the Time List of TglBooking (tomorrow, the form's default day).
        static PageAddBooking NewBooking(Phone phone, PageMasterBooking list, string nama, string nopol, string time)
        {
            Toolbar(phone, list, "Add");
            var page = phone.Shown<PageAddBooking>();
            phone.Answer("Time List");
            Tap(phone, Views<MelsaFen.EvraRex.RFSearchEntry>(phone, Soal(phone, page, "TglBooking")).Single());
            Pick(phone, time);
            Jawab(phone, page, "NamaBooking", nama);
            Jawab(phone, page, "NoTelpn", "0812 3456 7890");
            Jawab(phone, page, "NOPOL", nopol);
            Jawab(phone, page, "TypeUnit", "Avanza");
            Jawab(phone, page, "Keterangan", "Servis rutin");
            return page;
        }

        static void Next(Phone phone, PageAddBooking page) => phone.Do(() => page.FindByName<Button>("buttonNextSoal").SendClicked());

        static PageBookingDetail Detail(Phone phone, string user, string kode) => Open(phone, List(phone, user), kode);

        static void Click(Phone phone, PageBookingDetail page, string classId) => Touch.Click(phone, page, b => b.ClassId == classId);

        static void Save(Phone phone, Element panel) =>
            phone.Do(() => Views<Button>(phone, panel).Single(b => b.Text == "Save").SendClicked());

        [Fact]
        public void ListFiltersSearchesAndReportsSent()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var list = List(phone, "supervisor");
            Assert.Equal(new[] { "BK-S01", "BK-S02", "BK-S03" }, Rows(phone, list));
            Assert.Equal(10L, phone.Scalar("SELECT COUNT(*) FROM BookingMRA WHERE UserName = 'supervisor' AND Status = 'SENT'"));
            phone.Do(() => list.FindByName<Picker>("pickerStatus").SelectedIndex = 1);
            Assert.Equal(new[] { "BK-S01", "BK-S02" }, Rows(phone, list));
            phone.Do(() => list.FindByName<Picker>("pickerStatus").SelectedIndex = 3);
            Assert.Equal(new[] { "BK-S02" }, Rows(phone, list));
            phone.Do(() => list.FindByName<Picker>("pickerStatus").SelectedIndex = 2);
            Assert.Equal(new[] { "BK-S03" }, Rows(phone, list));
            phone.Do(() => list.FindByName<Picker>("pickerStatus").SelectedIndex = 0);
            Search(phone, list, "innova");
            Assert.Equal(new[] { "BK-S02" }, Rows(phone, list));
        }

        [Fact]
        public void DetailShowsBookingServicesHistoryAndButtonsByAccess()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = Open(phone, List(phone, "admin"), "BK-S01");
            Assert.Equal("BK-S01", phone.Get(() => page.FindByName<Label>("labelKodeBooking").Text));
            var header = Header(phone, page);
            Assert.Contains("Nama: Rina Wulandari", header);
            Assert.Contains("Nopol: N1234AB", header);
            Assert.Contains("Jenis: WORKSHOP", header);
            Assert.Contains("NamaStaff: Budi Sales", header);
            Assert.Equal(new[] { "Service SERVICE", "Service SBE 10K" }, Lines(phone, page, "layoutDataService"));
            Assert.Single(Lines(phone, page, "layoutDataHistoryStatus"), l => l.EndsWith("CREATE"));
            Assert.NotNull(phone.Scalar("SELECT 1 FROM BookingMRA WHERE UserName = 'admin' AND Status = 'READ' AND KodeBooking = 'BK-S01'"));
            // Not the creator: no edit nor service change; reschedule back for a unit not come yet.
            Assert.Equal(new[] { "reschadule", "call", "callstaff", "realisasi", "editnopol", "editcabang", "batal" }, Buttons(phone, page));
        }

        [Fact]
        public void DetailHidesActionsOfImportedOrDoneBookings()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var list = List(phone, "admin");
            var page = Open(phone, list, "00001/01/ALT01");
            Assert.Equal("ALT01", phone.Get(() => page.FindByName<Label>("labelKodeBooking").Text));
            Assert.Equal(new[] { "callstaff", "editnopol", "editcabang" }, Buttons(phone, page));
            phone.Do(() => page.Navigation.PopAsync());
            page = Open(phone, list, "BK-S03");
            Assert.Equal(new[] { "call", "callstaff", "realisasi", "editnopol", "editcabang" }, Buttons(phone, page));
        }

        [Fact]
        public void AddBookingFromListIsStoredAndListed()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var list = List(phone, "sales");
            var page = NewBooking(phone, list, "Yusuf Maulana", "n 88 zz", "14:00");
            Next(phone, page);
            Assert.True(phone.Get(() => page.FindByName<StackLayout>("layoutService").IsVisible));
            Check(phone, page, "SERVICE");
            Check(phone, page, "SBE");
            Radio(phone, page, "SBE 20.000 KM");
            Radio(phone, page, "Batu");
            Next(phone, page);
            Assert.True(phone.Get(() => page.FindByName<StackLayout>("layoutReview").IsVisible));
            phone.Do(() => page.FindByName<Button>("buttonNextReview").SendClicked());
            Assert.True(phone.Said("Success Add Booking!"));
            phone.Shown<PageMasterBooking>();
            var now = DateTime.Now;
            const string d = "0123456789abcdefghijklmnopqrstuvwxyz";
            var kode = ($"{d[now.Year - 2000]}{d[now.Month]}{d[now.Day]}").ToUpper() + "-001";
            var row = phone.Rows("SELECT * FROM Booking WHERE Kode = @p0", kode).Single();
            Assert.Equal("Yusuf Maulana", row["NamaBooking"]);
            Assert.Equal("N88ZZ", row["NOPOL"]);
            Assert.Equal(now.AddDays(1).ToString("yyyy-MM-dd") + " 14:00:00", row["TglBooking"]);
            Assert.Equal("00001/03", row["KodeCabang"]);
            Assert.Equal(1L, row["Pra"]);
            Assert.Equal("SBE 20K,SERVICE", phone.Scalar("SELECT group_concat(Keterangan) FROM (SELECT Keterangan FROM BookingService WHERE KodeBooking = @p0 ORDER BY 1)", kode));
            Assert.Contains(kode, Rows(phone, list));
        }

        [Fact]
        public void AddBookingRefusesMissingAnswersBookedPlatesAndSolvenoWithoutAddress()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = NewBooking(phone, List(phone, "sales"), "Lina", "", "10:00");
            Assert.True(phone.Said("Booking pada jam ini sudah sebanyak 6 Unit"));
            bool Step2() => phone.Get(() => page.FindByName<StackLayout>("layoutService").IsVisible);
            Next(phone, page);
            Assert.True(phone.Said("Please Select your Answer!"));
            Assert.False(Step2());
            // The user's own booking of the plate that day blocks.
            Jawab(phone, page, "NOPOL", "N1234AB");
            Next(phone, page);
            Assert.True(phone.Said("Anda sudah membuat booking dengan nopol ini"));
            Assert.False(Step2());
            // Another user's booking disables its type; sales are not offered WARRANTY.
            Jawab(phone, page, "NOPOL", "N4321GH");
            Next(phone, page);
            Assert.True(Step2());
            var boxes = Views<MelsaFen.EvraRex.RFCheckBox>(phone, page.FindByName<StackLayout>("layoutCheckBoxService"));
            string Box(string title) => phone.Get(() =>
            {
                var b = boxes.Single(x => x.Title.StartsWith(title));
                return b.IsVisible ? b.Title + (b.IsEnabled ? "" : " disabled") : "hidden";
            });
            Assert.Equal("AUTODETAILING (Book by Other) disabled", Box("AUTODETAILING"));
            Assert.Equal("hidden", Box("WARRANTY"));
            // An open work order (PKB) of the plate disables SERVICE.
            phone.Do(() => page.FindByName<Button>("buttonBackSoal").SendClicked());
            Jawab(phone, page, "NOPOL", "N7777KL");
            Next(phone, page);
            Assert.Equal("SERVICE (Ada PKB) disabled", Box("SERVICE"));
            Assert.Equal("AUTODETAILING", Box("AUTODETAILING"));
            // SOLVENO needs Kota, Kecamatan and an address.
            Check(phone, page, "AUTODETAILING");
            Radio(phone, page, "SOLVENO");
            Next(phone, page);
            Assert.True(phone.Said("Silahkan Lengkapi Kota, Kecamatan dan Alamat Service/Customer!"));
            Assert.False(phone.Get(() => page.FindByName<StackLayout>("layoutReview").IsVisible));
        }

        [Fact]
        public void RescheduleMovesTheDate()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = Detail(phone, "sales", "BK-S01");
            Click(phone, page, "reschadule");
            var panel = phone.Find<StackLayout>(page, "layoutReschadule");
            Assert.True(phone.Get(() => panel.IsVisible));
            Save(phone, panel);
            Assert.True(phone.Said("Tgl tidak boleh sama dengan tanggal sebelumnya"));
            var day = DateTime.Today.AddDays(2);
            var time = phone.Find<Entry>(page, "timeBooking");
            phone.Do(() => phone.Find<DatePicker>(page, "dateBooking").Date = day);
            phone.Answer("Time List");
            Focus(phone, time);
            Pick(phone, "15:30");
            Save(phone, panel);
            Assert.True(phone.Said("Keterangan tidak boleh kosong"));
            phone.Do(() => phone.Find<Entry>(page, "keterangan").Text = "Customer minta mundur");
            // Moved to a service at the customer's place (SOLVENO), which needs the address.
            phone.Do(() => phone.Find<Button>(page, "btnJenisBooking").SendClicked());
            Save(phone, panel);
            Assert.True(phone.Said("ALamat Service tidak boleh kosong"));
            phone.Do(() => phone.Find<Entry>(page, "entryAlamat").Text = "Jl. Ijen 5");
            Save(phone, panel);
            Assert.True(phone.Said("Success Reschadule!"));
            var header = Header(phone, page);
            Assert.Contains("Tanggal: " + day.ToString("dd-MM-yyyy") + "  15:30", header);
            Assert.Contains("Jenis: SOLVENO", header);
            Assert.Contains("Alamat: Jl. Ijen 5", header);
            Assert.Equal(day.ToString("yyyy-MM-dd") + " 15:30:00", phone.Scalar("SELECT TglBooking FROM Booking WHERE Kode = 'BK-S01'"));
        }

        [Fact]
        public void EditPlateRefusesABookedPlate()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = Detail(phone, "sales", "BK-S01");
            Click(phone, page, "editnopol");
            var panel = phone.Find<StackLayout>(page, "layoutEditNopol");
            phone.Do(() =>
            {
                phone.Find<Entry>(page, "NopolData").Text = "N4321GH";
                phone.Find<Entry>(page, "KeteranganNopol").Text = "Salah ketik";
            });
            Save(phone, panel);
            Assert.True(phone.Said("Nopol Sudah terdaftar di Booking service lain.\nBK-A01 Oleh Andi Administrator"));
            Assert.Equal("N1234AB", phone.Scalar("SELECT NOPOL FROM Booking WHERE Kode = 'BK-S01'"));
            phone.Do(() => phone.Find<Entry>(page, "NopolData").Text = "n 9999 xy");
            Save(phone, panel);
            Assert.True(phone.Said("Success Change Nopol!"));
            Assert.Contains("Nopol: N9999XY", Header(phone, page));
            Assert.Equal("N9999XY", phone.Scalar("SELECT NOPOL FROM Booking WHERE Kode = 'BK-S01'"));
        }

        [Fact]
        public void EditBookingChangesUnitNoteAndSuggestion()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = Detail(phone, "sales", "BK-S01");
            Click(phone, page, "editbooking");
            var panel = phone.Find<StackLayout>(page, "layoutEditBooking");
            Assert.Equal("Avanza 1.3 G", phone.Get(() => phone.Find<Entry>(page, "editUnitBook").Text));
            phone.Do(() =>
            {
                phone.Find<Entry>(page, "editUnitBook").Text = "Avanza 1.5 Veloz";
                phone.Find<Entry>(page, "editKeteranganBook").Text = "Tambah cek AC";
            });
            Check(phone, panel, "Cek Rem");
            Save(phone, panel);
            Assert.True(phone.Said("Success Reschadule!"));
            var header = Header(phone, page);
            Assert.Contains("Unit: Avanza 1.5 Veloz", header);
            Assert.Contains("Keterangan: Tambah cek AC", header);
            Assert.Contains("KetSaran: Saran Cek Rem", header);
        }

        [Fact]
        public void CancelNeedsAReason()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = Detail(phone, "sales", "BK-S01");
            Click(phone, page, "batal");
            var panel = phone.Find<StackLayout>(page, "layoutBatalBooking");
            Save(phone, panel);
            Assert.True(phone.Said("Alasan Batal tidak boleh kosong"));
            Assert.Equal("CREATE", phone.Scalar("SELECT StatusBooking FROM Booking WHERE Kode = 'BK-S01'"));
            phone.Do(() => phone.Find<Entry>(page, "alasanBatal").Text = "Customer ke luar kota");
            Save(phone, panel);
            Assert.True(phone.Said("Success Batal Booking!"));
            Assert.Contains("Status: BATAL", Header(phone, page));
            Assert.NotNull(phone.Scalar("SELECT 1 FROM BookingStatus WHERE KodeBooking = 'BK-S01' AND Keterangan LIKE 'BATAL : Customer ke luar kota%'"));
        }

        [Fact]
        public void ChangeBranch()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = Detail(phone, "sales", "BK-S01");
            Click(phone, page, "editcabang");
            var picker = phone.Find<Picker>(page, "CabangName");
            phone.Do(() => picker.SelectedIndex = picker.ItemsSource.Cast<Cabangs>().ToList().FindIndex(c => c.NamaCabang == "Batu"));
            Save(phone, phone.Find<StackLayout>(page, "layoutEditCabang"));
            Assert.True(phone.Said("Yakin Mau Ganti Cabang?"));
            phone.Shown<PageMasterBooking>();
            Assert.Equal("00001/03", phone.Scalar("SELECT KodeCabang FROM Booking WHERE Kode = 'BK-S01'"));
        }

        [Fact]
        public void RealisasiMarksTheBookingEnteredOnce()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var list = List(phone, "supervisor");
            var page = Open(phone, list, "BK-S01");
            Click(phone, page, "realisasi");
            Assert.True(phone.Said("Apakah anda sudah membookingkan ke Altius?"));
            phone.Shown<PageMasterBooking>();
            Assert.Equal("supervisor", phone.Scalar("SELECT BookingAltiusBy FROM Booking WHERE Kode = 'BK-S01'"));
            page = Open(phone, list, "BK-S01");
            Click(phone, page, "realisasi");
            Assert.True(phone.Said("Booking ini sudah ada di altius"));
        }

        [Fact]
        public void ModifyServicesReplacesTheUsersServices()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var detail = Detail(phone, "sales", "BK-S01");
            phone.Do(() => phone.Find<Button>(detail, "BtnModify").SendClicked());
            var page = phone.Shown<PageServiceType>();
            var save = Views<Button>(phone, page).Single(b => b.Text == "Save");
            // The booking's services are marked blue, and its SBE variant is chosen.
            Assert.Equal(new[] { "SERVICE", "SBE" }, Views<MelsaFen.EvraRex.RFCheckBox>(phone, page).Where(c => phone.Get(() => c.TextColor) == Color.Blue).Select(c => c.Text));
            phone.Do(() => save.SendClicked());
            Assert.True(phone.Said("Silahkan Pilih Pekerjaan yang tersedia"));
            Check(phone, page, "SERVICE");
            Check(phone, page, "SBE");
            phone.Do(() => save.SendClicked());
            Assert.True(phone.Said("Typo Service Sama dengan yang sebelumnya"));
            phone.Do(() => Views<MelsaFen.EvraRex.RFCheckBox>(phone, page).Single(c => c.Text == "SBE").IsChecked = false);
            Check(phone, page, "AUTODETAILING");
            phone.Do(() => phone.Find<Entry>(page, "entryKeteranganService").Text = "Ganti paket");
            phone.Do(() => save.SendClicked());
            Assert.True(phone.Said("Success Change Service!"));
            phone.Shown<PageBookingDetail>();
            Assert.Equal(new[] { "Service AUTODETAILING", "Service SERVICE" }, Lines(phone, detail, "layoutDataService"));
        }

        [Fact]
        public void ModifyServicesToFoggingOnly()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var detail = Detail(phone, "sales", "BK-S01");
            phone.Do(() => phone.Find<Button>(detail, "BtnModify").SendClicked());
            var page = phone.Shown<PageServiceType>();
            Check(phone, page, "FOGGING ONLY");
            Assert.False(phone.Get(() => Views<MelsaFen.EvraRex.RFCheckBox>(phone, page).Single(c => c.Text == "AUTODETAILING").IsEnabled));
            phone.Do(() => phone.Find<Entry>(page, "entryKeteranganService").Text = "Fogging saja");
            phone.Do(() => Views<Button>(phone, page).Single(b => b.Text == "Save").SendClicked());
            Assert.True(phone.Said("Success Change Service!"));
            Assert.Equal("FOGGING", phone.Scalar("SELECT group_concat(Keterangan) FROM BookingService WHERE KodeBooking = 'BK-S01' AND CreateBy = 'sales'"));
        }

        [Fact]
        public void CallsTheCustomerAndTheStaff()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = Detail(phone, "admin", "BK-S01");
            Click(phone, page, "call");
            phone.Answer("WhatsApp");
            Click(phone, page, "callstaff");
            lock (Android.Host.Settings.OpenedUris)
                Assert.Equal(new[] { "tel:081234500001", "whatsapp://send?phone=6281200000003" }, Android.Host.Settings.OpenedUris);
        }

        [Fact]
        public void AddSolvenoBookingAsAdminKeepsTheAddress()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = NewBooking(phone, List(phone, "admin"), "Nur Aini", "N 4455 QR", "16:00");
            Next(phone, page);
            Check(phone, page, "SERVICE");
            Radio(phone, page, "SOLVENO");
            Tap(phone, phone.Find<View>(page, "entryKota"));
            Pick(phone, "KOTA MALANG");
            Tap(phone, phone.Find<View>(page, "entryKecamatan"));
            Pick(phone, "LOWOKWARU");
            phone.Do(() => phone.Find<Entry>(page, "entryAlamat").Text = "Jl. Bunga Coklat 12");
            Next(phone, page);
            phone.Do(() => page.FindByName<Button>("buttonNextReview").SendClicked());
            Assert.True(phone.Said("Success Add Booking!"));
            var row = phone.Rows("SELECT * FROM Booking WHERE NOPOL = 'N4455QR'").Single();
            Assert.Equal(new object[] { 1L, "Jl. Bunga Coklat 12", "KOTA MALANG", "LOWOKWARU", "00001/01", 0L, "STF001" },
                new[] { row["IsSOLVENO"], row["AlamatSOLVENO"], row["Kota"], row["Kecamatan"], row["KodeCabang"], row["Pra"], row["KodeStaff"] });
        }
    }
}
