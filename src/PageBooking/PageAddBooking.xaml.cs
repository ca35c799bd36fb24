/*
 * Drives a multi-step booking entry screen: a question wizard, a service-type page, a review list
 * and a final save to the web service. loadSoal fills Items_soal from an optional existing
 * Booking, groups the questions into Items_GroupSoal and shows the first group, while
 * getTypeBooking builds the service, SBE, suggestion and branch choices from one BOOKINGTYPENEW
 * call. Next advances counterSOal through the groups and appends branch groups from
 * Master_GroupSoal by Proses; CekNopolBooking9 then checks the plate and date against existing
 * bookings and marks the taken service boxes before the service page opens. showReview flattens
 * the answers for the list and footer, and OnButtonNextReview_Clicked posts them as column and
 * value strings. These handlers share page state in instance fields, and the visibility of
 * customPertanyaan, layoutService and layoutReview marks which step is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using TalsaVex.Dialog;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using MelsaFen;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SuaveControls.MaterialForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static TalsaVex.WebService;

namespace TalsaVex.PageBooking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageAddBooking : ContentPage
    {
        /// <summary>
        /// Items_soal holds the flat question list built by loadSoal; Items_Review is the
        /// flattened, normalized copy shown on the review list and posted on save.
        /// </summary>
        public List<Pertanyaan> Items_soal, Items_Review;
        /// <summary>
        /// Items_GroupSoal is the active sequence of question pages, indexed by counterSOal. Groups
        /// are appended from Master_GroupSoal when a page's answer sets nextProses, and ProsesBack
        /// removes them again on going back.
        /// </summary>
        public List<GroupPertanyaan> Items_GroupSoal, Master_GroupSoal;
        public List<Jawaban> Items_Status;
        /// <summary>
        /// Holds the titles of the checked service boxes. The entry "SBE" stands for whichever SBE
        /// type is in sbetype, and the footer and the saved service list replace it with that type.
        /// </summary>
        public List<string> Items_ServiceType;
        /// <summary>
        /// Collects the chosen suggestion notes; showReview joins them into one extra
        /// "KetSaranBooking" answer.
        /// </summary>
        public List<string> Items_KetSaran;
        /// <summary>
        /// Index into Items_GroupSoal of the question page on screen; ProsesNext checks it against
        /// Items_GroupSoal.Count before incrementing.
        /// </summary>
        public int counterSOal = 0;
        public bool isloadData = false;
        public string path_file = "";
        /// <summary>
        /// Optional booking used to prefill the questions; when praSbe is true, several methods
        /// read and write it directly, so the pre-booking flow needs it set.
        /// </summary>
        private Booking dataBooking;
        /// <summary>
        /// Static, so one value is shared by every instance of this page; CekNopolBooking9 resets
        /// it before each check and actionShowBookByOthers displays it.
        /// </summary>
        public static string bookbyOthersData = "";
        /// <summary>
        /// Sent as the IsFromReminderSBE column on save; loadSoal sets it to 1 when the prefilled
        /// booking carries an SBE type.
        /// </summary>
        public int isFromReminderSBE = 0;
        /// <summary>
        /// The last region search popup; isCloseDialog uses it so that a back press dismisses the
        /// popup first.
        /// </summary>
        DialogSearchList popupType;
        /// <summary>
        /// Review list footer whose labels are addressed by position: 0 address, 1 booking type, 2
        /// branch, 3 the "Service Type" heading.
        /// </summary>
        public DetailHeaderFooter detailFooter;
        /// <summary>
        /// True when editing a pre-booking taken from dataBooking; it turns on prefilling of
        /// service types, notes, branch and SOLVENO fields, and the write-back of IsSOLVENO.
        /// </summary>
        public bool praSbe = false;
        /// <summary>
        /// Codes of the chosen Kota and Kecamatan items; kdKota is the link code used to load the
        /// Kecamatan list.
        /// </summary>
        private string kdKota = "", kdKecamatan = "";
        /// <summary>
        /// Kode of the SBE type. It comes from dataBooking.Keterangan or the SBE radio, or
        /// showReview takes it from radioSBE when it is still empty.
        /// </summary>
        public string sbetype = "";
        /// <summary>
        /// Holds getTypeBooking's result, where true means the type load failed; when it is set,
        /// ProsesNext retries the load before the plate check.
        /// </summary>
        private bool adaErrorBookingType = false;
        /// <summary>
        /// When set, review and save use "FOGGING" alone and ignore Items_ServiceType, and the
        /// service page accepts Next with no service checked.
        /// </summary>
        public bool isFoggingOnly = false;

        /// <summary>
        /// Sets up lists, handlers, the SOLVENO radio and the review footer, then starts loadSoal.
        /// praSbe and dataBooking are assigned before loadSoal because it reads both. loadSoal is
        /// async void, so the constructor returns once loadSoal reaches its first pending await,
        /// before the booking types have loaded.
        /// </summary>
        public PageAddBooking(Booking databook = null, bool IsPraSbe = false)
        {
            InitializeComponent();
            Title = "Add Booking";
            NavigationPage.SetHasBackButton(this, false);
            dataBooking = databook;
            isloadData = false;
            counterSOal = 0;
            path_file = "";
            Items_soal = new List<Pertanyaan>();
            Items_Review = new List<Pertanyaan>();
            Items_GroupSoal = new List<GroupPertanyaan>();
            Master_GroupSoal = new List<GroupPertanyaan>();
            Items_Status = new List<Jawaban>();
            Items_ServiceType = new List<string>();
            Items_KetSaran = new List<string>();
            radioSOLVENO.onChecked += RadioSOLVENO_OnChangeSelected;

            entryKota.onClicked += EntryFocusedAction;
            entryKecamatan.onClicked += EntryFocusedAction;
            // WORKSHOP starts checked, so the address layout stays hidden until SOLVENO is picked;
            // in the pre-booking flow loadSoal rebuilds these two items.
            radioSOLVENO.AddItem(new MelsaFen.EvraRex.ItemModel("WORKSHOP") { IsChecked = true });
            radioSOLVENO.AddItem(new MelsaFen.EvraRex.ItemModel("SOLVENO"));
            // The four labels are created in the order AddFooter updates them by index. The
            // fifteen frames after them are placeholders that UpdateFrameList later fills with the
            // chosen services.
            detailFooter = new DetailHeaderFooter();
            detailFooter.AddLabel("Alamat", 16, 5,0,0);
            detailFooter.AddLabel("Type Booking", 16, 5,0,0);
            detailFooter.AddLabel("Cabang", 16, 5,0, 0);
            detailFooter.AddLabel("Service Type", 16, 5, 1, 0);
            for(int a = 0; a < 15; a++)
            {
                detailFooter.AddFrameLabel("", "Service");
            }
            listVjawaban.Footer = detailFooter;
            praSbe = IsPraSbe;
            loadSoal();
        }

        /// <summary>
        /// Routes a tap on either region entry by its ClassId. The Kecamatan list depends on a
        /// chosen Kota, so tapping it before a Kota is chosen only shows an info alert. Any
        /// exception, such as a sender of another type, is swallowed.
        /// </summary>
        private void EntryFocusedAction(object sender, MelsaFen.EvraRex.ItemModel e)
        {
            try
            {
                var view = (MelsaFen.EvraRex.RFSearchEntry)sender;
                var kode = view.ClassId;
                if (kode.Equals("enKota"))
                {
                    ShowWilayah(kode);
                }
                else if (kode.Equals("enKecamatan"))
                {
                    if (StaticItems.CekNotEmpty(entryKota.Text))
                        ShowWilayah(kode, kdKota);
                    else
                        DisplayAlert("Info", "Silahkan pilih Kota terlebih dahulu!", "Ok");
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads the region list for kode+kdLink from the MasterData cache and falls back to
        /// GetWilayah, which fills that cache, when nothing is cached. It then shows the list in a
        /// DialogSearchList. The loading dialog is disposed before the popup is pushed. Example:
        /// kode "enKecamatan" with kdKota "K1" uses the cache key "enKecamatanK1".
        /// </summary>
        public async void ShowWilayah(string kode, string kdLink = "")
        {
            // fromList is never changed, so the popup opens even with an empty list or after a
            // load error.
            bool fromList = true;
            var popupList = new List<TalsaVex.Dialog.DataPopup>();
            try
            {
                using (var loads = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    var lscaches = new List<Jawaban>();
                    lscaches = MasterData.getJawaban(kode + kdLink);

                    if (lscaches.Count <= 0)
                    {
                        var result = await GetWilayah(kode, kdLink);
                        lscaches = result;
                    }
                    foreach (var item in lscaches)
                    {
                        popupList.Add(new Dialog.DataPopup(item.Kode, item.Keterangan, true));
                    }
                }
            }
            catch (Exception ex) { Global.ShowLog("Error : " + ex.Message); }
            if (popupList.Count > 0 || fromList)
            {
                popupType = new DialogSearchList(popupList);
                popupType.HasSystemPadding = true;
                // Strips "en" from the entry id, so "enKota" gives the title "Kota".
                popupType.TitleView = kode.Replace("en", "");
                popupType.CallbackEvent += (object s, Dialog.DataPopup e) =>
                {
                    // Picking a Kota clears the Kecamatan text, since the old Kecamatan belongs to
                    // the previous Kota's list.
                    if (kode.Equals("enKota"))
                    {
                        entryKota.Text = e.Value;
                        kdKota = e.Kode;
                        entryKecamatan.Text = "";
                    }
                    else if (kode.Equals("enKecamatan"))
                    {
                        entryKecamatan.Text = e.Value;
                        kdKecamatan = e.Kode;
                    }
                };
                await PopupNavigation.Instance.PushAsync(popupType);
            }
        }


        /// <summary>
        /// Posts one parameter to the WILAYAH API: a fixed code for the Kota list, or the Kota's
        /// code for its Kecamatan list. Each returned row gets LinkedCode = kode + kdLink and is
        /// added to MasterData under the key ShowWilayah looks up. Empty results are not cached, so
        /// the next tap asks again. Failures and non-success messages give an empty list.
        /// </summary>
        private async Task<List<Jawaban>> GetWilayah(string kode, string kdLink)
        {
              try
            {
                var post = new Dictionary<string, string>()
                {
                    { "params[0]", kode.Equals("enKota")?"050000":kdLink }
                };

                var data = await PostApiLoad<Jawaban>("WILAYAH", post);
                // pesan comes from the statically imported WebService and is read right after the
                // call as its outcome; data.result is used only when it says success, compared
                // ignoring case.
                if (pesan.ToLower().Equals("success"))
                {
                    Global.ShowLog("Jawaban : " + data.result.Count.ToString() + " <> ");
                    if (data.result.Count > 0)
                    {
                        foreach (var x in data.result)
                        {
                            x.LinkedCode = kode + kdLink;
                            MasterData.addJawaban(x);
                        }
                        return data.result;
                    }
                }
            } catch { }
            return new List<Jawaban>();
        }

        /// <summary>
        /// Used by the back button and true when no region popup is open. When one is open, the
        /// getter itself closes it and returns false, so that back press is spent on the popup. Any
        /// exception counts as closed.
        /// </summary>
        public bool isCloseDialog
        {
            get { try
                {
                    if (popupType == null)
                        return true;
                    else if (popupType.isClosedDialog)
                        return true;
                    else
                    {
                        popupType.CloseDialog();
                        return false;
                    }
                } catch { return true; }
            }
        }

        
        /// <summary>
        /// Shows the address layout only for the SOLVENO choice and empties entryAlamat when the
        /// layout is hidden, so a WORKSHOP booking carries no leftover address. In the pre-booking
        /// flow the choice is also written to dataBooking.IsSOLVENO as "1" or "0".
        /// </summary>
        void RadioSOLVENO_OnChangeSelected(object sender, MelsaFen.EvraRex.ItemModel e)
        {
            try
            {
                var isVisible = radioSOLVENO.TextSelected.Equals("SOLVENO");
                layoutAlamat.IsVisible = isVisible;
                if (!layoutAlamat.IsVisible)
                {
                    entryAlamat.Text = "";
                }
                if (praSbe)
                {
                    if(isVisible)
                        dataBooking.IsSOLVENO = "1";
                    else
                        dataBooking.IsSOLVENO = "0";
                }
            }
            catch { }
        }

        /// <summary>
        /// Returning true keeps the page and false lets navigation pop it. It steps back one layer
        /// per press: review list, open popup or question dialog, service page, previous question
        /// group. It returns false only on the first group with nothing open.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            var back = true;
            if (layoutReview.IsVisible)
                layoutReview.IsVisible = false;
            else if (isCloseDialog && !customPertanyaan.HasDialogShowed())
            {
                if (layoutService.IsVisible)
                {
                    layoutService.IsVisible = false;
                    customPertanyaan.IsVisible = true;
                }
                else if (counterSOal > 0)
                {
                    // ProsesBack must run before counterSOal drops, because it compares the
                    // current page's Proses with the previous one's.
                    ProsesBack(Items_GroupSoal[counterSOal].Proses, Items_GroupSoal[counterSOal - 1].Proses);
                    counterSOal--;
                    customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan);
                    back = true;
                }
                else 
                    back = false;
            }
                
            return back;
        }

        /// <summary>
        /// Steps back the same way as the hardware back button, without the review and popup
        /// layers. On the first group it clears customPertanyaan's cache and pops the page.
        /// </summary>
        private void OnButtonBackSoal_Clicked(object sender, EventArgs e)
        {
            if (layoutService.IsVisible)
            {
                layoutService.IsVisible = false;
                customPertanyaan.IsVisible = true;
            }
            else if (counterSOal > 0)
            {
                ProsesBack(Items_GroupSoal[counterSOal].Proses, Items_GroupSoal[counterSOal - 1].Proses);
                counterSOal--;
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan);
            }
            else
            {
                customPertanyaan.ClearCache();
                try
                {
                    Navigation.PopAsync();
                }
                catch { }
            }
        }

        /// <summary>
        /// When leaving a page whose Proses differs from the page before it, every group with that
        /// Proses is removed from Items_GroupSoal, and customPertanyaan.nextProses is set back to
        /// that Proses so a later Next can append the groups again through NextQuestionProses.
        /// Comparison ignores case. Example: groups with Proses P0, P1, P1 and the counter at 1:
        /// ProsesBack("P1","P0") removes both P1 groups, leaving one group. Equal codes leave the
        /// list unchanged.
        /// </summary>
        public void ProsesBack(string kodelast, string kodenew)
        {
            try
            {
                if (!kodelast.ToUpper().Equals(kodenew.ToUpper()))
                {
                    customPertanyaan.nextProses = kodelast;
                    // Iterates from the end so that RemoveAt does not shift the indexes still to
                    // be visited.
                    for (int a = Items_GroupSoal.Count - 1;  a >= 0; a--)
                    {
                        try
                        {
                            if (Items_GroupSoal[a].Proses.ToUpper().Equals(kodelast.ToUpper()))
                            {
                                Global.ShowLog("Clear Proses : " + kodelast + " <> " + Items_GroupSoal[a].GroupPage.ToString());
                                Items_GroupSoal.RemoveAt(a);
                            }
                        } catch(Exception ex)
                        {
                            Global.ShowLog("error Clear Proses : " + kodelast + "<>" + ex.Message);
                        }
                    }
                }
            } catch { }
        }

        /// <summary>
        /// Handles Next for two steps. On the service page it checks the SOLVENO address fields and
        /// that a service or fogging-only is chosen, then opens the review. On a question page it
        /// copies customPertanyaan's answers into the current group and advances with ProsesNext.
        /// </summary>
        private async void OnButtonNextSoal_Clicked(object sender, EventArgs e)
        {
            var isSOLVENO = "0";
            var alamatCust = "";
            var kotaCust = "";
            var kecamatanCust = "";
            try
            {
                if (radioSOLVENO.TextSelected.Equals("SOLVENO"))
                    isSOLVENO = "1";
            }
            catch { }
            try
            {
                // The address entries are read only for SOLVENO, so a WORKSHOP booking passes the
                // address check with empty values.
                if (isSOLVENO.Equals("1"))
                {
                    kotaCust = StaticItems.CekPetik(entryKota.Text);
                    kecamatanCust = StaticItems.CekPetik(entryKecamatan.Text);
                    alamatCust = StaticItems.CekPetik(entryAlamat.Text);
                }
            }
            catch { }


            // The service page is visible only after the questions are finished and the plate
            // check has passed.
            if (layoutService.IsVisible)
            {
                if (isSOLVENO.Equals("1") && (!StaticItems.CekNotEmpty(alamatCust) || !StaticItems.CekNotEmpty(kotaCust) 
                    || !StaticItems.CekNotEmpty(kecamatanCust)))
                    await DisplayAlert("Warning", "Silahkan Lengkapi Kota, Kecamatan dan Alamat Service/Customer!", "OK");
                else if (Items_ServiceType.Count > 0 || isFoggingOnly)
                    showReview();
                else
                    await DisplayAlert("Info", "Silahkan Pilih Type Service", "Ok");
            }
            else
            {
                // The answers are stored before ProsesNext, so that getNopolAndTgl and showReview
                // see the latest values.
                if (customPertanyaan.HasAnswer())
                {
                    setJawaban(customPertanyaan.listJawabanUser, counterSOal);
                    Global.ShowLog("Next Proses : " + customPertanyaan.nextProses);
                    ProsesNext();
                }
                else
                    await DisplayAlert("Warning", "Please Select your Answer!", "Ok");
            }
        }

        /// <summary>
        /// Moves to the next loaded group if there is one. Otherwise it appends the
        /// Master_GroupSoal groups whose Proses matches nextProses and calls itself to show the
        /// first of them. When nothing is appended, the questions are finished: the booking types
        /// are reloaded if the earlier load failed, and then CekNopolBooking9 runs. Example:
        /// counter 0, one group and a nextProses matching two master groups gives three groups, and
        /// the recursive call moves to index 1.
        /// </summary>
        public async void ProsesNext()
        {

            if (counterSOal + 1 < Items_GroupSoal.Count)
            {
                counterSOal++;
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan);
            }
            else
            {
                int hasil = NextQuestionProses(customPertanyaan.nextProses);
                customPertanyaan.ClearNext();
                if (hasil > 0)
                {
                    ProsesNext();
                }
                else
                {
                    if (!adaErrorBookingType)
                        CekNopolBooking9();
                    else
                    {
                        // A failed reload shows a warning and stays on the questions; pressing
                        // Next again retries it.
                        adaErrorBookingType = await getTypeBooking();
                        if (!adaErrorBookingType)
                            CekNopolBooking9();
                        else
                            await DisplayAlert("Warning", "ada gagal Load. Silahkan reload", "OK");
                    }
                }

            }
        }

        public async void CekNopolBooking()
        {
            using (var loads = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                var adaBoooking = false;
                var successLoad = false;
                try
                {
                    var post = new Dictionary<string, string>()
                    {
                        { "params[0]", getNopol() },
                        {"params[1]", "NOSHOW" }
                    };

                    var data = await PostApiLoad<Booking>("BOOKINGCEKNEW", post);
                    if (pesan.ToLower().Equals("success"))
                    {
                        successLoad = true;
                        EnableCheckBox(" (Book by Other)");
                        foreach (var x in data.result)
                        {
                            if (x.CreateBy.Equals(App.StaffLogin.UserName))
                            {
                                adaBoooking = true;
                            }
                            else
                            {
                                DisableCheckBox(x.Keterangan, "(Book by Other)");
                            }
                        }
                    }
                } catch { }

                
                if (!successLoad)
                    await DisplayAlert("Warning", "Ada problem saat cek Nopol. Silahkan tekan tombol Next Lagi.", "Ok");
                else if (adaBoooking)
                    await DisplayAlert("Warning", "Anda sudah membuat booking dengan nopol ini, silahkan ganti nopol atau update booking anda.", "Ok");
                else
                {
                    layoutService.IsVisible = true;
                    customPertanyaan.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Asks BOOKINGCEKNOPOL9 for bookings on the answered plate and date, with "NOSHOW" as the
        /// second parameter. It marks the taken service types on the service page. It opens that
        /// page only when the load succeeded and no row was created by the logged-in user. An
        /// exception before the success check leaves successLoad false, which asks the user to
        /// press Next again.
        /// </summary>
        public async void CekNopolBooking9()
        {
            using (var loads = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                var adaBoooking = false;
                var successLoad = false;
                try
                {
                    var data_nopol_tgl = getNopolAndTgl();
                    Global.ShowLog("Cek NOPOL : " + data_nopol_tgl[0] + " <> " + data_nopol_tgl[1]);
                    var post = new Dictionary<string, string>()
                    {
                        { "params[0]", data_nopol_tgl[0] },
                        {"params[1]", "NOSHOW" },
                        {"params[2]", data_nopol_tgl[1] }
                    };
                    var data = await PostApiLoad<Booking>("BOOKINGCEKNOPOL9", post);
                    // Cleared before the call, so text from an earlier plate does not remain.
                    bookbyOthersData = "";
                    if (pesan.ToLower().Equals("success"))
                    {
                        successLoad = true;
                        // Markers from an earlier check are stripped and all boxes re-enabled
                        // first. DisableCheckBox appends " " plus the marker, which is exactly the
                        // text EnableCheckBox removes, e.g. "SBE (Book by Other)" goes back to
                        // "SBE".
                        EnableCheckBox(" (Book by Other)");
                        EnableCheckBox(" (Ada PKB)");
                        var adaPKB = false;
                        foreach (var x in data.result)
                        {
                            // A row with Kode ADAPKB is not a booking; it only flags that the
                            // SERVICE box must be disabled and marked "(Ada PKB)".
                            if (x.Kode.Equals("ADAPKB"))
                            {
                                adaPKB = true;
                            }
                            else if (x.CreateBy.Equals(App.StaffLogin.UserName))
                            {
                                adaBoooking = true;
                            }
                            else
                            {
                                // Each other user's row overwrites the text, and its Keterangan
                                // names the service box to disable.
                                bookbyOthersData = x.Keterangan + " By " + x.NamaStaff + " - " + x.Jabatan + " at " + x.FormatedTglBooking + " " + x.InfoData + "\n";
                                DisableCheckBox(x.Keterangan, "(Book by Other)");
                            }
                        }

                        if (adaPKB)
                        {
                            DisableCheckBox("SERVICE", "(Ada PKB)");
                        }
                        // For sales users the WARRANTY box is hidden once the check succeeds.
                        if (App.isSales)
                        {
                            VisibleCheckBox("WARRANTY", false);
                        }
                        if (StaticItems.CekNotEmpty(bookbyOthersData))
                            btnBookByOthers.IsVisible = true;
                    }
                } catch { }


                // A failed check asks the user to press Next again, and a booking with this plate
                // by the same user blocks with a warning. Otherwise the service page replaces the
                // questions.
                if (!successLoad)
                    await DisplayAlert("Warning", "Ada problem saat cek Nopol. Silahkan tekan tombol Next Lagi.", "Ok");
                else if (adaBoooking)
                    await DisplayAlert("Warning", "Anda sudah membuat booking dengan nopol ini, silahkan ganti nopol atau update booking anda.", "Ok");
                else
                {
                    layoutService.IsVisible = true;
                    customPertanyaan.IsVisible = false;
                }
            }
        }

        public string getNopol()
        {
            string result = "";
            try
            {
                foreach (var item in Items_GroupSoal)
                {
                    foreach (var item2 in item.ListPertanyaan)
                    {
                        switch (item2.Kode)
                        {
                            case "NOPOL":
                                result = item2.JawabanUser.Replace(" ", "").ToUpper();
                                break;
                        }
                    }
                }
            } catch { }
            return result;
        }

        /// <summary>
        /// Scans every question in every group and returns the NOPOL answer without spaces and
        /// upper-cased, plus the raw TglBooking answer. A later match overwrites an earlier one,
        /// and a missing question leaves "". Example: "ab 12 c" gives "AB12C". An exception, such
        /// as a null answer, stops the scan and returns what was found so far.
        /// </summary>
        public string[] getNopolAndTgl()
        {
            string[] result = { "", "" };
            try
            {
                foreach (var item in Items_GroupSoal)
                {
                    foreach (var item2 in item.ListPertanyaan)
                    {
                        switch (item2.Kode)
                        {
                            case "NOPOL":
                                result[0] = item2.JawabanUser.Replace(" ", "").ToUpper();
                                break;
                            case "TglBooking":
                                result[1] = item2.JawabanUser;
                                break;
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Re-enables every service box, sets its title black and removes the given marker text
        /// from its title. Children that are not RFCheckBox fail the cast and are skipped.
        /// </summary>
        public void EnableCheckBox(string replace = "")
        {
            try
            {
                foreach (var item in layoutCheckBoxService.Children)
                {
                    try
                    {
                        var xx = (MelsaFen.EvraRex.RFCheckBox)item;
                        xx.IsEnabled = true;
                        xx.ColorTitle = Color.Black;
                        if (!replace.Equals(""))
                        {
                            var title = xx.Title;
                            title = title.Replace(replace, "");
                            xx.Title = title;
                        }
                    } catch { }
                }
            } catch { }
        }

        /// <summary>
        /// Builds Items_Review from every question in group order. NOPOL and phone answers are
        /// normalized in place, so the saved values change as well. It then adds the joined
        /// suggestion notes, fills the footer and shows the review layout. The layout is shown even
        /// if building the list threw.
        /// </summary>
        public void showReview()
        {
            try {
                // An empty sbetype takes the SBE radio's value here, so review and save use the
                // selected SBE type when no reminder type was given.
                if (sbetype.Equals(""))
                    sbetype = radioSBE.ValueSelected;
            } catch { }
            try
            {
                // Clearing ItemsSource first makes the list rebind when the same Items_Review list
                // is assigned again below.
                listVjawaban.ItemsSource = null;
                Items_Review.Clear();
                foreach (var item in Items_GroupSoal)
                {
                    foreach (var item2 in item.ListPertanyaan)
                    {
                        if (item2.Kode.Equals("NOPOL"))
                        {
                            // Removes spaces and any line breaks and upper-cases the rest: "ab
                            // 12\nc" becomes "AB12C".
                            item2.JawabanUser = item2.JawabanUser.Replace(" ", "").Replace("\r\n", "").Replace("\n", "").Replace("\r", "").ToUpper();
                        }
                        else if (item2.Kode.Equals("NoTelpn"))
                        {
                            item2.JawabanUser = StaticItems.formatPhone(item2.JawabanUser);
                        }
                        if (praSbe && item2.Kode.Equals("TglBooking") && item2.JawabanUser.Length > 20)
                        {
                            item2.JawabanUser = item2.JawabanUser.Substring(item2.JawabanUser.Length - 23).Trim();
                        }
                        Items_Review.Add(item2);
                    }
                }
                
                if (Items_KetSaran.Count > 0)
                {
                    var ketSaranReview = "";
                    foreach (var item in Items_KetSaran)
                    {
                        // Joins the items with ", ", so ["A","B"] gives "A, B".
                        ketSaranReview += (ketSaranReview.Equals("") ? "" : ", ") + item;
                    }
                    // The notes become a synthetic question, so they appear in the review list and
                    // are posted like any answer under the column KetSaranBooking.
                    var ketSaranPertanyaan = new Pertanyaan("KetSaranBooking", "Keterangan Saran", 1, "FREETEXT", "XX");
                    ketSaranPertanyaan.JawabanUser = ketSaranReview;
                    Items_Review.Add(ketSaranPertanyaan);
                }

                listVjawaban.ItemsSource = Items_Review;
                AddFooter();
            }
            catch { }
            if (!layoutReview.IsVisible)
                layoutReview.IsVisible = true;
        }

        /// <summary>
        /// Writes the address, booking type and branch into footer labels 0 to 2 and passes the
        /// service names to the frame list. The address appends Kecamatan and then Kota when they
        /// are filled, giving "Alamat : X, Y, Z"; for WORKSHOP, label 0 is emptied. Fogging-only
        /// shows only "FOGGING"; otherwise "SBE" is replaced by sbetype.
        /// </summary>
        void AddFooter()
        {
            try
            {
                if (radioSOLVENO.TextSelected.Equals("SOLVENO"))
                {
                    var textAlamat = "Alamat : " + entryAlamat.Text;
                    if (StaticItems.CekNotEmpty(entryKecamatan.Text)) textAlamat += ", " + entryKecamatan.Text;
                    if (StaticItems.CekNotEmpty(entryKota.Text)) textAlamat += ", " + entryKota.Text;
                    detailFooter.UpdateLabel(textAlamat, 0);
                }
                else detailFooter.UpdateLabel("", 0);
            }
            catch { }
            detailFooter.UpdateLabel("Type Booking : " + radioSOLVENO.TextSelected, 1);
            detailFooter.UpdateLabel("Cabang   : " + radioCabang.TextSelected, 2);

            var services = new List<string>();
            if (isFoggingOnly) services.Add("FOGGING");
            else foreach(var x in Items_ServiceType)
            {
                    try
                    {
                        var str = x;
                        if (str.Equals("SBE"))
                            str = sbetype;
                        services.Add(str);
                    }
                    catch { }
                }
            detailFooter.UpdateFrameList(services);
        }

        Xamarin.Forms.View CreateViewFooter()
        {
            var lAlamat = new Label()
            {
                Text = "Alamat : " + entryAlamat.Text,
                TextColor = Color.Black,
                FontSize = 16,
                Margin = new Thickness(0, 0, 0, 5),
                IsVisible = false
            };
            try
            {
                if (radioSOLVENO.TextSelected.Equals("SOLVENO"))
                {
                    lAlamat.IsVisible = true;
                    if (StaticItems.CekNotEmpty(entryKecamatan.Text)) lAlamat.Text += ", " + entryKecamatan.Text;
                    if (StaticItems.CekNotEmpty(entryKota.Text)) lAlamat.Text += ", " + entryKota.Text;
                }
            }
            catch { }
            var stack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                Padding = new Thickness(5, 10, 5, 10),
                Children = {
                    lAlamat,
                    new Label()
                    {
                        Text = "Type Booking : " + radioSOLVENO.TextSelected,
                        TextColor = Color.Black,
                        FontSize = 16,
                        Margin = new Thickness(0, 0, 0, 15)
                    },
                    new Label()
                    {
                        Text = "Service Type",
                        TextColor = Color.Black,
                        FontSize = 20,
                        FontAttributes=FontAttributes.Bold
                    }
                }
            };
            if (isFoggingOnly) stack.Children.Add(createServiceUnit("FOGGING"));
            else foreach (var x in Items_ServiceType)
                {
                    try
                    {
                        var str = x;
                        if (str.Equals("SBE"))
                            str = sbetype;
                        stack.Children.Add(createServiceUnit(str));
                    }
                    catch { }
                }
            return stack;
        }

        /// <summary>
        /// Only hides the review layout, which leaves the service page beneath it.
        /// </summary>
        private void OnButtonBackReview_Clicked(object sender, EventArgs e)
        {
            if (layoutReview.IsVisible)
            {
                layoutReview.IsVisible = false;
            }
        }

        public string getKodeStatus(string status)
        {
            var result = status;
            try
            {
                foreach (var item in Items_Status)
                {
                    if (item.Keterangan.ToLower().Trim().Equals(status.ToLower().Trim()))
                    {
                        result = item.Kode;
                        break;
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Saves the booking after a confirm dialog. The answers and fixed fields are sent as a
        /// comma-separated column list and a matching value list, plus a plain text of the answers
        /// joined with "#BTS#". Success sets StaticItems.adaBookingBaru and closes the page; any
        /// other result shows an alert and keeps the review open.
        /// </summary>
        private async void OnButtonNextReview_Clicked(object sender, EventArgs e)
        {
            var isSOLVENO = "0";
            var alamatCust = "";
            var kotaCust = "";
            var kecamatanCust = "";
            // Default branch code, replaced by the branch radio's value when reading it succeeds.
            var kodeCabang = "00001/01";
            try
            {
                if (radioSOLVENO.TextSelected.Equals("SOLVENO"))
                    isSOLVENO = "1";
            }
            catch { }
            try
            {
                kodeCabang = radioCabang.ValueSelected;
            }
            catch { }
            try {
                if (isSOLVENO.Equals("1"))
                {
                    kotaCust = StaticItems.CekPetik(entryKota.Text);
                    kecamatanCust = StaticItems.CekPetik(entryKecamatan.Text);
                    alamatCust = StaticItems.CekPetik(entryAlamat.Text);
                }
            } catch { }

            // Only the address is checked here, because the service page's Next already required
            // Kota and Kecamatan.
            if (isSOLVENO.Equals("1") && !StaticItems.CekNotEmpty(alamatCust))
                await DisplayAlert("Warning", "Silahkan Isi Alamat Service/Customer!", "OK");
            else
            {
                bool answer = await DisplayAlert("Confirm", "Do you want to save this Booking?", "Yes", "No");
                if (answer)
                {
                    using (var loads = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                    {
                        try
                        {
                            // First part of the booking code, derived from the current date by
                            // getPartKodeBooking.
                            string partKodeBooking = getPartKodeBooking();
                            var user = App.staffLogin.UserName;
                            var KodeStaff = App.staffLogin.KodeStaff;
                            var kodesales = App.staffLogin.kodesales;
                            var colls = "";
                            var values = "";
                            var textfix = "";
                            // colls and values must stay aligned position by position: each review
                            // question adds its Kode to one and its quoted answer to the other.
                            // Example: answers A and B give colls "NamaBooking,NoTelpn", values
                            // "'A','B'" and textfix "A#BTS#B".
                            foreach (var values_post in Items_Review)
                            {
                                colls += (String.IsNullOrEmpty(colls) ? "" : ",") + values_post.Kode;
                                values += (String.IsNullOrEmpty(values) ? "" : ",") + "'" + StaticItems.CekPetik(values_post.JawabanUser) + "'";
                                textfix += (string.IsNullOrEmpty(textfix) ? "" : "#BTS#") + StaticItems.CekPetik(values_post.JawabanUser);
                            }
                            // Fixed tail whose order must match the value tail on the next line.
                            // @Kode is left unquoted for the receiving side to fill, the flags and
                            // IsFromReminderSBE go as bare numbers, and the text fields are
                            // quoted.
                            colls += ",CreateBy,Operator,KodeStaff,Kode,StatusBooking,FoggingOnly,IsSOLVENO,IsFromReminderSBE,AlamatSOLVENO,Kota,Kecamatan,KodeCabang ";
                            values += ",'" + user + "','" + user + "','" + KodeStaff + "',@Kode,'CREATE'," + (isFoggingOnly ? "1" : "0") + "," + isSOLVENO+ "," + isFromReminderSBE + ", '" + alamatCust + "', '" + kotaCust + "', '" + kecamatanCust + "', '" + kodeCabang + "' ";
                            // textfix ends with the booking type, e.g. "A#BTS#B#BTS#WORKSHOP".
                            try { textfix += "#BTS#" + radioSOLVENO.TextSelected; } catch { }
                            var servicereview = "";
                            // Builds the same service list as the footer, comma-joined:
                            // fogging-only sends "FOGGING"; otherwise ["SERVICE","SBE"] with
                            // sbetype "T1" sends "SERVICE,T1".
                            if (isFoggingOnly) servicereview = "FOGGING";
                            else foreach (var values_post in Items_ServiceType)
                            {

                                var str = values_post;
                                if (str.Equals("SBE"))
                                    str = sbetype;
                                servicereview += (servicereview.Equals("") ? "" : ",") + str;
                            }

                            var post = new Dictionary<string, string>()
                        {
                            { "params[0]", partKodeBooking },
                            { "params[1]", colls },
                            { "params[2]", values },
                            { "params[3]", user },
                            { "params[4]", servicereview },
                            { "params[5]", kodesales },
                            { "params[6]", textfix }
                        };
                            string apiname = "";
                            // Sales users post to PRABOOKINGADD and everyone else to
                            // BOOKINGADDNEW, with the same parameters.
                            if (!App.isSales)
                                apiname = "BOOKINGADDNEW";
                            else apiname = "PRABOOKINGADD";

                            var data = await PostApiLoad<ResponseMain>(apiname, post);
                            // Both the call's message and the response's own status must say
                            // success, compared ignoring case.
                            if (pesan.ToLower().Equals("success") && data.status.ToLower().Equals("true"))
                            {
                                StaticItems.adaBookingBaru = true;
                                Global.ShowLog("Sukses Simpan ");
                                await DisplayAlert("Success", "Success Add Booking!", "Oke");
                                try
                                {
                                    await Navigation.PopAsync();
                                }
                                catch { }
                            }
                            else
                            {
                                Global.ShowLog("Gagal Simpan : " + pesan + " <> " + data.pesan);
                                var errs = StaticItems.getErrMessage(pesan, 1, "Some Proses Failed, Please Submit again!");
                                await DisplayAlert("Info", errs, "Oke");
                            }
                        }
                        catch(Exception ex)
                        {
                            await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                            Global.ShowLog("Gagal Simpan : " + ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies answers into the group at the given index by matching Kode. Each stored question
        /// takes the first user answer with the same Kode, and questions without a match keep their
        /// earlier answer. An out-of-range index is caught and logged.
        /// </summary>
        public void setJawaban(List<Pertanyaan> listJawabanUser, int counterSOal)
        {
            try
            {
                foreach (var item in Items_GroupSoal[counterSOal].ListPertanyaan)
                {
                    foreach (var item2 in listJawabanUser)
                    {
                        if (item.Kode.Equals(item2.Kode))
                        {
                            item.JawabanUser = item2.JawabanUser;
                            break;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Global.ShowLog("Gagal : " + ex.Message);
            }
        }

        /// <summary>
        /// Concatenates converter.Encode of the year minus 2000, the month and the day, read from
        /// the device clock, so bookings made on the same day share this part.
        /// </summary>
        public string getPartKodeBooking()
        {
            Base36 converter = new Base36();
            DateTime timeku = DateTime.Now;
            return converter.Encode(timeku.Year - 2000) + converter.Encode(timeku.Month) + converter.Encode(timeku.Day);
        }

        /// <summary>
        /// Appends every Master_GroupSoal group whose Proses equals next, ignoring case, in master
        /// order, and returns how many were appended. An empty next, or no match, returns 0, which
        /// ProsesNext takes as the end of the questions.
        /// </summary>
        public int NextQuestionProses(string next)
        {
            var hasil = 0;
            try
            {
                if (!next.Equals(""))
                {
                    foreach (var item in Master_GroupSoal)
                    {
                        if (item.Proses.ToUpper().Equals(next.ToUpper()))
                        {
                            Items_GroupSoal.Add(item);
                            hasil++;
                        }
                    }
                }
            }
            catch { }
            return hasil;
        }

        /// <summary>
        /// Rebuilds the choices on the service page from one BOOKINGTYPENEW response, sorting rows
        /// by KodePertanyaan: "1" service checkboxes, "2" SBE radio items, "3" suggestion
        /// checkboxes and "4" branch radio items; other values are dropped. Returns true on failure
        /// (a non-success message or an exception) and false on success.
        /// </summary>
        public async Task<bool> getTypeBooking()
        {
            var adaError = false;
            using (var loads = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    var getTypeService = new List<string>();
                    var getNote = new List<string>();
                    if (praSbe)
                    {
                        // Pre-booking types and notes are stored comma-joined; splitting and
                        // trimming the leading space turns "SERVICE, TOWING" into "SERVICE" and
                        // "TOWING", which are compared below ignoring case.
                        var tempGetTypeService = dataBooking.KeteranganType.Split(",", StringSplitOptions.None);
                        foreach (var x in tempGetTypeService)
                        {
                            getTypeService.Add(x.TrimStart());
                        }
                        var tempGetNote = dataBooking.KetSaranBooking.Split(",", StringSplitOptions.None);
                        foreach (var x in tempGetNote)
                        {
                            getNote.Add(x.TrimStart());
                        }
                    }
                    // The service boxes are cleared first, so a retry from ProsesNext does not
                    // duplicate them.
                    if (layoutCheckBoxService.Children.Count > 0)
                        layoutCheckBoxService.Children.Clear();
                    var booking = new List<Jawaban>();
                    var sbe = new List<Jawaban>();
                    var saranList = new List<Jawaban>();
                    var lsCabang = new List<Jawaban>();
                    var data = await PostApiLoad<Jawaban>("BOOKINGTYPENEW", null);
                    if (pesan.ToLower().Equals("success"))
                    {
                        var foCheckBox = new MelsaFen.EvraRex.RFCheckBox()
                        {
                            Title = "FOGGING ONLY",
                            TitleSize = 16,
                        };
                        foCheckBox.onChecked += AnswerFOChecked;
                        foreach (var x in data.result)
                        {
                            if (x.KodePertanyaan == "1")
                            {
                                booking.Add(x);
                                var sbeCheck = false;
                                // With an SBE type already known, the SBE box is counted as chosen
                                // and hidden, and the SBE radio layout is shown instead.
                                // DisableCheckBox unhides the box again if the plate check finds
                                // SBE taken.
                                if (x.Keterangan.Equals("SBE") && StaticItems.CekNotEmpty(sbetype))
                                {
                                    sbeCheck = true;
                                    Items_ServiceType.Add("SBE");

                                    sbeLayout.IsVisible = true;
                                }
                                var praCheck = false;
                                if (praSbe)
                                {
                                    foreach (var praCheckData in getTypeService)
                                    {
                                        if (x.Keterangan.ToLower() == praCheckData.ToLower())
                                        {
                                            praCheck = true;
                                            // Types saved on the pre-booking start checked and are
                                            // also added to Items_ServiceType here.
                                            Items_ServiceType.Add(x.Keterangan);
                                        }
                                    }
                                }
                                var acheckbox = new MelsaFen.EvraRex.RFCheckBox() { ColorTitle = Color.Black, TitleSize = 16, Title = x.Keterangan, IsVisible = !sbeCheck, IsChecked = praCheck };
                                acheckbox.onChecked += AnswerChecked;
                                layoutCheckBoxService.Children.Add(acheckbox);
                            }
                            else if (x.KodePertanyaan == "2")
                            {
                                sbe.Add(x);
                            }
                            else if (x.KodePertanyaan == "3")
                            {
                                saranList.Add(x);
                            }
                            else if (x.KodePertanyaan == "4")
                            {
                                lsCabang.Add(x);
                            }
                        }
                        // The first branch is selected by default; a pre-booking's own branch
                        // replaces it below.
                        var i = 0;
                        foreach (var x in lsCabang) {
                            radioCabang.AddItem(
                                new MelsaFen.EvraRex.ItemModel(x.Keterangan, x.Kode) { IsChecked = (i == 0) }
                            );
                            i++;
                        }
                        if (praSbe)
                        {
                            try
                            {
                                radioCabang.ValueSelected = dataBooking.KodeCabang;
                            }
                            catch { }
                        }
                        var i2 = 0;
                        var iSBE = 0;
                        // The SBE radio item whose Kode equals sbetype, ignoring case, starts
                        // checked, and iSBE records its index.
                        foreach (var item in sbe)
                        {
                            var issbeWorkshop = false;
                            if (StaticItems.CekNotEmpty(sbetype))
                            {
                                if (item.Kode.ToUpper().Equals(sbetype.ToUpper()))
                                {
                                    iSBE = i2;
                                    issbeWorkshop = true;
                                }
                            }
                            radioSBE.AddItem(new MelsaFen.EvraRex.ItemModel(item.Keterangan, item.Kode)
                            {
                                IsChecked = issbeWorkshop
                            });
                            i2++;
                        }
                        // The suggestion section is hidden when the response has no rows of kind
                        // "3".
                        if (saranList.Count > 0) {
                            layoutKetSaran.IsVisible = true;
                            if (cbKetSaran.Children.Count > 0) cbKetSaran.Children.Clear();
                            foreach (var item in saranList)
                            {
                                var praCheck = false;
                                if (praSbe)
                                {
                                    foreach (var praCheckData in getNote)
                                    {
                                        if (item.Keterangan.ToLower() == praCheckData.ToLower())
                                        {
                                            praCheck = true;
                                            Items_KetSaran.Add(item.Keterangan);
                                        }
                                    }
                                }
                                var acheckbox = new MelsaFen.EvraRex.RFCheckBox() { ColorTitle = Color.Black, TitleSize = 16, Title = item.Keterangan, ClassId = item.Kode, IsChecked = praCheck };
                                acheckbox.onChecked += AnswerSaranChecked;
                                cbKetSaran.Children.Add(acheckbox);
                            }
                        }
                        else layoutKetSaran.IsVisible = false;
                    }
                    else adaError = true;
                }
                catch
                {
                    adaError = true;
                }
            }
            return adaError;
        }

        /// <summary>
        /// Prefills answers from dataBooking, builds the question list, groups it into
        /// Items_GroupSoal and shows the first group before loading the booking types. In the
        /// pre-booking flow it also restores the branch, the SOLVENO choice and the address. A
        /// non-empty sbetype marks the booking as coming from an SBE reminder and disables the SBE
        /// radio.
        /// </summary>
        public async void loadSoal()
        {
            var NamaBooking = "";
            var NoTelpn = "";
            var nopol = "";
            var tipe_unit = "";
            var odometer = "";
            var keterangan = "";
            try
            {
                if (dataBooking != null)
                {
                    NamaBooking = dataBooking.NamaBooking;
                    NoTelpn = dataBooking.NoTelpn;
                    nopol = dataBooking.NOPOL;
                    tipe_unit = dataBooking.TypeUnit;
                    odometer = dataBooking.OdooMeter;
                    sbetype = dataBooking.Keterangan;
                    keterangan = dataBooking.KeteranganPraSbe;
                    if (praSbe)
                    {
                        try
                        {
                            radioCabang.ValueSelected = dataBooking.KodeCabang;
                        }
                        catch { }
                        try
                        {
                            // The constructor's two radio items are replaced so that the saved
                            // choice is the checked one.
                            radioSOLVENO.ClearItems();
                            if (dataBooking.IsSOLVENO == "0")
                            {
                                radioSOLVENO.AddItem(new MelsaFen.EvraRex.ItemModel("WORKSHOP") { IsChecked = true });
                                radioSOLVENO.AddItem(new MelsaFen.EvraRex.ItemModel("SOLVENO"));
                            }
                            else
                            {
                                radioSOLVENO.AddItem(new MelsaFen.EvraRex.ItemModel("WORKSHOP"));
                                radioSOLVENO.AddItem(new MelsaFen.EvraRex.ItemModel("SOLVENO") { IsChecked = true});
                                try
                                {
                                    entryKota.Text = dataBooking.Kota;
                                }
                                catch { }
                                try
                                {
                                    entryKecamatan.Text = dataBooking.Kecamatan;
                                }
                                catch { }
                                try
                                {
                                    entryAlamat.Text = dataBooking.AlamatSOLVENO;
                                }
                                catch { }
                                layoutAlamat.IsVisible = true;
                            }
                        }
                        catch { }
                        try
                        {
                            // The branch radio has no items yet at this point; getTypeBooking
                            // applies KodeCabang again after adding them.
                            radioCabang.ValueSelected = dataBooking.KodeCabang;
                        }
                        catch { }
                    }
                    
                    if (StaticItems.CekNotEmpty(sbetype))
                    {
                        isFromReminderSBE = 1;
                        radioSBE.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex) { Global.ShowLog("Error  Booking to SOal : " + ex.Message); }
            try
            {
                Items_soal.Add(new Pertanyaan("NamaBooking", "Nama Customer", 1, "FREETEXT", "XX") { JawabanUser = NamaBooking });
                Items_soal.Add(new Pertanyaan("NoTelpn", "No Telpn/HP", 1, "FREETEXT", "XX") { JawabanUser = NoTelpn, KodeKeyBoard = KeyBoardType.Telephon });
                // Sales users get an estimated date with DATETIME30 and DateAction 1. Other users
                // get the editable saved date in the pre-booking flow and the same empty picker
                // otherwise. Every variant runs cekJumlahBooking with the chosen value when the
                // date changes.
                if (App.isSales)
                {
                    Items_soal.Add(new Pertanyaan("TglBooking", "Estimasi Tanggal & Jam Booking", 1, "DATETIME30", "XX") {
                        DateAction = 1,
                        ActionChangeDate = new Command((object res) => {
                            try { cekJumlahBooking(res.ToString()); } catch { }
                        }) });
                }
                if (!App.isSales)
                {
                    if (praSbe)
                        Items_soal.Add(new Pertanyaan("TglBooking", "Tanggal Dan Jam Booking", 1, "DATETIMEEDITED", "XX") { JawabanUser = dataBooking.TglBooking,
                            DateAction = 0,
                            ActionChangeDate = new Command((object res) => {
                                try { cekJumlahBooking(res.ToString()); } catch { }
                            }) });
                    else
                        Items_soal.Add(new Pertanyaan("TglBooking", "Tanggal Dan Jam Booking", 1, "DATETIME30", "XX")
                        {
                            DateAction = 1,
                            ActionChangeDate = new Command((object res) => {
                                try { cekJumlahBooking(res.ToString()); } catch { }
                            })
                        });
                }
                Items_soal.Add(new Pertanyaan("NOPOL", "Nopol", 1, "FREETEXT", "XX") { JawabanUser = nopol });
                Items_soal.Add(new Pertanyaan("TypeUnit", "Unit", 1, "FREETEXT", "XX") { JawabanUser = tipe_unit });
                // This is the only question marked optional, and it uses a numeric keyboard.
                Items_soal.Add(new Pertanyaan("OdooMeter", "Odoo Meter", 1, "FREETEXT", "XX") { JawabanUser = odometer, IsRequired=false, KodeKeyBoard=KeyBoardType.Number });
                if (App.isSales)
                {
                    Items_soal.Add(new Pertanyaan("Keterangan", "Keterangan", 1, "FREETEXT", "XX") { JawabanUser = keterangan });
                }
                else
                {
                    Items_soal.Add(new Pertanyaan("Keterangan", "Keterangan", 1, "FREETEXT", "XX") { JawabanUser = keterangan });
                }

                // Each question joins the first existing group whose cekData accepts it, or else
                // starts its own group; list order is kept.
                foreach (var item in Items_soal)
                {
                    var ini = false;
                    foreach (var item2 in Items_GroupSoal)
                    {
                        if (item2.cekData(item))
                        {
                            ini = true;
                            break;
                        }
                    }
                    if (!ini) Items_GroupSoal.Add(new GroupPertanyaan(item));
                }
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
                // The error flag is kept so that ProsesNext can reload the types before the plate
                // check.
                adaErrorBookingType = await getTypeBooking();
            } catch { }
        }

        /// <summary>
        /// Asks CEKJMLBOOKINGPERJAM how many bookings exist at the chosen time, takes CountData
        /// from the first row, and warns from 6 upward: a count of 6 shows the alert, 5 does not.
        /// The warning does not block the choice, and failures are silent.
        /// </summary>
        private async void cekJumlahBooking(string jambooking)
        {
            using (var loads = UserDialogs.Instance.Loading("Checking Booking...", null, "Cancel", true))
            {
                try
                {
                    var post = new Dictionary<string, string>()
                    {
                        { "params[0]", jambooking }
                    };
                    var data = await PostApiLoad<ModelUmum>("CEKJMLBOOKINGPERJAM", post);
                    if (pesan.ToLower().Equals("success"))
                    {
                        var adaboookingbyJam = 0;
                        foreach (var x in data.result)
                        {
                            adaboookingbyJam = x.CountData;
                            break;
                        }
                        Global.ShowLog("Show :  " + jambooking + " <> " + adaboookingbyJam.ToString());
                        if(adaboookingbyJam >= 6)
                        {
                            await DisplayAlert("Info", "Booking pada jam ini sudah sebanyak "+ adaboookingbyJam.ToString() + " Unit. Silahkan pilih", "Ok");
                        }
                    }
                } catch
                {
                }
            }
        }

        void actionShowBookByOthers(object sender, EventArgs e)
        {
            // Shows the text gathered by the last plate check, with null shown as empty.
            DisplayAlert("Book By Others", bookbyOthersData ?? "", "OK");
        }

        private void radioAction_OnChangeSelected(object sender, MelsaFen.EvraRex.ItemModel e)
        {
            // Stores the chosen item's Kode in sbetype, which replaces "SBE" in the footer and on
            // save.
            sbetype = e.Kode;
        }

        /// <summary>
        /// Adds the item's Kode on check and removes the first equal entry on uncheck; showReview
        /// joins whatever the list holds.
        /// </summary>
        void AnswerSaranChecked(object sender, MelsaFen.EvraRex.ItemModel e)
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
            catch { }
        }

        /// <summary>
        /// Keeps Items_ServiceType in step with the service boxes by title, and shows the SBE type
        /// radio only while SBE is checked.
        /// </summary>
        void AnswerChecked(object sender, MelsaFen.EvraRex.ItemModel e)
        {
            Global.ShowLog("Masuk : " + e.Keterangan);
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
        /// FOGGING ONLY greys out the other service boxes and sets isFoggingOnly, which makes
        /// review and save use "FOGGING" alone.
        /// </summary>
        void AnswerFOChecked(object sender, MelsaFen.EvraRex.ItemModel e)
        {
            if (e.Keterangan.Equals("FOGGING ONLY"))
            {
                DisableCheckBox(e.IsChecked);
                isFoggingOnly = e.IsChecked;
            }
        }

        /// <summary>
        /// Enables or disables every service box except FOGGING ONLY and any box whose title
        /// contains a parenthesis. Those boxes carry a marker from the plate check, so they stay
        /// disabled when fogging-only is cleared.
        /// </summary>
        public void DisableCheckBox(bool checkedFO = false)
        {
            try
            {
                foreach (var item in layoutCheckBoxService.Children)
                {
                    try
                    {
                        var xx = (MelsaFen.EvraRex.RFCheckBox)item;
                        if (!xx.Title.Equals("FOGGING ONLY") && !xx.Title.Contains("(") && !xx.Title.Contains(")"))
                        {
                            xx.IsEnabled = !checkedFO;
                            xx.ColorTitle = checkedFO ? Color.Gray : Color.Black ;
                        }
                    } catch { }
                }
            } catch { }
        }

        /// <summary>
        /// Disables and greys the box whose title equals name upper-cased, where any name
        /// containing "SBE" counts as "SBE", and appends " " plus replace to its title. FOGGING
        /// matches the FOGGING ONLY box. An SBE box hidden by getTypeBooking is unhidden and
        /// removed from Items_ServiceType. A SERVICE box is also disabled for any name except
        /// AUTODETAILING, REMAP ECU and TOWING.
        /// </summary>
        public void DisableCheckBox(string name = "", string replace = "")
        {
            try
            {
                if (name.Contains("SBE"))
                {
                    name = "SBE";
                }
                var adaService = false;
                foreach (var item in layoutCheckBoxService.Children)
                {
                    try
                    {
                        var xx = (MelsaFen.EvraRex.RFCheckBox)item;
                        if (xx.Title.Equals("FOGGING ONLY") && name.Equals("FOGGING"))
                        {
                            adaService = true;
                            xx.IsEnabled = false;
                            xx.ColorTitle = Color.Gray;
                            if (!replace.Equals(""))
                            {
                                xx.Title += " " + replace;
                            }
                        }
                        else if (!xx.Title.Equals("FOGGING ONLY"))
                        {
                            if (xx.Title.Equals(name?.ToUpper()))
                            {
                                adaService = true;
                                xx.IsEnabled = false;
                                xx.ColorTitle = Color.Gray;
                                if (!replace.Equals(""))
                                {
                                    xx.Title += " " + replace;
                                }
                                if ( !xx.IsVisible && name.Equals("SBE"))
                                {
                                    Items_ServiceType.Remove("SBE");
                                    sbeLayout.IsVisible = false;
                                    xx.IsVisible = true;
                                }
                                // The break ends the whole scan, so the SERVICE rule below reaches
                                // only boxes placed before the match, or all boxes when none
                                // matches.
                                break;
                            }
                        }

                        if (xx.Title.Equals("SERVICE") && !name.Equals("AUTODETAILING") && !name.Equals("REMAP ECU") && !name.Equals("TOWING"))
                        {
                            adaService = true;
                            xx.IsEnabled = false;
                            xx.ColorTitle = Color.Gray;
                            if (!replace.Equals(""))
                            {
                                xx.Title += " " + replace;
                            }
                        }
                    }
                    catch{ }
                }
            }
            catch { }
        }

        /// <summary>
        /// Shows or hides the first service box whose title equals name upper-cased, with the same
        /// "SBE" normalization as DisableCheckBox.
        /// </summary>
        public void VisibleCheckBox(string name = "", bool isVisible = true)
        {
            try
            {
                if (name.Contains("SBE"))
                {
                    name = "SBE";
                }
                foreach (var item in layoutCheckBoxService.Children)
                {
                    try
                    {
                        var xx = (MelsaFen.EvraRex.RFCheckBox)item;
                        if (xx.Title.Equals(name?.ToUpper()))
                        {
                            xx.IsVisible = isVisible;
                            break;
                        }
                    }
                    catch { }
                }
            }
            catch { }
        }

        public Xamarin.Forms.View createServiceUnit(string data)
        {
            var stackLine = new StackLayout()
            {
                Padding = 5,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new Label()
                    {
                        HorizontalOptions=LayoutOptions.Start,
                        Text = "Service",
                        TextColor = Color.Gray
                    },
                    new Label()
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Text = data ?? "",
                        TextColor = Color.Black
                    }
                }
            };
            var frame = new Frame()
            {
                Margin = 5,
                Padding = 0,
                BorderColor = Color.Gray,
                Content = stackLine
            };
            return frame;
        }
    }
}
