/*
 * Loads customer report rows from a web service, either by date or by search text, and shows them
 * in a grid. The grid's column titles come from the first returned row, and each row gets Detail,
 * Booking and, with access, Ajukan Diskon buttons. Each button reads the row's Kode from its
 * ClassId and looks for that customer in ListCustomer, fetching it from the PELANGGAN endpoint
 * when it is not cached, then hands it to another page through MessagingCenter. Shared state sits
 * in StaticItems: adaCustBaru triggers a reload in OnAppearing, and canShowPhoneAddress decides
 * whether phone and address columns are hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using TalsaVex.Utils;
using TalsaVex.Service.Respons;
            
namespace TalsaVex.MainHome
{
	public partial class PageUtamaDetail : ContentPage
	{
        /// <summary>
        /// Cache of Customer objects that the button handlers search by Kode; LoadData empties it,
        /// each handler appends any customers it fetches, and the export button writes whatever it
        /// holds.
        /// </summary>
        public List<Customer> ListCustomer;
        /// <summary>
        /// Grid rows from the last LoadData call, with the header row left out; ActionSort sorts
        /// this list.
        /// </summary>
        private List<ReportList> listData;
        /// <summary>
        /// Last date chosen in the picker; OnAppearing reloads it while the date button shows a
        /// formatted date rather than "Date".
        /// </summary>
        private DateTime lastChangeDate;

        /// <summary>
        /// Column titles to keep out of the grid; it always starts with "Kode", and isHidenColumn
        /// compares entries without regard to case.
        /// </summary>
        public List<String> listColumnHide;
        /// <summary>
        /// Starts false and is only reassigned while still false, so once SHOWALLCUSTOMER access is
        /// seen it stays true for the life of the page.
        /// </summary>
        bool showAllDataCust = false;
        /// <summary>
        /// Column settings for this grid, stored under the key "FILTERPELANGGAN"; LoadData loads it
        /// and gives it the header row.
        /// </summary>
        private DataGridSettingColumn setting;

        public PageUtamaDetail()
        {
            InitializeComponent();
            Title = "Filter Pelanggan ";
            lastChangeDate = DateTime.Now;
            // Cleared here so the first OnAppearing does not repeat the load the constructor
            // starts below.
            StaticItems.adaCustBaru = false;

            ListCustomer = new List<Customer>();
            listData = new List<ReportList>();
            listColumnHide = new List<string>();
            listColumnHide.Add("Kode");

            setting = new DataGridSettingColumn("FILTERPELANGGAN");
            setting.dataGrid = dataGridCust;
            // Action the settings object can run to add the button columns; all three bind
            // Column1, and each handler reads the button's ClassId as the customer's Kode.
            setting.actionDefButton = new Command(s =>
            {
                dataGridCust.AddHeader = new DataGridColumn()
                {
                    Text = "Detail",
                    BindingName = "Column1",
                    width = 100,
                    type = DataTypeGrid.TYPE_BUTTON,
                    Clicked = OnButtonDetailClicked
                };

                dataGridCust.AddHeader = new DataGridColumn()
                {
                    Text = "Booking",
                    BindingName = "Column1",
                    width = 100,
                    type = DataTypeGrid.TYPE_BUTTON,
                    Clicked = OnButtonBookingClicked
                };

                // The discount request button is added only when the staff has PENGAJUANDISKON
                // access.
                if (StaticItems.hasAkses("PENGAJUANDISKON"))
                {
                    dataGridCust.AddHeader = new DataGridColumn()
                    {
                        Text = "Ajukan Diskon",
                        BindingName = "Column1",
                        width = 150,
                        type = DataTypeGrid.TYPE_BUTTON,
                        Clicked = OnButtonDiskonClicked
                    };
                }
            });

            // The hide list goes to the settings object before InitColumnHeader builds the first
            // headers.
            setting.listColumnHide = listColumnHide;
            dataGridCust.InitColumnHeader();

            
            // Points the column at index 8 to the detail handler; if the grid has fewer than nine
            // columns, the exception is ignored and nothing changes.
            try
            {
                dataGridCust.Columns[8].Clicked = OnButtonDetailClicked;
            }
            catch
            {
            }

            dateChanged.DateSelected += DateSelectedChange;

            // The command parameter is the column to sort by; FilterSort works on listData, so
            // rows loaded by LoadData2 into ListCustomer are not covered.
            dataGridCust.ActionSort = new Command((e) =>
            {
                dataGridCust.FilterSort(listData, (string) e, null);
            });
            
            // First load uses the time the page was built; the request sends only the date part.
            LoadData(lastChangeDate);
        }

        /// <summary>
        /// Reloads only after StaticItems.adaCustBaru has been set. The mode is read back from the
        /// controls: LoadData(kata) sets the date button to "Date", and LoadData(date) empties the
        /// search box. A non-blank search text reloads that text. Otherwise, "Date" on the button
        /// (any case) means no date was picked, so today is loaded; a formatted date means
        /// lastChangeDate is loaded again.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Global.ShowLog("OnAppearing Dashboard");
            if (StaticItems.adaCustBaru)
            {
                // Cleared before loading so the same flag does not start a second reload on the
                // next appearance.
                StaticItems.adaCustBaru = false;
                String kata = entrySearch.Text;
                String tgl = btnDateChange.Text;
                if (!String.IsNullOrEmpty(kata) && !String.IsNullOrWhiteSpace(kata))
                {
                    LoadData(kata);
                }
                else
                {
                    if (tgl.ToLower().Equals("date"))
                    {
                        LoadData(DateTime.Now);
                    }
                    else
                    {
                        LoadData(lastChangeDate);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the grid has a dialog open and closes it by resetting the grid filter;
        /// returns false and changes nothing otherwise.
        /// </summary>
        public bool HasShowDialog()
        {
            bool adaShow = true;
            if (dataGridCust.HasShowDialog())
            {
                dataGridCust.resetFilter();
            }
            else
            {
                adaShow = false;
            }

            return adaShow;
        }

        /// <summary>
        /// Keeps the picked date, shows it on the button as two-digit day and month plus four-digit
        /// year, and loads that day. Because the button no longer reads "Date", OnAppearing will
        /// reload this date later.
        /// </summary>
        private void DateSelectedChange(object sender, DateChangedEventArgs e)
        {
            lastChangeDate = e.NewDate;
            btnDateChange.Text = lastChangeDate.ToString("dd-MM-yyyy");
            LoadData(lastChangeDate);
        }
        
        /// <summary>
        /// Phone columns set BindingID to the phone column (see addHeader2), so ClassId holds the
        /// number that gets dialled.
        /// </summary>
        private void actionCallPhone_Clicked(object sender, EventArgs e)
        {
            String id = ((Button) sender).ClassId;
            Global.ShowLog("Call : " + id);
            StaticItems.CallNumber(id);
        }
        
        /// <summary>
        /// Finds the row's customer in ListCustomer, or fetches it, then opens the add-booking page
        /// with the customer's name and phone. When nothing is found, cust stays null, the
        /// assignments throw and are ignored, and the booking page opens with an empty Booking.
        /// </summary>
        private async void OnButtonBookingClicked(object sender, EventArgs e)
        {
            String id = ((Button) sender).ClassId;
            Global.ShowLog("Data : " + id);
            Customer cust = ListCustomer.Where(arg =>arg.Kode == id).FirstOrDefault();
            // True both when no cached customer has this Kode and when the match has an empty
            // Kode, so either case goes to the server.
            if (string.IsNullOrEmpty(cust?.Kode))
            {
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
                {
                    try
                    {
                        Dictionary<String, String> param = new Dictionary<string, string>();
                        param.Add("params[0]", id);
                        // params[0] carries the Kode. On success, every returned customer is
                        // cached and the last one becomes cust, so three results cache three
                        // entries and use the third.
                        Customer c = await WebService.PostApiLoad<Customer>("PELANGGAN", param, false);
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            Global.ShowLog("GETCUST : " + c.result.Count.ToString());
                            if (c.result.Count > 0)
                            {
                                foreach (Customer c2 in c.result)
                                {
                                    cust = c2;
                                    ListCustomer.Add(c2);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            Booking b = new Booking();
            try
            {
                b.NamaBooking = cust.Nama;
                b.NoTelpn = cust.NoTelpn;
            }
            catch
            {
            }
            
            try
            {
                // A page listening for "LoadPage" shows the new page; the second constructor
                // argument is false on this path.
                MessagingCenter.Send<ContentPage>(new PageBooking.PageAddBooking(b, false), "LoadPage");
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Same lookup and fetch as the booking handler, then sends the customer under
        /// "LoadCustDetail". cust can be null here when the lookup and the fetch both find nothing.
        /// </summary>
        private async void OnButtonDetailClicked(object sender, EventArgs e)
        {
            String id = ((Button) sender).ClassId;
            Global.ShowLog("Data : " + id);
            Customer cust = ListCustomer.Where(arg =>arg.Kode == id).FirstOrDefault();
            if (String.IsNullOrEmpty(cust?.Kode))
            {
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
                {
                    try
                    {
                        Dictionary<String, String> param = new Dictionary<string, string>();
                        param.Add("params[0]", id);
                        Customer c = await WebService.PostApiLoad<Customer>("PELANGGAN", param, false);
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            Global.ShowLog("GETCUST : " + c.result.Count.ToString());
                            if (c.result.Count > 0)
                            {
                                foreach (Customer c2 in c.result)
                                {
                                    cust = c2;
                                    ListCustomer.Add(c2);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            try
            {
                MessagingCenter.Send<Customer>(cust, "LoadCustDetail");
            }
            catch (Exception exception)
            {
            }
        }
        
        /// <summary>
        /// Opens the discount request page only when the customer's KodeStaff matches the logged-in
        /// staff; any other owner gets an alert. A null cust throws inside the try, and nothing is
        /// shown.
        /// </summary>
        private async void OnButtonDiskonClicked(object sender, EventArgs e)
        {
            String id = ((Button) sender).ClassId;
            Global.ShowLog("Data : " + id);
            Customer cust = ListCustomer.Where(arg =>arg.Kode == id).FirstOrDefault();
            if (String.IsNullOrEmpty(cust?.Kode))
            {
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
                {
                    try
                    {
                        Dictionary<String, String> param = new Dictionary<string, string>();
                        param.Add("params[0]", id);
                        Customer c = await WebService.PostApiLoad<Customer>("PELANGGAN", param, false);
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            Global.ShowLog("GETCUST : " + c.result.Count.ToString());
                            if (c.result.Count > 0)
                            {
                                foreach (Customer c2 in c.result)
                                {
                                    cust = c2;
                                    ListCustomer.Add(c2);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            try
            {
                if (cust.KodeStaff.Equals(MelsaFen.App.StaffLogin.KodeStaff))
                {
                    // The second argument is true only when SudahPengajuanDiskon is the string
                    // "0".
                    MessagingCenter.Send<ContentPage>(new Unit.PagePengajuanDiskon(cust, cust.SudahPengajuanDiskon.Equals("0")), "LoadPage");
                }
                else
                {
                    await DisplayAlert("Info", "Pemilik Pelanggan belum mengajuakan Diskon. Silahkan Hubungi yang bersangkutan.", "OK");
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the hide list when SHOWPHONEADDRESS access differs from the stored flag, or
        /// when resetData is true. Example: access revoked since the last load → the flag becomes
        /// false and the list becomes Kode, NoTelpn, Alamat. Access unchanged with resetData false
        /// → both lists stay as they are.
        /// </summary>
        public void cekAksesPhoneAddress(bool resetData = false)
        {
            try
            {
                bool hasAksesPhoneAddress = StaticItems.hasAkses("SHOWPHONEADDRESS");
                if (StaticItems.canShowPhoneAddress != hasAksesPhoneAddress || resetData)
                {
                    StaticItems.canShowPhoneAddress = hasAksesPhoneAddress;
                    // Both lists receive the same titles, so the page and the settings object hide
                    // the same columns.
                    listColumnHide.Clear();
                    listColumnHide.Add("Kode");
                    setting.listColumnHide.Add("Kode");
                    if (!hasAksesPhoneAddress)
                    {
                        listColumnHide.Add("NoTelpn");
                        listColumnHide.Add("Alamat");
                        setting.listColumnHide.Add("NoTelpn");
                        setting.listColumnHide.Add("Alamat");
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Focusing the DatePicker opens its dialog; DateSelectedChange runs when a date is chosen.
        /// </summary>
        private void buttonDateChange_Clicked(object sender, EventArgs e)
        {
            dateChanged.Focus();
        }

        /// <summary>
        /// Writes ListCustomer to an Excel file with six columns, using the search text to build
        /// the ExportFile. An empty list produces no file, and the loading dialog just closes.
        /// </summary>
        private async void buttonExport_Clicked(object sender, EventArgs e)
        {
            
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
            {
                ExportFile exportFile = new ExportFile(entrySearch.Text);
                if (ListCustomer.Count > 0)
                {
                    exportFile.Column.Add(new ExportFileData(){Text = "Name", BindingText = "Nama"});
                    exportFile.Column.Add(new ExportFileData(){Text = "Status Awal", BindingText = "StatusAwal"});
                    exportFile.Column.Add(new ExportFileData(){Text = "CreateDate", BindingText = "FormatedTglCreate"});
                    exportFile.Column.Add(new ExportFileData(){Text = "Status Akhir", BindingText = "Status"});
                    exportFile.Column.Add(new ExportFileData(){Text = "Last Followup", BindingText = "FormatedTglFU"});
                    exportFile.Column.Add(new ExportFileData(){Text = "Nota SPK", BindingText = "NotaSPK"});
                    exportFile.ItemsSource = ListCustomer;
                    await exportFile.ToExcell();
                }
            }
        }
        
        /// <summary>
        /// Runs a text search when the box holds something other than whitespace; otherwise it
        /// shows a warning without awaiting it.
        /// </summary>
        private void buttonCapture_Clicked(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(entrySearch.Text) && !String.IsNullOrWhiteSpace(entrySearch.Text))
            {
                LoadData(entrySearch.Text);
            }
            else
            {
                DisplayAlert("Warning", "Silahkan isi pencarian yang di inginkan.", "Ok");
            }
        }

        /// <summary>
        /// Loads the report for one day. Order matters: module access is fetched first because
        /// hasAkses reads it, and showAllDataCust and the settings must be ready before the request
        /// picks its endpoint and the headers are built. The search box is emptied so OnAppearing
        /// treats this as date mode.
        /// </summary>
        async void LoadData(DateTime date)
        {
            entrySearch.Text = "";
            bool adaErrorLoad = false;
            using(Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
            {
                // Read before setting.LoadData runs; the result tells cekAksesPhoneAddress whether
                // to rebuild the hide list.
                bool isReload = setting.CekReload();
                
                try
                {
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        await MasterData.GetModulAkses();
                    }
                }
                catch
                {
                }
                    
                try
                {
                    if (!showAllDataCust)
                    {
                        showAllDataCust = StaticItems.hasAkses("SHOWALLCUSTOMER");
                    }
                }
                catch
                {
                }

                try
                {
                    await setting.LoadData();
                }
                catch
                {
                    
                }
                
                try
                {
                    Dictionary<String, String> param = new Dictionary<string, string>();
                    // The date goes as yyyy-MM-dd and params[1] as the staff user name. With
                    // showAllDataCust the extra "admin" key is sent and the endpoint becomes
                    // "DATEFILTERALL" instead of "DATEFILTER".
                    param.Add("params[0]", date.ToString("yyyy-MM-dd"));
                    param.Add("params[1]", MelsaFen.App.staffLogin.UserName);
                    if (showAllDataCust)
                    {
                        param.Add("admin","admin");
                    }
                    ReportList rl = await WebService.PostApiLoad<ReportList>("DATEFILTER" + (showAllDataCust?"ALL":""), param, true);
                    // Both lists are emptied even when the request fails, so a failed load leaves
                    // the old rows in the grid until ItemsSource is reassigned.
                    ListCustomer.Clear();
                    listData.Clear();
                    // Runs before the header row is passed to the settings object, so the header
                    // is built with the current hide list.
                    cekAksesPhoneAddress(isReload);
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Customer : " + rl.result.Count.ToString());
                        if (rl.result.Count > 0)
                        {
                            int count = 0;
                            foreach (ReportList rl2 in rl.result)
                            {
                                // The first returned row holds the column titles, not data.
                                // Example: 4 rows returned → 1 header and 3 grid rows; 1 row →
                                // header only and an empty grid.
                                if (count == 0)
                                {
                                    setting.addHeader(rl2);
                                }
                                else
                                {
                                    listData.Add(rl2);
                                }
                                count++;
                            }
                        }

                        // Set even when no data rows came back, so a successful empty result
                        // clears the grid.
                        dataGridCust.ItemsSource = listData;
                    }
                    else
                    {
                        // Only a non-success message sets this; an exception is caught silently
                        // and gives no retry prompt.
                        adaErrorLoad = true;
                    }
                }
                catch
                {
                }
            }

            // Asked after the using block so the loading dialog is gone before the alert appears;
            // Yes starts the same load again, and No leaves the grid as it is.
            if (adaErrorLoad)
            {
                if (await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang",
                    "Yes", "No"))
                {
                    ListCustomer.Clear();
                    LoadData(date);
                }
            }
        }
        
        /// <summary>
        /// Same steps as the date load, but the search text goes as params[0] to "TEXTFILTER" or
        /// "TEXTFILTERALL". The date button is set to "Date" so OnAppearing treats this as text
        /// mode.
        /// </summary>
        async void LoadData(String kata)
        {
            btnDateChange.Text = "Date";
            bool adaErrorLoad = false;
            using(Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
            {
                bool isReload = setting.CekReload();
                
                try
                {
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        await MasterData.GetModulAkses();
                    }
                }
                catch
                {
                }
                    
                try
                {
                    if (!showAllDataCust)
                    {
                        showAllDataCust = StaticItems.hasAkses("SHOWALLCUSTOMER");
                    }
                }
                catch
                {
                }
                    
                try
                {
                    await setting.LoadData();
                }
                catch
                {
                    
                }

                try
                {
                    Dictionary<String, String> param = new Dictionary<string, string>();
                    param.Add("params[0]", kata);
                    param.Add("params[1]", MelsaFen.App.staffLogin.UserName);
                    if (showAllDataCust)
                    {
                        param.Add("admin","admin");
                    }
                    ReportList rl = await WebService.PostApiLoad<ReportList>("TEXTFILTER" + (showAllDataCust?"ALL":""), param, true);
                    ListCustomer.Clear();
                    listData.Clear();
                    cekAksesPhoneAddress(isReload);
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Customer : " + rl.result.Count.ToString());
                        if (rl.result.Count > 0)
                        {
                            int count = 0;
                            foreach (ReportList rl2 in rl.result)
                            {
                                if (count == 0)
                                {
                                    setting.addHeader(rl2);
                                }
                                else
                                {
                                    listData.Add(rl2);
                                }

                                count++;
                            }
                        }
                        
                        dataGridCust.ItemsSource = listData;
                    }
                    else
                    {
                        adaErrorLoad = true;
                    }
                }
                catch
                {
                }
            }
            
            if (adaErrorLoad)
            {
                if (await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang",
                    "Yes", "No"))
                {
                    ListCustomer.Clear();
                    LoadData(kata);
                }
            }
        }
        
        /// <summary>
        /// Builds grid columns from a header row, then adds the same three button columns as
        /// actionDefButton. Column i binds to "Column" + (i + 1), so the first title maps to
        /// Column1, the value the buttons pass as Kode.
        /// </summary>
        public void addHeader2(ReportList head)
        {
            String[] title = head.toArray;
            dataGridCust.clearColumnHeader();
            // Stops one short of the array's end. Example: 5 titles → indices 0 to 3 are
            // considered, and the fifth never becomes a column.
            for (int i = 0; i < title.Length - 1; i++)
            {
                if (!isHidenColumn(title[i]))
                {
                    // The first blank title ends the loop, so later titles are dropped even when
                    // they are not blank.
                    if (String.IsNullOrEmpty(title[i]) || String.IsNullOrWhiteSpace(title[i]))
                    {
                        break;
                    }
                    DataGridColumn column = new DataGridColumn()
                    {
                        Text = title[i] ?? "",
                        BindingName = "Column" + (i + 1)
                    };
                    // The phone column binds its ID to the same column, so actionCallPhone_Clicked
                    // receives the number as ClassId.
                    if (title[i].ToLower().Equals("notelpn"))
                    {
                        column.type = DataTypeGrid.TYPE_PHONE;
                        column.BindingID = "Column" + (i + 1);
                        column.Clicked += actionCallPhone_Clicked;
                        column.isPhone = true;
                    }

                    dataGridCust.AddHeader = column;
                }
            }

            dataGridCust.AddHeader = new DataGridColumn()
            {
                Text = "Detail",
                BindingName = "Column1",
                width = 100,
                type = DataTypeGrid.TYPE_BUTTON,
                Clicked = OnButtonDetailClicked
            };

            dataGridCust.AddHeader = new DataGridColumn()
            {
                Text = "Booking",
                BindingName = "Column1",
                width = 100,
                type = DataTypeGrid.TYPE_BUTTON,
                Clicked = OnButtonBookingClicked
            };

            if (StaticItems.hasAkses("PENGAJUANDISKON"))
            {
                dataGridCust.AddHeader = new DataGridColumn()
                {
                    Text = "Ajukan Diskon",
                    BindingName = "Column1",
                    width = 150,
                    type = DataTypeGrid.TYPE_BUTTON,
                    Clicked = OnButtonDiskonClicked
                };
            }
        }

        /// <summary>
        /// Case-insensitive match against listColumnHide, so "notelpn" matches "NoTelpn".
        /// </summary>
        public bool isHidenColumn(string Column)
        {
            foreach (String s in listColumnHide)
            {
                if (s.ToLower().Equals(Column.ToLower()))
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Loads the dashboard for a date from "getDashBoard" through PostApiURL, sending a token,
        /// the staff user name and the date, plus "admin" when the staff is not sales. Unlike
        /// LoadData, it binds the grid to ListCustomer, shows the export button only when customers
        /// came back, and fetches module access after the request. Yes on the retry prompt calls
        /// LoadData(date).
        /// </summary>
        async void LoadData2(DateTime date)
        {
            entrySearch.Text = "";
            bool adaErrorLoad = false;
            using(Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    Dictionary<String, String> param = new Dictionary<string, string>();
                    param.Add("token", "YOUR_API_TOKEN");
                    param.Add("staff", MelsaFen.App.staffLogin.UserName);
                    param.Add("date", date.ToString("yyyy-MM-dd"));
                    if (!MelsaFen.App.isSales)
                    {
                        param.Add("admin", "admin");
                    }

                    Customer c = await WebService.PostApiURL<Customer>("getDashBoard", param);
                    ListCustomer.Clear();
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Customer : " + c.result.Count.ToString());
                        if (c.result.Count > 0)
                        {
                            foreach (Customer c2 in c.result)
                            {
                                ListCustomer.Add(c2);
                            }
                        }

                        // The export button is visible only when at least one customer was
                        // returned.
                        btn_export.IsVisible = ListCustomer.Count > 0;
                        dataGridCust.ItemsSource = ListCustomer;
                    }
                    else
                    {
                        adaErrorLoad = true;
                    }
                }
                catch
                {
                }

                try
                {
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        await MasterData.GetModulAkses();
                    }
                }
                catch
                {
                }
            }

            if (adaErrorLoad)
            {
                if (await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang",
                    "Yes", "No"))
                {
                    ListCustomer.Clear();
                    LoadData(date);
                }
            }
        }
        
        /// <summary>
        /// Text version of LoadData2: it sends the search text under "kata" instead of a date, sets
        /// the date button to "Date", and retries through LoadData(kata).
        /// </summary>
        async void LoadData2(String kata)
        {
            btnDateChange.Text = "Date";
            bool adaErrorLoad = false;
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    Dictionary<String, String> param = new Dictionary<string, string>();
                    param.Add("token", "YOUR_API_TOKEN");
                    param.Add("staff", MelsaFen.App.staffLogin.UserName);
                    param.Add("kata", kata);
                    if (!MelsaFen.App.isSales)
                    {
                        param.Add("admin", "admin");
                    }

                    Customer c = await WebService.PostApiURL<Customer>("getDashBoard", param);
                    ListCustomer.Clear();
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Customer : " + c.result.Count.ToString());
                        if (c.result.Count > 0)
                        {
                            foreach (Customer c2 in c.result)
                            {
                                ListCustomer.Add(c2);
                            }
                        }

                        btn_export.IsVisible = ListCustomer.Count > 0;
                        dataGridCust.ItemsSource = ListCustomer;
                    }
                    else
                    {
                        adaErrorLoad = true;
                    }
                }
                catch
                {
                }

                try
                {
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        await MasterData.GetModulAkses();
                    }
                }
                catch
                {
                }
                
            }

            if (adaErrorLoad)
            {
                if (await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang",
                    "Yes", "No"))
                {
                    ListCustomer.Clear();
                    LoadData(kata);
                }
            }
        }
	}
}
