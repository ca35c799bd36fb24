/*
 * Lets the user edit a customer's phone, address and region fields and writes them back with an
 * SQL UPDATE posted through WebService. Focusing the city, kecamatan or kelurahan entry sets
 * PageLoad to the level being picked and calls ShowOtherAnswer with a parent code. ShowOtherAnswer
 * posts to "WILAYAH", fills a DialogSearchList popup and routes the picked item to DataSelected,
 * which stores that level's code and clears the codes below it. Submit checks the input and asks
 * for confirmation, then simpanPhoneAddress builds and sends the query.
 */
using TalsaVex.Dialog;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using MelsaFen;
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.DetailView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageUpdatePhoneAndAddress : ContentPage
    {
        Customer custData;
        DialogSearchList popupType;
        /// <summary>
        /// PageLoad indexes JudulDialog and tells DataSelected which entry and code to fill; every
        /// focus handler sets it before calling ShowOtherAnswer.
        /// </summary>
        public int PageLoad { get; set; } = 2;
        // Provinsi(1), Kota(2), Kecamatan(3), Kelurahan(4)        
        public string[] JudulDialog = new string[] { "", "Provinsi", "Kota", "Kecamatan", "Kelurahan", "", "", "", "", "" };
        public PageUpdatePhoneAndAddress(Customer cust = null)
        {
            InitializeComponent();
            Title = "Update Phone and Address";
            custData = cust;
            entryCustPhone.Keyboard = Keyboard.Telephone;
            entryCustPhone.Text = custData.NoTelpn;
            entryCustAddress.Text = custData.Alamat;
            entryCustKelurahan.Text = custData.Kelurahan;
            entryCustKecamatan.Text = custData.Kecamatan;
            entryCustCity.Text = custData.Kota;
            entryCustPropinsi.Text = custData.Propinsi;


            // The city list is always requested with the literal "2" as its parent code.
            entryCustCity.Focused += (s, e) => {
                PageLoad = 2;
                ShowOtherAnswer("2");
            };

            entryCustKecamatan.Focused += (s, e) => {
                // With Kode_Kota empty this falls back to the city list (PageLoad 2); otherwise it
                // lists kecamatan under Kode_Kota (PageLoad 3).
                PageLoad = string.IsNullOrEmpty(Kode_Kota) ? 2 : 3;
                ShowOtherAnswer(PageLoad == 2 ? "2" : Kode_Kota);
            };

            entryCustKelurahan.Focused += (s, e) =>
            {
                // Example: Kode_Kota "X" and Kode_Kecamatan "" give PageLoad 3, so the popup lists
                // kecamatan under "X" and the pick lands in entryCustKecamatan rather than
                // kelurahan.
                PageLoad = string.IsNullOrEmpty(Kode_Kota) ? 2 : string.IsNullOrEmpty(Kode_Kecamatan) ? 3 : 4;
                ShowOtherAnswer(PageLoad == 2 ? "2" : PageLoad == 3 ? Kode_Kota : Kode_Kecamatan);
            };
        }
        /// <summary>
        /// These codes start empty even when the entries are prefilled from the customer, so the
        /// first kecamatan or kelurahan focus goes back to the city list.
        /// </summary>
        public string Kode_Kota = "";
        public string Kode_Kecamatan = "";
        public string Kode_kelurahan = "";
        /// <summary>
        /// Only the fetch sits inside the try; on failure the alert names the level from
        /// JudulDialog[PageLoad] and no popup is shown.
        /// </summary>
        public async void ShowOtherAnswer(string kode = "")
        {
            List<DataPopup> data = new List<DataPopup>();

            try
            {
            // The loading indicator closes when this block ends, before the popup is pushed or the
            // alert is shown.
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                var parameterPost = new Dictionary<string, string> {
                    { "params[0]", kode },
                };

                var respons = await WebService.PostApiLoad<Jawaban>("WILAYAH", parameterPost);
                // Each result item becomes a DataPopup of its Kode and Keterangan.
                foreach (var item in respons.result)
                {
                    data.Add(new DataPopup(item.Kode, item.Keterangan, true));
                }
            }
            }
            catch (Exception)
            {
                await DisplayAlert("Info", "Gagal memuat data " + JudulDialog[PageLoad] + "!", "Ok");
                return;
            }

            // A new popup is built on each call, and DataSelected is subscribed to that instance
            // only.
            popupType = new DialogSearchList(data);
            popupType.HasSystemPadding = true;
            popupType.TitleView = "Select " + JudulDialog[PageLoad];
            popupType.CallbackEvent += DataSelected;
            await PopupNavigation.Instance.PushAsync(popupType);
        }

        /// <summary>
        /// Value goes to the entry text and Kode to the matching code field. Picking a higher level
        /// clears the lower codes, so a later focus cannot use a stale child code as a parent.
        /// </summary>
        private void DataSelected(object sender, DataPopup e)
        {
            string tempCheck = e.Value;
            string kode = e.Kode;
            // PageLoad is read at selection time; any value other than 2, 3 or 4 changes nothing.
            if (PageLoad == 2)
            {
                entryCustCity.Text = tempCheck;
                Kode_Kota = kode;
                Kode_Kecamatan = "";
                Kode_kelurahan = "";
            }
            else if (PageLoad == 3)
            {
                entryCustKecamatan.Text = tempCheck;
                Kode_Kecamatan = kode;
                Kode_kelurahan = "";
            }
            else if (PageLoad == 4)
            {
                entryCustKelurahan.Text = tempCheck;
                Kode_kelurahan = kode;
            }
        }

        //Kembali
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
        //Simpan
        private async void OnButtonSubmit_Clicked(object sender, EventArgs e)
        {
            // Phone and address must contain a non-whitespace character; the region fields are
            // optional.
            if (notNull(entryCustAddress.Text) && notNull(entryCustPhone.Text))
            {
                // An address of 255 or more characters is rejected, so 254 is the longest
                // accepted.
                if(entryCustAddress.Text.Length >= 255)
                {
                    await DisplayAlert("Warning", "Data Alamat terlalu panjang", "Ok");
                    return;
                }

                bool diSave = await DisplayAlert("Confirm", "Apakah anda ingin mengupdate pelanggan ini?", "Yes", "No");

                if (diSave)
                {
                    // Not awaited; simpanPhoneAddress shows its own success and failure alerts.
                    simpanPhoneAddress();
                }
            }
            else
            {
                await DisplayAlert("Info", "Silahkan isi input data!", "Ok");
            }
        }

        public bool notNull(string data)
        {
            // True only when the string has at least one non-whitespace character.
            return !string.IsNullOrEmpty(data) && !string.IsNullOrWhiteSpace(data);
        }

        private static string escapeSql(string data)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal, e.g. a'b
            // becomes a''b; null stays null.
            return data?.Replace("'", "''");
        }

        public async void simpanPhoneAddress()
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    // Each entry text passes through StaticItems.getDataText before quote
                    // escaping.
                    string noTelp = escapeSql(StaticItems.getDataText(entryCustPhone.Text));
                    string alamat = escapeSql(StaticItems.getDataText(entryCustAddress.Text));
                    string kelurahanCust = escapeSql(StaticItems.getDataText(entryCustKelurahan.Text));
                    string kecamatanCust = escapeSql(StaticItems.getDataText(entryCustKecamatan.Text));
                    string kotaCust = escapeSql(StaticItems.getDataText(entryCustCity.Text));
                    string propinsiCust = escapeSql(StaticItems.getDataText(entryCustPropinsi.Text));

                    string kodeUser = escapeSql(App.staffLogin.UserName);


                    // TglEntry is set by the server's GETDATE() and the row is matched on
                    // custData.Kode. Only entry texts are stored; the Kode_ fields serve only the
                    // lookups.
                    string query = "UPDATE MasterCustomer SET Operator =" +
                        "'" + kodeUser + "', TglEntry = GETDATE(), " +
                        " NoTelpn='" + noTelp + "',Alamat='" + alamat + "',Kecamatan='" + kecamatanCust + "', " +
                        " Kota='" + kotaCust + "',Propinsi='" + propinsiCust + "' , Kelurahan='" + kelurahanCust + "' " +
                        " WHERE Kode ='" + escapeSql(custData.Kode) + "'";
                    var responQuery = WebService.getQueryMasterCommit(query);
                    var data = await WebService.PostData<ResponseMain>(1, responQuery);

                    // Success needs both WebService.pesan equal to "success" and data.status equal
                    // to "true", compared case-insensitively.
                    if (WebService.pesan.ToLower().Equals("success") && data.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog("Sukses Simpan ");
                        // The flag is set before the alert and the navigation back.
                        StaticItems.adaPerubahanDetailCust = true;
                        await DisplayAlert("Success", "Sukses Simpan!", "Oke");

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
                        // Logs both the WebService message and the response message.
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + data.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }
                }
                catch (Exception e)
                {
                    // Any exception while building or posting the query ends here with the same
                    // retry alert.
                    Global.ShowLog("Gagal Simpan : " + e.Message);
                    await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                }
            }
        }
    }
}
