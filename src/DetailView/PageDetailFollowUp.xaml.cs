/*
 * Shows a customer's follow-up records in a data grid and adds toolbar actions for adding a
 * follow-up and for suspending or stopping follow-ups, each only when StaticItems.hasAkses grants
 * the matching right. The constructor loads the list once through loadData, which posts the
 * customer code to the "DETAILCUSTFOLLOW" endpoint and fills ListFollowUp. OnAppearing reloads
 * only when the shared StaticItems.adaFolllowUpBaru flag is set, and clears it first. Both actions
 * check isHasSPK and are blocked once the customer has an SPK note number.
 */
using Acr.UserDialogs;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using MelsaFen;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static TalsaVex.Utils.DataGrid;

namespace TalsaVex.DetailView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDetailFollowUp : ContentPage
    {
        /// <summary>
        /// Backing list bound to dataGridFollowUp; it is cleared and refilled on every load, so it
        /// holds the rows of the latest successful response.
        /// </summary>
        List<FollowUP> ListFollowUp;
        /// <summary>
        /// Customer passed to the constructor; it may be null, in which case isHasSPK returns false
        /// and loadData's request throws and the exception is swallowed.
        /// </summary>
        Customer custData;
        public PageDetailFollowUp(Customer cust = null)
        {
            InitializeComponent();
            // Reset so that a flag left set earlier does not make OnAppearing start a second load
            // right after the constructor's own load.
            StaticItems.adaFolllowUpBaru = false;
            Title = "Follow Up";
            custData = cust;
            ListFollowUp = new List<FollowUP>();
            dataGridFollowUp.InitColumnHeader();
            if (StaticItems.hasAkses("ADDFOLLOWUP"))
            {
                ToolbarItem tlAdd = new ToolbarItem();
                tlAdd.Text = "Add";
                tlAdd.Clicked += ToolbarItemAdd_Clicked;
                ToolbarItems.Add(tlAdd);
            }
            if (StaticItems.hasAkses("STOPSUSPEND"))
            {
                ToolbarItem tlSuspend = new ToolbarItem();
                tlSuspend.Text = "Suspend";
                tlSuspend.Clicked += ToolbarItemSuspend_Clicked;
                ToolbarItems.Add(tlSuspend);
            }
            loadData(cust?.Kode);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (StaticItems.adaFolllowUpBaru)
            {
                StaticItems.adaFolllowUpBaru = false;
                loadData(custData?.Kode);
            }
        }

        public bool isHasSPK
        {
            get
            {
                bool hasil = false;
                try
                {
                    // IsNullOrWhiteSpace alone already rejects null and empty values; for example,
                    // NotaSPK "  " gives false and "X1" gives true. A null custData throws here,
                    // and the catch leaves the result false.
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

        private async void loadData(string kode)
        {
            bool adaErrorLoad = false;
            // The loading dialog closes when this using block ends, before any retry prompt is
            // shown.
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    var param = new Dictionary<string, string>();
                    // Uses custData.Kode, not the kode argument; kode is only passed along on a
                    // retry.
                    param.Add("params[0]", custData.Kode.ToString());
                    FollowUP resCust = await WebService.PostApiLoad<FollowUP>("DETAILCUSTFOLLOW", param, false);
                    ListFollowUp.Clear();
                    // Success is decided by the shared WebService.pesan text, compared
                    // case-insensitively, not by the contents of resCust.
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("Customer : " + resCust.result.Count.ToString());
                        if (resCust.result.Count > 0)
                        {
                            foreach (var item in resCust.result)
                            {
                                ListFollowUp.Add(item);
                            }
                        }
                        // Shows the empty-state view when the call succeeded but returned zero
                        // rows.
                        messageView.IsVisible = (ListFollowUp.Count <= 0);
                        dataGridFollowUp.ItemsSource = ListFollowUp;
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
            // Only a non-success message sets adaErrorLoad; an exception leaves it false, so a
            // thrown error produces no retry prompt.
            if (adaErrorLoad)
            {
                bool answer = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (answer)
                {
                    ListFollowUp.Clear();
                    // Not awaited; the nested call opens its own loading dialog and can prompt
                    // again, so the user can keep retrying until they answer No.
                    loadData(kode);
                }
            }
        }


        private void ToolbarItemAdd_Clicked(object sender, EventArgs e)
        {
                // Adding is allowed only while there is no SPK, and then only for admin or sales
                // users; other users get no feedback.
                if (isHasSPK != true)
                {
                if (App.isAdminOrSales)
                    Navigation.PushAsync(new PageAddFollowUp(custData?.Kode));
                }
                else
                {
                    DisplayAlert("Info", "Pelanggan Sudah memiliki SPK.", "Ok");
                }
        }

        private void ToolbarItemSuspend_Clicked(object sender, EventArgs e)
        {
                if (isHasSPK != true)
                {
                    // Unlike Add, suspend and stop have no role check beyond the toolbar access
                    // right.
                    Navigation.PushAsync(new PageAddSuspendAndStopFU(custData?.Kode));
                }
                else
                {
                    DisplayAlert("Info", "Pelanggan Sudah memiliki SPK.", "Ok");
                }
        }
    }
}
