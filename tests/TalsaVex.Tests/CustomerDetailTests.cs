using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SuaveControls.MaterialForms;
using TalsaVex.DetailView;
using TalsaVex.Dialog;
using TalsaVex.PageUmum;
using TalsaVex.Service.Respons;
using Xamarin.Forms;
using Xunit;
using static TalsaVex.Tests.Touch;

namespace TalsaVex.Tests
{
    public class CustomerDetailTests
    {
        [Fact]
        public void DetailShowsHeaderAnswersPhotoAndUnits()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            var dir = Directory.CreateDirectory(Path.Combine(phone.Home, "ftp")).FullName;
            var photo = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
            File.WriteAllBytes(Path.Combine(dir, "CD001_PROFILE.jpg"), photo);
            using var ftp = new FtpServer(dir);
            phone.SignIn("sales");
            var page = OpenDetail(phone, "CD001");
            var head = Header(phone, page);
            Assert.Equal(new[] { "Rina Wijaya", "HOTPROSPECT HIGH", "081355500001", "Jl. Bromo 7, ORO-ORO DOWO, KLOJEN, KOTA MALANG", "Sales : Nina Nonaktif", "Demografi : ADD" },
                phone.Get(() => new[] { "lblNamaCust", "lblStatusCust", "lblPhoneCust", "lblAlamatCust", "lblNamaSales", "lblDemografi" }.Select(n => head.FindByName<Label>(n).Text).ToArray()));
            Assert.Contains(Answers(phone, page), a => a.KodePertanyaan == "Pekerjaan" && a.Keterangan == "Wiraswasta");

            var img = head.FindByName<Image>("imgCust");
            string file = null;
            Until(() => (file = phone.Get(() => (img.Source as FileImageSource)?.File)) != null && File.Exists(file), "the photo");
            Assert.Equal(photo, File.ReadAllBytes(file));
            Tap(phone, img);
            Assert.Equal(file, ((FileImageSource)phone.Shown<PageZoomingImage>().Source).File);

            phone.Do(() => head.FindByName<Button>("btnShowUnit").SendClicked());
            Assert.Equal(new[] { "TOYOTA 2015 Avanza G" }, Units(phone, head));
        }

        [Fact]
        public void SupervisorSeesAddressButNotPhone()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("supervisor");
            var head = Header(phone, OpenDetail(phone, "CD001"));
            Assert.Equal("-", phone.Get(() => head.FindByName<Label>("lblPhoneCust").Text));
            Assert.Equal("Jl. Bromo 7, ORO-ORO DOWO, KLOJEN, KOTA MALANG", phone.Get(() => head.FindByName<Label>("lblAlamatCust").Text));
        }

        [Fact]
        public void EditAnswerTunaiToKreditAsksCreditQuestions()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var page = OpenDetail(phone, "CD001");
            var row = Answers(phone, page).Single(a => a.Keterangan == "Tunai");
            phone.Do(() =>
            {
                var list = page.FindByName<ListView>("listviewDetail");
                var cell = (ViewCell)list.TemplatedItems[Answers(phone, page).IndexOf(row)];
                Tap(Walk(cell.View).OfType<Image>().Single(i => i.GestureRecognizers.Count > 0));
            });
            var edit = phone.Shown<PageEditJawaban>();
            var soal = edit.FindByName<CustomPertanyaan>("customPertanyaan");
            AnswerQuestion(phone, soal, "Cara Bayar", "Kredit");
            phone.Do(() => edit.FindByName<Button>("buttonSubmit").SendClicked());
            AnswerQuestion(phone, soal, "Leasing", "Sinar Leasing");
            phone.Do(() => edit.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.True(phone.Said("Sukses Update Data!"));
            phone.Shown<PageDetailCust>();
            var shown = Answers(phone, page).Select(a => a.KodePertanyaan + "=" + a.Keterangan).ToList();
            Assert.Contains("Cara Bayar=Kredit", shown);
            Assert.Contains("Leasing=Sinar Leasing", shown);
            Assert.Equal("S0002_02=Kredit,S0006_01=Sinar Leasing", phone.Scalar("SELECT group_concat(KodeSoal || '=' || Keterangan) FROM (SELECT * FROM DetailCustomer WHERE KodeCust = 'CD001' AND KodeSoal IN ('S0002_02', 'S0006_01') ORDER BY KodeSoal)"));
        }

        [Fact]
        public void UpdatePhoneAndAddressReloadsHeader()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var page = OpenDetail(phone, "CD001");
            Toolbar(phone, page, "Edit_Cust");
            var edit = phone.Shown<PageUpdatePhoneAndAddress>();
            phone.Do(() =>
            {
                edit.FindByName<MaterialEntry>("entryCustPhone").Text = "081399988877";
                edit.FindByName<MaterialEntry>("entryCustAddress").Text = "Jl. Kalpataru 12";
            });
            foreach (var (entry, pick) in new[] { ("entryCustCity", "KOTA MALANG"), ("entryCustKecamatan", "BLIMBING"), ("entryCustKelurahan", "POLEHAN") })
            {
                Focus(phone, edit.FindByName<Entry>(entry));
                Pick(phone, pick);
            }
            phone.Do(() => edit.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.True(phone.Said("Sukses Simpan!"));
            phone.Shown<PageDetailCust>();
            var head = Header(phone, page);
            Assert.Equal("081399988877", phone.Get(() => head.FindByName<Label>("lblPhoneCust").Text));
            Assert.Equal("Jl. Kalpataru 12, POLEHAN, BLIMBING, KOTA MALANG", phone.Get(() => head.FindByName<Label>("lblAlamatCust").Text));
            Assert.Equal("POLEHAN", phone.Scalar("SELECT Kelurahan FROM MasterCustomer WHERE Kode = 'CD001'"));
        }

        [Fact]
        public void EditSpkShowsAndChangesNota()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var page = OpenDetail(phone, "CD002");
            var head = Header(phone, page);
            phone.Do(() => head.FindByName<Button>("btnShowDetailSPK").SendClicked());
            var spk = head.FindByName<TalsaVex.MainView.DetailViewCust>("detailNotaSPK");
            Assert.Equal(new[] { "Nama : Agus Salim", "Unit : Toyota Rush 1.5 S", "Sales : Budi Sales" }, phone.Get(() => new[] { spk.LabelName, spk.LabelAlamat, spk.LabelStatus }));

            var edit = OpenSpkEdit(phone, page, "EDIT SPK", "00001/01/000202", "Salah input nota");
            phone.Do(() => edit.FindByName<Button>("buttonCek").SendClicked());
            Assert.Equal("Nama STNK : Rina Wijaya\nNama Debitur : Rina Wijaya", phone.Get(() => edit.FindByName<Label>("labelStatusCek").Text));
            phone.Do(() => edit.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.True(phone.Said("Sukses Update SPK"));
            phone.Shown<PageDetailCust>();
            Assert.Equal("00001/01/000202", phone.Get(() => head.FindByName<Label>("lblKodeSPK").Text));
            Assert.Equal("SPK", phone.Scalar("SELECT Status FROM MasterCustomer WHERE Kode = 'CD002' AND NotaSPK = '00001/01/000202'"));
            Assert.Equal("Salah input nota Nota:00001/01/000101 Menjadi:00001/01/000202",
                phone.Scalar("SELECT Keterangan FROM DetailStatusCust WHERE KodeCust = 'CD002' AND Status = 'EDIT SPK'"));
        }

        [Fact]
        public void SpkCancelIsForAdminAndEditNeedsAFreeNota()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var page = OpenDetail(phone, "CD002");
            var edit = OpenSpkEdit(phone, page, "PEMBATALAN SPK", null, "Batal beli");
            phone.Do(() => edit.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.True(phone.Said("Hanya admin yang bisa melakukan pembatalan."));
            Radio(phone, edit, "EDIT SPK");
            phone.Do(() => edit.FindByName<MaterialEntry>("entryKodeSPK").Text = "00001/01/000101");
            phone.Do(() => edit.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.True(phone.Said("Silahkan Pastikan Kodenota SPK sudah Terdaftar."));
            Assert.Equal("SPK|00001/01/000101|1", phone.Scalar("SELECT Status || '|' || NotaSPK || '|' || (SELECT COUNT(*) FROM DetailStatusCust WHERE KodeCust = 'CD002') FROM MasterCustomer WHERE Kode = 'CD002'"));
        }

        [Fact]
        public void AdminCancelsSpk()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("admin");
            var page = OpenDetail(phone, "CD002");
            var edit = OpenSpkEdit(phone, page, "PEMBATALAN SPK", null, "Batal beli");
            phone.Do(() => edit.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.True(phone.Said("Sukses Batal SPK"));
            phone.Shown<PageDetailCust>();
            Assert.Equal("PEMBATALAN SPK", phone.Get(() => Header(phone, page).FindByName<Label>("lblStatusCust").Text));
            Assert.Equal("PEMBATALAN SPK|", phone.Scalar("SELECT Status || '|' || NotaSPK FROM MasterCustomer WHERE Kode = 'CD002'"));
            Assert.Equal("Batal beli Nota:00001/01/000101", phone.Scalar("SELECT Keterangan FROM DetailStatusCust WHERE KodeCust = 'CD002' AND Status = 'PEMBATALAN SPK'"));
        }

        [Fact]
        public void PlanSpkStartsAndStops()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var head = Header(phone, OpenDetail(phone, "CD001"));
            var plan = head.FindByName<Button>("btnPlanningSPK");
            var diskon = head.FindByName<Button>("btnPengajuanDiskon");
            Assert.Equal("Set Plan SPK|False", phone.Get(() => plan.Text + "|" + diskon.IsVisible));

            var tgl = DateTime.Today.AddDays(3);
            var dialog = OpenPlan(phone, plan);
            phone.Do(() => dialog.FindByName<Button>("buttonNext").SendClicked());
            Assert.True(phone.Said("Silahkan isi Keterangan dahulu"));
            phone.Do(() =>
            {
                Walk(dialog.Content).OfType<Entry>().First(e => e.IsVisible).Text = "Harga sudah cocok";
                Walk(dialog.Content).OfType<DatePicker>().First(d => d.IsVisible).Date = tgl;
                dialog.FindByName<Button>("buttonNext").SendClicked();
            });
            Assert.Equal("Batal Plan SPK|True", phone.Get(() => plan.Text + "|" + diskon.IsVisible));

            dialog = OpenPlan(phone, plan);
            phone.Do(() =>
            {
                Walk(dialog.Content).OfType<Entry>().First(e => e.IsVisible).Text = "Tunda";
                dialog.FindByName<Button>("buttonNext").SendClicked();
            });
            Assert.Equal("Set Plan SPK|False", phone.Get(() => plan.Text + "|" + diskon.IsVisible));
            Assert.Equal(new object[] { "start|" + tgl.ToString("yyyy-MM-dd"), "stop|" + DateTime.Today.AddDays(7).ToString("yyyy-MM-dd") },
                phone.Rows("SELECT Aksi || '|' || TglPlan AS r FROM PlanSPK WHERE KodeCust = 'CD001' AND UserName = 'sales' ORDER BY Id").Select(r => r["r"]));

            phone.Do(() => plan.SendClicked());
            Assert.True(phone.Said("Anda tidak bisa menjadikan cust ini ke Planning SPK di hari ini."));
        }

        [Fact]
        public void EditUnitsReloadsHeaderUnits()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var head = Header(phone, OpenDetail(phone, "CD001"));
            phone.Do(() => head.FindByName<Button>("btnShowUnit").SendClicked());
            var pencil = head.FindByName<Image>("btnEditUnitCust");
            Tap(phone, pencil);
            var edit = phone.Shown<PageEditCustUnit>();
            var old = Walk(edit.Content).OfType<Entry>().Single(e => e.Placeholder == "Type Your Car");
            phone.Do(() => { old.Text = "Avanza Veloz"; old.SendCompleted(); });
            phone.Do(() => Walk(edit.Content).OfType<Button>().Single(b => b.Text == "Add Unit").SendClicked());
            var card = phone.Get(() => edit.FindByName<StackLayout>("layoutLastUnit").Children.Last());
            Focus(phone, Walk(card).OfType<Entry>().Single(e => e.Placeholder == "Select Model"));
            Pick(phone, "SUZUKI");
            Focus(phone, Walk(card).OfType<Entry>().Single(e => e.Placeholder == "Select Tahun"));
            Pick(phone, "Tahun 2020");
            phone.Do(() => Walk(card).OfType<Entry>().Single(e => e.Placeholder == "Type Your Car").Text = "Ertiga GX");
            phone.Do(() => edit.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.True(phone.Said("Success Update Data!"));
            phone.Shown<PageDetailCust>();
            Assert.Equal(new[] { "TOYOTA 2015 Avanza Veloz", "SUZUKI 2020 Ertiga GX" }, Units(phone, head));
            Assert.Equal("CD001_2", phone.Scalar("SELECT Kode FROM DetailCustLastUnit WHERE KodeCust = 'CD001' AND Model = 'SUZUKI' AND TahunUnit = '2020'"));
        }

        [Fact]
        public void FollowUpTabListsHistory()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var fu = Tab<PageDetailFollowUp>(phone, OpenDetail(phone, "CD001"), 1);
            Assert.Equal(new[] { "10-01-2024 09:00|HOTPROSPECT HIGH|Minta simulasi kredit", "05-01-2024 10:00|PROSPECT|Bertemu di pameran" }, History(phone, fu, "dataGridFollowUp"));
        }

        [Fact]
        public void AddFollowUpAsksMissingDataFirst()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var fu = Tab<PageDetailFollowUp>(phone, OpenDetail(phone, "CD001"), 1);
            Toolbar(phone, fu, "Add");
            var add = phone.Shown<PageAddFollowUp>();
            Radio(phone, add, "HOTPROSPECT HIGH");
            phone.Do(() => add.FindByName<MaterialEntry>("entryKeterangan").Text = "Test drive hari Sabtu");
            phone.Do(() => add.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.True(phone.Get(() => add.FindByName<StackLayout>("layoutPertanyaan").IsVisible));
            Click(phone, add, "BACK");
            phone.Do(() => add.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.Single(phone.Get(() => add.Items_GroupSoal));
            AnswerQuestion(phone, add.FindByName<CustomPertanyaan>("customPertanyaan"), "Pekerjaan", "Wiraswasta, toko bangunan");
            phone.Do(() => add.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.True(phone.Said("Sukses Tambah Follow UP!"));
            phone.Shown<PageDetailFollowUp>();
            Assert.EndsWith("|HOTPROSPECT HIGH|Test drive hari Sabtu", History(phone, fu, "dataGridFollowUp")[0]);
            Assert.Equal("Wiraswasta, toko bangunan", phone.Scalar("SELECT Keterangan FROM DetailCustomer WHERE KodeCust = 'CD001' AND KodeSoal = 'S0003_01'"));
        }

        [Fact]
        public void AddFollowUpRefusesLongNoteAndUnfitSpk()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var fu = Tab<PageDetailFollowUp>(phone, OpenDetail(phone, "CD001"), 1);
            Toolbar(phone, fu, "Add");
            var add = phone.Shown<PageAddFollowUp>();
            void Submit(string said)
            {
                phone.Do(() => add.FindByName<Button>("buttonSubmit").SendClicked());
                Assert.True(phone.Said(said), said);
            }
            Radio(phone, add, "FOLLOW UP");
            phone.Do(() => add.FindByName<MaterialEntry>("entryKeterangan").Text = new string('x', 255));
            Submit("Data keterangan terlalu panjang");
            Radio(phone, add, "SPK");
            phone.Do(() => add.FindByName<MaterialEntry>("entryKeterangan").Text = "Deal");
            Submit("Silahkan Isi Kodenota/Nomor SPK!");
            phone.Do(() => add.FindByName<MaterialEntry>("entryKodeSPK").Text = "00001/01/000101");
            Submit("Silahkan Isi Tanggal Janji Bayar!");
            phone.Do(() => add.FindByName<MaterialDatePicker>("tanggalJanjiBayar").Date = DateTime.Today.AddDays(1));
            Submit("Silahkan Isi Jenis Pembayaran!");
            Radio(phone, add, "PELUNASAN");
            Submit("Nomor SPK sudah pernah ditambahankan Ke APPS");
            Assert.Equal(0L, phone.Scalar("SELECT COUNT(*) FROM MasterCustomer WHERE Kode = 'CD001' AND NotaSPK <> ''"));

            phone.Do(() => add.FindByName<MaterialEntry>("entryKodeSPK").Text = "00001/01/000202");
            Submit("Sukses Tambah Follow UP!");
            Assert.Equal("SPK|00001/01/000202", phone.Scalar("SELECT Status || '|' || NotaSPK FROM MasterCustomer WHERE Kode = 'CD001'"));
            Assert.Equal("PELUNASAN|" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), phone.Scalar("SELECT Status || '|' || Tgl FROM Penagihan WHERE KodeCust = 'CD001'"));
        }

        [Fact]
        public void SuspendNeedsALaterDateThenStopFollowUp()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var fu = Tab<PageDetailFollowUp>(phone, OpenDetail(phone, "CD001"), 1);
            Toolbar(phone, fu, "Suspend");
            var page = phone.Shown<PageAddSuspendAndStopFU>();
            Radio(phone, page, "SUSPEND");
            phone.Do(() => page.FindByName<MaterialEntry>("entryKeterangan").Text = "Ke luar kota");
            phone.Do(() => page.FindByName<MaterialDatePicker>("tanggalNext").Date = DateTime.Today);
            phone.Do(() => page.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.True(phone.Said("Please input Next Follow UP!"));
            var next = DateTime.Today.AddDays(5).ToString("yyyy-MM-dd");
            phone.Do(() => page.FindByName<MaterialDatePicker>("tanggalNext").Date = DateTime.Today.AddDays(5));
            phone.Do(() => page.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.True(phone.Said("Sukses Simpan!"));
            phone.Shown<PageDetailFollowUp>();
            Assert.EndsWith("|SUSPEND|Ke luar kota Next:" + next, History(phone, fu, "dataGridFollowUp")[0]);
            Assert.Equal("SUSPEND|" + next, phone.Scalar("SELECT m.Status || '|' || d.NextFUSUSPEND FROM MasterCustomer m JOIN DetailStatusCust d ON d.KodeCust = m.Kode AND d.Status = m.Status WHERE m.Kode = 'CD001'"));

            Toolbar(phone, fu, "Suspend");
            page = phone.Shown<PageAddSuspendAndStopFU>();
            Radio(phone, page, "STOP FOLLOWUP");
            phone.Do(() => page.FindByName<MaterialEntry>("entryKeterangan").Text = "Sudah beli di tempat lain");
            phone.Do(() => page.FindByName<Button>("buttonSubmit").SendClicked());
            phone.Shown<PageDetailFollowUp>();
            Assert.Equal("STOP FOLLOWUP", phone.Scalar("SELECT Status FROM MasterCustomer WHERE Kode = 'CD001'"));
        }

        [Fact]
        public void BillingTabListsPromisesAndChecksLunas()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var tagih = Tab<PageDetailPenagihan>(phone, OpenDetail(phone, "CD002"), 2);
            Assert.Equal(new[] { "15-02-2024 00:00|SEBAGIAN PEMBAYARAN DP|DP pertama" }, History(phone, tagih, "dataGridPenagihan"));
            Until(() => phone.Get(() => Android.Host.Log.Lines.Any(l => l.Contains("00001/01/000101") && l.Contains("BELUM LUNAS"))), "the BELUM LUNAS check");
        }

        [Fact]
        public void AddBillingPromiseNeedsALaterDate()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var tagih = Tab<PageDetailPenagihan>(phone, OpenDetail(phone, "CD002"), 2);
            Toolbar(phone, tagih, "Add");
            var add = phone.Shown<PageAddPenagihan>();
            Assert.Equal(new[] { "SEBAGIAN PEMBAYARAN DP", "PELUNASAN DP" }, phone.Get(() => Walk(add.Content).OfType<RadioButton>().Select(r => r.Content.ToString()).ToArray()));
            Radio(phone, add, "PELUNASAN DP");
            phone.Do(() => add.FindByName<MaterialEntry>("entryKeterangan").Text = "Pelunasan DP via transfer");
            phone.Do(() => add.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.True(phone.Said("Penagihan selanjutnya tidak boleh hari ini!"));
            var next = DateTime.Today.AddDays(10);
            phone.Do(() => add.FindByName<MaterialDatePicker>("tanggalNext").Date = next);
            phone.Do(() => add.FindByName<Button>("buttonSubmit").SendClicked());
            Assert.True(phone.Said("Sukses Tambah Janji Tagih!"));
            phone.Shown<PageDetailPenagihan>();
            Assert.Equal(next.ToString("dd-MM-yyyy") + " 00:00|PELUNASAN DP|Pelunasan DP via transfer", History(phone, tagih, "dataGridPenagihan")[0]);
        }

        [Fact]
        public void CashCustomerGetsCashBillingOptions()
        {
            if (Fork.Child()) return;
            var phone = new Phone();
            phone.SignIn("sales");
            var tagih = Tab<PageDetailPenagihan>(phone, OpenDetail(phone, "CD003"), 2);
            Toolbar(phone, tagih, "Add");
            var add = phone.Shown<PageAddPenagihan>();
            Assert.Equal(new[] { "SEBAGIAN PEMBAYARAN", "PELUNASAN" }, phone.Get(() => Walk(add.Content).OfType<RadioButton>().Select(r => r.Content.ToString()).ToArray()));
        }

        /// <summary>Opens a customer's detail as the follow-up list's Detail button does: PELANGGAN,
        /// then "LoadCustDetail", on which PageUtama pushes PageMainDetailCust.</summary>
        static PageDetailCust OpenDetail(Phone phone, string kode)
        {
            phone.Do(async () =>
            {
                var res = await WebService.PostApiLoad<Customer>("PELANGGAN", new Dictionary<string, string> { { "params[0]", kode } });
                MessagingCenter.Send(res.result.Last(), "LoadCustDetail");
            });
            phone.Shown<PageMainDetailCust>();
            return phone.Shown<PageDetailCust>();
        }

        static ViewDetailCust Header(Phone phone, PageDetailCust page) => phone.Get(() => (ViewDetailCust)page.FindByName<ListView>("listviewDetail").Header);

        static List<Jawaban> Answers(Phone phone, PageDetailCust page) => phone.Get(() => ((IEnumerable<Jawaban>)page.FindByName<ListView>("listviewDetail").ItemsSource).ToList());

        static string[] Units(Phone phone, ViewDetailCust head) => phone.Get(() => head.FindByName<StackLayout>("layoutUnitCust").Children.OfType<Frame>()
            .Select(f => string.Join(" ", Walk(f).OfType<Label>().Select(l => l.Text))).ToArray());

        static T Tab<T>(Phone phone, PageDetailCust detail, int index) where T : Page
        {
            phone.Do(() => { var tabs = (TabbedPage)detail.Parent.Parent; tabs.CurrentPage = tabs.Children[index]; });
            return phone.Shown<T>();
        }

        static string[] History(Phone phone, Page page, string grid) => phone.Get(() => ((IEnumerable<FollowUP>)page.FindByName<TalsaVex.Utils.DataGrid>(grid).ItemsSource)
            .Select(f => f.FormatedTgl + "|" + f.Status + "|" + f.Keterangan).ToArray());

        static PageEditStatusSPK OpenSpkEdit(Phone phone, PageDetailCust page, string action, string nota, string note)
        {
            Toolbar(phone, page, "Edit_SPK");
            var edit = phone.Shown<PageEditStatusSPK>();
            Radio(phone, edit, action);
            phone.Do(() =>
            {
                if (nota != null) edit.FindByName<MaterialEntry>("entryKodeSPK").Text = nota;
                edit.FindByName<MaterialEntry>("entryKeterangan").Text = note;
            });
            return edit;
        }

        static DialogSetPlanSPK OpenPlan(Phone phone, Button plan)
        {
            phone.Do(() => plan.SendClicked());
            return phone.Shown<DialogSetPlanSPK>();
        }

        /// <summary>Touches the radio button showing text (an RFRadioButton's item).</summary>
        static void Radio(Phone phone, Element root, string text) => phone.Do(() => Walk(root).OfType<RadioButton>().First(r => r.IsVisible && text.Equals(r.Content)).IsChecked = true);

        /// <summary>Answers the shown question titled question: its radio button answer, else its entry.</summary>
        static void AnswerQuestion(Phone phone, CustomPertanyaan form, string question, string answer) => phone.Do(() =>
        {
            var view = Walk(form).OfType<CustomPertanyaan.DisplayQuestion>().Single(q => q.IsVisible && Walk(q).OfType<Label>().First().Text == question);
            var radio = Walk(view).OfType<RadioButton>().FirstOrDefault(r => answer.Equals(r.Content));
            if (radio != null) radio.IsChecked = true;
            else Walk(view).OfType<Entry>().Single(e => e.IsVisible).Text = answer;
        });
    }
}
