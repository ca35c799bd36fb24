/*
 * Shows the logged-in staff member's customers in a grid whose header scrolls sideways in step
 * with the body. When the page appears, it posts a query through WebService, caches the rows in
 * ListCustomer and builds grid rows with Utils.GridItem. A failed load offers a retry. A row's
 * action button looks up its customer by code and sends it through MessagingCenter as
 * "LoadCustDetail".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Thread = System.Threading.Thread;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using SuaveControls.MaterialForms;
using Acr.UserDialogs;

namespace TalsaVex.MainView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageJanjiTagih : ContentPage
    {
        /// <summary>
        /// Cache of loaded customers and the lookup source for action-button clicks, so it must
        /// match the rows in the grid.
        /// </summary>
        public List<Service.Respons.Customer> ListCustomer;
        public PageJanjiTagih()
        {
            InitializeComponent();
            Title = "Penagihan";
            ListCustomer = new List<Service.Respons.Customer>();

            // Body scrolling moves the header to the same X with Y pinned at 0, and header
            // scrolling moves the body while keeping its current Y.
            scrollBody.Scrolled += onScrolled;
            scrollHeader.Scrolled += (s, e) =>
            {
                scrollBody.ScrollToAsync(e.ScrollX, scrollBody.ScrollY, false);
            };
        }

        private void onScrolled(object sender, ScrolledEventArgs e)
        {
            scrollHeader.ScrollToAsync(e.ScrollX, 0, false);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, but LoadData only fetches while ListCustomer is empty.
            LoadData();
        }
        private async void LoadData(bool reload=false)
        {
            var adaErrorLoad = false;
            // Fetches when nothing is cached or a reload is forced; otherwise it returns without
            // work.
            if (ListCustomer.Count == 0||reload)
            {
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
                {
                    try
                    {
                        // Single quotes in the user name are doubled, so O'Neil becomes O''Neil
                        // inside the literal; a null name becomes an empty string.
                        string sQuery = "SELECT * FROM MasterCustomer m WHERE CreateBy='" + (MelsaFen.App.staffLogin.UserName ?? "").Replace("'", "''") + "' ORDER BY TglEntry DESC ";
                        var dataCust = await WebService.PostData<Service.Respons.Customer>(0, sQuery, "");
                        // Cleared before the status check, so a failed response leaves the cache
                        // empty and the next appearance refetches.
                        ListCustomer.Clear();
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            Global.ShowLog("Customer : " + dataCust.result.Count.ToString());
                            if (dataCust.result.Count > 0)
                            {
                                foreach (Service.Respons.Customer cust in dataCust.result)
                                {
                                    ListCustomer.Add(cust);
                                }
                            }
                            AddViewChild(ListCustomer);

                        }
                        else
                            adaErrorLoad = true;
                    }
                    catch
                    {
                        adaErrorLoad = true;
                    }
                }
                // Runs after the using block has disposed the loading dialog.
                if (adaErrorLoad)
                {
                    var answer = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                    if (answer)
                    {
                        // Clearing lets the retry pass the count check; the call is not awaited,
                        // so this call returns before the retry finishes.
                        ListCustomer.Clear();
                        LoadData();
                    }
                }
            }
        }
        private void AddViewChild(List<Service.Respons.Customer> listCustomer)
        {

            var gridItem = new Utils.GridItem(dataGrid, headerGrid);

            gridItem.actionBtnClicked = new Command((object data) =>
            {
                Global.ShowLog("Data : " + data?.ToString());
                // Data is split on colons and the second part is the customer code, so "x:C01"
                // selects Kode "C01"; without a colon, hasil[1] throws.
                string[] hasil = ((string)data).Split(':');

                // FirstOrDefault yields null when no code matches, and that null is what gets
                // sent.
                var selectCust = ListCustomer.Where(arg => arg.Kode == hasil[1]).FirstOrDefault();

                try
                {
                    MessagingCenter.Send<Service.Respons.Customer>(selectCust, "LoadCustDetail");
                }
                catch (Exception)
                {
                }

            });
            var urut = 0;
            for (var i = 0; i < 1; i++)
            {
                foreach (Service.Respons.Customer item in ListCustomer)
                {
                    Global.ShowLog("Data-" + urut.ToString() + ":" + item.Nama);
                    // urut gives each row its zero-based position in ListCustomer order.
                    gridItem.AddRowData(item, urut);
                    urut++;
                }
            }
        }
    }
}
