using System;
using System.Linq;
using TalsaVex.MainView;
using Xamarin.Forms;
using Xunit;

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

        static void Tap(Phone phone, View view) =>
            phone.Do(() => ((TapGestureRecognizer)view.GestureRecognizers[0]).Command.Execute(null));
    }
}
