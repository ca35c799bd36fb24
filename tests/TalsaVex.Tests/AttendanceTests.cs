using System;
using System.Collections.Generic;
using System.Linq;
using TalsaVex.MainView;
using Xamarin.Forms;
using Xunit;
using static TalsaVex.Tests.Touch;

namespace TalsaVex.Tests
{
    public class AttendanceTests
    {
        const string Kantor = "-7.936600,112.626500";

        [Fact]
        public void CheckInStoresValidEntryAndListsToday()
        {
            if (Fork.Child()) return;
            Environment.SetEnvironmentVariable("TALSAVEX_GPS", Kantor);
            var phone = new Phone();
            var page = OpenCheckLog(phone, "Tidak");
            Assert.Equal(3, phone.Get(() => page.FindByName<Xamarin.Forms.Maps.Map>("mapOurBranch").Pins.Count));
            CheckLog(phone, page, "PULANG KERJA", "Ya");
            var row = Assert.Single(phone.Rows("SELECT * FROM KaryawanAbsen"));
            Assert.Equal(("STF003", "Valid", "KELUAR KERJA", "-7.9366"), ((string)row["KodeStaff"], (string)row["Status"], (string)row["Keterangan"], (string)row["Latitude"]));
            Assert.StartsWith("-7.9366,112.6265 No.", (string)row["Lokasi"]);
            Assert.True(phone.Said("Terimakasih, Absensi Anda Berhasil"));
            var list = phone.Get(() => page.FindByName<Grid>("gridListAbsen").Children.OfType<Label>().Select(l => l.Text).ToList());
            Assert.Equal("KELUAR KERJA", list[2]);
            Assert.Matches(@"^\d\d:\d\d:\d\d$", list[3]);
        }

        [Fact]
        public void CheckInOverOfficeWifiGoesToMirrorAndRefusesDoubleDevice()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = OpenCheckLog(phone, "Ya");
            Assert.Equal("CheckLog (Main Office)", phone.Get(() => page.Title));
            phone.Rows("INSERT INTO KaryawanAbsen (KodeStaff, DeviceID, Keterangan, Status, TglAbsen) VALUES ('STF002', 'standin-device', 'MASUK KERJA', 'Valid', strftime('%Y-%m-%d %H:%M:%f','now','localtime'))");
            CheckLog(phone, page, "MASUK KERJA", "Ya");
            Assert.True(phone.Said("Double Device | Device ini sudah dipakai CheckLog oleh Siti Supervisor hari ini"));
            Assert.Empty(phone.Rows("SELECT * FROM KaryawanAbsen WHERE KodeStaff = 'STF003'"));
            phone.Rows("DELETE FROM KaryawanAbsen");
            CheckLog(phone, page, "MASUK KERJA", "Ya");
            var row = Assert.Single(phone.Rows("SELECT * FROM KaryawanAbsen WHERE KodeStaff = 'STF003'"));
            Assert.Equal(("Valid", "Main Office Example"), ((string)row["Status"], (string)row["Lokasi"]));
        }

        [Fact]
        public void CheckInWithoutFixOrOutOfRangeShowsWarning()
        {
            if (Fork.Child()) return;
            Environment.SetEnvironmentVariable("TALSAVEX_GPS", null);
            var phone = new Phone();
            var page = OpenCheckLog(phone, "Tidak");
            CheckLog(phone, page, "MASUK KERJA");
            Assert.True(phone.Get(() => page.FindByName<Frame>("layoutPesanError").IsVisible));
            Assert.Empty(phone.Rows("SELECT * FROM KaryawanAbsen"));

            Environment.SetEnvironmentVariable("TALSAVEX_GPS", "-7.950000,112.626500");
            phone.Do(() => page.FindByName<Button>("btnReload").SendClicked());
            Assert.False(phone.Get(() => page.FindByName<Frame>("layoutPesanError").IsVisible));
            CheckLog(phone, page, "MASUK KERJA");
            Assert.Equal("Invalid", Assert.Single(phone.Rows("SELECT * FROM KaryawanAbsen"))["Status"]);
            Assert.Contains("Range Office Terdekat adalah 100m", phone.Get(() => page.FindByName<Label>("lblPesanError").Text));
            Assert.Equal("1.494m", phone.Get(() => page.FindByName<Label>("lblJarak").Text));
        }

        [Fact]
        public void CheckLogPointsListOffices()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = OpenCheckLog(phone, "Tidak");
            phone.Do(() => page.FindByName<Button>("btnShowOffice").SendClicked());
            var poin = phone.Shown<PageAbsenCheckLogPoin>();
            var offices = phone.Get(() => poin.FindByName<ListView>("listviewCheckLogPoin").ItemsSource.Cast<TalsaVex.Models.ModelLokasi>().Select(l => l.JudulLokasi).ToList());
            Assert.Equal(new[] { "Malang (100m)", "Surabaya (150m)" }, offices);
            Assert.Equal(2, phone.Get(() => poin.FindByName<Xamarin.Forms.Maps.Map>("mapOurBranch").Pins.Count));
        }

        [Fact]
        public void AttendanceReportListsCheckIns()
        {
            if (Fork.Child()) return;
            Environment.SetEnvironmentVariable("TALSAVEX_GPS", Kantor);
            var phone = new Phone();
            var page = OpenCheckLog(phone, "Tidak");
            CheckLog(phone, page, "MULAI ISTIRAHAT", "Ya");
            phone.Do(() => page.FindByName<Button>("btnToReport").SendClicked());
            var report = phone.Shown<TalsaVex.ReportData.PageReportList>();
            Assert.Equal("Log Absensi", phone.Get(() => report.Title));
            var texts = Texts(phone, report);
            Assert.Contains("Keterangan", texts);
            Assert.Contains("MULAI ISTIRAHAT", texts);
            Assert.Contains(DateTime.Today.ToString("yyyy-MM-dd"), texts);
        }

        [Fact]
        public void LeaveRequestAddsStaffAndDatesAndIsSaved()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            Tap(phone, phone.Find<View>(phone.Shown<PageMenu>(), "stackIzin"));
            var page = phone.Shown<PageAbsenPengajuanIzin>();
            Assert.Contains("IZN00001", Texts(phone, page));
            var pic = phone.Get(() => page.Descendants().OfType<TalsaVex.CustomView.ItemlistSingle>().First(i => i.Kode == "STF003"));
            Assert.False(phone.Get(() => pic.Descendants().OfType<Image>().Single().IsVisible));
            AddStaff(phone, page, "STF005");
            AddDate(phone, page, DateTime.Today.AddDays(-3), "Acara keluarga, di Kota Batu.");
            phone.Answer("Ya");
            phone.Do(() => Button(page, "SIMPAN").SendClicked());
            Assert.True(phone.Said("Berhasil Simpan!"));
            Assert.DoesNotContain(phone.Visible, p => p is PageAbsenPengajuanIzin);
            Assert.Equal("NEEDAPPROVE", phone.Scalar("SELECT Status FROM FormIzin WHERE Kode = 'IZN00001'"));
            Assert.Equal(2L, phone.Scalar("SELECT COUNT(*) FROM FormIzinStaff WHERE KodeForm = 'IZN00001' AND KodeStaff IN ('STF003', 'STF005')"));
            var tgl = Assert.Single(phone.Rows("SELECT * FROM FormIzinTanggal WHERE KodeForm = 'IZN00001'"));
            Assert.Equal((DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd"), "Acara keluarga, di Kota Batu."), ((string)tgl["TglAwal"], (string)tgl["Keterangan"]));
        }

        [Fact]
        public void LeaveRequestWithoutFormSendsToHrdAndNeedsNote()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("supervisor");
            Tap(phone, phone.Find<View>(phone.Shown<PageMenu>(), "stackIzin"));
            var page = phone.Shown<PageAbsenPengajuanIzin>();
            Assert.Contains("Pengajuan FormIzin masih belum ada. \n\nSilahkan Ke Bagian HRD untuk Pengajuan Izin!", Texts(phone, page));
            phone.Do(() => Button(page, "Simpan").SendClicked());
            Assert.True(phone.Said("Keterangan tidak Boleh kosong"));
        }

        [Fact]
        public void LeaveFormIsCreatedWithCascadedPickers()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("admin");
            Tap(phone, phone.Find<View>(phone.Shown<PageMenu>(), "stackApproved"));
            var master = phone.Shown<PageAbsenMasterIzin>();
            phone.Do(() => ((IMenuItemController)master.ToolbarItems.Single()).Activate());
            var page = phone.Shown<PageAbsenPengajuanIzin>();
            foreach (var (title, kode, next) in new[] { ("Pilih Keperluan", "CUTI", "Pilih Tipe Izin"), ("Pilih Tipe Izin", "TAHUNAN", "Pilih Jumlah"), ("Pilih Jumlah", "1", "Pilih Next Tipe"), ("Pilih Next Tipe", "BERSAMA", null) })
            {
                phone.Do(() => { var p = Picker(page, title); p.SelectedItem = p.ItemsSource.Cast<TalsaVex.Service.Respons.Jawaban>().First(j => j.Kode == kode); });
                if (next != null) Assert.True(phone.Get(() => ((View)Picker(page, next).Parent).IsVisible));
            }
            AddStaff(phone, page, "STF003");
            AddDate(phone, page, DateTime.Today.AddDays(-7), "Cuti bersama");
            phone.Answer("Ya");
            phone.Do(() => Button(page, "SIMPAN").SendClicked());
            var form = Assert.Single(phone.Rows("SELECT * FROM FormIzin WHERE Kode = 'IZN00004'"));
            Assert.Equal(("STF003", "CUTI", "TAHUNAN", "1", "BERSAMA", "HRD", "OPEN"), ((string)form["KodeStaff"], (string)form["Jenis"], (string)form["Tipe"], (string)form["JumlahTipe"], (string)form["NextTipe"], (string)form["DBLoad"], (string)form["Status"]));
            Assert.Equal(1L, phone.Scalar("SELECT COUNT(*) FROM FormIzinTanggal WHERE KodeForm = 'IZN00004'"));
        }

        [Fact]
        public void LeaveFormsAreApprovedFromTheGrid()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var home = phone.SignIn("supervisor");
            phone.Do(() => home.ShowPage(1003));
            var page = phone.Shown<PageAbsenMasterIzin>();
            Assert.Equal(new[] { "Staff", "NEEDAPPROVE" }, phone.Get(() => page.ItemsFilter.Select(f => f.Kode)));
            Assert.Equal("NEEDAPPROVE", phone.Get(() => page.filterLoad));
            Assert.Equal(new[] { "IZN00002", "IZN00003" }, phone.Get(() => page.ListDataReport.Select(r => r.Column1)));

            phone.Answer("Yes");
            phone.Do(() => RowButton(page, "Tanggal", "IZN00002").SendClicked());
            Assert.True(phone.Said("Success | 1. " + DateTime.Today.ToString("yyyy-MM-dd") + " s/d " + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + " Demam, surat dokter menyusul"));

            phone.Answer("Yes");
            phone.Do(() => RowButton(page, "Approve", "IZN00003").SendClicked());
            Assert.Equal("STF002", phone.Scalar("SELECT ApproveBy FROM FormIzin WHERE Kode = 'IZN00003' AND Status = 'APPROVED'"));

            phone.Do(() => page.Navigation.PopAsync());
            Tap(phone, phone.Find<View>(phone.Shown<PageMenu>(), "stackApproved"));
            page = phone.Shown<PageAbsenMasterIzin>();
            phone.Do(() => page.FindByName<Picker>("pickerStatus").SelectedIndex = 1);
            phone.Do(() => RowButton(page, "Review", "IZN00002").SendClicked());
            var review = phone.Shown<TalsaVex.ReportData.PageActionReviewReport>();
            Assert.Contains("Toni Terkunci", phone.Get(() => review.FindByName<ListView>("listReview").ItemsSource.Cast<TalsaVex.Service.Respons.ModelUmum>().Select(m => m.Keterangan)));
            phone.Answer("Yes");
            Toolbar(phone, review, "Review");
            phone.Shown<PageAbsenMasterIzin>();
            Assert.Empty(phone.Get(() => page.ListDataReport));
            Assert.Equal("APPROVED", phone.Scalar("SELECT Status FROM FormIzin WHERE Kode = 'IZN00002'"));
        }

        [Fact]
        public void LocationReportIsStoredWithFixOrReason()
        {
            if (Fork.Child()) return;
            Environment.SetEnvironmentVariable("TALSAVEX_GPS", Kantor);
            var phone = new Phone();
            var home = phone.SignIn("sales");
            phone.Do(() => home.ShowPage(1002));
            Environment.SetEnvironmentVariable("TALSAVEX_GPS", null);
            phone.Do(() => home.ShowPage(1002));
            phone.Answer("Yes");
            phone.Do(() => home.ShowPage(0));
            phone.Shown<TalsaVex.MainView.Page_Login_Awal>();
            Android.Host.Launcher.Deliver(new Android.Content.Intent(Android.App.Application.Context, typeof(TalsaVex.Droid.MainActivity)).PutExtra("data", "torlevex#requestlocation"));
            phone.Idle();
            var rows = phone.Rows("SELECT KodeStaff, Latitude, Longitude, Pesan FROM LokasiStaff ORDER BY Id");
            Assert.Equal(new[] { "STF003|-7.9366|112.6265|", "STF003|0|0|Gagal Ambil Lokasi : Data Kosong", "STF003|0|0|Gagal Ambil Lokasi : Data Kosong" }, rows.Select(r => string.Join("|", r.Values)));
        }

        [Fact]
        public void CommaDecimalLocaleSendsDotCoordinates()
        {
            if (Fork.Child()) return;
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("id-ID");
            Environment.SetEnvironmentVariable("TALSAVEX_GPS", Kantor);
            var phone = new Phone();
            var page = OpenCheckLog(phone, "Tidak");
            CheckLog(phone, page, "PULANG KERJA", "Ya");
            Assert.Equal("-7.9366|112.6265", string.Join("|", Assert.Single(phone.Rows("SELECT Latitude, Longitude FROM KaryawanAbsen")).Values));
            Android.Host.Launcher.Deliver(new Android.Content.Intent(Android.App.Application.Context, typeof(TalsaVex.Droid.MainActivity)).PutExtra("data", "torlevex#requestlocation"));
            phone.Idle();
            Assert.Equal("-7.9366|112.6265", string.Join("|", Assert.Single(phone.Rows("SELECT Latitude, Longitude FROM LokasiStaff")).Values));
        }

        /// <summary>Signs in as sales and taps the dashboard's CHECK LOG tile, answering the WIFI question.</summary>
        static PageAbsenWithMaps OpenCheckLog(Phone phone, string wifi)
        {
            phone.SignIn("sales");
            var menu = phone.Shown<PageMenu>();
            phone.Answer(wifi);
            Tap(phone, phone.Find<View>(menu, "stackCheckLog"));
            return phone.Shown<PageAbsenWithMaps>();
        }

        static void CheckLog(Phone phone, PageAbsenWithMaps page, string kind, params string[] answers)
        {
            phone.Answer(answers);
            Tap(phone, phone.Get(() => page.FindByName<Grid>("gridMenuAbsen").Children.OfType<PageAbsenWithMaps.frameIsiNew>().First(f => f.myTitle == kind)));
        }

        static void AddStaff(Phone phone, PageAbsenPengajuanIzin page, string kode)
        {
            phone.Do(() => Button(page, "Tambah Staff").SendClicked());
            Pick(phone, d => d.Kode == kode);
        }

        static void AddDate(Phone phone, PageAbsenPengajuanIzin page, DateTime awal, string keterangan)
        {
            phone.Do(() => Button(page, "Tambah Tanggal").SendClicked());
            phone.Do(() =>
            {
                var dates = page.Descendants().OfType<DatePicker>().ToList();
                Assert.Equal(awal, dates[0].MinimumDate);
                dates[0].Date = awal;
                dates[1].Date = awal.AddDays(1);
                page.Descendants().OfType<Entry>().Single().Text = keterangan;
                Button(page, "Simpan").SendClicked();
            });
        }

        static Button Button(Page page, string text) => page.Descendants().OfType<Button>().First(b => b.Text == text);

        static Button RowButton(Page page, string text, string row) => page.Descendants().OfType<Button>().First(b => b.Text == text && b.ClassId == row);

        static Picker Picker(Page page, string title) => page.Descendants().OfType<Picker>().First(p => p.Title == title);

        static List<string> Texts(Phone phone, Page page) => phone.Get(() => page.Descendants().OfType<Label>().Where(l => l.IsVisible).Select(l => l.Text).ToList());
    }
}
