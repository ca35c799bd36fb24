/*
 * Edits the list of last units recorded for one customer. On construction it loads the customer's
 * saved units from the server and adds one ModelUnitView row per unit to layoutLastUnit,
 * remembering each row's key. The user can add blank rows. Before a row is added or the page is
 * submitted, rows flagged as deleted are removed, and any visible row with an empty unit blocks
 * the action. Submit turns the visible rows into one batch of UPDATE and INSERT statements, sends
 * it in a single commit request, and on success sets a static flag and closes the page.
 */
namespace TalsaVex.DetailView {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Acr.UserDialogs;
    using TalsaVex.Service;
    using TalsaVex.Service.Respons;
    using TalsaVex.Utils;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class PageEditCustUnit : global::Xamarin.Forms.ContentPage {
        
        public List<global::TalsaVex.Service.Respons.Pertanyaan> Items_soal;
        
        public List<global::TalsaVex.Service.Respons.Pertanyaan> Items_Review;
        
        public List<global::TalsaVex.Service.Respons.GroupPertanyaan> Items_GroupSoal;
        
        public List<global::TalsaVex.Service.Respons.GroupPertanyaan> Master_GroupSoal;
        
        public int counterSOal;
        
        /// <summary>
        /// Customer being edited. Loading and submitting both read its Kode, so a null customer
        /// leads to an exception that is caught and leaves the list empty.
        /// </summary>
        private global::TalsaVex.Service.Respons.Customer custData;

        private string status = "";

        /// <summary>
        /// kodeUnit of every row loaded from the server, so a new row's generated key never reuses
        /// one of these keys.
        /// </summary>
        private HashSet<string> loadedUnitKeys = new HashSet<string>();
        
        /// <summary>
        /// ShowDataUnit is async void, so the constructor returns before the units have loaded.
        /// </summary>
        public PageEditCustUnit(Customer cust = null) {
            this.InitializeComponent();
            this.Title = "Follow UP";
            this.custData = cust;
            this.counterSOal = 0;
            this.Items_soal = new List<Pertanyaan>();
            this.Items_Review = new List<Pertanyaan>();
            this.Items_GroupSoal = new List<GroupPertanyaan>();
            this.Master_GroupSoal = new List<GroupPertanyaan>();
            this.ShowDataUnit();
        }
        
        /// <summary>
        /// Returning false leaves the back press unhandled here, so the default back navigation
        /// still runs.
        /// </summary>
        protected override bool OnBackButtonPressed() {
            return false;
        }
        
        /// <summary>
        /// A new blank row is added only when no visible row is incomplete. Any exception is
        /// swallowed.
        /// </summary>
        private void OnBtnAddUnit_Clicked(object sender, System.EventArgs e) {
            try {
                if ((this.cekAdaDataKosongLastUnit() == false)) {
                    this.layoutLastUnit.Children.Add(new ModelUnitView(false));
                }
                else {
                    this.DisplayAlert("Info", "Ada unit yang masih kosong, silahakan di lengkapi atau di hapus.", "OK");
                }
            }
            catch {
            }
        }
        
        /// <summary>
        /// Works in two passes. The first removes rows marked deleted. The second returns true as
        /// soon as a visible row reports an empty unit.
        /// </summary>
        public bool cekAdaDataKosongLastUnit() {
            bool flag = false;
            try {
                try {
                    // Runs from the last child back to the first, so RemoveAt does not shift the
                    // indices of rows not yet checked.
                    for (int i = (this.layoutLastUnit.Children.Count - 1); (i >= 0); i--) {
                        if (((ModelUnitView)(this.layoutLastUnit.Children[i])).isDeleted) {
                            this.layoutLastUnit.Children.RemoveAt(i);
                        }
                    }
                }
                catch {
                }
                // Hidden rows are skipped, so they never block adding or submitting.
                foreach (View v in this.layoutLastUnit.Children) {
                    if ((v.IsVisible && ((ModelUnitView)(v)).isHasEmptyUnit)) {
                        flag = true;
                        break;
                    }
                }
            }
            catch {
            }
            return flag;
        }
        
        private void OnButtonBack_Clicked(object sender, System.EventArgs e) {
            this.Navigation.PopAsync();
        }
        
        private async void OnButtonSubmit_Clicked(object sender, System.EventArgs e) {
            try {
                if ((this.cekAdaDataKosongLastUnit() == false)) {
                    string namastf = MelsaFen.App.staffLogin.UserName;
                    string str = "";
                    // Counter that builds new keys of the form customer Kode, underscore, number.
                    int no = 1;
                    foreach (View v in this.layoutLastUnit.Children) {
                        if (v.IsVisible) {
                            ModelUnitView unitview = ((ModelUnitView)(v));
                            // A row with a non-blank kodeUnit already exists on the server, so it
                            // is updated by that key. Its entry time comes from the server's
                            // getdate().
                            if (this.notNull(unitview.kodeUnit)) {
                                str += ((((((((((" UPDATE DetailCustLastUnit SET Model = \'" + this.escapeSql(unitview.model)) 
                                                + "\' ,Keterangan = \'") 
                                                + this.escapeSql(unitview.unit)) 
                                                + "\' , TahunUnit = \'") 
                                                + this.escapeSql(unitview.tahunUnit)) 
                                                + "\' , Operator = \'") 
                                                + this.escapeSql(namastf)) 
                                                + "\', TglEntry=getdate() WHERE Kode = \'") 
                                                + this.escapeSql(unitview.kodeUnit)) 
                                                + "\'  ");
                            }
                            else {
                                // Moves past numbers already used by loaded keys. Example: loaded
                                // keys C_1 and C_3, with one new row first, gives the new row C_2.
                                while (this.loadedUnitKeys.Contains(this.custData.Kode + "_" + no.ToString())) {
                                    no = (no + 1);
                                }
                                // New rows store the staff user name as both creator and operator.
                                str += (((((((((((" INSERT INTO DetailCustLastUnit " +
                                                " (Kode,KodeCust,Model,Keterangan,TahunUnit,CreateBy,Operator) " +
                                                " VALUES ('") 
                                                + this.escapeSql(this.custData.Kode)) 
                                                + ("_" + no.ToString())) 
                                                + ("\',\'" + this.escapeSql(this.custData.Kode))) 
                                                + ("\',\'" + this.escapeSql(unitview.model))) 
                                                + ("\',\'" + this.escapeSql(unitview.unit))) 
                                                + ("\',\'" + this.escapeSql(unitview.tahunUnit))) 
                                                + ("\',\'" + this.escapeSql(namastf))) 
                                                + ("\',\'" + this.escapeSql(namastf))) 
                                                + "\') "));
                            }
                            // Increments for every visible row, updated or inserted, so one pass
                            // never produces the same number twice.
                            no = (no + 1);
                        }
                    }
                    // The loading dialog stays open until the request finishes and the using block
                    // disposes it.
                    using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null)) {
                        Global.ShowLog(("Query : " + str));
                        // All statements are sent together in one commit request.
                        string url = WebService.getQueryMasterCommit(str);
                        ResponseMain resp = await WebService.PostData<ResponseMain>(1, url, "");
                        // Saving counts as successful only when WebService.pesan is "success" and
                        // resp.status is "true", compared case-insensitively.
                        if ((WebService.pesan.ToLower().Equals("success") && resp.status.ToLower().Equals("true"))) {
                            Global.ShowLog("Sukses Simpan ");
                            // Static flag that other code can read to see that this customer's
                            // units changed.
                            StaticItems.adaEditUnitCust = true;
                            await this.DisplayAlert("Success", "Success Update Data!", "Oke");
                            // A failure while popping the page is ignored, because the data is
                            // already saved.
                            try {
                                await this.Navigation.PopAsync();
                            }
                            catch {
                            }
                        }
                        else {
                            Global.ShowLog((("Gagal Simpan : " + WebService.pesan) 
                                            + (" <> " + resp.pesan)));
                            await this.DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                        }
                    }
                }
                else {
                    await this.DisplayAlert("Info", "Ada unit yang masih kosong, silahakan di lengkapi atau di hapus.", "OK");
                }
            }
            catch {
                // Any exception, whether in building or in sending, gives the same retry message.
                await this.DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
            }
        }
        
        /// <summary>
        /// True only for a string with at least one non-whitespace character; null, "" and "  "
        /// return false.
        /// </summary>
        public bool notNull(string data) {
            return ((string.IsNullOrEmpty(data) == false) 
                        && (string.IsNullOrWhiteSpace(data) == false));
        }

        /// <summary>
        /// Null becomes an empty string, and each single quote is doubled so it stays inside the
        /// SQL literal. Example: O'Neil becomes O''Neil.
        /// </summary>
        private string escapeSql(string data) {
            return (data == null) ? "" : data.Replace("'", "''");
        }
        
        /// <summary>
        /// Requests LASTUNITCUST with the customer's Kode as params[0]. Each result becomes a
        /// ModelUnitView(true) filled by UpdateData, and its key is recorded before the row is
        /// added.
        /// </summary>
        public async void ShowDataUnit() {
            try {
                // Loading runs only when the layout has at most one child.
                if ((this.layoutLastUnit.Children.Count() <= 1)) {
                    using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null)) {
                        global::System.Collections.Generic.Dictionary<string, string> postParameter = new Dictionary<string, string>() {
                                {
                                    "params[0]",
                                    this.custData.Kode}};
                        global::TalsaVex.Service.Respons.Jawaban resulttgkjwb = await WebService.PostApiLoad<Jawaban>("LASTUNITCUST", postParameter, false);
                        // If an exception occurs partway through, the rows added so far stay and
                        // the rest are dropped silently.
                        foreach (Jawaban silst in resulttgkjwb.result) {
                            ModelUnitView model = new ModelUnitView(true);
                            model.UpdateData(silst);
                            this.loadedUnitKeys.Add(model.kodeUnit);
                            this.layoutLastUnit.Children.Add(model);
                        }
                    }
                }
            }
            catch {
            }
        }
    }
}
