/*
 * Loads, shows and saves a discount request for the customer identified by KodeCust. Each request
 * fills a dictionary of "params[n]" entries and calls WebService.PostApiLoad. Results are used
 * only when WebService.pesan equals "success", ignoring case. The readers fill the data grid
 * header and the shared fields dataPengajuan and DemografiCust, and rebuild the unit views in
 * layoutLastUnit. runAction and runUpdate map the Items_Review answers to numbered parameters and
 * add one encoded string built from the visible unit views. On success they reload the page data
 * and toggle the layouts.
 */
using Acr.UserDialogs;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using Plugin.CurrentActivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TalsaVex.Unit
{
    public partial class PagePengajuanDiskon : ContentPage
    {
        /// <summary>
        /// Clears the grid headers, then adds one column per header text in order. The text at
        /// zero-based position i is bound to the property "Column{i+1}". For example,
        /// ["Nama","NoTelp","","X"] yields Column1 and Column2 only. The first blank text ends the
        /// loop, so "X" is never added.
        /// </summary>
        public void addHeader(ReportList head)
        {
            #region ADD HEADER
            var items = head.toArray;

            dataGridDiskon.clearColumnHeader();
            //Header
            for (int i = 0; i < items.Length; i++)
            {
                // IsNullOrWhiteSpace already covers null and empty text. The loop uses break
                // rather than continue, so all texts after a blank one are dropped.
                if (String.IsNullOrEmpty(items[i]) || string.IsNullOrWhiteSpace(items[i]))
                    break;
                var col_test = new DataGridColumn
                {
                    Text = items[i] ?? "",
                    BindingName = "Column" + (i + 1).ToString()
                };
                // The match runs on the lowercased text, so "NoTelp" becomes "notelp", which
                // contains "telp". Any header containing "telp" in any case becomes a phone
                // column.
                if (items[i].ToLower().Equals("notelpn") || items[i].ToLower().Contains("telp") || items[i].ToLower().Equals("telpn"))
                {
                    // Phone columns become clickable text cells. BindingID uses the same column
                    // name as BindingName, and a click is routed to actionCallPhone_Clicked.
                    col_test.type = TypeCell.TextClicked;
                    col_test.BindingID = "Column" + (i + 1).ToString();
                    col_test.Clicked += actionCallPhone_Clicked;
                    col_test.isPhone = true;
                }
                // Each finished column is handed to the grid through the AddHeader setter, one
                // assignment per header, in header order.
                dataGridDiskon.AddHeader = col_test;
            }
            #endregion
        }

        /// <summary>
        /// Takes the number to dial from the sender's ClassId. The sender must be a Button,
        /// otherwise the cast throws InvalidCastException, which nothing here catches.
        /// </summary>
        private void actionCallPhone_Clicked(object sender, EventArgs e)
        {
            string NoTelp = ((Button)sender).ClassId;
            Global.ShowLog("Call : " + NoTelp);
            StaticItems.CallNumber(NoTelp, "");
        }

        /// <summary>
        /// The loop ends after the first request, whether it finishes or throws. An empty,
        /// unsuccessful or failed answer returns null. Only the first result row is used.
        /// </summary>
        public async Task<PengajuanDiskon> GetPengajuanDiskon(string kode = "GETMASTERPENGAJUANDISKON")
        {
            // Stays null unless the call succeeds and returns at least one row.
            PengajuanDiskon dataPD = null;
            bool isSuccessData = false;
            do
            {
                try
                {
                    var dicParam = new Dictionary<string, string>
                        {
                            { "params[0]", KodeCust },
                        };
                    // The endpoint code can be overridden by the caller. The result must still
                    // deserialize as PengajuanDiskon rows.
                    var content = await WebService.PostApiLoad<PengajuanDiskon>(kode, dicParam, false);
                    // A null result list or null message throws here. The catch below then ends
                    // the loop, and the method returns null.
                    if (WebService.pesan.ToLower().Equals("success") && content.result.Count > 0)
                    {
                        foreach (var item in content.result)
                        {
                            dataPD = item;
                            break;
                        }
                    }
                    // Set even when the message is not "success", so the loop body runs exactly
                    // once.
                    isSuccessData = true;
                }
                catch { break; }
            } while (!isSuccessData);
            return dataPD;
        }
        /// <summary>
        /// Returns every row from the list endpoint. Each row whose Kode is a known name is also
        /// copied into a field of the shared dataPengajuan object.
        /// </summary>
        public async Task<List<ModelUmum>> GetPengajuanDiskonList()
        {
            var dataPD = new List<ModelUmum>();
            // Creates dataPengajuan holding only KodeCust when nothing has been loaded yet, so the
            // mapping below always has a target.
            if (dataPengajuan == null)
            {
                dataPengajuan = new PengajuanDiskon()
                {
                    KodeCust = KodeCust,
                };
            }
            // An exception ends the loop without retrying.
            bool isSuccessData = false;
            do
            {
                try
                {
                    var dicParam = new Dictionary<string, string>
                        {
                            { "params[0]", KodeCust },
                        };
                    var content = await WebService.PostApiLoad<ModelUmum>("GETMASTERPENGAJUANDISKONLIST", dicParam, false);
                    if (WebService.pesan.ToLower().Equals("success") && content.result.Count > 0)
                    {
                        foreach (var item in content.result)
                        {
                            dataPD.Add(item);
                            // This per-row try means a row whose Kode is null is already in the
                            // returned list but is skipped for mapping without any message.
                            try
                            {
                                // Kode matching is exact and case-sensitive. Unknown codes stay
                                // only in the returned list. If a code repeats, the last row wins.
                                if (item.Kode.Equals("NominalDisk"))
                                {
                                    dataPengajuan.NominalDiskon = item.Keterangan;
                                }
                                else if (item.Kode.Equals("NominalTandaJadi"))
                                {
                                    dataPengajuan.NominalTandaJadi = item.Keterangan;
                                }
                                else if (item.Kode.Equals("TandaJadiMethod"))
                                {
                                    dataPengajuan.TandaJadiMethod = item.Keterangan;
                                }
                                else if (item.Kode.Equals("Komisi"))
                                {
                                    dataPengajuan.NominalKomisi = item.Keterangan;
                                }
                                else if (item.Kode.Equals("Keterangan"))
                                {
                                    dataPengajuan.Keterangan = item.Keterangan;
                                }
                                else if (item.Kode.Equals("Wilayah"))
                                {
                                    dataPengajuan.Wilayah = item.Keterangan;
                                }
                                else if (item.Kode.Equals("StatusPengajuan"))
                                {
                                    dataPengajuan.StatusPengajuan = item.Keterangan;
                                }
                                else if (item.Kode.Equals("Unit"))
                                {
                                    dataPengajuan.KetUnit = item.Keterangan;
                                }
                                else if (item.Kode.Equals("Mediator"))
                                {
                                    dataPengajuan.KomisiName = item.Keterangan;
                                }
                                else if (item.Kode.Equals("Bonus"))
                                {
                                    dataPengajuan.Bonus = item.Keterangan;
                                }
                                else if (item.Kode.Equals("NamaSales"))
                                {
                                    dataPengajuan.NamaSales = item.Keterangan;
                                }
                                else if (item.Kode.Equals("JanjiBayar"))
                                {
                                    dataPengajuan.TglJanjiBayar = item.Keterangan;
                                }
                                else if (item.Kode.Equals("DP Cust"))
                                {
                                    // The value passes through StaticItems.CekPetik, and then
                                    // every "%" is removed. For example, "20%" ends up without its
                                    // percent sign.
                                    dataPengajuan.DownPaymentCustomer = StaticItems.CekPetik(item.Keterangan);
                                    dataPengajuan.DownPaymentCustomer = dataPengajuan.DownPaymentCustomer.Replace("%", "");
                                }
                                else if (item.Kode.Equals("NoSPK"))
                                {
                                    dataPengajuan.NoSPK = item.Keterangan;
                                }
                                else if (item.Kode.Equals("Demografi"))
                                {
                                    // Demografi is stored in the page field DemografiCust, not in
                                    // dataPengajuan.
                                    DemografiCust = (item.Keterangan);
                                }
                                else if (item.Kode.Equals("TglPelunasan"))
                                {
                                    dataPengajuan.TglPelunasan = item.Keterangan;
                                }
                                else if (item.Kode.Equals("JadwalSurvey"))
                                {
                                    dataPengajuan.JadwalSurvey = item.Keterangan;
                                }
                                else if (item.Kode.Equals("AdaKepemilikanRumah"))
                                {
                                    dataPengajuan.AdaKepemilikanRumah = item.Keterangan;
                                }
                                else if (item.Kode.Equals("AdaRek"))
                                {
                                    dataPengajuan.AdaRek = item.Keterangan;
                                }
                                else if (item.Kode.Equals("AdaNPWP"))
                                {
                                    dataPengajuan.AdaNPWP = item.Keterangan;
                                }
                                else if (item.Kode.Equals("AdaKK"))
                                {
                                    dataPengajuan.AdaKK = item.Keterangan;
                                }
                                else if (item.Kode.Equals("AdaKTP"))
                                {
                                    dataPengajuan.AdaKTP = item.Keterangan;
                                }
                                else if (item.Kode.Equals("JmlAngsuran"))
                                {
                                    dataPengajuan.JmlAngsuran = item.Keterangan;
                                }
                                else if (item.Kode.Equals("TDP"))
                                {
                                    dataPengajuan.TDP = item.Keterangan;
                                }
                                else if (item.Kode.Equals("NamaLeasing"))
                                {
                                    dataPengajuan.NamaLeasing = item.Keterangan;
                                }
                                else if (item.Kode.Equals("PaymentMethod"))
                                {
                                    dataPengajuan.PaymentMethod = item.Keterangan;
                                }
                            }
                            catch { }
                        }
                    }
                    // As in the other readers, one pass always ends the loop, whatever the
                    // message.
                    isSuccessData = true;
                }
                catch { break; }
            } while (!isSuccessData);
            return dataPD;
        }
        /// <summary>
        /// Sends the customer code and the logged-in staff code. When StaffLogin is null, the ?.
        /// operator stores null as params[1]. Returns the first row, or null on an empty,
        /// unsuccessful or failed answer.
        /// </summary>
        public async Task<PengajuanDiskon> CekApproveDiskon()
        {
            PengajuanDiskon dataPD = null;
            bool isSuccessData = false;
            do
            {
                try
                {
                    var dicParam = new Dictionary<string, string>
                        {
                            { "params[0]", KodeCust },
                            { "params[1]", MelsaFen.App.StaffLogin?.KodeStaff },
                        };
                    var content = await WebService.PostApiLoad<PengajuanDiskon>("CEKAPPROVEDISKON", dicParam, false);
                    if (WebService.pesan.ToLower().Equals("success") && content.result.Count > 0)
                    {
                        foreach (var item in content.result)
                        {
                            dataPD = item;
                            break;
                        }
                    }
                    isSuccessData = true;
                }
                catch { break; }
            } while (!isSuccessData);
            return dataPD;
        }
        /// <summary>
        /// Collects every detail row for the customer. It returns an empty list when the answer is
        /// empty or unsuccessful, or when the call throws. This call passes true as the third
        /// argument, unlike the other readers.
        /// </summary>
        public async Task<List<ReportList>> GetDetailPengajuanDiskon()
        {
            var list = new List<ReportList>();

            bool isSuccessData = false;
            do
            {
                try
                {
                    var dicParam = new Dictionary<string, string>
                        {
                            { "params[0]", KodeCust },
                        };
                    var content = await WebService.PostApiLoad<ReportList>("GETDETAILPENGAJUANDISKON", dicParam, true);
                    if (WebService.pesan.ToLower().Equals("success") && content.result.Count > 0)
                    {
                        foreach (var item in content.result)
                        {
                            list.Add(item);
                        }
                    }
                    isSuccessData = true;
                }
                catch { break; }
            } while (!isSuccessData);
            return list;
        }

        /// <summary>
        /// Uses StaticItems.Items_WilayahSTNK as a shared cache. The first call with an empty cache
        /// fetches GETWILAYAHSTNK with no parameters and fills the cache. Later calls copy from the
        /// cache. An empty answer leaves the cache empty, so the next call fetches again. The
        /// caller gets its own list, so changing it does not touch the cache.
        /// </summary>
        public async Task<List<Jawaban>> getWilayah()
        {
            var jawaban = new List<Jawaban>();
            try
            {
                if (StaticItems.Items_WilayahSTNK.Count > 0)
                {
                    foreach (var item in StaticItems.Items_WilayahSTNK)
                    {
                        jawaban.Add(item);
                    }
                }
                else
                {
                    var content = await WebService.PostApiLoad<Jawaban>("GETWILAYAHSTNK", null, false);
                    if (WebService.pesan.ToLower().Equals("success") && content.result.Count > 0)
                    {
                        foreach (var item in content.result)
                        {
                            jawaban.Add(item);
                            StaticItems.Items_WilayahSTNK.Add(item);
                        }
                    }
                }
            }
            catch { }
            return jawaban;
        }

        /// <summary>
        /// Submits a new request. It is async void, so callers cannot await it or see its errors;
        /// every failure inside is shown as an alert instead. The loading dialog stays open until
        /// the using block ends.
        /// </summary>
        public async void runAction()
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    var url = "PENGAJUANDISKONJW";
                    // jmlParam is the slot count: 12 for the old endpoint and 25 for the new one.
                    // It also picks the slot that receives the unit string.
                    int jmlParam = 12;
                    if (this.newPengajuanDiskon)
                    {
                        url = "PENGAJUANDISKONNEWJW";
                        jmlParam = 25;
                    }
                    var dicParam = new Dictionary<string, string>
                    {
                        { "params[0]", KodeCust },
                    };
                    // Pre-fills params[1] through params[jmlParam+2] with "", so every slot is
                    // sent even without an answer. The old form gets params[1..14] and the new
                    // form params[1..27].
                    for (int i = 1; i <= jmlParam + 2; i++)
                    {
                        dicParam.Add("params[" + i + "]", "");
                    }
                    int indx = 1;
                    foreach (var item in Items_Review)
                    {
                        //kode
                        var index = GetIndexParams(item.Kode, true);
                        // When GetIndexParams gives a negative value, the answer goes to the
                        // item's 1-based position in Items_Review. The indexer overwrites a
                        // pre-filled slot, and an index above the pre-filled range adds a new key.
                        if (index < 0) { index = indx; }
                        // Demografi sends the chosen answer code rather than the answer text.
                        dicParam["params[" + index + "]"] = item.Kode.Equals("Demografi") ? item.KodeJawabanUser : item.JawabanUser;
                        indx++;
                    }
                    // For the old form, params[23] exists only if an answer was mapped there. It
                    // is then dropped, and params[24] moves into params[14]. Reading params[24]
                    // needs that key; without it, the catch below shows the warning.
                    if (!this.newPengajuanDiskon)
                    {
                        if (dicParam.ContainsKey("params[23]"))
                        {
                            dicParam.Remove("params[23]");
                            dicParam["params[14]"] = dicParam["params[24]"];
                            dicParam.Remove("params[24]");
                        }
                    }
                    // Builds one comma-separated entry per visible unit with non-empty Keterangan,
                    // in the form KodePertanyaan.Kode.Keterangan.Tahun. cekString escapes the
                    // parts so the separators stay unambiguous.
                    int indx2 = 1;
                    string strUnit = "";
                    var listLastUnit = getDataLastUnit();
                    foreach (var item in listLastUnit)
                    {
                        var kode2 = item.KodePertanyaan;
                        // Each "NEW" row gets its own number, NEW_1, NEW_2 and so on. The counter
                        // also advances for NEW rows later skipped for an empty Keterangan.
                        if (kode2.Equals("NEW"))
                        {
                            kode2 = kode2 + "_" + indx2;
                            indx2++;
                        }
                        if (StaticItems.CekNotEmpty(item.Keterangan))
                        {
                            // For example, rows (NEW, A, "Honda, 2", 2019) and (U7, B, X, 2020)
                            // give "NEW_1.A.Honda<koma> 2.2019,U7.B.X.2020".
                            strUnit = strUnit + (strUnit.Equals("") ? "" : ",") + kode2 + "." + (cekString(item.Kode)) + "." + (cekString(item.Keterangan)) + "." + (cekString(item.Tahun));
                        }
                    }
                    // The unit string overwrites whatever the answer loop put in slot 12 (old
                    // form) or slot 25 (new form).
                    dicParam["params[" + jmlParam + "]"] = strUnit;

                    var content = await WebService.PostApiLoad<ResponseMain>(url, dicParam, false);
                    // Both the transport message and the response status must read success,
                    // ignoring case.
                    if (WebService.pesan.ToLower().Equals("success") && content.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog("Sukses Simpan ");
                        StaticItems.refreshDataReport = true;
                        // isProsesRefresh is held true only while the master and detail data
                        // reload and the alert shows. It is reset only on this path.
                        isProsesRefresh = true;

                        await LoadMasterDiskon(true);
                        await LoadDetailDiskon();
                        await DisplayAlert("Success", "Success Create!", "Oke");
                        isProsesRefresh = false;
                        // After a successful create, the menu and approval layouts are shown and
                        // the loading layout is hidden.
                        layoutMenu.IsVisible = true;
                        layoutApproveDiskon.IsVisible = true;
                        layoutLoading.IsVisible = false;
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan: " + WebService.pesan + " <> " + content.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }
                }
                catch (Exception ex)
                {

                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Same flow as runAction, but it uses 11 or 24 slots and calls GetIndexParams with false.
        /// It reloads only the master data. isProsesRefresh is set before the parameters are built
        /// and cleared after the try/catch, so it is reset on both success and failure.
        /// </summary>
        public async void runUpdate()
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    var url = "UPADTEPENGAJUANDISKONJW";
                    int jmlParam = 11;
                    if (this.newPengajuanDiskon)
                    {
                        url = "UPDATEPENGAJUANDISKONNEWJW";
                        jmlParam = 24;
                    }
                    isProsesRefresh = true;
                    var dicParam = new Dictionary<string, string>
                        {
                            { "params[0]", KodeCust },
                        };
                    // The old form gets params[1..13] and the new form params[1..26].
                    for (int i = 1; i <= jmlParam + 2; i++)
                    {
                        dicParam.Add("params[" + i + "]", "");
                    }
                    int indx = 1;
                    foreach (var item in Items_Review)
                    {
                        var index = GetIndexParams(item.Kode, false);
                        if (index < 0) { index = indx; }
                        dicParam["params[" + index + "]"] = (item.Kode.Equals("Demografi") ? item.KodeJawabanUser : item.JawabanUser);
                        indx++;
                    }
                    // For the old form, params[22] is dropped when present, and params[23] moves
                    // into params[13].
                    if (!this.newPengajuanDiskon)
                    {
                        if (dicParam.ContainsKey("params[22]"))
                        {
                            dicParam.Remove("params[22]");
                            dicParam["params[13]"] = dicParam["params[23]"];
                            dicParam.Remove("params[23]");
                        }
                    }
                    int indx2 = 1;
                    string strUnit = "";
                    var listLastUnit = getDataLastUnit();
                    foreach (var item in listLastUnit)
                    {
                        var kode = item.KodePertanyaan;
                        if (kode.Equals("NEW"))
                        {
                            kode = kode + "_" + indx2;
                            indx2++;
                        }
                        if (StaticItems.CekNotEmpty(item.Keterangan))
                        {
                            strUnit = strUnit + (strUnit.Equals("") ? "" : ",")  + kode  + "." + (cekString(item.Kode)) + "." + (cekString(item.Keterangan)) + "." + (cekString(item.Tahun));
                        }
                    }
                    // The unit string takes slot 11 (old form) or slot 24 (new form).
                    dicParam["params[" + jmlParam + "]"] = strUnit;
                    var content = await WebService.PostApiLoad<ResponseMain>(url, dicParam, false);
                    if (WebService.pesan.ToLower().Equals("success") && content.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog("Sukses Simpan ");
                        StaticItems.refreshDataReport = true;
                        await LoadMasterDiskon(true);
                        await DisplayAlert("Success", "Success Update", "Oke");
                        layoutMenu.IsVisible = true;
                        layoutApproveDiskon.IsVisible = true;
                        layoutLoading.IsVisible = false;
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan: " + WebService.pesan + " <> " + content.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + ex.Message);
                }
                isProsesRefresh = false;
            }
        }
        /// <summary>
        /// Posts act (default 2) together with the customer code. Returns true only when both the
        /// message and the status read success. Exceptions are swallowed and give false.
        /// </summary>
        public async Task<bool> runUpdateActionMessage(int act = 2)
        {
            var result = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    isProsesRefresh = true;
                    var dicParam = new Dictionary<string, string>
                        {
                            { "params[0]", KodeCust },
                            { "params[1]", act + "" },
                        };
     
                    var content = await WebService.PostApiLoad<ResponseMain>("ACTIONMESSAGEPD", dicParam, false);
                    if (WebService.pesan.ToLower().Equals("success") && content.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog("Sukses Simpan ");
                        result = true;
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + content.pesan);
                    }
                }
                catch { }
                isProsesRefresh = false;
            }
            return result;
        }


        //tambahan data
        public async Task GetLastUnit()
        {
            // Replaces the unit views with one ModelUnitViewNew(true) per returned row. Old views
            // are cleared only once rows arrive, so an empty or failed answer keeps the current
            // views.
            bool isSuccessData = false;
            do
            {
                try
                {
                    var dicParam = new Dictionary<string, string>
                        {
                            { "params[0]", KodeCust },
                        };
                    var content  = await WebService.PostApiLoad<Jawaban>("GETLASTUNITCUST", dicParam, false);
                    if (WebService.pesan.ToLower().Equals("success") && content.result.Count > 0)
                    {
                        if (layoutLastUnit.Children.Count > 0)
                        {
                            layoutLastUnit.Children.Clear();
                        }
                        foreach (var item in content.result)
                        {
                            var modelunit = new ModelUnitViewNew(true);
                            modelunit.UpdateData(item);
                            layoutLastUnit.Children.Add(modelunit);
                        }
                    }
                    isSuccessData = true;
                }
                catch { break; }
            } while (!isSuccessData);
        }
        /// <summary>
        /// Adds a blank ModelUnitViewNew(false) and scrolls to it only when no visible unit is
        /// still empty. The check also removes deleted views. The alert is not awaited.
        /// </summary>
        void OnBtnAddUnit_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!cekAdaDataKosongLastUnit())
                {
                    layoutLastUnit.Children.Add(new ModelUnitViewNew(false));
                    ScrollToButtom();
                }
                else
                {
                    DisplayAlert("Info", "Ada unit yang masih kosong, silahakan di lengkapi atau di hapus.", "OK");
                }
            }
            catch { }
        }

        /// <summary>
        /// Scrolls to the last unit view without awaiting. It does nothing when there are no views.
        /// </summary>
        public void ScrollToButtom()
        {
            try
            {
                var view = layoutLastUnit.Children.LastOrDefault();
                if (view != null)
                {
                    scrollForm.ScrollToAsync(view, ScrollToPosition.MakeVisible, true);
                }
            }
            catch { }
        }

        /// <summary>
        /// Works in two passes. First it removes views flagged isDeleted, going backwards so
        /// RemoveAt does not shift indexes not yet visited. Then it reports whether any visible
        /// view still has an empty unit.
        /// </summary>
        public bool cekAdaDataKosongLastUnit()
        {
            bool adaKosong = false;
            try
            {
                try {
                    for (int i = layoutLastUnit.Children.Count - 1; i >= 0; i--)
                    {
                        // A child that is not a ModelUnitViewNew throws here. The inner catch then
                        // ends the pruning early, and the check below still runs.
                        if (((ModelUnitViewNew)layoutLastUnit.Children[i]).isDeleted)
                        {
                            layoutLastUnit.Children.RemoveAt(i);
                        }
                    }
                }
                catch { }
                foreach (var layout in layoutLastUnit.Children)
                {
                    // Hidden views are ignored, even if their data is empty.
                    if (layout.IsVisible && ((ModelUnitViewNew)layout).isHasEmptyUnit)
                    {
                        adaKosong = true;
                        break;
                    }
                }
            }
            catch { }
            return adaKosong;
        }

        /// <summary>
        /// Returns the DataLastUnit of each visible view, in layout order. If a cast fails, only
        /// the units gathered before it are returned.
        /// </summary>
        public List<Jawaban> getDataLastUnit()
        {
            var result = new List<Jawaban>();
            try
            {
                foreach (var layout in layoutLastUnit.Children)
                {
                    if(layout.IsVisible)
                    {
                        var modelHitung = ((ModelUnitViewNew)layout).DataLastUnit;
                        result.Add(modelHitung);
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Escapes the separators used by the unit string. For example, "1.500,00" becomes
        /// "1&lt;titik&gt;500&lt;koma&gt;00". The replacement tokens contain no dot or comma, so
        /// the order of the replacements does not matter. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public string cekString(string data)
        {
            return data.Replace(".", "<titik>").Replace(",", "<koma>").Replace("'", "<petiksatu>");
        }
    }
}
