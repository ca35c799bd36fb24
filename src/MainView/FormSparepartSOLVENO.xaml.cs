/*
 * Collects a service entry through a fixed questionnaire plus a list of chosen spareparts, then
 * posts both to a web service in one request. The constructor builds eight questions, and loadSoal
 * groups them into GroupPertanyaan objects and passes the group at index counterSOal to the
 * customPertanyaan view. A sparepart is picked in a search popup filled by a separate web call,
 * then held in KodeSparepart and the entry box until AddListSparepart moves it into
 * ItemSparepartSOLVENO. On save, the user's answers are copied back into the questions and sent
 * keyed by question code, with the sparepart rows serialized to JSON under "Details".
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using TalsaVex.Dialog;
using TalsaVex.Models;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using MelsaFen;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.MainView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormSparepartSOLVENO : ContentPage
    {
        /// <summary>
        /// Items_soal keeps every question in creation order; Items_GroupSoal keeps the groups
        /// built from it, and only the group at counterSOal is shown and submitted.
        /// </summary>
        public List<Pertanyaan> Items_soal;
        public List<Pertanyaan> Items_Review;
        public List<GroupPertanyaan> Items_GroupSoal;
        public List<GroupPertanyaan> Master_GroupSoal;
        /// <summary>
        /// Nothing in this page assigns counterSOal, so it stays 0 and the first group is the one
        /// used.
        /// </summary>
        public int counterSOal;
        /// <summary>
        /// Code of the sparepart last chosen in the popup; it is cleared after each row is added.
        /// </summary>
        string KodeSparepart = "";

        private DialogSearchList popupType;
        /// <summary>
        /// Rows added by the user, shown in listViewSparepart and posted as "Details".
        /// </summary>
        private List<SparepartSOLVENO> ItemSparepartSOLVENO;
        private SuggestCustSparepartSOLVENO CustSparepart;
        public FormSparepartSOLVENO()
        {
            InitializeComponent();
            Title = "Form Sparepart SOLVENO";
            NavigationPage.SetHasBackButton(this, false);
            Items_soal = new List<Pertanyaan>();
            Items_Review = new List<Pertanyaan>();
            Items_GroupSoal = new List<GroupPertanyaan>();
            Master_GroupSoal = new List<GroupPertanyaan>();
            ItemSparepartSOLVENO = new List<SparepartSOLVENO>();
            CustSparepart = new SuggestCustSparepartSOLVENO();
            // loadSoal is async void, so the constructor returns without waiting for it.
            loadSoal();
        }

        public async void loadSoal()
        {
            try
            {
                using (UserDialogs.Instance.Loading("Loading..."))
                {
                    layoutPertanyaan.IsVisible = true;
                    layoutLoading.IsVisible = false;

                    // Each question gets a code, a label, an order number and an input type; the
                    // code later becomes the parameter key for that answer.
                    Items_soal.Add(new Pertanyaan("NoPol", "NoPol", 1, "FREETEXT", "XX"));
                    Items_soal.Add(new Pertanyaan("NamaCust", "Nama Pelanggan", 2, "FREETEXT", "XX"));
                    Items_soal.Add(new Pertanyaan("Alamat", "Alamat", 3, "FREETEXT", "XX"));
                    // A SEARCH question carries one Jawaban whose KodeAPI names the list to load
                    // for it.
                    var listJawaban_DataUnit = new List<Jawaban> { new Jawaban { LoadQuery = "1", KodeAPI = "DATAUNIT" } };
                    Items_soal.Add(new Pertanyaan("ModelUnit", "Model Unit", 4, "SEARCH", "XX") { ListJawaban = listJawaban_DataUnit, KodeLink = "" });
                    var listJawaban_JenisSBE = new List<Jawaban> { new Jawaban { LoadQuery = "1", KodeAPI = "JENISSBE" } };
                    Items_soal.Add(new Pertanyaan("JenisService", "Jenis Service", 5, "SEARCH", "XX") { ListJawaban = listJawaban_JenisSBE, KodeLink = "" });
                    Items_soal.Add(new Pertanyaan("Keluhan", "Keluhan", 6, "FREETEXT", "XX"));
                    // KodeKeyBoard = KeyBoardType.Number is set only on the mileage question, so that field
                    // alone takes a different keyboard.
                    Items_soal.Add(new Pertanyaan("Kilometer", "Kilometer", 7, "FREETEXT", "XX") { KodeKeyBoard = KeyBoardType.Number });
                    // The payment question offers exactly two fixed choices.
                    var listJawaban_Payment = new List<Jawaban>
                                {  new Jawaban("Cash"), new Jawaban("Transfer"),};
                    Items_soal.Add(new Pertanyaan("Payment", "Type Pembayaran", 8, "RADIOBUTTON", "XX") { ListJawaban = listJawaban_Payment });


                    // Each question joins the first existing group whose cekData accepts it, or
                    // else starts a new group; if cekData accepted all eight, there would be one
                    // group of eight, and if it accepted none, eight groups of one.
                    foreach (Pertanyaan soal in Items_soal)
                    {
                        bool cekSoal = false;
                        foreach (GroupPertanyaan group in Items_GroupSoal)
                        {
                            if (group.cekData(soal))
                            {
                                cekSoal = true;
                                break;
                            }
                        }
                        if (!cekSoal)
                        {
                            Items_GroupSoal.Add(new GroupPertanyaan(soal));
                        }
                    }

                    // Any exception in this block is caught and ignored, which leaves the page
                    // without questions.
                    customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);


                }
            }
            catch
            {

            }
        }

        async void OnButtonNextSoal_Clicked(object sender, EventArgs e)
        {
            // Nothing is sent unless the user confirms.
            bool answer = await DisplayAlert("Confirm", "Do you want to save this Sparepart?", "Yes", "No");
            if (answer)
            {

                using (UserDialogs.Instance.Loading("Loading..."))
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param["token"] = "YOUR_API_TOKEN";
                    param["staff"] = MelsaFen.App.staffLogin.UserName;
                    try
                    {
                        if (customPertanyaan.HasAnswer())
                        {
                            // For each question in the current group, the first user answer with
                            // the same Kode is copied into JawabanUser and added to param;
                            // questions with no matching answer are not sent. Dictionary.Add
                            // throws on a key that already exists, so question codes must differ
                            // from each other and from "token" and "staff".
                            foreach (Pertanyaan soal in Items_GroupSoal[counterSOal].ListPertanyaan)
                            {
                                foreach (Pertanyaan userAnswer in customPertanyaan.listJawabanUser)
                                {
                                    if (soal.Kode.Equals(userAnswer.Kode))
                                    {
                                        soal.JawabanUser = userAnswer.JawabanUser;
                                        param.Add(soal.Kode, soal.JawabanUser);
                                        break;
                                    }
                                }
                            }
                            // When the list is empty, the "Details" key is left out entirely
                            // rather than sent as an empty array.
                            if (ItemSparepartSOLVENO.Count > 0)
                            {
                                param.Add("Details", JsonConvert.SerializeObject(ItemSparepartSOLVENO));
                            }
                            var result = await WebService.PostApiURL<ResponseMain>("InsertSparepartSOLVENO", param);
                            // Success is judged by WebService.pesan, not by result; on success a
                            // "ReloadFirstPage" message is sent so that another page can refresh.
                            if (WebService.pesan.ToLower().Equals("success"))
                            {
                                MessagingCenter.Send("LoadData", "ReloadFirstPage");
                            }
                            else
                            {
                                await DisplayAlert("Info", "Some Proses Failed, Please Try again!", "Oke");
                            }
                        }
                        else
                        {
                            DisplayAlert("Warning", "Please Select your Answer!", "Ok");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures in the request are only logged, and the user sees no message.
                        Global.ShowLog("Gagal : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the sparepart list, maps each Brg and NamaBarang into a DataPopup and shows it
        /// in a search popup; the user's pick comes back through SparepartSelected.
        /// </summary>
        async void getSparepartSOLVENO(object sender, EventArgs e)
        {
            try
            {

                List<DataPopup> data = new List<DataPopup>();
                SparepartSOLVENO response = await WebService.PostApiLoad<SparepartSOLVENO>("GETSPAREPARTKSC", null);
                if (WebService.pesan.ToLower().Equals("success"))
                {
                    foreach (SparepartSOLVENO value in response.result)
                    {
                        data.Add(new DataPopup(value.Brg, value.NamaBarang, true));
                    }
                    popupType = new DialogSearchList(data);
                    popupType.HasSystemPadding = true;
                    popupType.TitleView = "List Sparepart SOLVENO";
                    // A new popup instance is created and subscribed to each time this handler
                    // runs.
                    popupType.CallbackEvent += SparepartSelected;
                    await PopupNavigation.Instance.PushAsync(popupType, true);
                }
                else
                {
                    await DisplayAlert("Info", "Some Proses Failed, Please Try again!", "Oke");
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Puts the picked name into the entry and the picked code into KodeSparepart, both of
        /// which AddListSparepart reads.
        /// </summary>
        void SparepartSelected(object sender, DataPopup e)
        {
            string name = e.Value;
            string Kode = e.Kode;
            EntrySparepart.Text = name;
            KodeSparepart = Kode;
        }

        async void AddListSparepart(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(EntrySparepart.Text) || String.IsNullOrEmpty(JmlSparepart.Text))
            {
                await DisplayAlert("Info", "Spareart Atau Jml Masih Kosong", "Oke");
                return;
            }
            string name = EntrySparepart.Text;
            string Jml = JmlSparepart.Text;
            // The quantity must parse as a positive integer: "3" passes, while "0", "-2" and "abc"
            // are rejected. The row keeps the original text Jml rather than the parsed number.
            if (!int.TryParse(Jml, out int jumlah) || jumlah <= 0)
            {
                await DisplayAlert("Info", "Jumlah Masih Kosong", "Oke");
                return;
            }

            // If the name was typed by hand instead of picked, KodeSparepart may still be empty or
            // may hold the code of an earlier pick that no longer matches the name.
            ItemSparepartSOLVENO.Add(new SparepartSOLVENO(KodeSparepart, name, Jml));
            // A plain List raises no change notifications, so ItemsSource is cleared and set again
            // to make the ListView show the new row.
            listViewSparepart.ItemsSource = null;
            listViewSparepart.ItemsSource = ItemSparepartSOLVENO;
            KodeSparepart = "";
            EntrySparepart.Text = "";
            JmlSparepart.Text = "";
        }

        void DelDataSparepart(System.Object sender, System.EventArgs e)
        {
            Button button = sender as Button;
            // The Delete button's BindingContext is the row's SparepartSOLVENO, so Remove deletes that
            // exact instance; two rows with equal values stay separate entries.
            var item = button?.BindingContext as SparepartSOLVENO;

            if (item != null)
            {
                // The source is reset around Remove for the same reason as in AddListSparepart.
                listViewSparepart.ItemsSource = null;
                ItemSparepartSOLVENO.Remove(item);
                listViewSparepart.ItemsSource = ItemSparepartSOLVENO;
            }
        }
    }
}
