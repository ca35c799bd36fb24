/*
 * Shows a paged, searchable grid of customers awaiting follow-up, narrowed by a status picker,
 * with row buttons that open detail, follow-up, booking or discount pages. Work starts in
 * OnAppearing. On first appearance, getStatus loads the column settings and the status list, taken
 * from the shared StaticItems cache or the STATUSCUST service, fills the picker and then calls
 * LoadData; later appearances call LoadData directly. LoadData fetches OUTSTANDINGFOLLOWUP for the
 * current statusLoad, keeps every row in ListDataMaster and the visible rows in ListDataReport,
 * which the search tap rebuilds and the sort command reorders. Row buttons read the customer Kode
 * from the clicked button's ClassId and send MessagingCenter messages, fetching the customer from
 * the PELANGGAN service when ListCustomer does not already hold it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.InkML;
using TalsaVex.DetailView;
using TalsaVex.PageBooking;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Unit;
using TalsaVex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.MainView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageFollowUPCustomerNew : ContentPage
    {
        /// <summary>
        /// Pager added under the grid in the constructor; it gets ListDataReport as ItemsSource
        /// after each load or search and is passed to FilterSort along with it.
        /// </summary>
        DataGridPagination<ReportList> footerGrid;
        /// <summary>
        /// ListCustomer caches customers by Kode, filled by the detail and booking buttons and by
        /// LoadData2; ListMasterCustomer is filled only by LoadData2. OnAppearing clears both when
        /// StaticItems.refreshDataReport is set.
        /// </summary>
        public List<Customer> ListCustomer, ListMasterCustomer;
        /// <summary>
        /// ListDataMaster holds every data row of the last load; ListDataReport is the subset shown
        /// now, rebuilt from the master by the search tap. Both instances are cleared and refilled
        /// in place, never replaced.
        /// </summary>
        public List<ReportList> ListDataReport, ListDataMaster;
        /// <summary>
        /// Picker source: the entry built from newKeterangan comes first, then the other statuses,
        /// then an "ALL" entry when newKeterangan is not ALL.
        /// </summary>
        public List<Jawaban> Items_Status;
        /// <summary>
        /// Stays false until getStatus finishes without error; while it is false, each OnAppearing
        /// runs getStatus again instead of LoadData.
        /// </summary>
        public bool sudahLoadStatus = false;
        List<ModelUmum> listAction, listColumnWidth, ListFilterData;
        public List<string> listColumnHide, listColumnNormal;
        public DataGridSettingColumn setting;
        /// <summary>
        /// Status code sent as params[0] to OUTSTANDINGFOLLOWUP; "%" means all statuses, and a
        /// picker choice of "all" (any case) is mapped to it.
        /// </summary>
        public string statusLoad = "";
        public int defWidthColumn = 200;
        public string defFilterData = "";
        
        /// <summary>
        /// Initial status: it becomes the first picker entry, and fetched statuses with the same
        /// Kode are dropped so it appears only once.
        /// </summary>
        public string newKeterangan { get; set; } = "ALL";

        public PageFollowUPCustomerNew(string dataPicker = "ALL")
        {
            InitializeComponent();
            Title = "Follow UP";
            // Starts with all statuses, so the first load is unfiltered until the picker selects
            // something else.
            statusLoad = "%";
            ListCustomer = new List<Customer>();
            ListMasterCustomer = new List<Customer>();
            ListDataReport = new List<ReportList>();
            ListDataMaster = new List<ReportList>();
            Items_Status = new List<Jawaban>();
            listAction = new List<ModelUmum>();
            listColumnWidth = new List<ModelUmum>();
            ListFilterData = new List<ModelUmum>();
            listColumnHide = new List<string>() { "Kode", "NamaSales", "SUdahPengajuanDiskon" };
            listColumnNormal = new List<string>();

            // Sorting reorders only ListDataReport, the rows currently filtered, and shows them
            // again through footerGrid.
            dataGridFollowUp.ActionSort = new Command((s) => {
                dataGridFollowUp.FilterSort(ListDataReport, (string)s, footerGrid);
            });

            dataGridFollowUp.AddHeader = new DataGridColumn { Text = "Name", BindingName = "Nama", width = 150 };
            dataGridFollowUp.AddHeader = new DataGridColumn { Text = "Status", BindingName = "Status", width = 200 };
            dataGridFollowUp.AddHeader = new DataGridColumn { Text = "Tgl Status", BindingName = "FormatedTglStatus", width = 150 };
            dataGridFollowUp.AddHeader = new DataGridColumn { Text = "Tgl FollowUP", BindingName = "FormatedTglFU", width = 150 };
            // Tapping the phone cell dials the number held in the button's ClassId (see
            // actionCallPhone_Clicked).
            dataGridFollowUp.AddHeader = new DataGridColumn { Text = "No Telpn", BindingName = "NoTelpn", BindingID = "NoTelpn", type = TypeCell.TextClicked
            , Clicked = actionCallPhone_Clicked};
            // The three button columns are added by actionDefButton. Each binds Column1, and their
            // handlers read the customer Kode from the clicked button's ClassId.
            setting = new DataGridSettingColumn("FOLLOWUPCUST", 1);
            setting.dataGrid = dataGridFollowUp;
            setting.actionDefButton = new Command((s) => {
                dataGridFollowUp.AddHeader = new DataGridColumn { Text = "Detail", BindingName = "Column1", width = 100, type = TypeCell.Button, Clicked = OnButtonDetailClicked };
                dataGridFollowUp.AddHeader = new DataGridColumn { Text = "FollowUp", BindingName = "Column1", width = 100, type = TypeCell.Button, Clicked = OnButtonFUClicked };
                dataGridFollowUp.AddHeader = new DataGridColumn { Text = "Booking", BindingName = "Column1", width = 100, type = TypeCell.Button, Clicked = OnButtonBookingClicked };
            });

            footerGrid = new DataGridPagination<ReportList>(dataGridFollowUp);
            layoutUtama.Children.Add(footerGrid);
            newKeterangan = dataPicker;
            var searchTap = new TapGestureRecognizer();
            searchTap.Tapped += ActionSearch_Tapped;
            searchAction.GestureRecognizers.Add(searchTap);
        }
        /// <summary>
        /// Shows the status count and the requested value, then selects the picker entry whose
        /// Keterangan equals dataPicker. There is no break, so with duplicates the last match wins;
        /// with no match the selection stays as it was.
        /// </summary>
        private void loadFromCustom(string dataPicker) {
            try
            {
                DisplayAlert("hey", Items_Status.Count.ToString() + " " + dataPicker, "oke");
                for (int i = 0; i < Items_Status.Count; i++) { 
                    Global.ShowLog("data item " + Items_Status[i].Keterangan);
                    if (Items_Status[i].Keterangan == dataPicker) {
                        pickerStatus.SelectedIndex = i;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Filters on the client without a new request. An empty search box becomes "%", which
        /// copies every master row; otherwise only rows whose CekFilter accepts the text are kept.
        /// For example, 50 master rows with 3 matches leave 3 rows and hide the no-data layout.
        /// </summary>
        void ActionSearch_Tapped(object sender, EventArgs e)
        {
            try
            {
                string strCari = searchData.Text;
                if (!StaticItems.CekNotEmpty(strCari)) { strCari = "%";  }
                ListDataReport.Clear();
                foreach (var data in ListDataMaster) {
                    if (strCari.Equals("%"))
                    {
                        ListDataReport.Add(data);
                    }
                    else if (data.CekFilter(strCari))
                    {
                        ListDataReport.Add(data);
                    }
                }
                // Reassigned after the in-place refill so the pager picks up the new contents.
                footerGrid.ItemsSource = ListDataReport;
                layoutNoData.IsVisible = ListDataReport.Count <= 0;
            }catch { }
        }

        void actionCallPhone_Clicked(object sender, EventArgs e)
        {
            string result = ((Button)sender).ClassId;
            Global.ShowLog("Call : " + result);
            StaticItems.CallNumber(result, "");
        }

        /// <summary>
        /// Looks up the customer by Kode in ListCustomer first and calls the PELANGGAN service only
        /// when it is missing or has an empty Kode. Every fetched customer is appended to the cache
        /// and the last one becomes cust, which is sent with "LoadCustDetail". Fetch errors are
        /// swallowed, so cust is sent as found.
        /// </summary>
        private async void OnButtonDetailClicked(object sender, EventArgs e)
        {
            var result = ((Button)sender).ClassId;
            Global.ShowLog("Data : " + result);
            Customer cust = ListCustomer.Where(arg => arg.Kode == result)
                            .FirstOrDefault();
            if (string.IsNullOrEmpty(cust?.Kode))
            {
                using (var d = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    try
                    {
                        Dictionary<string, string> value = new Dictionary<string, string>();
                        value.Add("params[0]", result);
                        Customer resultServ = await WebService.PostApiLoad<Customer>("PELANGGAN", value);
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            Global.ShowLog("GETCUST : " + resultServ.result.Count.ToString());
                            if (resultServ.result.Count > 0)
                            {
                                foreach (Customer dcust in resultServ.result)
                                {
                                    cust = dcust;
                                    ListCustomer.Add(dcust);
                                }
                            }
                        }
                    }
                    catch { }
                }
            }
            try
            {
                MessagingCenter.Send<Customer>(cust, "LoadCustDetail");
            }
            catch (Exception) { }
        }
        private void OnButtonFUClicked(object sender, EventArgs e)
        {
            var result = ((Button)sender).ClassId;
            Global.ShowLog("Data : " + result);
            try
            {
                MessagingCenter.Send<ContentPage>(new PageAddFollowUp(result), "LoadPage");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Resolves the customer the same way as OnButtonDetailClicked, then opens PageAddBooking
        /// with a new Booking filled with the customer's name and phone. If no customer was
        /// resolved, the fill step throws and is swallowed, so the page opens with an empty
        /// Booking.
        /// </summary>
        private async void OnButtonBookingClicked(object sender, EventArgs e)
        {
            var result = ((Button)sender).ClassId;
            Global.ShowLog("Data : " + result);
            Customer cust = ListCustomer.Where(arg => arg.Kode == result)
                            .FirstOrDefault();
            if (string.IsNullOrEmpty(cust?.Kode))
            {
                using (var d = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    try
                    {
                        Dictionary<string, string> value = new Dictionary<string, string>();
                        value.Add("params[0]", result);
                        Customer resultServ = await WebService.PostApiLoad<Customer>("PELANGGAN", value);
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            Global.ShowLog("GETCUST : " + resultServ.result.Count.ToString());
                            if (resultServ.result.Count > 0)
                            {
                                foreach (Customer dcust in resultServ.result)
                                {
                                    cust = dcust;
                                    ListCustomer.Add(dcust);
                                }
                            }
                        }
                    }
                    catch { }
                }
            }
            Booking b = new Booking();
            try
            {
                b.NamaBooking = cust.Nama;
                b.NoTelpn = cust.NoTelpn;
            }
            catch { }
            try
            {
                MessagingCenter.Send<ContentPage>(new PageAddBooking(b, false), "LoadPage");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Uses only the cached ListCustomer, with no service lookup; the second argument is true
        /// when SudahPengajuanDiskon is "0". If the Kode is not cached, cust is null, the call
        /// throws and no page is sent.
        /// </summary>
        private void OnButtonDiskonClicked(object sender, EventArgs e)
        {
            var result = ((Button)sender).ClassId;
            Global.ShowLog("Data : " + result);
            Customer cust = ListCustomer.Where(arg => arg.Kode == result)
                            .FirstOrDefault();
            
            try
            {
                MessagingCenter.Send<ContentPage>(new PagePengajuanDiskon(cust , cust.SudahPengajuanDiskon.Equals("0")), "LoadPage");
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Reloads only when the mapped choice differs from statusLoad, so choosing "ALL" while
        /// statusLoad is already "%" sends no request.
        /// </summary>
        void SelectedValue_Changed(object sender, EventArgs e) {
            try
            {
                Jawaban Selection = (Jawaban)pickerStatus.SelectedItem;
                string sSelection = Selection.Keterangan;
                if (sSelection.ToLower().Equals("all")) { sSelection = "%"; }
                if (!sSelection.Equals(statusLoad))
                {
                    statusLoad = sSelection;
                    LoadData(true);
                }
            }
            catch { }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Global.ShowLog("Refresh Report : " + StaticItems.refreshDataReport.ToString());
            try
            {
                // The flag is cleared first, so the refresh runs once per setting. Emptying the
                // customer caches makes later detail and booking taps fetch customers from the
                // service again.
                if (StaticItems.refreshDataReport)
                {
                    StaticItems.refreshDataReport = false;
                    ListCustomer.Clear();
                    setting.ListCustomer.Clear();
                    ListMasterCustomer.Clear();
                    Global.ShowLog("Jumlah Data : " + setting.ListCustomer.Count().ToString());
                }
            }catch { }
            // On first appearance, getStatus itself ends with LoadData(true); after that, each
            // appearance reloads the rows.
            if (!sudahLoadStatus)
            {
                getStatus();
            }
            else
            {
                LoadData(true);
            }
        }

        /// <summary>
        /// Builds the picker list in this order: the entry for newKeterangan, the fetched or cached
        /// statuses except the one whose Kode equals newKeterangan, then an "ALL" entry unless
        /// newKeterangan is ALL in any case. For newKeterangan "ALL" the list is ALL followed by
        /// every status; for "Hot" it is Hot, the other statuses, then ALL.
        /// </summary>
        public async void getStatus()
        {
            Jawaban allstatus = new Jawaban() { Kode = newKeterangan, Keterangan = newKeterangan , NextProses = newKeterangan};
            bool adaErrorLoad = false;
            // Preselects newKeterangan only if the list is already filled; on the first call it is
            // empty and nothing happens here.
            if (newKeterangan != "")
            {
                if (Items_Status.Count > 0)
                {
                    for (int i = 0; i < Items_Status.Count; i++)
                    {
                        if (Items_Status[i].Keterangan == newKeterangan)
                        {
                            pickerStatus.SelectedIndex = i;
                        }
                    }
                }
            }
            using (var d = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    // Column settings load before the statuses; a failure here is ignored and does
                    // not bring up the retry prompt.
                    await setting.LoadData();
                }
                catch { }
                try
                {
                    // The status list is shared through StaticItems.Items_Status, so the service
                    // is called only when that cache is empty.
                    if (StaticItems.Items_Status.Count <= 0)
                    {
                        Jawaban GetConfirmStatus = await WebService.PostApiLoad<Jawaban>("STATUSCUST");
                        // A non-success reply sets the error flag; a success with zero statuses
                        // leaves Items_Status unchanged and does not count as an error.
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            Global.ShowLog("Status : " + GetConfirmStatus.result.Count.ToString());
                            if (GetConfirmStatus.result.Count > 0)
                            {
                                if (Items_Status.Count > 0) { Items_Status.Clear(); }
                                Items_Status.Add(allstatus);
                                foreach (Jawaban swt in GetConfirmStatus.result)
                                {
                                    if (swt.Kode != newKeterangan)
                                    {
                                        Items_Status.Add(swt);
                                    }
                                }
                                if (!newKeterangan.ToUpper().Equals("ALL")) { 
                                    Items_Status.Add(new Jawaban() { Kode = "ALL", Keterangan = "ALL", NextProses = "ALL" });
                                }
                                //register status
                                if (StaticItems.Items_Status.Count > 0)
                                {
                                    StaticItems.Items_Status.Clear();
                                }
                                // Entries whose Kode is exactly "ALL" are kept out of the shared
                                // cache, because the cache path below adds its own ALL entry. The
                                // newKeterangan entry is cached whenever its Kode is not "ALL".
                                foreach (Jawaban swt in Items_Status)
                                {
                                    if(!swt.Kode.Equals("ALL"))
                                        StaticItems.Items_Status.Add(swt);
                                }
                            }
                        }
                        else { adaErrorLoad = true; }
                    }
                    else
                    {
                        // Cache path: builds the same shape of list from StaticItems.Items_Status
                        // without a request.
                        if (Items_Status.Count > 0) { Items_Status.Clear(); }
                        Items_Status.Add(allstatus);
                        foreach (Jawaban swt in StaticItems.Items_Status)
                        {
                            if (swt.Kode != newKeterangan)
                            {
                                Items_Status.Add(swt);
                            }
                        }
                        if (!newKeterangan.ToUpper().Equals("ALL"))
                        {
                            Items_Status.Add(new Jawaban() { Kode = "ALL", Keterangan = "ALL", NextProses = "ALL" });
                        }
                    }
                }
                catch { adaErrorLoad = true; }

            }
            if (adaErrorLoad)
            {
                // Yes clears the list and starts getStatus again without awaiting it; No leaves
                // sudahLoadStatus false, so the next OnAppearing tries again.
                bool answer = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (answer)
                {
                    Items_Status.Clear();
                    getStatus();
                }
            }
            else
            {
                pickerStatus.ItemsSource = Items_Status;
                // Picks the first entry whose Keterangan equals statusLoad, ignoring case, and
                // falls back to index 0. With statusLoad "%" and no entry named "%", the first
                // entry, built from newKeterangan, is selected.
                int cojan = 0;
                try //nyari index data
                {
                    for (int i = 0; i < Items_Status.Count; i++)
                    {
                        if (Items_Status[i].Keterangan.ToLower().Equals(statusLoad.ToLower()))
                        {
                            cojan = i;
                            break;
                        }
                    }
                }
                catch { }
                pickerStatus.SelectedIndex = cojan;
                sudahLoadStatus = true;
                LoadData(true);
            }
        }

        /// <summary>
        /// Loads the same OUTSTANDINGFOLLOWUP data as Customer objects into ListCustomer and
        /// ListMasterCustomer rather than grid rows, and leaves the grid source alone. Its retry
        /// calls LoadData, and an exception ends it silently with no prompt.
        /// </summary>
        private async void LoadData2(bool reload = false)
        {
            bool adaErrorLoad = false;
            // The non-short-circuit | evaluates both sides; the load runs when reload is true or
            // the cache is empty.
            if (ListCustomer.Count == 0 | reload)
            {
                using (var d = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    try
                    {
                        Dictionary<string, string> value = new Dictionary<string, string>();
                        value.Add("params[0]", statusLoad);
                        Customer CustData = await WebService.PostApiLoad<Customer>("OUTSTANDINGFOLLOWUP", value);
                        
                        ListCustomer.Clear();
                        ListMasterCustomer.Clear();
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            Global.ShowLog("Customer : " + CustData.result.Count.ToString());
                            if (CustData.result.Count > 0)
                            {
                                foreach (var dataCustomer in CustData.result)
                                {
                                    ListCustomer.Add(dataCustomer);
                                    ListMasterCustomer.Add(dataCustomer);
                                }
                            }

                            layoutNoData.IsVisible = ListCustomer.Count <= 0;
                        }
                        else
                        {
                            adaErrorLoad = true;
                        }
                    }
                    catch { }
                }

                if (adaErrorLoad)
                {
                    bool answer = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                    if (answer)
                    {
                        ListCustomer.Clear();
                        LoadData();
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the rows for statusLoad. The first returned row goes to setting.addHeader as the
        /// header definition and the rest become data; for example, 11 returned rows give one
        /// header and 10 grid rows. It runs when reload is true or ListCustomer is empty. A failed
        /// reply offers a retry, while an exception is swallowed with no prompt.
        /// </summary>
        private async void LoadData(bool reload = false)
        {
            bool adaErrorLoad = false;
            if (ListCustomer.Count == 0 | reload)
            {
                using (var d = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    try
                    {
                        Dictionary<string, string> value = new Dictionary<string, string>();
                        value.Add("params[0]", statusLoad);
                        ReportList Datalist = await WebService.PostApiLoad<ReportList>("OUTSTANDINGFOLLOWUP", value, true);

                        // Both lists are emptied after the response arrives and before the success
                        // check. A failed reply therefore leaves them empty without footerGrid
                        // being reassigned.
                        ListDataReport.Clear();
                        ListDataMaster.Clear();
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            Global.ShowLog("Customer : " + Datalist.result.Count.ToString());
                            if (Datalist.result.Count > 0)
                            {
                                int itemke = 0;
                                foreach (var data in Datalist.result)
                                {
                                    if (itemke == 0)
                                    {
                                        setting.addHeader(data);
                                    }
                                    else
                                    {
                                        ListDataMaster.Add(data);
                                        ListDataReport.Add(data);
                                    }
                                    itemke++;
                                }
                            }
                            footerGrid.ItemsSource = ListDataReport;
                            layoutNoData.IsVisible = ListDataReport.Count <= 0;
                        }
                        else
                        {
                            adaErrorLoad = true;
                        }
                    }
                    catch { }
                }

                if (adaErrorLoad)
                {
                    bool answer = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                    if (answer)
                    {
                        // Clearing ListCustomer lets the reload=false call pass the
                        // ListCustomer.Count == 0 check, so the retry actually runs.
                        ListCustomer.Clear();
                        LoadData();
                    }
                }
            }
        }
    }
}
