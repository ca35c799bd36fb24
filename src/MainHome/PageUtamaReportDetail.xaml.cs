/*
 * Code-behind for a paged customer report page. It fetches one page of customers from the
 * "reportdetailnew" endpoint, using the sales code, status, shared static date range and filters,
 * and optional search text. The results go into ListCustomer, which both the pagination footer and
 * the grid's sort command use. The Back, Next and search actions change counterPage and then call
 * LoadData again. Row buttons open either a customer detail page or a note-input page for the
 * customer whose code the button carries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalsaVex.Utils;
using TalsaVex.DetailView;
using Acr.UserDialogs;
using TalsaVex.Service;

namespace TalsaVex.MainHome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageUtamaReportDetail : ContentPage
    {
        public string userName = "";
        public string StatusCust = "";

        DataGridPagination<Service.Respons.Customer> footerGrid;
        public List<Service.Respons.Customer> ListCustomer;

        /// <summary>
        /// Sets up the grid, sort command, columns and search tap handler, then starts the first
        /// load, which runs without being awaited.
        /// </summary>
        public PageUtamaReportDetail(string kodesales = "",string status ="%")
        {
            InitializeComponent();
            this.Title = "Detail Report ";

            userName = kodesales;
            StatusCust = status;
            ListCustomer = new List<Service.Respons.Customer>();

            // The footer is built around the same grid and is later given ListCustomer as its
            // items source.
            footerGrid = new DataGridPagination<Service.Respons.Customer>(dataGridCust);
            layoutUtama.Children.Add(footerGrid);
            
            dataGridCust.ActionSort = new Command((obj) =>
            {
                // Sorting works on ListCustomer, which holds only the currently loaded page, so a
                // sort reorders those rows and does not fetch anything.
                dataGridCust.FilterSort(ListCustomer, (string)obj, footerGrid);
            });
            dataGridCust.InitColumnHeader();
            dataGridCust.AddHeader = new DataGridColumn()
            {
                Text = "Detail",
                BindingName = "Kode",
                width = 100,
                type = TypeCell.Button,
                Clicked = OnButtonDetailClicked
            };

            // The Note column is configured only when the current user has the ADDNOTESALES
            // access.
            if (StaticItems.hasAkses("ADDNOTESALES"))
            {
                dataGridCust.AddHeader = new DataGridColumn()
                {
                    Text = "Note",
                    BindingName = "Kode",
                    width = 100,
                    type = TypeCell.Button,
                    Clicked = actionNoteClick
                };
            }

            var tgrActionSearch = new TapGestureRecognizer();
            tgrActionSearch.Tapped += ActionSearch_Tapped;
            searchAction.GestureRecognizers.Add(tgrActionSearch);
            
            LoadData();
        }
        
        /// <summary>
        /// These four fields are static, so every instance of this page shares them and their
        /// values persist between page creations. This file only reads them when it builds request
        /// parameters.
        /// </summary>
        public static DateTime startDate = DateTime.Now;
        public static DateTime endDate = DateTime.Now;
        public static string kodeSalesLoad = "";
        public static string kodeKotaLoad = "";
        public int counterPage = 1;
        public int rowspage = 10;
        
        private void ActionSearch_Tapped(object sender, EventArgs e)
        {
            // A new search starts again from the first page, so the results do not open partway
            // through a shorter list.
            counterPage = 1;
            LoadData();
        }

        void SearchData_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        private void OnButtonDetailClicked(object sender, System.EventArgs e)
        {
            var button = (Button)sender;
            var id = button.ClassId;
            Global.ShowLog("Data : " + id);
            // If no customer has a Kode equal to the button's ClassId, FirstOrDefault returns null
            // and that null is passed on to the detail page.
            Service.Respons.Customer selectedRes = ListCustomer.Where(arg => arg.Kode == id).FirstOrDefault();
            Navigation.PushAsync(new PageMainDetailCust(selectedRes));
        }
        private void OnButtonBackClicked(object sender, System.EventArgs e)
        {
            // Moving back from page 2 sets counterPage to 1, disables Back and reloads. At page 1
            // the button is only disabled.
            if (counterPage > 1)
            {
                counterPage -= 1;

                if (counterPage == 1)
                {
                    btnBackPage.IsEnabled = false;
                }
                LoadData();
            }
            else
                btnBackPage.IsEnabled = false;
        }
        private void OnButtonNextClicked(object sender, System.EventArgs e)
        {
            // No upper page limit is checked here, so Next always requests the following page
            // number.
            counterPage += 1;
            btnBackPage.IsEnabled = true;
            LoadData();
        }
        
        async void LoadData()
        {
            bool adaErrorLoad = false;
            // The loading dialog is disposed when this block ends, before any retry prompt
            // appears, so the prompt never shows behind the spinner.
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> Params = new Dictionary<string, string>() {
                        {"token","YOUR_API_TOKEN" },
                        {"staff",userName },
                        {"startdate",startDate.Date.ToString("yyyy-MM-dd") },
                        {"enddate",endDate.Date.ToString("yyyy-MM-dd") },
                        {"statuscust",StatusCust },
                        {"page",counterPage.ToString() },
                        {"rows",rowspage.ToString() },
                        {"kodesales",kodeSalesLoad },
                        {"kota",kodeKotaLoad  }
                    };
                    String searchTxt = searchData.Text;
                    // The search parameter is sent only when CekNotEmpty accepts the text.
                    // Otherwise the request carries no search key at all.
                    if (StaticItems.CekNotEmpty(searchTxt))
                    {
                        Params.Add("search", searchTxt);
                    }

                    var result = await WebService.PostApiURL<Service.Respons.Customer>("reportdetailnew", Params);
                    // Success is decided by WebService.pesan compared without regard to case, not
                    // by the returned object. Any other message is treated as a failed load.
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Service.Respons.Customer resCustomer = result;
                        Global.ShowLog("Customer : " + resCustomer.result.Count.ToString());
                        // The list is cleared and refilled in place, so the sort command and the
                        // footer keep referring to the same instance.
                        ListCustomer.Clear();
                        if (resCustomer.result.Count > 0)
                        {
                            foreach (var item in resCustomer.result)
                            {
                                ListCustomer.Add(item);

                            }
                        }
                        footerGrid.ItemsSource = ListCustomer;
                    }
                    else
                    {
                        
                        adaErrorLoad = true;
                    }
                }
                catch
                {
                    // Any exception from building the request or calling the service is caught
                    // here and handled like a non-success reply.
                    adaErrorLoad = true;
                }
            }
            // A failed load clears the list and reloads the same page number.
            // The method calls itself again, so each further failure asks once more.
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

        private async void actionNoteClick(System.Object sender, System.EventArgs e)
        {
            var button = (Button)sender;
            var kodeCust = button.ClassId;
            Service.Respons.ModelUmum action = new Service.Respons.ModelUmum();
            // These fixed values describe the note action that is handed to the input page
            // together with the customer code from the button.
            action.Kode = "ACTIONREPORT_20200924133443";
            action.KodeLinked = "REPORT_20200505155318";
            action.Keterangan = "Catatan Cust";
            action.Type = "ACTIONINPUT";
            action.Data = "Catatan";
            action.LinkDetail = "Column1";
            action.IsSetting = "0";

            await Navigation.PushAsync(new ReportData.PageInputDataReport("Action Input Report")
            {
                action = action,
                Kode = kodeCust,
                DataSoal = action.Data,
            });
        }
    }
}
