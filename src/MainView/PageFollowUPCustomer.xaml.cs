/*
 * Shows the customers due for follow-up in a grid with a separate header row and fetches them from
 * the "followup" endpoint, using the logged-in staff's user name. The two views are kept level
 * horizontally, each passing its scroll offset to the other. Each row's buttons carry the
 * customer's Kode in ClassId, which is used to find the customer in ListCustomer and pass it on
 * through MessagingCenter.
 */
using TalsaVex.DetailView;
using TalsaVex.Service.Respons;
using MelsaFen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.MainView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageFollowUPCustomer : ContentPage
    {
        public List<Customer> ListCustomer;

        public PageFollowUPCustomer()
        {
            InitializeComponent();

            Title = "Follow UP";
            ListCustomer = new List<Customer>();
            // The grid drives only the header's X at Y 0, while the header moves the grid to its X
            // and keeps the grid's own Y.
            listDataGrid.Scrolled += onScrolled;
            scrollHeader.Scrolled += (s, e) => {

                listDataGrid.ScrollToAsync(e.ScrollX, listDataGrid.ScrollY, false);
            };
        }

        void OnButtonDetailClicked(object sender, EventArgs e)
        {
            var b = sender as Button;
            var item = b.ClassId;
            
            Global.ShowLog("Data : " + item);
            // FirstOrDefault gives null when no customer has this Kode.
            var dataCustomer = ListCustomer.Where(arg => arg.Kode == item).FirstOrDefault();
            try
            {
                MessagingCenter.Send<Customer>(dataCustomer, "LoadCustDetail");
            }
            catch (Exception err) { }
        }

        void OnButtonFUClicked(object sender, EventArgs e)
        {
            var b = sender as Button;
            var item = b.ClassId;

            Global.ShowLog("Data : " + item);
            var dataCustomer = ListCustomer.Where(arg => arg.Kode == item).FirstOrDefault();
            try
            {
                // With no matching customer, reading Kode throws; the catch drops it and no page
                // is sent.
                MessagingCenter.Send<ContentPage>(new PageAddFollowUp(dataCustomer.Kode), "LoadPage");
            }
            catch (Exception err) { }
        }

        void onScrolled(object sender, ScrolledEventArgs e)
        {
            scrollHeader.ScrollToAsync(e.ScrollX, 0, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadData();
        }

        async void LoadData(bool reload = false)
        {
            var adaErrorLoad = false;
            // The fetch runs only while the list is empty or on request, so coming back to the
            // page reuses loaded data.
            if (ListCustomer.Count == 0 || reload)
            {
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                {
                    try
                    {
                        var values = new Dictionary<string, string>(){
                            { "token", "YOUR_API_TOKEN" },
                            { "staff", MelsaFen.App.staffLogin.UserName} ,
                        };

                        var respons = await WebService.PostApiURL<Customer>("followup", values);
                        // Cleared before the status check, so a failed response leaves the list
                        // empty and the next OnAppearing fetches again.
                        ListCustomer.Clear();

                        // Success is judged from WebService.pesan, not from the response object.
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            Global.ShowLog("Customer : " + respons.result.Count.ToString());
                            if (respons.result.Count > 0)
                            {
                                foreach (var item in respons.result)
                                {
                                    ListCustomer.Add(item);
                                }
                            }
                            // Resetting to null first makes the grid take up the same list
                            // instance again.
                            listDataGrid.ItemsSource = null;
                            listDataGrid.ItemsSource = ListCustomer;
                            listDataGrid.Render(null, true);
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
                // Runs after the using block, so the loading dialog is closed before the alert
                // shows.
                if (adaErrorLoad)
                {
                    var resp = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                    if (resp)
                    {
                        // Clearing makes Count zero, so the repeated call fetches again.
                        ListCustomer.Clear();
                        LoadData();
                    }
                }
            }
        }
    }
}
