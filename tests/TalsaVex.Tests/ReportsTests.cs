using System;
using System.Collections.Generic;
using System.Linq;
using TalsaVex.MainHome;
using TalsaVex.ReportData;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using Xamarin.Forms;
using Xunit;
using static TalsaVex.Tests.Touch;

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
            Assert.Equal(new[] { "ALL", "Absensi", "Dokumen", "Penjualan", "Umum" }, groups);
            PickGroup(phone, master, "Penjualan");
            Assert.Equal(new[] { "Daftar Prospek", "Report Sales", "Report Unit", "Rekap Prospek", "Daftar Pelanggan" }, Reports(phone, master));
            Assert.True(phone.Get(() => master.SendBackButtonPressed()));
            Assert.True(phone.Find<StackLayout>(master, "layoutGroup").IsVisible);
            Search(phone, master, "umum");
            Assert.Empty(Reports(phone, master));
            Search(phone, master, "");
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

        [Fact]
        public void ReportGridLoadsByDatesFilterSearchSortHeaderFilterAndCalls()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = OpenGrid(phone, "admin", "Daftar Prospek");
            var grid = phone.Find<DataGrid>(page, "dataGridReport");
            Assert.Equal(new[] { "Kode", "Nama", "Telp", "Kota", "Status", "Sales", "Tanggal", "Detail" },
                phone.Get(() => grid.Columns.Select(c => c.Text).Take(8).ToArray()));
            Assert.Equal(new[] { "P001", "P002", "P003" }, Rows(phone, grid, 1));
            phone.Do(() => page.FindByName<DatePicker>("startDate").Date = DateTime.Today.AddDays(-30));
            Assert.Equal(new[] { "P001", "P002", "P003", "P004" }, Rows(phone, grid, 1));

            var filter = phone.Find<Picker>(page, "pickerFilter");
            Assert.Equal(new[] { "Semua", "Baru", "Proses", "Selesai" }, phone.Get(() => ((List<ModelUmum>)filter.ItemsSource).Select(f => f.Keterangan).ToArray()));
            phone.Do(() => filter.SelectedIndex = 1);
            Assert.Equal(new[] { "P001", "P004" }, Rows(phone, grid, 1));
            Search(phone, page, "fajar");
            Assert.Equal(new[] { "P004" }, Rows(phone, grid, 1));
            phone.Do(() =>
            {
                page.FindByName<Entry>("searchData").Text = "";
                filter.SelectedIndex = 0;
            });

            phone.Do(() => Tap(Header(grid, "Nama", 0)));
            phone.Do(() => Tap(Header(grid, "Nama", 0)));
            Assert.Equal(new[] { "Fajar Nugroho", "Eka Putri", "Dedi Kurniawan", "Citra Lestari" }, Rows(phone, grid, 2));
            phone.Do(() => Tap(Header(grid, "Kota", 2)));
            var popup = phone.Shown<TalsaVex.Dialog.DialogMultySearch>();
            phone.Do(() =>
            {
                var options = (List<TalsaVex.Dialog.DataPopup>)popup.FindByName<ListView>("listViewPopup").ItemsSource;
                Assert.Equal(new[] { "Batu", "Malang" }, options.Select(o => o.Kode).OrderBy(k => k));
                options.First(o => o.Kode == "Batu").isCheck = true;
                popup.FindByName<Button>("btnSubmit").SendClicked();
            });
            Assert.Equal(new[] { "P002" }, Rows(phone, grid, 1));

            phone.Answer("Phone");
            phone.Do(() => Cell(grid, "081311110002").SendClicked());
            Assert.Contains("tel:081311110002", Android.Host.Settings.OpenedUris);

            // Every value ticked clears the city filter; a status filter keeps the Nama sort.
            phone.Do(() => Tap(Header(grid, "Kota", 2)));
            popup = phone.Shown<TalsaVex.Dialog.DialogMultySearch>();
            phone.Do(() => popup.FindByName<Button>("btnSubmit").SendClicked());
            phone.Do(() => Tap(Header(grid, "Status", 2)));
            popup = phone.Shown<TalsaVex.Dialog.DialogMultySearch>();
            phone.Do(() =>
            {
                ((List<TalsaVex.Dialog.DataPopup>)popup.FindByName<ListView>("listViewPopup").ItemsSource).First(o => o.Kode == "BARU").isCheck = true;
                popup.FindByName<Button>("btnSubmit").SendClicked();
            });
            Assert.Equal(new[] { "P004", "P001" }, Rows(phone, grid, 1));
        }

        [Fact]
        public void ReportExportWritesTheShownRowsToXlsx()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = OpenGrid(phone, "admin", "Daftar Prospek");
            Search(phone, page, "malang");
            phone.Answer("Ya");
            phone.Do(() => ((IMenuItemController)page.ToolbarItems.Single()).Activate());
            var file = System.IO.Directory.GetFiles(System.IO.Path.Combine(phone.Home, "sdcard"), "RPT_PROSPEK_*.xlsx").Single();
            using var doc = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(file, false);
            var cells = doc.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<DocumentFormat.OpenXml.Spreadsheet.Row>()
                .Select(r => r.Elements<DocumentFormat.OpenXml.Spreadsheet.Cell>().Select(c => c.InnerText).ToArray()).ToList();
            Assert.Equal(new[] { "Kode", "Nama", "Telp", "Kota", "Status", "Sales", "Tanggal" }, cells[0]);
            Assert.Equal(new[] { "P001", "Citra Lestari", "081311110001", "Malang", "BARU", "Budi Sales", DateTime.Today.ToString("yyyy-MM-dd") }, cells[1]);
            Assert.Equal(new[] { "P001", "P003" }, cells.Skip(1).Select(r => r[0]));
        }

        [Fact]
        public void ReportDetailShowsTheRowsNotesAndItsDetailAction()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = OpenGrid(phone, "admin", "Daftar Prospek");
            phone.Do(() => Cell(page.FindByName<DataGrid>("dataGridReport"), "Detail", "P001").SendClicked());
            var detail = phone.Shown<PageReportListDetail>();
            var grid = phone.Find<DataGrid>(detail, "dataGridReport");
            Assert.Equal("Detail Daftar Prospek", detail.Title);
            Assert.Equal(new[] { "Tanggal", "Hasil", "Catatan", "Oleh", "Telp", "Alamat" }, phone.Get(() => grid.Columns.Select(c => c.Text).ToArray()));
            Assert.Equal(250, phone.Get(() => grid.Columns.Single(c => c.Text == "Catatan").width.Value));
            Assert.Equal(new[] { "Minta brosur" }, Rows(phone, grid, 3));

            phone.Do(() => Nav().PopAsync());
            phone.Do(() => Cell(page.FindByName<DataGrid>("dataGridReport"), "Riwayat", "P001").SendClicked());
            var riwayat = phone.Shown<PageReminderListDetail>();
            Assert.Equal("Riwayat", riwayat.Title);
            Assert.Equal(new[] { "Dihubungi-Tertarik" }, Rows(phone, phone.Find<DataGrid>(riwayat, "dataGridReport"), 2));
        }

        [Fact]
        public void SupervisorGetsNoAdminActionsPhoneAddressDocumentEditsOrSupervisorChoice()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var master = OpenReports(phone, "supervisor");
            OpenReport(phone, master, "Daftar Prospek");
            var page = phone.Shown<PageReportList>();
            Assert.DoesNotContain("Hapus", phone.Get(() => page.FindByName<DataGrid>("dataGridReport").Columns.Select(c => c.Text).ToList()));
            phone.Do(() => Cell(page.FindByName<DataGrid>("dataGridReport"), "Detail", "P001").SendClicked());
            var detail = phone.Shown<PageReportListDetail>();
            Assert.Equal(new[] { "Tanggal", "Hasil", "Catatan", "Oleh" }, phone.Get(() => detail.FindByName<DataGrid>("dataGridReport").Columns.Select(c => c.Text).ToArray()));

            phone.Do(() => Nav().PopToRootAsync());
            OpenReport(phone, master, "Kendala Dokumen Unit");
            page = phone.Shown<PageReportList>();
            phone.Do(() => Cell(page.FindByName<DataGrid>("dataGridReport"), "Kendala", "SPK001_AVANZA").SendClicked());
            var doc = phone.Shown<PageDetailDokumenUnit>();
            Assert.Equal("BPKB belum terbit", phone.Find<Editor>(doc, "editKendala").Text);
            Assert.False(phone.Find<StackLayout>(doc, "layoutBtnAction").IsVisible);
            Assert.False(phone.Find<Editor>(doc, "editKendala").IsEnabled);

            // Without LOADALLDATA the filter report offers no supervisor choice: his own sales load.
            phone.Do(() => Nav().PopToRootAsync());
            OpenReport(phone, master, "Rekap Prospek");
            var filter = phone.Shown<PageReportFilter>();
            Assert.False(phone.Find<StackLayout>(filter, "layoutHeader").IsVisible);
            Assert.Equal(new[] { "Budi Sales", "Toni Terkunci" }, Rows(phone, phone.Find<DataGrid>(filter, "dataGridReport"), 2));
        }

        [Fact]
        public void ReportRowActionsChangeRowsShowInfoReviewSendWhatsAppAndOpenPages()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.Rows("INSERT INTO ReportAction (KodeReport, IsMaster, Kode, Keterangan, KodeLinked, Type, Data, LinkDetail, Urutan, SettingColumn, IsSetting, HakAkses) " +
                "VALUES ('RPT_PROSPEK', '1', 'ACT_LIHAT_TELP', 'LihatTelp', 'RPT_PROSPEK', 'ACTIONREVIEW', 'noaction', 'Column3', '4', '', '0', '%')");
            var page = OpenGrid(phone, "admin", "Daftar Prospek");
            var grid = phone.Find<DataGrid>(page, "dataGridReport");
            phone.Do(() => Cell(grid, "Review", "P001").SendClicked());
            var review = phone.Shown<PageActionReviewReport>();
            Assert.Contains(phone.Get(() => (List<ModelUmum>)review.FindByName<ListView>("listReview").ItemsSource), r => r.Kode == "Nama" && r.Keterangan == "Citra Lestari");
            Toolbar(phone, review, "Accept");
            Assert.Same(page, phone.Shown<PageReportList>());
            Assert.Equal("PROSES", phone.Scalar("SELECT Status FROM ReportProspek WHERE Kode = 'P001'"));
            Assert.Equal(new[] { "PROSES", "PROSES", "SELESAI" }, Rows(phone, grid, 5));
            phone.Do(() => Cell(grid, "Lihat", "P001").SendClicked());
            Assert.Empty(phone.Shown<PageActionReviewReport>().ToolbarItems);
            phone.Do(() => Nav().PopAsync());
            // A read-only review keyed by a later column (no row found by it) stays read-only.
            phone.Do(() => Cell(grid, "LihatTelp", "081311110001").SendClicked());
            Assert.Empty(phone.Shown<PageActionReviewReport>().ToolbarItems);
            phone.Do(() => Nav().PopAsync());

            phone.Do(() => Cell(grid, "Selesai", "P002").SendClicked());
            Assert.True(phone.Said("Success!"));
            Assert.Equal(new[] { "PROSES", "SELESAI", "SELESAI" }, Rows(phone, grid, 5));
            phone.Do(() => Cell(grid, "Info", "P001").SendClicked());
            Assert.True(phone.Said("Prospek Citra Lestari (PROSES): 1 catatan"));
            phone.Do(() => Cell(grid, "WA", "P003").SendClicked());
            Assert.Contains("whatsapp://send?phone=6281311110003&text=Halo Eka Putri, terima kasih atas kunjungannya", Android.Host.Settings.OpenedUris);
            phone.Do(() => Cell(grid, "Hapus", "P003").SendClicked());
            Assert.Empty(phone.Rows("SELECT * FROM ReportProspek WHERE Kode = 'P003'"));

            var pages = new (string Action, Type Page)[]
            {
                ("Servis", typeof(PageHistoryService)), ("Booking", typeof(TalsaVex.PageBooking.PageBookingDetail)),
                ("Jadwal", typeof(TalsaVex.PageBooking.PageBookingDetail)), ("Unit", typeof(TalsaVex.Unit.PageDetailMachingUnit)),
                ("Cleansing", typeof(PageFUCleansingUnit)),
            };
            foreach (var (action, type) in pages)
            {
                phone.Do(() => Cell(grid, action, "P001").SendClicked());
                Assert.Contains(phone.Visible, p => p.GetType() == type);
                phone.Do(() => Nav().PopAsync());
            }
            int versi = VersionChecks();
            phone.Do(() => Cell(grid, "Baru", "P001").SendClicked());
            Assert.Equal(versi + 1, VersionChecks());
            Assert.Same(page, phone.Top);
        }

        [Fact]
        public void ReportInputStoresTheAnswersAndUpdateStartsFromTheRow()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = OpenGrid(phone, "admin", "Daftar Prospek");
            var grid = phone.Find<DataGrid>(page, "dataGridReport");
            phone.Do(() => Cell(grid, "Catat", "P002").SendClicked());
            var input = phone.Shown<PageInputDataReport>();
            var form = phone.Find<CustomPertanyaan>(input, "customPertanyaan");
            Assert.Equal(new[] { "Tanggal", "Hasil", "Catatan Prospek" }, phone.Get(() => Walk(form).OfType<Label>().Where(l => l.FontSize == 18).Select(l => l.Text).ToArray()));
            var next = phone.Find<Button>(input, "buttonNextSoal");
            phone.Do(() => next.SendClicked());
            Assert.True(phone.Said("Please Select your Answer!"));

            phone.Do(() => Tap(Walk(form).OfType<MelsaFen.EvraRex.RFSearchEntry>().Where(e => e.IsVisible).Select(e => (View)((Frame)e.Content).Content).Single()));
            var options = phone.Shown<TalsaVex.Dialog.DialogSearchList>();
            phone.Do(() =>
            {
                var list = options.FindByName<ListView>("listViewPopup");
                Assert.Equal(new[] { "Tertarik", "Belum tertarik", "Minta dihubungi lagi" }, ((IEnumerable<TalsaVex.Dialog.DataPopup>)list.ItemsSource).Select(o => o.Value));
                list.SelectedItem = ((IEnumerable<TalsaVex.Dialog.DataPopup>)list.ItemsSource).ElementAt(1);
            });
            phone.Do(() =>
            {
                Walk(form).OfType<Entry>().Last(e => e.IsVisible).Text = "Masih membandingkan harga";
                next.SendClicked();
            });
            Assert.Same(page, phone.Shown<PageReportList>());
            var note = phone.Rows("SELECT * FROM ReportProspekCatatan WHERE KodeProspek = 'P002'").Single();
            Assert.Equal((DateTime.Today.ToString("yyyy-MM-dd"), "Belum tertarik", "H2", "Masih membandingkan harga", "admin"),
                ((string)note["Tanggal"], (string)note["Hasil"], (string)note["KodeHasil"], (string)note["Catatan"], (string)note["UserName"]));

            phone.Do(() => Cell(grid, "Ubah", "P002").SendClicked());
            var update = phone.Shown<PageInputDataReport>();
            var entries = phone.Get(() => Walk(update.FindByName<CustomPertanyaan>("customPertanyaan")).OfType<Entry>().Where(e => e.IsVisible).ToList());
            Assert.Equal(new[] { "Dedi Kurniawan", "Batu" }, phone.Get(() => entries.Select(e => e.Text).ToArray()));
            phone.Do(() =>
            {
                entries[1].Text = "Malang";
                update.FindByName<Button>("buttonNextSoal").SendClicked();
            });
            Assert.Equal("Malang", phone.Scalar("SELECT Kota FROM ReportProspek WHERE Kode = 'P002'"));
            Assert.Equal("Malang", Rows(phone, grid, 4)[1]);
        }

        [Fact]
        public void ReportFollowUpNeedsStatusAndNoteAndStoresStatusWithDetail()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = OpenGrid(phone, "admin", "Daftar Prospek");
            phone.Do(() => Cell(phone.Find<DataGrid>(page, "dataGridReport"), "FollowUp", "P002").SendClicked());
            var fu = phone.Shown<PageReportFollowUP>();
            var radio = phone.Find<MelsaFen.EvraRex.RFRadioButton>(fu, "radioAction");
            var submit = phone.Find<Button>(fu, "buttonSubmit");
            Assert.Equal(new[] { "Dihubungi", "Tidak Diangkat" }, phone.Get(() => radio.Items.Select(i => i.Keterangan).ToArray()));
            phone.Do(() => radio.SetChecked("Dihubungi"));
            var detail = phone.Find<Picker>(fu, "pickerDetail");
            Assert.True(phone.Find<StackLayout>(fu, "layoutDetailOpsi").IsVisible);
            Assert.Equal(new[] { "Tertarik", "Belum Tertarik" }, phone.Get(() => detail.Items.ToArray()));
            phone.Do(() => detail.SelectedIndex = 1);
            phone.Do(() => submit.SendClicked());
            Assert.True(phone.Said("Please fill data!"));
            Assert.Single(phone.Rows("SELECT * FROM ReportFollowUp"));

            phone.Do(() =>
            {
                fu.FindByName<SuaveControls.MaterialForms.MaterialEntry>("entryKeterangan").Text = "Datang lagi minggu depan";
                submit.SendClicked();
            });
            Assert.Same(page, phone.Shown<PageReportList>());
            var row = phone.Rows("SELECT * FROM ReportFollowUp WHERE KodeData = 'P002'").Single();
            Assert.Equal(("RPT_PROSPEK", "Dihubungi-Belum Tertarik", "Datang lagi minggu depan", "admin"),
                ((string)row["KodeReport"], (string)row["Status"], (string)row["Keterangan"], (string)row["UserName"]));
        }

        [Fact]
        public void DocumentNoteShowsTheLastNoteAndSavesOrClosesIt()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = OpenGrid(phone, "admin", "Kendala Dokumen Unit");
            var grid = phone.Find<DataGrid>(page, "dataGridReport");
            Assert.Equal(new[] { "SPK", "Unit", "Customer", "Kendala", "Status", "Kendala" }, phone.Get(() => grid.Columns.Select(c => c.Text).ToArray()));
            phone.Do(() => Cell(grid, "Kendala", "SPK001_AVANZA").SendClicked());
            var doc = phone.Shown<PageDetailDokumenUnit>();
            var note = phone.Find<Editor>(doc, "editKendala");
            Assert.Equal("BPKB belum terbit", note.Text);
            phone.Do(() =>
            {
                note.Text = "";
                doc.FindByName<Button>("btnSaveDokument").SendClicked();
            });
            Assert.True(phone.Said("Silahkan isi keterangan dahulu"));
            phone.Do(() =>
            {
                note.Text = "BPKB jadi 10 hari lagi, kata Pak O'Neil";
                doc.FindByName<Button>("btnSaveDokument").SendClicked();
            });
            Assert.Same(page, phone.Shown<PageReportList>());
            Assert.Equal(new[] { "BPKB jadi 10 hari lagi, kata Pak O'Neil", "" }, Rows(phone, grid, 5));
            Assert.Equal("0", phone.Scalar("SELECT IsClose FROM ReportDokumenUnit WHERE KodeSPK = 'SPK001'"));

            phone.Do(() => Cell(grid, "Kendala", "SPK001_AVANZA").SendClicked());
            doc = phone.Shown<PageDetailDokumenUnit>();
            Assert.Equal("BPKB jadi 10 hari lagi, kata Pak O'Neil", phone.Find<Editor>(doc, "editKendala").Text);
            phone.Do(() => doc.FindByName<Button>("btnCloseDokument").SendClicked());
            phone.Shown<PageReportList>();
            Assert.Equal(new[] { "CLOSE", "OPEN" }, Rows(phone, grid, 6));
        }

        [Fact]
        public void FilterReportCountsPerSupervisorAndOpensTheCountedRows()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var master = OpenReports(phone, "admin");
            OpenReport(phone, master, "Rekap Prospek");
            var page = phone.Shown<PageReportFilter>();
            var spv = phone.Find<ListView>(page, "listviewSPV");
            Assert.Equal(new[] { "ALL SALES", "Siti Supervisor", "OTHER (Staff Lain)" }, phone.Get(() => ((IEnumerable<Sales>)spv.ItemsSource).Select(s => s.NamaLengkap).ToArray()));
            phone.Do(() => spv.SelectedItem = ((IEnumerable<Sales>)spv.ItemsSource).ElementAt(1));
            var grid = phone.Find<DataGrid>(page, "dataGridReport");
            Assert.Equal(new[] { "Sales", "BARU", "PROSES", "SELESAI", "TOTAL", "Matching" }, phone.Get(() => grid.Columns.Select(c => c.Text).ToArray()));
            Assert.Equal(new[] { "Budi Sales|1|1|0|2", "Toni Terkunci|0|0|1|1" }, Rows(phone, grid, 2, 3, 4, 5, 6));
            phone.Do(() => page.FindByName<DatePicker>("startDate").Date = DateTime.Today.AddDays(-30));
            Assert.Equal(new[] { "Budi Sales|1|1|0|2", "Toni Terkunci|1|0|1|2" }, Rows(phone, grid, 2, 3, 4, 5, 6));
            Assert.Equal("4", phone.Get(() => ((List<ReportList>)grid.ItemsFooter)[0].Column6));
            var city = phone.Find<Picker>(page, "pickerStatus");
            Assert.Equal(new[] { "Semua Kota", "Malang", "Batu" }, phone.Get(() => ((List<ModelUmum>)city.ItemsSource).Select(c => c.Keterangan).ToArray()));
            phone.Do(() => city.SelectedIndex = 2);
            Assert.Equal(new[] { "Budi Sales|1", "Toni Terkunci|0" }, Rows(phone, grid, 2, 6));
            phone.Do(() => city.SelectedIndex = 0);

            phone.Do(() => Walk(grid).OfType<Button>().Single(b => b.ClassId == "TOTAL#STF003").SendClicked());
            var detail = phone.Shown<PageReportFilterDetail>();
            var rows = phone.Find<DataGrid>(detail, "dataGridReport");
            Assert.Equal(new[] { "P001|BARU", "P002|PROSES" }, Rows(phone, rows, 1, 5));
            phone.Do(() => Tap(Header(rows, "Kode", 0)));
            phone.Do(() => Tap(Header(rows, "Kode", 0)));
            Assert.Equal(new[] { "P002", "P001" }, Rows(phone, rows, 1));
            Search(phone, detail, "citra");
            Assert.Equal(new[] { "P001" }, Rows(phone, rows, 1));
            phone.Answer("Ya");
            phone.Do(() => ((IMenuItemController)detail.ToolbarItems.Single()).Activate());
            Assert.Single(System.IO.Directory.GetFiles(System.IO.Path.Combine(phone.Home, "sdcard"), "RPT_FILTER_*.xlsx"));
            phone.Do(() => Cell(rows, "Selesai", "P001").SendClicked());
            Assert.True(phone.Said("Success!"));
            Assert.Equal("SELESAI", phone.Scalar("SELECT Status FROM ReportProspek WHERE Kode = 'P001'"));

            phone.Do(() => Nav().PopAsync());
            phone.Do(() => Cell(grid, "Matching", "STF003").SendClicked());
            phone.Shown<TalsaVex.Unit.PageMatchingUnitSPK>();
        }

        [Fact]
        public void FilterReportFooterSumsOnlyTheRowsThatPassEveryHeaderFilter()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.Rows("UPDATE MasterStaff SET Aktif = 1 WHERE KodeStaff = 'STF004'");
            phone.Rows("INSERT INTO ReportAction (KodeReport, IsMaster, Kode, Keterangan, KodeLinked, Type, Data, LinkDetail, Urutan, SettingColumn, IsSetting, HakAkses) VALUES ('RPT_FILTER', '1', 'RPTF_SORT', '', 'RPT_FILTER', 'USESORTING', '1', '', '1', '', '1', '%')");
            var master = OpenReports(phone, "admin");
            OpenReport(phone, master, "Rekap Prospek");
            var page = phone.Shown<PageReportFilter>();
            var spv = phone.Find<ListView>(page, "listviewSPV");
            phone.Do(() => spv.SelectedItem = ((IEnumerable<Sales>)spv.ItemsSource).ElementAt(1));
            var grid = phone.Find<DataGrid>(page, "dataGridReport");
            Assert.Equal(new[] { "Budi Sales|1|2", "Nina Nonaktif|0|0", "Toni Terkunci|0|1" }, Rows(phone, grid, 2, 3, 6));
            void Filter(string column, params string[] values)
            {
                phone.Do(() => Tap(Header(grid, column, 2)));
                var popup = phone.Shown<TalsaVex.Dialog.DialogMultySearch>();
                phone.Do(() =>
                {
                    foreach (var o in (List<TalsaVex.Dialog.DataPopup>)popup.FindByName<ListView>("listViewPopup").ItemsSource)
                        o.isCheck = values.Contains(o.Kode);
                    popup.FindByName<Button>("btnSubmit").SendClicked();
                });
            }
            Filter("TOTAL", "2", "1");
            Filter("BARU", "1");
            Assert.Equal(new[] { "Budi Sales|1|2" }, Rows(phone, grid, 2, 3, 6));
            Assert.Equal("2", phone.Get(() => ((List<ReportList>)grid.ItemsFooter)[0].Column6));
        }

        [Fact]
        public void BookingReportCountsPerStaffAndUnitStatusAndOpensTheCountedBookings()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            OpenReport(phone, OpenReports(phone, "supervisor"), "Report Booking");
            var page = phone.Shown<PageReportFilter>();
            var grid = phone.Find<DataGrid>(page, "dataGridReport");
            Assert.Equal(new[] { "NamaLengkap", "CREATE", "RESCHEDULE", "WORKSHOP", "BATAL", "TOTAL" }, phone.Get(() => grid.Columns.Select(c => c.Text).ToArray()));
            phone.Do(() => page.FindByName<DatePicker>("startDate").Date = DateTime.Today.AddDays(-1));
            Assert.Equal(new[] { "Budi Sales|0|1|1", "Siti Supervisor|0|0|0", "Toni Terkunci|0|0|0" }, Rows(phone, grid, 3, 4, 6, 8));
            phone.Do(() => page.FindByName<Picker>("pickerStatus").SelectedIndex = 0);
            Assert.Equal(new[] { "Budi Sales|1|1|2", "Siti Supervisor|0|0|0", "Toni Terkunci|0|0|0" }, Rows(phone, grid, 3, 4, 6, 8));
            phone.Do(() => Walk(grid).OfType<Button>().Single(b => b.ClassId == "TOTAL#STF003").SendClicked());
            var detail = phone.Shown<PageReportFilterDetail>();
            Assert.Equal(new[] { "BK-S03|WORKSHOP", "BK-S02|CREATE" }, Rows(phone, phone.Find<DataGrid>(detail, "dataGridReport"), 1, 6));
        }

        [Fact]
        public void CustomerReportRowOpensTheCustomersDetail()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var page = OpenGrid(phone, "supervisor", "Daftar Pelanggan");
            phone.Do(() => Cell(page.FindByName<DataGrid>("dataGridReport"), "Pelanggan", "DK002").SendClicked());
            phone.Shown<TalsaVex.DetailView.PageMainDetailCust>();
            var detail = phone.Shown<TalsaVex.DetailView.PageDetailCust>();
            Assert.Equal("Bu Rina", phone.Get(() => ((TalsaVex.DetailView.ViewDetailCust)detail.FindByName<ListView>("listviewDetail").Header).FindByName<Label>("lblNamaCust").Text));
        }

        [Fact]
        public void SalesAndUnitReportsCountPerStatusAndOpenTheCustomersBehindACount()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var master = OpenReports(phone, "admin");
            OpenReport(phone, master, "Report Sales");
            var page = phone.Shown<PageUtamaReport>();
            var spv = phone.Find<ListView>(page, "listviewSPV");
            phone.Do(() => spv.SelectedItem = ((IEnumerable<Sales>)spv.ItemsSource).Single(s => s.NamaLengkap == "Siti Supervisor"));
            var grid = phone.Find<DataGrid>(page, "dataGridReport");
            Func<string[]> counts = () => phone.Get(() => ((IEnumerable<Report>)grid.ItemsSource).Select(r => $"{r.NamaLengkap}|{r.LEADS}|{r.PROSPECT}|{r.HOTPROSPECTHIGH}").ToArray());
            Assert.Equal(new[] { "Budi Sales|0|0|1", "Toni Terkunci|0|0|0" }, counts());
            phone.Do(() => page.FindByName<DatePicker>("startDate").Date = new DateTime(2024, 1, 1));
            Assert.Equal(new[] { "Budi Sales|2|1|1", "Toni Terkunci|0|0|0" }, counts());
            Assert.Equal("2", phone.Get(() => ((List<Report>)grid.ItemsFooter)[0].LEADS));
            var city = phone.Find<Picker>(page, "pickerKota");
            Assert.Equal(new[] { "All Kota", "KAB. MALANG", "KOTA MALANG" }, phone.Get(() => ((List<ModelUmum>)city.ItemsSource).Select(c => c.Keterangan).ToArray()));
            phone.Do(() => city.SelectedIndex = 1);
            Assert.Equal(new[] { "Budi Sales|0|0|1", "Toni Terkunci|0|0|0" }, counts());
            phone.Do(() => city.SelectedIndex = 0);

            phone.Do(() => Cell(grid, "2", "sales").SendClicked());
            var detail = phone.Shown<PageUtamaReportDetail>();
            var customers = phone.Find<DataGrid>(detail, "dataGridCust");
            Func<string[]> names = () => phone.Get(() => ((IEnumerable<Customer>)customers.ItemsSource).Select(c => c.Nama + "|" + c.Status).ToArray());
            Assert.Equal(new[] { "Joko Suspect|SUSPECT", "Rina Suspect|SUSPECT" }, names());
            phone.Do(() => detail.FindByName<Button>("btnNextPage").SendClicked());
            Assert.Empty(names());
            phone.Do(() => detail.FindByName<Button>("btnBackPage").SendClicked());
            Assert.Equal(new[] { "Joko Suspect|SUSPECT", "Rina Suspect|SUSPECT" }, names());
            Assert.All(phone.Get(() => ((IEnumerable<Customer>)customers.ItemsSource).ToList()),
                c => Assert.Equal((int)(DateTime.Now - DateTime.Parse(c.CreateDate)).TotalDays + " Hari", c.UmurCustHari));
            Search(phone, detail, "rina");
            Assert.Equal(new[] { "Rina Suspect|SUSPECT" }, names());
            phone.Do(() => Nav().PopAsync());

            phone.Do(() => Cell(grid, "Note", "sales").SendClicked());
            var note = phone.Shown<PageInputDataReport>();
            phone.Do(() =>
            {
                Walk(note.FindByName<CustomPertanyaan>("customPertanyaan")).OfType<Entry>().Single(e => e.IsVisible).Text = "Rajin kunjungan";
                note.FindByName<Button>("buttonNextSoal").SendClicked();
            });
            Assert.Same(page, phone.Shown<PageUtamaReport>());
            var row = phone.Rows("SELECT * FROM ReportCatatanSales").Single();
            Assert.Equal(("sales", "Rajin kunjungan", "admin"), ((string)row["Kode"], (string)row["Catatan"], (string)row["UserName"]));

            phone.Do(() => Nav().PopAsync());
            OpenReport(phone, master, "Report Unit");
            var unit = phone.Shown<PageUtamaReport>();
            grid = phone.Find<DataGrid>(unit, "dataGridReport");
            Assert.Equal(new[] { "RUSH|0|0|1" }, counts());
            phone.Do(() => unit.FindByName<DatePicker>("startDate").Date = new DateTime(2024, 1, 1));
            Assert.Equal(new[] { "AVANZA|1|1|0", "RUSH|1|0|1" }, counts());
            phone.Do(() => Cell(grid, "1", "AVANZA").SendClicked());
            Assert.Equal(new[] { "Rina Suspect|SUSPECT" }, phone.Get(() => ((IEnumerable<Customer>)phone.Shown<PageUtamaReportDetail>().FindByName<DataGrid>("dataGridCust").ItemsSource).Select(c => c.Nama + "|" + c.Status).ToArray()));
        }

        [Fact]
        public void QuotationHistoryShowsShownQuotesInTheSavedLanguage()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var master = OpenReports(phone, "admin");
            phone.Do(() =>
            {
                SQLiteDB.DBLite.Insert(new MasterQuote { Kode = "Q1", QuoteIndo = "Jangan menyerah", QuoteIngris = "Never give up", TglShow = "2024-05-01 08:00:00" });
                SQLiteDB.DBLite.Insert(new MasterQuote { Kode = "Q2", QuoteIndo = "Belum tampil", QuoteIngris = "Not shown yet", TglShow = "" });
            });
            OpenReport(phone, master, "Riwayat Quotation");
            var page = phone.Shown<TalsaVex.PageUmum.PageHistoryQuotation>();
            var list = phone.Find<ListView>(page, "listviewQuotation");
            Func<string[]> quotes = () => phone.Get(() => ((List<ModelUmum>)list.ItemsSource).Select(q => q.Keterangan + "|" + q.KodeLinked).ToArray());
            Assert.Equal(new[] { "Jangan menyerah|2024-05-01 08:00" }, quotes());
            phone.Do(() =>
            {
                page.FindByName<Picker>("pickLanguage").SelectedIndex = 1;
                Walk(page).OfType<Button>().Single(b => b.Text == "Set").SendClicked();
            });
            Assert.Equal(new[] { "Never give up|2024-05-01 08:00" }, quotes());
            Assert.Equal("1", phone.Get(() => SQLiteDB.GetSetting("BAHASA0001")));

            phone.Do(() => Nav().PopAsync());
            OpenReport(phone, master, "Riwayat Quotation");
            page = phone.Shown<TalsaVex.PageUmum.PageHistoryQuotation>();
            Assert.Equal(1, phone.Get(() => page.FindByName<Picker>("pickLanguage").SelectedIndex));
            list = phone.Find<ListView>(page, "listviewQuotation");
            Assert.Equal(new[] { "Never give up|2024-05-01 08:00" }, quotes());
        }

        // ---- helpers: the user's touches on the report pages ----

        internal static PageMasterReport OpenReports(Phone phone, string user)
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
        internal static void OpenReport(Phone phone, PageMasterReport master, string report)
        {
            if (phone.Get(() => master.FindByName<StackLayout>("layoutGroup").IsVisible)) PickGroup(phone, master, "ALL");
            phone.Do(() =>
            {
                var list = master.FindByName<ListView>("listviewReport");
                list.SelectedItem = ((IEnumerable<MasterReport>)list.ItemsSource).First(r => r.Keterangan == report);
            });
        }

        /// <summary>Opens the report list as user and taps the report named; returns its grid page.</summary>
        internal static PageReportList OpenGrid(Phone phone, string user, string report)
        {
            var master = OpenReports(phone, user);
            OpenReport(phone, master, report);
            return phone.Shown<PageReportList>();
        }

        /// <summary>A header's caption (part 0), sort icon (1) or filter icon (2).</summary>
        static View Header(DataGrid grid, string column, int part) =>
            grid.FindByName<Grid>("gridHeader").Children[grid.Columns.FindIndex(c => c.Text == column) * 4 + part];

        /// <summary>The button of a row: a phone cell by its number, an action by its caption and row.</summary>
        internal static Button Cell(DataGrid grid, string text, string row = null) =>
            Walk(grid.FindByName<HorizontalListview>("listDataGrid")).OfType<Button>().First(b => b.Text == text && (row == null || b.ClassId == row));

        /// <summary>How often the app has asked the server for the released version.</summary>
        static int VersionChecks()
        {
            lock (Android.Host.Log.Lines) return Android.Host.Log.Lines.Count(l => l.Contains("Kode:APPSVERSI"));
        }
    }
}
