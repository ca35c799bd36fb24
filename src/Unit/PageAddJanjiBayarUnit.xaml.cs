/*
 * Runs a paged question form that records a payment promise for one unit and posts the answers to
 * the web service. The constructor builds four fixed questions, loadSoal groups them into
 * GroupPertanyaan pages in Items_GroupSoal, and the first page is shown in the customPertanyaan
 * control. Next copies the control's answers into the current page and moves counterSOal forward.
 * When the pages run out, it appends pages from Master_GroupSoal whose Proses matches the
 * control's nextProses. If nothing is appended, the user confirms and simpanData sends every
 * answer. Back moves counterSOal down, dropping branch pages, or leaves the page from the first
 * one.
 */
using Acr.UserDialogs;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Unit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageAddJanjiBayarUnit : ContentPage
    {
        /// <summary>
        /// Flat list of the questions built by loadSoal, before they are grouped into pages.
        /// </summary>
        public List<Pertanyaan> Items_soal;
        public List<Pertanyaan> Items_Review;
        /// <summary>
        /// Pages in the order they are shown; counterSOal indexes it, NextQuestionProses grows it,
        /// ProsesBack shrinks it, and simpanData sends answers in its order.
        /// </summary>
        public List<GroupPertanyaan> Items_GroupSoal;
        /// <summary>
        /// Pool that NextQuestionProses searches for pages whose Proses matches the next code.
        /// </summary>
        public List<GroupPertanyaan> Master_GroupSoal;
        public List<Jawaban> Items_Status;

        /// <summary>
        /// Index into Items_GroupSoal of the page currently loaded in the control.
        /// </summary>
        public int counterSOal = 0;

        /// <summary>
        /// Sent as params[0] ahead of the answers when saving.
        /// </summary>
        public string NomorRangka = "";

        public PageAddJanjiBayarUnit(string noRangka)
        {
            InitializeComponent();
            Title = "Add Janji Bayar";
            NomorRangka = noRangka;
            Items_soal = new List<Pertanyaan>();
            Items_Review = new List<Pertanyaan>();
            Items_GroupSoal = new List<GroupPertanyaan>();
            Master_GroupSoal = new List<GroupPertanyaan>();
            Items_Status = new List<Jawaban>();

            counterSOal = 0;
            // Must run after the lists and counterSOal are set, since it indexes
            // Items_GroupSoal[counterSOal].
            loadSoal();
        }

        /// <summary>
        /// Returning true cancels the default back navigation, so the hardware back button is
        /// blocked only while the control reports an open dialog; otherwise the default back
        /// behaviour runs without ClearCache being called.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            bool next = false;
            if (customPertanyaan.HasDialogShowed())
            {
                next = true;
            }

            return next;
        }

        private void OnButtonBackSoal_Clicked(object sender, EventArgs e)
        {
            if (counterSOal > 0)
            {
                // Passes the codes of the current and previous pages so pages entered under the
                // current code are dropped before the index moves back.
                ProsesBack(Items_GroupSoal[counterSOal].Proses, Items_GroupSoal[(counterSOal - 1)].Proses);
                counterSOal--;
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
            }
            else
            {
                // At the first page the control's cache is cleared before leaving; a failing
                // PopAsync is ignored.
                customPertanyaan.ClearCache();
                try
                {
                    Navigation.PopAsync();
                }
                catch { }
            }
        }

        /// <summary>
        /// When the codes differ (kodelast upper-cased, compared with kodenew as given), nextProses
        /// is set back to kodelast and every page whose Proses matches kodelast ignoring case is
        /// removed. The scan runs from the end so RemoveAt does not shift unvisited indices.
        /// Example: pages A, B, B with kodelast B and kodenew A leave only A.
        /// </summary>
        public void ProsesBack(string kodelast, string kodenew)
        {
            try
            {
                if (!kodelast.ToUpper().Equals(kodenew))
                {
                    customPertanyaan.nextProses = kodelast;

                    for (int i = (Items_GroupSoal.Count - 1); i >= 0; i--)
                    {
                        try
                        {
                            if (Items_GroupSoal[i].Proses.ToUpper().Equals(kodelast.ToUpper()))
                            {
                                Global.ShowLog("Clear Proses : " + kodelast + " <> " + Items_GroupSoal[i].GroupPage.ToString());
                                Items_GroupSoal.RemoveAt(i);
                            }
                        }
                        catch (Exception e) { Global.ShowLog("error Clear Proses : " + kodelast + "<>" + e.Message); }
                    }
                }
            }
            catch { }
        }

        private void OnButtonNextSoal_Clicked(object sender, EventArgs e)
        {
            // Nothing is stored or advanced until the control reports an answer.
            if (customPertanyaan.HasAnswer())
            {
                setJawaban(customPertanyaan.listJawabanUser, counterSOal);

                Global.ShowLog("Next Proses : " + customPertanyaan.nextProses);

                ProsesNext();
            }
            else
            {
                DisplayAlert("Warning", "Please Select your Answer!", "Ok");
            }
        }

        /// <summary>
        /// For each question on the page at the given index, copies JawabanUser from the first user
        /// answer with the same Kode. Questions with no match keep their previous answer, and
        /// errors such as a bad index are only logged.
        /// </summary>
        public void setJawaban(List<Pertanyaan> listJawabanUser, int counterSOal)
        {
            try
            {
                foreach (Pertanyaan p in Items_GroupSoal[counterSOal].ListPertanyaan)
                {
                    foreach (Pertanyaan p2 in listJawabanUser)
                    {
                        if (p.Kode.Equals(p2.Kode))
                        {
                            p.JawabanUser = p2.JawabanUser;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Global.ShowLog("Gagal : " + e.Message);
            }
        }

        /// <summary>
        /// Moves within the pages already queued. At the last page it asks NextQuestionProses to
        /// append pages for the control's nextProses, calls ClearNext, then calls itself again so
        /// the new page is shown. Only when nothing was appended does it ask for confirmation and
        /// save. Exceptions are swallowed.
        /// </summary>
        public async void ProsesNext()
        {
            try
            {
                if ((counterSOal + 1) < Items_GroupSoal.Count)
                {
                    counterSOal++;
                    customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
                }
                else
                {
                    int check = NextQuestionProses(customPertanyaan.nextProses);

                    customPertanyaan.ClearNext();

                    if (check > 0)
                    {
                        ProsesNext();
                    }
                    else
                    {
                        if (await DisplayAlert("Confirm", "Apakah anda yakin menyimpan data ini?", "Yes", "No"))
                        {
                            simpanData();
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Appends to Items_GroupSoal each page in Master_GroupSoal whose Proses equals next
        /// ignoring case, and returns how many were added. An empty code adds nothing, and a null
        /// code throws inside the try, so the result is 0.
        /// </summary>
        public int NextQuestionProses(string next)
        {
            int ketemu = 0;
            try
            {
                if (!next.Equals(""))
                {
                    foreach (GroupPertanyaan gp in Master_GroupSoal)
                    {
                        if (gp.Proses.ToUpper().Equals(next.ToUpper()))
                        {
                            Items_GroupSoal.Add(gp);
                            ketemu++;
                        }
                    }
                }
            }
            catch { }

            return ketemu;
        }

        private async void simpanData()
        {
            // The loading dialog stays up until the using block ends, including during the alerts
            // and navigation inside it.
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    // Keys are positional: params[0] is NomorRangka and later keys hold answers in
                    // page order, then question order. With only the four built-in questions, the
                    // answers fill params[1] to params[4].
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("params[0]", NomorRangka);
                    int i = 1;

                    foreach (GroupPertanyaan gp in Items_GroupSoal)
                    {
                        foreach (Pertanyaan p in gp.ListPertanyaan)
                        {
                            parameters.Add("params[" + i.ToString() + "]", p.JawabanUser);

                            i++;
                        }
                    }

                    ResponseMain dataResult = await WebService.PostApiLoad<ResponseMain>("SIMPANJANJIBAYARUNIT", parameters, false);

                    // Both the service message and the response status must match, ignoring case,
                    // before the detail page's reloadData flag is set and the page is popped.
                    if (WebService.pesan.ToLower().Equals("success") && dataResult.status.ToLower().Equals("true"))
                    {
                        PageDetailMachingUnit.reloadData = true;
                        await DisplayAlert("Success", "Success Add Janji Bayar Unit", "Oke");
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
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + dataResult.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }
                }
                catch (Exception ex)
                {
                    Global.ShowLog("Gagal Simpan : " + ex.Message);
                    await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                }
            }
        }

        public void loadSoal()
        {
            try
            {
                List<Jawaban> tipeData = new List<Jawaban>() {
                    new Jawaban(){ Kode = "KREDIT", Keterangan = "KREDIT"},
                    new Jawaban(){ Kode = "TUNAI", Keterangan = "TUNAI"}
                };
                List<Jawaban> leasingData = new List<Jawaban>
                {
                    new Jawaban(){LoadQuery="1",KodeAPI="LOADDATALEASING"},
                };

                // Four fixed questions: a radio choice between KREDIT and TUNAI, a search backed
                // by the LOADDATALEASING API, a date, and free text.
                Items_soal.Add(new Pertanyaan("JenisBayar", "Jenis Pembayaran", 1, "RADIOBUTTON", "XX") { ListJawaban = tipeData });
                Items_soal.Add(new Pertanyaan("Leasing", "Nama Leasing", 1, "SEARCH", "XX") { ListJawaban = leasingData });
                Items_soal.Add(new Pertanyaan("TglJanjiBayar", "Tanggal Janji Bayar", 1, "DATE", "XX"));
                Items_soal.Add(new Pertanyaan("Keterangan", "Keterangan", 1, "FREETEXT", "XX"));
                
                // Each question joins the first existing page whose cekData accepts it, or else
                // starts a new page, so the page count depends on cekData.
                foreach (Pertanyaan p in Items_soal)
                {
                    bool berhasil = false;

                    foreach (GroupPertanyaan gp in Items_GroupSoal)
                    {
                        if (gp.cekData(p))
                        {
                            berhasil = true;
                            break;
                        }
                    }

                    if (!berhasil)
                    {
                        Items_GroupSoal.Add(new GroupPertanyaan(p));
                    }
                }

                // Shows page 0; any failure here, including having no pages, is swallowed.
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
            }
            catch { }
        }
    }
}
