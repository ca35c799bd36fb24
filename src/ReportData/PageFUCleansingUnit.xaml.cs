/*
 * Runs a step-by-step follow-up form for one NoRangka value and saves the answers through the web
 * service. On first appearance LoadData fetches rows, fills the stTelpn, stCust and validTelpn
 * pickers, and shows either the detail panel or the create panel, depending on whether a
 * "terhubung" Cleansing row came back. The shared Next and Back handlers decide what to do from
 * whichever panel is visible. Moving forward appends answers to listReview and raises counterPage,
 * and moving back lowers counterPage and trims listReview through ClearReview. On the review panel
 * SaveDataFU joins the answers into request parameters. ActionBtnList opens related pages, and
 * GetSetting loads the test drive input setting.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;
using Acr.UserDialogs;
using System.Threading.Tasks;

namespace TalsaVex.ReportData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageFUCleansingUnit : ContentPage
    {

        /// <summary>
        /// Sent as params[0] in every request this page makes. Callers can set it before the page
        /// appears, or LoadData can replace it when given a non-empty argument.
        /// </summary>
        public string NoRangka { get; set; } = "MHF00000000000001";
        /// <summary>
        /// Holds the rows from the last load. ShowDataDetail later clears it and reuses it for the
        /// rows bound to listVDetail.
        /// </summary>
        List<TalsaVex.Service.Respons.ModelUmum> listData;
        /// <summary>
        /// Answers collected step by step and bound to listVjawaban. SaveDataFU joins them in list
        /// order, so the order they are added in is the order they are sent.
        /// </summary>
        List<TalsaVex.Service.Respons.ModelUmum> listReview;
        List<TalsaVex.Service.Respons.ModelUmum> listDetail;
        /// <summary>
        /// Counts the Next steps taken from the create panel: 0 on create, 1 after create, 2 after
        /// the terhubung panel. The back logic uses 2 to return to the terhubung panel, and
        /// ClearReview uses 1 to decide how much to remove.
        /// </summary>
        int counterPage;
        /// <summary>
        /// isFirstLoad stops OnAppearing from reloading when a pushed page returns.
        /// stSudahTerhubung is set when the loaded rows contain a Cleansing row whose Kode is
        /// terhubung.
        /// </summary>
        private bool isFirstLoad, stSudahTerhubung;
        /// <summary>
        /// Data of the first such Cleansing row. ShowDataDetail splits it on "#" into "kode:value"
        /// pairs.
        /// </summary>
        string dataTerhubung = "";
        List<TalsaVex.Service.Respons.ModelUmum> listAction;
        /// <summary>
        /// Set by GetSetting and never reset, so a value found by an earlier call remains if a
        /// later call finds none.
        /// </summary>
        TalsaVex.Service.Respons.ModelUmum actionAddTestDrive;
        /// <summary>
        /// Column rows passed to PageInputDataReport.RefreshInput; GetSetting clears and refills
        /// it.
        /// </summary>
        List<TalsaVex.Service.Respons.ModelUmum> listColActionInput = new List<TalsaVex.Service.Respons.ModelUmum>();
        /// <summary>
        /// All four Next buttons share one handler, and so do the four Back buttons. The handlers
        /// choose their action from which panel is visible, so only one panel should be visible at
        /// a time. The pickers are filled later by LoadData, not here.
        /// </summary>
        public PageFUCleansingUnit()
        {
            InitializeComponent();
            Title = "Cleansing Unit";
            isFirstLoad = true;
            stSudahTerhubung = false;
            counterPage = 0;
            listData = new List<TalsaVex.Service.Respons.ModelUmum>();
            listReview = new List<TalsaVex.Service.Respons.ModelUmum>();
            listDetail = new List<TalsaVex.Service.Respons.ModelUmum>();
 
            buttonNextCreate.Clicked += ActionNextBtn;
            buttonNextTerhubung.Clicked += ActionNextBtn;
            buttonNextReview.Clicked += ActionNextBtn;
            buttonNextData.Clicked += ActionNextBtn;
            buttonBackCreate.Clicked += ActionBackBtn;
            buttonBackTerhubung.Clicked += ActionBackBtn;
            buttonBackReview.Clicked += ActionBackBtn;
            buttonBackData.Clicked += ActionBackBtn;
        }
        /// <summary>
        /// Checks panels in the order create, terhubung, review, detail and acts on the first
        /// visible one.
        /// </summary>
        async void ActionNextBtn(object sender, EventArgs e)
        {
            if (pCreateFU.IsVisible)
            {
                // Both status pickers need a value before anything moves forward.
                if (StaticItems.CekNotEmpty(stTelpn.Text) && StaticItems.CekNotEmpty(stCust.Text))
                {
                    // The comparison is case-insensitive. When stTelpn reads terhubung, validTelpn
                    // must also have a value.
                    if(stTelpn.Text.ToLower().Equals("terhubung") && !StaticItems.CekNotEmpty(validTelpn.Text))
                    {
                        await DisplayAlert("Warning", "Please Select Phone Valid From!", "Ok");
                    }
                    else
                    {
                        pCreateFU.IsVisible = false;
                        counterPage++;

                        // Three entries are added in a fixed order, validTelpn first. SaveDataFU
                        // treats any entry whose Kode is validFrom as the checkbox result rather
                        // than as a value.
                        listReview.Add(validTelpn.ResultModelUmum);
                        listReview.Add(stTelpn.ResultModelUmum);
                        listReview.Add(stCust.ResultModelUmum);

                        // Only the terhubung answer leads to the extra panel. Otherwise the review
                        // opens directly with counterPage at 1.
                        if (stTelpn.Text.ToLower().Equals("terhubung"))
                        {
                            pTerhubungFU.IsVisible = true;
                        }
                        else
                        {
                            // Setting ItemsSource to null before assigning the same list makes the
                            // ListView read it again, since List<T> raises no change
                            // notifications.
                            listVjawaban.ItemsSource = null;
                            listVjawaban.ItemsSource = listReview;
                            pReviewFU.IsVisible = true;
                        }
                    }

                }
                else
                {
                    await DisplayAlert("Warning", "Please Select your Answer!", "Ok");
                }

            }
            else if (pTerhubungFU.IsVisible)
            {
                pTerhubungFU.IsVisible = false;
                counterPage++;
                // Adds the five form answers with Kode from KodeForm, label from Title and value
                // from Text. These are the entries ClearReview removes when going back with
                // counterPage at 1, so returning to this panel does not duplicate them.
                listReview.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = stBooking.KodeForm, Keterangan = stBooking.Title, Data = stBooking.Text });
                listReview.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = stTradeIn.KodeForm, Keterangan = stTradeIn.Title, Data = stTradeIn.Text});
                listReview.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = stBeliUnit.KodeForm, Keterangan = stBeliUnit.Title, Data = stBeliUnit.Text });
                listReview.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = stTestDrive.KodeForm, Keterangan = stTestDrive.Title, Data = stTestDrive.Text });
                listReview.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = stBookingOther.KodeForm, Keterangan = stBookingOther.Title, Data = stBookingOther.Text });

                pReviewFU.IsVisible = true;
                listVjawaban.ItemsSource = null;
                listVjawaban.ItemsSource = listReview;
            }
            else if (pReviewFU.IsVisible)
            {
                // Answering No leaves the review panel open unchanged.
                var action = await DisplayAlert("Confirm", "Do you want to save this Follow UP?", "Yes", "No");
                if (action)
                {
                    // SaveDataFU is async void and is not awaited, so this handler returns before
                    // the save finishes.
                    SaveDataFU();
                }
            }
            else if (pDetailFU.IsVisible)
            {
                // Moves from the detail view to the create panel so a new follow-up can be
                // entered. counterPage is left as it is.
                pDetailFU.IsVisible = false;
                pCreateFU.IsVisible = true;

            }

        }       
        /// <summary>
        /// Chooses an action by the ClassId of the clicked Button. The ClassId values are the same
        /// names ClearReview lists.
        /// </summary>
        async void ActionBtnList(object sender, EventArgs e)
        {
            string ActionBtn = ((Button)sender).ClassId;
            // The role is read once and compared case-insensitively in the trade-in and buy-unit
            // branches.
            string jabatan = MelsaFen.App.staffLogin?.Jabatan;
            if (ActionBtn.Equals("StBooking"))
            {
                // Disposing the loading dialog at the end of the using block hides it on both the
                // success path and the error path.
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    try
                    {
                        var parameters = new Dictionary<string, string>
                        {
                            {"params[0]", NoRangka},
                        };

                        var bookData = await WebService.PostApiLoad<TalsaVex.Service.Respons.Booking>("BOOKINGGETDATA", parameters, false);
                        // WebService.pesan holds the status of the last call and is checked right
                        // after the request.
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            bool adaData = false;
                            if (bookData.result.Count > 0)
                            {
                                // Only the first result is used: the loop pushes one booking page
                                // and breaks.
                                foreach (var itemValue in bookData.result)
                                {
                                    adaData = true;
                                    await Navigation.PushAsync(new TalsaVex.PageBooking.PageAddBooking(itemValue, false));
                                    break;
                                }
                            }

                            if (!adaData)
                            {
                                await DisplayAlert("Info", "No Data Found!", "Oke");
                            }
                        }
                        else
                        {
                            await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                        }
                    }
                    catch (Exception er)
                    {
                        await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                        Global.ShowLog("Gagal Simpan : " + er.Message);
                    }
                }

            }
            else if (ActionBtn.Equals("StTradeIn"))
            {
                // Roles sales, supervisor and sm get Page_AddCust, and every other role gets
                // Page_AddCust_Staff. StBeliUnit repeats the same choice.
                if (jabatan.ToLower().Equals("sales") || jabatan.ToLower().Equals("supervisor") || jabatan.ToLower().Equals("sm"))
                {
                    await Navigation.PushAsync(new TalsaVex.MainView.Page_AddCust());
                }
                else
                {
                    await Navigation.PushAsync(new TalsaVex.MainView.Page_AddCust_Staff());
                }

            }
            else if (ActionBtn.Equals("StBeliUnit"))
            {
                if (jabatan.ToLower().Equals("sales") || jabatan.ToLower().Equals("supervisor") || jabatan.ToLower().Equals("sm"))
                {
                    await Navigation.PushAsync(new TalsaVex.MainView.Page_AddCust());
                }
                else
                {
                    await Navigation.PushAsync(new TalsaVex.MainView.Page_AddCust_Staff());
                }
            }
            else if (ActionBtn.Equals("StTestDrive"))
            {
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    // Fills actionAddTestDrive and listColActionInput before the check below.
                    await GetSetting("TESTDRIVE");
                    if (actionAddTestDrive != null)
                    {
                        // The page is pushed first, and RefreshInput is called after the push
                        // finishes, with the setting's Data and the column rows.
                        var pageSisa = new PageInputDataReport("Test Drive UNIT") { action = actionAddTestDrive, Kode= NoRangka };
                        await Navigation.PushAsync(pageSisa);
                        pageSisa.RefreshInput(actionAddTestDrive.Data, listColActionInput);
                    }
                    else
                    {
                        await DisplayAlert("Info", "Setting Tidak ditemukan, Silahakan hub bagian Admin", "Ok");
                    }
                }
            }
            else if (ActionBtn.Equals("StBookingOther"))
            {
                // Passing null opens the booking page without an existing booking.
                await Navigation.PushAsync(new TalsaVex.PageBooking.PageAddBooking(null, false));
            }
        }
        /// <summary>
        /// Mirrors OnBackButtonPressed for the on-screen Back buttons, so both should be kept in
        /// step. Nothing happens unless both stTelpn and stCust report isCloseDialog.
        /// </summary>
        void ActionBackBtn(object sender, EventArgs e)
        {
            if (stTelpn.isCloseDialog && stCust.isCloseDialog)
            {
                if (pReviewFU.IsVisible)
                {
                    pReviewFU.IsVisible = false;
                    // counterPage at 2 means the review was reached through the terhubung panel,
                    // so back returns there.
                    if (counterPage == 2)
                    {
                        pTerhubungFU.IsVisible = true;
                    }
                    else
                    {
                        pCreateFU.IsVisible = true;
                    }
                    // The counter is lowered before ClearReview because ClearReview reads the new
                    // value.
                    counterPage--;
                    ClearReview();
                    return;
                }

                if (pTerhubungFU.IsVisible)
                {
                    pTerhubungFU.IsVisible = false;
                    pCreateFU.IsVisible = true;
                    counterPage--;
                    ClearReview();
                    return;
                }

                // From the create or detail panel, Back leaves the page. PopAsync is not awaited,
                // so the catch only sees exceptions thrown before it returns.
                if (pCreateFU.IsVisible || pDetailFU.IsVisible)
                {
                    // Close view
                    try
                    {
                        Navigation.PopAsync();
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Called after counterPage has been lowered. At 1 (back from review to the terhubung
        /// panel) it removes only the five form entries, case-insensitively, and keeps the three
        /// create entries. At any other value it empties the list. For example, eight entries
        /// become three when going back from review to terhubung, and three become zero when going
        /// back from terhubung to create.
        /// </summary>
        public void ClearReview()
        {
            if (counterPage == 1)
            {
                List<TalsaVex.Service.Respons.ModelUmum> olListRemove = new List<TalsaVex.Service.Respons.ModelUmum>();
                string[] arrKodeForm = new string[] { "StBooking", "StTradeIn", "StBookingOther", "StBeliUnit", "StTestDrive" };
                foreach (var item in listReview)
                {
                    foreach (string itemKode in arrKodeForm)
                    {
                        if (item.Kode.ToUpper().Equals(itemKode.ToUpper()))
                        {
                            olListRemove.Add(item);
                        }
                    }
                }
                // Matches are gathered first and removed afterwards, because removing from
                // listReview inside its own foreach would throw InvalidOperationException.
                if (olListRemove.Count > 0)
                {
                    foreach (var item in olListRemove)
                    {
                        listReview.Remove(item);
                    }
                }
            }
            else
            {
                listReview.Clear();
            }
        }
        /// <summary>
        /// Loads only on the first appearance. Coming back from pushed pages keeps the current
        /// state. A caller that has already run LoadData with a value has cleared isFirstLoad, so
        /// no second load happens.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (isFirstLoad)
            {
                isFirstLoad = false;
                LoadData();
            }
        }
        /// <summary>
        /// Returning true consumes the hardware back press, and false lets navigation pop the page.
        /// If either picker reports isCloseDialog false, the press is consumed and nothing changes.
        /// From the review or terhubung panel it steps back one panel as ActionBackBtn does, and
        /// from the create or detail panel it returns false.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            bool isBackPress = true;
            if (stTelpn.isCloseDialog && stCust.isCloseDialog)
            {
                if (pReviewFU.IsVisible)
                {
                    pReviewFU.IsVisible = false;
                    if (counterPage == 2)
                    {
                        pTerhubungFU.IsVisible = true;
                    }
                    else
                    {
                        pCreateFU.IsVisible = true;
                    }
                    counterPage--;
                    ClearReview();
                }
                else if (pTerhubungFU.IsVisible)
                {
                    pTerhubungFU.IsVisible = false;
                    pCreateFU.IsVisible = true;
                    counterPage--;
                    ClearReview();
                }
                else
                {
                    isBackPress = false;
                }
            }
            return isBackPress;
        }

        /// <summary>
        /// Fills the pickers with fixed options and checkbox views. reloadPilihanCheckBox runs
        /// after all checkbox views are added.
        /// </summary>
        public void SetDefautData()
        {
            stTelpn.AddItem("Tidak Aktif");
            stTelpn.AddItem("Tidak Terhubung");
            stTelpn.AddItem("Terhubung");

            stCust.AddItem("Belum Terhubung");
            stCust.AddItem("Mobil DiJual");
            stCust.AddItem("DiLuar Jangkauan SOLVENO");
            stCust.AddItem("Masih Baru Service");
            stCust.AddItem("DILUAR KOTA");

            validTelpn.AddItem("Pemilik");
            validTelpn.AddItem("Driver");
            validTelpn.AddItem("Debitur");
            validTelpn.AddItem("STNK");
            validTelpn.AddItem("Saudara");

            validTelpn.AddCheckBoxView("Debitur");
            validTelpn.AddCheckBoxView("STNK");
            validTelpn.AddCheckBoxView("NoRangka");
            validTelpn.AddCheckBoxView("Retention");

            validTelpn.reloadPilihanCheckBox();
        }
        /// <summary>
        /// A non-empty NoKa replaces NoRangka and clears isFirstLoad, so OnAppearing will not load
        /// a second time.
        /// </summary>
        public async void LoadData(String NoKa = "")
        {
            if (NoKa != "")
            {
                isFirstLoad = false;
                NoRangka = NoKa;
            }
            
            stSudahTerhubung = false;
            var adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    string action = "DATAFUCLEANSING";

                    var parameters = new Dictionary<string, string>
                    {
                        {"params[0]", NoRangka},
                    };
                    var dataRetention = await WebService.PostApiLoad<TalsaVex.Service.Respons.ModelUmum>(action, parameters, false);
                    // listData is cleared after the request returns but before its status is
                    // checked, so a failed load also leaves it empty.
                    if (listData.Count > 0)
                    {
                        listData.Clear();
                    }
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("JmlBooking : " + dataRetention.result.Count.ToString());
                        // With zero rows the pickers are not cleared and no panel is made visible.
                        if (dataRetention.result.Count > 0)
                        {
                            // The pickers are cleared first so a reload does not add duplicate
                            // options.
                            stTelpn.ClearItems();
                            stCust.ClearItems();
                            validTelpn.ClearItems();
                            validTelpn.ClearCheckBoxView();
                            int indexOfData = 0;
                            foreach (var item in dataRetention.result)
                            {
                                listData.Add(item);
                                // Routes each row by Type. For example, a row with Type Call adds
                                // a checkbox view named by its Kode, with KodeLinked, Keterangan
                                // and Data as its values. Rows of other types are only kept in
                                // listData.
                                if (item.Type == "StTelp")
                                {
                                    stTelpn.AddItem(item.Keterangan);
                                }
                                else if (item.Type == "StCust")
                                {
                                    stCust.AddItem(item.Keterangan);
                                }
                                else if (item.Type == "StMilik") {
                                    validTelpn.AddItem(item.Keterangan);
                                }
                                else if (item.Type == "Call") {
                                    validTelpn.AddCheckBoxView(item.Kode, new List<string>() { item.KodeLinked, item.Keterangan, item.Data });
                                }
                                else if (item.Type == "Cleansing")
                                {
                                    // Only the first Cleansing row with Kode terhubung, in any
                                    // case, sets dataTerhubung; later matches are ignored.
                                    if (item.Kode.ToLower().Equals("terhubung") && !stSudahTerhubung)
                                    {
                                        stSudahTerhubung = true;
                                        dataTerhubung = item.Data;
                                    }
                                }
                                indexOfData++;
                            }

                            validTelpn.reloadPilihanCheckBox();
                            pLoading.IsVisible = false;
                            // An earlier connected follow-up shows the read-only detail panel;
                            // otherwise the create form is shown.
                            if (stSudahTerhubung)
                            {
                                pDetailFU.IsVisible = true;
                                ShowDataDetail();
                            }
                            else
                            {
                                pCreateFU.IsVisible = true;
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

            }

            // The retry prompt comes after the using block, so the loading dialog is already
            // closed. The retry calls LoadData again without an argument and without awaiting it,
            // so the current NoRangka is kept.
            if (adaErrorLoad)
            {
                var action = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (action)
                {
                    listData.Clear();
                    LoadData();
                }
            }
        }
        /// <summary>
        /// Builds a lookup of codes and labels from fixed entries and the form controls, then turns
        /// dataTerhubung into labelled rows for listVDetail.
        /// </summary>
        private void ShowDataDetail()
        {
            List<TalsaVex.Service.Respons.ModelUmum> listResult = new List<TalsaVex.Service.Respons.ModelUmum>();
            try
            {
                listResult.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = "StFUCust", Keterangan = "Status Telpn" });
                listResult.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = "StKendaraan", Keterangan = "Status Customer" });
                listResult.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = stBooking.KodeForm, Keterangan = stBooking.Title });
                listResult.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = stTradeIn.KodeForm, Keterangan = stTradeIn.Title });
                listResult.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = stBeliUnit.KodeForm, Keterangan = stBeliUnit.Title });
                listResult.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = stTestDrive.KodeForm, Keterangan = stTestDrive.Title });
                listResult.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = stBookingOther.KodeForm, Keterangan = stBookingOther.Title});
            }
            catch { }

            try
            {
                if (listData == null)
                {
                    listData = new List<TalsaVex.Service.Respons.ModelUmum>();
                }
                if (listData.Count > 0)
                {
                    listData.Clear();
                }
                // The first detail row always shows NoRangka.
                listData.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = "NoRangka", Keterangan = "NomorRangka", Data = NoRangka });

                
                // For example, "StKendaraan:X#StBooking:1" gives the rows (StKendaraan, Status
                // Customer, X) and (StBooking, stBooking.Title, Ya).
                string[] arrDataSettingLevel = dataTerhubung.Split("#");
                foreach (String itemSetting in arrDataSettingLevel)
                {
                    String[] arrDatasettingTemp = itemSetting.Split(":");

                    string Kode = arrDatasettingTemp[0];
                    // The label falls back to the code itself when the lookup has no match.
                    string Keterangan = arrDatasettingTemp[0];

                    try
                    {
                        foreach (var item in listResult)
                        {
                            if (item.Kode.Equals(Kode))
                            {
                                Keterangan = item.Keterangan;
                                break;
                            }
                        }
                    }
                    catch { }


                    // A segment without ":" makes this index throw. The outer catch then stops
                    // parsing, and ItemsSource is not reassigned.
                    string datahasil = arrDatasettingTemp[1];
                    // Maps "1" to Ya and "0" to Tidak and leaves other values as they are.
                    // SaveDataFU applies the reverse mapping.
                    if (datahasil.Equals("1"))
                    {
                        datahasil = "Ya";
                    }
                    else if (datahasil.Equals("0"))
                    {
                        datahasil = "Tidak";
                    }
                    listData.Add(new TalsaVex.Service.Respons.ModelUmum() { Kode = Kode, Keterangan = Keterangan, Data = datahasil });
                }
                
                listVDetail.ItemsSource = null;
                listVDetail.ItemsSource = listData;
            }
            catch { }

        }
        /// <summary>
        /// Joins listReview into the ADDFUCLEANSING parameters, posts them, and on success either
        /// reloads the page or pops it.
        /// </summary>
        public async void SaveDataFU()
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    string userName = MelsaFen.App.staffLogin.UserName;
                    string kodeStaff = MelsaFen.App.staffLogin.KodeStaff;
                    string kodeSales = MelsaFen.App.staffLogin.kodesales;
                    string listKode = "";
                    string listKodeNilai = "";
                    string listKodeSatuan = "";
                    string listResultOld = "";
                    string listKodeCheckList = "";
                    foreach (var item in listReview)
                    {
                        // The validFrom entry adds the selected checkbox values of validTelpn
                        // instead of a value of its own.
                        if (item.Kode.Equals("validFrom"))
                        {
                            listKodeCheckList = validTelpn.ResultCheckBox;
                        }
                        else
                        {
                            // Data goes through StaticItems.CekPetik before ya and tidak are
                            // mapped, case-insensitively, to "1" and "0".
                            var hasilJawabanSatuan = StaticItems.CekPetik(item.Data);
                            if (hasilJawabanSatuan.ToLower().Equals("ya"))
                            {
                                hasilJawabanSatuan = "1";
                            }
                            else if (hasilJawabanSatuan.ToLower().Equals("tidak"))
                            {
                                hasilJawabanSatuan = "0";
                            }
                            // For entries A with "ya" and B with "x", this produces listKode
                            // "A,B", listKodeNilai "'1','x'" and listResultOld "1#BTS#x".
                            listKode = listKode + (string.IsNullOrEmpty(listKode) ? "" : ",") + item.Kode;
                            listKodeNilai = listKodeNilai + (string.IsNullOrEmpty(listKodeNilai) ? "" : ",") + "'" + hasilJawabanSatuan + "'";
                            listResultOld = listResultOld + (string.IsNullOrEmpty(listResultOld) ? "" : "#BTS#") + hasilJawabanSatuan;
                        }
                    }

                    string action = "ADDFUCLEANSING";

                    var parameters = new Dictionary<string, string>
                    {
                        {"params[0]", NoRangka},
                        {"params[1]",kodeStaff},
                        { "params[2]", listKode},
                        {"params[3]",listKodeNilai},
                        {"params[4]",listKodeCheckList},
                        {"params[5]",userName},
                        {"params[6]",listResultOld },
                    };
                    var dataRetention = await WebService.PostApiLoad<TalsaVex.Service.ResponseMain>(action, parameters, false);
                    // A save counts as successful only if both the call status and the response's
                    // own status report success.
                    if (WebService.pesan.ToLower().Equals("success") && dataRetention.status.ToLower().Equals("true"))
                    {
                        // Sets a shared flag in StaticItems after a successful save.
                        StaticItems.adaBookingBaru = true;
                        Global.ShowLog("Sukses Simpan ");
                        await DisplayAlert("Success", "Success Add FollowUP Cleansing!", "Oke");
                        try
                        {
                            // A terhubung answer resets the step state and reloads, so the page
                            // can show the detail view when the new row comes back. Any other
                            // answer closes the page.
                            if (stTelpn.Text.ToLower().Equals("terhubung"))
                            {
                                pReviewFU.IsVisible = false;
                                pLoading.IsVisible = true;
                                counterPage = 0;
                                listReview.Clear();
                                LoadData();
                            }
                            else
                            {
                                await Navigation.PopAsync();
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        // Logs both the call status and the response message before asking the
                        // user to submit again.
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> "+dataRetention.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }
                }
                catch {
                }

            }
        }
        /// <summary>
        /// Reads the report settings for the query from the StaticItems cache first. Only when that
        /// returns nothing does it fetch REPORTACTIONDATANEW and store each row back through
        /// SetReportSetting. It then picks the column rows and the AddTestDrive action from the
        /// result, and any exception is swallowed.
        /// </summary>
        public async Task GetSetting(string query)
        {
            try
            {
                if (listAction == null)
                {
                    listAction = new List<TalsaVex.Service.Respons.ModelUmum>();
                }
                // Whatever GetReportSetting returns replaces the list created above.
                listAction = StaticItems.GetReportSetting(query, 1);
                if(listAction.Count <= 0)
                {
                    var parameters = new Dictionary<string, string>
                    {
                        {"params[0]", query },
                        {"params[1]", "1"}
                    };
                    var dataListSetting = await WebService.PostApiLoad<TalsaVex.Service.Respons.ModelUmum>("REPORTACTIONDATANEW", parameters, false);

                    if (listAction.Count > 0)
                    {
                        listAction.Clear();
                    }

                    // Rows are kept and cached only when the call reports success; otherwise
                    // listAction stays empty.
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        if (dataListSetting.result.Count > 0)
                        {
                            foreach (var item in dataListSetting.result)
                            {
                                listAction.Add(item);
                                StaticItems.SetReportSetting(item);
                            }
                        }
                    }
                }
                listColActionInput.Clear();
                // Scans whichever list ended up in listAction, whether cached or fetched, and
                // sorts its rows by Type.
                foreach (var item in listAction)
                {
                    // Column rows replace those of an earlier call. If several rows match
                    // AddTestDrive, the last one wins.
                    if (item.Type.Equals("DATACOLUMNACTION"))
                    {
                        listColActionInput.Add(item);
                    }
                    else if (item.Type.Equals("ACTIONINPUT") && item.Keterangan.Equals("AddTestDrive"))
                    {
                        actionAddTestDrive = item;
                    }
                }
            }
            catch { }
        }
    }
}
