/*
 * Runs a multi-page questionnaire: a flat list of questions is split into groups, one group is
 * shown as a page of question cards, answers are checked and copied back, and the user moves
 * forward or back until a confirmation raises the submit command. The outer view keeps the group
 * lists, the current page index and the pending branch code that decides which groups to append
 * when the last page is passed. Each nested question card shows only the input control that
 * matches its question type. It reports answers through two commands: one lets linked cards reload
 * their options, the other moves focus along the page. Option lists come from the question itself,
 * from a cache, or from a web query whose results are then cached.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using TalsaVex.Dialog;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using MelsaFen.EvraRex;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace TalsaVex
{
    /// <summary>
    /// Holds one StackLayout whose children are the question cards of the current and earlier
    /// pages. Cards are hidden and shown rather than rebuilt when a page is loaded again.
    /// </summary>
    public class CustomPertanyaan : ContentView
    {
        /// <summary>
        /// Every child is expected to be a DisplayQuestion; the methods below cast children to that
        /// type and swallow the cast error, so any other child is skipped.
        /// </summary>
        StackLayout layout_utama;
        /// <summary>
        /// Rebuilt by HasAnswer from the visible cards; it stays null until HasAnswer has run once.
        /// </summary>
        public List<Pertanyaan> listJawabanUser;
        public bool useSuggestInput { get; set; } // untuk sugges pada FreeText
        /// <summary>
        /// Branch code that NextQuestionProses matches against group Proses values once the last
        /// page is passed; empty means no branch.
        /// </summary>
        public string nextProses = "";

        /// <summary>
        /// Every group built by ShowForm, in first-seen order; branch groups are copied from here
        /// into Items_GroupSoal by NextQuestionProses.
        /// </summary>
        public List<GroupPertanyaan> Master_GroupSoal { get; set; } = new List<GroupPertanyaan>();
        /// <summary>
        /// The pages actually walked through; counterSOal indexes into this list, and it grows on
        /// branches and shrinks in ProsesBack.
        /// </summary>
        public List<GroupPertanyaan> Items_GroupSoal { get; set; } = new List<GroupPertanyaan>();
        /// <summary>
        /// Flattened copy of every question on the walked pages, filled just before the submit
        /// confirmation.
        /// </summary>
        public List<Pertanyaan> Items_Review { get; set; } = new List<Pertanyaan>();
        public CustomPertanyaan()
        {
            layout_utama = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            Content = layout_utama;
        }


        /// <summary>
        /// Replaces everything in the layout with a single card that starts from the question's
        /// stored JawabanUser. Any failure is only logged, which leaves the layout empty.
        /// </summary>
        public void LoadData(Pertanyaan soal)
        {
            try
            {
                layout_utama.Children.Clear();
                DisplayQuestion view = new DisplayQuestion(soal.JawabanUser) { Items = soal };
                layout_utama.Children.Add(view);
                Global.ShowLog("LoadData : " + soal.ListJawaban.Count.ToString());
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error : " + ex.Message);
            }
        }

        public void ClearCache()
        {
            try
            {
                layout_utama.Children.Clear();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Shows one page. First every existing card is hidden and the ones whose KodeSoal matches
        /// a question in listsoal (case-insensitive) are shown again; only when none matched are
        /// new cards created and appended. For example, going back to page 1 re-shows its old cards
        /// with their typed answers instead of building new ones.
        /// </summary>
        public void LoadData(List<Pertanyaan> listsoal, bool loadJawaban = false)
        {
            try
            {
                // Becomes true as soon as any existing card matches, which suppresses creating new
                // cards for the whole list.
                bool isDone = false;
                foreach (View item in layout_utama.Children)
                {
                    if (item.IsVisible)
                    {
                        item.IsVisible = false;
                    }
                    try
                    {
                        // A card without its question set throws here, and the empty catch then
                        // leaves that card hidden.
                        string kode = ((DisplayQuestion)item).KodeSoal;

                        foreach (Pertanyaan soal in listsoal)
                        {
                            if (soal.Kode.ToUpper().Equals(kode.ToUpper()))
                            {
                                isDone = true;
                                if (!item.IsVisible)
                                {
                                    item.IsVisible = true;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                if (!isDone)
                {
                    foreach (Pertanyaan soal in listsoal)
                    {
                        // With loadJawaban false the card starts blank even when the question
                        // already holds an answer.
                        DisplayQuestion view = new DisplayQuestion(loadJawaban ? soal.JawabanUser : "") { Items = soal };
                        // A card sends "questionCode#answer" when it is answered. Every visible
                        // card whose KodeLink equals that question code (case-insensitive) then
                        // gets the answer through SetAnswerLink and reloads its options. For
                        // example "Q1#A" reaches a card linked to "q1" as SetAnswerLink("A").
                        view.actionOnAnswerd = new Command(d =>
                        {
                            try
                            {
                                // Only the first two '#'-separated parts are used, so an answer
                                // that itself contains '#' is cut at that character; with no '#'
                                // at all, arrstr[1] throws and the outer catch ignores the
                                // message.
                                string[] arrstr = d.ToString().Split('#');
                                string kodelink = arrstr[0];
                                string kode = arrstr[1];
                                foreach (View myview in layout_utama.Children)
                                {
                                    try
                                    {
                                        if (myview.IsVisible)
                                        {
                                            string kodelinkTarget = ((DisplayQuestion)myview).KodeLink;
                                            if (kodelinkTarget.ToUpper().Equals(kodelink.ToUpper()))
                                            {
                                                ((DisplayQuestion)myview).SetAnswerLink(kode);
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }

                            }
                            catch { };
                        });
                        layout_utama.Children.Add(view);
                    }
                }

                // Chains each card's actionNext so that finishing card i focuses card i + 1. The
                // count includes hidden cards from earlier pages, and the last card gets no next
                // target.
                if (useSuggestInput)
                {
                    int counter = layout_utama.Children.Count;
                    // mengatur link focus
                    for (int i = 0; i < counter; i++)
                    {
                        try
                        {
                            if (i + 1 < counter)
                            {
                                // Capturing viewNext as a local fixes the target per iteration;
                                // capturing i instead would make every command read the final loop
                                // value.
                                DisplayQuestion viewNext = (DisplayQuestion)layout_utama.Children[i + 1];
                                ((DisplayQuestion)layout_utama.Children[i]).actionNext = new Command(v =>
                               {
                                   viewNext.SetFocusEntry();
                               });
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true only if every visible required card has a non-blank answer, and rebuilds
        /// listJawabanUser from all visible cards as a side effect. Any exception, such as a
        /// non-card child, makes it return false.
        /// </summary>
        public bool HasAnswer()
        {
            bool validasi = false;
            if (listJawabanUser == null)
            {
                listJawabanUser = new List<Pertanyaan>();
            }
            else
            {
                listJawabanUser.Clear();
            }


            try
            {
                bool valid = true;
                foreach (View item in layout_utama.Children)
                {
                    if (item.IsVisible)
                    {
                        DisplayQuestion soaluser = (DisplayQuestion)item;
                        if (soaluser.IsRequired)
                        {
                            // Answer is a getter with side effects: it pulls the current control
                            // value into the card, so it has to be read before nextProses, which
                            // compares against that stored value.
                            valid = valid && !string.IsNullOrWhiteSpace(soaluser.Answer);
                        }
                        listJawabanUser.Add(new Pertanyaan()
                        {
                            Kode = soaluser.KodeSoal,
                            JawabanUser = soaluser.Answer,
                            KodeJawabanUser = soaluser.KodeJawaban
                        });
                        // nextProses is not cleared first, so the last visible card that carries a
                        // branch overwrites it, while a page with no branching card keeps the
                        // previous code.
                        if (soaluser.isActionNext)
                        {
                            nextProses = soaluser.nextProses;
                        }
                    }
                }
                validasi = valid;
            }
            catch
            {
            }

            return validasi;
        }

        /// <summary>
        /// Looks up an answer collected by the last HasAnswer call, matching Kode case-sensitively;
        /// isValue picks the answer text or the answer code. When no entry matches, the requested
        /// code itself is returned, for example LoadJawabanAt("X9") gives "X9".
        /// </summary>
        public string LoadJawabanAt(string kode, bool isValue = true)
        {
            foreach (var item in listJawabanUser)
            {
                if (item.Kode.Equals(kode))
                {
                    return isValue ? item.JawabanUser : item.KodeJawabanUser;
                }
            }
            return kode;
        }

        /// <summary>
        /// True when no visible card still has its popup open. isCloseDialog closes an open popup
        /// while it is read, and because &amp;&amp; stops evaluating after the first false, popups
        /// on later cards stay open on that call.
        /// </summary>
        public bool HasNotDialogShowed()
        {
            bool validasi = false;
            try
            {
                bool valid = true;
                foreach (View item in layout_utama.Children)
                {
                    if (item.IsVisible)
                    {
                        DisplayQuestion soaluser = (DisplayQuestion)item;
                        valid = valid && soaluser.isCloseDialog;
                    }
                }
                validasi = valid;
            }
            catch
            {
            }
            return validasi;
        }
        /// <summary>
        /// True when any visible card had an open popup, which that card's getter also closes. Once
        /// the result is true, || skips the getters of the remaining cards.
        /// </summary>
        public bool HasDialogShowed()
        {
            bool validasi = false;
            try
            {
                foreach (View item in layout_utama.Children)
                {
                    if (item.IsVisible)
                    {
                        DisplayQuestion soaluser = (DisplayQuestion)item;
                        validasi = validasi || soaluser.isDialogShow;
                    }
                }
            }
            catch
            {
            }
            return validasi;
        }

        public void ClearNext()
        {
            nextProses = "";
        }

        /// <summary>
        /// Index of the page being shown in Items_GroupSoal; ShowForm does not reset it, so it must
        /// already be a valid index when the form is loaded.
        /// </summary>
        public int counterSOal { get; set; }
        /// <summary>
        /// Called with "BACK" when leaving the first page backwards and with "SUBMIT" after the
        /// user confirms submission.
        /// </summary>
        public Command actionSubmit { get; set; }


        /// <summary>
        /// Starts the questionnaire. It clears cards and both group lists, then puts each question
        /// into the first existing group whose cekData accepts it, or into a new group. It copies
        /// the groups into Master_GroupSoal and shows the page at counterSOal with stored answers.
        /// An empty or null list leaves the view empty.
        /// </summary>
        public void ShowForm(List<Pertanyaan> Items_soal = null)
        {
            ClearCache();
            if (Items_soal == null)
            {
                Items_soal = new List<Pertanyaan>();
            }
            if (Items_GroupSoal.Count > 0)
            {
                Items_GroupSoal.Clear();
            }
            if (Master_GroupSoal.Count > 0)
            {
                Master_GroupSoal.Clear();
            }
            if (Items_soal.Count > 0)
            {
                foreach (var item in Items_soal)
                {
                    bool isfind = false;
                    foreach (var group in Items_GroupSoal)
                    {
                        if (group.cekData(item))
                        {
                            isfind = true;
                            break;
                        }
                    }
                    if (!isfind)
                    {
                        Items_GroupSoal.Add(new GroupPertanyaan(item));
                    }
                }
                foreach (var group in Items_GroupSoal)
                {
                    Master_GroupSoal.Add(group);
                }
                // Not inside a try, so a counterSOal beyond the number of groups throws out of
                // ShowForm.
                LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
            }
        }

        /// <summary>
        /// Steps one page back. ProsesBack runs first and may drop the current process's groups,
        /// then the index is decremented and the earlier page is shown with its stored answers. On
        /// the first page it clears the view and signals "BACK" instead.
        /// </summary>
        public void OnButtonBackClicked(Object sender, EventArgs e)
        {
            if (counterSOal > 0)
            {
                // Runs before the decrement because it needs both the current and the previous
                // page's Proses; removing the current group is harmless since the previous page
                // has a lower index.
                ProsesBack(Items_GroupSoal[counterSOal].Proses, Items_GroupSoal[counterSOal - 1].Proses);
                counterSOal--;
                LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
            }
            else
            {
                ClearCache();
                if (actionSubmit != null)
                {
                    actionSubmit.Execute("BACK");
                }
            }
        }

        /// <summary>
        /// Advances only when every visible required question is answered. The collected answers
        /// are written into the current page's questions before ProsesNext, so going back later
        /// shows them again.
        /// </summary>
        public void OnButtonNextClicked(Object sender, EventArgs e)
        {
            if (HasAnswer())
            {
                setJawaban(listJawabanUser, counterSOal);
                Global.ShowLog("Next Proses : " + nextProses);
                ProsesNext();
            }
            else
            {
                StaticItems.ShowMessage("Warning", "Please Select your Answer!");
            }
        }

        /// <summary>
        /// Moves to the next page if there is one. Otherwise it appends the groups named by the
        /// pending branch code and calls itself again. When no group is appended, it collects all
        /// walked questions for review and asks for confirmation before signalling "SUBMIT".
        /// </summary>
        public async void ProsesNext()
        {

            try
            {
                if (counterSOal + 1 < Items_GroupSoal.Count)
                {
                    counterSOal++;
                    LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
                }
                else
                {
                    // Example: with three pages, the index at 2 and nextProses "B" matching two
                    // master groups, five pages exist afterwards and the recursive call moves to
                    // index 3.
                    int count = NextQuestionProses(nextProses);
                    // The branch code is consumed here so the same groups are not appended again
                    // the next time the last page is passed.
                    ClearNext();
                    if (count > 0)
                    {
                        // The appended groups come after the current index, so this call always
                        // takes the plain "next page" branch and recurses only once.
                        ProsesNext();
                    }
                    else
                    {
                        //Submit
                        try
                        {
                            Items_Review.Clear();
                            foreach (var group in Items_GroupSoal)
                            {
                                foreach (var item in group.ListPertanyaan)
                                {
                                    Items_Review.Add(item);
                                }
                            }
                        }
                        catch
                        {

                        }
                        // async void: the confirmation is awaited, but the caller of ProsesNext
                        // has already returned by then, and a cancelled confirmation simply leaves
                        // the last page on screen.
                        bool onSubmit = await StaticItems.ShowConfirm("Confirm", "Are you sure to submit?");
                        if (onSubmit)
                        {
                            if (actionSubmit != null)
                            {
                                actionSubmit.Execute("SUBMIT");
                            }
                        }
                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Appends every master group whose Proses equals next (case-insensitive) to the walked
        /// pages and returns how many were added. It does not check whether those groups are
        /// already walked. An empty code returns 0, and a null code throws inside the try and also
        /// yields 0.
        /// </summary>
        public int NextQuestionProses(string next)
        {
            int count = 0;
            try
            {
                if (!next.Equals(""))
                {
                    foreach (GroupPertanyaan group in Master_GroupSoal)
                    {
                        if (group.Proses.ToUpper().Equals(next.ToUpper()))
                        {
                            Items_GroupSoal.Add(group);
                            count++;
                        }
                    }
                }
            }
            catch
            {
            }
            return count;
        }



        /// <summary>
        /// Writes the collected answer texts back into the questions of the given page, matching
        /// Kode case-sensitively. Only JawabanUser is copied; the answer codes in the collected
        /// list are not stored on the questions.
        /// </summary>
        public void setJawaban(List<Pertanyaan> listJawabanUser, int counterSOal)
        {
            try
            {
                foreach (var soal1 in Items_GroupSoal[counterSOal].ListPertanyaan)
                {
                    foreach (var soalUser in listJawabanUser)
                    {
                        if (soal1.Kode.Equals(soalUser.Kode))
                        {
                            soal1.JawabanUser = soalUser.JawabanUser;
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
        /// When going back crosses from one process to another, it removes every walked group of
        /// the process being left. It then sets nextProses to that process so that moving forward
        /// past the previous page appends those groups again. Same-process steps change nothing.
        /// </summary>
        public void ProsesBack(string kodelast, string kodenew)
        {
            try
            {
                if (!kodelast.ToUpper().Equals(kodenew.ToUpper()))
                {
                    nextProses = kodelast;
                    // Iterating from the end keeps RemoveAt from shifting entries that are still
                    // to be checked. Example: pages [A, A, B] going back from B removes index 2
                    // and leaves [A, A].
                    for (int i = Items_GroupSoal.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            if (Items_GroupSoal[i].Proses.ToUpper().Equals(kodelast.ToUpper()))
                            {
                                Global.ShowLog("Clear Proses : " + kodelast + " <> " + Items_GroupSoal[i].GroupPage.ToString());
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

        #region Question
        /// <summary>
        /// One question card. It builds every possible input control hidden, and setting Items
        /// reveals the controls for the question's type and fills them from the answer passed to
        /// the constructor. Answers are stored as text in jawaban, with an optional option code in
        /// KodeJawaban. Dates are stored as yyyy-MM-dd and times as HH:mm.
        /// </summary>
        public class DisplayQuestion : ContentView
        {
            /// <summary>
            /// The most recently opened list popup; isCloseDialog and isDialogShow inspect it and
            /// close it when it is still open.
            /// </summary>
            DialogSearchList popupType;
            /// <summary>
            /// Code of the chosen option for radio and search questions; it stays empty for free
            /// text.
            /// </summary>
            public string KodeJawaban { get; set; } = "";
            Label labelJudul, labelNominal;
            StackLayout layout_utama, stactCheckBox;
            Entry entryJawab;
            DatePicker datePicter;
            TimePicker timePicker;
            RFRadioButton radioJawab;
            RFCheckBoxs checkJawab;
            RFSearchEntry searchJawab;

            /// <summary>
            /// Set by the page: receives "questionCode#answer" so that linked cards can reload
            /// their options.
            /// </summary>
            public Command actionOnAnswerd;
            /// <summary>
            /// The card's current answer text. Some handlers write it directly, and the Answer
            /// getter refreshes it from the visible control.
            /// </summary>
            string jawaban;
            Pertanyaan itemshow;
            /// <summary>
            /// Set by the page when suggest input is on; executing it focuses the next card.
            /// </summary>
            public Command actionNext;


            /// <summary>
            /// The initial answer goes into jawaban and into both text controls here, and the Items
            /// setter (run afterwards by the object initializer) reads it to preselect or parse
            /// values.
            /// </summary>
            public DisplayQuestion(string jawab = "")
            {
                jawaban = jawab;
                dataChecked = new List<string>();
                timePicker = new TimePicker()
                {
                    IsVisible = false,
                    Format = "HH:mm",
                };

                // The title text is a placeholder that the Items setter overwrites with the
                // question text.
                labelJudul = new Label() { Text = "Type Cust", TextColor = Color.Black, FontSize = 18, };
                labelNominal = new Label() { Text = "Rp. 0", TextColor = Color.Gray, FontSize = 14, IsVisible = false };

                entryJawab = new Entry()
                {
                    Placeholder = "Type Your Answer",
                    Keyboard = Keyboard.Text,
                    Text = jawab,
                    TextColor = Color.Black,
                    BackgroundColor = Color.White,
                    IsVisible = false,
                };
                entryJawab.Completed += ActionTextComplete;
                radioJawab = new RFRadioButton()
                {
                    HideTitle = true,
                    TextColor = Color.Black,
                    FontSize = 16,
                    IsVisible = false,
                };
                radioJawab.onChecked += RadioJawab_onChecked;

                searchJawab = new RFSearchEntry()
                {
                    Placeholder = "Select Option",
                    FontSize = 16,
                    IsVisible = false,
                    Text = jawab,
                };

                searchJawab.onClicked += onSearchClicked;

                checkJawab = new RFCheckBoxs()
                {
                    HideTitle = true,
                    TextColor = Color.Black,
                    FontSize = 16,
                    IsVisible = false,
                };
                checkJawab.onChecked += CheckJawab_onChecked;

                stactCheckBox = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsVisible = false,
                };


                // Starts at the current moment; the Items setter may replace it with a parsed
                // answer or with a default based on DateAction.
                datePicter = new DatePicker()
                {
                    BackgroundColor = Color.White,
                    TextColor = Color.Black,
                    IsVisible = false,
                    Format = "dd-MM-yyyy",
                    Date = DateTime.Now,
                };
                datePicter.DateSelected += DatePicter_DateSelected;
                layout_utama = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        labelJudul,
                        stactCheckBox,
                        radioJawab,
                        checkJawab,
                        datePicter,
                        searchJawab,
                        entryJawab,
                        timePicker,
                        labelNominal,
                    },
                };
                Frame framelayout = new Frame
                {
                    BackgroundColor = Color.White,
                    BorderColor = Color.LightBlue,
                    CornerRadius = 5,
                    Padding = 10,
                    Margin = new Thickness(0, 0, 0, 10),
                    Content = layout_utama,
                };
                Content = framelayout;
            }

            /// <summary>
            /// Snaps the picked time to a bookable slot and writes it as the answer with the picker
            /// date. The hour is raised to that of two hours from now when the date is that day,
            /// then kept within 8 to 21, and minutes are floored to :00 or :30. Example: 07:45 on a
            /// later date becomes 08:30; 09:10 today at 14:10 becomes 16:00.
            /// </summary>
            private void TimePicker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                // isLoadTime blocks re-entry while the texts below are being written, and it is
                // reset after the attempt.
                if (!isLoadTime)
                {
                    try
                    {
                        // Near midnight, two hours ahead falls on the next day, so the "today"
                        // check compares the picker date with tomorrow.
                        DateTime tmpnow = DateTime.Now.AddHours(2);
                        bool istoday = (DateTime.Compare(datePicter.Date, tmpnow.Date) == 0);
                        isLoadTime = true;
                        int jam = timePicker.Time.Hours;
                        int menit = timePicker.Time.Minutes;

                        if (istoday && jam < tmpnow.Hour)
                        {
                            jam = tmpnow.Hour;
                        }
                        if (jam < 8)
                        {
                            jam = 8;
                        }
                        else if (jam > 21)
                        {
                            jam = 21;
                        }
                        if (menit >= 30)
                        {
                            menit = 30;
                        }
                        else
                        {
                            menit = 0;
                        }


                        entryJawab.Text = StaticItems.duaDigit(jam) + ":" + StaticItems.duaDigit(menit);
                        searchJawab.Text = StaticItems.duaDigit(jam) + ":" + StaticItems.duaDigit(menit);
                        jawaban = datePicter.Date.ToString("yyyy-MM-dd") + " " + entryJawab.Text;
                    }
                    catch
                    {

                    }
                    isLoadTime = false;
                }
            }

            /// <summary>
            /// Returns the time to use for the question. Types containing "TIMES" take the picker
            /// time unchanged; all others apply the slot rule (at least two hours ahead when
            /// booking for that day, hours 8 to 21, minutes 0 or 30). If anything throws, for
            /// example before Items is set, the result is 08:00.
            /// </summary>
            public TimeSpan GetTimeBooking()
            {
                TimeSpan time;
                try
                {
                    if (itemshow.Type.Contains("TIMES"))
                    {
                        time = new TimeSpan(timePicker.Time.Hours, timePicker.Time.Minutes, 0);
                    }
                    else
                    {
                        DateTime tmpnow = DateTime.Now.AddHours(2);
                        bool istoday = (DateTime.Compare(datePicter.Date, tmpnow.Date) == 0);
                        int jam = timePicker.Time.Hours;
                        int menit = timePicker.Time.Minutes;

                        if (istoday && jam < tmpnow.Hour)
                        {
                            jam = tmpnow.Hour;
                        }
                        if (jam < 8)
                        {
                            jam = 8;
                        }
                        else if (jam > 21)
                        {
                            jam = 21;
                        }
                        if (menit >= 30)
                        {
                            menit = 30;
                        }
                        else
                        {
                            menit = 0;
                        }
                        time = new TimeSpan(jam, menit, 0);
                    }
                }
                catch
                {
                    time = new TimeSpan(8, 0, 0);
                }
                return time;
            }

            /// <summary>
            /// When the time picker loses focus, the snapped time is written into both text
            /// controls. isLoadTime is set first so the resulting text change on the search control
            /// is treated as a time selection.
            /// </summary>
            private void TimePicker_Unfocused(object sender, FocusEventArgs e)
            {
                try
                {
                    isLoadTime = true;
                    TimeSpan time = GetTimeBooking();
                    int jam = time.Hours;
                    int menit = time.Minutes;
                    Global.ShowLog("Jam : " + StaticItems.duaDigit(jam) + ":" + StaticItems.duaDigit(menit));
                    entryJawab.Text = StaticItems.duaDigit(jam) + ":" + StaticItems.duaDigit(menit);
                    searchJawab.Text = StaticItems.duaDigit(jam) + ":" + StaticItems.duaDigit(menit);

                }
                catch
                {

                }
            }
            /// <summary>
            /// Marks that the next text change on the search control comes from time-selection code
            /// rather than typing; EntryJawab_TextChanged consumes it once.
            /// </summary>
            bool isLoadTime;
            /// <summary>
            /// Attached to the search control's TextChanged for time-based types. It acts only when
            /// isLoadTime is set and clears the flag, so one programmatic change is handled. It
            /// then builds "yyyy-MM-dd HH:mm" from the date picker and the entry text, falling back
            /// to 08:00 when the entry is empty. It notifies ActionChangeDate and moves focus on.
            /// </summary>
            private void EntryJawab_TextChanged(object sender, TextChangedEventArgs e)
            {
                try
                {
                    if (isLoadTime)
                    {
                        isLoadTime = false;
                        // The fallback answer is not passed to ActionChangeDate; that command only
                        // receives answers built from a non-empty entry text.
                        string time = "08:00";
                        jawaban = datePicter.Date.ToString("yyyy-MM-dd") + " " + time;
                        if (StaticItems.CekNotEmpty(entryJawab.Text))
                        {
                            time = entryJawab.Text;
                            jawaban = datePicter.Date.ToString("yyyy-MM-dd") + " " + time;

                            if (itemshow.ActionChangeDate != null)
                            {
                                itemshow.ActionChangeDate.Execute(jawaban);
                            }
                        }
                        if (actionNext != null)
                        {
                            actionNext.Execute("");
                        }
                    }
                }
                catch
                {

                }

            }


            /// <summary>
            /// On a new date, the answer becomes that date plus the snapped time from
            /// GetTimeBooking, or the entry text when one is present. Only the entry-text case
            /// notifies ActionChangeDate. Types containing "TIME" then focus the entry; other types
            /// move on with "Date".
            /// </summary>
            private void DatePicter_DateSelected(object sender, DateChangedEventArgs e)
            {
                try
                {
                    TimeSpan time = GetTimeBooking();
                    string timeinput = StaticItems.duaDigit(time.Hours) + ":" + StaticItems.duaDigit(time.Minutes);
                    jawaban = datePicter.Date.ToString("yyyy-MM-dd") + " " + timeinput;
                    if (StaticItems.CekNotEmpty(entryJawab.Text))
                    {
                        timeinput = entryJawab.Text;

                        jawaban = datePicter.Date.ToString("yyyy-MM-dd") + " " + timeinput;

                        try
                        {
                            if (itemshow.ActionChangeDate != null)
                            {
                                itemshow.ActionChangeDate.Execute(jawaban);
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (itemshow.Type.Contains("TIME"))
                    {
                        entryJawab.Focus();
                    }
                    else if (actionNext != null)
                    {
                        actionNext.Execute("Date");
                    }
                }
                catch
                {
                }
            }



            /// <summary>
            /// Defaults to required when the question is missing, so an unconfigured card blocks
            /// validation rather than passing it.
            /// </summary>
            public bool IsRequired
            {
                get
                {
                    bool isRequired = true;
                    try
                    {
                        isRequired = itemshow.IsRequired;
                    }
                    catch
                    {

                    }
                    return isRequired;
                }
            }


            /// <summary>
            /// Reads the answer from the control that matches the type; checks run in order, so a
            /// type containing "DATE" never reaches the "ONLYTIMES" branch. For date-and-time types
            /// the answer is "yyyy-MM-dd HH:mm", or empty while no time is chosen, which makes a
            /// required question fail. When an exception occurs, the last stored value is returned.
            /// </summary>
            public string Answer
            {
                get
                {
                    try
                    {
                        if (itemshow.Type.Equals("FREETEXT") || itemshow.Type.Equals("SEARCH"))
                        {
                            jawaban = entryJawab.Text;
                        }
                        else if (itemshow.Type.Contains("DATE"))
                        {
                            jawaban = datePicter.Date.ToString("yyyy-MM-dd");
                            if (itemshow.Type.Contains("TIME"))
                            {
                                if (StaticItems.CekNotEmpty(entryJawab.Text))
                                {
                                    jawaban += " " + entryJawab.Text;
                                }
                                else
                                {
                                    jawaban = "";
                                }
                            }
                        }
                        else if (itemshow.Type.Contains("ONLYTIMES"))
                        {
                            // jawaban sudah diisi saat waktu dipilih
                        }
                        else if (itemshow.Type.Equals("CHECKBOX"))
                        {
                            jawaban = checkJawab.CheckedToString();
                        }
                        else
                        {
                            // For radio questions the option code is filled only when still empty,
                            // so a code set by the radio or popup handlers takes precedence.
                            jawaban = radioJawab.CheckedItem?.Keterangan;
                            if (string.IsNullOrWhiteSpace(KodeJawaban))
                            {
                                KodeJawaban = radioJawab.CheckedItem?.Kode;
                            }
                        }
                    }
                    catch
                    {

                    }
                    return jawaban;
                }
                set
                {
                    jawaban = value;
                }
            }

            public string KodeSoal
            {
                get
                {
                    // Throws while Items is unset; the page methods call it inside try blocks.
                    return itemshow.Kode;
                }
            }

            /// <summary>
            /// Position of the option whose caption or code equals the stored answer, ignoring
            /// case. The loop has no break, so the last match wins, and no match or an empty answer
            /// gives 0, which preselects the first option. Example: options Yes/No with codes A/B
            /// and answer "b" give 1.
            /// </summary>
            public int IndexSelected
            {
                get
                {
                    int index = 0;
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(jawaban))
                        {
                            int curent = 0;
                            foreach (Jawaban item in itemshow.ListJawaban)
                            {
                                if (item.Keterangan.ToLower().Equals(jawaban.ToLower()))
                                {
                                    index = curent;
                                }
                                else if (item.Kode.ToLower().Equals(jawaban.ToLower()))
                                {
                                    index = curent;
                                }
                                curent++;
                            }

                        }
                    }
                    catch
                    {

                    }
                    return index;
                }
            }

            /// <summary>
            /// True when any option defines a non-blank NextProses, or, for free text, when the
            /// question itself does. HasAnswer uses it to decide whether this card may replace the
            /// pending branch code.
            /// </summary>
            public bool isActionNext
            {
                get
                {
                    bool validasiisActionNext = false;
                    try
                    {
                        foreach (Jawaban item in itemshow.ListJawaban)
                        {
                            if (!string.IsNullOrEmpty(item.NextProses) && !string.IsNullOrWhiteSpace(item.NextProses))
                            {
                                validasiisActionNext = true;
                                break;
                            }
                        }
                        if (!validasiisActionNext && itemshow.Type.Equals("FREETEXT"))
                        {
                            if (!string.IsNullOrEmpty(itemshow.NextProses) && !string.IsNullOrWhiteSpace(itemshow.NextProses))
                            {
                                validasiisActionNext = true;
                            }
                        }
                    }
                    catch
                    {
                    }
                    return validasiisActionNext;
                }
            }
            /// <summary>
            /// Branch code of the first option whose caption equals the stored answer, ignoring
            /// case. For free text the question's own non-blank code overrides it. A comma-joined
            /// checkbox answer such as "A,B" matches no single caption and yields "".
            /// </summary>
            public string nextProses
            {
                get
                {
                    string next = "";
                    try
                    {
                        foreach (Jawaban item in itemshow.ListJawaban)
                        {
                            if (item.Keterangan.ToLower().Equals(jawaban.ToLower()))
                            {
                                next = item.NextProses;
                                break;
                            }
                        }
                        if (itemshow.Type.Equals("FREETEXT"))
                        {
                            if (!string.IsNullOrEmpty(itemshow.NextProses) && !string.IsNullOrWhiteSpace(itemshow.NextProses))
                            {
                                next = itemshow.NextProses;
                            }
                        }
                    }
                    catch
                    {
                    }
                    return next;
                }
            }

            /// <summary>
            /// Binds the question. Handlers from a previous binding are detached, and then exactly
            /// one input branch is chosen from the type. Type checks are substring tests in a fixed
            /// order, so "TIMEEDITED" is tested before "TIME" and any type containing "DATE" goes
            /// to the date branch first.
            /// </summary>
            public Pertanyaan Items
            {
                set
                {
                    try
                    {
                        entryJawab.Focused -= entryOnFocused;
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (entryJawab.GestureRecognizers.Count > 0)
                        {
                            entryJawab.GestureRecognizers.Clear();
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        entryJawab.TextChanged -= EntryJawabMoney_TextChanged;
                    }
                    catch
                    {
                    }
                    itemshow = value;
                    labelJudul.Text = itemshow.Keterangan;
                    if (itemshow.Type.Equals("FREETEXT"))
                    {
                        entryJawab.IsVisible = true;
                        entryJawab.Text = jawaban;
                        // Keyboard code 4 switches to amount entry: a label below the field shows
                        // the typed value formatted with StaticItems.Separator after "Rp. " and
                        // updates on every change.
                        if (itemshow.KodeKeyBoard == 4)
                        {
                            entryJawab.Placeholder = "Insert Nominal";
                            labelNominal.IsVisible = true;
                            labelNominal.Text = "Rp. " + StaticItems.Separator(entryJawab.Text);
                            entryJawab.TextChanged += EntryJawabMoney_TextChanged;
                        }
                    }
                    else if (itemshow.Type.Contains("DATE"))
                    {
                        datePicter.IsVisible = true;
                        bool adaJawaban = false;
                        try
                        {
                            // A stored answer that parses as a date restores the picker; otherwise
                            // adaJawaban stays false and the defaults below apply.
                            datePicter.Date = DateTime.Parse(jawaban.Trim());
                            adaJawaban = true;
                        }
                        catch
                        {

                        }
                        // A positive DateAction limits the picker to today or later and defaults
                        // to tomorrow; a negative one limits it to today or earlier and defaults
                        // to yesterday. Zero leaves the picker unbounded and on the current
                        // moment.
                        if (itemshow.DateAction > 0)
                        {
                            if (!adaJawaban)
                            {
                                datePicter.Date = DateTime.Now.Date.AddDays(1);
                            }
                            datePicter.MinimumDate = DateTime.Now.Date;
                        }
                        else if (itemshow.DateAction < 0)
                        {
                            if (!adaJawaban)
                            {
                                datePicter.Date = DateTime.Now.Date.AddDays(-1);
                            }
                            datePicter.MaximumDate = DateTime.Now.Date;
                        }
                        if (itemshow.Type.Contains("TIMEEDITED"))
                        {
                            timePicker.Unfocused += TimePicker_Unfocused;

                            searchJawab.TextChanged += EntryJawab_TextChanged;
                            searchJawab.Placeholder = "Select Time";
                            try
                            {
                                // Parses only the last 23 characters of the stored answer to
                                // recover the time. An answer shorter than that throws in
                                // Substring and ends in the catch, which empties the entry.
                                string time = jawaban.Substring(jawaban.Length - 23).Trim();
                                searchJawab.TextDefault = DateTime.Parse(time).ToString("HH:mm");
                            }
                            catch
                            {
                                entryJawab.Text = "";
                            }
                            searchJawab.IsVisible = true;

                        }
                        else if (itemshow.Type.Contains("TIME"))
                        {
                            timePicker.Unfocused += TimePicker_Unfocused;


                            searchJawab.TextChanged += EntryJawab_TextChanged;
                            searchJawab.Placeholder = "Select Time";

                            try
                            {
                                // A stored "yyyy-MM-dd HH:mm" answer parses as a whole and shows
                                // its HH:mm part as the search control's default text.
                                searchJawab.TextDefault = DateTime.Parse(jawaban.Trim()).ToString("HH:mm");
                            }
                            catch
                            {
                                entryJawab.Text = "";
                            }
                            searchJawab.IsVisible = true;

                        }
                    }
                    else if (itemshow.Type.Contains("ONLYTIMES"))
                    {
                        timePicker.Unfocused += TimePicker_Unfocused;
                        searchJawab.TextChanged += EntryJawab_TextChanged;
                        searchJawab.Placeholder = "Select Time";

                        try
                        {
                            searchJawab.TextDefault = DateTime.Parse(jawaban.Trim()).ToString("HH:mm");
                        }
                        catch
                        {
                            // Unlike the date-time branches, a failed parse keeps the raw stored
                            // answer in the entry.
                            entryJawab.Text = jawaban;
                        }
                        searchJawab.IsVisible = true;

                    }
                    else if (itemshow.Type.Equals("SEARCH"))
                    {

                        searchJawab.IsVisible = true;
                    }

                    else if (itemshow.Type.Equals("CHECKBOX"))
                    {
                        checkJawab.IsVisible = true;
                        checkJawab.ClearItems();
                        checkJawab.Title = itemshow.Keterangan;
                        loadJawabanCheckBox(jawaban);
                        // A linked checkbox question gets its options only from SetAnswerLink:
                        // immediately when a linked value is already stored, otherwise once the
                        // linked question is answered.
                        if (!string.IsNullOrEmpty(itemshow.KodeLink) && !string.IsNullOrWhiteSpace(itemshow.Kode))
                        {
                            Global.ShowLog("Masuk:" + itemshow.JawabanLink);
                            if (!string.IsNullOrWhiteSpace(itemshow.JawabanLink))
                            {
                                SetAnswerLink(itemshow.JawabanLink);
                            }
                        }
                        else
                        {
                            // Static options are checked when their caption was in the stored
                            // comma-separated answer loaded just above.
                            int counter = 0;
                            foreach (Jawaban item in itemshow.ListJawaban)
                            {
                                ItemModel rc = new ItemModel(item.Keterangan, item.Kode)
                                {
                                    IsChecked = cekJawaban(item.Keterangan)
                                };
                                checkJawab.AddItem(rc);
                                counter++;
                            }
                        }
                    }
                    else
                    {
                        radioJawab.ClearItems();
                        radioJawab.IsVisible = true;
                        radioJawab.Title = itemshow.Keterangan;
                        int counter = 0;
                        foreach (Jawaban item in itemshow.ListJawaban)
                        {
                            ItemModel rc = new ItemModel(item.Keterangan, item.Kode)
                            {
                                IsChecked = counter == IndexSelected
                            };
                            radioJawab.AddItem(rc);
                            counter++;
                        }
                    }
                    try
                    {
                        entryJawab.Keyboard = itemshow.TypeKeyBoard;
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Tapping the search control opens the option list for search questions, the time
            /// picker for time-only questions and the time chooser for date questions. The slot
            /// step is read from the type text, testing "30", "20", "10", "05" and "01" in that
            /// order and using 60 minutes when none appears. Example: a type containing both "30"
            /// and "10" uses 30.
            /// </summary>
            private void onSearchClicked(Object sender, ItemModel e)
            {
                try
                {
                    Global.ShowLog("Search OnClicked");
                    if (itemshow.Type.Equals("SEARCH"))
                    {
                        ShowSearchAnswer(itemshow.ListJawaban, "Data");
                    }
                    else if (itemshow.Type.Contains("ONLYTIMES"))
                    {
                        timePicker.Focus();
                    }
                    else if (itemshow.Type.Contains("DATE") && itemshow.Type.Contains("DATE"))
                    {
                        int add = 60;
                        if (itemshow.Type.Contains("30"))
                        {
                            add = 30;
                        }
                        else if (itemshow.Type.Contains("20"))
                        {
                            add = 20;
                        }
                        else if (itemshow.Type.Contains("10"))
                        {
                            add = 10;
                        }
                        else if (itemshow.Type.Contains("05"))
                        {
                            add = 5;
                        }
                        else if (itemshow.Type.Contains("01"))
                        {
                            add = 1;
                        }
                        ShowSelectTime(add);
                    }
                }
                catch
                {

                }
            }
            /// <summary>
            /// Same dispatch as onSearchClicked, triggered by focus on the entry. The entry gives
            /// up focus first so the chooser opens in place of typing.
            /// </summary>
            private void entryOnFocused(Object sender, FocusEventArgs e)
            {
                if (e.IsFocused)
                {
                    Global.ShowLog("EntryJawab On Focus");
                    entryJawab.Unfocus();
                    if (itemshow.Type.Equals("SEARCH"))
                    {
                        ShowSearchAnswer(itemshow.ListJawaban, "Data");
                    }
                    else if (itemshow.Type.Contains("ONLYTIMES"))
                    {
                        timePicker.Focus();
                    }
                    else if (itemshow.Type.Contains("DATE") && itemshow.Type.Contains("DATE"))
                    {
                        int add = 60;
                        if (itemshow.Type.Contains("30"))
                        {
                            add = 30;
                        }
                        else if (itemshow.Type.Contains("20"))
                        {
                            add = 20;
                        }
                        else if (itemshow.Type.Contains("10"))
                        {
                            add = 10;
                        }
                        else if (itemshow.Type.Contains("05"))
                        {
                            add = 5;
                        }
                        else if (itemshow.Type.Contains("01"))
                        {
                            add = 1;
                        }
                        ShowSelectTime(add);
                    }
                }
            }
            private void EntryJawabMoney_TextChanged(Object sender, TextChangedEventArgs e)
            {
                try
                {
                    labelNominal.Text = "Rp. " + StaticItems.Separator(entryJawab.Text);
                }
                catch { };
            }

            #region CheckBox
            /// <summary>
            /// Captions currently ticked in the checkbox list, compared ignoring case by
            /// cekJawaban.
            /// </summary>
            public List<String> dataChecked;

            public bool cekJawaban(string jawab)
            {
                bool ischeked = false;
                try
                {
                    foreach (var str in dataChecked)
                    {
                        if (str.ToLower().Equals(jawab.ToLower()))
                        {
                            ischeked = true;
                            break;
                        }
                    }
                }
                catch
                {
                }
                return ischeked;
            }

            /// <summary>
            /// Toggles one caption in the ticked set and returns the set joined with commas.
            /// Example: with "A" ticked, ("B", true) returns "A,B". The joined text is sent to
            /// linked cards; an empty result makes trigerAnweredQuestion fall back to the stored
            /// answer.
            /// </summary>
            public string getJawabanCheckBox(string text, bool iscek)
            {
                string strresult = "";
                try
                {
                    bool cek = false;
                    foreach (var str in dataChecked)
                    {
                        if (str.ToLower().Equals(text.ToLower()))
                        {
                            cek = true;
                        }
                    }
                    if (iscek && !cek)
                    {
                        dataChecked.Add(text);
                    }
                    else if (!iscek & cek)
                    {
                        // The presence test ignores case, but List.Remove compares exactly, so a
                        // caption stored with different casing is not removed.
                        dataChecked.Remove(text);
                    }

                    if (dataChecked.Count > 0)
                    {
                        foreach (var str in dataChecked)
                        {
                            strresult += (strresult.Equals("") ? "" : ",") + str;
                        }
                    }
                }
                catch (Exception)
                {

                }
                trigerAnweredQuestion(strresult);
                return strresult;
            }

            /// <summary>
            /// Adds each comma-separated part of a stored answer to the ticked set without clearing
            /// it first. An empty string adds nothing, and a null string throws inside the try.
            /// </summary>
            public void loadJawabanCheckBox(string jawab)
            {
                try
                {
                    if (!jawab.Equals(""))
                    {
                        if (jawab.Contains(","))
                        {
                            string[] arr = jawab.Split(',');
                            foreach (string item in arr)
                            {

                                dataChecked.Add(item);
                            }
                        }
                        else
                        {
                            dataChecked.Add(jawab);
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Replaces the ticked set with the captions of the given items and returns them
            /// comma-joined, for example items A and B give "A,B".
            /// </summary>
            private string getJawabanRFCheck(List<ItemModel> items)
            {
                string result = "";
                try
                {
                    dataChecked.Clear();
                    foreach (var item in items)
                    {
                        dataChecked.Add(item.Keterangan);
                        result += (result.Equals("") ? "" : ",") + item.Keterangan;
                    }
                }
                catch
                {
                }
                return result;
            }
            #endregion

            /// <summary>
            /// Stores the joined checkbox answer. When it mentions "other", the card opens the
            /// extra input for the last option whose caption contains "other". This path does not
            /// notify linked cards or move focus.
            /// </summary>
            private void CheckJawab_onChecked(Object sender, List<ItemModel> e)
            {
                jawaban = getJawabanRFCheck(e);
                if (jawaban.ToLower().Contains("other") || jawaban.ToLower().Contains("others"))
                {
                    Global.ShowLog("Masuk Other");
                    string kode = "";
                    foreach (Jawaban item in itemshow.ListJawaban)
                    {
                        if (item.Keterangan.ToLower().Contains("other"))
                        {
                            // The interpolation turns a null code into "", so the emptiness check
                            // below also covers options without KodeOtherProses.
                            kode = $"{item?.KodeOtherProses}";
                        }
                    }
                    if (!string.IsNullOrEmpty(kode))
                    {
                        Global.ShowLog("Kode DItemukan : " + kode);
                        ShowOtherAnswer(kode);
                    }
                }
            }

            /// <summary>
            /// Only codes containing "city" or "kota" open a popup, which lists
            /// StaticItems.listKota. Other codes do nothing, and the chosen value then replaces the
            /// answer through OtherSelected.
            /// </summary>
            public async void ShowOtherAnswer(string kode = "")
            {
                if (kode.ToLower().Contains("city") || kode.ToLower().Contains("kota"))
                {
                    Global.ShowLog("Masuk Other City");
                    List<DataPopup> list = new List<DataPopup>();
                    foreach (var item in StaticItems.listKota)
                    {
                        list.Add(new DataPopup(item, "", true));
                    }

                    popupType = new DialogSearchList(list)
                    {
                        HasSystemPadding = true,
                        TitleView = "Other City",
                    };
                    popupType.CallbackEvent += OtherSelected;
                    await PopupNavigation.Instance.PushAsync(popupType, true);
                }
            }

            private void OtherSelected(Object sender, DataPopup e)
            {
                jawaban = e.Value;
                trigerAnweredQuestion();
            }

            /// <summary>
            /// Lets the user pick the time either through the time picker or from a list of slots.
            /// The slot list runs from 08:00 in steps of add minutes (60 means one hour) and stops
            /// before 21:00. Steps of 60 give 08:00 to 20:00 (13 slots) and steps of 30 give 08:00
            /// to 20:30 (26 slots).
            /// </summary>
            public async void ShowSelectTime(int add = 60)
            {
                string pilihan = await Application.Current.MainPage.DisplayActionSheet("TimePicker Type", null, null, "Time Setting", "Time List");
                if (StaticItems.CekNotEmpty(pilihan))
                {
                    if (pilihan.Equals("Time Setting"))
                    {
                        timePicker.Focus();
                    }
                    else if (pilihan.Equals("Time List"))
                    {
                        List<DataPopup> list = new List<DataPopup>();
                        string kodelink = "";
                        Global.ShowLog("Kode Link : T-" + kodelink);
                        TimeSpan waktu = new TimeSpan(8, 0, 0);
                        do
                        {
                            string jam = StaticItems.duaDigit(waktu.Hours) + ":" + StaticItems.duaDigit(waktu.Minutes);
                            list.Add(new DataPopup(jam, jam, true));
                            // The do-while always adds 08:00 first, and the loop ends as soon as
                            // the running time reaches hour 21.
                            waktu = waktu.Add(new TimeSpan(add == 60 ? 1 : 0, add == 60 ? 0 : add, 0));
                        } while (waktu.Hours < 21);

                        popupType = new DialogSearchList(list)
                        {
                            HasSystemPadding = true,
                            TitleView = "Time",
                        };
                        popupType.CallbackEvent += TimeDateSelected;
                        await PopupNavigation.Instance.PushAsync(popupType, true);
                    }
                }
            }

            /// <summary>
            /// Applies the slot rule to a time picked from the list, unless the type contains
            /// "TIMES", and stores the answer as picker date plus time. Example: "09:50" on a later
            /// date becomes "09:30". A value that fails to convert is used unchanged.
            /// </summary>
            private void TimeDateSelected(Object sender, DataPopup e)
            {
                string time = e.Value;
                try
                {
                    if (!itemshow.Type.Contains("TIMES"))
                    {
                        // Set before the texts change so that EntryJawab_TextChanged handles the
                        // search control update; types containing "TIMES" leave it unset, and that
                        // handler then ignores the change.
                        isLoadTime = true;
                        DateTime tmpnow = DateTime.Now.AddHours(2);
                        bool istoday = (DateTime.Compare(datePicter.Date, tmpnow.Date) == 0);
                        string[] arrtime = time.Split(':');
                        int jam = Convert.ToInt32(arrtime[0]);
                        int menit = Convert.ToInt32(arrtime[1]);

                        if (istoday && jam < tmpnow.Hour)
                        {
                            jam = tmpnow.Hour;
                        }
                        if (jam < 8)
                        {
                            jam = 8;
                        }
                        else if (jam > 21)
                        {
                            jam = 21;
                        }
                        if (menit >= 30)
                        {
                            menit = 30;
                        }
                        else
                        {
                            menit = 0;
                        }
                        time = StaticItems.duaDigit(jam) + ":" + StaticItems.duaDigit(menit);
                    }
                }
                catch
                {
                }
                jawaban = datePicter.Date.ToString("yyyy-MM-dd") + " " + time;
                // The entry is written before the search control because EntryJawab_TextChanged,
                // triggered by the search control, reads the entry text.
                entryJawab.Text = time;
                searchJawab.Text = time;
                trigerAnweredQuestion();
            }

            /// <summary>
            /// Stores the chosen caption and code. Options mentioning "other" open the extra input
            /// and do not notify, while every other choice notifies linked cards and moves focus.
            /// </summary>
            private void RadioJawab_onChecked(Object sender, ItemModel e)
            {
                jawaban = e.Keterangan;
                KodeJawaban = e.Kode;
                Global.ShowLog("RB Result:" + jawaban);
                // cek other
                if (jawaban.ToLower().Contains("other") || jawaban.ToLower().Contains("others"))
                {
                    Global.ShowLog("Masuk Other");
                    string kode = "";
                    foreach (Jawaban item in itemshow.ListJawaban)
                    {
                        if (item.Keterangan.ToLower().Contains("other"))
                        {
                            kode = $"{item?.KodeOtherProses}";
                        }
                    }
                    if (!string.IsNullOrEmpty(kode))
                    {
                        Global.ShowLog("Kode DItemukan : " + kode);
                        ShowOtherAnswer(kode);
                    }
                }
                else
                {
                    trigerAnweredQuestion();
                }
            }

            /// <summary>
            /// Pressing Enter in the entry stores its text and moves to the next card, without
            /// notifying linked cards.
            /// </summary>
            private void ActionTextComplete(object sender, EventArgs e)
            {
                Entry entry = (Entry)sender;
                jawaban = entry.Text;
                if (actionNext != null)
                {
                    actionNext.Execute("");
                }
            }

            /// <summary>
            /// Only free-text, search and date types take focus; other types leave focus where it
            /// is.
            /// </summary>
            public void SetFocusEntry()
            {
                try
                {
                    if (itemshow.Type.Equals("FREETEXT"))
                    {
                        entryJawab.Focus();
                    }
                    else if (itemshow.Type.Contains("DATE"))
                    {
                        datePicter.Focus();
                    }
                    else if (itemshow.Type.Equals("SEARCH"))
                    {
                        entryJawab.Focus();
                    }
                }
                catch
                {
                    Global.ShowLog("Error Focus ENtry");
                }
            }

            /// <summary>
            /// Builds the option popup for search questions. Options with LoadQuery "1" are
            /// fetched: by KodeAPI through a cache keyed by code plus link, or by running the
            /// option caption as a query keyed by the link value. Other options are listed when no
            /// link value exists or when their LinkedCode matches it. Failed options are skipped.
            /// </summary>
            public async void ShowSearchAnswer(List<Jawaban> listJawab, string judul = "Data")
            {
                bool fromList = true;
                List<DataPopup> list = new List<DataPopup>();
                try
                {
                    string kodelink = "";
                    // Cards with a KodeLink filter by the value received from the linked card;
                    // without one, all static options are listed.
                    if (!string.IsNullOrEmpty(itemshow.KodeLink))
                    {
                        kodelink = string.IsNullOrEmpty(itemshow.JawabanLink) ? "" : itemshow.JawabanLink;
                    }
                    Global.ShowLog("Kode Link : D-" + kodelink);
                    foreach (Jawaban item in listJawab)
                    {
                        try
                        {
                            string LoadQuery = string.IsNullOrEmpty(item.LoadQuery) ? "0" : item.LoadQuery;
                            if (LoadQuery.Equals("1"))
                            {
                                fromList = false;
                                using (var mlogin = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                                {
                                    List<Jawaban> listhasil = new List<Jawaban>();
                                    if (StaticItems.CekNotEmpty(item.KodeAPI))
                                    {
                                        // With no linked value yet, the question's own KodeLink
                                        // stands in both for the cache key and for the query
                                        // parameter.
                                        if (StaticItems.CekNotEmpty(itemshow.KodeLink) && kodelink.Equals(""))
                                        {
                                            kodelink = itemshow.KodeLink;
                                        }
                                        listhasil = MasterData.getJawaban(item.KodeAPI + kodelink);
                                        if (listhasil.Count <= 0)
                                        {
                                            listhasil = await getJawabanAPIs(item.KodeAPI, kodelink);
                                        }
                                    }
                                    else
                                    {
                                        if (kodelink.Equals(""))
                                        {
                                            kodelink = itemshow.Kode;
                                        }
                                        listhasil = MasterData.getJawaban(kodelink);
                                        if (listhasil.Count <= 0)
                                        {
                                            // The ":kodelink" placeholder in the caption is
                                            // replaced by the link value with single quotes
                                            // doubled, so AB'C becomes AB''C.
                                            string query = item.Keterangan.Replace(":kodelink", kodelink.Replace("'", "''"));
                                            listhasil = await getJawaban(query);
                                            foreach (Jawaban itm in listhasil)
                                            {
                                                itm.LinkedCode = kodelink;
                                                MasterData.addJawaban(itm);
                                            }
                                        }
                                    }

                                    foreach (Jawaban itm in listhasil)
                                    {
                                        list.Add(new DataPopup(itm.Kode, itm.Keterangan, true));
                                    }
                                }
                            }
                            else
                            {
                                if (kodelink.Equals("") || item.LinkedCode.ToLower().Equals(kodelink.ToLower()))
                                {
                                    list.Add(new DataPopup(item.Kode, item.Keterangan, true));
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                catch (Exception ex)
                {
                    Global.ShowLog("Error : " + ex.Message);
                }
                // A list made only of static options opens even when empty; a fetched list opens
                // only when it returned results.
                if (list.Count > 0 | fromList)
                {
                    popupType = new DialogSearchList(list)
                    {
                        HasSystemPadding = true,
                        TitleView = judul,
                    };
                    popupType.CallbackEvent += TimeSelected;
                    await PopupNavigation.Instance.PushAsync(popupType, true);
                }
            }
            /// <summary>
            /// Stores the picked popup entry as the answer text and code, shows it in both text
            /// controls and notifies linked cards.
            /// </summary>
            private void TimeSelected(Object sender, DataPopup e)
            {
                jawaban = e.Value;
                KodeJawaban = e.Kode;
                entryJawab.Text = e.Value;
                searchJawab.Text = e.Value;
                trigerAnweredQuestion();
            }

            /// <summary>
            /// Sends "questionCode#answer" to the page and then moves focus on; an empty jwb sends
            /// the stored answer instead.
            /// </summary>
            public void trigerAnweredQuestion(string jwb = "")
            {
                if (actionOnAnswerd != null)
                {
                    actionOnAnswerd.Execute(KodeSoal + "#" + (jwb.Equals("") ? jawaban : jwb));
                }
                if (actionNext != null)
                {
                    actionNext.Execute("");
                }
            }

            /// <summary>
            /// Receives the answer of the question this card is linked to. The value is stored as
            /// JawabanLink so later option lookups filter by it. Search and checkbox cards drop
            /// their own answer and notify in turn, so the change cascades down a chain of linked
            /// cards. Checkbox cards then add the options for the new value.
            /// </summary>
            public async void SetAnswerLink(string jawab)
            {
                try
                {
                    itemshow.JawabanLink = jawab;

                    if (itemshow.Type.Equals("SEARCH"))
                    {
                        entryJawab.Text = "";
                        jawaban = "";
                        trigerAnweredQuestion();
                    }
                    else if (itemshow.Type.Equals("CHECKBOX"))
                    {
                        jawaban = "";
                        trigerAnweredQuestion();

                        if (!string.IsNullOrEmpty(itemshow.KodeLink) && !string.IsNullOrWhiteSpace(itemshow.Kode))
                        {
                            foreach (Jawaban item in itemshow.ListJawaban)
                            {
                                jawaban = "";
                                // The ticked set is emptied before each option is processed, so
                                // ticks from the previous linked value are not carried over.
                                dataChecked.Clear();
                                if (item.LoadQuery.Equals("1"))
                                {
                                    using (var mlogin = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                                    {
                                        // Results are cached under the linked value itself, the
                                        // same key used by ShowSearchAnswer for query options
                                        // without KodeAPI.
                                        List<Jawaban> listhasil = MasterData.getJawaban(jawab);
                                        if (listhasil.Count <= 0)
                                        {
                                            string query = item.Keterangan.Replace(":kodelink", jawab.Replace("'", "''"));
                                            listhasil = await getJawaban(query);
                                            foreach (Jawaban itm in listhasil)
                                            {
                                                itm.LinkedCode = jawab;
                                                MasterData.addJawaban(itm);
                                            }
                                        }
                                        int counter = 0;
                                        foreach (Jawaban rslt in listhasil)
                                        {
                                            ItemModel rc = new ItemModel(rslt.Keterangan, rslt.Kode)
                                            {
                                                IsChecked = cekJawaban(rslt.Keterangan)
                                            };
                                            checkJawab.AddItem(rc);
                                            MasterData.addJawaban(rslt);
                                            counter++;
                                        }
                                    }
                                }
                                else
                                {
                                    if (item.LinkedCode.ToLower().Equals(jawab.ToLower()))
                                    {
                                        ItemModel rc = new ItemModel(item.Keterangan)
                                        {
                                            IsChecked = cekJawaban(item.Keterangan)
                                        };
                                        checkJawab.AddItem(rc);
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

            }


            public string KodeLink
            {
                get { return itemshow?.KodeLink; }
            }




            /// <summary>
            /// Reading this property closes an open popup: it returns true when no popup exists or
            /// it is already closed, and false after asking an open one to close. Errors count as
            /// closed.
            /// </summary>
            public bool isCloseDialog
            {
                get
                {
                    try
                    {
                        if (popupType == null)
                        {
                            return true;
                        }
                        else if (popupType.isClosedDialog)
                        {
                            return true;
                        }
                        else
                        {
                            popupType.CloseDialog();
                            return false;
                        }
                    }
                    catch
                    {
                        return true;
                    }
                }
            }


            /// <summary>
            /// The inverse of isCloseDialog, with the same side effect: true means a popup was open
            /// and has been asked to close.
            /// </summary>
            public bool isDialogShow
            {
                get
                {
                    try
                    {
                        if (popupType == null)
                        {
                            return false;
                        }
                        else if (popupType.isClosedDialog)
                        {
                            return false;
                        }
                        else
                        {
                            popupType.CloseDialog();
                            return true;
                        }
                    }
                    catch
                    {
                        return false;
                    }
                }
            }


            /// <summary>
            /// Runs a query through the web service after replacing the "&lt;petiksatu&gt;" and
            /// "&lt;petikdua&gt;" placeholders with single and double quotes. Success is judged
            /// from WebService.pesan after the await. An empty, failed or unsuccessful result gives
            /// an empty list, and nothing is cached here.
            /// </summary>
            public async System.Threading.Tasks.Task<List<Jawaban>> getJawaban(string query)
            {
                try
                {
                    string strQuery = query;
                    strQuery = strQuery.Replace("<petiksatu>", "'");
                    strQuery = strQuery.Replace("<petikdua>", "\"");
                    var retVal = await WebService.PostData<Jawaban>(0, strQuery);

                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Jawaban : " + retVal.result.Count.ToString() + " <> " + strQuery);
                        if (retVal.result.Count > 0)
                        {
                            return retVal.result;
                        }
                    }
                }
                catch
                {
                }
                return new List<Jawaban>();
            }


            /// <summary>
            /// Calls a named API with optional parameters and caches every result under the API
            /// code before returning it; failures give an empty list.
            /// </summary>
            public async System.Threading.Tasks.Task<List<Jawaban>> getJawabanAPI(string kode, Dictionary<string, string> parameters = null)
            {
                try
                {
                    var retVal = await WebService.PostApiLoad<Jawaban>(kode, parameters, false);
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Jawaban : " + retVal.result.Count.ToString() + " <> ");
                        if (retVal.result.Count > 0)
                        {
                            foreach (Jawaban item in retVal.result)
                            {
                                item.LinkedCode = kode;
                                MasterData.addJawaban(item);
                            }
                            return retVal.result;
                        }
                    }
                }
                catch
                {
                }
                return new List<Jawaban>();
            }
            /// <summary>
            /// Sends the link value as "params[0]" and caches the results under code plus link, the
            /// same key ShowSearchAnswer checks before calling, so a repeat lookup is served from
            /// the cache.
            /// </summary>
            public async System.Threading.Tasks.Task<List<Jawaban>> getJawabanAPIs(string kode, string kodeLink = "")
            {
                try
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string> {
                        { "params[0]", kodeLink }
                    };
                    var retVal = await WebService.PostApiLoad<Jawaban>(kode, parameters, false);
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Jawaban : " + retVal.result.Count.ToString() + " <> ");
                        if (retVal.result.Count > 0)
                        {
                            foreach (Jawaban item in retVal.result)
                            {
                                item.LinkedCode = kode + kodeLink;
                                MasterData.addJawaban(item);
                            }
                            return retVal.result;
                        }
                    }
                }
                catch
                {
                }
                return new List<Jawaban>();
            }
        }



        #endregion
    }
}
