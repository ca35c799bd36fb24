/*
 * Loads leave-request data for the page, fills its pickers and lists, and submits the filled-in
 * request back to the web service. loadDataFilter fetches the picker choices and stores
 * StaticItems.loadDBFormIzin, which GETDataFormIzin and SaveFormIzin both send, so the value
 * present when they run is the one used. GETDataFormIzin sorts one response into header labels,
 * date entries and staff entries, and records kodeFormIzin and kodePicFormIzin. SaveFormIzin posts
 * those codes with the caller's staff and date strings and the chosen picker values. Each call
 * checks the shared WebService.pesan string for "success" after awaiting the request.
 */
using System;
using System.Collections.Generic;
using Plugin.Media;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using TalsaVex.Service.Respons;
using Plugin.Media.Abstractions;
using Acr.UserDialogs;
using TalsaVex.Service;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
namespace TalsaVex.MainView
{
    public partial class PageAbsenPengajuanIzin : ContentPage
    {
        /// <summary>
        /// Builds the request form from GETDATAFORMIZIN; pesan stays empty on success, and any
        /// other text is shown through ShowPage(0, ...) at the end.
        /// </summary>
        public async void GETDataFormIzin()
        {
            string pesan = "";
            try
            {
                // The result of hasAkses is read once and later decides whether the active staff
                // entry is pre-selected.
                var bisa = StaticItems.hasAkses("CANREMOVEMAINSTAFF");
                ShowPage(0, "Loading Pengajuan Izin");
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    var dictionary = new Dictionary<string, string>
                    {
                        { "params[0]",StaticItems.loadDBFormIzin},
                    };
                    var respontx = await WebService.PostApiLoad<Sales>("GETDATAFORMIZIN", dictionary);
                    // WebService.pesan is compared case-insensitively, so "Success" or "SUCCESS"
                    // also pass.
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        // An empty result is treated as "no request exists yet" rather than as an
                        // error, and gets its own message.
                        if (respontx.result.Count > 0)
                        {
                            // DeviceID is checked against three different literals, so each row
                            // goes to at most one branch; rows with any other DeviceID are
                            // ignored.
                            foreach (var item in respontx.result)
                            {
                                if (item.DeviceID.Equals("MASTER"))
                                {
                                    // If several MASTER rows arrive, the last one wins for both
                                    // the field and the labels.
                                    this.kodeFormIzin = item.KodeStaff;
                                    labelKodeIzin.Text = item.KodeStaff;
                                    labelStatusIzin.Text = item.NamaLengkap;
                                }
                                if (item.DeviceID.Equals("TGL"))
                                {
                                    // The date entry is keyed by TglMasuk formatted as yyyyMMdd,
                                    // so two rows with the same start day produce the same key.
                                    string key = StaticItems.formatDate(item.TglMasuk, "yyyyMMdd");
                                    Dictionary<string, string> paramss = new Dictionary<string, string>
                                {
                                    { "TglAwal", item.TglMasuk },
                                    { "TglAkhir", item.TglResign },
                                    { "Keterangan", item.NamaLengkap },
                                };
                                    AddTanggal(key, paramss);
                                }
                                if (item.DeviceID.Equals("STAFF"))
                                {
                                    bool selected = false;
                                    // Every active row overwrites kodePicFormIzin, so with several
                                    // active staff the last active one is kept.
                                    if (item.Aktif == 1)
                                    {

                                        this.kodePicFormIzin = item.KodeStaff;
                                        // Pre-selection happens only when hasAkses returned false;
                                        // with access, the active staff is listed but left
                                        // unselected.
                                        if (!bisa)
                                        {
                                            selected = true;
                                        }
                                    }
                                    AddStaff(item.KodeStaff, item.NamaLengkap, selected);
                                }

                            }
                            ShowPage(1, "Loading Pengajuan");

                        }
                        else
                        {
                            pesan = "Pengajuan FormIzin masih belum ada. \n\nSilahkan Ke Bagian HRD untuk Pengajuan Izin!";
                        }
                    }
                    else
                    {
                        pesan = "Proses Load Pengajuan Izin Gagal. \n\nSilahkan Dicoba lagi!";
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including failures inside the await, end up here and are shown as a
                // retry message instead of being thrown further.
                pesan = "Gagal : " + ex.Message + "\n\nSilahkan Dicoba lagi";
            }

            if (!pesan.Equals(""))
            {
                ShowPage(0, pesan);
            }
        }
        private async void loadDataFilter()
        {
            ShowPage(1, "Loading Pengajuan");
            // The fetch runs only while ItemsJenis has at most one entry, so once two or more
            // types are loaded, later calls just switch the page.
            if (ItemsJenis.Count <= 1)
            {
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    try
                    {

                        var respontx = await WebService.PostApiLoad<Jawaban>("FORMIZINFILTER", null);
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            if (respontx.result.Count > 0)
                            {
                                // The pickers are detached before the collections are cleared and
                                // refilled, and rebound afterwards.
                                pKeperluan.ItemsSource = null;
                                pTipe.ItemsSource = null;
                                pNextTipe.ItemsSource = null;
                                pJumlahTipe.ItemsSource = null;
                                ItemsJenis.Clear();
                                ItemsTipe.Clear();
                                ItemsJumlahTipe.Clear();
                                foreach (var item in respontx.result)
                                {
                                    if (item.KodeAPI.Equals("Jenis"))
                                    {
                                        ItemsJenis.Add(item);
                                    }
                                    if (item.KodeAPI.Equals("Tipe"))
                                    {
                                        ItemsTipe.Add(item);
                                    }
                                    if (item.KodeAPI.Equals("JumlahTipe"))
                                    {
                                        ItemsJumlahTipe.Add(item);
                                    }
                                    if (item.KodeAPI.Equals("DBLOAD"))
                                    {
                                        // This is where loadDBFormIzin comes from; if no DBLOAD
                                        // row arrives, the earlier value is kept.
                                        StaticItems.loadDBFormIzin = item.Keterangan;
                                    }
                                }
                                pKeperluan.ItemsSource = ItemsJenis;
                                pTipe.ItemsSource = ItemsTipe;
                                // pTipe and pNextTipe share the same ItemsTipe collection, so both
                                // offer identical choices.
                                pNextTipe.ItemsSource = ItemsTipe;
                                pJumlahTipe.ItemsSource = ItemsJumlahTipe;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }


        private async void SaveFormIzin(string strStaff,string strTgl)
        {
            try
            {
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                   
                    // The server reads the values by position, so the order params[0] to params[7]
                    // must match what SAVEFORMIZIN expects.
                    Dictionary<string, string> paramss = new Dictionary<string, string>
                            {
                                { "params[0]",kodeFormIzin},
                                { "params[1]",strStaff},
                                { "params[2]",strTgl },
                                { "params[3]", StaticItems.loadDBFormIzin },
                                { "params[4]", dtJenis },
                                { "params[5]", dtTipe },
                                { "params[6]", dtJmlTipe },
                                { "params[7]", dtNextTipe }
                            };
                    var respontx = await WebService.PostApiLoad<ResponseMain>("SAVEFORMIZIN", paramss);
                    // Saving counts as successful only when the transport reports "success" and
                    // the response status is "true", both compared case-insensitively.
                    if (WebService.pesan.ToLower().Equals("success") && respontx.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog("Sukses Simpan ");
                        // The alert is awaited inside the using block, so the loading dialog is
                        // disposed only after the user dismisses it.
                        await DisplayAlert("Success", "Berhasil Simpan!", "Oke");
                        CloseApps();
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + respontx.pesan);
                        // The message shown comes from getErrMessage, with the given text passed
                        // as the fallback.
                        var pesn = StaticItems.getErrMessage(WebService.pesan, 1, "Beberapa Proses ada yang Gagal. Silahakan coba simpan Lagi!");
                        await DisplayAlert("Info", pesn, "Oke");
                    }
                }
            }
            catch (Exception ex)
            {
                Global.ShowLog("Gagal Simpan : " + ex.Message);
                // The catch always shows the generic retry text, whatever the exception was.
                await DisplayAlert("Info", "Beberapa Proses ada yang Gagal. Silahakan coba simpan Lagi!", "Oke");
            }
        }
    }
}
