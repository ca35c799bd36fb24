/*
 * Runs a multi-page question form for one report action. A delimited list of question names
 * becomes questions, which are typed and configured from setting rows, sorted into pages and shown
 * one page at a time through the customPertanyaan control. Items_GroupSoal holds the pages reached
 * so far, and counterSOal indexes the page on screen. Next saves the page's answers into its
 * questions, then either advances, appends more pages from Master_GroupSoal for the control's next
 * step, or flattens every page into Items_Review and submits. Back lowers counterSOal and drops
 * the pages of the step being left, so they are rebuilt on the next forward pass. The form is
 * usable once DataSoal, RefreshInput or RefreshUpdate has filled the pages and loaded one.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.ReportData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageInputDataReport : ContentPage
    {
        /// <summary>
        /// Flat list of questions built by the latest DataSoal, RefreshInput or RefreshUpdate call.
        /// Each of them clears it first and then sorts it into Items_GroupSoal.
        /// </summary>
        public List<Service.Respons.Pertanyaan> Items_soal;
        /// <summary>
        /// Rebuilt just before the submit confirmation from every question of every page, in page
        /// order. runAction numbers its params entries in this order.
        /// </summary>
        public List<Service.Respons.Pertanyaan> Items_Review;
        /// <summary>
        /// Pages in the flow so far, indexed by counterSOal. The builders append to it without
        /// clearing it, ProsesNext appends pages from Master_GroupSoal, and ProsesBack removes the
        /// pages of a step being left.
        /// </summary>
        public List<Service.Respons.GroupPertanyaan> Items_GroupSoal;
        /// <summary>
        /// Pool of pages that NextQuestionProses appends to Items_GroupSoal, in pool order, when a
        /// page's Proses matches the pending step name, ignoring case.
        /// </summary>
        public List<Service.Respons.GroupPertanyaan> Master_GroupSoal;
        public List<Service.Respons.Jawaban> Items_Status;

        /// <summary>
        /// Index into Items_GroupSoal of the page on screen. It starts at 0 and changes only on the
        /// Next and Back paths. The builders read it to choose which page to load.
        /// </summary>
        public int counterSOal;

        /// <summary>
        /// Its Kode is sent as the "kode" parameter when the answers are submitted.
        /// </summary>
        public Service.Respons.ModelUmum action{ get; set; }
        /// <summary>
        /// Sent as params[0] on submit. While questions are built, a linked setting applies only
        /// when its own Kode occurs inside this value. If this is null when such a setting is
        /// checked, the exception ends the whole build in the method's catch and no page is loaded.
        /// </summary>
        public string Kode { get; set;}
        /// <summary>
        /// Last question string with its spaces removed, as stored by the builders.
        /// </summary>
        string dataSoal = "";

        public PageInputDataReport(string title = "Action Input Report")
        {
            // Only prepares empty lists; no page is shown until one of the builders runs.
            InitializeComponent();
            this.Title = title;
            Items_soal = new List<Service.Respons.Pertanyaan>();
            Items_Review = new List<Service.Respons.Pertanyaan>();
            Items_GroupSoal = new List<Service.Respons.GroupPertanyaan>();
            Master_GroupSoal = new List<Service.Respons.GroupPertanyaan>();
            Items_Status = new List<Service.Respons.Jawaban>();
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms the press is handled, so the page stays. The hardware
        /// back button is therefore absorbed while the control reports a dialog showing. Otherwise
        /// it falls through to normal navigation, which skips the ClearCache call that the
        /// on-screen Back makes on the first page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            bool outBt = true;
            if (!customPertanyaan.HasDialogShowed())
            {
                outBt = false;
            }
            return outBt;
        }

        /// <summary>
        /// Write-only entry point that builds plain free-text questions, with no typing and no
        /// settings. Spaces are removed, then the string is split on commas, or on '#' only when it
        /// has no comma, and underscores in each piece become spaces. For example, "Tgl_Lahir,Kota
        /// Asal" gives "Tgl Lahir" and "KotaAsal". A string with neither delimiter becomes one
        /// question when StaticItems.CekNotEmpty accepts it.
        /// </summary>
        public string DataSoal
        {
            set
            {
                Items_soal.Clear();
                this.dataSoal = value.Replace(" ", "");
                List<string> ls = new List<string>();
                if (this.dataSoal.Contains(","))
                {
                    string[] sub = this.dataSoal.Split(",");
                    foreach (var k in sub)
                    {
                        ls.Add(k.Replace("_", " "));
                    }
                }
                else if (this.dataSoal.Contains("#"))
                {
                    string[] sub = this.dataSoal.Split("#");
                    foreach (var k in sub)
                    {
                        ls.Add(k.Replace("_", " "));
                    }

                }
                else if (StaticItems.CekNotEmpty(this.dataSoal))
                {
                    ls.Add(this.dataSoal);
                }
                // Questions are numbered from 1 in list order. Name and label both start as the
                // piece itself, with type FREETEXT.
                int x = 1;
                foreach (string data in ls)
                {
                    Items_soal.Add(new Service.Respons.Pertanyaan(data, data, x, "FREETEXT", "XX"));
                    x++;
                }
                // Each question joins the first existing page whose cekData accepts it, and a
                // question no page accepts starts a new page. Items_GroupSoal is not cleared
                // first, so pages from an earlier build remain and can take new questions.
                foreach (Service.Respons.Pertanyaan data in Items_soal)
                {
                    bool add = false;
                    foreach (Service.Respons.GroupPertanyaan cat in Items_GroupSoal)
                    {
                        if (cat.cekData(data))
                        {
                            add = true;
                            break;
                        }
                    }
                    if (!add)
                    {
                        Items_GroupSoal.Add(new Service.Respons.GroupPertanyaan(data));
                    }
                }
                // Loads the page at counterSOal, not page 0. With no questions and no existing
                // pages the index is out of range, and because this setter has no try, the
                // exception reaches the code that assigned the property.
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
            }
        }

        /// <summary>
        /// Builds the new-entry form. Each question name is typed from the rows in list and then
        /// overridden by JSON settings. Being async void, it hands control back to its caller at
        /// the first awaited fetch that does not complete at once. Any failure ends silently in the
        /// outer catch before a page is loaded.
        /// </summary>
        public async void RefreshInput(string datasoal, List<Service.Respons.ModelUmum> list)
        {
            try
            {
                // The same button serves for both Next and submit. This mode labels it "Simpan",
                // where RefreshUpdate writes "Update".
                buttonNextSoal.Text = "Simpan";
                if (list == null)
                {
                    list = new List<Service.Respons.ModelUmum>();
                }
                Items_soal.Clear();
                this.dataSoal = datasoal.Replace(" ", "");
                List<string> ls = new List<string>();
                // Unlike the DataSoal setter, '#' is checked before ','. A string holding both,
                // such as "A,B#C", gives "A,B" and "C" here, but "A" and "B#C" there.
                if (this.dataSoal.Contains("#"))
                {
                    string[] sub = this.dataSoal.Split("#");
                    foreach (var k in sub)
                    {
                        ls.Add(k.Replace("_", " "));
                    }
                }
                else if (this.dataSoal.Contains(","))
                {
                    string[] sub = this.dataSoal.Split(",");
                    foreach (var k in sub)
                    {
                        ls.Add(k.Replace("_", " "));
                    }
                }
                else if (StaticItems.CekNotEmpty(this.dataSoal))
                {
                    ls.Add(this.dataSoal);
                }

                // Setting rows are the ones with Urutan "30", whose SettingColumn holds a JSON
                // list of question settings. Rows whose Data reads "SETTINGLINKED", in any letter
                // case, feed lsSettingValue; all other setting rows feed lsSettingSoal, which is
                // matched by question name. A row whose JSON fails to parse is skipped on its own.
                List<Service.Respons.Pertanyaan> lsSettingSoal = new List<Service.Respons.Pertanyaan>();
                List<Service.Respons.Pertanyaan> lsSettingValue = new List<Service.Respons.Pertanyaan>();
                foreach (var data in list)
                {
                    if (data.Urutan.Equals("30"))
                    {
                        try
                        {
                            List<Service.Respons.Pertanyaan> d = WebService.JsonToObject<List<Service.Respons.Pertanyaan>>(data.SettingColumn);
                            foreach (var data1 in d)
                            {
                                if (data.Data.ToUpper().Equals("SETTINGLINKED"))
                                {
                                    lsSettingValue.Add(data1);
                                }
                                else
                                {
                                    lsSettingSoal.Add(data1);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                // x numbers the named questions from 1 and keeps counting into the extra linked
                // questions added after this loop.
                int x = 1;
                foreach (string data in ls)
                {
                    Service.Respons.Pertanyaan soal = new Service.Respons.Pertanyaan(data, data, x, "FREETEXT", "XX");
                    if (list.Count > 0)
                    {
                        // The loading dialog stays up for the whole scan of list, including any
                        // awaited option download. It is hidden when the using block disposes it.
                        using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                        {
                            // Only the first row whose Data equals the question name counts,
                            // because every branch breaks, including the one for unknown codes.
                            // Codes 1, 2, 3, 4 and 9 set the type and codes 5 to 8 set only the
                            // keyboard. Codes 2 to 4 also prefill the answer from a non-empty
                            // SettingColumn. A name with no matching row stays FREETEXT.
                            foreach (var data1 in list)
                            {
                                if (data1.Data.Equals(data))
                                {
                                    if (data1.Urutan.Equals("1"))
                                    {
                                        soal.Type = "SEARCH";
                                        // Options for a search question come from getJawaban,
                                        // which serves them from the local store after the first
                                        // fetch.
                                        soal.ListJawaban = await getJawaban(data1.Kode);
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("2"))
                                    {
                                        soal.Type = "DATE";
                                        if (StaticItems.CekNotEmpty(data1.SettingColumn))
                                        {
                                            soal.JawabanUser = data1.SettingColumn;
                                        }
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("3"))
                                    {
                                        soal.Type = "DATETIME";
                                        if (StaticItems.CekNotEmpty(data1.SettingColumn))
                                        {
                                            soal.JawabanUser = data1.SettingColumn;
                                        }
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("4"))
                                    {
                                        soal.Type = "DATETIMES10";
                                        if (StaticItems.CekNotEmpty(data1.SettingColumn))
                                        {
                                            soal.JawabanUser = data1.SettingColumn;
                                        }
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("5"))
                                    {
                                        soal.KodeKeyBoard = Service.Respons.KeyBoardType.Number;
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("6"))
                                    {
                                        soal.KodeKeyBoard = Service.Respons.KeyBoardType.Money;
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("7"))
                                    {
                                        soal.KodeKeyBoard = Service.Respons.KeyBoardType.Telephon;
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("8"))
                                    {
                                        soal.KodeKeyBoard = Service.Respons.KeyBoardType.Email;
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("9"))
                                    {
                                        soal.Type = "DATETIMES30";
                                        break;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        };
                    }
                    // Per-question settings run after the Urutan typing. A setting whose Kode
                    // equals the question name replaces the label, type, options, link, required
                    // flag, keyboard and answer. For example, a row with Urutan "2" makes "Kota" a
                    // DATE, but a setting for "Kota" with type SEARCH leaves it as SEARCH.
                    foreach (var q in lsSettingSoal)
                    {
                        if (data.Equals(q.Kode))
                        {
                            soal.Keterangan = q.Keterangan;
                            soal.Type = q.Type;
                            soal.ListJawaban = q.ListJawaban;
                            soal.KodeLink = q.KodeLink;
                            soal.IsRequired = q.IsRequired;
                            soal.KodeKeyBoard = q.KodeKeyBoard;
                            soal.JawabanUser = q.JawabanUser;
                            break;
                        }
                    }
                    // Linked settings apply last and override both earlier steps. They apply only
                    // when the setting's GroupPage is 1, its Kode occurs inside the page's Kode,
                    // and its JawabanLink equals the question name. Unlike the previous step, they
                    // leave the answer untouched.
                    foreach (var q in lsSettingValue)
                    {
                        if (q.GroupPage == 1 && Kode.Contains(q.Kode) && data.Equals(q.JawabanLink))
                        {
                            soal.Keterangan = q.Keterangan;
                            soal.Type = q.Type;
                            soal.ListJawaban = q.ListJawaban;
                            soal.KodeLink = q.KodeLink;
                            soal.IsRequired = q.IsRequired;
                            soal.KodeKeyBoard = q.KodeKeyBoard;
                            break;
                        }
                    }
                    Items_soal.Add(soal);
                    x = x + 1;
                }
                // Linked settings for other pages become extra questions after the named ones,
                // numbered on from x; with three names, the first extra question gets 4. Each
                // takes its name from the setting's Kode and its label, type and options from the
                // setting.
                foreach (var q in lsSettingValue)
                {
                    if (q.GroupPage != 1 && Kode.Contains(q.Kode))
                    {
                        Service.Respons.Pertanyaan soal = new Service.Respons.Pertanyaan(q.Kode, q.Keterangan, x, q.Type, "XX");
                        soal.ListJawaban = q.ListJawaban;
                        soal.KodeLink = q.KodeLink;
                        soal.IsRequired = q.IsRequired;
                        soal.KodeKeyBoard = q.KodeKeyBoard;

                        Items_soal.Add(soal);
                        x = x + 1;
                    }
                }
                // Sorted onto pages the same way as in the DataSoal setter, joining existing pages
                // or starting new ones.
                foreach (Service.Respons.Pertanyaan data in Items_soal)
                {
                    bool add = false;
                    foreach (Service.Respons.GroupPertanyaan cat in Items_GroupSoal)
                    {
                        if (cat.cekData(data))
                        {
                            add = true;
                            break;
                        }
                    }
                    if (!add)
                    {
                        Items_GroupSoal.Add(new Service.Respons.GroupPertanyaan(data));
                    }
                }
                // An out-of-range page index here is caught by the outer catch, which leaves
                // nothing loaded.
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds the edit form for an existing report: the same steps as RefreshInput, plus each
        /// named question's answer is prefilled from dataReport. It differs in three ways: the
        /// loading dialog wraps every question, the date codes do not copy SettingColumn into the
        /// answer, and per-question settings keep the prefilled answer instead of replacing it.
        /// </summary>
        public async void RefreshUpdate(string datasoal, List<Service.Respons.ModelUmum> list, List<Service.Respons.ModelUmum> dataReport)
        {
            try
            {
                buttonNextSoal.Text = "Update";
                if (list == null)
                {
                    list = new List<Service.Respons.ModelUmum>();
                }
                Items_soal.Clear();
                this.dataSoal = datasoal.Replace(" ", "");
                List<string> ls = new List<string>();
                if (this.dataSoal.Contains("#"))
                {
                    string[] sub = this.dataSoal.Split("#");
                    foreach (var k in sub)
                    {
                        ls.Add(k.Replace("_", " "));
                    }
                }
                else if (this.dataSoal.Contains(","))
                {
                    string[] sub = this.dataSoal.Split(",");
                    foreach (var k in sub)
                    {
                        ls.Add(k.Replace("_", " "));
                    }
                }
                else if (StaticItems.CekNotEmpty(this.dataSoal))
                {
                    ls.Add(this.dataSoal);
                }

                List<Service.Respons.Pertanyaan> lsSettingSoal = new List<Service.Respons.Pertanyaan>();
                List<Service.Respons.Pertanyaan> lsSettingValue = new List<Service.Respons.Pertanyaan>();
                foreach (var data in list)
                {
                    if (data.Urutan.Equals("30"))
                    {
                        try
                        {
                            List<Service.Respons.Pertanyaan> d = WebService.JsonToObject<List<Service.Respons.Pertanyaan>>(data.SettingColumn);
                            foreach (var data1 in d)
                            {
                                if (data.Data.ToUpper().Equals("SETTINGLINKED"))
                                {
                                    lsSettingValue.Add(data1);
                                }
                                else
                                {
                                    lsSettingSoal.Add(data1);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                int x = 1;
                foreach (string data in ls)
                {
                    Service.Respons.Pertanyaan soal = new Service.Respons.Pertanyaan(data, data, x, "FREETEXT", "XX");
                    // Unlike RefreshInput, the dialog is shown for every question, even when list
                    // is empty.
                    using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                    {
                        try
                        {
                            // The prefill is the Keterangan of the first dataReport row whose Kode
                            // equals the question name after trimming and lower-casing, so "Kota"
                            // matches " kota ". A null dataReport, or a row with a null Kode, is
                            // absorbed by these try blocks; the row is skipped, or the question
                            // gets no prefill.
                            foreach (var group in dataReport)
                            {
                                try
                                {
                                    if (data.ToLower().Trim().Equals(group.Kode.ToLower().Trim()))
                                    {
                                        soal.JawabanUser = group.Keterangan;
                                        break;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch
                        {
                        }
                        // Same first-match typing as in RefreshInput, except that the date codes
                        // keep the answer taken from dataReport.
                        if (list.Count > 0)
                        {
                            foreach (var data1 in list)
                            {
                                if (data1.Data.Equals(data))
                                {
                                    if (data1.Urutan.Equals("1"))
                                    {
                                        soal.Type = "SEARCH";
                                        soal.ListJawaban = await getJawaban(data1.Kode);
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("2"))
                                    {
                                        soal.Type = "DATE";
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("3"))
                                    {
                                        soal.Type = "DATETIME";
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("4"))
                                    {
                                        soal.Type = "DATETIMES10";
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("5"))
                                    {
                                        soal.KodeKeyBoard = Service.Respons.KeyBoardType.Number;
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("6"))
                                    {
                                        soal.KodeKeyBoard = Service.Respons.KeyBoardType.Money;
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("7"))
                                    {
                                        soal.KodeKeyBoard = Service.Respons.KeyBoardType.Telephon;
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("8"))
                                    {
                                        soal.KodeKeyBoard = Service.Respons.KeyBoardType.Email;
                                        break;
                                    }
                                    else if (data1.Urutan.Equals("9"))
                                    {
                                        soal.Type = "DATETIMES30";
                                        break;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // As in RefreshInput, except that JawabanUser is not copied, so the answer
                        // from dataReport survives a matching setting.
                        foreach (var q in lsSettingSoal)
                        {
                            if (data.Equals(q.Kode))
                            {
                                soal.Keterangan = q.Keterangan;
                                soal.Type = q.Type;
                                soal.ListJawaban = q.ListJawaban;
                                soal.KodeLink = q.KodeLink;
                                soal.IsRequired = q.IsRequired;
                                soal.KodeKeyBoard = q.KodeKeyBoard;
                                break;
                            }
                        }
                    }
                    // Same linked-setting override as in RefreshInput, run outside the loading
                    // dialog.
                    foreach (var q in lsSettingValue)
                    {
                        if (q.GroupPage == 1 && Kode.Contains(q.Kode) && data.Equals(q.JawabanLink))
                        {
                            soal.Keterangan = q.Keterangan;
                            soal.Type = q.Type;
                            soal.ListJawaban = q.ListJawaban;
                            soal.KodeLink = q.KodeLink;
                            soal.IsRequired = q.IsRequired;
                            soal.KodeKeyBoard = q.KodeKeyBoard;
                            break;
                        }
                    }
                    Items_soal.Add(soal);
                    x = x + 1;
                }
                // These extra questions are created after the prefill step, so they never receive
                // an answer from dataReport.
                foreach (var q in lsSettingValue)
                {
                    if (q.GroupPage != 1 && Kode.Contains(q.Kode))
                    {
                        Service.Respons.Pertanyaan soal = new Service.Respons.Pertanyaan(q.Kode, q.Keterangan, x, q.Type, "XX");
                        soal.ListJawaban = q.ListJawaban;
                        soal.KodeLink = q.KodeLink;
                        soal.IsRequired = q.IsRequired;
                        soal.KodeKeyBoard = q.KodeKeyBoard;

                        Items_soal.Add(soal);
                        x = x + 1;
                    }
                }
                foreach (Service.Respons.Pertanyaan data in Items_soal)
                {
                    bool add = false;
                    foreach (Service.Respons.GroupPertanyaan cat in Items_GroupSoal)
                    {
                        if (cat.cekData(data))
                        {
                            add = true;
                            break;
                        }
                    }
                    if (!add)
                    {
                        Items_GroupSoal.Add(new Service.Respons.GroupPertanyaan(data));
                    }
                }
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the answer options for one question code. The local store in StaticItems is
        /// tried first. Only when it has none is getReportSetting called with the code and the
        /// logged-in staff's code and user name. Any exception returns the list as it stood at that
        /// point.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Service.Respons.Jawaban>> getJawaban(string Kode)
        {
            List<Service.Respons.Jawaban> jawaban = new List<Service.Respons.Jawaban>();
            try
            {
                jawaban = StaticItems.GetReportDataInput(Kode);
                if (jawaban.Count <= 0)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("kode", Kode);
                    parameters.Add("token", "YOUR_API_TOKEN");
                    parameters.Add("kodestaff", MelsaFen.App.StaffLogin.KodeStaff);
                    parameters.Add("username", MelsaFen.App.StaffLogin.UserName);
                    Service.Respons.Jawaban data = await WebService.PostApiURL<Service.Respons.Jawaban>("getReportSetting", parameters);
                    // WebService.pesan is read after the await as the status of this call. Options
                    // are kept only when it reads "success" and the result is non-empty. Each
                    // option is tagged with the question code and saved to the store, so the next
                    // call for that code needs no request.
                    if (WebService.pesan.ToLower().Equals("success") && data.result.Count > 0)
                    {
                        foreach (var set in data.result)
                        {
                            set.KodePertanyaan = Kode;
                            jawaban.Add(set);
                            StaticItems.SetReportDataInput(set);
                        }
                    }
                }
            }
            catch
            {

            }
            return jawaban;
        }
        /// <summary>
        /// Fetches one question's setting from getReportSettingPertanyaan, sending the same
        /// identifying parameters as getJawaban. When the response holds several entries, the loop
        /// keeps overwriting, so the last one is returned. On failure or an empty result, the
        /// caller gets a new default Pertanyaan rather than null.
        /// </summary>
        public async System.Threading.Tasks.Task<Service.Respons.Pertanyaan> getPertanyaanSetting(string Kode)
        {
            Service.Respons.Pertanyaan pertanyaan = new Service.Respons.Pertanyaan();
            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("kode", Kode);
                parameters.Add("token", "YOUR_API_TOKEN");
                parameters.Add("kodestaff", MelsaFen.App.StaffLogin.KodeStaff);
                parameters.Add("username", MelsaFen.App.StaffLogin.UserName);
                Service.Respons.Pertanyaan data = await WebService.PostApiURL<Service.Respons.Pertanyaan>("getReportSettingPertanyaan", parameters);
                if (WebService.pesan.ToLower().Equals("success") && data.result.Count > 0)
                {
                    foreach (var set in data.result)
                    {
                        pertanyaan = set;
                    }
                }
            }
            catch
            {

            }
            return pertanyaan;
        }
        /// <summary>
        /// Goes back one page, or leaves the form when already on the first page. ProsesBack must
        /// run while counterSOal still points at the page being left, because it receives the step
        /// names of the current and previous pages. Only then is the counter lowered and the
        /// previous page reloaded.
        /// </summary>
        void OnButtonBackSoal_Clicked(object sender, EventArgs e)
        {
            if (counterSOal > 0)
            {
                ProsesBack(Items_GroupSoal[counterSOal].Proses, Items_GroupSoal[counterSOal - 1].Proses);
                counterSOal--;
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
            }
            else
            {
                // On the first page the control's cache is cleared before popping. PopAsync is not
                // awaited, so the try only catches an exception thrown before the call first
                // yields.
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

        /// <summary>
        /// Takes the step name of the page being left and of the page returned to. When both name
        /// the same step, nothing changes, so moving back within one step keeps its pages.
        /// </summary>
        public void ProsesBack(string kodelast, string kodenew)
        {
            try
            {
                // Leaving a step means dropping every group of that step, so going Next again
                // rebuilds them through NextQuestionProses. The step is also put back as the
                // control's pending next step. Both this comparison and the removal loop
                // compare case-insensitively.
                if (!kodelast.ToUpper().Equals(kodenew.ToUpper()))
                {
                    customPertanyaan.nextProses = kodelast;
                    // Runs from the end so that RemoveAt does not shift the indices still to be
                    // checked.
                    for (int i = Items_GroupSoal.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            // A page with a null Proses throws here; the inner catch logs it, and
                            // the loop goes on.
                            if (Items_GroupSoal[i].Proses.ToUpper().Equals(kodelast.ToUpper()))
                            {
                                Global.ShowLog("Clear Proses : " + kodelast + " <> " + Items_GroupSoal[i].GroupPage);
                                Items_GroupSoal.RemoveAt(i);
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

        /// <summary>
        /// Next requires the control to report an answer. Without one, a warning is shown and the
        /// page stays.
        /// </summary>
        void OnButtonNextSoal_Clicked(object sender, EventArgs e)
        {
            if (customPertanyaan.HasAnswer())
            {
                // Answers are written into the current page's questions before moving, so
                // Items_Review later sees them.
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
        /// Moves forward one page. When counterSOal is on the last page, the pages of the control's
        /// pending step are appended and the method calls itself; that call now finds a following
        /// page and shows it. With no further step, the form is complete and goes to review and
        /// submit. Example: with two pages and counterSOal at 1, a step matching three pool pages
        /// makes five pages, and the recursive call shows page 2.
        /// </summary>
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
                    int newData = NextQuestionProses(customPertanyaan.nextProses);
                    // The pending step is cleared whether or not any pages matched it, so a step
                    // name is consumed once.
                    customPertanyaan.ClearNext();
                    if (newData > 0)
                    {
                        ProsesNext();
                    }
                    else
                    {
                        try
                        {
                            // The review list is rebuilt from scratch in page order, so answers
                            // edited after going back are the ones submitted.
                            Items_Review.Clear();
                            foreach (Service.Respons.GroupPertanyaan grup in Items_GroupSoal)
                            {
                                foreach (Service.Respons.Pertanyaan pertanyaan in grup.ListPertanyaan)
                                {
                                    Items_Review.Add(pertanyaan);
                                }
                            }
                        }
                        catch
                        {
                        }
                        // Declining submits nothing and leaves the current page on screen.
                        bool Accept = await DisplayAlert("Confirm", "Are you sure to submit?", "Yes", "No");
                        if (Accept)
                        {
                            // runAction is async void and is not awaited, so ProsesNext returns
                            // before the submission completes.
                            runAction(action, Kode);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends every pool page whose Proses equals the given step name, ignoring case, and
        /// returns how many it added. An empty name adds none, and a null name ends in the catch
        /// with 0. ProsesNext uses the count to decide whether to go on or submit.
        /// </summary>
        public int NextQuestionProses(string next)
        {
            int newdata = 0;
            try
            {
                if (!next.Equals(""))
                {
                    foreach (Service.Respons.GroupPertanyaan GrpJwb in Master_GroupSoal)
                    {
                        if (GrpJwb.Proses.ToUpper().Equals(next.ToUpper()))
                        {
                            Items_GroupSoal.Add(GrpJwb);
                            newdata++;
                        }
                    }
                }
            }
            catch
            {
            }
            return newdata;
        }

        /// <summary>
        /// Copies answers from the control into the questions of the page at the given index; the
        /// parameter hides the field of the same name. Each question takes JawabanUser and
        /// KodeJawabanUser from the first answer with the same Kode. Questions with no matching
        /// answer keep what they had, and a bad index is logged rather than thrown.
        /// </summary>
        public void setJawaban(List<TalsaVex.Service.Respons.Pertanyaan> listJawabanUser, int counterSOal)
        {
            try
            {
                foreach (TalsaVex.Service.Respons.Pertanyaan pertanyaan in Items_GroupSoal[counterSOal].ListPertanyaan)
                {
                    foreach (TalsaVex.Service.Respons.Pertanyaan jawaban in listJawabanUser)
                    {
                        if (pertanyaan.Kode.Equals(jawaban.Kode))
                        {
                            pertanyaan.JawabanUser = jawaban.JawabanUser;
                            pertanyaan.KodeJawabanUser = jawaban.KodeJawabanUser;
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

        /// <summary>
        /// Submits the review to detailReportAction while a loading dialog is shown. params[0] is
        /// IDData. Then each question in Items_Review adds its answer, and a question with options
        /// adds one more entry holding the option code. Example: a free-text answer "x" followed by
        /// an option answer "Ya" with code "Y" gives params[1] "x", params[2] "Ya" and params[3]
        /// "Y".
        /// </summary>
        public async void runAction(TalsaVex.Service.Respons.ModelUmum data, string IDData = "")
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("kode", data.Kode);
                    parameters.Add("token", "YOUR_API_TOKEN");
                    parameters.Add("params[0]", IDData);
                    parameters.Add("kodestaff", MelsaFen.App.StaffLogin.KodeStaff);
                    parameters.Add("username", MelsaFen.App.StaffLogin.UserName);
                    int inPar = 1;
                    foreach (TalsaVex.Service.Respons.Pertanyaan pertanyaan in Items_Review)
                    {
                        parameters.Add("params[" + inPar + "]", pertanyaan.JawabanUser);
                        // inPar is advanced before the option lookup. If ListJawaban is null, the
                        // answer entry stays and only the code entry is skipped, so later entries
                        // are numbered without gaps.
                        inPar++;
                        try
                        {
                            if (pertanyaan.ListJawaban.Count > 0)
                            {
                                // The option code is taken from the first source that has one.
                                // That is the code stored from the control, then the option in the
                                // question's own list whose text matches the answer after trimming
                                // and upper-casing, then the same match in
                                // TalsaVex.Utils.MasterData for the question code. An empty string
                                // is sent when nothing matches or the lookup throws, so the code
                                // entry is still added.
                                string kodeJawaban = "";
                                try
                                {
                                    if (StaticItems.CekNotEmpty(pertanyaan.KodeJawabanUser))
                                    {
                                        kodeJawaban = pertanyaan.KodeJawabanUser;
                                    }
                                    else
                                    {
                                        foreach (TalsaVex.Service.Respons.Jawaban Jwb in pertanyaan.ListJawaban)
                                        {
                                            if (Jwb.Keterangan.ToUpper().Trim().Equals(pertanyaan.JawabanUser.ToUpper().Trim()))
                                            {
                                                kodeJawaban = Jwb.Kode;
                                                break;
                                            }
                                        }
                                        if (!StaticItems.CekNotEmpty(kodeJawaban))
                                        {
                                            List<Service.Respons.Jawaban> lstJwb = TalsaVex.Utils.MasterData.getJawaban(pertanyaan.Kode);
                                            foreach (TalsaVex.Service.Respons.Jawaban Jwb in lstJwb)
                                            {
                                                if (Jwb.Keterangan.ToUpper().Trim().Equals(pertanyaan.JawabanUser.ToUpper().Trim()))
                                                {
                                                    kodeJawaban = Jwb.Kode;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                {

                                }
                                parameters.Add("params[" + inPar + "]", kodeJawaban);
                                inPar++;
                            }
                        }
                        catch
                        {
                        }
                    }
                    TalsaVex.Service.ResponseMain dataR = await WebService.PostApiURL<TalsaVex.Service.ResponseMain>("detailReportAction", parameters);

                    // Success needs both the shared WebService status and the response status.
                    // Only then is StaticItems.refreshDataReport set to true, and the page is
                    // popped after the alert.
                    if (WebService.pesan.ToLower().Equals("success") && dataR.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog("Sukses Simpan ");
                        StaticItems.refreshDataReport = true;
                        await DisplayAlert("Success", "Success!", "Oke");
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
                        // On a failed response the page and its answers stay in place, so the user
                        // can submit again.
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + dataR.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }
                }
                catch (Exception ex)
                {
                    // An exception is caught here, including one from a null response on the
                    // status check, and the same retry message is shown.
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + ex.Message);
                }
            };
        }
    }
}
