/*
 * Runs a multi-step customer entry page: name, phone, address with a cascading Kota, Kecamatan and
 * Kelurahan choice, an action and a demographic option, optional earlier units, then groups of
 * questions and a review screen. Region lists come from a local lookup first; when that is empty,
 * they come from the WILAYAH web call, and each returned row is inserted into SQLite. The shared
 * state is counterSOal, which indexes the current group in Items_GroupSoal; PageLoad, which
 * decides which address field a popup choice fills; and the Kode_ fields, which key each lower
 * level's lookup. Screens are layered by the visibility of layoutReview, layoutPertanyaan and
 * layoutFrameLastUnit, and both Back paths remove these layers one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using TalsaVex.Dialog;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.MainView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_AddCust : ContentPage
    {
        public List<Pertanyaan> Items_soal;
        /// <summary>
        /// Flat list of every question across all groups, rebuilt by showReview and searched by
        /// getCarModel.
        /// </summary>
        public List<Pertanyaan> Items_Review;
        /// <summary>
        /// Question groups in step order; counterSOal indexes into it, ProsesBack removes groups
        /// from it and a change of radioAction clears it.
        /// </summary>
        public List<GroupPertanyaan> Items_GroupSoal;
        public List<GroupPertanyaan> Master_GroupSoal;
        /// <summary>
        /// Status entries matched by trimmed, case-insensitive Keterangan in getKodeStatus and
        /// cekShowDemografi.
        /// </summary>
        public List<Jawaban> Items_Status;
        public DetailViewCust detailCust;
        /// <summary>
        /// Index into Items_GroupSoal of the group on screen; 0 is the first group.
        /// </summary>
        public int counterSOal = 0;
        /// <summary>
        /// Path of the photo from the camera or gallery; stays empty until a file is actually
        /// returned.
        /// </summary>
        public string path_file = "";
        /// <summary>
        /// While false, each OnAppearing calls LoadData again.
        /// </summary>
        public bool isloadData = false;
        /// <summary>
        /// Field the next popup choice fills: 2 is Kota, 3 Kecamatan, 4 Kelurahan; it also indexes
        /// JudulDialog, so 3 gives the title "Select Kecamatan".
        /// </summary>
        public int PageLoad { get; set; } = 2;
        public string[] JudulDialog = new string[] { "", "Provinsi", "Kota", "Kecamatan", "Kelurahan", "", "", "", "", "" };
        /// <summary>
        /// Code of the chosen Kota, passed as the lookup key for the Kecamatan list; an empty value
        /// means nothing is chosen yet.
        /// </summary>
        public string Kode_Kota = "";
        public string Kode_Kecamatan = "";
        public string Kode_kelurahan = "";
        /// <summary>
        /// Most recent search popup; null until ShowOtherAnswer first opens one, and until then the
        /// access in HasShowDialog throws, is caught and yields false.
        /// </summary>
        DialogSearchList popupType;
        /// <summary>
        /// When the SHOWCATATANONHEADER access is granted, the note field moves from the form to
        /// the review header.
        /// </summary>
        public bool showCatatanOnHeader = false;
        public Page_AddCust()
        {
            InitializeComponent();
            this.Title = "Add Customer";
            NavigationPage.SetHasBackButton(this, false);
            isloadData = false;
            counterSOal = 0;
            path_file = "";
            // Phone entry gets the telephone keypad.
            entryCustPhone.Keyboard = Keyboard.Telephone;
            Items_soal = new List<Pertanyaan>();
            Items_Review = new List<Pertanyaan>();
            Items_GroupSoal = new List<GroupPertanyaan>();
            Master_GroupSoal = new List<GroupPertanyaan>();
            Items_Status = new List<Jawaban>();
            // Toolbar button that reloads the questions through ToolbarReloadSoal_Clicked.
            ToolbarItem toolbarSrcanaliyss = new ToolbarItem();
            toolbarSrcanaliyss.Text = "Reload Soal";
            toolbarSrcanaliyss.Clicked += ToolbarReloadSoal_Clicked;
            base.ToolbarItems.Add(toolbarSrcanaliyss);
            // FIRST is preselected; OnButtonNext_Clicked checks for this value to go straight to
            // the questions and skip the earlier-unit frame.
            radioDemografi.AddItem(new MelsaFen.EvraRex.ItemModel("First Buyer", "FIRST") { IsChecked = true });
            radioDemografi.AddItem(new MelsaFen.EvraRex.ItemModel("Additional Customer (Customer yang mau menambah unit)", "ADD"));
            radioDemografi.AddItem(new MelsaFen.EvraRex.ItemModel("Replacement Customer (Customer yang mau mengganti unit)", "REPLACE"));
            // The form starts with one unit row built with true; rows added later through
            // OnBtnAddUnit_Clicked are built with false.
            layoutLastUnit.Children.Add(new ModelUnitViewNew(true));
            // The Kota list is looked up with the fixed key "2" rather than a chosen code.
            entryCustCity.onClicked += delegate
            {
                PageLoad = 2;
                ShowOtherAnswer("2");
            };
            // The Kecamatan list is keyed by Kode_Kota, so it reflects the city chosen before.
            entryCustKecamatan.onClicked += delegate
            {
                PageLoad = 3;
                ShowOtherAnswer(Kode_Kota);
            };
            // The Kelurahan list is keyed by Kode_Kecamatan in the same way.
            entryCustKelurahan.onClicked += delegate
            {
                PageLoad = 4;
                ShowOtherAnswer(Kode_Kecamatan);
            };
            // The summary view is the header of the answer list, so it scrolls together with the
            // answers on the review screen.
            detailCust = new DetailViewCust();
            listVjawaban.Header = detailCust;
            // If the access check throws, the catch leaves the note entry in the form and hides it
            // from the header.
            try
            {
                showCatatanOnHeader = StaticItems.hasAkses("SHOWCATATANONHEADER");
                Global.ShowLog("Akses : " + showCatatanOnHeader.ToString());
                if (showCatatanOnHeader)
                {
                    entryCatatanCust.IsVisible = false;
                    detailCust.VisibleCatatanCust = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Looks up the region rows stored under kode; when none exist, it calls the web service,
        /// caches each returned row with KodeMaster set to kode and StatusData "0", and then opens
        /// a search popup whose choice reaches DataSelected. Because the method is async void, the
        /// outer catch swallows any failure and no popup appears.
        /// </summary>
        public async void ShowOtherAnswer(string kode = "")
        {
            try
             {
                List<DataPopup> list = new List<DataPopup>();
                list = await MasterData.GetDataWilayahLokal(kode);
                // An empty local result is the only case that goes to the network.
                if (list.Count <= 0)
                {
                    bool cancelLoad = false;
                    // The Cancel button on the loading dialog sets cancelLoad, which the loop
                    // checks after each attempt; the dialog closes when the using block ends.
                    using (UserDialogs.Instance.Loading("Loading...", () => cancelLoad = true, "Cancel", true))
                    {
                        bool successLoad = false;
                        // This loop ends on a successful response or when the user taps Cancel on
                        // the loading dialog; until then the warning repeats after each failure.
                        do
                        {
                            try
                            {
                                Dictionary<string, string> getValues = new Dictionary<string, string>
                                {
                                    { "params[0]", kode }
                                };
                                Global.ShowLog("Proses :  WILAYAH PARAMS:" + getValues["params[0]"]);
                                // Success is judged by WebService.pesan equal to "success" in any
                                // case, not by the returned object.
                                Jawaban result = await WebService.PostApiLoad<Jawaban>("WILAYAH", getValues, false);
                                if (WebService.pesan.ToLower().Equals("success"))
                                {
                                    successLoad = true;
                                    foreach (Jawaban jdata in result.result)
                                    {
                                        // Each row joins the popup list before the insert, so an
                                        // insert that fails still leaves the item selectable.
                                        list.Add(new DataPopup(jdata.Kode, jdata.Keterangan));
                                        try
                                        {
                                            MasterWilayah model = new MasterWilayah
                                            {
                                                Kode = jdata.Kode,
                                                Keterangan = jdata.Keterangan,
                                                KodeMaster = kode,
                                                StatusData = "0"
                                            };
                                            // The insert sits in its own try, so one failed row
                                            // does not stop the remaining rows from being added.
                                            SQLiteDB.DBLite.Insert(model);
                                        }
                                        catch
                                        {
                                            // ignored
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }

                            // The warning shows only when another attempt will follow, because
                            // this is the same condition as the loop's.
                            if (!successLoad && !cancelLoad)
                            {
                                await DisplayAlert("Warning", "There is a problem when getting data, the Apps tries to get data again.", "OK");
                            }
                        } while (!successLoad && !cancelLoad);
                        // After a cancel with no success, the method returns without opening a
                        // popup.
                        if (!successLoad)
                        {
                            return;
                        }
                    }
                }

                // A new popup is built on every call, and its title comes from PageLoad; for
                // example, PageLoad 2 gives "Select Kota".
                popupType = new DialogSearchList(list)
                {
                    HasSystemPadding = true,
                    TitleView = "Select " + JudulDialog[PageLoad],
                };
                popupType.CallbackEvent += DataSelected;

                await PopupNavigation.Instance.PushAsync(popupType);
            }
            catch
            {
            }
        }
        /// <summary>
        /// The chosen item is routed by PageLoad, so the value set before the popup opened decides
        /// which entry and code field get it. Choosing a different city clears the district and
        /// village below it.
        /// </summary>
        private void DataSelected(object sender, DataPopup e)
        {
            string value = e.Value;
            string Kode = e.Kode;
            // A choice made while PageLoad is 1 changes nothing.
            if (PageLoad != 1)
            {
                if (PageLoad == 2)
                {
                    // Choosing the same city again keeps the Kecamatan and Kelurahan already
                    // filled in.
                    if (Kode_Kota != Kode)
                    {
                        entryCustKecamatan.Text = "";
                        Kode_Kecamatan = "";
                        entryCustKelurahan.Text = "";
                        Kode_kelurahan = "";
                    }
                    entryCustCity.Text = value;
                    Kode_Kota = Kode;
                }

                if (PageLoad == 3)
                {
                    entryCustKecamatan.Text = value;
                    Kode_Kecamatan = Kode;
                }
                if (PageLoad == 4)
                {
                    entryCustKelurahan.Text = value;
                    Kode_kelurahan = Kode;
                }

            }
        }

        /// <summary>
        /// Data is reloaded on each appearance until isloadData becomes true.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!isloadData)
            {
                LoadData();
            }
        }


        /// <summary>
        /// Returning true consumes the Back press; false lets the page be popped. The layers close
        /// in this order: review, then an open search popup or unit dialog, then the question
        /// dialog, then the previous question group, then the earlier-unit frame, then the question
        /// screen. HasShowDialog runs first and closes a popup as a side effect, so in that case
        /// the press only closes the popup.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            bool result = true;
            if (layoutReview.IsVisible)
            {
                layoutReview.IsVisible = false;
            }
            else if (!HasShowDialog() && HasNotDialogShowedLastUnit())
            {
                // While the question control shows its own dialog, the press is consumed with no
                // other change here.
                if (!customPertanyaan.HasDialogShowed())
                {
                    if (counterSOal > 0)
                    {
                        // Like the Back button handler, this calls ProsesBack before stepping back,
                        // so groups added for the later step are dropped from Items_GroupSoal.
                        ProsesBack(Items_GroupSoal[counterSOal].Proses, Items_GroupSoal[counterSOal - 1].Proses);
                        counterSOal--;
                        customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, false);
                        result = true;
                    }
                    else if (layoutFrameLastUnit.IsVisible)
                    {
                        layoutFrameLastUnit.IsVisible = false;
                        result = true;
                    }
                    else if (layoutPertanyaan.IsVisible)
                    {
                        layoutPertanyaan.IsVisible = false;
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Lets the user pick a photo from the camera or the gallery; path_file and imageCust
        /// change only when a file comes back, so cancelling either picker leaves the previous
        /// photo.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            string action = await DisplayActionSheet("Select Media", null, null, "Camera", "Galery");
            // Only a choice that CekNotEmpty accepts goes further; dismissing the sheet does
            // nothing.
            if (StaticItems.CekNotEmpty(action))
            {
                if (action.ToLower().Equals("camera"))
                {
                    try
                    {
                        if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                        {
                            await DisplayAlert("No Camera", ":( No camera available.", "OK");
                            return;
                        }

                        // Front camera, longest side scaled to 1000 pixels, quality 75, and a copy
                        // saved to the album.
                        var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                        {
                            Directory = "Test",
                            SaveToAlbum = true,
                            CompressionQuality = 75,
                            CustomPhotoSize = 50,
                            PhotoSize = PhotoSize.MaxWidthHeight,
                            MaxWidthHeight = 1000,
                            DefaultCamera = CameraDevice.Front
                        });

                        if (file == null)
                            return;

                        path_file = file.Path;
                        imageCust.Source = file.Path;
                    }
                    catch
                    {
                        await DisplayAlert("Warning", "there are some Problems when using the camera", "OK");
                    }
                }
                else if (action.ToLower().Equals("galery"))
                {
                    try
                    {
                        if (!CrossMedia.Current.IsPickPhotoSupported)
                        {
                            await DisplayAlert("No Storage", ":( No Storage available.", "OK");
                            return;
                        }

                        // Gallery photos use the Medium size at quality 75.
                        var opt = new PickMediaOptions { PhotoSize = PhotoSize.Medium, CompressionQuality = 75, CustomPhotoSize = 50 };
                        var file = await CrossMedia.Current.PickPhotoAsync(opt);

                        if (file == null)
                            return;

                        path_file = file.Path;
                        imageCust.Source = file.Path;
                    }
                    catch
                    {
                        await DisplayAlert("Warning", "there are some Problems when access galery", "OK");
                    }
                }
            }
        }
        /// <summary>
        /// True only when every visible unit row has isCloseDialog set; with no visible rows it is
        /// true, and a row that fails the cast makes it false.
        /// </summary>
        public bool HasNotDialogShowedLastUnit()
        {
            bool result = false;
            try
            {
                bool cekNull = true;
                foreach (var views in layoutLastUnit.Children)
                {
                    if (views.IsVisible)
                    {
                        var item1 = (ModelUnitViewNew)views;
                        cekNull = cekNull && item1.isCloseDialog;
                    }
                }
                result = cekNull;
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// Closes an open search popup and reports true, so the caller knows the Back press was
        /// used up by that.
        /// </summary>
        public bool HasShowDialog()
        {
            bool result = false;
            try
            {
                if (!popupType.isClosedDialog)
                {
                    popupType.CloseDialog();
                    result = true;
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// Turns each visible unit row into a Jawaban with Kode from model, Keterangan from unit
        /// and Tahun from tahunUnit. Rows missing any of the three are skipped, and a failure
        /// partway through returns the rows collected so far.
        /// </summary>
        public List<Jawaban> getDataLastUnit()
        {
            List<Jawaban> ListJawaban = new List<Jawaban>();
            try
            {
                foreach (var views in layoutLastUnit.Children)
                {
                    if (views.IsVisible)
                    {
                        var item1 = (ModelUnitViewNew)views;
                        if (StaticItems.CekNotEmpty(item1.unit) && StaticItems.CekNotEmpty(item1.model) && StaticItems.CekNotEmpty(item1.tahunUnit))
                        {
                            ListJawaban.Add(new Jawaban()
                            {
                                Kode = item1.model,
                                Keterangan = item1.unit,
                                Tahun = item1.tahunUnit
                            });
                        }
                    }
                }
            }
            catch { }
            return ListJawaban;
        }

        /// <summary>
        /// First removes rows marked isDeleted, then returns true at the first visible row that
        /// reports isHasEmptyUnit; add and next actions are blocked while that holds.
        /// </summary>
        public bool cekAdaDataKosongLastUnit()
        {
            bool result = false;
            try
            {
                try
                {
                    //delete lastUmit if deleted
                    for (int i = (layoutLastUnit.Children.Count - 1); i >= 0; i--)
                    {
                        if (((ModelUnitViewNew)layoutLastUnit.Children[i]).isDeleted)
                        {
                            layoutLastUnit.Children.RemoveAt(i);
                        }
                    }
                }
                catch
                {
                    //ignored
                }
                foreach (var views in layoutLastUnit.Children)
                {
                    if (views.IsVisible)
                    {
                        var item1 = (ModelUnitViewNew)views;
                        if (item1.isHasEmptyUnit)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// A new action clears all loaded groups, loads questions for the item's Kode, then shows
        /// or hides the demographic section by the item's Keterangan.
        /// </summary>
        void radioAction_OnChangeSelected(object sender, MelsaFen.EvraRex.ItemModel e)
        {
            Items_GroupSoal.Clear();
            NextQuestionProses(e.Kode);
            cekShowDemografi(e.Keterangan);
        }

        void radioDemografi_OnChangeSelected(object sender, MelsaFen.EvraRex.ItemModel e)
        {
        }
        private void OnButtonBackLastUnit_Clicked(object sender, EventArgs e)
        {
            try
            {
                layoutFrameLastUnit.IsVisible = false;
            }
            catch { }
        }

        /// <summary>
        /// Opens the questions at the current group only when no unit row is incomplete.
        /// </summary>
        private void OnButtonNextLastUnit_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!cekAdaDataKosongLastUnit())
                {
                    layoutPertanyaan.IsVisible = true;
                    customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, false);
                }
                else
                {
                    DisplayAlert("Info", "Ada unit yang masih kosong, silahakan di lengkapi atau di hapus.", "OK");
                }
            }
            catch { }
        }

        /// <summary>
        /// A new unit row is added only when every existing row is complete.
        /// </summary>
        private void OnBtnAddUnit_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!cekAdaDataKosongLastUnit())
                {
                    layoutLastUnit.Children.Add(new ModelUnitViewNew(false));
                }
                else
                {
                    DisplayAlert("Info", "Ada unit yang masih kosong, silahakan di lengkapi atau di hapus.", "OK");
                }
            }
            catch { }
        }

        void OnButtonBack_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                Navigation.PopAsync();
            }
            catch { }
        }
        /// <summary>
        /// Checks run in this order: name with both selections, phone, city, Kecamatan, Kelurahan,
        /// then loaded groups; the first failure shows its own warning. FIRST opens the questions
        /// directly, and any other demographic value opens the earlier-unit frame first.
        /// </summary>
        void OnButtonNext_Clicked(object sender, System.EventArgs e)
        {
            if (StaticItems.CekNotEmpty(entryCustName.Text) && radioAction.IndexSelected >= 0 && radioDemografi.IndexSelected >= 0)
            {
                if (StaticItems.CekNotEmpty(entryCustPhone.Text))
                {
                    if (StaticItems.CekNotEmpty(entryCustCity.Text))
                    {
                        if (StaticItems.CekNotEmpty(entryCustKecamatan.Text)
)
                        {
                            if (StaticItems.CekNotEmpty(entryCustKelurahan.Text))
                            {
                                if (Items_GroupSoal.Count > 0)
                                {
                                    if (radioDemografi.ValueSelected.Equals("FIRST"))
                                    {
                                        layoutPertanyaan.IsVisible = true;
                                        customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, false);
                                    }
                                    else
                                    {
                                        layoutFrameLastUnit.IsVisible = true;
                                    }
                                }
                                else
                                {
                                    DisplayAlert("Warning", "Please Reload Data!", "Ok");
                                }
                            }
                            else
                            {
                                DisplayAlert("Warning", "Please insert Kelurahan first!", "Ok");
                            }
                        }
                        else
                        {
                            DisplayAlert("Warning", "Please insert Kecamatan first!", "Ok");
                        }
                    }
                    else
                    {
                        DisplayAlert("Warning", "Please insert City first!", "Ok");
                    }
                }
                else
                {
                    DisplayAlert("Warning", "Please insert Phone Number first!", "Ok");
                }
            }
            else
            {
                DisplayAlert("Warning", "Please insert Cust Name Or Cust Type!", "Ok");
            }
        }
        /// <summary>
        /// On the first group, Back clears the question control's cache and returns to the customer
        /// form instead of stepping further.
        /// </summary>
        void OnButtonBackSoal_Clicked(object sender, EventArgs e)
        {
            if (counterSOal > 0)
            {
                ProsesBack(Items_GroupSoal[counterSOal].Proses, Items_GroupSoal[counterSOal - 1].Proses);
                counterSOal--;
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, false);
            }
            else
            {
                customPertanyaan.ClearCache();
                layoutPertanyaan.IsVisible = false;
            }
        }

        /// <summary>
        /// When the codes differ, every group whose Proses matches kodelast (ignoring case) is
        /// removed, and nextProses is set back to kodelast so the next forward step reloads it. The
        /// first comparison also ignores case.
        /// </summary>
        public void ProsesBack(string kodelast, string kodenew)
        {
            try
            {
                if (!kodelast.ToUpper().Equals(kodenew.ToUpper()))
                {
                    customPertanyaan.nextProses = kodelast;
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
                        catch (Exception x)
                        {
                            Global.ShowLog("error Clear Proses : " + kodelast + "<>" + x.Message);
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Stores the answers against the current group index before moving on, and stays put until
        /// an answer is chosen.
        /// </summary>
        void OnButtonNextSoal_Clicked(object sender, EventArgs e)
        {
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
        /// Advances to a group that is already loaded. Otherwise it asks NextQuestionProses about
        /// nextProses: a positive count runs ProsesNext again, and zero or less opens the review.
        /// For example, with two groups and counterSOal at 1, the check 2 &lt; 2 fails, so the
        /// lookup runs.
        /// </summary>
        public void ProsesNext()
        {
            if ((counterSOal + 1) < Items_GroupSoal.Count)
            {
                counterSOal++;
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, false);
            }
            else
            {
                int cekJawaban = NextQuestionProses(customPertanyaan.nextProses);
                // nextProses is cleared only after the lookup has read it.
                customPertanyaan.ClearNext();
                if (cekJawaban > 0)
                {
                    ProsesNext();
                }
                else
                {
                    showReview();
                }
            }
        }
        /// <summary>
        /// Fills the summary twice, once in the page labels and once in the list header, and
        /// flattens all groups in order into Items_Review for the answer list.
        /// </summary>
        public void showReview()
        {
            labelNama.Text = "Nama   : " + entryCustName.Text;
            labelStatus.Text = "Status : " + radioAction.TextSelected;
            labelPhone.Text = "Phone : " + entryCustPhone.Text;
            labelAlamat.Text = "Alamat : " + entryCustAddress.Text + ", " + entryCustKelurahan.Text + ", " + entryCustKecamatan.Text + ", " + entryCustCity.Text;

            detailCust.LabelName = "Nama   : " + entryCustName.Text;
            detailCust.LabelStatus = "Status : " + radioAction.TextSelected;
            detailCust.LabelPhone = "Phone : " + entryCustPhone.Text;
            detailCust.LabelAlamat = "Alamat : " + entryCustAddress.Text + ", " + entryCustKelurahan.Text + ", " + entryCustKecamatan.Text + ", " + entryCustCity.Text;
            detailCust.LabelDemografi = "Demografi : " + radioDemografi.TextSelected;
            List<Jawaban> ListJawaban = getDataLastUnit();
            detailCust.ListUnit = ListJawaban;

            try
            {
                // Detaching the source before refilling the same list makes the list view bind to
                // the new contents.
                listVjawaban.ItemsSource = null;
                Items_Review.Clear();
                foreach (GroupPertanyaan group in Items_GroupSoal)
                {
                    foreach (Pertanyaan itemsoal in group.ListPertanyaan)
                    {
                        Items_Review.Add(itemsoal);
                    }
                }
                listVjawaban.ItemsSource = Items_Review;
            }
            catch { }
            if (!layoutReview.IsVisible)
            {
                layoutReview.IsVisible = true;
            }
        }
        void OnButtonBackReview_Clicked(object sender, EventArgs e)
        {
            if (layoutReview.IsVisible)
            {
                layoutReview.IsVisible = false;
            }
        }

        /// <summary>
        /// Returns the Kode of the status whose Keterangan matches after trimming and ignoring
        /// case, so " Leads " matches "leads"; with no match, the input comes back unchanged.
        /// </summary>
        public string getKodeStatus(string status)
        {
            string returnstr = status;
            try
            {
                foreach (var xdata in Items_Status)
                {
                    if (xdata.Keterangan.ToLower().Trim().Equals(status.ToLower().Trim()))
                    {
                        returnstr = xdata.Kode;
                        break;
                    }
                }
            }
            catch { }

            return returnstr;

        }
        /// <summary>
        /// Uses the LinkedCode of the matching status; the section shows only for "1", and with no
        /// match the default "1" keeps it visible.
        /// </summary>
        public void cekShowDemografi(string status)
        {
            string show = "1";
            try
            {
                foreach (var xdata in Items_Status)
                {
                    if (xdata.Keterangan.ToLower().Trim().Equals(status.ToLower().Trim()))
                    {
                        show = xdata.LinkedCode;
                        break;
                    }
                }
            }
            catch { }

            layoutDemografi.IsVisible = show.Equals("1");
        }

        /// <summary>
        /// Picks the first filter code when statusUser is LEADS in any case, otherwise the second.
        /// It returns JawabanUser of the first reviewed question with that Kode, or an empty string
        /// when none matches or showReview has not filled Items_Review yet.
        /// </summary>
        public string getCarModel(string statusUser)
        {
            string msg = "";
            int index = 1;
            if (statusUser.ToUpper().Equals("LEADS"))
            {
                index = 0;
            }
            string[] FilterQuestion = new string[] {
                "S0002_20200330182916",
                "S0003_20200205212437"
            };

            foreach (var review in Items_Review)
            {
                if (review.Kode.Equals(FilterQuestion[index]))
                {
                    msg = review.JawabanUser;
                    break;
                }

            }
            return msg;
        }
        /// <summary>
        /// Replaces periods, commas and single quotes with tokens, so "A.B,C'D" becomes
        /// "A&lt;titik&gt;B&lt;koma&gt;C&lt;petiksatu&gt;D".
        /// </summary>
        public string cekString(string data)
        {
            return data.Replace(".", "<titik>").Replace(",", "<koma>").Replace("'", "<petiksatu>");
        }

    }
}
