using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using SuaveControls.MaterialForms;
using TalsaVex.Droid;
using TalsaVex.ReportData;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using Xamarin.Forms;
using Xunit;
using static TalsaVex.Tests.Touch;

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

        [Fact]
        public void SbeRemindersFilterSearchAndActOnAUnit()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var list = Reminders(phone, "sales");
            Open(phone, list, "Reminder SBE");
            var page = phone.Shown<PageReminderSBE>();
            var grid = phone.Find<DataGrid>(page, "dataGridReport");
            Assert.Equal(new[] { "NoRangka", "Nama", "NoTelp", "Nopol", "Unit", "JatuhTempo", "Sales", "Action" }, phone.Get(() => grid.Columns.Select(c => c.Text).ToArray()));
            // The range picker offers the report's FILTERDATA months; the first kind ("1000 km saja")
            // lists the units that have not had it yet, due within a month.
            Assert.Equal(6, phone.Get(() => page.FindByName<Picker>("pickerSBEBulan").Items.Count));
            Assert.Equal(new[] { "MHRM0000000000003" }, Rows(phone, grid));
            phone.Do(() => page.FindByName<Picker>("pickerSBE").SelectedIndex = 1);
            Assert.Equal(new[] { "MHRM0000000000001" }, Rows(phone, grid));
            phone.Do(() => page.FindByName<Picker>("pickerSBEBulan").SelectedIndex = 1);
            Assert.Equal(new[] { "MHRM0000000000001", "MHRM0000000000002" }, Rows(phone, grid));
            phone.Do(() => page.FindByName<Picker>("pickerSBE").SelectedIndex = 12);
            Assert.Equal(new[] { "MHRM0000000000003", "MHRM0000000000001", "MHRM0000000000002" }, Rows(phone, grid));
            Search(phone, page, "sari");
            Assert.Equal(new[] { "MHRM0000000000002" }, Rows(phone, grid));
            phone.Do(() => page.FindByName<Picker>("pickerSBE").SelectedIndex = 1);

            // The Action sheet of a sales user with NEWREASON: Booking starts a booking of the unit's SBE.
            Act(phone, grid, "MHRM0000000000001", "Booking");
            Assert.True(Logged("Action SBE (Rudi Hartono-N1001RM)", "[Booking, Non Booking, History NoKa, History FollowUP, WhatsApp,"));
            var booking = phone.Shown<PageBooking.PageAddBooking>();
            Assert.Equal(("SBE10K", 1, false), phone.Get(() => (booking.sbetype, booking.isFromReminderSBE, booking.praSbe)));
            phone.Do(() => Nav().PopAsync());

            Act(phone, grid, "MHRM0000000000001", "Non Booking");
            var input = phone.Shown<PageInputDataReport>();
            phone.Do(() =>
            {
                var entries = Views<Entry>(phone, input).Where(e => e.IsVisible).ToList();
                entries[0].Text = "Sudah servis di bengkel lain";
                entries[1].Text = "Dekat rumah";
                input.FindByName<Button>("buttonNextSoal").SendClicked();
            });
            Assert.Same(page, phone.Shown<PageReminderSBE>());
            var fu = phone.Rows("SELECT * FROM ReportFollowUp WHERE KodeData = 'MHRM0000000000001'").Single();
            Assert.Equal(("REMINDERSBE", "NON BOOKING Sudah servis di bengkel lain", "Dekat rumah", "sales"),
                ((string)fu["KodeReport"], (string)fu["Status"], (string)fu["Keterangan"], (string)fu["UserName"]));

            Act(phone, grid, "MHRM0000000000001", "WhatsApp");
            Assert.Contains("whatsapp://send?phone=6281355500001&text=Halo Rudi Hartono, N1001RM sudah waktunya servis berkala", Android.Host.Settings.OpenedUris);
        }

        [Fact]
        public void ServiceHistoryShowsTheUnitsServicesAndFollowUps()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.Rows("INSERT INTO ReportFollowUp (KodeReport, KodeData, Status, Keterangan, UserName, TglEntry) VALUES " +
                "('ReportSBE_MHRM0000000000001', 'MHRM0000000000001', 'NOMOR TIDAK AKTIF NOPOL:N1001RM', 'Tidak aktif', 'sales', '2024-05-01 09:00:00'), " +
                "('ReportSBE_MHRM0000000000002', 'MHRM0000000000002', 'NOMOR TIDAK AKTIF NOPOL:N1002RM', 'Unit lain', 'sales', '2024-05-01 09:00:00')");
            phone.Rows("INSERT INTO UnitSBEFollowUp (NoRangka, Keterangan, IsJual, Status, Minat, TglNextFU, UserName, TglEntry) " +
                "VALUES ('MHRM0000000000001', 'Telepon lagi', '0', 'Sedang sibuk', 'LOW', '2024-05-03 10:00:00', 'supervisor', '2024-05-02 09:00:00')");
            Open(phone, Reminders(phone, "sales"), "Reminder SBE");
            var page = phone.Shown<PageReminderSBE>();
            phone.Do(() => page.FindByName<Picker>("pickerSBE").SelectedIndex = 1);
            var grid = phone.Find<DataGrid>(page, "dataGridReport");
            Act(phone, grid, "MHRM0000000000001", "History NoKa");
            var history = phone.Shown<PageHistoryService>();
            Assert.Equal("History Service", history.Title);
            var rows = phone.Find<DataGrid>(history, "dataGridReport");
            Assert.Equal(new[] { "Tanggal", "Servis", "KM", "Bengkel" }, phone.Get(() => rows.Columns.Select(c => c.Text).ToArray()));
            Assert.Equal(new[] { "GANTI BAN|6200", "SBE 1.000 KM|1000" }, Rows(phone, rows, 2, 3));
            phone.Do(() => Nav().PopAsync());
            Act(phone, grid, "MHRM0000000000001", "History FollowUP");
            history = phone.Shown<PageHistoryService>();
            Assert.Equal("History Follow UP", history.Title);
            Assert.Equal(new[] { "NOMOR TIDAK AKTIF NOPOL:N1001RM|Tidak aktif|sales", "FOLLOW UP Sedang sibuk (LOW) 2024-05-03 10:00:00|Telepon lagi|supervisor" },
                Rows(phone, phone.Find<DataGrid>(history, "dataGridReport"), 2, 3, 4));
        }

        [Fact]
        public void SbeFollowUpRecordsACallANumberAndASale()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var (sbe, grid, page) = FollowUp(phone);
            Assert.Equal(new[] { "Minta dihubungi lagi", "Masih di luar kota", "Sedang sibuk" }, phone.Get(() => page.FindByName<MaterialPicker>("pickerStatus2").Items.ToArray()));
            Assert.Equal(new[] { "HOT", "MEDIUM", "LOW" }, phone.Get(() => page.FindByName<Picker>("pickerKeterangan").Items.ToArray()));
            Choose(phone, page, "FOLLOW UP");
            Assert.True(phone.Get(() => page.FindByName<StackLayout>("layoutFollowUp").IsVisible));
            var day = DateTime.Today.AddDays(3);
            phone.Do(() =>
            {
                page.FindByName<DatePicker>("tglNextFollow").Date = day;
                ((Picker)page.FindByName<MaterialPicker>("pickerStatus2").Content).SelectedIndex = 0;
                page.FindByName<Picker>("pickerKeterangan").SelectedIndex = 0;
                page.FindByName<MaterialEntry>("entryKeterangan").Text = "Minta ditelepon sore";
            });
            Time(phone, page, "15:30");
            Submit(phone, page);
            Assert.True(phone.Said("Success!"));
            var row = phone.Rows("SELECT * FROM UnitSBEFollowUp").Single();
            Assert.Equal(new object[] { "N1001RM", "MHRM0000000000001", "0", "Minta dihubungi lagi", "HOT", day.ToString("yyyy-MM-dd") + " 15:30:00", "Minta ditelepon sore", "admin" },
                new[] { row["NOPOL"], row["NoRangka"], row["IsJual"], row["Status"], row["Minat"], row["TglNextFU"], row["Keterangan"], row["UserName"] });

            page = Detail(phone, grid);
            Choose(phone, page, "NOMOR TIDAK AKTIF");
            phone.Do(() => page.FindByName<MaterialEntry>("entryKeterangan").Text = "Nomor tidak bisa dihubungi");
            Submit(phone, page);
            var fu = phone.Rows("SELECT * FROM ReportFollowUp WHERE KodeData = 'MHRM0000000000001'").Single();
            Assert.Equal(("ReportSBE_MHRM0000000000001", "NOMOR TIDAK AKTIF NOPOL:N1001RM", "Nomor tidak bisa dihubungi"), ((string)fu["KodeReport"], (string)fu["Status"], (string)fu["Keterangan"]));

            page = Detail(phone, grid);
            Choose(phone, page, "MOBIL DIJUAL");
            Assert.True(phone.Get(() => page.FindByName<StackLayout>("layoutJualMobil").IsVisible));
            phone.Do(() =>
            {
                page.FindByName<MaterialEntry>("entryNamaPembeli").Text = "Pak Joko";
                page.FindByName<MaterialEntry>("entryPhonePembeli").Text = "081399900001";
                page.FindByName<MaterialEntry>("entryAddressPembeli").Text = "Jl. Kawi 7";
                page.FindByName<MaterialEntry>("entryMerekMobilGanti").Text = "HONDA";
                page.FindByName<MaterialEntry>("entryTypeMobilGanti").Text = "HR-V";
                page.FindByName<MaterialEntry>("entryKeterangan").Text = "Unit sudah dijual";
            });
            Submit(phone, page);
            row = phone.Rows("SELECT * FROM UnitSBEFollowUp WHERE IsJual = '1'").Single();
            Assert.Equal(new object[] { "Pak Joko", "081399900001", "Jl. Kawi 7", "HONDA", "HR-V" },
                new[] { row["NamaPembeli"], row["TelpPembeli"], row["AlamatPembeli"], row["MerekGanti"], row["TypeGanti"] });
            // The list reloads on return and the sold unit has left it.
            Assert.Same(sbe, phone.Shown<PageReminderSBE>());
            Assert.Empty(Rows(phone, grid));
        }

        [Fact]
        public void SbeFollowUpRefusesMissingOutcomeNoteTimeOrStatus()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var (sbe, _, page) = FollowUp(phone);
            phone.Do(() => page.FindByName<MaterialEntry>("entryKeterangan").Text = "Catatan");
            Submit(phone, page);
            Assert.True(phone.Said("Please fill data!"));
            Choose(phone, page, "FOLLOW UP");
            Submit(phone, page);
            Assert.True(phone.Said("Silahkan isi jam terlebih dahulu"));
            Time(phone, page, "09:00");
            Submit(phone, page);
            Assert.True(phone.Said("Silahkan isi status Follow UP"));
            Assert.Same(page, phone.Top);
            Assert.Empty(phone.Rows("SELECT * FROM UnitSBEFollowUp"));
            // Back leaves the follow-up for the list, one page only.
            phone.Do(() => Nav().SendBackButtonPressed());
            Assert.Same(sbe, phone.Top);
        }

        [Fact]
        public void PraSbeRemindersBookOrCancelAPraBooking()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            PraBooking(phone);
            var (page, grid) = PraSbe(phone, "admin");
            Assert.Equal(new[] { "MHRM0000000000001|RM-PRA01|Rudi Hartono|N1001RM|SERVICE, SBE|Budi Sales" }, Rows(phone, grid, 1, 2, 3, 5, 7, 8));
            Assert.Equal(new[] { "Action", "Batal Booking" }, phone.Get(() => grid.Columns.Select(c => c.Text).TakeLast(2).ToArray()));

            Act(phone, grid, "MHRM0000000000001", "Booking");
            var booking = phone.Shown<PageBooking.PageAddBooking>();
            Assert.Equal(("SBE10K", true), phone.Get(() => (booking.sbetype, booking.praSbe)));
            Assert.Equal(new[] { "SBE", "SERVICE" }, phone.Get(() => booking.Items_ServiceType.Distinct().OrderBy(x => x).ToArray()));
            // The stored branch and suggestion note are kept.
            Assert.Equal("00001/02", phone.Get(() => booking.FindByName<MelsaFen.EvraRex.RFRadioButton>("radioCabang").ValueSelected));
            Assert.Equal(new[] { "Cek Rem" }, phone.Get(() => booking.Items_KetSaran.ToArray()));
            phone.Do(() => Nav().PopAsync());

            // An empty reason is refused by the server; the pra-booking stays.
            Press(phone, grid, "RM-PRA01", "Batal Booking", "OK", "Yes");
            Assert.Equal("CREATE", phone.Scalar("SELECT StatusBooking FROM Booking WHERE Kode = 'RM-PRA01'"));
            Assert.Single(Rows(phone, grid));
            Press(phone, grid, "RM-PRA01", "Batal Booking", "Customer sudah servis di bengkel lain", "Yes");
            Assert.Equal("BATAL", phone.Scalar("SELECT StatusBooking FROM Booking WHERE Kode = 'RM-PRA01'"));
            Assert.Equal("Customer sudah servis di bengkel lain", phone.Scalar("SELECT Alasan FROM PraBookingBatal WHERE KodeBooking = 'RM-PRA01'"));
            Assert.Empty(Rows(phone, grid));
        }

        [Fact]
        public void PraSbeSalesSeeTheirOwnWithoutBookingOrCancel()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            PraBooking(phone);
            var (_, grid) = PraSbe(phone, "sales");
            Assert.Equal(new[] { "MHRM0000000000001" }, Rows(phone, grid));
            // Opening loads the picker's first kind and again on appearing; the kind picked, once.
            lock (Log.Lines) Assert.Equal(3, Log.Lines.Count(l => l.Contains("Kode:REMINDERPRASBE")));
            Assert.DoesNotContain("Batal Booking", phone.Get(() => grid.Columns.Select(c => c.Text).ToArray()));
            Act(phone, grid, "MHRM0000000000001", "History NoKa");
            Assert.True(Logged("Action PRA-SBE (Rudi Hartono-N1001RM)", "[Non Booking, History NoKa, History FollowUP,"));
            Assert.Equal("History Service", phone.Shown<PageHistoryService>().Title);
        }

        [Fact]
        public void CleansingFollowUpWizardStoresTheCallAndStartsItsActions()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            Open(phone, Reminders(phone, "sales"), "Reminder Cleansing Unit");
            var grid = phone.Find<DataGrid>(phone.Shown<PageReportList>(), "dataGridReport");
            Assert.Equal(new[] { "MHRM0000000000001", "MHRM0000000000002", "MHRM0000000000003" }, Rows(phone, grid));
            Press(phone, grid, "MHRM0000000000001", "Cleansing");
            var page = phone.Shown<PageFUCleansingUnit>();
            Assert.Equal("create", Panel(phone, page));
            Assert.Equal(new[] { "Debitur", "STNK" }, Views<MelsaFen.EvraRex.RFCheckBox>(phone, page).Select(c => phone.Get(() => c.Title)));
            Next(phone, page, "NEXT");
            Assert.True(phone.Said("Please Select your Answer!"));
            Select(phone, page, "Status Telpn", "Terhubung");
            Select(phone, page, "Status Customer", "Masih Dipakai");
            Next(phone, page, "NEXT");
            Assert.True(phone.Said("Please Select Phone Valid From!"));
            phone.Do(() => Views<MelsaFen.EvraRex.RFCheckBox>(phone, page).First(c => c.Title == "STNK").IsChecked = true);
            Next(phone, page, "NEXT");
            Assert.Equal("terhubung", Panel(phone, page));
            foreach (var form in Views<CustomForm>(phone, page).Where(f => phone.Get(() => f.IsVisible && f.KodeForm.StartsWith("St") && f.KodeForm != "StFUCust" && f.KodeForm != "StKendaraan")))
                phone.Do(() => Views<RadioButton>(phone, form).First(r => (string)r.Content == "Ya").IsChecked = true);
            Next(phone, page, "NEXT");
            Assert.Equal("review", Panel(phone, page));
            Next(phone, page, "BACK");
            Assert.Equal("terhubung", Panel(phone, page));
            Next(phone, page, "NEXT");
            Assert.Equal(8, Cells(phone, page, 0).Count);
            Next(phone, page, "SUBMIT");
            Assert.True(phone.Said("Success Add FollowUP Cleansing!"));
            var row = phone.Rows("SELECT * FROM FUCleansing").Single();
            Assert.Equal(new object[] { "MHRM0000000000001", "STF003", "StFUCust,StKendaraan,StBooking,StTradeIn,StBeliUnit,StTestDrive,StBookingOther",
                    "Terhubung#BTS#Masih Dipakai#BTS#1#BTS#1#BTS#1#BTS#1#BTS#1", "STNK.RM-CUST01.Pemilik.Rudi Hartono#titik#081355500001" },
                new[] { row["NoRangka"], row["KodeStaff"], row["Kolom"], row["Hasil"], row["CheckList"] });

            // The unit was reached: the page reloads on its result, each "Ya" with its action.
            Assert.Equal("data", Panel(phone, page));
            Assert.Contains("Status Telpn: Terhubung", Cells(phone, page, 1).Select(c => phone.Get(() => c.BindingContext is ModelUmum m ? m.Keterangan + ": " + m.Data : "")));
            var pages = new (string Kode, Type Page)[]
            {
                ("StBooking", typeof(PageBooking.PageAddBooking)), ("StTradeIn", typeof(MainView.Page_AddCust)), ("StBeliUnit", typeof(MainView.Page_AddCust)),
                ("StTestDrive", typeof(PageInputDataReport)), ("StBookingOther", typeof(PageBooking.PageAddBooking)),
            };
            foreach (var (kode, type) in pages)
            {
                StartAction(phone, page, kode);
                Assert.IsType(type, phone.Top);
                if (kode == "StBooking") Assert.Equal("Rudi Hartono", phone.Get(() => ((PageBooking.PageAddBooking)phone.Top).Items_soal.First(s => s.Kode == "NamaBooking").JawabanUser));
                phone.Do(() => Nav().PopAsync());
            }

            // A second follow-up from the result stores its own answers only.
            Next(phone, page, "FOLLOWUP LAGI");
            phone.Do(() => Views<MelsaFen.EvraRex.RFCheckBox>(phone, page).First(c => c.Title == "STNK").IsChecked = true);
            Next(phone, page, "NEXT");
            Next(phone, page, "NEXT");
            Next(phone, page, "SUBMIT");
            Until(() => phone.Rows("SELECT Kolom FROM FUCleansing").Count == 2);
            Assert.Equal(7, ((string)phone.Scalar("SELECT Kolom FROM FUCleansing ORDER BY rowid DESC")).Split(',').Length);
        }

        [Fact]
        public void CleansingOpensOnAnEarlierCallAndAdministratorsTradeInAsStaff()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.Rows("INSERT INTO FUCleansing (NoRangka, Kolom, Hasil, UserName, TglEntry) VALUES ('MHRM0000000000004', 'StFUCust,StKendaraan,StTradeIn', 'Terhubung#BTS#Masih Dipakai#BTS#1', 'sales', '2024-05-01 10:00:00')");
            Open(phone, Reminders(phone, "admin"), "Reminder Cleansing Unit");
            var grid = phone.Find<DataGrid>(phone.Shown<PageReportList>(), "dataGridReport");
            Assert.Equal("MHRM0000000000004|Terhubung", Rows(phone, grid, 1, 6).Last());
            Press(phone, grid, "MHRM0000000000004", "Cleansing");
            var page = phone.Shown<PageFUCleansingUnit>();
            Assert.Equal("data", Panel(phone, page));
            StartAction(phone, page, "StTradeIn");
            phone.Shown<MainView.Page_AddCust_Staff>();
        }

        // ---- helpers: the user's touches on the reminder pages ----

        /// <summary>The panel on screen: loading, create, terhubung, review or data.</summary>
        static string Panel(Phone phone, PageFUCleansingUnit page) => phone.Get(() =>
            new[] { "loading", "create", "terhubung", "review", "data" }[((Grid)page.Content).Children.ToList().FindIndex(v => v.IsVisible)]);

        /// <summary>Presses a button of the panel on screen (NEXT, BACK, SUBMIT).</summary>
        static void Next(Phone phone, PageFUCleansingUnit page, string text)
        {
            var panel = phone.Get(() => ((Grid)page.Content).Children.First(v => v.IsVisible));
            phone.Do(() => Views<MaterialButton>(phone, panel).First(b => b.Text == text).SendClicked());
        }

        /// <summary>A tap on a select form's entry opens its choices; picks one.</summary>
        static void Select(Phone phone, PageFUCleansingUnit page, string title, string value)
        {
            var entry = Views<Entry>(phone, Views<CustomForm>(phone, page).First(f => phone.Get(() => f.Title) == title)).First();
            Focus(phone, entry);
            Pick(phone, value);
        }

        /// <summary>The rows of the review (list 0) or the earlier result (list 1).</summary>
        static List<Cell> Cells(Phone phone, PageFUCleansingUnit page, int list) =>
            phone.Get(() => ((ITemplatedItemsView<Cell>)Views<ListView>(phone, page)[list]).TemplatedItems.ToList());

        /// <summary>Presses "Start Action" on the earlier result's row of that answer.</summary>
        static void StartAction(Phone phone, PageFUCleansingUnit page, string kode)
        {
            var button = Cells(phone, page, 1).Select(c => Views<Button>(phone, ((ViewCell)c).View).Single()).First(b => phone.Get(() => b.ClassId == kode && b.IsVisible));
            phone.Do(() => button.SendClicked());
        }

        /// <summary>The sales user's pra-booking (as PRABOOKINGADD stores it) of the first unit.</summary>
        static void PraBooking(Phone phone)
        {
            phone.Rows("INSERT INTO Booking (Kode, KodeStaff, NamaBooking, TglBooking, NOPOL, TypeUnit, CreateBy, CreateDate, NoTelpn, KodeCabang, KetSaranBooking, Pra) " +
                "VALUES ('RM-PRA01', 'STF003', 'Rudi Hartono', @p0, 'N1001RM', 'AVANZA 1.3 E MT', 'sales', @p0, '081355500001', '00001/02', 'Cek Rem', 1)",
                DateTime.Today.AddDays(2).ToString("yyyy-MM-dd") + " 09:00:00");
            phone.Rows("INSERT INTO BookingService (KodeBooking, Keterangan, CreateBy, CreateDate) VALUES ('RM-PRA01', 'SERVICE', 'sales', '2024-01-01'), ('RM-PRA01', 'SBE', 'sales', '2024-01-01')");
        }

        /// <summary>Opens the pra-SBE reminders as user, on the units that had their first SBE.</summary>
        static (PageReminderPraSbe, DataGrid) PraSbe(Phone phone, string user)
        {
            Open(phone, Reminders(phone, user), "Reminder PRA-SBE");
            var page = phone.Shown<PageReminderPraSbe>();
            phone.Do(() => page.FindByName<Picker>("pickerSBE").SelectedIndex = 1);
            return (page, phone.Find<DataGrid>(page, "dataGridReport"));
        }

        /// <summary>As the administrator, opens the SBE reminders of units that had their first SBE
        /// and the follow-up page of the first one (MHRM0000000000001).</summary>
        static (PageReminderSBE, DataGrid, PageDetailReminderSBE) FollowUp(Phone phone)
        {
            Open(phone, Reminders(phone, "admin"), "Reminder SBE");
            var sbe = phone.Shown<PageReminderSBE>();
            phone.Do(() => sbe.FindByName<Picker>("pickerSBE").SelectedIndex = 1);
            var grid = phone.Find<DataGrid>(sbe, "dataGridReport");
            Assert.Equal(new[] { "MHRM0000000000001" }, Rows(phone, grid));
            return (sbe, grid, Detail(phone, grid));
        }

        static PageDetailReminderSBE Detail(Phone phone, DataGrid grid)
        {
            Act(phone, grid, "MHRM0000000000001", "FOLLOW UP");
            return phone.Shown<PageDetailReminderSBE>();
        }

        static void Choose(Phone phone, PageDetailReminderSBE page, string outcome) =>
            phone.Do(() => Views<RadioButton>(phone, page).First(r => (string)r.Content == outcome).IsChecked = true);

        static void Submit(Phone phone, PageDetailReminderSBE page) => phone.Do(() => page.FindByName<MaterialButton>("buttonSubmit").SendClicked());

        /// <summary>A tap on the time entry opens the time slots; picks one.</summary>
        static void Time(Phone phone, PageDetailReminderSBE page, string slot)
        {
            Focus(phone, page.FindByName<Entry>("jamNextFollowUp"));
            Pick(phone, slot);
        }

        /// <summary>The grid's rows: the columns named by number (Column1 by default), joined by "|".</summary>

        /// <summary>Taps a row's button (Action, Batal Booking, a report action) and answers its sheet.</summary>
        static void Press(Phone phone, DataGrid grid, string row, string button, params string[] answers)
        {
            phone.Answer(answers);
            Click(phone, grid, b => b.ClassId == row && b.Text == button);
        }

        static void Act(Phone phone, DataGrid grid, string row, string choice) => Press(phone, grid, row, "Action", choice);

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

        static bool Logged(params string[] parts)
        {
            lock (Log.Lines) return Log.Lines.Any(l => parts.All(l.Contains));
        }
    }
}
