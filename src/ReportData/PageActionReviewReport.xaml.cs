/*
 * Shows a list of report items for review and, when enabled, adds a toolbar button that, after a
 * Yes/No confirmation, posts the chosen action to the detailReportAction endpoint. The caller must
 * set action and Kode before the button is pressed, because the click handler passes them straight
 * to runAction. GetErrMessage turns server error text into a user message. On success the page
 * sets the shared report refresh flag and pops itself.
 */
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.ReportData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageActionReviewReport : ContentPage
    {
        public PageActionReviewReport(List<ModelUmum> listdata, bool useAction = true,string actionName="Accept")
        {
            InitializeComponent();
            ErrMessageList = new List<ModelUmum>();
            try
            {
                // Walks the caller's list backwards so RemoveAt never shifts an entry not yet
                // checked. Items whose Urutan is zero or negative are dropped, while one that
                // cannot be converted throws, is swallowed by the inner catch, and stays.
                for (int d = listdata.Count - 1; d >= 0; d--)
                {
                    try
                    {
                        if (Convert.ToInt32(listdata[d].Urutan) <= 0)
                        {
                            listdata.RemoveAt(d);
                        }
                    } catch
                    {

                    }
                }
            } catch
            {

            }
            // For example, Urutan values 2, 0, 1 end up shown as 1, 2 once the zero is removed.
            listdata.Sort((a, b) => { return a.Urutan.CompareTo(b.Urutan); });
            listReview.ItemsSource = listdata;
            Title = "Review Action";
            // With useAction false no toolbar item is added, so the page only displays the list.
            if (useAction)
            {
                ToolbarItem toolbarItemAdd = new ToolbarItem();
                toolbarItemAdd.Text = actionName;
                toolbarItemAdd.Clicked += ToolbarAccept_Clicked;
                ToolbarItems.Add(toolbarItemAdd);
            }
        }

        public ModelUmum action { get; set; }
        public string Kode { get; set; }
        private async void ToolbarAccept_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await DisplayAlert("Confirm", "Are you sure with this action?", "Yes", "No"))
                {
                    runAction(action, Kode);
                }
            }
            catch
            {
            }
        }
        public List<ModelUmum> ErrMessageList { get; set; }
        /// <summary>
        /// If ErrMessageList has entries, the first whose Kode occurs inside pesan supplies its
        /// Keterangan, so pesan "E12 invalid" with Kode "E12" yields that entry's text. With no
        /// match the generic text is returned, and StaticItems is not consulted. Only an empty list
        /// falls through to StaticItems.getErrMessage, whose result is used if non-empty.
        /// </summary>
        public string GetErrMessage(string pesan)
        {
            string errMessage = "Some Proses Failed, Please Submit again!";
            try
            {
                if (ErrMessageList.Count > 0)
                {
                    foreach (var each in ErrMessageList)
                    {
                        if (pesan.Contains(each.Kode))
                        {
                            errMessage = each.Keterangan;
                            break;
                        }
                    }
                    return errMessage;
                }
                string temp = StaticItems.getErrMessage(pesan, 1, "");
                if (StaticItems.CekNotEmpty(temp))
                {
                    errMessage = temp;
                }
            }
            catch
            {

            }
            return errMessage;

        }
        public async void runAction(ModelUmum data, string IDData = "")
        {
            // The loading dialog stays up until the using block ends, which is after every alert
            // and the page pop.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> kv = new Dictionary<string, string>();
                    kv.Add("kode", data.Kode);
                    kv.Add("token", "YOUR_API_TOKEN");
                    kv.Add("params[0]", IDData);
                    kv.Add("kodestaff", MelsaFen.App.StaffLogin.KodeStaff);
                    kv.Add("username", MelsaFen.App.StaffLogin.UserName);

                    var result = await WebService.PostApiURL<ResponseMain>("detailReportAction", kv);
                    // Both the transport message and the response status must match, compared
                    // case-insensitively; anything else goes to the error path.
                    if (WebService.pesan.ToLower().Equals("success") && result.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog("Sukses Simpan ");
                        StaticItems.refreshDataReport = true;
                        await DisplayAlert("Success", "Success!", "Oke");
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
                        string temp = GetErrMessage(result.pesan);
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + result.pesan);
                        await DisplayAlert("Info", temp, "Oke");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception lands here, including one thrown when action or the response
                    // is null, and shows the same text GetErrMessage uses as its default.
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + ex.Message);
                }
            }
        }
    }
}
