/*
 * Drives a multi-page questionnaire for adding a "maching unit" to the frame number passed in,
 * then posts the answers to the web service. Questions are built in loadSoal, bundled into
 * GroupPertanyaan pages, and shown one page at a time through the customPertanyaan control, with
 * counterSOal marking the current page. Next copies the control's answers into the page and either
 * advances or appends the follow-up pages from Master_GroupSoal whose Proses matches the control's
 * nextProses. Back steps to the previous page and, when that crosses into another process, drops
 * that process's pages so they can be re-added later. When no pages remain, the user confirms and
 * simpanData sends every answer in page order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Unit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageAddmachingUnit : ContentPage
    {
        public List<Pertanyaan> Items_soal;
        public List<Pertanyaan> Items_Review;
        public List<GroupPertanyaan> Items_GroupSoal;
        public List<GroupPertanyaan> Master_GroupSoal;
        public List<Jawaban> Items_Status;
        /// <summary>
        /// Index into Items_GroupSoal of the page shown in customPertanyaan; every navigation
        /// handler reads or moves it.
        /// </summary>
        public int counterSOal;
        public string NomorRangka = "";

        public PageAddmachingUnit(string noRangka)
        {
            InitializeComponent();
            this.Title = "Add Maching Unit";
            NomorRangka = noRangka;

            // The lists must exist before loadSoal runs, because it fills Items_soal and
            // Items_GroupSoal and loads the first page.
            Items_soal = new List<Pertanyaan>();
            Items_Review = new List<Pertanyaan>();
            Items_GroupSoal = new List<GroupPertanyaan>();
            Master_GroupSoal = new List<GroupPertanyaan>();
            Items_Status = new List<Jawaban>();
            counterSOal = 0;

            loadSoal();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true while a dialog from customPertanyaan is open stops the default back
            // navigation; otherwise false lets the page pop as normal.
            bool status = false;
            if(customPertanyaan.HasDialogShowed() == true)
            {
                status = true;
            }

            return status;
        }

        private void OnButtonBackSoal_Clicked(object sender, EventArgs e)
        {
            if (counterSOal > 0)
            {
                // Pages of the current process are cleared before the counter moves, so going Next
                // again can append them afresh.
                ProsesBack(Items_GroupSoal[counterSOal].Proses, Items_GroupSoal[counterSOal - 1].Proses);

                counterSOal--;
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
            }
            else
            {
                // On the first page, Back leaves the page after clearing the control's cache; any
                // exception from PopAsync is swallowed.
                customPertanyaan.ClearCache();
                try
                {
                    Navigation.PopAsync();
                }
                catch
                {

                }
            }
        }

        public void ProsesBack(string kodelast, string kodenew)
        {
            try
            {
                // Both codes are upper-cased, so the process codes are compared without case.
                if (!kodelast.ToUpper().Equals(kodenew.ToUpper()))
                {
                    // The process being left becomes the control's next process, so pressing Next
                    // again re-appends its pages from Master_GroupSoal.
                    customPertanyaan.nextProses = kodelast;
                    // Iterating from the end keeps RemoveAt from shifting entries not yet checked.
                    // Example: pages [A, A, B] at counter 2 with Back gives kodelast B and kodenew
                    // A, removes index 2, and the caller then shows page 1.
                    for (int i = this.Items_GroupSoal.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            if (this.Items_GroupSoal[i].Proses.ToUpper().Equals(kodelast.ToUpper()))
                            {
                                Global.ShowLog("Clear Proses : " + kodelast + " <> " + this.Items_GroupSoal[i].GroupPage.ToString());
                                this.Items_GroupSoal.RemoveAt(i);
                            }
                        }
                        catch (Exception ex)
                        {
                            Global.ShowLog("error Clear Proses : " + kodelast + "<>" + ex.Message);
                        }
                    }
                }
            }
            catch
            {

            }
        }

        private void OnButtonNextSoal_Clicked(object sender, EventArgs e)
        {
            // Nothing is stored or navigated until the control reports an answer.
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

        public void setJawaban(List<Pertanyaan> listJawabanUser, int counterSOal)
        {
            try
            {
                // Answers are matched to the page's questions by Kode; the first match wins
                // because of the break, and questions with no match keep their old JawabanUser.
                foreach (var pertanyaan in Items_GroupSoal[counterSOal].ListPertanyaan)
                {
                    foreach (var userJawaban in listJawabanUser)
                    {
                        if (pertanyaan.Kode.Equals(userJawaban.Kode))
                        {
                            pertanyaan.JawabanUser = userJawaban.JawabanUser;

                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Global.ShowLog("Gagal : " + ex.Message);
            }
        }

        public async void ProsesNext()
        {
            try
            {
                // While loaded pages remain past the current one, Next only advances the counter.
                if (counterSOal + 1 < Items_GroupSoal.Count)
                {
                    counterSOal++;
                    customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
                }
                else
                {
                    // At the last page, follow-up pages for the control's nextProses are appended
                    // and the next process is cleared; the recursive call then moves into them.
                    // Example: 1 page at counter 0 and 2 matching master groups gives 3 pages, and
                    // the recursion sets the counter to 1.
                    int jumlahTambahan = NextQuestionProses(customPertanyaan.nextProses);
                    customPertanyaan.ClearNext();
                    if(jumlahTambahan > 0)
                    {
                        ProsesNext();
                    }
                    else
                    {
                        // With no follow-up pages, the questionnaire is finished and saving waits
                        // for the user's Yes.
                        bool confirmResult = await DisplayAlert("Confirm", "Apakah anda yakin menyimpan data ini?", "Yes", "No");
                        if (confirmResult == true)
                        {
                            simpanData();
                        }
                    }
                }
            }
            catch
            {

            }
        }

        public int NextQuestionProses(string next)
        {
            int jumlah = 0;
            try
            {
                // An empty process code adds nothing and returns 0, which makes ProsesNext ask to
                // save; a null code throws inside the try and also returns 0.
                if (!next.Equals(""))
                {
                    foreach (var master in this.Master_GroupSoal)
                    {
                        // Process codes are compared after upper-casing, so case does not matter;
                        // each matching master group is appended once per call.
                        if (master.Proses.ToUpper().Equals(next.ToUpper()))
                        {
                            this.Items_GroupSoal.Add(master);
                            jumlah++;
                        }
                    }
                }
            }
            catch
            {

            }

            return jumlah;
        }

        private async void simpanData()
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    var parameter = new Dictionary<string, string>();
                    // params[0] carries the frame number; the answers follow as params[1] to
                    // params[n] in page order, then question order, so the server reads them by
                    // position. Example: four questions in one page send params[0] to params[4].
                    parameter.Add("params[0]", NomorRangka);

                    int counter = 1;
                    foreach (var group in Items_GroupSoal)
                    {
                        foreach (var data in group.ListPertanyaan)
                        {
                            parameter.Add("params[" + counter.ToString() + "]", data.JawabanUser);
                            // The running counter keeps every key unique, which Dictionary.Add
                            // requires.
                            counter++;
                        }
                    }

                    ResponseMain responMain = await WebService.PostApiLoad<ResponseMain>("SIMPANMACHINGUNIT", parameter, false);
                    // A save counts as successful only if the transport message is "success" and
                    // the response status is "true", both compared in lower case.
                    if (WebService.pesan.ToLower().Equals("success") && responMain.status.ToLower().Equals("true"))
                    {
                        // The flag is set before leaving so the detail page can reload and show
                        // the new unit.
                        PageDetailMachingUnit.reloadData = true;
                        await DisplayAlert("Success", "Success Add Maching Unit", "Oke");
                        try
                        {
                            await this.Navigation.PopAsync();
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + responMain.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }
                }catch (Exception ex)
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
                // The Sales question is a SEARCH type whose choices come from the
                // LOADDATASALESAKTIF request described by this single Jawaban.
                var sales = new List<Jawaban>()
                {
                    new Jawaban()
                    {
                        LoadQuery = "1",
                        KodeAPI = "LOADDATASALESAKTIF"
                    }
                };

                Items_soal.Add(new Pertanyaan("NoSPK", "Nomor SPK", 1, "FREETEXT", "XX")
                {
                    KodeKeyBoard = KeyBoardType.Number
                });

                Items_soal.Add(new Pertanyaan("Debitur", "Nama Debitur", 2, "FREETEXT", "XX"));

                Items_soal.Add(new Pertanyaan("Sales", "Nama Sales", 3, "SEARCH", "XX")
                {
                    ListJawaban = sales
                });

                Items_soal.Add(new Pertanyaan("Keterangan", "Keterangan", 4, "FREETEXT", "XX"));

                // Each question joins the first existing page whose cekData accepts it; otherwise
                // it starts a new page, so the order of the questions decides the order of the
                // pages.
                foreach (var soal in Items_soal)
                {
                    bool match = false;
                    foreach (var group in Items_GroupSoal)
                    {
                        if (group.cekData(soal))
                        {
                            match = true;
                            break;
                        }
                    }

                    if (!match)
                    {
                        Items_GroupSoal.Add(new GroupPertanyaan(soal));
                    }
                }

                // The page at counterSOal, which is 0 here, is shown first; if no page was built
                // the index throws and the empty catch leaves the screen blank.
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
            }
            catch
            {

            }
        }
    }
}
