/*
 * Shows a customer's details as a list of Jawaban rows fetched from the web service, under a
 * ViewDetailCust header, with toolbar items shown only when StaticItems.hasAkses allows them. The
 * constructor builds the header and starts loadData. OnAppearing reloads when
 * StaticItems.adaPerubahanDetailCust is set, and sets isRefreshCust so that the reload also
 * re-fetches the Customer record for the header. Tapping an edit image first loads the Pertanyaan
 * list once through LoadDataSoal, which is cached in StaticItems.Items_soal, then opens
 * PageEditJawaban for the matching question. SetCustPlanSPK posts a planning change for the
 * customer and runs a callback Command when it succeeds.
 */
using Acr.UserDialogs;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using MelsaFen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.DetailView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDetailCust : ContentPage
    {
        /// <summary>
        /// Rows bound to listviewDetail. loadData keeps rows whose Kode is "planning" out of this
        /// list and uses them only to set header flags. EditItemClicked_Clicked looks rows up here
        /// by Kode.
        /// </summary>
        ObservableCollection<Jawaban> ListJawabanCust = new ObservableCollection<Jawaban>();
        /// <summary>
        /// Page-level question list. LoadDataSoal fills it only while it is empty, so it is built
        /// once per page unless it is cleared for a retry.
        /// </summary>
        public List<Pertanyaan> Items_soal = new List<Pertanyaan>();
        /// <summary>
        /// The customer passed to the constructor, possibly null. Its Kode is read inside try
        /// blocks in loadData and SetCustPlanSPK, so a null value ends those calls without a
        /// visible error.
        /// </summary>
        private Customer custData;
        ViewDetailCust headerCust;
        /// <summary>
        /// Set only by OnAppearing. It tells the next loadData to also refresh the header's
        /// Customer record, and loadData clears it when it is used.
        /// </summary>
        bool isRefreshCust;

        public PageDetailCust(Customer cust = null, bool isOwner = false)
        {
            InitializeComponent();
            this.Title = "Detail";
            // Reset here so that only changes made after this page opens trigger the reload in
            // OnAppearing.
            StaticItems.adaPerubahanDetailCust = false;
            isRefreshCust = false;
            // Permission flags are stored in StaticItems. EditItemClicked_Clicked reads
            // canUpdateDetail before allowing an edit.
            StaticItems.canUpdateDetail = StaticItems.hasAkses("UPDATEDETAIL");
            StaticItems.dapatUbahPlaningSPK = StaticItems.hasAkses("SETPLANTSPK");
            custData = cust;
            headerCust = new ViewDetailCust(cust);
            headerCust.page_utama = this;
            listviewDetail.Header = headerCust;
            // loadData is async void and is not awaited, so the constructor goes on while the
            // fetch runs. The isHasSPK check below depends only on the passed customer, not on the
            // loaded rows.
            loadData(cust?.Kode);
            // Edit_SPK is added only when the customer has a NotaSPK and the user holds UPDATESPK.
            // Toolbar items are built once here and are not re-evaluated after later loads.
            if (isHasSPK && StaticItems.hasAkses("UPDATESPK"))
            {
                ToolbarItem tlSpk = new ToolbarItem
                {
                    Text = "Edit_SPK",
                };
                tlSpk.Clicked += ToolbarItemEditSPK_Clicked;
                this.ToolbarItems.Add(tlSpk);
            }
            if (StaticItems.hasAkses("UPDATEPHONEADDRESS"))
            {
                ToolbarItem tlPhone = new ToolbarItem
                {
                    Text = "Edit_Cust"
                };
                tlPhone.Clicked += ToolbarItemEditPhone_Clicked;
                this.ToolbarItems.Add(tlPhone);
            }
        }



        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Cleared before loadData so that each change causes a single reload. Setting
            // isRefreshCust makes that load also refresh the customer header.
            if (StaticItems.adaPerubahanDetailCust == true)
            {
                isRefreshCust = true;
                StaticItems.adaPerubahanDetailCust = false;
                loadData(custData?.Kode);
            }

            // A unit edit only needs the header to refresh its unit data, not a full reload of the
            // detail rows.
            if (StaticItems.adaEditUnitCust)
            {
                StaticItems.adaEditUnitCust = false;
                headerCust.refreshDataUnit();
            }

        }
        
        /// <summary>
        /// True when NotaSPK holds at least one non-whitespace character. For example, "  " gives
        /// false and "A1" gives true. A null custData throws, and the empty catch turns that into
        /// false.
        /// </summary>
        public bool isHasSPK
        {
            get
            {
                bool hasil = false;
                try
                {
                    if (!string.IsNullOrEmpty(custData.NotaSPK)
                            && !string.IsNullOrWhiteSpace(custData.NotaSPK))
                    {
                        hasil = true;
                    }
                }
                catch (Exception)
                {
                }
                return hasil;
            }
        }

        /// <summary>
        /// The request is built from custData.Kode; kode is only passed on to the retry call. The
        /// detail fetch and the optional customer refresh run in separate try blocks, so a failure
        /// in the first still lets the second run.
        /// </summary>
        private async void loadData(string kode)
        {
            bool adaErrorLoad = false;
            // The loading dialog is disposed when the using block ends, before any retry alert is
            // shown.
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel"))
            {
                try
                {
                    var UrlParameter = new Dictionary<string, string> {
                        { "params[0]", custData.Kode }
                    };
                    var itemGet = await WebService.PostApiLoad<Jawaban>("DETAILCUSTDATA", UrlParameter);
                    // The list is cleared only after the request returns, so the old rows stay
                    // visible while loading.
                    ListJawabanCust.Clear();
                    bool adaPlanningSPK = false;
                    bool sudahSPKLain = false;
                    // WebService.pesan holds the status of the most recent call. It is compared
                    // case-insensitively through ToLower.
                    if (WebService.pesan.ToLower().Equals("success") == true)
                    {
                        Global.ShowLog("Customer : " + itemGet.result.Count);

                        if (itemGet.result.Count > 0)
                        {

                            foreach (Jawaban addData in itemGet.result)
                            {
                                // A planning row whose KodePertanyaan is "on" (in any case) sets
                                // adaPlanningSPK; any other value sets sudahSPKLain. With several
                                // planning rows the flags accumulate, so both can end up true.
                                if (addData.Kode.Equals("planning"))
                                {
                                    if (addData.KodePertanyaan.ToLower().Equals("on"))
                                    {
                                        adaPlanningSPK = true;
                                    }
                                    else
                                    {
                                        sudahSPKLain = true;
                                    }
                                }
                                else
                                {
                                    ListJawabanCust.Add(addData);
                                }


                            }

                        }
                        // Setting the source to null first forces the ListView to rebind the same
                        // collection instance.
                        listviewDetail.ItemsSource = null;
                        listviewDetail.ItemsSource = ListJawabanCust;
                    }
                    else
                    {
                        adaErrorLoad = true;
                    }

                    // Also runs after a non-success status, which resets both header flags to
                    // false. It is skipped only if an exception was thrown earlier in the try.
                    headerCust.IsPlanningSPK = adaPlanningSPK;
                    headerCust.tidakBolehPlanning = sudahSPKLain;


                }
                catch { }
                try
                {
                    if (isRefreshCust)
                    {
                        // Cleared before the request, so a retry started from the alert below does
                        // not fetch the customer again.
                        isRefreshCust = false;
                        var UrlParameterCust = new Dictionary<string, string> {
                                { "params[0]", custData.Kode }
                            };
                        var itemGetCust = await WebService.PostApiLoad<Customer>("PELANGGAN", UrlParameterCust);
                        if (WebService.pesan.ToLower().Equals("success") == true)
                        {
                            Global.ShowLog("Customer : " + itemGetCust.result.Count);

                            if (itemGetCust.result.Count > 0)
                            {
                                // Each returned Customer record is passed to the header in order.
                                foreach (Customer addData in itemGetCust.result)
                                {
                                    headerCust.RefreshView(addData);

                                }
                            }
                        }
                        else
                        {
                            adaErrorLoad = true;
                        }
                    }
                }
                catch { }
            }
            // Only a non-success pesan sets adaErrorLoad. Exceptions swallowed by the empty
            // catches end the load without any alert.
            if (adaErrorLoad == true)
            {
                var _confirm = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (_confirm == true)
                {
                    ListJawabanCust.Clear();
                    // The retry is not awaited. Every failed attempt shows the alert again, with
                    // no limit on the number of retries.
                    loadData(kode);
                }
            }

        }


        /// <summary>
        /// Builds the question list from MasterPertanyaan and attaches answers from
        /// DetailPertanyaan, plus rows returned by queries stored in DetailPertanyaan, by offering
        /// each Jawaban to the questions through cekData. A filled StaticItems.Items_soal is copied
        /// instead of querying the service again.
        /// </summary>
        public async Task LoadDataSoal()
        {
            bool adaErrorLoad = false;
            // When Items_soal already has items the method does nothing, including showing no
            // alert.
            if (Items_soal.Count <= 0)
            {
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel"))
                {
                    try
                    {
                        if (StaticItems.Items_soal.Count <= 0)
                        {
                            // The ordering decides the order of Items_soal, and so which
                            // Pertanyaan cekData is tried on first.
                            var sql = "SELECT Kode, Keterangan,Type, Proses, GroupPage, Urutan,KodeLink,NextProses " +
                                    " FROM MasterPertanyaan WHERE aktif=1 ORDER BY Proses, GroupPage, Urutan ";
                            var itemGetPertanyataan = await WebService.PostData<Pertanyaan>(0, sql, "");
                            if (WebService.pesan.ToLower().Equals("success") == true)
                            {
                                Global.ShowLog("Pertanyaan : " + itemGetPertanyataan.result.Count);
                                if (itemGetPertanyataan.result.Count > 0)
                                {
                                    foreach (Pertanyaan addData in itemGetPertanyataan.result)
                                    {
                                        Items_soal.Add(addData);
                                    }
                                }
                            }
                            else
                            {
                                adaErrorLoad = true;
                            }

                            // Holds detail rows whose Keterangan is a query to run after all
                            // detail rows have been handled.
                            List<Jawaban> list_query = new List<Jawaban>();
                            var sql_jawaban = "SELECT Kode, Keterangan, KodePertanyaan, LoadQuery, NextProses,KodeOtherProses FROM DetailPertanyaan ";
                            var itemGetDetail = await WebService.PostData<Jawaban>(0, sql_jawaban, "");
                            if (WebService.pesan.ToLower().Equals("success") == true)
                            {
                                Global.ShowLog("Jawaban : " + itemGetDetail.result.Count);
                                if (itemGetDetail.result.Count > 0)
                                {
                                    foreach (Jawaban jawaban in itemGetDetail.result)
                                    {
                                        // There are three cases. LoadQuery "1" with ":kodelink" in
                                        // Keterangan (any case) is handed straight to the
                                        // questions. LoadQuery "1" without it is queued as a query
                                        // to run later. Any other value is a static answer handed
                                        // straight to the questions.
                                        if (jawaban.LoadQuery.Equals("1"))
                                        {
                                            if (jawaban.Keterangan.ToLower().Contains(":kodelink"))
                                            {
                                                foreach (Pertanyaan data in Items_soal)
                                                {
                                                    if (data.cekData(jawaban))
                                                    {
                                                        // Each Jawaban is offered to the questions in order,
                                                        // and the loop stops at the first one whose cekData
                                                        // returns true.
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                list_query.Add(jawaban);
                                            }

                                        }
                                        else
                                        {
                                            foreach (Pertanyaan data in Items_soal)
                                            {
                                                if (data.cekData(jawaban))
                                                {
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                            else
                            {
                                adaErrorLoad = true;
                            }
                            if (list_query.Count > 0)
                            {
                                foreach (Jawaban dataQuery in list_query)
                                {
                                    // A try around each query means that a thrown error skips only
                                    // that query, without setting adaErrorLoad.
                                    try
                                    {

                                        string ketQuerySub = dataQuery.Keterangan;
                                        // Stored queries encode quotes as placeholder tags. These
                                        // are turned back into ' and " before the query is sent.
                                        ketQuerySub = ketQuerySub.Replace("<petiksatu>", "'");
                                        ketQuerySub = ketQuerySub.Replace("<petikdua>", "\"");
                                        var itemSubQuery = await WebService.PostData<Jawaban>(0, ketQuerySub, "");
                                        if (WebService.pesan.ToLower().Equals("success") == true)
                                        {
                                            Global.ShowLog("Jawaban : " + itemSubQuery.result.Count);
                                            if (itemSubQuery.result.Count > 0)
                                            {
                                                foreach (Jawaban addData in itemSubQuery.result)
                                                {

                                                    // The returned rows take KodePertanyaan and
                                                    // NextProses from the query row, so cekData can
                                                    // match them the same way as static answers.
                                                    addData.KodePertanyaan = dataQuery.KodePertanyaan;
                                                    addData.NextProses = dataQuery.NextProses;
                                                    foreach (Pertanyaan data in Items_soal)
                                                    {
                                                        if (data.cekData(addData))
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            adaErrorLoad = true;
                                        }

                                    }
                                    catch { }
                                }
                            }
                        }
                        else
                        {
                            foreach (Pertanyaan data in StaticItems.Items_soal)
                            {
                                Items_soal.Add(data);
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        Global.ShowLog("Pesan err: " + ex.Message);
                    }
                }
                // On confirmation Items_soal is cleared, because the method only loads into an
                // empty list, and the retry is awaited.
                if (adaErrorLoad == true)
                {
                    var _confirm = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                    if (_confirm == true)
                    {
                        Items_soal.Clear();
                        await LoadDataSoal();
                    }
                }
                else
                {
                    // The shared cache is replaced only when adaErrorLoad stays false. That
                    // includes a run cut short by a caught exception, whose partial list is then
                    // cached. It also includes a copy taken from the cache, which is rewritten
                    // with the same items.
                    StaticItems.Items_soal.Clear();
                    foreach (Pertanyaan data in Items_soal)
                    {
                        StaticItems.Items_soal.Add(data);
                    }
                }
            }

        }

        /// <summary>
        /// Broadcasts the string "close" through MessagingCenter to subscribers of the
        /// "ReceiveAction" message.
        /// </summary>
        private void ToolbarItemBack_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send("close", "ReceiveAction");
        }

        private void ToolbarItemEditSPK_Clicked(object sender, EventArgs e)
        {
            // PushAsync is not awaited, and a null custData passes a null Kode.
            this.Navigation.PushAsync(new PageEditStatusSPK(custData?.Kode));
        }

        private void ToolbarItemEditPhone_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PushAsync(new PageUpdatePhoneAndAddress(custData));
        }

        /// <summary>
        /// Runs only when canUpdateDetail is set. The tapped Image's ClassId holds the Kode of the
        /// Jawaban row to edit.
        /// </summary>
        private async void EditItemClicked_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (StaticItems.canUpdateDetail)
                {
                    string id = ((Image)sender).ClassId;
                    var jwb = ListJawabanCust.Where(arg => arg.Kode == id).FirstOrDefault();
                    // Awaited so that Items_soal is filled before the lookup below.
                    await LoadDataSoal();

                    // The question is the one whose Kode equals the row's NextProses. If it has a
                    // KodeLink, the Keterangan of the row whose NextProses equals that link is
                    // copied into JawabanLink. If any lookup finds nothing, the resulting
                    // exception is swallowed and no page opens.
                    var soal = Items_soal.Where(arg => arg.Kode == jwb.NextProses).FirstOrDefault();
                    if (!String.IsNullOrWhiteSpace(soal.KodeLink))
                    {
                        var ans = ListJawabanCust.Where(arg => arg.NextProses == soal.KodeLink).FirstOrDefault();
                        soal.JawabanLink = ans.Keterangan;
                    }

                    await Navigation.PushAsync(new PageEditJawaban(soal, jwb, cust: custData?.Kode));
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Sends the customer Kode, the logged-in user name, act, ket and tgl as params[0] to
        /// params[4]. actionDone runs only when both the transport status and the response status
        /// say success; otherwise nothing is shown to the user. Being async void, it cannot be
        /// awaited by callers.
        /// </summary>
        public async void SetCustPlanSPK(string ket, string tgl, string act, Command actionDone = null)
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel"))
            {
              try
              {
                var UrlParameter = new Dictionary<string, string> {
                    { "params[0]", custData.Kode},
                    { "params[1]", MelsaFen.App.StaffLogin.UserName},
                    { "params[2]", act},
                    { "params[3]", ket},
                    { "params[4]", tgl}
                };
                var itemResponse = await WebService.PostApiLoad<ResponseMain>("CUSTPLANINGSPK", UrlParameter);
                if (WebService.pesan.ToLower().Equals("success") == true)
                {
                    if (itemResponse.status.ToLower().Equals("true"))
                    {
                        if (actionDone != null)
                        {
                            // The Command receives the string "SUCCESS" as its parameter.
                            actionDone.Execute("SUCCESS");
                        }
                    }
                }
              }
              catch (Exception ex)
              {
                  Global.ShowLog("Pesan err: " + ex.Message);
              }
            }
        }

    }
}
