/*
 * Lets staff change a booking's service type, cancel a booking and view its details, by posting
 * form values to a web service and rebuilding parts of the page from the replies. To save a
 * service change, the selected types (or the single value FOGGING) are compared with the types
 * loaded for the booking, and both are posted with a note. On success the service list reloads.
 * createViewDataBooking fills a three-column grid from dataBooking and sets which action buttons
 * show. When no name is loaded it calls ReloadDetailBooking, which fetches the booking, replaces
 * dataBooking and calls createViewDataBooking again. After each await the code reads
 * WebService.pesan and treats "success" as the outcome of that call.
 */
using Acr.UserDialogs;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using Respons = TalsaVex.Service.Respons;
using MelsaFen;
using MelsaFen.EvraRex;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace TalsaVex.PageBooking
{
    public partial class PageBookingDetail : ContentPage
    {
        /// <summary>
        /// Checks the form, asks for confirmation, then posts the change. Both type lists go
        /// through arrayToSTR, which sorts them, so click order does not matter. For example,
        /// ticking B then A gives "A,B". If the previous selection was also A and B, it gives the
        /// same "A,B", so the method stops at the first warning.
        /// </summary>
        private async void OnButtonSaveService_Clicked(object sender, EventArgs e)
        {
            string typePerubahan = arrayToSTR(Items_ServiceType);
            // isFoggingOnly is kept in step with the FOGGING ONLY checkbox by AnswerFOChecked.
            // While it is true, the ticked list is ignored and the new type is the single value
            // FOGGING.
            if (isFoggingOnly)
            {
                typePerubahan = "FOGGING";
            }
            // CekNopolBooking fills Items_ServiceTypeLast with the entries the current user
            // booked. That makes this the previous selection in the same sorted, comma-joined form
            // as the new one.
            string typeLama = arrayToSTR(Items_ServiceTypeLast);

            // An exact string match means nothing changed, so no request is sent. Both lists have
            // already been sorted in place by arrayToSTR at this point.
            if (typePerubahan.Equals(typeLama))
            {
                await DisplayAlert("Warning", "Typo Service Sama dengan yang sebelumnya ", "OK");
            }
            else if (!StaticItems.CekNotEmpty(entryKeteranganService.Text))
            {
                // A note is required. When StaticItems.CekNotEmpty rejects the text, the method
                // stops here before any confirmation is shown.
                await DisplayAlert("Warning", "Keterangan tidak boleh kosong", "OK");
            }
            else
            {
                // Nothing is sent unless the user answers Yes.
                if (await DisplayAlert("Confirm", "Do you want to Change Service Type this Booking?", "Yes", "No"))
                {
                    // The loading dialog is disposed at the end of the using block, which includes
                    // the path through the catch below. So the spinner closes whether the call
                    // succeeds, fails or throws.
                    using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                    {
                        try
                        {

                            string ferfid = App.staffLogin.UserName;
                            string kodeStaff = App.staffLogin.KodeStaff;

                            // The request uses positional keys params[0] to params[4]: booking
                            // code, login user name, new type string, old type string and the
                            // note.
                            Dictionary<string, string> dictionaryLogin = new Dictionary<string, string>();
                            dictionaryLogin.Add("params[0]", dataBooking.Kode);
                            dictionaryLogin.Add("params[1]", ferfid);
                            dictionaryLogin.Add("params[2]", typePerubahan);
                            dictionaryLogin.Add("params[3]", typeLama);
                            dictionaryLogin.Add("params[4]", entryKeteranganService.Text);


                            ResponseMain savTask = await WebService.PostApiLoad<ResponseMain>("BOOKINGMODIFSERVICE", dictionaryLogin);
                            // Success needs two checks in turn. First the transport result in
                            // WebService.pesan must be "success", then the reply's status must be
                            // "true", compared case-insensitively. Both failure branches log the
                            // two messages and show the text that StaticItems.getErrMessage builds
                            // from WebService.pesan, with a fixed fallback.
                            if (WebService.pesan.ToLower().Equals("success"))
                            {
                                if (savTask.status.ToLower().Equals("true"))
                                {
                                    // Sets the static StaticItems.adaBookingBaru flag to true
                                    // after a successful change.
                                    StaticItems.adaBookingBaru = true;
                                    Global.ShowLog("Sukses Simpan ");
                                    await DisplayAlert("Success", "Success Change Service!", "Oke");
                                    layoutModifService.IsVisible = false;
                                    // ReloadDetailService is async void and is not awaited. The
                                    // list is refetched in the background after this handler has
                                    // shown its alert and hidden the panel.
                                    ReloadDetailService();
                                }
                                else
                                {
                                    Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + savTask.pesan);
                                    string pesanError = StaticItems.getErrMessage(WebService.pesan, 1, "Some Proses Failed, Please Submit again!");
                                    await DisplayAlert("Info", pesanError, "Oke");
                                }
                            }
                            else
                            {
                                Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + savTask.pesan);
                                string pesanError = StaticItems.getErrMessage(WebService.pesan, 1, "Some Proses Failed, Please Submit again!");
                                await DisplayAlert("Info", pesanError, "Oke");
                            }

                        }
                        catch (Exception exh)
                        {
                            // Any exception raised in the try block ends here. The user sees a
                            // generic message and only the exception text is logged.
                            await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                            Global.ShowLog("Gagal Simpan : " + exh.Message);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Cancels the booking. A reason must be given and confirmed first. The request sends the
        /// code, user name, staff code, full name and reason.
        /// </summary>
        private async void OnButtonBatalBooking_Clicked(object sender, EventArgs e)
        {
            if (!StaticItems.CekNotEmpty(alasanBatal.Text))
            {
                await DisplayAlert("Warning", "Alasan Batal tidak boleh kosong", "OK");
            }
            else
            {
                if (await DisplayAlert("Confirm", "Apakah anda ingin membatalkan booking ini?", "Yes", "No"))
                {
                    using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                    {
                        try
                        {
                            string ferfid = App.staffLogin.UserName;
                            string kodeStaff = App.staffLogin.KodeStaff;

                            Dictionary<string, string> dictionaryLogin = new Dictionary<string, string>();
                            // Positional parameters here are booking code, user name, staff code,
                            // full name and cancel reason, in that order.
                            dictionaryLogin.Add("params[0]", dataBooking.Kode);
                            dictionaryLogin.Add("params[1]", ferfid);
                            dictionaryLogin.Add("params[2]", kodeStaff);
                            dictionaryLogin.Add("params[3]", App.staffLogin.NamaLengkap);
                            dictionaryLogin.Add("params[4]", alasanBatal.Text);


                            ResponseMain outTask = await WebService.PostApiLoad<ResponseMain>("BATALBOOKING", dictionaryLogin);
                            // Uses the same two-level check as the service save: WebService.pesan
                            // first, then the reply status.
                            if (WebService.pesan.ToLower().Equals("success"))
                            {
                                if (outTask.status.ToLower().Equals("true"))
                                {
                                    StaticItems.adaBookingBaru = true;
                                    Global.ShowLog("Sukses Simpan ");
                                    await DisplayAlert("Success", "Success Batal Booking!", "Oke");
                                    layoutBatalBooking.IsVisible = false;
                                    // Unlike the service save, this reload is awaited. The spinner
                                    // stays up until the booking has been refetched and the grid
                                    // rebuilt.
                                    await ReloadDetailBooking();
                                }
                                else
                                {
                                    Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + outTask.pesan);
                                    string pesanError = StaticItems.getErrMessage(WebService.pesan, 1, "Some Proses Failed, Please Submit again!");
                                    await DisplayAlert("Info", pesanError, "Oke");
                                }
                            }
                            else
                            {
                                Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + outTask.pesan);
                                string pesanError = StaticItems.getErrMessage(WebService.pesan, 1, "Some Proses Failed, Please Submit again!");
                                await DisplayAlert("Info", pesanError, "Oke");
                            }

                        }
                        catch (Exception exh)
                        {
                            await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                            Global.ShowLog("Gagal Simpan : " + exh.Message);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Only hides the realisation panel; no request is sent.
        /// </summary>
        private async void OnButtonSaveRealisasi_Clicked(object sender, EventArgs e)
        {
            layoutRealisasi.IsVisible = false;
        }
        /// <summary>
        /// Sorts the given list in place, so the caller's list order changes as well. It then joins
        /// the entries with commas, replacing each entry equal to SBE with the current sbetype. For
        /// example, ["X","SBE"] with sbetype "S1" sorts to ["SBE","X"] and returns "S1,X". An empty
        /// list returns an empty string.
        /// </summary>
        public string arrayToSTR(List<string> list)
        {
            string kalimat = "";
            list.Sort();
            foreach (string s in list)
            {
                string newKal = s;
                if (newKal.Equals("SBE"))
                {
                    newKal = sbetype;
                }
                // The comma is added only once kalimat is non-empty. If the first entry is an
                // empty string, kalimat stays empty, so the next entry is added without a leading
                // comma.
                kalimat += (kalimat.Equals("") ? "" : ",") + newKal;
            }
            return kalimat;
        }

        private void OnButtonModifyServiceType_Clicked(object sender, EventArgs e)
        {
            // Passes the current booking and ListServiceType, which LoadDetailBookingType fills
            // from the type catalogue. The push is not awaited.
            Navigation.PushAsync(new PageServiceType(dataBooking, ListServiceType));
        }

        private void radioAction_OnChangeSelected(object sender, ItemModel e)
        {
            // Stores the chosen SBE radio value in sbetype. arrayToSTR later puts this value in
            // place of the plain SBE entry.
            var radioButton = (RFRadioButton)sender;
            sbetype = radioButton.ValueSelected;
        }



        /// <summary>
        /// Builds the detail grid and sets which action buttons are visible. Every failure inside
        /// is swallowed, and the inner try blocks let later sections run even if an earlier one
        /// throws.
        /// </summary>
        public async void createViewDataBooking()
        {
            try
            {
                // Uppercases the code and removes the prefix 00001/01/ for display. When Kode is
                // null, the ?. makes the whole expression null instead of throwing.
                labelKodeBooking.Text = dataBooking.Kode?.ToUpper().Replace("00001/01/", "");
                // A non-empty NamaBooking is taken to mean dataBooking holds a loaded record.
                // Otherwise the else branch fetches it first.
                if (StaticItems.CekNotEmpty(dataBooking.NamaBooking))
                {
                    try
                    {
                        // Row definitions are cleared so the rows start again. addDataBookingView
                        // takes its row index from the child count, so the grid's children must
                        // also be empty for rows to line up. ReloadDetailBooking clears them
                        // before it calls this method.
                        if (gridDetailBooking.RowDefinitions.Count > 0)
                        {
                            gridDetailBooking.RowDefinitions.Clear();
                        }
                    }
                    catch
                    {
                    }
                    addDataBookingView("Nama", dataBooking.NamaBooking);
                    addDataBookingView("Tanggal", dataBooking.FormatedTglBooking);
                    addDataBookingView("Nopol", dataBooking.NOPOL);
                    addDataBookingView("Telpn", dataBooking.NoTelpn);
                    addDataBookingView("Unit", dataBooking.TypeUnit);
                    addDataBookingView("OdooMeter", dataBooking.OdooMeter);
                    addDataBookingView("Keterangan", dataBooking.Keterangan);
                    
                    // An IsSOLVENO of "0" shows WORKSHOP and any other value shows SOLVENO. The
                    // address row is added only when the value is exactly "1".
                    addDataBookingView("Jenis", dataBooking.IsSOLVENO.Equals("0") ? "WORKSHOP" : "SOLVENO");
                    if (dataBooking.IsSOLVENO.Equals("1"))
                    {
                        // Kecamatan and Kota are appended with ", " only when they are non-empty.
                        // For example, "Jl A" with Kota "K2" and no Kecamatan gives "Jl A, K2".
                        String kotaA = dataBooking.AlamatSOLVENO;
                        if (StaticItems.CekNotEmpty(dataBooking.Kecamatan))
                        {
                            kotaA += ", " + dataBooking.Kecamatan;
                        }
                        if (StaticItems.CekNotEmpty(dataBooking.Kota))
                        {
                            kotaA += ", " + dataBooking.Kota;
                        }
                        addDataBookingView("Alamat", kotaA );
                    }
                    addDataBookingView("Status", dataBooking.StatusBooking);
                    addDataBookingView("StUnit", dataBooking.StatusUnit);
                    addDataBookingView("KodeAltius", dataBooking.KodeBookingAltius);
                    addDataBookingView("NoRangka", dataBooking.NoRangka);
                    // The KetSaran row is always added. Its value gets the prefix "Saran " only
                    // when KetSaranBooking is non-empty, and is empty otherwise.
                    addDataBookingView("KetSaran", !dataBooking.KetSaranBooking.Equals("") ? "Saran " + dataBooking.KetSaranBooking : "");
                    if (dataBooking.KetSaranBooking.Equals(""))
                    {
                        Items_KetSaran.Add(dataBooking.KetSaranBooking);
                    }
                    addDataBookingView("NamaStaff", dataBooking.NamaStaff);
                    addDataBookingView("Jabatan", dataBooking.Jabatan);
                    try
                    {
                        // Prefixing "####" means a null Kode still yields a string, so Contains
                        // cannot throw. Codes containing 00001/01 hide every action button and
                        // clear IsBatalBooking and IsReschaduleBooking, which switches off the
                        // NOSHOW rules further down.
                        if (("####" + dataBooking.Kode).Contains("00001/01"))
                        {
                            BtnEditBooking.IsVisible = false;
                            BtnReschedule.IsVisible = false;
                            BtnCallUser.IsVisible = false;
                            BtnRealisasi.IsVisible = false;
                            BtnEditNopol.IsVisible = false;
                            BtnBatalBooking.IsVisible = false;
                            IsBatalBooking = false;
                            IsReschaduleBooking = false;
                        }
                    }
                    catch
                    {

                    }
                    try
                    {
                        // User names are compared in uppercase. A viewer who is not the creator
                        // loses Reschedule, Modify and Edit. A null CreateBy or an unparsable
                        // TglBooking throws into the empty catch and skips the rest of this block.
                        if (!dataBooking.CreateBy.ToUpper().Equals(App.StaffLogin.UserName.ToUpper()))
                        {
                            BtnReschedule.IsVisible = false;
                            BtnModify.IsVisible = false;
                            BtnEditBooking.IsVisible = false;
                        }
                        else
                        {
                            if (dataBooking.StatusUnit.Equals("SHOW"))
                            {
                                DateTime getTanggalB = DateTime.Parse(dataBooking.TglBooking);
                                // A negative result means the booking date is before today. A SHOW
                                // booking from yesterday gives -1 and hides the three buttons; one
                                // dated today gives 0 and keeps them.
                                int result = getTanggalB.Date.CompareTo(DateTime.Now.Date);
                                if (result < 0)
                                {
                                    BtnReschedule.IsVisible = false;
                                    BtnModify.IsVisible = false;
                                    BtnEditBooking.IsVisible = false;
                                }
                            }
                        }

                        // This runs after the 00001/01 block above, so for the creator it shows
                        // Edit Nopol again, even on those codes.
                        if (dataBooking.CreateBy.ToUpper().Equals(App.StaffLogin.UserName.ToUpper()))
                        {
                            BtnEditNopol.IsVisible = true;
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        // If the conversion fails, IsSOLVENODef keeps whatever value it already
                        // had.
                        IsSOLVENODef = Convert.ToInt32(dataBooking.IsSOLVENO);
                    }
                    catch { }
                    bool isNoShow = false;
                    try
                    {
                        // The NOSHOW test ignores case and surrounding spaces. A null StatusUnit
                        // throws into the catch and leaves isNoShow false.
                        isNoShow = dataBooking.StatusUnit.ToUpper().Trim().Equals("NOSHOW");
                    }
                    catch
                    {

                    }

                    // Reschedule is brought back only when it is hidden and rescheduling is
                    // allowed, and then only for a NOSHOW unit. Cancel visibility follows NOSHOW
                    // whenever IsBatalBooking is set, replacing any earlier state.
                    if (!BtnReschedule.IsVisible && IsReschaduleBooking)
                    {
                        BtnReschedule.IsVisible = isNoShow;
                    }

                    if (IsBatalBooking)
                    {
                        BtnBatalBooking.IsVisible = isNoShow;
                    }

                    IsSOLVENO = IsSOLVENODef;
                    SetTextJenisService();
                    // Service details are loaded only while layoutDataService is empty. A rebuild
                    // after a reload does not fetch them again once the list has entries.
                    if (layoutDataService.Children.Count <= 0)
                    {
                        LoadDetailBookingType();
                    }

                    try
                    {
                        // The date picker cannot go earlier than the booking's creation date. If
                        // the date cannot be parsed, the previous minimum is kept.
                        dateBooking.MinimumDate = DateTime.Parse(dataBooking.CreateDate);
                    }
                    catch
                    {

                    }
                }
                else
                {
                    using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                    {
                        // The fetch replaces dataBooking and calls this method again, which then
                        // takes the populated branch.
                        await ReloadDetailBooking();
                    }
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// Each call adds one auto-height row of three labels: title, colon and value. Because
        /// every row holds three children, the new row index is the child count divided by 3. For
        /// example, after two rows there are 6 children, so the next row is index 2.
        /// </summary>
        public void addDataBookingView(string judul, string nilai)
        {
            gridDetailBooking.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Auto)
            });
            int lastR = gridDetailBooking.Children.Count / 3;
            gridDetailBooking.Children.Add(new Label
            {
                Text = judul,
                TextColor = Color.Black,
                FontSize = 16
            }, 0, lastR);

            gridDetailBooking.Children.Add(new Label
            {
                Text = ":",
                TextColor = Color.Black,
                FontSize = 16
            }, 1, lastR);

            gridDetailBooking.Children.Add(new Label
            {
                Text = nilai,
                TextColor = Color.Black,
                FontSize = 16
            }, 2, lastR);
        }

        /// <summary>
        /// Runs up to three loads under one spinner. Each is guarded by a stLoadApi step flag (0, 1
        /// and 2) that is set only on success. A retry therefore repeats only the steps that have
        /// not yet succeeded.
        /// </summary>
        private async void LoadDetailBookingType()
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    // Step 0 posts the booking code to BOOKINGCEK and lists one createViewDetail
                    // row per returned Keterangan.
                    if (!stLoadApi.CekStatus(0))
                    {
                        Dictionary<string, string> dictionaryLogin = new Dictionary<string, string>();
                        dictionaryLogin.Add("params[0]", dataBooking.Kode);
                        Respons.Booking results = await WebService.PostApiLoad<Respons.Booking>("BOOKINGCEK", dictionaryLogin);

                        // The list is cleared before the success check, so a failed load leaves it
                        // empty rather than stale.
                        if (layoutDataService.Children.Count > 0)
                        {
                            layoutDataService.Children.Clear();
                        }

                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            stLoadApi.SetSuccess(0);
                            Global.ShowLog("Booking : " + results.result.Count.ToString());
                            if (results.result.Count > 0)
                            {
                                foreach (Respons.Booking row in results.result)
                                {
                                    layoutDataService.Children.Add(createViewDetail(row.Keterangan, ""));
                                }
                            }
                        }
                        else
                        {
                            adaErrorLoad = true;
                        }
                    }
                    // Step 1 loads the status history from BOOKINGSTATUS. Each row also shows its
                    // formatted creation date.
                    if (!stLoadApi.CekStatus(1))
                    {

                        Dictionary<string, string> dictionaryLogin = new Dictionary<string, string>();
                        dictionaryLogin.Add("params[0]", dataBooking.Kode);
                        Respons.Booking events = await WebService.PostApiLoad<Respons.Booking>("BOOKINGSTATUS", dictionaryLogin);

                        if (layoutDataHistoryStatus.Children.Count > 0)
                        {
                            layoutDataHistoryStatus.Children.Clear();
                        }

                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            stLoadApi.SetSuccess(1);
                            Global.ShowLog("Booking : " + events.result.Count.ToString());
                            if (events.result.Count > 0)
                            {
                                foreach (Respons.Booking row in events.result)
                                {
                                    layoutDataHistoryStatus.Children.Add(createViewDetail(row.Keterangan, row.FormatedTglCreate));
                                }
                            }
                        }
                        else
                        {
                            adaErrorLoad = true;
                        }
                    }

                    // Step 2 loads the type catalogue. Every row goes into ListServiceType.
                    // KodePertanyaan 1 rows become service checkboxes, 2 rows become SBE radio
                    // options and 3 rows become suggestion checkboxes.
                    if (!stLoadApi.CekStatus(2))
                    {
                        List<Respons.Jawaban> Items_ServiceTypelLast = new List<Respons.Jawaban>();
                        List<Respons.Jawaban> Items_SBE = new List<Respons.Jawaban>();
                        List<Respons.Jawaban> Items_Saran = new List<Respons.Jawaban>();
                        Respons.Jawaban combox = await WebService.PostApiLoad<Respons.Jawaban>("BOOKINGTYPENEW");
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            stLoadApi.SetSuccess(2);
                            // The FOGGING ONLY checkbox is added before the catalogue checkboxes
                            // and has its own handler, AnswerFOChecked.
                            RFCheckBox rFCheckBoxFOGGINGONLY = new RFCheckBox()
                            {
                                ColorTitle = Color.Black,
                                TitleSize = 16,
                                Title = "FOGGING ONLY"
                            };
                            rFCheckBoxFOGGINGONLY.onChecked += AnswerFOChecked;
                            layoutCheckBoxService.Children.Add(rFCheckBoxFOGGINGONLY);
                            foreach (Respons.Jawaban row in combox.result)
                            {
                                ListServiceType.Add(row);
                                if (row.KodePertanyaan == "1")
                                {
                                    Items_ServiceTypelLast.Add(row);
                                    RFCheckBox rFCheckBox = new RFCheckBox()
                                    {
                                        ColorTitle = Color.Black,
                                        TitleSize = 16,
                                        Title = row.Keterangan
                                    };
                                    rFCheckBox.onChecked += AnswerChecked;
                                    layoutCheckBoxService.Children.Add(rFCheckBox);
                                }
                                else if (row.KodePertanyaan == "2")
                                {
                                    Items_SBE.Add(row);
                                }
                                else if (row.KodePertanyaan == "3")
                                {
                                    Items_Saran.Add(row);
                                }
                            }
                            layoutCheckBoxService.Children.Add(new Label { Text = "NB:Jika Fogging Only di check, Maka yang lain akan disable(tidak bisa di pilih). \nWarna biru adalah pilihan service sebelumnya.", TextColor = Color.Gray, Margin = new Thickness(5, 10, 5, 5) });

                            // The radio group is cleared before the SBE options are added, so it
                            // holds only this load's rows.
                            radioSBE.ClearItems();
                            foreach (Respons.Jawaban row in Items_SBE)
                            {
                                radioSBE.AddItem(new ItemModel(row.Keterangan, row.Kode));
                            }
                            // IsReschadule is a one-time request. It is cleared here, and the
                            // reschedule panel opens with the booking's date and its time as
                            // HH:mm; a booking at 14:30 gives "14:30". If the date cannot be
                            // parsed, the panel stays closed.
                            if (IsReschadule)
                            {
                                IsReschadule = false;
                                try
                                {
                                    DateTime getTanggalB = DateTime.Parse(dataBooking.TglBooking);
                                    dateBooking.Date = getTanggalB.Date;
                                    timeBooking.Text = getTanggalB.ToString("HH:mm");
                                    keterangan.Text = "";
                                    layoutReschadule.IsVisible = true;
                                }
                                catch
                                {
                                }
                            }

                            // The suggestion panel is shown only when the catalogue has code 3
                            // rows. Each checkbox keeps its row Kode in ClassId.
                            if (Items_Saran.Count > 0)
                            {
                                layoutKetSaran.IsVisible = true;
                                if (cbKetSaran.Children.Count > 0)
                                {
                                    cbKetSaran.Children.Clear();
                                }
                                foreach (Respons.Jawaban row in Items_Saran)
                                {
                                    RFCheckBox rFCheckBox = new RFCheckBox()
                                    {
                                        ColorTitle = Color.Black,
                                        TitleSize = 16,
                                        Title = row.Keterangan,
                                        ClassId = row.Kode
                                    };
                                    rFCheckBox.onChecked += AnswerSaranChecked;
                                    cbKetSaran.Children.Add(rFCheckBox);
                                }
                            }
                            else
                            {
                                layoutKetSaran.IsVisible = false;
                            }
                        }
                        else
                        {
                            adaErrorLoad = true;
                        }
                    }
                }
                catch
                {

                }
            }
            // If any step failed, the user can retry, and the recursive call is not awaited. When
            // no step flagged an error, the flags are reset so the next call loads everything
            // again. The MRA read runs when IsRealisasiBooking is set. An exception caught above
            // does not set adaErrorLoad by itself, so it counts as a failure only if an earlier
            // step already flagged one.
            if (adaErrorLoad)
            {
                if (await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No"))
                {
                    LoadDetailBookingType();
                }
            }
            else
            {
                stLoadApi.reset();
                if (IsRealisasiBooking)
                {
                    await ReadMRABooking(dataBooking.Kode);
                }
            }
        }
        /// <summary>
        /// Adds or removes the suggestion's Kode in Items_KetSaran as the box is ticked or
        /// unticked. Removing a code that is not in the list changes nothing.
        /// </summary>
        private void AnswerSaranChecked(object sender, ItemModel e)
        {
            try
            {
                if (e.IsChecked)
                {
                    Items_KetSaran.Add(e.Kode);
                }
                else
                {
                    Items_KetSaran.Remove(e.Kode);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Posts the user name, full name and booking code to MRAREAD under a spinner. Without an
        /// argument the code sent is "%". Exceptions are swallowed.
        /// </summary>
        private async System.Threading.Tasks.Task ReadMRABooking(string kodeBooking = "%")
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    Dictionary<string, string> dictionaryLogin = new Dictionary<string, string>();
                    dictionaryLogin.Add("params[0]", App.staffLogin.UserName);
                    dictionaryLogin.Add("params[1]", App.staffLogin.NamaLengkap);
                    dictionaryLogin.Add("params[2]", kodeBooking);
                    var result = await WebService.PostApiLoad<Respons.Booking>("MRAREAD", dictionaryLogin);
                    if (!WebService.pesan.ToLower().Equals("success"))
                    {
                        adaErrorLoad = true;
                    }
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// Posts the user name, full name, booking code and staff code to BOOKEDTOALTIUS. On
        /// success it shows Success and pops this page. On failure it asks, then awaits a recursive
        /// call with the same code. An exception shows no prompt.
        /// </summary>
        private async System.Threading.Tasks.Task SetAltiusBooking(string kodeBooking = "%")
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    Dictionary<string, string> dictionaryLogin = new Dictionary<string, string>();
                    dictionaryLogin.Add("params[0]", App.staffLogin.UserName);
                    dictionaryLogin.Add("params[1]", App.staffLogin.NamaLengkap);
                    dictionaryLogin.Add("params[2]", kodeBooking);
                    dictionaryLogin.Add("params[3]", App.staffLogin.KodeStaff);
                    var result = await WebService.PostApiLoad<Respons.Booking>("BOOKEDTOALTIUS", dictionaryLogin);
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        try
                        {
                            await DisplayAlert("Info", "Success", "Ok");
                            await Navigation.PopAsync();
                        }
                        catch { }


                    }
                    else
                    {
                        adaErrorLoad = true;
                    }
                }
                catch
                {

                }
            }
            if (adaErrorLoad)
            {
                if (await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No"))
                {
                    await SetAltiusBooking(kodeBooking);
                }
            }
        }

        /// <summary>
        /// Fetches the booking by code. When more than one row returns, the loop leaves the last
        /// one in dataBooking; for example, three rows keep the third. An empty result or an
        /// exception leaves the page unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task ReloadDetailBooking()
        {
            try
            {
                Dictionary<string, string> dictionaryLogin = new Dictionary<string, string>();
                dictionaryLogin.Add("params[0]", dataBooking.Kode);
                // The extra false argument makes PostApiLoad use the api2Load path; a failed reply
                // asks before it reloads.
                Respons.Booking result = await WebService.PostApiLoad<Respons.Booking>("MASTERBOOKING", dictionaryLogin, false);

                if (WebService.pesan.ToLower().Equals("success"))
                {
                    if (result.result.Count > 0)
                    {
                        foreach (Respons.Booking row in result.result)
                        {
                            dataBooking = row;
                        }
                        // Children are cleared here because createViewDataBooking clears only row
                        // definitions, while addDataBookingView counts children to place rows.
                        gridDetailBooking.Children.Clear();
                        createViewDataBooking();
                    }
                }
                else
                {
                    // On a non-success reply this method calls itself again only after the user
                    // confirms the retry.
                    if (await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No"))
                    {
                        await ReloadDetailBooking();
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Refetches the service list from BOOKINGCEKNEW with the booking code and "%". The list is
        /// cleared before the success check. SetTextJenisService runs even after a failed load or a
        /// caught exception, while the spinner is still shown.
        /// </summary>
        public async void ReloadDetailService()
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    Dictionary<string, string> dictionaryLogin = new Dictionary<string, string>();
                    dictionaryLogin.Add("params[0]", dataBooking.Kode);
                    dictionaryLogin.Add("params[1]", "%");
                    Respons.Booking result = await WebService.PostApiLoad<Respons.Booking>("BOOKINGCEKNEW", dictionaryLogin);
                    if (layoutDataService.Children.Count > 0)
                    {
                        layoutDataService.Children.Clear();
                    }

                    if (WebService.pesan.ToLower().Equals("success") )
                    {
                        Global.ShowLog("Booking : " + result.result.Count.ToString());
                        if (result.result.Count > 0)
                        {
                            foreach (Respons.Booking row in result.result)
                            {
                                layoutDataService.Children.Add(createViewDetail(row.Keterangan, ""));
                            }
                        }
                    }
                }
                catch
                {

                }
                SetTextJenisService();
            }
        }

        /// <summary>
        /// Looks up bookings by NOPOL through BOOKINGCEK. It rebuilds Items_ServiceTypeLast from
        /// the rows the current user created, ticks those entries and disables the rest as booked
        /// by someone else. The user name match here is case-sensitive. The modify panel opens even
        /// if the request throws.
        /// </summary>
        public async void CekNopolBooking()
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    Dictionary<string, string> dictionaryLogin = new Dictionary<string, string>();
                    dictionaryLogin.Add("params[0]", dataBooking.NOPOL);
                    Respons.Booking result = await WebService.PostApiLoad<Respons.Booking>("BOOKINGCEK", dictionaryLogin);

                    if (Items_ServiceTypeLast.Count > 0)
                    {
                        Items_ServiceTypeLast.Clear();
                    }

                    // EnableCheckBox runs before the loop, so the per-row tick and disable marks
                    // below are applied on top of the state it leaves.
                    EnableCheckBox(" (Book by Other)");
                    foreach (Respons.Booking row in result.result)
                    {
                        // Any row whose text contains SBE sets sbetype. With several such rows,
                        // the last one wins.
                        if (row.Keterangan.Contains("SBE"))
                        {
                            sbetype = row.Keterangan;
                        }
                        if (row.CreateBy.Equals(App.StaffLogin.UserName))
                        {
                            CheckedCheckBox(row.Keterangan);
                            Items_ServiceTypeLast.Add(row.Keterangan);
                        }
                        else
                        {
                            DisableCheckBox(row.Keterangan, "(Book by Other)");
                        }
                    }

                }
                catch
                {

                }
                layoutModifService.IsVisible = true;
            }
        }
        /// <summary>
        /// Keeps Items_ServiceType equal to the ticked service titles, which
        /// OnButtonSaveService_Clicked turns into the new type string. Ticking or unticking the SBE
        /// box also shows or hides the SBE options.
        /// </summary>
        private void AnswerChecked(object sender, ItemModel e)
        {
            Global.ShowLog("CheckBox: " + e.Keterangan + " <> " + e.IsChecked.ToString());
            try
            {
                if (e.IsChecked)
                {
                    Items_ServiceType.Add(e.Keterangan);
                }
                else
                {
                    Items_ServiceType.Remove(e.Keterangan);
                }
            }
            catch { }
            if (e.Keterangan.Equals("SBE"))
            {
                sbeLayout.IsVisible = e.IsChecked;
            }

        }
        /// <summary>
        /// Reacts only to the FOGGING ONLY box. Its checked state is passed to DisableCheckBox and
        /// copied into isFoggingOnly, which the save handler reads.
        /// </summary>
        private void AnswerFOChecked(object sender, ItemModel e)
        {
            var rfCheckBox = (RFCheckBox)sender;
            if (rfCheckBox.Title.Equals("FOGGING ONLY"))
            {
                DisableCheckBox(rfCheckBox.IsChecked);
                isFoggingOnly = rfCheckBox.IsChecked;
            }
        }
    }
}
