/*
 * Runs a step-by-step questionnaire that a staff user fills in to add a customer. loadSoal builds
 * a fixed question list, bundles it into groups and shows one group at a time in customPertanyaan,
 * with counterSOal as the index of the shown group. Next copies the shown answers into that group
 * and advances; when the path runs out, it appends groups from Master_GroupSoal whose Proses
 * matches customPertanyaan.nextProses, and then flattens every group into Items_Review for the
 * review panel. Back steps to the previous group and drops the groups of a process that is being
 * left. Submitting the review joins the codes and answers into strings and posts them to the
 * ADDCUSTSTAFF API.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalsaVex.Service;
using TalsaVex.Service.Respons;

namespace TalsaVex.MainView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_AddCust_Staff : ContentPage
    {
        /// <summary>
        /// Every question built by loadSoal, in the order it was added; it is used only to build
        /// the groups.
        /// </summary>
        public List<Pertanyaan> Items_soal;
        /// <summary>
        /// Flattened questions of all groups in Items_GroupSoal, rebuilt each time review is
        /// reached; it feeds both the review list and the submitted values.
        /// </summary>
        public List<Pertanyaan> Items_Review;
        /// <summary>
        /// Groups on the current path; counterSOal indexes into it, and it grows or shrinks as
        /// process-specific groups are appended or removed.
        /// </summary>
        public List<GroupPertanyaan> Items_GroupSoal;
        /// <summary>
        /// Pool of groups looked up by Proses when the path runs out; this page only reads it, and
        /// while it is empty NextQuestionProses returns 0, so the path ends at the last built
        /// group.
        /// </summary>
        public List<GroupPertanyaan> Master_GroupSoal;
        /// <summary>
        /// Index of the group loaded into customPertanyaan; it starts at the int default of 0.
        /// </summary>
        public int counterSOal;
		public Page_AddCust_Staff()
		{
			InitializeComponent();
            Title = "Add Customer";
            // The navigation bar back arrow is hidden, so leaving goes through the Back button or
            // OnBackButtonPressed.
            NavigationPage.SetHasBackButton(this, false);
            Items_soal = new List<Pertanyaan>();
            Items_Review = new List<Pertanyaan>();
            Items_GroupSoal = new List<GroupPertanyaan>();
            Master_GroupSoal = new List<GroupPertanyaan>();
            // The lists must exist before this call because loadSoal adds to them at once;
            // loadSoal is async void, so the constructor returns before the status lookup and the
            // first group load finish.
            loadSoal();
        }

        public async void loadSoal()
        {
            // The loading dialog is disposed when the using block ends, after the awaited status
            // call, and also after an exception.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    //load soal
                    layoutPertanyaan.IsVisible = true;
                    layoutLoading.IsVisible = false;

                    Items_soal.Add(new Pertanyaan("Nama", "Nama Cust", 1, "FREETEXT"));
                    Items_soal.Add(new Pertanyaan("NoTelpn", "No Telpn Cust", 2, "FREETEXT") { KodeKeyBoard = KeyBoardType.Number });
                    // This is the only awaited call; if the status lookup yields nothing, the
                    // Status question gets an empty option list.
                    var stt = await getMasterStatus();
                    Items_soal.Add(new Pertanyaan("Status", "Tingkat Cust", 3, "RADIOBUTTON") { ListJawaban = stt });
                    // SEARCH questions carry a single Jawaban that describes a lookup (LoadQuery,
                    // KodeAPI) instead of fixed options.
                    Items_soal.Add(new Pertanyaan("Kota", "Wilayah Cust", 4, "SEARCH") { ListJawaban = new List<Jawaban>{
                        new Jawaban { LoadQuery = "1", KodeAPI = "GETWILAYAHSTNK" } } });

                    // Only Alamat and LastUnit set IsRequired to false; every other question keeps
                    // its default.
                    Items_soal.Add(new Pertanyaan("Alamat", "Alamat Cust", 5, "FREETEXT") { IsRequired = false});
                    Items_soal.Add(new Pertanyaan("LastUnit", "Unit Yang di miliki", 5, "FREETEXT") { IsRequired = false });
                    // One list instance is shared by the three unit questions below.
                    var masterunit = new List<Jawaban> { new Jawaban { LoadQuery = "1", KodeAPI = "DATAUNIT" } };
                    // KodeLink holds another question's Kode: empty here, "ModelUnit" for TypeUnit
                    // and "TypeUnit" for Warna, which chains the three lookups.
                    Items_soal.Add(new Pertanyaan("ModelUnit", "Model Yang di minati", 6, "SEARCH") { ListJawaban = masterunit, KodeLink = ""});
                    Items_soal.Add(new Pertanyaan("TypeUnit", "Type Yang di minati", 7, "SEARCH") { ListJawaban = masterunit, KodeLink = "ModelUnit" });
                    Items_soal.Add(new Pertanyaan("Warna", "Warna Yang di minati", 8, "SEARCH") { ListJawaban = masterunit, KodeLink = "TypeUnit" });
                    Items_soal.Add(new Pertanyaan("Payment", "Type Pembayaran", 9, "RADIOBUTTON")
                    { ListJawaban = new List<Jawaban> { new Jawaban("Tunai"), new Jawaban("Kredit") } });
                    Items_soal.Add(new Pertanyaan("Keterangan", "Keterangan", 10, "FREETEXT"));

                    // Each question joins the first existing group whose cekData accepts it, or
                    // otherwise opens a new group, so question order decides grouping; with a
                    // non-empty Items_soal there is always at least one group.
                    foreach (var f in Items_soal)
                    {
                        bool b = false;
                        foreach (var z in Items_GroupSoal)
                        {
                            if (z.cekData(f))
                            {
                                b = true;
                                break;
                            }
                        }
                        if (!b)
                        {
                            Items_GroupSoal.Add(new GroupPertanyaan(f));
                        }
                    }

                    customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);

                }
                catch (Exception se)
                {
                    // Any failure, including one in the status lookup, is logged and alerted, and
                    // the page keeps whatever was loaded.
                    Global.ShowLog("Gagal Load Soal : " + se.Message);
                    await DisplayAlert("Warning", "Some Proses Failed, Please try again!", "Oke");
                }
            }
	    }

        //Button
        protected override bool OnBackButtonPressed()
        {
            // Returning true tells Xamarin.Forms the back press was handled and keeps the page;
            // returning false lets the default back navigation run.
            bool e = true;

            // An open dialog in customPertanyaan, or else a visible review panel (which is hidden
            // here), absorbs the press; only when neither applies does back leave the page.
            bool b = customPertanyaan.HasDialogShowed();
            if (!b)
            {
                if (layoutReview.IsVisible)
                {
                    layoutReview.IsVisible = false;
                }
                else
                {
                    e = false;
                }
            }
            return e;
        }

        private void OnButtonBackReview_Clicked(object sender, EventArgs e)
        {
            // counterSOal is unchanged, so the last group is still loaded and Next reaches review
            // again.
            if (layoutReview.IsVisible) { layoutReview.IsVisible = false; }
        }

        private async void OnButtonNextReview_Clicked(object sender, EventArgs e)
        {
            // Nothing is sent unless the user confirms.
            var b = await DisplayAlert("Confirm", "Are you sure to submit?", "Yes", "No");
            if (b)
            {
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
                {
                    try
                    {
                        // Example: codes Nama, NoTelpn with answers x, 123 give s_kode
                        // "Nama,NoTelpn", s_isi "'x','123'" and s_val "x#BTS#123"; a separator is
                        // added only once the string so far is non-empty.
                        string s_kode = ""; string s_isi = ""; string s_val = "";
                        foreach (Pertanyaan q in Items_Review)
                        {
                            s_kode += (string.IsNullOrEmpty(s_kode) ? "" : ",") + q.Kode;
                            s_isi += (string.IsNullOrEmpty(s_isi) ? "" : ",") + "'" + StaticItems.CekPetik(q.JawabanUser) + "'";
                            s_val += (string.IsNullOrEmpty(s_val) ? "" : "#BTS#") + StaticItems.CekPetik(q.JawabanUser);
                        }

                        // If no staff is logged in, kode and username are null and are sent as
                        // such.
                        var username = MelsaFen.App.staffLogin?.UserName;
                        var kode = MelsaFen.App.staffLogin?.KodeStaff;

                        var param = new Dictionary<string, string>
                        {
                            {"params[0]", s_kode },
                            {"params[1]", s_isi },
                            {"params[2]", kode },
                            {"params[3]", username },
                            {"params[4]", s_val },
                        };

                        var b1 = await WebService.PostApiLoad<ResponseMain>("ADDCUSTSTAFF", param);
                        // Saving counts as success only when WebService.pesan is "success" and the
                        // response status is "true", both compared case-insensitively.
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            if (b1.status.ToLower().Equals("true"))
                            {
                                Global.ShowLog("Sukses Simpan ");
                                await DisplayAlert("Success", "Success Add Cust!", "Oke");
                                try {
                                    // Pop errors are swallowed so that a failed pop after a
                                    // successful save does not reach the outer catch and ask the
                                    // user to submit again.
                                    await Navigation.PopAsync();
                                } catch { }
                            }
                            else
                            {
                                Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + b1.pesan);
                                await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                            }
                        }
                        else
                        {
                            Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + b1.pesan);
                            await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                        }
                    }
                    catch (Exception se)
                    {
                        await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                        Global.ShowLog("Gagal Simpan : " + se.Message);
                    }
                }
            }
        }

        //Button Soal
        private void OnButtonBackSoal_Clicked(object sender, EventArgs e)
        {

            // On the first group, Back clears the question cache and leaves the page instead.
            if (counterSOal > 0)
            {
                // ProsesBack runs before the decrement, with the codes of the current and previous
                // groups.
                ProsesBack(Items_GroupSoal[counterSOal].Proses, Items_GroupSoal[counterSOal - 1].Proses);
                counterSOal--;
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
            }
            else
            {
                customPertanyaan.ClearCache();
                try{
                    // PopAsync is not awaited; a synchronous throw is ignored.
                    Navigation.PopAsync();
                } catch { }
            }

        }

        /// <summary>
        /// When the current group's process differs from the previous one, it stores that process
        /// in nextProses so Next re-appends it, and removes every group with that Proses, scanning
        /// from the end so RemoveAt does not shift unvisited indices. Example: path [A,A,B,B] at
        /// counter 2 gives kodelast B and kodenew A, removes indices 3 and 2, and leaves [A,A] with
        /// the counter then set to 1.
        /// </summary>
        public void ProsesBack(string kodelast, string kodenew)
        {
            try
            {
                if (!kodelast.ToUpper().Equals(kodenew))
                {
                    customPertanyaan.nextProses = kodelast;
                    for(int i = Items_GroupSoal.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            if (Items_GroupSoal[i].Proses.ToUpper().Equals(kodelast.ToUpper()))
                            {
                                Global.ShowLog("Clear Proses : " + kodelast + " <> " + Items_GroupSoal[i].GroupPage);
                                Items_GroupSoal.RemoveAt(i);
                            }
                        }
                        catch (Exception f)
                        {
                            Global.ShowLog("error Clear Proses : " + kodelast + "<>" + f.Message);
                        }
                    }
                }
            }
            catch { }
        }

        private void OnButtonNextSoal_Clicked(object sender, EventArgs e)
        {
            // The path advances only after customPertanyaan reports an answer.
            if (customPertanyaan.HasAnswer())
            {
                // Answers go into the current group before ProsesNext moves counterSOal.
                setJawaban(customPertanyaan.listJawabanUser, counterSOal);
                Global.ShowLog("Next Proses : " + customPertanyaan.nextProses);
                ProsesNext();
            }
            else
            {
                // The alert is not awaited.
                DisplayAlert("Warning", "Please Select your Answer!", "Ok");
            }
        }

        public async void ProsesNext()
        {
            try
            {
                if (counterSOal + 1 < Items_GroupSoal.Count)
                {
                    counterSOal++;
                    customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
                }
                else
                {
                    // At the end of the path, groups for the pending process are appended.
                    int n = NextQuestionProses(customPertanyaan.nextProses);
                    // ClearNext is called whether or not anything was appended.
                    customPertanyaan.ClearNext();
                    if (n > 0)
                    {
                        // After n > 0 groups are appended, counterSOal + 1 < Count holds, so this
                        // call advances into the first new group; recursion goes one level deep.
                        ProsesNext();
                        return;
                    }
                    else
                    {
                        try
                        {
                            // Clearing ItemsSource first makes the ListView rebind the same list
                            // instance after it is refilled.
                            listVjawaban.ItemsSource = null;
                            Items_Review.Clear();
                            // Review order follows path order, group by group.
                            foreach (var p in Items_GroupSoal)
                            {
                                foreach (var q in p.ListPertanyaan)
                                {
                                    Items_Review.Add(q);
                                }
                            }

                            listVjawaban.ItemsSource = Items_Review;
                            if (!layoutReview.IsVisible)
                            {
                                layoutReview.IsVisible = true;
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
            
        }

        /// <summary>
        /// Appends every master group whose Proses equals next ignoring case and returns how many
        /// were added. An empty string returns 0 without scanning; a null next throws in Equals,
        /// and the catch returns 0.
        /// </summary>
        public int NextQuestionProses(string next)
        {
            int a = 0;
            try
            {
                if (!next.Equals(""))
                {
                    foreach (GroupPertanyaan msr in Master_GroupSoal)
                    {
                        if (msr.Proses.ToUpper().Equals(next.ToUpper()))
                        {
                            Items_GroupSoal.Add(msr);
                            a++;
                        }
                    }
                }
            }
            catch { }
            return a;
        }

        /// <summary>
        /// For each question in the given group, copies JawabanUser from the first entry with the
        /// same Kode (case-sensitive); questions with no match keep their earlier answer. The
        /// parameter hides the field of the same name, and an index out of range is only logged.
        /// </summary>
        public void setJawaban(List<Pertanyaan> listJawabanUser, int counterSOal)
        {
            try
            {
                foreach (Pertanyaan tj in Items_GroupSoal[counterSOal].ListPertanyaan)
                {
                    foreach (Pertanyaan lju in listJawabanUser)
                    {
                        if (tj.Kode.Equals(lju.Kode))
                        {
                            tj.JawabanUser = lju.JawabanUser;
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

        public async System.Threading.Tasks.Task<List<Jawaban>> getMasterStatus()
        {
            List<Jawaban> listAnswer = new List<Jawaban>();
            // The API is called only while the cache is empty; a failed or empty result returns an
            // empty list and leaves the cache empty, so the next call tries again.
            if (StaticItems.Items_Status.Count <= 0)
            {
                var b = await WebService.PostApiLoad<Jawaban>("STATUSCUST", null);
                if (WebService.pesan.ToLower().Equals("success"))
                {
                    Global.ShowLog("Status : " + b.result.Count.ToString());
                    if (b.result.Count > 0)
                    {
                        foreach (Jawaban a in b.result)
                        {
                            listAnswer.Add(a);
                        }

                        // The cache may have been filled during the await, so it is cleared before
                        // refilling to avoid duplicate entries.
                        if (StaticItems.Items_Status.Count > 0)
                        {
                            StaticItems.Items_Status.Clear();
                        }

                        foreach (Jawaban a in listAnswer)
                        {
                            StaticItems.Items_Status.Add(a);
                        }
                    }
                }
            }
            else
            {
                // On a cache hit, a new list holding the same entries is returned, so adding to it
                // leaves the cache unchanged.
                foreach (Jawaban a in StaticItems.Items_Status)
                {
                    listAnswer.Add(a);
                }
            }
            return listAnswer;
        }
    }
}
