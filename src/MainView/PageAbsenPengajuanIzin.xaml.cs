/*
 * Drives a Xamarin.Forms form for submitting an "izin" request. The user picks cascading options
 * from pickers, adds date ranges with a required remark, and adds staff chosen from a searchable
 * popup. Picker choices are kept in the dt* string fields. Staff and date entries live as row
 * views inside two stack layouts, each with a placeholder row that is switched off when a real row
 * is added and switched back on once no row is active. On submit, the active staff codes and the
 * encoded date entries are each joined with commas and passed to SaveFormIzin. OnAppearing chooses
 * a loader from the code given to the constructor.
 */
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.MainView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageAbsenPengajuanIzin : ContentPage
    {

        /// <summary>
        /// Option lists of Jawaban items for the picker chain.
        /// </summary>
        public List<Service.Respons.Jawaban> ItemsJenis;
        public List<Service.Respons.Jawaban> ItemsTipe;
        public List<Service.Respons.Jawaban> ItemsJumlahTipe;


        /// <summary>
        /// Staff list fetched from the "GETALLSTAFF" call. It is filled only once, on the first
        /// ShowAddStaff call that finds it empty, and reused after that.
        /// </summary>
        List<Service.Respons.Sales> lsStaffMaster = new List<Service.Respons.Sales>();
        /// <summary>
        /// Constructor argument: "" makes OnAppearing call GETDataFormIzin, and "NEW" makes it call
        /// loadDataFilter and makes ShowPage show the add layout instead of the update layout.
        /// </summary>
        string kodeFormIzin = "";
        string kodePicFormIzin = "";

        /// <summary>
        /// Codes of the current selections in the picker chain. A field is reset to "" whenever its
        /// picker is hidden or cleared by a change further up the chain.
        /// </summary>
        public string dtJenis = "";
        public string dtTipe = "";
        public string dtNextTipe = "";
        public string dtJmlTipe = "";

        /// <summary>
        /// The most recent staff popup. isDialogShow reads it so the back button can close it.
        /// </summary>
        Dialog.DialogSearchList popupType;
        public PageAbsenPengajuanIzin(string kode = "")
        {
            InitializeComponent();
            Title = "Form Pengajuan Izin";
            kodeFormIzin = kode;
            ItemsJenis = new List<Service.Respons.Jawaban>();
            ItemsTipe = new List<Service.Respons.Jawaban>();
            ItemsJumlahTipe = new List<Service.Respons.Jawaban>();
            btnAddDate.Clicked += BtnAddDate_Clicked;
            btnAddStaff.Clicked += BtnAddStaff_Clicked;
            btnBackInfo.Clicked += BtnBackInfo_Clicked;
            btnBackIzin.Clicked += BtnBackIzin_Clicked;
            btnSubmitIzin.Clicked += BtnSubmitIzin_Clicked;

            btnSubmitAddTgl.Clicked += BtnSubmitAddTgl_Clicked;

            // Each list starts with one placeholder row. AddStaff and AddTanggal switch it off
            // when a real entry is added, and the delete handlers switch it back on.
            slAnggotaStaff.Children.Add(new CustomView.ItemlistSingle());
            slTanggalPengajuan.Children.Add(new CustomView.ItemlistMulty());

            lsStaffMaster = new List<Service.Respons.Sales>();
            // Default number of days before today that the start and end date pickers allow.
            int minDate = 3;

            // When the FORMIZINMINDATE access value parses as an integer, both pickers allow that
            // many days back. For example, "7" sets the minimum to today minus 7 days.
            if (StaticItems.hasAkses("FORMIZINMINDATE"))
            {
                string diz = StaticItems.valueAkses("FORMIZINMINDATE", 4);
                if(int.TryParse(diz,out minDate))
                {
                    dpTglAwal.MinimumDate = DateTime.Today.AddDays((-1)*minDate);
                    dpTglAkhir.MinimumDate = DateTime.Today.AddDays((-1) * minDate);
                }
            }
            // Applies the three-day default when minDate is still 3.
            if(minDate == 3)
            {
                dpTglAwal.MinimumDate = DateTime.Today.AddDays(-3);
                dpTglAkhir.MinimumDate = DateTime.Today.AddDays(-3);
            }
            dpTglAwal.DateSelected += DpTglAwal_DateSelected;

            TapGestureRecognizer tap_back = new TapGestureRecognizer();
            tap_back.Tapped += ActionBack_Tapped;
            // Tapping the date-entry overlay closes it, as ActionBack_Tapped does.
            pageAddTanggal.GestureRecognizers.Add(tap_back);

            TapGestureRecognizer tap_dialog = new TapGestureRecognizer();
            frameAddTanggal.GestureRecognizers.Add(tap_dialog);
        }

        private void ActionBack_Tapped(object sender, EventArgs e)
        {
            if (pageAddTanggal.IsVisible)
            {
                pageAddTanggal.IsVisible = false;
            }
        }
        /// <summary>
        /// First link of the picker chain. A Jawaban whose LinkedCode is "1" shows the Tipe picker.
        /// Any other value hides it and clears the Tipe, JumlahTipe and NextTipe selections below
        /// it. A null SelectedItem makes jawab.Kode throw, and the empty catch then leaves all
        /// fields unchanged.
        /// </summary>
        private void Jenis_Changed(object sender, EventArgs e)
        {
            try
            {
                var jawab = (Service.Respons.Jawaban)pKeperluan.SelectedItem;
                dtJenis = jawab.Kode;
                ldTipe.IsVisible = (jawab.LinkedCode == "1");
                if (!ldTipe.IsVisible)
                {
                    dtTipe = "";
                    pTipe.SelectedItem = null;

                    if (ldJumlahTipe.IsVisible)
                    {
                        dtJmlTipe = "";
                        ldJumlahTipe.IsVisible = false;
                        pJumlahTipe.SelectedItem = null;
                    }

                    if (ldNextTipe.IsVisible)
                    {
                        dtNextTipe = "";
                        ldNextTipe.IsVisible = false;
                        pNextTipe.SelectedItem = null;
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Second link: LinkedCode "1" shows the JumlahTipe picker. Otherwise the count is cleared
        /// and NextTipe is hidden and reset.
        /// </summary>
        private void Tipe_Changed(object sender, EventArgs e)
        {
            try
            {
                var jawab = (Service.Respons.Jawaban)pTipe.SelectedItem;
                dtTipe = jawab.Kode;
                ldJumlahTipe.IsVisible = (jawab.LinkedCode == "1");
                if (!ldJumlahTipe.IsVisible)
                {
                    dtJmlTipe = "";
                    pJumlahTipe.SelectedItem = null;
                    if (ldNextTipe.IsVisible)
                    {
                        dtNextTipe = "";
                        ldNextTipe.IsVisible = false;
                        pNextTipe.SelectedItem = null;
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Last link of the chain. It only records the chosen code, and a null selection is
        /// swallowed by the catch.
        /// </summary>
        private void NextTipe_Changed(object sender, EventArgs e)
        {
            try
            {
                var jawab = (Service.Respons.Jawaban)pNextTipe.SelectedItem;
                dtNextTipe = jawab.Kode;
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Reads the count from Jawaban.Kode. For example, "2" sets dtJmlTipe to "2" and shows
        /// NextTipe, while "0" stores "" and hides and clears NextTipe. A non-numeric Kode makes
        /// Convert.ToInt32 throw, which leaves dtJmlTipe and the visibility unchanged.
        /// </summary>
        private void JumlahTipe_Changed(object sender, EventArgs e)
        {
            try
            {
                var jawab = (Service.Respons.Jawaban)pJumlahTipe.SelectedItem;
                string jmlx = jawab.Kode;
                dtJmlTipe =  (Convert.ToInt32(jmlx) > 0 ? jmlx : "");
                ldNextTipe.IsVisible = (Convert.ToInt32(jmlx) > 0);
                if (!ldNextTipe.IsVisible)
                {
                    pNextTipe.SelectedItem = null;
                    dtNextTipe = "";
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Same logic as JumlahTipe_Changed, but for a picker whose items are plain strings instead
        /// of Jawaban objects.
        /// </summary>
        private void JumlahTipeX_Changed(object sender, EventArgs e)
        {
            try
            {
                string jmlx = (string)pJumlahTipe.SelectedItem;
                dtJmlTipe = (Convert.ToInt32(jmlx) > 0 ? jmlx : "");
                ldNextTipe.IsVisible = (Convert.ToInt32(jmlx) > 0);
                if (!ldNextTipe.IsVisible)
                {
                    pNextTipe.SelectedItem = null;
                    dtNextTipe = "";
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Keeps the end date no earlier than the start date. For example, moving the start past
        /// the current end date pulls the end date up to the start and raises its minimum to match.
        /// </summary>
        private void DpTglAwal_DateSelected(object sender, DateChangedEventArgs e)
        {
            dpTglAkhir.MinimumDate = dpTglAwal.Date;
            if (dpTglAkhir.Date < dpTglAwal.Date)
            {
                dpTglAkhir.Date = dpTglAwal.Date;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // Runs on every appearance. Codes other than "" and "NEW" load nothing here.
            if (kodeFormIzin == "")
            {
                GETDataFormIzin();
              
            }
            else if (kodeFormIzin == "NEW")
            {
                
                loadDataFilter();
              
            }
        }
        /// <summary>
        /// The back button first closes an open staff popup, because isDialogShow closes it as a
        /// side effect. Next it closes the date overlay. Only when neither is open does it leave
        /// the page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (isDialogShow)
            {
                return true;
            }
            if (pageAddTanggal.IsVisible)
            {
                pageAddTanggal.IsVisible = false;
                return true;
            }
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// act 0 shows the info panel with the given message, and act 1 shows the main layout. Any
        /// other value hides both.
        /// </summary>
        public void ShowPage(int act = 0, string pesan = "Loading Pengajuan")
        {
            pageInfo.IsVisible = (act == 0);
            layoutUtama.IsVisible = (act == 1);

            if (act == 0)
            {
                labelMessageInfo.Text = pesan;
                
            }
            bool eventActive = (kodeFormIzin == "NEW");
         
            

            layoutMasterUpdate.IsVisible = !eventActive;
            layoutMasterAdd.IsVisible = eventActive;
        }

        

        private void BtnAddStaff_Clicked(object sender, EventArgs e)
        {
            ShowAddStaff();
        }

        private void BtnAddDate_Clicked(object sender, EventArgs e)
        {
            pageAddTanggal.IsVisible = true;
        }

        private void BtnBackInfo_Clicked(object sender, EventArgs e)
        {
            CloseApps();
        }

        private void BtnBackIzin_Clicked(object sender, EventArgs e)
        {
            CloseApps();
        }

        /// <summary>
        /// DisplayAlert returns true for "Ya", so "tidak" is true when the user confirms. Only
        /// index 0 of listTglPengajuan, the encoded strings, is sent. The staff codes are joined
        /// the same way, for example "S1,S2".
        /// </summary>
        private async void BtnSubmitIzin_Clicked(object sender, EventArgs e)
        {
            bool tidak = await DisplayAlert("Konfirmasi", "Apakah anda yakin?", "Ya", "Tidak");
            if (tidak)
            {
                
                var listStaf = listKodeStaff;
                string kodeStaff = String.Join(",", listStaf.ToArray());

                var listTgl = listTglPengajuan[0];
                string tglPengajuan = String.Join(",", listTgl.ToArray());

                SaveFormIzin(kodeStaff, tglPengajuan);
            }
        }

        /// <summary>
        /// The start date as yyyyMMdd becomes the row key. Adding another range with the same start
        /// date therefore replaces that row's data instead of adding a second row. The remark
        /// editor is not cleared after adding.
        /// </summary>
        private void BtnSubmitAddTgl_Clicked(object sender, EventArgs e)
        {
            if (StaticItems.CekNotEmpty(edKeterangan.Text))
            {
                pageAddTanggal.IsVisible = false;
                string kode_dt = dpTglAwal.Date.ToString("yyyyMMdd");
                Dictionary<string, string> dataDT = new Dictionary<string, string>();
                dataDT.Add("TglAwal", dpTglAwal.Date.ToString("yyyy-MM-dd"));
                dataDT.Add("TglAkhir", dpTglAkhir.Date.ToString("yyyy-MM-dd"));
                dataDT.Add("Keterangan", edKeterangan.Text);

                AddTanggal(kode_dt, dataDT);
            }
            else
            {
                DisplayAlert("Info", "Keterangan tidak Boleh kosong", "Oke");
            }
        }
        public void CloseApps()
        {
            try
            {
                Navigation.PopAsync();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Codes of active staff rows with a non-empty Kode, in display order. A row that is not an
        /// ItemlistSingle stops the loop and returns what was collected so far.
        /// </summary>
        public List<string> listKodeStaff
        {
            get
            {
                List<string> listKode = new List<string>();
                try
                {
                    foreach (View listAll in slAnggotaStaff.Children)
                    {
                        CustomView.ItemlistSingle item = (CustomView.ItemlistSingle)listAll;
                        if (item.Kode != "" && item.IsAktif)
                        {
                            listKode.Add(item.Kode);
                        }
                    }
                }
                catch
                {

                }
                return listKode;
            }
        }

        /// <summary>
        /// Index 0 holds one encoded string per active date row, such as
        /// "1.&lt;TglAwal&gt;.&lt;TglAkhir&gt;.&lt;remark&gt;", with the remark escaped by
        /// cekInput. Each later index holds that row's fields unescaped as [number, TglAwal,
        /// TglAkhir, Keterangan]. Numbering counts only included rows, starting at 1. Index 0
        /// always exists, even when there are no rows.
        /// </summary>
        public List<List<string>> listTglPengajuan
        {
            get
            {
                List<List<string>> listAll = new List<List<string>>();
                try
                {
                    listAll.Add(new List<string>());
                    int nll = 1;
                    foreach (View vi in slTanggalPengajuan.Children)
                    {
                        CustomView.ItemlistMulty item = (CustomView.ItemlistMulty)vi;
                        if (item.Kode != "" && item.IsAktif)
                        {
                            Dictionary<string, string> dataList = item.Data;
                            // The parts are joined with "." and the entries later with ",", so the
                            // remark must be escaped to keep both separators unambiguous.
                            listAll[0].Add(nll.ToString() + "." + dataList["TglAwal"] + "." + dataList["TglAkhir"]+ "." + cekInput(dataList["Keterangan"]));

                            List<string> listDt = new List<string>();
                            listDt.Add(nll.ToString() + "");
                            listDt.Add(dataList["TglAwal"]);
                            listDt.Add(dataList["TglAkhir"]);
                            listDt.Add(dataList["Keterangan"]);

                            listAll.Add(listDt);
                            nll++;
                        }
                    }
                }
                catch
                {

                }
                return listAll;
            }
        }

        /// <summary>
        /// Escapes the two separator characters. For example, "a.b,c" becomes "a#TITIK#b#KOMA#c". A
        /// null input makes Replace throw, and the null is returned unchanged.
        /// </summary>
        public string cekInput(string data)
        {
            try
            {
                data = data.Replace(".", "#TITIK#");
                data = data.Replace(",", "#KOMA#");
            }
            catch
            {

            }
            return data;
        }
        /// <summary>
        /// Shows a loading dialog, loads the staff list if it is still empty, and builds popup
        /// entries only for staff whose KodeStaff is not already active in the form. The popup is
        /// not shown when no candidates remain or loading failed.
        /// </summary>
        public async void ShowAddStaff()
        {

            List<Dialog.DataPopup> list = new List<Dialog.DataPopup>();
            try
            {
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    if (lsStaffMaster.Count <= 0)
                    {
                        var dataRespone = await WebService.PostApiLoad<Service.Respons.Sales>("GETALLSTAFF", null, false);
                        // Success is judged by the shared WebService.pesan text, not by the
                        // response object.
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            Global.ShowLog("STAFF : " + dataRespone.result.Count.ToString());
                            if (dataRespone.result.Count > 0)
                            {
                                foreach (Service.Respons.Sales sales in dataRespone.result)
                                {
                                    lsStaffMaster.Add(sales);
                                }
                            }
                        }
                    }
                    List<string> oPic = listKodeStaff;
                    foreach (Service.Respons.Sales a in lsStaffMaster)
                    {
                        try
                        {
                            bool foundPic = false;
                            foreach (string d in oPic)
                            {
                                if (a.KodeStaff == d)
                                {
                                    foundPic = true;
                                }
                            }
                            if (!foundPic)
                            {
                                // The popup Value joins name and position with the "#DETAIL#"
                                // marker. That text becomes the row's Keterangan through
                                // TimeSelected.
                                list.Add(new Dialog.DataPopup(a.KodeStaff, a.NamaLengkap + "#DETAIL#" + a.Jabatan, true));
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            } catch(Exception ed)
            {
                Global.ShowLog("Error : " + ed.Message);
            }


            // The loading dialog has already been disposed here, so it does not overlap the popup.
            if (list.Count > 0)
            {
                // Each call creates a new popup and subscribes TimeSelected to it.
                popupType = new Dialog.DialogSearchList(list)
                {
                    HasSystemPadding = true,
                    TitleView = "Staff"
                };
                popupType.CallbackEvent += TimeSelected;
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupType);
            }
        }

        /// <summary>
        /// Adds the chosen staff as a row, with the popup's Value as its description.
        /// </summary>
        void TimeSelected(object sender, Dialog.DataPopup e)
        {
            AddStaff(e.Kode, e.Value);
        }
        /// <summary>
        /// Getter with a side effect: if the popup exists and is not yet closed, it closes it and
        /// returns true. Any exception counts as no dialog showing.
        /// </summary>
        public bool isDialogShow
        {
            get
            {
                try
                {
                    if (popupType == null)
                        return false;

                    if (popupType.isClosedDialog)
                        return false;

                    popupType.CloseDialog();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Deactivates placeholder rows (empty Kode). It reactivates and overwrites a row whose
        /// Kode matches, or otherwise appends a new row wired to DataX_actionData. The loop visits
        /// every row even after a match.
        /// </summary>
        public void AddTanggal(string kode, Dictionary<string, string> data)
        {
            try
            {
                bool foundApi = false;
                foreach (View list_ in slTanggalPengajuan.Children)
                {
                    CustomView.ItemlistMulty listItem = (CustomView.ItemlistMulty)list_;
                    if (listItem.Kode == "")
                    {
                        listItem.IsAktif = false;
                    }
                    else if (listItem.Kode == kode)
                    {
                        listItem.IsAktif = true;
                        listItem.Data = data;

                        foundApi = true;
                    }
                }

                if (!foundApi)
                {
                    var listData = new CustomView.ItemlistMulty();
                    listData.Kode = kode;
                    listData.Data = data;

                    listData.actionData += DataX_actionData;
                    slTanggalPengajuan.Children.Add(listData);
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Only "DELETE" is handled. When no date row is active anymore, the first inactive
        /// placeholder is switched back on, or a new placeholder is appended if none exists, so the
        /// list is never left empty.
        /// </summary>
        private void DataX_actionData(object sender, string status)
        {
            try
            {
                if (status == "DELETE")
                {
                    bool foundCOB = false;
                    foreach (View list_ in slTanggalPengajuan.Children)
                    {
                        CustomView.ItemlistMulty listItem = (CustomView.ItemlistMulty)list_;
                        if (listItem.IsAktif)
                        {
                            foundCOB = true;
                            break;
                        }
                    }
                    if (!foundCOB)
                    {
                        bool foundEmpty = false;
                        foreach (View list_ in slTanggalPengajuan.Children)
                        {
                            CustomView.ItemlistMulty listItem = (CustomView.ItemlistMulty)list_;
                            if (listItem.Kode == "" && listItem.IsAktif == false)
                            {
                                listItem.IsAktif = true;
                                foundEmpty = true;
                                break;
                            }
                        }
                        if (!foundEmpty)
                        {
                            slTanggalPengajuan.Children.Add(new CustomView.ItemlistMulty());
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same pattern as AddTanggal, but staff placeholders are recognised by Keterangan "Belum
        /// Ada" instead of an empty Kode. hideDelete is applied both to a reactivated row and to a
        /// new one.
        /// </summary>
        public void AddStaff(string kode, string ket, bool hideDelete = false)
        {
            try
            {
                bool foundApi = false;
                foreach (View list_ in slAnggotaStaff.Children)
                {
                    CustomView.ItemlistSingle listItem = (CustomView.ItemlistSingle)list_;
                    if (listItem.Keterangan == "Belum Ada")
                    {
                        listItem.IsAktif = false;
                    }
                    else if (listItem.Kode == kode)
                    {
                        listItem.IsAktif = true;
                        listItem.SetHideDelete(hideDelete);
                        foundApi = true;
                    }
                }

                if (!foundApi)
                {
                    var listData = new CustomView.ItemlistSingle(hideDelete);
                    listData.Kode = kode;
                    listData.Keterangan = ket;

                    listData.actionData += Data_actionData;
                    slAnggotaStaff.Children.Add(listData);
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Mirrors DataX_actionData for the staff list, restoring a "Belum Ada" placeholder once no
        /// staff row is active.
        /// </summary>
        private void Data_actionData(object sender, string status)
        {
            try
            {
                if (status == "DELETE")
                {
                    bool foundCOB = false;
                    foreach (View list_ in slAnggotaStaff.Children)
                    {
                        CustomView.ItemlistSingle listItem = (CustomView.ItemlistSingle)list_;
                        if (listItem.IsAktif)
                        {
                            foundCOB = true;
                            break;
                        }
                    }
                    if (!foundCOB)
                    {
                        bool foundEmpty = false;
                        foreach (View list_ in slAnggotaStaff.Children)
                        {
                            CustomView.ItemlistSingle listItem = (CustomView.ItemlistSingle)list_;
                            if (listItem.Keterangan == "Belum Ada" && listItem.IsAktif == false)
                            {
                                listItem.IsAktif = true;
                                foundEmpty = true;
                                break;
                            }
                        }
                        if (!foundEmpty)
                        {
                            slAnggotaStaff.Children.Add(new CustomView.ItemlistSingle());
                        }
                    }
                }
            }
            catch
            {

            }
        }
    }
}
