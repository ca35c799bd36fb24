/*
 * Shows a customer's penagihan records in a data grid, loaded from the "DETAILCUSTTAGIH" endpoint
 * into ListPenagihan with the same FollowUP response type used on the follow-up page. The
 * constructor loads once and adds an Add toolbar item only with the "ADDTAGIH" right. OnAppearing
 * reloads when the shared StaticItems.adaPenagihanBaru flag is set, and clears it first. Each load
 * also schedules a one-shot check three seconds later, which calls WebService.CekStatusLunasSPK
 * with the customer code and SPK note on a background task. Adding a record requires that the
 * customer already has an SPK, the reverse of the follow-up page.
 */
using Acr.UserDialogs;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using MelsaFen;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static TalsaVex.Utils.DataGrid;

namespace TalsaVex.DetailView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDetailPenagihan : ContentPage
    {
        List<FollowUP> ListPenagihan;
        Customer custData;
        public PageDetailPenagihan(Customer cust = null)
        {
            InitializeComponent();
            // Cleared so that OnAppearing does not reload immediately after the constructor's own
            // load.
            StaticItems.adaPenagihanBaru = false;
            Title = "Penagihan";
            custData = cust;
            ListPenagihan = new List<FollowUP>();
            dataGridPenagihan.InitColumnHeader();
            if (StaticItems.hasAkses("ADDTAGIH"))
            {
                ToolbarItem tlAdd = new ToolbarItem();
                tlAdd.Text = "Add";
                tlAdd.Clicked += ToolbarItemAdd_Clicked;
                ToolbarItems.Add(tlAdd);
            }
            loadData(cust?.Kode);
        }

        public bool isHasSPK
        {
            get
            {
                bool hasil = false;
                try
                {
                    // True only when NotaSPK has at least one non-whitespace character; a null
                    // custData throws, and the catch yields false.
                    if (!string.IsNullOrEmpty(custData.NotaSPK) && !string.IsNullOrWhiteSpace(custData.NotaSPK))
                    {
                        hasil = true;
                    }
                }
                catch (Exception)
                {
                }
                return hasil;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (StaticItems.adaPenagihanBaru)
            {
                StaticItems.adaPenagihanBaru = false;
                loadData(custData?.Kode);
            }
        }
        private void cekDataSPK()
        {
            // Runs off the UI thread. The result is not kept: only a log line is written on
            // success, and any exception is dropped.
            Task.Run(async () =>
            {
                try
                {
                    // Without an SPK number there is nothing to check, so no request is sent.
                    if (isHasSPK)
                    {
                        var result = await WebService.CekStatusLunasSPK(custData.Kode,custData.NotaSPK);
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            Global.ShowLog("SUKSES LOADSPK");
                        }
                    }
                }
                catch
                {
                }
            });
        }
        private async void loadData(string kode)
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    var param = new Dictionary<string, string>();
                    // The request uses custData.Kode rather than the kode argument; with a null
                    // custData it throws, the catch swallows the exception, and the grid stays
                    // unchanged.
                    param.Add("params[0]", custData.Kode.ToString());
                    FollowUP resCust = await WebService.PostApiLoad<FollowUP>("DETAILCUSTTAGIH", param, false);
                    ListPenagihan.Clear();
                    // The outcome comes from the shared WebService.pesan message, compared
                    // case-insensitively.
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Customer : " + resCust.result.Count.ToString());
                        if (resCust.result.Count > 0)
                        {
                            foreach (var item in resCust.result)
                            {
                                ListPenagihan.Add(item);
                            }
                        }
                        // The empty-state view is shown when the call succeeds with zero rows.
                        messageView.IsVisible = (ListPenagihan.Count <= 0);
                        dataGridPenagihan.ItemsSource = ListPenagihan;
                    }
                    else
                    {
                        adaErrorLoad = true;
                    }
                }
                catch
                {
                }
                // Scheduled inside the using block after every attempt, whether it succeeded or
                // not, so each load and each retry queues one check; returning false makes the
                // timer fire only once.
                Device.StartTimer(TimeSpan.FromSeconds(3), () =>
                {
                    cekDataSPK();
                    return false;
                });
            }
            // Only a non-success message prompts for a retry; exceptions do not.
            if (adaErrorLoad)
            {
                bool answer = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (answer)
                {
                    ListPenagihan.Clear();
                    // Not awaited; the retry reopens the loading dialog and can prompt again.
                    loadData(kode);
                }
            }
        }


        private void ToolbarItemAdd_Clicked(object sender, EventArgs e)
        {
                // Adding needs an existing SPK, and then an admin or sales user; other users get
                // no message.
                if (isHasSPK)
                {
                if (App.isAdminOrSales)
                    Navigation.PushAsync(new PageAddPenagihan(custData?.Kode));
                }
                else
                {
                    DisplayAlert("Info", "Pelanggan Belum memiliki SPK.", "Ok");
                }
        }
    }
}
