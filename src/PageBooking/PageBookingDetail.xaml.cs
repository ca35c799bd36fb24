/*
 * Shows the details of one booking passed in by the caller and lets staff act on it through
 * overlay layouts on the same page: reschedule, change the plate number (Nopol), edit the unit and
 * notes, cancel, change branch, call the customer or staff, or mark the booking as entered in
 * Altius. The constructor reads the user's permissions once through StaticItems.hasAkses and sets
 * flags or button visibility from them. OnButtonReschedule_Clicked opens an overlay chosen by the
 * pressed button's ClassId, and each save handler then validates input, asks for confirmation and
 * posts to WebService under a loading dialog. A save counts as successful only when
 * WebService.pesan is "success" and the response status is "true". On success the handler raises
 * StaticItems.adaBookingBaru, hides its overlay and reloads the booking.
 */
using TalsaVex.Dialog;
using TalsaVex.Models;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using MelsaFen;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.PageBooking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageBookingDetail : ContentPage
    {
        public bool IsReschadule { get; set; }
        private ModelStatusApi stLoadApi;
        /// <summary>
        /// Every action handler reads fields of this booking directly, so the page relies on a
        /// non-null booking being passed to the constructor.
        /// </summary>
        private Service.Respons.Booking dataBooking;
        /// <summary>
        /// Makes OnAppearing run the initial build and branch load only on the first appearance.
        /// Later appearances only check for edited services.
        /// </summary>
        private bool isFirstLoad = true;
        public List<Jawaban> ListServiceType;
        public List<string> Items_ServiceType;
        public List<string> Items_ServiceTypeLast;
        /// <summary>
        /// Only the last entry is used: OnButtonEditBooking_Clicked sends it as the suggestion
        /// note.
        /// </summary>
        public List<string> Items_KetSaran;
        public List<Cabangs> ItemsCabang;
        private bool IsRealisasiBooking = false;
        /// <summary>
        /// Set from the RESCHADULEBOOKING permission and sent to the server as "0" or "1" in
        /// params[6] of the reschedule request.
        /// </summary>
        private bool IsReschaduleBooking = false;
        private bool IsBatalBooking = false;
        private string KodeChangeCabang = "";
        /// <summary>
        /// Booking mode currently chosen in the reschedule overlay: 1 for SOLVENO, 0 for workshop.
        /// It is posted as params[5] and decides whether an address is required.
        /// </summary>
        public int IsSOLVENO = 0;
        /// <summary>
        /// The mode to restore whenever the reschedule overlay is opened, so a toggle made earlier
        /// and then cancelled is not kept.
        /// </summary>
        public int IsSOLVENODef = 0;
        string sbetype = "";
        /// <summary>
        /// Re-entrancy guard for TimeBookingPicker_PropertyChanged, so a property change raised
        /// while it is running is ignored.
        /// </summary>
        private bool isLoadTime = false;
        public bool isFoggingOnly = false;
        private DialogSearchList popupType;

        public PageBookingDetail(Service.Respons.Booking booking = null)
        {
            InitializeComponent();
            isFirstLoad = true;
            Items_ServiceType = new List<string>();
            Items_ServiceTypeLast = new List<string>();
            Items_KetSaran = new List<string>();
            ListServiceType = new List<Jawaban>();
            ItemsCabang = new List<Cabangs>();
            dataBooking = booking;
            stLoadApi = new ModelStatusApi(5);
            // Limits the booking date to between now and 31 days ahead. Opening the reschedule
            // overlay later lowers the minimum to the booking's creation date.
            dateBooking.MinimumDate = DateTime.Now;
            dateBooking.MaximumDate = DateTime.Now.AddDays(31);
            timeBookingPicker.PropertyChanged += TimeBookingPicker_PropertyChanged;
            Title = "Detail Booking";
            // The time entry is never typed into. Focusing it drops focus at once and opens the
            // time selector instead.
            timeBooking.Focused += (s, e) =>
            {
                timeBooking.Unfocus();
                ShowSelectTime(30);
            };
            btnJenisBooking.Clicked += BtnJenisBooking_Clicked;

            // A tap on the dimmed reschedule layout closes all overlays through
            // OnButtonCancel_Clicked.
            var touchCancelReschadule = new TapGestureRecognizer();
            touchCancelReschadule.Tapped += OnButtonCancel_Clicked;
            layoutReschadule.GestureRecognizers.Add(touchCancelReschadule);
            // The inner frame gets its own tap recognizer with no handler, so taps inside the
            // dialog are taken by the frame instead of reaching the outer layout's cancel
            // recognizer.
            frameReschadule.GestureRecognizers.Add(new TapGestureRecognizer());

            // Each permission check has its own try/catch. A check that throws leaves only that
            // flag false or that button hidden, and the remaining checks still run.
            try
            {
                if (StaticItems.hasAkses("REALISASIBOOKING"))
                {
                    IsRealisasiBooking = true;
                }
            }catch
            {
            }
            try
            {
                if (StaticItems.hasAkses("RESCHADULEBOOKING"))
                {
                    IsReschaduleBooking = true;
                }
            }
            catch
            {
            }
            try
            {
                if (StaticItems.hasAkses("UPDATENOPOLBOOKING"))
                {
                    BtnEditNopol.IsVisible = true;
                }
            }catch
            {
            }
            try
            {
                if (StaticItems.hasAkses("BATALBOOKING"))
                {
                    IsBatalBooking = true;
                }
            }catch
            {
            }
            try
            {
                if (StaticItems.hasAkses("CALLSTAFFBOOKING"))
                {
                    BtnCallStaff.IsVisible = true;
                }
            }
            catch
            {
            }
        }



        /// <summary>
        /// Closes this page by popping it off the navigation stack. The returned task is not
        /// awaited.
        /// </summary>
        private void ActionMenu_Clicked(object sender, EventArgs e)
        {
            bool kembali = true;
            try
            {
                Navigation.PopAsync();
            }
            catch
            {
                kembali = false;
            }
        }

        private void BtnJenisBooking_Clicked(object sender, EventArgs e)
        {
            // IsSOLVENO holds only 0 or 1, so this flips between home service (SOLVENO) and workshop.
            IsSOLVENO = IsSOLVENO == 1 ? 0 : 1;
            SetTextJenisService();
        }

        /// <summary>
        /// The label shows the current mode and the button names the other mode. For IsSOLVENO = 1
        /// this gives the label "SOLVENO" and the button "TO WORKSHOP".
        /// </summary>
        public void SetTextJenisService()
        {
            try
            {
                // The address field applies only to home service, so it is shown only when IsSOLVENO
                // is 1.
                layoutAlamat.IsVisible = (IsSOLVENO == 1);

                lblJenisBooking.Text = IsSOLVENO == 1 ? "SOLVENO" : "WORKSHOP";
                btnJenisBooking.Text = IsSOLVENO == 0 ? "TO SOLVENO" : "TO WORKSHOP";
            }
            catch { }
        }

        /// <summary>
        /// Rounds whatever the picker holds to a bookable slot and writes it to timeBooking as
        /// "HH:mm". Any picker property change triggers it, not only a change of time.
        /// </summary>
        private void TimeBookingPicker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!isLoadTime)
            {
                try
                {
                    isLoadTime = true;
                    // The earliest allowed hour for a same-day booking is two hours from now.
                    DateTime dtSekarang = DateTime.Now.AddHours(2);
                    bool isHariIni = DateTime.Compare(dateBooking.Date, dtSekarang.Date) == 0;
                    int jm = timeBookingPicker.Time.Hours;
                    int mn = timeBookingPicker.Time.Minutes;
                    // Example: now is 10:15 and the booking date is today, so dtSekarang is 12:15.
                    // A pick of 09:45 becomes hour 12, and the minutes round down to 30, giving
                    // "12:30".
                    if (isHariIni && jm < dtSekarang.Hour)
                    {
                        jm = dtSekarang.Hour;
                    }
                    // After the same-day floor, the hour is clamped to 8–21. If now plus two hours
                    // is past 21, the result is still 21, for example 22:40 becomes 21:30.
                    if (jm < 8)
                    {
                        jm = 8;
                    }
                    else if (jm > 21)
                    {
                        jm = 21;
                    }
                    // Minutes round down to the half hour: 0–29 become 00 and 30–59 become 30.
                    if (mn >= 30)
                    {
                        mn = 30;
                    }
                    else
                    {
                        mn = 0;
                    }
                    timeBooking.Text = StaticItems.duaDigit(jm) + ":" + StaticItems.duaDigit(mn);
                }
                catch { }
                    // Reset outside the try, so the guard clears even when formatting throws.
                    // Otherwise later picker changes would be ignored for good.
                    isLoadTime = false;
            }
        }

        /// <summary>
        /// The first appearance builds the booking view and loads branches. Later appearances
        /// reload services only when another page has raised StaticItems.adaSuksesEditService.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (isFirstLoad)
            {
                isFirstLoad = false;
                createViewDataBooking();
                GetCabang();
            }
            else
            {
                if (StaticItems.adaSuksesEditService)
                {
                    // The shared flag is cleared before reloading, so one successful edit triggers
                    // exactly one reload.
                    StaticItems.adaSuksesEditService = false;
                    ReloadDetailService();
                }
            }
        }
        /// <summary>
        /// The hardware back button first closes an open dialog, then the service overlay, then the
        /// reschedule overlay. Returning true consumes the press, and false lets the page be
        /// popped.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (cekShowDialog())
            {
                return true;
            }
            if (layoutModifService.IsVisible)
            {
                layoutModifService.IsVisible = false;
                return true;
            }

            if (layoutReschadule.IsVisible)
            {
                layoutReschadule.IsVisible = false;
                return true;
            }
            return false;
        }

        private async void OnButtonReschedule_Clicked(object sender, EventArgs e)
        {
            // Several buttons share this handler, and their XAML ClassId selects the action. A
            // button without a ClassId would throw at the Equals call.
            string CLick = ((Button)sender).ClassId;
            if (CLick.Equals("reschadule"))
            {
                // Fills the overlay from the stored booking. TglBooking must parse as a date, or
                // the handler throws before the overlay opens.
                DateTime tglBooking = DateTime.Parse(dataBooking.TglBooking);
                dateBooking.Date = tglBooking.Date;
                try
                {
                    // Lets the new date go back as far as the booking's creation date. If
                    // CreateDate does not parse, the constructor's minimum of "now" stays in
                    // force.
                    dateBooking.MinimumDate = DateTime.Parse(dataBooking.CreateDate);
                }
                catch { }
                timeBooking.Text = tglBooking.ToString("HH:mm");
                // The reason is cleared so each reschedule needs a newly typed reason, which
                // OnButtonSave_Clicked requires.
                keterangan.Text = "";
                entryAlamat.Text = dataBooking.AlamatSOLVENO;
                IsSOLVENO = IsSOLVENODef;
                SetTextJenisService();
                layoutReschadule.IsVisible = true;
            }
            else if (CLick.Equals("call"))
            {
                StaticItems.CallNumber(dataBooking.NoTelpn, "");
            }else if (CLick.Equals("callstaff"))
            {
                StaticItems.CallNumber(dataBooking.NoHPStaff, "");
            }
            else if (CLick.Equals("realisasi"))
            {
                // An empty BookingAltiusBy means the booking is not yet marked as entered in
                // Altius. Only then is the user asked to confirm before SetAltiusBooking runs for
                // this booking code.
                if (dataBooking.BookingAltiusBy.Equals(""))
                {
                    var response = await DisplayAlert("Confirm", "Apakah anda sudah membookingkan ke Altius?", "Yes", "No");
                    if (response)
                    {
                        await SetAltiusBooking(dataBooking.Kode);
                    }               
                }else
                {
                    await DisplayAlert("Info", "Booking ini sudah ada di altius", "OK");
                }
            }
            else if (CLick.Equals("editnopol"))
            {
                layoutEditNopol.IsVisible = true;
            }else if (CLick.Equals("editbooking"))
            {
                editUnitBook.Text = dataBooking.TypeUnit;
                editKeteranganBook.Text = dataBooking.Keterangan;
                layoutEditBooking.IsVisible = true;
            }
            else if (CLick.Equals("batal"))
            {
                layoutBatalBooking.IsVisible = true;
            }else if (CLick.Equals("editcabang"))
            {
                layoutEditCabang.IsVisible = true;
            }
        }
        /// <summary>
        /// Hides all seven overlays at once. Every cancel button and the reschedule background tap
        /// use this handler.
        /// </summary>
        private void OnButtonCancel_Clicked(object sender, EventArgs e)
        {
            layoutReschadule.IsVisible = false;
            layoutModifService.IsVisible = false;
            layoutRealisasi.IsVisible = false;
            layoutEditNopol.IsVisible = false;
            layoutEditBooking.IsVisible = false;
            layoutBatalBooking.IsVisible = false;
            layoutEditCabang.IsVisible = false;
        }
        /// <summary>
        /// Checks in two server calls. The first looks for other bookings already holding the new
        /// plate, and the second performs the change only if the check succeeded and found none.
        /// </summary>
        private async void OnButtonSaveEditNopol_Clicked(object sender, EventArgs e)
        {
            //cek nopol, apakah sudah dibooking di lain payung
            if (!StaticItems.CekNotEmpty(NopolData.Text))
            {
                await DisplayAlert("Warning", "Nopol tidak boleh kosong", "OK");
            }else if (!StaticItems.CekNotEmpty(KeteranganNopol.Text))
            {
                await DisplayAlert("Warning", "Keterangan tidak boleh kosong", "OK");
            }else
            {
                var response = await DisplayAlert("Confirm", "Do you want to change Nopol this Booking?", "Yes", "No");
                if (response)
                {
                    using (var userDialog = Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
                    {
                        bool adaGagalLoad = false;
                        string pesan = "";
                        // Spaces are stripped and letters uppercased before both calls, so "b 1234
                        // xy" is checked and saved as "B1234XY".
                        string nopolNew = NopolData.Text.Replace(" ", "").ToUpper();
                        try
                        {
                            // params[0] is the current plate and params[1] the new one.
                            Dictionary<string, string> p = new Dictionary<string, string> {
                                    { "params[0]", dataBooking.NOPOL },
                                    { "params[1]", nopolNew }
                                };
                            var val = await WebService.PostApiLoad<ModelUmum>("BOOKINGCEKONCHANGENOPOL", p, false);
                            if (WebService.pesan.ToLower().Equals("success"))
                            {
                                Global.ShowLog("Report : " + val.result.Count.ToString());
                                // Each returned row is another booking already holding the plate.
                                // Their Kode and Keterangan are listed in the message and block
                                // the change.
                                if (val.result.Count > 0)
                                {
                                    //sudah terdaftar service lain
                                    pesan = "Nopol Sudah terdaftar di Booking service lain.";
                                    foreach (var item in val.result)
                                    {
                                        pesan += "\n" + item.Kode + " Oleh " + item.Keterangan;
                                    }
                                }
                            }
                            else
                            {
                                adaGagalLoad = true;
                            }
                        }
                        catch
                        {
                            adaGagalLoad = true;
                        }
                        // A failed or throwing check blocks the save, just like a conflict. Only a
                        // successful check with no rows reaches the update.
                        if (adaGagalLoad)
                        {
                            await DisplayAlert("Info", "Ada gagal Cek Data, Silahkan simpan ulang", "OK");
                        }else if (!pesan.Equals(""))
                        {
                            await DisplayAlert("Info", pesan , "OK");
                        }else
                        {
                            //eksekusi
                            try
                            {
                                string nama = App.staffLogin.UserName;
                                string login = App.staffLogin.KodeStaff;
                                // Sends booking code, staff user name, new plate, old plate and
                                // the reason, in that parameter order.
                                Dictionary<string, string> p = new Dictionary<string, string> {
                                    { "params[0]", dataBooking.Kode },
                                    { "params[1]", nama },
                                    { "params[2]", nopolNew },
                                    { "params[3]", dataBooking.NOPOL },
                                    { "params[4]", KeteranganNopol.Text }
                                };
                                var val = await WebService.PostApiLoad<ResponseMain>("BOOKINGEDITNOPOL", p, false);
                                if (WebService.pesan.ToLower().Equals("success") && val.status.ToLower().Equals("true"))
                                {
                                    // Raises the shared flag that a booking has changed before
                                    // reloading this page's booking data.
                                    StaticItems.adaBookingBaru = true;
                                    Global.ShowLog("Sukses Simpan ");
                                    await DisplayAlert("Success", "Success Change Nopol!", "Oke");
                                    layoutEditNopol.IsVisible = false;
                                    await ReloadDetailBooking();
                                }
                                else
                                {
                                    Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + val.pesan);
                                    // The server message is turned into user text by
                                    // StaticItems.getErrMessage, with the generic retry text as
                                    // fallback.
                                    string uh = StaticItems.getErrMessage(WebService.pesan, 1, "Some Proses Failed, Please Submit again!");
                                    await DisplayAlert("Info", uh, "Oke");
                                }
                            }
                            catch (Exception ex)
                            {
                                await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                                Global.ShowLog("Gagal Simpan : " + ex.Message);
                            }
                        }
                    }
                }
            }
        }

        private async void OnButtonEditBooking_Clicked(object sender, EventArgs e)
        {
            // Both the unit type and the notes must be non-empty. Otherwise nothing is sent and a
            // warning is shown.
            if (StaticItems.CekNotEmpty(editUnitBook.Text) && StaticItems.CekNotEmpty(editKeteranganBook.Text))
            {
                //eksekusi
                var response = await DisplayAlert("Confirm", "Do you want to save this change?", "Yes", "No");
                if (response)
                {
                    using (var userDialog = Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
                    {
                        try
                        {
                            //cek ada keterangan baru tidak
                            string keteranganSaran = "";
                            // Takes the most recent suggestion note if there is one, otherwise
                            // sends an empty string as params[4].
                            if (Items_KetSaran.Count > 0)
                            {
                                keteranganSaran = Items_KetSaran[Items_KetSaran.Count - 1];
                            }
                            string nama = App.staffLogin.UserName;
                            string login = App.staffLogin.KodeStaff;
                            // User-typed texts are passed through StaticItems.CekPetik before
                            // being placed in the request.
                            Dictionary<string, string> p = new Dictionary<string, string> {
                                    { "params[0]", dataBooking.Kode },
                                    { "params[1]", nama },
                                    { "params[2]", StaticItems.CekPetik(editUnitBook.Text) },
                                    { "params[3]", StaticItems.CekPetik(editKeteranganBook.Text) },
                                    { "params[4]", StaticItems.CekPetik(keteranganSaran) },
                                };
                            var val = await WebService.PostApiLoad<Service.ResponseMain>("BOOKINGEDITKETERANGAN",p, false);
                            if (WebService.pesan.ToLower().Equals("success") && val.status.ToLower().Equals("true"))
                            {
                                StaticItems.adaBookingBaru = true;
                                Global.ShowLog("Sukses Simpan ");
                                await DisplayAlert("Success", "Success Reschadule!", "Oke");
                                layoutEditBooking.IsVisible = false;
                                await ReloadDetailBooking();
                            }
                            else
                            {
                                Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + val.pesan);
                                string uh = StaticItems.getErrMessage(WebService.pesan, 1, "Some Proses Failed, Please Submit again!");
                                await DisplayAlert("Info", uh, "Oke");
                            }
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                            Global.ShowLog("Gagal Simpan : " + ex.Message);
                        }
                    }
                }
            }
            else
            {
                await DisplayAlert("Warning", "Silahkan lengkapi data Booking", "OK");
            }
        }
        private async void OnButtonSave_Clicked(object sender, EventArgs e)
        {
            // The service address is sent only in SOLVENO mode. In workshop mode params[7] is an
            // empty string.
            string alamat = "";
            if(IsSOLVENO == 1)
            {
                alamat = StaticItems.CekPetik(entryAlamat.Text);
            }
            // Builds "yyyy-MM-dd HH:mm:00" from the picker date and the rounded time, for example
            // a time of "09:30" ends in "09:30:00". It is compared to TglBooking as a plain
            // string, so it counts as unchanged only when both use exactly this format.
            string tglPerubahan = dateBooking.Date.ToString("yyyy-MM-dd") + " " + timeBooking.Text + ":00";
            if (tglPerubahan.Equals(dataBooking.TglBooking))
            {
                await DisplayAlert("Warning", "Tgl tidak boleh sama dengan tanggal sebelumnya", "OK");
            }
            else if (!StaticItems.CekNotEmpty(keterangan.Text))
            {
                await DisplayAlert("Warning", "Keterangan tidak boleh kosong", "OK");
            }else if(IsSOLVENO == 1 && !StaticItems.CekNotEmpty(alamat))
            {
                await DisplayAlert("Warning", "ALamat Service tidak boleh kosong", "OK");
            }
            else
            {
                //eksekusi
                var response = await DisplayAlert("Confirm", "Do you want to Reschadule this Booking?", "Yes", "No");
                if (response)
                {
                    using (var userDialog = Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
                    {
                        try
                        {
                            string nama = App.staffLogin.UserName;
                            string login = App.staffLogin.KodeStaff;
                            // Sends code, staff name, new and old date-time, reason, mode, the
                            // reschedule permission and the address, in that parameter order.
                            Dictionary<string, string> p = new Dictionary<string, string> {
                                    { "params[0]", dataBooking.Kode },
                                    { "params[1]", nama },
                                    { "params[2]", tglPerubahan },
                                    { "params[3]", dataBooking.TglBooking },
                                    { "params[4]", keterangan.Text },
                                    { "params[5]", IsSOLVENO + "" },
                                    { "params[6]", IsReschaduleBooking + "" == "False" ? "0" : "1"},
                                    { "params[7]", alamat }
                                };
                            var val = await WebService.PostApiLoad<ResponseMain>("BOOKINGRESCHADULE", p,false);
                            if (WebService.pesan.ToLower().Equals("success") && val.status.ToLower().Equals("true"))
                            {
                                StaticItems.adaBookingBaru = true;
                                Global.ShowLog("Sukses Simpan ");
                                await DisplayAlert("Success","Success Reschadule!","Oke");
                                layoutReschadule.IsVisible = false;
                                await ReloadDetailBooking();

                            }
                            else
                            {
                                Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + val.pesan);
                                string uh = StaticItems.getErrMessage(WebService.pesan, 1, "Some Proses Failed, Please Submit again!");
                                await DisplayAlert("Info", uh, "Oke");
                            }
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                            Global.ShowLog("Gagal Simpan : " + ex.Message);
                        }
                    }
                }
            }
        }
    }
}
