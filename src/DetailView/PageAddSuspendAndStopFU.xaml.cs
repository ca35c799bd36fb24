/*
 * Records a suspend or stop-followup decision for one customer code and sends it to a server. The
 * constructor fills the radio list with two choices, and picking one stores its code in status and
 * shows the next-date picker only for SUSPEND. Submit checks the input and asks for confirmation.
 * simpanFollowUp then builds one SQL batch that inserts a detail row and updates the customer's
 * status, posts it through WebService, and on success sets StaticItems.adaFolllowUpBaru and pops
 * the page.
 */
namespace TalsaVex.DetailView
{
    using System;
    using SQLite;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Xamarin.Essentials;
    using System.Net.Http;
    using System.Net.Cache;
    using System.Security.Cryptography;
    using Newtonsoft.Json.Linq;
    using Plugin.Connectivity;
    using Acr.UserDialogs;
    using Newtonsoft.Json;
    using System.Globalization;
    using TalsaVex.Service;
    using TalsaVex;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageAddSuspendAndStopFU : global::Xamarin.Forms.ContentPage {

        /// <summary>
        /// Holds the chosen option code, "SUSPEND" or "STOPFUP", set by the radio event or read at
        /// submit.
        /// </summary>
        string status = "";
        string kodePelanggan = "";
        /// <summary>
        /// kodecust is the customer code used both in the inserted row and in the update's WHERE
        /// clause.
        /// </summary>
        public PageAddSuspendAndStopFU(string kodecust = "")
        {
            InitializeComponent();
            this.Title = "SUSPEND OR STOP";
            kodePelanggan = kodecust;

            // Each item pairs a display text with a code: the code drives the logic here, while
            // the display text is what gets saved in the Status columns.
            radioAction.AddItem(new MelsaFen.EvraRex.ItemModel("SUSPEND", "SUSPEND"));
            radioAction.AddItem(new MelsaFen.EvraRex.ItemModel("STOP FOLLOWUP", "STOPFUP"));
        }

        private void radioAction_OnChangeSelected(object sender, MelsaFen.EvraRex.ItemModel e)
        {
            status = e.Kode;
            // For STOP FOLLOWUP the picker is only hidden, so a date it still holds is read at
            // save time.
            tanggalNext.IsVisible = status.Equals("SUSPEND");
        }
        

        private void OnButtonBack_Clicked(object sender, EventArgs e)
        {
            try
            {
                Navigation.PopAsync();

            }
            catch
            {

            }
        }
        private async void OnButtonSubmit_Clicked(object sender, EventArgs e)
        {
            // Falls back to the radio's current value when the change event never fired.
            if (!notNull(status))
            {
                status = radioAction.ValueSelected;
            }
            if (notNull(status) && notNull(entryKeterangan.Text))
            {
                if (status.Equals("SUSPEND"))
                {
                    // The next follow-up must be strictly after today: today's date gives Compare
                    // 0 and is rejected, while tomorrow passes.
                    if (!tanggalNext.Date.HasValue || DateTime.Compare(tanggalNext.Date.Value, DateTime.Now.Date) <= 0)
                    {
                        await DisplayAlert("Warning", "Please input Next Follow UP!", "Ok");
                        return;
                    }
                }
                // Remarks of 255 characters or more are refused and 254 passes, but for SUSPEND
                // the stored text grows by " Next:yyyy-MM-dd", which is 16 more characters.
                if (entryKeterangan.Text.Length >= 255)
                {
                    await DisplayAlert("Warning", "Data keterangan terlalu panjang", "Ok");
                }
                else
                {
                    bool check = await DisplayAlert("Confirm", "Apakah anda ingin mengimpan Follow Up ini?", "Yes", "No");
                    if (check)
                    {
                        // simpanFollowUp is async void and is not awaited, so this handler returns
                        // while the save is still running.
                        simpanFollowUp();
                    }
                }
            }
            else
            {
                await DisplayAlert("Info", "Silahkan isi input data!", "Ok");
            }

        }
        public bool notNull(string data)
        {
            // IsNullOrWhiteSpace already covers null and empty, so text made only of spaces also
            // counts as missing.
            return !string.IsNullOrEmpty(data) && !string.IsNullOrWhiteSpace(data);
        }
        private static string sqlText(string data)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal, turning
            // O'Neil into O''Neil, and maps null to an empty string.
            return data == null ? "" : data.Replace("'", "''");
        }
        public async void simpanFollowUp()
        {
            // The loading dialog is disposed when the using block ends, after any success or error
            // alert has been awaited.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {

                    bool netWorkAccess = true;
                    // Defaults to today. Reading Value on an empty nullable date throws
                    // InvalidOperationException, which the catch absorbs, so today is kept.
                    string enddate = DateTime.Now.ToString("yyyy-MM-dd");
                    try
                    {
                        enddate = tanggalNext.Date.Value.ToString("yyyy-MM-dd");
                    }
                    catch
                    {

                    }
                    if (netWorkAccess)
                    {
                        string nameuser = (MelsaFen.App.staffLogin).UserName;

                        // Without an '@', item1[0] is the whole user name.
                        string[] item1 = nameuser.Split('@');
                        // The row key is that prefix, an underscore and an 18-digit timestamp down
                        // to ten-thousandths of a second, formatted with the invariant culture.
                        string _time = DateTime.Now.ToString("yyyyMMddHHmmssffff", CultureInfo.InvariantCulture);
                        string euid = item1[0] + "_" + _time;
                        // The insert and the update are joined into one text and sent in a single
                        // request.
                        string querySUbmit1 = " INSERT INTO DetailStatusCust (Kode,Tgl,Status,Keterangan" +
                        ",NextFUSUSPEND" +
                        ",KodeCust,CreateBy,Operator)" +
                        "  VALUES " +
                        "('" + sqlText(euid) + "',GETDATE(),'" + sqlText(radioAction.TextSelected) + "','" + sqlText(entryKeterangan.Text + (status.Equals("SUSPEND") ? " Next:"+enddate : " ")) + "'" +
                        ",'"+ enddate + "'" +
                        ",'" + sqlText(kodePelanggan) + "','" + sqlText(nameuser) + "','" + sqlText(nameuser) + "') ";

                        querySUbmit1 += " UPDATE MasterCustomer SET Status='"+ sqlText(radioAction.TextSelected) + "', TanggalStatus = GETDATE(), TglEntry =GETDATE() " + (status.Equals("SUSPEND") ? "" : "") + " WHERE Kode = '" + sqlText(kodePelanggan) + "' ";

                        string querySubmit = WebService.getQueryMasterCommit(querySUbmit1);
                        var result = await WebService.PostData<ResponseMain>(1, querySubmit, "");
                        ResponseMain resultDetial = result;
                        // Counts as saved only when WebService.pesan equals "success" and the
                        // response status equals "true", both compared case-insensitively.
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            if (resultDetial.status.ToLower().Equals("true"))
                            {
                                Global.ShowLog("Sukses Simpan ");
                                StaticItems.adaFolllowUpBaru = true;
                                await DisplayAlert("Success", "Sukses Simpan!", "Oke");
                                try
                                {
                                    await Navigation.PopAsync();
                                }
                                catch { }
                            }
                            else
                            {
                                Global.ShowLog("Gagal Simpan : " + WebService.pesan+" <> "+resultDetial.pesan);
                                await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                            }
                        }
                        else
                        {
                            Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + resultDetial.pesan);
                            await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                        }
                    }
                    else
                    {
                        await DisplayAlert("Info", "Silahkan Pastikan Kodenota SPK sudah Terdaftar.", "Ok");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including one from the request or from reading the result,
                    // ends here and shows its message.
                    await DisplayAlert("Info", "Ada Error : " + ex.Message, "Ok");
                }
            }
        }
    }
}
