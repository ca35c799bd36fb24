/*
 * Lets a user either link a customer to a different SPK note or cancel the customer's SPK, then
 * writes that change to the server. The constructor stores the customer code and fills the radio
 * control with two actions. Picking an action sets the shared status field and shows the SPK code
 * entry only for editing. The check button only looks up and displays an SPK code. Submit needs an
 * action and a description and asks for confirmation. simpanFollowUp then checks the SPK code or
 * admin rights, posts a three-statement SQL batch, sets two StaticItems flags on success and
 * leaves the page.
 */
using Acr.UserDialogs;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using MelsaFen;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.DetailView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageEditStatusSPK : ContentPage
    {
        /// <summary>
        /// Holds the selected radio value, "EDITSPK" or "BATALSPK". It stays empty until a choice
        /// is seen.
        /// </summary>
        string status = "";
        /// <summary>
        /// Customer code from the constructor. It is written as KodeCust in the history row and is
        /// the WHERE key of the MasterCustomer update.
        /// </summary>
        string kodePelanggan = "";
        public PageEditStatusSPK(string kodecust = "")
        {
            InitializeComponent();
            Title = "Perubahan SPK";
            kodePelanggan = kodecust;
            // Each item pairs display text with a value. The values drive the branching, while the
            // display text is what gets stored as Status.
            radioAction.AddItem(new MelsaFen.EvraRex.ItemModel("EDIT SPK", "EDITSPK"));
            radioAction.AddItem(new MelsaFen.EvraRex.ItemModel("PEMBATALAN SPK", "BATALSPK"));   
        }
        /// <summary>
        /// Left-pads with zeros to at least six characters, then adds the prefix. For example "123"
        /// becomes "000123" and then "00001/01/000123", and null becomes "00001/01/000000".
        /// </summary>
        public string getKodeSPK(string kode)
        {
            try
            {
                if (string.IsNullOrEmpty(kode))
                {
                    kode = "";
                }

                // The loop starts at the current length, so codes of six or more characters are
                // not padded.
                for (int a = kode.Length; a < 6; a++)
                {
                    kode = "0" + kode;
                }

                // This uses Contains, not StartsWith, so a code holding the text anywhere is left
                // without the prefix.
                if (!kode.Contains("00001/01"))
                {
                    kode = "00001/01/" + kode;
                }
            }
            catch
            {

            }

            return kode;
        }

        /// <summary>
        /// Sends the entry text as typed, without padding, to DETAILNOTASPK. Success is judged by
        /// WebService.pesan after the call.
        /// </summary>
        async void OnButtonCekSPK_Clicked(object sender, EventArgs e)
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    string kode = entryKodeSPK.Text;

                    Dictionary<string, string> pars = new Dictionary<string, string>();
                    pars.Add("params[0]", kode);
                    var resp = await WebService.PostApiLoad<FollowUP>("DETAILNOTASPK", pars, false);
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Customer : " + resp.result.Count);
                        if (resp.result.Count > 0)
                        {
                            // Each pass overwrites the label, so with several rows only the last
                            // one shows.
                            foreach (FollowUP cust in resp.result)
                            {
                                labelStatusCek.Text = "Nama STNK : " + cust.Keterangan + "\n"
                                + "Nama Debitur : " + cust.KodeCust;
                            }
                        }
                        else
                        {
                            labelStatusCek.Text = "Kode SPK Tidak di temukan";
                        }
                        labelStatusCek.IsVisible = true;
                    }
                    else
                    {
                        // A non-success reply hides the label. Exceptions are swallowed, which
                        // leaves the label as it was.
                        labelStatusCek.IsVisible = false;
                    }
                }
                catch
                {

                }
            }
        }
        void OnButtonBack_Clicked(object sender, EventArgs e)
        {
            try
            {
                // PopAsync is not awaited, so the catch sees only failures thrown before it
                // returns.
                Navigation.PopAsync();
            }
            catch { }
        }

        private void radioAction_OnChangeSelected(object sender, MelsaFen.EvraRex.ItemModel e)
        {
            MelsaFen.EvraRex.RFRadioButton radio = (MelsaFen.EvraRex.RFRadioButton)sender;
            status = radio.ValueSelected;
            // Hiding the entry for cancellation leaves its text in place, but that text is read
            // only when status is EDITSPK.
            stackKodeSPK.IsVisible = status.Equals("EDITSPK") ? true : false;
        }

        private async void OnButtonSubmit_Clicked(object sender, EventArgs e)
        {
            // Falls back to the control's current selection when no change event has set status.
            if (!notNull(status))
            {
                status = radioAction.ValueSelected;
            }
            if (notNull(status) && notNull(entryKeterangan.Text))
            {
                bool answer = await DisplayAlert("Confirm", "Apakah anda ingin mengimpan Follow Up ini?", "Yes", "No");
                if (answer)
                {
                    simpanFollowUp();
                }
            }
            else
            {
                await DisplayAlert("Info", "Silahkan isi input data!", "Ok");
            }
        }

        public bool notNull(string data)
        {
            // IsNullOrWhiteSpace alone decides. The result is true only for text with at least one
            // non-whitespace character.
            return !String.IsNullOrEmpty(data) && !String.IsNullOrWhiteSpace(data);
        }

        string escapeSql(string data)
        {
            // Doubles single quotes so a value can sit inside a SQL string literal, so O'Neil
            // becomes O''Neil.
            return data == null ? null : data.Replace("'", "''");
        }

        public async void simpanFollowUp()
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    bool isSimpan = true;
                    string kodenota = "";
                    string pesan = "Silahkan Pastikan Kodenota SPK sudah Terdaftar.";

                    // Editing is blocked until CEKNOTASPK returns at least one row, and kodenota
                    // takes the Kode of the last row. If the entry is null, Trim throws into the
                    // inner catch, isSimpan stays false and the default message is shown.
                    if (status.Equals("EDITSPK"))
                    {
                        isSimpan = false;
                        try
                        {
                            Dictionary<string, string> pars = new Dictionary<string, string>();
                            pars.Add("params[0]", "" + entryKodeSPK.Text.Trim());
                            var resp = await WebService.PostApiLoad<FollowUP>("CEKNOTASPK", pars, false);
                            if (WebService.pesan.ToLower().Equals("success"))
                            {
                                Global.ShowLog("Customer : " + resp.result.Count);
                                if (resp.result.Count > 0)
                                {
                                    isSimpan = true;
                                    foreach (FollowUP cust in resp.result)
                                    {
                                        kodenota = cust.Kode;
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                    // Cancellation is allowed only when MelsaFen.App.isAdmin is set.
                    if (status.Equals("BATALSPK") && !MelsaFen.App.isAdmin)
                    {
                        isSimpan = false;
                        pesan = "Hanya admin yang bisa melakukan pembatalan.";
                    }

                    if (isSimpan)
                    {
                        string operatorKode = MelsaFen.App.staffLogin.UserName;
                        string[] nameOperator = operatorKode.Split('@');
                        // The row key is the user name before '@' plus a timestamp down to
                        // ten-thousandths of a second. For example "op1@host" gives "op1_"
                        // followed by 18 digits.
                        var timeNow = DateTime.Now.ToString("yyyyMMddHHmmssffff", CultureInfo.InvariantCulture);
                        var kodeAcak = nameOperator[0] + "_" + timeNow;
                        // Edits store the literal "SPK", while cancellation stores the chosen
                        // item's display text, "PEMBATALAN SPK".
                        string statusAcak = status.Equals("EDITSPK") ? "SPK" : radioAction.TextSelected;
                        // Writes a history row whose Status is always the selected display text,
                        // even when editing.
                        string query = " INSERT INTO DetailStatusCust (Kode,Tgl,Status,Keterangan,KodeCust,CreateBy,Operator) "
                                + " VALUES ('" + escapeSql(kodeAcak) + "',GETDATE(),'" + escapeSql(radioAction.TextSelected) + "','" + escapeSql(entryKeterangan.Text) + "','" + escapeSql(kodePelanggan) + "','" + escapeSql(operatorKode) + "','" + escapeSql(operatorKode) + "') ";

                        // This must run before the MasterCustomer update, because it appends the
                        // current m.NotaSPK to the new row's Keterangan before that column is
                        // overwritten. When editing it also appends the new code.
                        query = query + "  UPDATE d"
                        + "   SET d.Keterangan = d.Keterangan +' Nota:'+m.NotaSPK " + (status.Equals("EDITSPK") ? "+' Menjadi:" + escapeSql(kodenota) + "'" : "")
                        + "  FROM DetailStatusCust d JOIN MasterCustomer m on (m.Kode=d.KodeCust)"
                        + "   WHERE d.Kode = '" + escapeSql(kodeAcak) + "'";

                        // When editing, NotaSPK is set to the verified code. When cancelling, it
                        // is cleared.
                        query = query + " UPDATE MasterCustomer SET Status='" + escapeSql(statusAcak) + "', TglEntry =GETDATE() , TanggalStatus = GETDATE() "
                        + (status.Equals("EDITSPK") ? ",NotaSPK = '" + escapeSql(kodenota) + "' " : ",NotaSPK =''")
                        + " WHERE Kode = '" + escapeSql(kodePelanggan) + "' ";

                        // The whole three-statement batch goes through getQueryMasterCommit and is
                        // sent as one post.
                        string sqlQuery = WebService.getQueryMasterCommit(query);

                        var resp = await WebService.PostData<ResponseMain>(1, sqlQuery, "");
                        // WebService.pesan and resp.status must both report success. A null resp
                        // throws into the outer catch.
                        if (WebService.pesan.ToLower().Equals("success") && resp.status.ToLower().Equals("true"))
                        {
                            Global.ShowLog("Sukses Simpan ");
                            StaticItems.adaFolllowUpBaru = true;
                            StaticItems.adaPerubahanDetailCust = true;
                            await DisplayAlert("Success", "Sukses " + (status.Equals("EDITSPK") ? "Update SPK" : "Batal SPK"), "Oke");
                            try
                            {
                                // The page is popped only after the success alert is dismissed.
                                await Navigation.PopAsync();
                            }
                            catch
                            {

                            }
                        }
                        else
                        {
                            Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + resp.pesan);
                            await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                        }
                    }
                    else
                    {
                        // Shows either the default "SPK not registered" text or the admin-only
                        // message, whichever set isSimpan to false.
                        await DisplayAlert("Info", pesan, "Ok");
                    }
                }
                catch (Exception)
                {
                    await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                }
            }
        }
    }
}
