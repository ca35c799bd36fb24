/*
 * Drives a Xamarin.Forms page for one customer's pengajuan record, keyed by the customer's Kode,
 * which is sent as params[0] on every web call here. The constructor wires every button, shows or
 * hides each one from StaticItems.hasAkses permission checks, and registers the page in
 * MelsaFen.App.discProsesPage so ReceiveNotif can reload it when a matching notification arrives.
 * Action handlers post a "params[n]" dictionary through WebService.PostApiLoad and treat a call as
 * successful only when the static WebService.pesan and response.status both agree. On success they
 * send a notification in a user-driven retry loop and then reload. While approve or send-message
 * is running, isProsesRefresh stops ReceiveNotif from reloading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using TalsaVex.Unit;
using Acr.UserDialogs;
using TalsaVex.Service.Respons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalsaVex.DetailView;
using Plugin.CurrentActivity;
using TalsaVex.Utils;
using TalsaVex.ReportData;
using TalsaVex.Service;
using Rg.Plugins.Popup.Extensions;

namespace TalsaVex.Unit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagePengajuanDiskon : ContentPage
    {
        List<ReportList> listData;
        List<ReportList> ListMasterCustomer;
        public List<Pertanyaan> Items_soal;
        public List<Pertanyaan> Items_Review;
        public List<GroupPertanyaan> Items_GroupSoal;
        public List<GroupPertanyaan> Master_GroupSoal;
        public List<Jawaban> Items_Status;
        public int counterSOal = 0;
        Customer custData;
        /// <summary>
        /// Read by the approve, special-approve and escalation handlers for NamaSales and the
        /// nominal fields, but never assigned in these methods, so it must already hold the loaded
        /// record before those buttons are used; if it is null, the dereference lands in the
        /// handler's catch.
        /// </summary>
        PengajuanDiskon dataPengajuan;
        List<ModelUmum> listDataPengajuan;
        /// <summary>
        /// isShowAllData selects the expand icon and is flipped before LoadMasterDiskon(false)
        /// runs. isProsesRefresh is true only while an approve or send-message call is in flight.
        /// hasSpecialApproveDisc is cached once in the constructor.
        /// </summary>
        bool isUpdatePengajuan, isShowAllData, isProsesRefresh, hasSpecialApproveDisc, isDemografiFirst;
        bool newPengajuanDiskon;

        /// <summary>
        /// Copied from cust.Kode in the constructor; ReceiveNotif compares incoming codes against
        /// it, and every request here sends it as params[0].
        /// </summary>
        public string KodeCust = "";
        public string DemografiCust = "";

        /// <summary>
        /// updateImageExpand only uses index 1 (collapsed) and index 2 (expanded); index 0 is an
        /// empty string that it never selects.
        /// </summary>
        public string[] iconSort = { "", "iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAAA+klEQVR42u3RSQ7CMBAFUdZOzshVcjJm7lVsWAAKzoRwt1RvbbV+ybudJEmSJEmSJEmS0mBP+cmdwr7F/AE4bE+gcACGFvMBjtsSKByfl4YW8zcmvMz/Z8LbfIDTugQKp49LQ4v5KxNG5v8nYTRgccKX+Q3/AM50sy90nJvN357QfH4l4TKdQMel+fz1CWHmr0sINb+ScB1PoOMaav6yhJDzKwk3+rdXPbeQ8+clhJ4/nRB+fiXhTk/PPfz8akKO+ZWELPMXJESdPzMh8vwZCdHnTyRkmF9JyDL/S0Km+SMJ2eZ/JGSc/5KQdf4zIfN8SZIkSZIkSZIU0gPQ3AKVOIhG/wAAAABJRU5ErkJggg==", "iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAAA8klEQVR42u3VSQ6EMAwF0awhZ+QqnIyZe7k3WbRozNiSbaneGqFfQiQpAQAAAAAAAAAA/JW00saeLyJhE8r8qAlf8yMmbOZHS9iZHylBmR8l4WB+hIST+d4TLsz3nHBxvtcEZf4qa4gEdX6WHCBBmb9ITiklybK4Tjie7z7hfL7rBGX+LPXPk7XM7hKuz3eZoMyf9ueXhMlNwv35rhKezXeToMwfz+eXhNE04d188wRl/iDVrbdUMhgl7AbcnH+QYPINHsxXEkz+gv7Z/JLQW59DL+ZvEkxugu7d/JLQWd3Fzfv5JaFJAAAAAAAAAAAACOMDq6IClVYUyO0AAAAASUVORK5CYII=" };

        /// <summary>
        /// Twenty-five field names, in a fixed order.
        /// </summary>
        public string[] lsParamsNew = new string[]{
            "KodeCust","NominalDiskon","NominalTandaJadi","Keterangan",
            "Wilayah","Bonus","NominalKomisi","NamaKomisi","TglJanjiBayar",
            "DownPaymentCustomer","Demografi","PaymentMethod","NamaLeasing",
            "TDP","JmlAngsuran","AdaKTP","AdaKK","AdaNPWP",
            "AdaRek","AdaKepemilikanRumah","JadwalSurvey","TglPelunasan","DataLastUnit","NoSPK","TandaJadiMethod"};

        /// <summary>
        /// The same order as lsParamsNew with "Wilayah" removed, giving 24 names, so every name
        /// from "Bonus" onward sits one position earlier than in lsParamsNew; for example, index 4
        /// is "Bonus" here but "Wilayah" there.
        /// </summary>
        public string[] lsParamsUpdateNew = new string[]{
            "KodeCust","NominalDiskon","NominalTandaJadi","Keterangan",
            "Bonus","NominalKomisi","NamaKomisi","TglJanjiBayar",
            "DownPaymentCustomer","Demografi","PaymentMethod","NamaLeasing",
            "TDP","JmlAngsuran","AdaKTP","AdaKK","AdaNPWP",
            "AdaRek","AdaKepemilikanRumah","JadwalSurvey","TglPelunasan","DataLastUnit","NoSPK","TandaJadiMethod"};

        /// <summary>
        /// Sets all state and handlers before calling loadSoal(pengajuan) as the last step, so
        /// anything loadSoal triggers already sees initialised lists, flags and button visibility.
        /// </summary>
        public PagePengajuanDiskon(Customer cust = null, Boolean pengajuan = true)
        {
            InitializeComponent();
            Title = "Pengajuan Diskon";
            custData = cust;
            KodeCust = cust.Kode;
            // Registers the page as the app-wide target for notification refreshes before it first
            // appears; OnAppearing and OnDisappearing later set and clear the same reference.
            MelsaFen.App.discProsesPage = this;
            isDemografiFirst = false;
            isUpdatePengajuan = false;
            isProsesRefresh = false;
            isShowAllData = false;
            Items_soal = new List<Pertanyaan>();
            Items_Review = new List<Pertanyaan>();
            Items_GroupSoal = new List<GroupPertanyaan>();
            Master_GroupSoal = new List<GroupPertanyaan>();
            Items_Status = new List<Jawaban>();
            listData = new List<ReportList>();
            listDataPengajuan = new List<ModelUmum>();
            ListMasterCustomer = new List<ReportList>();

            btnAction.Clicked += BtnAction_Clicked;
            // The two buttons take their icons differently: btnAction uses the named
            // Icon64.PlusCircle constant, while btnSendMessage uses the literal index 2.
            btnAction.Source = Icon64.getIcon(Icon64.PlusCircle);
            btnSendMessage.Source = Icon64.getIcon(2);
            btnSendMessage.Clicked += BtnSendMessage_Clicked;
            btnApprove.Clicked += BtnApprove_Clicked;
            btnHistoryDiskon.Clicked += BtnHistoryDiskon_Clicked;
            btnUpdateDiskon.Clicked += BtnUpdateDiskon_Clicked;
            btnDetailCust.Clicked += BtnDetailCust_Clicked;
            btnAjukanKacab.Clicked += BtnAjukanKacab_Clicked;
            btnAjukanSM.Clicked += BtnAjukanSM_Clicked;
            listViewDataPengajuan.ItemSelected += ListViewDataPengajuan_ItemSelected;

            // Both flags are read once here, so permission changes made while the page is open are
            // not seen until a new page is built.
            hasSpecialApproveDisc = StaticItems.hasAkses("SPECIALAPPROVEDISC");
            newPengajuanDiskon = StaticItems.hasAkses("PENGAJUANDISKONBARU");
            // btnExpand reacts through a tap gesture rather than a Clicked event. The
            // updateImageExpand call shows the collapsed icon (index 1), because isShowAllData was
            // just set to false.
            var tap_rec = new TapGestureRecognizer();
            tap_rec.Tapped += ActionClickExpand_Tapped;
            btnExpand.GestureRecognizers.Add(tap_rec);
            updateImageExpand();

            var toolbarItem = new ToolbarItem { Text = "Reload" };
            toolbarItem.Clicked += Reload_Clicked;
            ToolbarItems.Add(toolbarItem);

            // Each block maps one permission key to the visibility of one menu button; buttons
            // whose key is missing stay hidden.
            if (StaticItems.hasAkses("PENGAJUANKESM"))
            {
                btnAjukanSM.IsVisible = true;
            } else
            {
                btnAjukanSM.IsVisible = false;
            }

            if (StaticItems.hasAkses("PENGAJUANKEKACAB"))
            {
                btnAjukanKacab.IsVisible = true;
            }
            else
            {
                btnAjukanKacab.IsVisible = false;
            }

            if (StaticItems.hasAkses("SHOWHISTORYDISKON"))
            {
                btnHistoryDiskon.IsVisible = true;
            }
            else
            {
                btnHistoryDiskon.IsVisible = false;
            }

            if (StaticItems.hasAkses("APPROVEPENGAJUANDISKON"))
            {
                btnApprove.IsVisible = true;
            }
            else
            {
                btnApprove.IsVisible = false;
            }

            // The update button appears either when the logged-in staff member's KodeStaff matches
            // the customer's KodeStaff or when the user holds UPDATEPENGAJUANDISKON, so owners can
            // update without the permission.
            if (cust.KodeStaff.Equals(MelsaFen.App.StaffLogin.KodeStaff) || StaticItems.hasAkses("UPDATEPENGAJUANDISKON"))
            {
                btnUpdateDiskon.IsVisible = true;
            }
            else
            {
                btnUpdateDiskon.IsVisible = false;
            }

            // A fresh ModelUnitViewNew(true) is added to layoutLastUnit once per page instance.
            layoutLastUnit.Children.Add(new ModelUnitViewNew(true));


            loadSoal(pengajuan);
        }

        private void ListViewDataPengajuan_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Clearing the selection removes the row highlight and lets the same row fire
                // again. Setting SelectedItem to null raises ItemSelected once more with a null
                // item, which simply sets null again.
                listViewDataPengajuan.SelectedItem = null;
            }
            catch
            {
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Re-registers the page whenever it returns to the top, for example after
            // PageMainDetailCust or PageHistoryService is popped.
            MelsaFen.App.discProsesPage = this;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clears the shared reference while this page is covered or gone, so the page is not
            // reached through discProsesPage until OnAppearing restores it.
            MelsaFen.App.discProsesPage = null;
        }

        /// <summary>
        /// async void, so callers cannot await it or observe failures, and every exception is
        /// swallowed. The loading dialog opens even when the code does not match KodeCust or an
        /// approve/send is running, in which case nothing reloads.
        /// </summary>
        public async void ReceiveNotif(string kode)
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    if (kode.Equals(KodeCust) && !isProsesRefresh)
                    {
                        // Master is reloaded before detail, one after the other, never in
                        // parallel.
                        await LoadMasterDiskon(true);
                        await LoadDetailDiskon();
                    }
                }
                catch
                {
                }
            }
        }


        private async void ActionClickExpand_Tapped(object sender, EventArgs e)
        {
            // The flag is flipped before both the icon update and the reload, so both see the new
            // state; for example, false becomes true, index 2 is shown, and the list reloads.
            isShowAllData = !isShowAllData;
            updateImageExpand();
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                await LoadMasterDiskon(false);
            }
        }

        public void updateImageExpand()
        {
            int indx = 1;
            if (isShowAllData)
            {
                indx = 2;
            }
            // The lambda runs whenever the image source asks for a stream, so the base64 text is
            // decoded into a new MemoryStream on each request.
            btnExpand.Source = ImageSource.FromStream(() => { return new MemoryStream(Convert.FromBase64String(iconSort[indx])); });
        }

        private async void BtnAjukanKacab_Clicked(object sender, EventArgs e)
        {
            // The menu is closed in its own try so that a failure there cannot stop the escalation
            // that follows.
            try
            {
                layoutListMenu.IsVisible = false;
                ReloadButton();
            }
            catch
            {

            }

            try
            {
                string answer = await DisplayActionSheet("Tipe Pengajuan", null, null, "By WA", "By APPS");
                // An empty answer from the action sheet skips both branches, and no loading dialog
                // opens.
                if (StaticItems.CekNotEmpty(answer))
                {
                    using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                    {
                        if (answer.Equals("By WA"))
                        {
                            try
                            {
                                PengajuanDiskon divPagination = await GetPengajuanDiskon("GETMESSAGEDISKONLIST");
                                await StaticItems.ExecuteUri(new Uri("whatsapp://send?phone=" + divPagination.KodeCust + "&text=" + divPagination.Keterangan));
                            }
                            catch
                            {
                            }
                        }
                        else if (answer.Equals("By APPS"))
                        {
                            try
                            {
                                bool a = await DisplayAlert("Konfirmasi", "Apakah anda yakin ingin pengajuan diskon ke KACAB?", "Ya", "Tidak");
                                if (a)
                                {
                                    // Argument 3 is used for KACAB and 2 for SM; the notification
                                    // is sent only when this returns true, otherwise a single
                                    // failure alert is shown.
                                    bool succeed = await runUpdateActionMessage(3);
                                    if (succeed)
                                    {
                                        bool send = false;
                                        // The body runs at least once, and the retry alert appears
                                        // only after a failed send because of short-circuit
                                        // evaluation; the loop ends on success or when the user
                                        // taps "Tidak".
                                        do
                                        {
                                            send = await SendNotifCust("Approve Diskon", MelsaFen.App.StaffLogin?.NamaLengkap + " Mengajuakan Diskon untuk Sales " + dataPengajuan.NamaSales + ", Silahakan Di cek terlebih Dahulu.", "SendNotifDiscToKacab");
                                        } while (!send && await DisplayAlert("Info", "Gagal Send Notif, Kirim ulang?", "Ya", "Tidak"));
                                    }
                                    else
                                    {
                                        await DisplayAlert("Info", "Gagal Send Notif, Silahkan dicoba lagi", "OK");
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private async void BtnAjukanSM_Clicked(object sender, EventArgs e)
        {
            try
            {
                layoutListMenu.IsVisible = false;
                ReloadButton();
            }
            catch
            {

            }

            try
            {
                // Unlike KACAB, there is no action sheet: the loading dialog opens first and stays
                // behind the confirmation alert.
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    try
                    {
                        bool a = await DisplayAlert("Konfirmasi", "Apakah anda yakin ingin pengajuan diskon ke SM?", "Ya", "Tidak");
                        if (a)
                        {
                            bool succeed = await runUpdateActionMessage(2);
                            if (succeed)
                            {
                                bool send = false;
                                do
                                {
                                    send = await SendNotifCust("Approve Diskon", MelsaFen.App.StaffLogin?.NamaLengkap + " Mengajuakan Diskon untuk Sales " + dataPengajuan.NamaSales + ", Silahakan Di cek terlebih Dahulu.", "SendNotifDiscToSM");
                                } while (!send && await DisplayAlert("Info", "Gagal Send Notif, Kirim ulang?", "Ya", "Tidak"));
                            }
                            else
                            {
                                await DisplayAlert("Info", "Gagal Send Notif, Silahkan dicoba lagi", "OK");
                            }
                        }
                    }
                    catch
                    {
                    }
                }


            }
            catch
            {
            }
        }

        private async void BtnDetailCust_Clicked(object sender, EventArgs e)
        {
            try
            {
                layoutListMenu.IsVisible = false;
                ReloadButton();
            }
            catch
            {

            }

            try
            {
                // cust stays null when the call fails, the message is not "success", the result is
                // empty, or anything throws; all of these lead to the not-found alert.
                Customer cust = null;
                try
                {
                    using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                    {
                        try
                        {
                            var dicParses = new Dictionary<string, string>
                            {
                                { "params[0]", KodeCust }
                            };

                            // The customer is fetched again from GETDATACUST rather than reusing
                            // custData, so the detail page gets the server's current data.
                            var response = await WebService.PostApiLoad<Customer>("GETDATACUST", dicParses);
                            // WebService.pesan is static and is read right after the await, so it
                            // reflects the most recent call made through WebService.
                            if (WebService.pesan.ToLower().Equals("success"))
                            {
                                Global.ShowLog("Customer : " + response.result.Count);
                                if (response.result.Count > 0)
                                {
                                    // Only the first result is taken; the loop breaks after one
                                    // item.
                                    foreach (Customer Customers in response.result)
                                    {
                                        cust = Customers;
                                        break;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                }
                catch
                {

                }

                if (cust != null)
                {
                    // Navigation happens after the loading dialog's using block has ended, so the
                    // dialog is already closed when the new page is pushed.
                    await Navigation.PushAsync(new PageMainDetailCust(cust));
                }
                else
                {
                    await DisplayAlert("Info", "Pelanggan Tidak di temukan, Silahkan dicoba lagi", "OK");
                }
            }
            catch
            {
            }
        }

        private async void Reload_Clicked(object sender, EventArgs e)
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    // The same master-then-detail order as ReceiveNotif, but without the
                    // isProsesRefresh check, so a manual reload always runs.
                    await LoadMasterDiskon(true);
                    await LoadDetailDiskon();
                }
                catch { }
            }
        }

        private void BtnUpdateDiskon_Clicked(object sender, EventArgs e)
        {
            try
            {
                layoutListMenu.IsVisible = false;
                ReloadButton();
            }
            catch
            {

            }

            // Runs even if closing the menu threw, because that failure is caught separately.
            UpdatePengajuan();
        }

        private async void BtnHistoryDiskon_Clicked(object sender, EventArgs e)
        {
            try
            {
                // This handler flips the menu's visibility, while the other menu handlers always
                // set it to false.
                layoutListMenu.IsVisible = !layoutListMenu.IsVisible;
                ReloadButton();
            }
            catch
            {

            }

            try
            {
                // Opens the history page with KodeCust, the literal 2, the report code and the
                // page title.
                await Navigation.PushAsync(new PageHistoryService(KodeCust, 2, "REPORTHISTORYDISKON", "History Diskon"));
            }
            catch
            {
            }
        }

        private async void BtnApprove_Clicked(object sender, EventArgs e)
        {
            try
            {
                layoutListMenu.IsVisible = false;
                ReloadButton();
            }
            catch
            {

            }

            try
            {
                bool a = await DisplayAlert("Confirm", "Apakah anda yakin mengApprove Pengajuan diskon ini?", "Ya", "Tidak");
                if (a)
                {
                    using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                    {
                        try
                        {
                            // Set before the status check so that a notification arriving
                            // mid-approval does not start a parallel reload; it is reset at the
                            // end of the using block, even after a caught failure.
                            isProsesRefresh = true;
                            // Only StatusPengajuan "1" takes the normal approval. Any other value
                            // goes to the special-approve branch, and a null result throws into
                            // the catch that shows the warning.
                            PengajuanDiskon statusPengajuan = await CekApproveDiskon();

                            if (statusPengajuan.StatusPengajuan.Equals("1"))
                            {
                                // Six parameters, indexes 0 to 5: the three nominal fields pass
                                // through ClearDecimal, while Bonus and TandaJadiMethod are sent
                                // as they are.
                                var dicParses = new Dictionary<string, string>
                            {
                                { "params[0]", KodeCust },
                                { "params[1]", ClearDecimal(dataPengajuan.NominalDiskon) },
                                { "params[2]", ClearDecimal(dataPengajuan.NominalKomisi) },
                                { "params[3]", dataPengajuan.Bonus },
                                { "params[4]", ClearDecimal(dataPengajuan.NominalTandaJadi) },
                                { "params[5]", dataPengajuan.TandaJadiMethod }
                            };

                                var response = await WebService.PostApiLoad<ResponseMain>("APPROVEPENGAJUANDISKONJWNEW", dicParses);
                                // Success needs both the transport message "success" and
                                // response.status "true", each compared case-insensitively.
                                if (WebService.pesan.ToLower().Equals("success") && response.status.ToLower().Equals("true"))
                                {
                                    try
                                    {
                                        bool send = false;
                                        // Repeats until SendNotifCust reports success or the
                                        // user declines to retry; the loading dialog stays open
                                        // while retrying.
                                        do
                                        {
                                            send = await SendNotifCust("Approve Diskon", "Pengajuan Diskon anda telah di Approve oleh " + MelsaFen.App.StaffLogin?.NamaLengkap, "SendNotifDisc");
                                        } while (!send && await DisplayAlert("Info", "Gagal Send Notif, Kirim ulang?", "Ya", "Tidak"));
                                    }
                                    catch
                                    {
                                    }
                                    // Only the master data is reloaded after approval, not the
                                    // detail list; this happens after the notification loop has
                                    // finished.
                                    await LoadMasterDiskon(true);
                                    Global.ShowLog("Sukses Simpan ");
                                    await DisplayAlert("Success", "Success Approve!", "Oke");
                                }
                                else
                                {
                                    Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + response.pesan);
                                    await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                                }
                            }
                            else
                            {
                                // Without the special permission, the user only sees a warning and
                                // no request is sent.
                                if (hasSpecialApproveDisc)
                                {
                                    bool approve = await DisplayAlert("Confirm", "Apakah anda ingin melakukan special Approve (karena disc lebih besar dari kapasitas anda)?", "Ya", "Tidak");
                                    if (approve)
                                    {
                                        // Awaited inside this handler's loading dialog, and while
                                        // isProsesRefresh is still true.
                                        await runSpecialUpprove();
                                    }
                                }
                                else
                                {
                                    await DisplayAlert("Warning", "Anda tidak dapat mengapprove Pengajuan Diskon ini, Silahakan Hub Atasan Anda!", "Oke");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                            Global.ShowLog("Gagal Simpan : " + ex.Message);
                        }
                        isProsesRefresh = false;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts the same six parameters as the normal approval to the same endpoint, plus
        /// params[6] = "Special". Its own catch shows the failure alert, so the approve handler's
        /// catch never sees an error from here.
        /// </summary>
        public async Task runSpecialUpprove()
        {
            try
            {
                var dicParses = new Dictionary<string, string>
                            {
                                { "params[0]", KodeCust },
                                { "params[1]", ClearDecimal(dataPengajuan.NominalDiskon) },
                                { "params[2]", ClearDecimal(dataPengajuan.NominalKomisi) },
                                { "params[3]", dataPengajuan.Bonus },
                                { "params[4]", ClearDecimal(dataPengajuan.NominalTandaJadi) },
                                { "params[5]", dataPengajuan.TandaJadiMethod },
                                { "params[6]", "Special" }
                            };

                var response = await WebService.PostApiLoad<ResponseMain>("APPROVEPENGAJUANDISKONJWNEW", dicParses);
                if (WebService.pesan.ToLower().Equals("success") && response.status.ToLower().Equals("true"))
                {
                    try
                    {
                        // Same retry as in the normal approval: the approval is already saved, and
                        // this loop holds the page until the notification goes out or the user
                        // declines to retry.
                        bool send = false;
                        do
                        {
                            send = await SendNotifCust("Approve Diskon", "Pengajuan Diskon anda telah di Approve oleh " + MelsaFen.App.StaffLogin?.NamaLengkap, "SendNotifDisc");
                        } while (!send && await DisplayAlert("Info", "Gagal Send Notif, Kirim ulang?", "Ya", "Tidak"));
                    }
                    catch
                    {
                    }
                    // As in the normal approval, only the master data is reloaded after the
                    // notification loop.
                    await LoadMasterDiskon(true);
                    Global.ShowLog("Sukses Simpan ");
                    await DisplayAlert("Success", "Success Approve!", "Oke");
                }
                else
                {
                    Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + response.pesan);
                    await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                }
            }
            catch
            {
                await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
            }
        }

        private async void BtnSendMessage_Clicked(object sender, EventArgs e)
        {
            // CekPetik is applied before the emptiness check, so the cleaned text is both
            // validated and sent.
            string pesan = StaticItems.CekPetik(entrySend.Text);
            if (StaticItems.CekNotEmpty(pesan))
            {
                // The entry is cleared before the request, so the typed text is not restored if
                // the request fails.
                entrySend.Text = "";
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    try
                    {
                        // Set inside the loading dialog and reset after the try/catch, covering
                        // both success and failure.
                        isProsesRefresh = true;
                        var dicParses = new Dictionary<string, string>
                            {
                                { "params[0]", KodeCust },
                                { "params[1]", pesan }
                            };

                        // Sends KodeCust and the cleaned message as params[0] and params[1].
                        var response = await WebService.PostApiLoad<ResponseMain>("ADDDETAILPENGAJUANDISKON", dicParses);
                        if (WebService.pesan.ToLower().Equals("success") && response.status.ToLower().Equals("true"))
                        {
                            bool send = false;
                            do
                            {
                                // The notification body is the message text itself.
                                send = await SendNotifCust("Pengajuan Diskon", pesan, "SendNotifDisc");
                            } while (!send && await DisplayAlert("Info", "Gagal Send Notif, Kirim ulang?", "Ya", "Tidak"));
                            // After sending a message, only the detail list is reloaded, unlike
                            // approval, which reloads the master data.
                            await LoadDetailDiskon();
                            Global.ShowLog("Sukses Simpan ");
                            await DisplayAlert("Success", "Success Create!", "Oke");
                        }
                        else
                        {
                            Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + response.pesan);
                            await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                        }
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                        Global.ShowLog("Gagal Simpan : " + ex.Message);
                    }
                    isProsesRefresh = false;
                }
            }
            else
            {
                // An empty message sends nothing and does not open the loading dialog.
                await DisplayAlert("Warning", "Silahkan isi pesan anda!", "Oke");
            }
        }

        private void BtnAction_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Toggles the menu, so a second tap closes it; ReloadButton runs after each
                // change.
                layoutListMenu.IsVisible = !layoutListMenu.IsVisible;
                ReloadButton();
            }
            catch
            {
            }
        }

    }
}
