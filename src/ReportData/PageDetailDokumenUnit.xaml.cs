/*
 * Shows and saves a note about a problem unit document, identified by a combined code passed to
 * the constructor. The constructor splits that code, applies the access check and starts loadData,
 * which fills the editor and the close flag from the last row returned. The two buttons check that
 * the note is not empty, ask for confirmation, then call SimpanData: Close sends "1", while Save
 * sends the flag that loadData read. Both loadData and SimpanData treat a request as failed from
 * WebService.pesan, not from the returned object, and on failure ask the user and call themselves
 * again.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using TalsaVex.Service.Respons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.ReportData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDetailDokumenUnit : ContentPage
    {
        List<ModelUmum> listAction;
        public string kodespk = "";
        public string unitType = "";
        /// <summary>
        /// Set from the MODIFIKENDALADOC access right; without it the action buttons are hidden and
        /// the note is read-only.
        /// </summary>
        bool modifiDokumen;
        /// <summary>
        /// Stays "0" until loadData gets at least one row, so Save on an empty result sends "0".
        /// </summary>
        string IsCloseDoc = "0";


        public PageDetailDokumenUnit(String kode)
        {
            InitializeComponent();
            Title = "Dokumen Unit Kendala";
            listAction = new List<ModelUmum>();

            try
            {
                // "SPK01_TRUCK" gives kodespk "SPK01" and unitType "TRUCK". With no underscore,
                // indexing [1] throws, the catch swallows it, and unitType stays "".
                string[] arrres = kode.Split(new string[] { "_" }, StringSplitOptions.None);
                kodespk = arrres[0];
                unitType = arrres[1];
            }
            catch { }
            try
            {
                modifiDokumen = StaticItems.hasAkses("MODIFIKENDALADOC");
                layoutBtnAction.IsVisible = modifiDokumen;
                editKendala.IsEnabled = modifiDokumen;
            }
            catch { }

            // Not awaited, because a constructor cannot await: the page shows while loading runs
            // and the editor is filled later.
            loadData();
        }

        private async void loadData()
        {
            bool adaError = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> keyValues = new Dictionary<string, string>();
                    keyValues.Add("params[0]", kodespk);
                    keyValues.Add("params[1]", unitType);
                    var ret = await WebService.PostApiLoad<ModelUmum>("REPORTDOCUMENTKENDALA", keyValues, false);

                    if (listAction.Count > 0)
                        listAction.Clear();

                    // Success depends on WebService.pesan, read right after the call; ret is only
                    // used once pesan says "success".
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        // When several rows come back, each is kept in listAction, but only the
                        // last one sets the note text and IsCloseDoc.
                        if (ret.result.Count > 0)
                        {
                            ModelUmum ambil = null;
                            foreach (var item in ret.result)
                            {
                                listAction.Add(item);
                                ambil = item;
                            }
                            editKendala.Text = ambil.Keterangan;
                            IsCloseDoc = ambil.Type;
                        }
                    }
                    else
                        adaError = true;


                }
                catch { adaError = true; }
            }

            if (adaError)
            {
                bool a = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (a)
                {
                    listAction.Clear();
                    // Each retry is a fresh, unawaited call, so a failing server can prompt the
                    // user over and over.
                    loadData();
                }
            }
        }

        async void OnButtonClose_Clicked(object sender, EventArgs e)
        {
            try
            {

                if (StaticItems.CekNotEmpty(editKendala.Text))
                {
                    var answer = await this.DisplayAlert("Confirm", "Do you want to save this Document?", "Yes", "No");
                    if (answer == true)
                    {
                        // "1" is passed as the flag in place of IsCloseDoc; the note is sent as
                        // well.
                        SimpanData("1");
                    }
                }
                else
                {
                    await DisplayAlert("Warning", "Silahkan isi keterangan dahulu", "Ok");
                }
            }
            catch { }
        }

        async void OnButtonSimpan_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (StaticItems.CekNotEmpty(editKendala.Text))
                {
                    var answer = await this.DisplayAlert("Confirm", "Do you want to save this Document?", "Yes", "No");
                    if (answer == true)
                    {
                        // No flag is passed, so SimpanData falls back to IsCloseDoc and the loaded
                        // close state is sent back unchanged.
                        SimpanData();
                    }
                }
                else
                {
                    await DisplayAlert("Warning", "Silahkan isi keterangan dahulu", "Ok");
                }
            }
            catch { }
        }
        /// <summary>
        /// Saves the note and the close flag. A retry after failure calls this with the same flag
        /// that was sent before.
        /// </summary>
        private async void SimpanData(string kode = "")
        {
            bool adaError = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    // Only the empty default is replaced; an explicit "1" from the Close button is
                    // sent as is.
                    if (kode.Equals(""))
                    {
                        kode = IsCloseDoc;
                    }
                    // The note goes through StaticItems.CekPetik before it is sent as params[2].
                    string catatan = StaticItems.CekPetik(editKendala.Text);
                    Dictionary<string, string> keyValues = new Dictionary<string, string>();
                    keyValues.Add("params[0]", kodespk);
                    keyValues.Add("params[1]", unitType);
                    keyValues.Add("params[2]", catatan);
                    keyValues.Add("params[3]", kode);
                    var ret = await WebService.PostApiLoad<ModelUmum>("REPORTDOCUMENTKENDALAMODIF", keyValues, false);

                    if (listAction.Count > 0)
                        listAction.Clear();

                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        // A reply with pesan "success" but status other than "true" shows a
                        // warning and does not offer the retry prompt.
                        if (ret.status.ToLower().Equals("true"))
                        {
                            Global.ShowLog("Sukses Simpan ");
                            await DisplayAlert("Success", "Success Simpan", "Oke");
                            try
                            {
                                // PopAsync is wrapped so a failure to leave the page does not turn
                                // into the retry path.
                                await Navigation.PopAsync();
                            }
                            catch { }
                        }
                        else
                        {
                            await DisplayAlert("Warning", "Simpan belum berhasil, Silahkan di ulangi ", "Ok");
                        }

                    }
                    else
                        adaError = true;


                }
                catch { adaError = true; }
            }

            if (adaError)
            {
                bool a = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (a)
                {
                    listAction.Clear();
                    SimpanData(kode);
                }
            }
        }

    }
}
