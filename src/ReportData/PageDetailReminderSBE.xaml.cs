/*
 * A vehicle follow-up form: the staff member picks one of four outcomes, fills the fields for that
 * outcome, and the page posts it to the web service. The constructor fills the option pickers,
 * using lists cached in StaticItems and fetched only when those lists are empty. The radio
 * selection decides which extra layout is shown and, on submit, which save method runs. A "dijual"
 * (sold) outcome or a "follow" outcome goes to JualMobil, and any other outcome goes to
 * SimpanData. The time entry opens a popup list of times instead of the keyboard, and the back
 * handlers close that popup before they leave the page.
 */
using TalsaVex.Dialog;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;

using Xamarin.Forms.Xaml;

namespace TalsaVex.ReportData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDetailReminderSBE : ContentPage
    {
        /// <summary>
        /// Holds the most recent time popup, so that both back handlers can close it before
        /// navigating away; it stays null until the time entry is first focused.
        /// </summary>
        private DialogSearchList popupType;
        /// <summary>
        /// The chosen follow-up status; it is refreshed from pickerStatus2 on selection change,
        /// again on submit and again inside JualMobil.
        /// </summary>
        private string statusFollowUP { get; set; } = "";
        /// <summary>
        /// The chosen outcome text, which is matched by substring ("dijual", "follow") to pick the
        /// layout and the save path.
        /// </summary>
        private string status_SBE = "";
        /// <summary>
        /// NomorRangka, Nopol and ReportDataKode default to empty, and both save methods send them
        /// to the service exactly as they are.
        /// </summary>
        public string NomorRangka { get; set; } = "";
        public string Nopol { get; set; } = "";
        public string ReportDataKode { get; set; } = "";
        public PageDetailReminderSBE() 
        {
            InitializeComponent();
            Title = "Detail SBE";
            status_SBE = "";
            // Limits the next follow-up date to a window from today through today plus 30 days.
            tglNextFollow.MinimumDate = DateTime.Now.Date;
            tglNextFollow.MaximumDate = DateTime.Now.Date.AddDays(30);

            // Focusing the time entry opens the time popup; the text field is not edited directly.
            jamNextFollowUp.Focused += JamNextFollowUp_Focused;
            // loadStatusHP is async void and is not awaited, so the radio items below are added
            // while the options may still be loading.
            loadStatusHP();
            radioAction.AddItem("MOBIL DILUAR JANGKAUAN SOLVENO");
            radioAction.AddItem("MOBIL DIJUAL");
            radioAction.AddItem("NOMOR TIDAK AKTIF");
            radioAction.AddItem("FOLLOW UP");
        }

        /// <summary>
        /// Keeps statusFollowUP in step with the picker; submit and JualMobil read the picker again
        /// anyway.
        /// </summary>
        private void PickerStatus2_SelectedIndexChanged(object sender, EventArgs e)
        {
            statusFollowUP = pickerStatus2.SelectedItem.ToString();
        }

        /// <summary>
        /// Fills pickerStatus and pickerStatus2 from the FOLLOWUPOPTIONKETERANGAN list, and fills
        /// pickerKeterangan with the fixed HOT/MEDIUM/LOW levels. The two blocks have separate
        /// try/catch, so a failed fetch still leaves the interest levels filled.
        /// </summary>
        public async void loadStatusHP()
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    // The cache is shared through StaticItems, so the service is only called when
                    // no earlier load has filled it; a reply whose message is not "success" leaves
                    // it empty for the next attempt.
                    if (StaticItems.Items_KetFU.Count <= 0)
                    {
                        var dt_level = await WebService.PostApiLoad<ModelUmum>("FOLLOWUPOPTIONKETERANGAN");
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            foreach (ModelUmum model in dt_level.result)
                            {
                                StaticItems.Items_KetFU.Add(model);
                            }
                        }


                    }
                    // The picker is cleared before the refill, so a reload does not duplicate
                    // entries.
                    pickerStatus.Items.Clear();

                    if (StaticItems.Items_KetFU.Count > 0)
                    {
                        List<string> pickStat = new List<string>();
                        foreach (ModelUmum model in StaticItems.Items_KetFU)
                        {
                            pickerStatus.Items.Add(model.Keterangan);
                            pickStat.Add(model.Keterangan);
                        }

                        // pickerStatus2 gets a new list assigned rather than items appended, which
                        // replaces its whole contents.
                        pickerStatus2.Items = pickStat;

                    }
                }
                catch { }

                try
                {
                    pickerKeterangan.Items.Clear();

                    pickerKeterangan.Items.Add("HOT");
                    pickerKeterangan.Items.Add("MEDIUM");
                    pickerKeterangan.Items.Add("LOW");
                }
                catch { }
            }
        }
        
        /// <summary>
        /// Variant loader: the status pickers get the FOLLOWUPOPTIONSTATUS list, and
        /// pickerKeterangan gets the service's keterangan list in place of the fixed levels. Each
        /// list is fetched only when its StaticItems cache is empty.
        /// </summary>
        public async void loadStatusHP2()
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {

                try
                {
                    if (StaticItems.Items_statusFU.Count <= 0)
                    {
                        var dt_level = await WebService.PostApiLoad<ModelUmum>("FOLLOWUPOPTIONSTATUS");


                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            foreach (ModelUmum model in dt_level.result)
                            {
                                StaticItems.Items_statusFU.Add(model);
                            }
                        }


                    }
                    pickerStatus.Items.Clear();

                    if (StaticItems.Items_statusFU.Count > 0)
                    {
                        List<string> pickStat = new List<string>();
                        foreach (ModelUmum model in StaticItems.Items_statusFU)
                        {
                            pickerStatus.Items.Add(model.Keterangan);
                            pickStat.Add(model.Keterangan);
                        }

                        pickerStatus2.Items = pickStat;

                    }
                }
                catch { }

                try
                {
                    // Fills the same keterangan cache as loadStatusHP, so whichever method runs
                    // first does the fetch.
                    if (StaticItems.Items_KetFU.Count <= 0)
                    {
                        var dt_level = await WebService.PostApiLoad<ModelUmum>("FOLLOWUPOPTIONKETERANGAN");
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            foreach (ModelUmum model in dt_level.result)
                            {
                                StaticItems.Items_KetFU.Add(model);
                            }
                        }


                    }
                    pickerKeterangan.Items.Clear();

                    if (StaticItems.Items_KetFU.Count > 0)
                    {
                        List<string> pickStat = new List<string>();
                        foreach (ModelUmum model in StaticItems.Items_KetFU)
                        {
                            pickerKeterangan.Items.Add(model.Keterangan);
                            pickStat.Add(model.Keterangan);
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Unfocusing at once keeps the soft keyboard from appearing; the popup offers times in
        /// 30-minute steps.
        /// </summary>
        private void JamNextFollowUp_Focused(object sender, FocusEventArgs e)
        {
            jamNextFollowUp.Unfocus();
            ShowSelectTime(30);
        }

        /// <summary>
        /// Shows a warning for any converted value of 24 or more; the alert is not awaited, and
        /// conversion errors are swallowed.
        /// </summary>
        private void JamNextFollowUp_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                int jam = Convert.ToInt32(sender.ToString());
                if (jam >= 24)
                {
                    DisplayAlert("Warning", "Nilai Jam tidak boleh lebih dari jam 23.", "OK");
                }
            }
            catch { }
        }

        /// <summary>
        /// Always returns true, so the system never performs its own back navigation; the page pops
        /// itself only when no popup is open, and otherwise the open popup is closed first.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            bool retu = true;
            if (isCloseDialog())
            {
                retu = true;
                Navigation.PopAsync();
            }
            return retu;
        }

        /// <summary>
        /// Returns true when there is no popup, when it is already closed, or when checking it
        /// throws. Otherwise it closes the popup and returns false, so one back press closes the
        /// popup and the next one leaves the page.
        /// </summary>
        public bool isCloseDialog()
        {
            try
            {
                if (popupType != null)
                {
                    if (popupType.isClosedDialog)
                    {
                        return true;
                    }
                    else
                    {
                        popupType.CloseDialog();
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Same two-step behaviour as the hardware back button: an open popup is closed first, and
        /// only a later press pops the page.
        /// </summary>
        private void OnButtonBack_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (popupType != null)
                {
                    if (!popupType.isClosedDialog)
                    {
                        popupType.CloseDialog();
                        return;
                    }
                }

                Navigation.PopAsync();

            }
            catch { }
        }

        private async void OnButtonSubmit_Clicked(object sender, EventArgs e)
        {
            // Re-reads the radio selection here, so status_SBE is empty when nothing is selected,
            // whatever the change handler stored earlier.
            status_SBE = radioAction.IndexSelected < 0 ? "" : radioAction.ValueSelected;
            
            try
            {
                string ket = StaticItems.CekPetik(entryKeterangan.Text);

                // Both an outcome and a remark are required before any branch runs; otherwise only
                // the "Please fill data!" alert is shown.
                if ((StaticItems.CekNotEmpty(status_SBE)) && (StaticItems.CekNotEmpty(ket)))
                {
                    bool s = await DisplayAlert("Confirm", "Are you sure to save this FollowUp?", "Yes", "No");
                    if (s)
                    {
                        if (status_SBE.ToLower().Contains("dijual"))
                        {
                            string namaPembeli= StaticItems.CekPetik(entryNamaPembeli.Text);
                            string phonePembeli= StaticItems.CekPetik(entryPhonePembeli.Text);
                            string addressPembeli = StaticItems.CekPetik(entryAddressPembeli.Text);
                            string merekMobilGanti = StaticItems.CekPetik(entryMerekMobilGanti.Text);
                            string typeMobilGanti = StaticItems.CekPetik(entryTypeMobilGanti.Text);

                            // Sold branch: the flag "1" tells JualMobil to send the buyer's name,
                            // phone and address and the replacement car's brand and type.
                            JualMobil(ket, "1", namaPembeli, phonePembeli, addressPembeli, merekMobilGanti, typeMobilGanti);
                        }
                        else if (status_SBE.ToLower().Contains("follow"))
                        {
                            try
                            {
                                // A null SelectedItem throws here, and the catch keeps the earlier
                                // statusFollowUP, which may still be empty.
                                statusFollowUP = pickerStatus2.SelectedItem.ToString();
                            }
                            catch
                            {

                            }

                            if (!StaticItems.CekNotEmpty(jamNextFollowUp.Text))
                            {
                                await DisplayAlert("Warning", "Silahkan isi jam terlebih dahulu", "OK");
                            }
                            else if (!StaticItems.CekNotEmpty(statusFollowUP))
                            {
                                await DisplayAlert("Warning", "Silahkan isi status Follow UP", "OK");
                            }
                            else
                            {
                                // Builds the next follow-up timestamp from the picked day
                                // formatted yyyy-MM-dd, a space, the chosen time such as 08:30,
                                // and ":00", giving a value ending in " 08:30:00".
                                string tgl = tglNextFollow.Date.ToString("yyyy-MM-dd") + " " + jamNextFollowUp.Text + ":00";
                                // With flag "0", the timestamp goes in through the Nama parameter
                                // and JualMobil sends it as params[8].
                                JualMobil(ket, "0", tgl);
                            }
                        }
                        else
                        {
                            // Covers the remaining outcomes (out of range, inactive number), which
                            // need only the outcome text and the remark.
                            SimpanData(status_SBE, ket);
                        }
                    }
                }
                else
                {
                    await DisplayAlert("Info", "Please fill data!", "OK");
                }
            }
            catch { }
        }

        /// <summary>
        /// Shows the buyer layout only for a "dijual" outcome and the follow-up layout only for a
        /// "follow" outcome; the other outcomes hide both.
        /// </summary>
        private void radioAction_OnChangeSelected(object sender, MelsaFen.EvraRex.ItemModel e)
        {
            status_SBE = e.Kode;
            layoutJualMobil.IsVisible = status_SBE.ToLower().Contains("dijual");
            layoutFollowUp.IsVisible = status_SBE.ToLower().Contains("follow");
        }

        /// <summary>
        /// Posts a plain outcome to REPORTFOLLOWUP. Success needs both the transport message
        /// "success" and the response status "true", compared case-insensitively; it then sets
        /// StaticItems.adaBookingBaru, confirms, and pops the page. Any other result or exception
        /// asks the user to submit again and leaves the page open.
        /// </summary>
        public async void SimpanData(string status, string keterangan)
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    var param = new Dictionary<string, string>
                    {
                          { "params[0]", "ReportSBE_" + ReportDataKode },

                          { "params[1]", NomorRangka },
                          { "params[2]", status + " NOPOL:" + Nopol },
                          { "params[3]", keterangan },
                          { "params[4]", MelsaFen.App.StaffLogin.UserName }
                        };

                    var up = await WebService.PostApiLoad<ResponseMain>("REPORTFOLLOWUP", param);

                    if (WebService.pesan.ToLower().Equals("success") && up.status.ToLower().Equals("true"))
                    {
                        StaticItems.adaBookingBaru = true;
                        Global.ShowLog("Sukses Simpan ");
                        await DisplayAlert("Success", "Success!", "Oke");
                        try
                        {
                            await Navigation.PopAsync();
                        }
                        catch { }
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + up.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }

                }
                catch (Exception ex)
                {
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + ex.Message);
                }


            }
        }

        /// <summary>
        /// Posts to REPORTJUALUNIT for both the sold and the follow-up outcomes, with isJualUnit
        /// "1" or "0" choosing the values in each slot. Its success and failure handling matches
        /// SimpanData.
        /// </summary>
        public async void JualMobil(string keterangan, string isJualUnit, string Nama, string telpn = "", string alamat = "", string model = "", string unit = "")
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                // MEDIUM is the fallback: with no selection, SelectedItem is null, ToString
                // throws, and the catch keeps this default.
                string keterMinat = "MEDIUM";

                try
                {
                    keterMinat = pickerKeterangan.SelectedItem.ToString();
                }
                catch { }

                try
                {
                    if (isJualUnit.Equals("0"))
                    {
                        statusFollowUP = pickerStatus2.SelectedItem.ToString();
                    }
                }
                catch
                {

                }

                try
                {
                    // Slot mapping: with "0", params[3] is the follow-up status, [4] the interest
                    // level and [8] the timestamp passed as Nama, and [5], [9] and [10] are empty.
                    // With "1", [3], [4] and [5] are the buyer's name, phone and address, [9] and
                    // [10] are the car brand and type, and [8] is empty.
                    var param = new Dictionary<string, string>
                    {
                          { "params[0]", Nopol },
                          { "params[1]", NomorRangka },
                          { "params[2]", keterangan },
                          { "params[3]", isJualUnit.Equals("0")? statusFollowUP : Nama },
                          { "params[4]", isJualUnit.Equals("0")? keterMinat : telpn },
                          { "params[5]", isJualUnit.Equals("0")? "" : alamat },
                          { "params[6]", MelsaFen.App.StaffLogin.UserName },
                          { "params[7]", isJualUnit },
                          { "params[8]", isJualUnit.Equals("1")? "" : Nama },
                          { "params[9]", isJualUnit.Equals("0")? "" : model },
                          { "params[10]", isJualUnit.Equals("0")? "" : unit },
                        };


                    var up = await WebService.PostApiLoad<ResponseMain>("REPORTJUALUNIT", param);

                    if (WebService.pesan.ToLower().Equals("success") && up.status.ToLower().Equals("true"))
                    {
                        StaticItems.adaBookingBaru = true;
                        Global.ShowLog("Sukses Simpan ");
                        await DisplayAlert("Success", "Success!", "Oke");
                        try
                        {
                            await Navigation.PopAsync();
                        }
                        catch { }
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + up.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }

                }
                catch (Exception ex)
                {
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Offers times from 08:00, stepping by add minutes while the hour stays below 21. With add
        /// 30 this gives 08:00, 08:30 and so on up to 20:30, 26 entries; with 60 it gives 08:00 to
        /// 20:00, 13 entries.
        /// </summary>
        public async void ShowSelectTime(int add = 60)
        {
            List<DataPopup> _named = new List<DataPopup>();
            string uidLink = "";

            Global.ShowLog("Kode Link : " + uidLink);
            {
                TimeSpan myTime = new TimeSpan(8, 0, 0);

                do
                {
                    // Builds each entry from the hour and minute joined by a colon, with the same
                    // string used as both text and value.
                    string jm = StaticItems.duaDigit(myTime.Hours) + ":" + StaticItems.duaDigit(myTime.Minutes);
                    _named.Add(new DataPopup(jm, jm));

                    if (add == 60)
                    {
                        myTime = myTime.Add(new TimeSpan(1, 0, 0));
                    }
                    else
                    {
                        myTime = myTime.Add(new TimeSpan(0, add, 0));
                    }
                } while (myTime.Hours < 21);
            }

            // A new popup is made on every call and stored in popupType, so the back handlers
            // always act on the latest one.
            popupType = new Dialog.DialogSearchList(_named);
            popupType.HasSystemPadding = true;
            popupType.TitleView = "Time";
            popupType.CallbackEvent += TimeDateSelected;
            await PopupNavigation.Instance.PushAsync(popupType);
        }

        /// <summary>
        /// Writes the chosen time into the entry, where submit reads it to build the timestamp.
        /// </summary>
        private void TimeDateSelected(object sender, DataPopup e)
        {
            jamNextFollowUp.Text = e.Value;
        }
    }
}
