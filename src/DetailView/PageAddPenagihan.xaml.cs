/*
 * Builds a Xamarin.Forms page that records a collection promise ("janji tagih") for one customer
 * code. The constructor starts loadData, which asks the service "CUSTCEKTYPEPEMBAYARAN" for the
 * customer's payment types. It then fills the radio group with cash or credit options and
 * afterwards calls CekStatusLunasSPK. On submit, the page checks the chosen option, the note and
 * the next date, asks for confirmation, and hands off to simpanJanjiTagih, which posts five
 * positional params to "CUSTPENAGIHANADD". Each result is judged by reading the shared
 * WebService.pesan right after the awaited call.
 */
using SuaveControls.MaterialForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelsaFen;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MelsaFen.EvraRex;
using Acr.UserDialogs;

namespace TalsaVex.DetailView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageAddPenagihan : ContentPage
    {
        /// <summary>
        /// Options used when no returned payment-type entry mentions "kredit"; ItemKredit below is
        /// used otherwise.
        /// </summary>
        string[] ItemTunai = new string[] { "SEBAGIAN PEMBAYARAN", "PELUNASAN" };
        string[] ItemKredit = new string[] { "SEBAGIAN PEMBAYARAN DP", "PELUNASAN DP" };
        /// <summary>
        /// Set by radioActionChecked; if still blank at submit it falls back to
        /// radioAction.ValueSelected.
        /// </summary>
        string status = string.Empty;
        ObservableCollection<Jawaban> ListJawabanCust;
        /// <summary>
        /// Customer code kept from the constructor so simpanJanjiTagih can send it as params[0].
        /// </summary>
        string kodePelanggan = "";

        public PageAddPenagihan(string kodecust = "")
        {
            InitializeComponent();
            Title = "Penagihan";
            ListJawabanCust = new ObservableCollection<Jawaban>();
            kodePelanggan = kodecust;
            // loadData is async void, so the constructor returns before the radio options exist;
            // they appear once the first request completes.
            loadData(kodecust);
        }

        public void radioActionChecked(object sender, ItemModel e)
        {
            status = e.Keterangan;
        }
        private void radioAction_OnChangeSelected(object sender, EventArgs e)
        {
        }

        private void OnButtonBack_Clicked(object sender, EventArgs e)
        {
            try
            {
                Navigation.PopAsync();
            }
            catch
            {
            }
        }

        private async void OnButtonSubmit_Clicked(object sender, EventArgs e)
        {
            // Today is the fallback when the picker date can't be read, and the date check below
            // then rejects it, so a missing date ends in the "not today" alert.
            DateTime nextDate = DateTime.Now.Date;
            try
            {
                nextDate = tanggalNext.Date.Value.Date;
            }
            catch
            {
            }
            try
            {
                if (!notNull(status))
                {
                    status = radioAction.ValueSelected;
                }
                if (notNull(status) && notNull(entryKeterangan.Text))
                {
                    // A note of 255 or more characters is refused, so at most 254 are sent.
                    if (entryKeterangan.Text.Length >= 255)
                    {
                        await DisplayAlert("Warning", "Data keterangan terlalu panjang", "Ok");
                    }
                    else
                    {
                        // Needs a date strictly after today: with today as the 10th, the 11th
                        // passes while the 10th or earlier shows the alert.
                        if (DateTime.Compare(nextDate, DateTime.Now.Date) > 0)
                        {
                            if (await DisplayAlert("Confirm", "Apakah anda ingin mengimpan penagihan ini?", "Yes", "No"))
                            {
                                // Not awaited; simpanJanjiTagih catches its own failures, so the
                                // catch below does not see them.
                                simpanJanjiTagih();
                            }
                        }
                        else
                        {
                            await DisplayAlert("Info", "Penagihan selanjutnya tidak boleh hari ini!", "Ok");
                        }
                    }

                }
                else
                {
                    await DisplayAlert("Info", "Silahkan isi input data!", "Ok");
                }
            }
            catch
            {
                await DisplayAlert("Info", "Silahkan ulangi lagi", "Ok");
            }
        }

        public bool notNull(string data)
        {
            // True only when the text holds at least one non-whitespace character; the whitespace
            // check alone already rejects null and empty.
            return !string.IsNullOrEmpty(data) && !string.IsNullOrWhiteSpace(data);
        }

        public async void simpanJanjiTagih()
        {
            // The loading dialog stays open until the using block ends, that is, after the alerts
            // inside have been dismissed.
            using (var flow = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> Add = new Dictionary<string, string>();
                    Add.Add("params[0]", kodePelanggan);
                    // The option's display text is sent here, while validation looked at status or
                    // ValueSelected.
                    Add.Add("params[1]", radioAction.TextSelected);
                    Add.Add("params[2]", StaticItems.CekPetik(entryKeterangan.Text));
                    Add.Add("params[3]", MelsaFen.App.staffLogin.UserName);
                    // The next date is sent as yyyy-MM-dd, with the time dropped.
                    Add.Add("params[4]", tanggalNext.Date.Value.ToString("yyyy-MM-dd"));

                    var postPenagihanDatas = await WebService.PostApiLoad<ResponseMain>("CUSTPENAGIHANADD", Add, false);
                    // Both the transport message and the response's own status must match,
                    // compared case-insensitively; otherwise the else branch shows an error.
                    if (WebService.pesan.ToLower().Equals("success") && postPenagihanDatas.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog("Sukses Simpan ");
                        StaticItems.adaPenagihanBaru = true;
                        await DisplayAlert("Success", "Sukses Tambah Janji Tagih!", "Oke");
                        try
                        {
                            await Navigation.PopAsync();
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> "+postPenagihanDatas.pesan);

                        // Message derived from WebService.pesan, with the given English text
                        // passed as the fallback.
                        var errMess = StaticItems.getErrMessage(WebService.pesan, 1, "Some Proses Failed, Please Submit again!");
                        await DisplayAlert("Info", errMess, "Oke");
                    }
                }
                catch (Exception )
                {
                    await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    
                }
            }

        }

        private async void loadData(string kode)
        {
            bool adaErrorLoad = false;
            bool isTunai = true;
            using (var flow = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> Add = new Dictionary<string, string>();
                    Add.Add("params[0]", kode);
                    var postResult = await WebService.PostApiLoad<Jawaban>("CUSTCEKTYPEPEMBAYARAN", Add, false);

                    // Cleared before filling so a reload does not keep entries from an earlier
                    // attempt.
                    ListJawabanCust.Clear();
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Customer : " + postResult.result.Count.ToString());
                        if (postResult.result.Count > 0)
                        {
                            foreach (Jawaban item in postResult.result)
                            {
                                ListJawabanCust.Add(item);
                                // One entry containing "kredit" anywhere switches the page to
                                // credit options; an empty result keeps the cash options.
                                if (item.Keterangan.ToLower().Contains("kredit"))
                                    isTunai = false;
                            }
                        }
                        // The radio group is rebuilt only on a successful response; on failure it
                        // keeps whatever items it had.
                        radioAction.ClearItems();
                        if (isTunai)
                        {
                            foreach (var item in ItemTunai)
                            {
                                radioAction.AddItem(item);
                            }

                        }
                        else
                        {
                            foreach (var item in ItemKredit)
                            {
                                radioAction.AddItem(item);
                            }
                        }
                    }
                    else
                    {
                        adaErrorLoad = true;
                    }
                }
                catch
                {
                    adaErrorLoad = true;
                    
                }
                // The outcome of this second request is only logged; its failure never sets
                // adaErrorLoad, so it alone triggers no retry prompt.
                try
                {
                    var loadSPK = await WebService.CekStatusLunasSPK(kode);
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("SUKSES LOADSPK");

                    }
                }
                catch
                {

                }
            }
            // Runs after the loading dialog has closed. A retry calls loadData again without
            // awaiting it, so each failed attempt can ask again.
            if (adaErrorLoad)
            {
                if (await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No"))
                {
                    ListJawabanCust.Clear();
                    loadData(kode);
                }
            }
        }
    }
}
