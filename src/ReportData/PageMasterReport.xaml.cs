/*
 * Shows the reports available to the logged-in staff member, first as a list of report groups and
 * then as the reports inside the chosen group or matching a search. LoadMasterReport fills
 * listMasterReport from the StaticItems cache, or from the REPORTMASTERLIST call, and builds
 * listGroupReport from it. searchReport copies matching reports into listData, which backs
 * listviewReport. Picking a report runs ShowReportPage, which builds the target page and passes it
 * on through the "LoadPage" MessagingCenter message. The toolbar item and the back button switch
 * the visible panel between layoutGroup and the report list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using TalsaVex.MainHome;
using TalsaVex.PageUmum;
using TalsaVex.Service.Respons;
using MelsaFen;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.ReportData {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageMasterReport : ContentPage {
        /// <summary>
        /// Every report loaded for this page; searchReport only reads it and never changes it.
        /// </summary>
        List<MasterReport> listMasterReport;
        /// <summary>
        /// The filtered subset bound to listviewReport; it is cleared and refilled on each search,
        /// never replaced.
        /// </summary>
        List<MasterReport> listData;
        /// <summary>
        /// Group entries bound to listviewGroup: an "ALL" entry first, then one entry per distinct
        /// "GR"+GroupReport code.
        /// </summary>
        List<ModelUmum> listGroupReport;
        /// <summary>
        /// Its text names the panel that a tap will switch to; it stays blank until a group is
        /// picked.
        /// </summary>
        private ToolbarItem toolbarFilter;

        public PageMasterReport() {
            InitializeComponent();
            Title = "Report List";
            listviewReport.ItemSelected += OnItemSelected;
            listviewGroup.ItemSelected += OnItemGroupSelected;
            listMasterReport = new List<MasterReport>();
            listData = new List<MasterReport>();
            listGroupReport = new List<ModelUmum>();
            toolbarFilter = new ToolbarItem();
            toolbarFilter.Text = "";
            toolbarFilter.Clicked += ToolbarFilter_Clicked;
            ToolbarItems.Add(toolbarFilter);
            // Runs as async void without being awaited, so the constructor returns before any data
            // is loaded.
            LoadMasterReport();
        }

        private void ToolbarFilter_Clicked(object sender, EventArgs e) {
            try {
                // The toggle does nothing until a search or group pick has put rows into listData,
                // so the report panel is never shown empty from here.
                if (listData.Count > 0) {
                    layoutGroup.IsVisible = !layoutGroup.IsVisible;
                    if (layoutGroup.IsVisible)
                        toolbarFilter.Text = "List";
                    else
                        toolbarFilter.Text = "Group";
                }
            }
            catch { }
        }


        protected override void OnAppearing() {
            base.OnAppearing();
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms the press was handled. From the report list, back
        /// returns to the group panel; from the group panel it returns false and normal navigation
        /// goes ahead.
        /// </summary>
        protected override bool OnBackButtonPressed() {
            bool isBack = false;
            if (!layoutGroup.IsVisible) {
                layoutGroup.IsVisible = true;
                toolbarFilter.Text = "List";
                isBack = true;
            }
            return isBack;
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e) {
            if (e.SelectedItem == null)
                return;
            try {
                MasterReport report = (MasterReport) e.SelectedItem;
                Global.ShowLog("Report : " + report.Keterangan);
                ShowReportPage(report);
            }
            catch { }
            ((ListView) sender).SelectedItem = null; // de-select the row
        }

        private void OnItemGroupSelected(object sender, SelectedItemChangedEventArgs e) {
            if (e.SelectedItem == null)
                return;
            try {
                ModelUmum modelGroup = (ModelUmum) e.SelectedItem;
                Global.ShowLog("Report : " + modelGroup.Keterangan);
                // Group codes are "GR"+GroupReport, which is exactly what searchReport compares
                // when isGroup is true. The "ALL" entry has code "%", so it lists every report.
                searchReport(modelGroup.Kode,true);
                layoutGroup.IsVisible = false;
                toolbarFilter.Text = "Group";
            }
            catch { }
            ((ListView) sender).SelectedItem = null; // de-select the row
        }

        private void ActionSearch_Tapped(object sender, EventArgs e) {
            try {
                string searchWord = searchData.Text;
                // An empty box becomes "%", which searchReport treats as "match everything".
                if (!StaticItems.CekNotEmpty(searchWord))
                    searchWord = "%";
                searchReport(searchWord);
            }
            catch { }
        }

        /// <summary>
        /// Matching is checked in order: "%" takes all items; in group mode an exact,
        /// case-insensitive "GR"+GroupReport match; otherwise a case-insensitive substring of
        /// Keterangan or DetailReport. So in group mode a report outside the group still shows if
        /// its text contains the code, e.g. searching "GR5" matches a description containing "gr5".
        /// </summary>
        public void searchReport(string searchWord = "%", bool isGroup = false) {
            try {
                // The same listData instance is rebound at the end, and a plain List raises no
                // change events, so detaching first makes the ListView read the new contents.
                listviewReport.ItemsSource = null;
                listData.Clear();
                foreach (MasterReport item in listMasterReport) {
                    if (searchWord.Equals("%"))
                        listData.Add(item);
                    else if (isGroup && searchWord.ToUpper().Equals("GR"+item.GroupReport.ToUpper()))
                            listData.Add(item);
                        else if (item.Keterangan.ToLower().Contains(searchWord.ToLower()) ||
                                 item.DetailReport.ToLower().Contains(searchWord.ToLower()))
                                listData.Add(item);
                }
                listviewReport.ItemsSource = listData;
            }
            catch { }
        }

        private async void ShowReportPage(MasterReport report) {
            try {
                // Type is compared case-insensitively; any type other than PAGE opens the generic
                // PageReportList. For PAGE, the trimmed, lower-cased QueryReport picks the page,
                // and the exact-match checks come before the "reportfilter" substring check.
                if (report.Type.ToUpper().Equals("PAGE")) {
                    if (report.QueryReport.ToLower().Trim().Equals("salesreport")) {
                        MessagingCenter.Send((ContentPage)new PageUtamaReport(0) {TitlePage = report.Keterangan}, "LoadPage");
                    }
                    else
                    if (report.QueryReport.ToLower().Trim().Equals("unitreport")) {
                        MessagingCenter.Send((ContentPage)new PageUtamaReport(1) { TitlePage = report.Keterangan }, "LoadPage");
                    }
                    else
                    if (report.QueryReport.ToLower().Trim().Equals("remindersbe")) {
                        List<ModelUmum> listAction = new List<ModelUmum>();
                        // Disposing the loading dialog when the using block ends hides it before
                        // the new page is sent.
                        using (UserDialogs.Instance.Loading("Loading...")) {
                            List<ModelUmum> listSet = await getSettingReport(report.Kode);
                            listAction = listSet;
                        }

                        MessagingCenter.Send((ContentPage)new PageReminderSBE(listAction), "LoadPage");
                    }
                    else
                    if (report.QueryReport.ToLower().Trim().Equals("quotelist")) {
                        MessagingCenter.Send((ContentPage)new PageHistoryQuotation(), "LoadPage");
                    }else
                    if (report.QueryReport.ToLower().Trim().Equals("reportbooking")) {
                        MessagingCenter.Send((ContentPage)new PageReportFilter(), "LoadPage");
                    }
                    else
                    if (report.QueryReport.ToLower().Trim().Contains("reportfilter")) {
                        try {
                            // QueryReport is '#'-separated: part 1 is a page number, part 2 goes
                            // to the constructor, part 3 becomes KodeApiDetail, and spaces are
                            // removed. For "reportfilter#2#A#B", pageLoad is 2, so settings are
                            // fetched. If the number does not parse, pageLoad stays 0. With fewer
                            // than four parts, the index error is caught and no page is sent.
                            string[] pecah = report.QueryReport.Split("#");
                            int pageLoad = 0;
                            try {
                                pageLoad = Convert.ToInt32(pecah[1].Replace(" ", ""));
                            }
                            catch { }
                            List<ModelUmum> listAction = new List<ModelUmum>();
                            // Action settings are fetched only for page numbers above 1; otherwise
                            // an empty list is passed.
                            if (pageLoad > 1) {
                                using (UserDialogs.Instance.Loading("Loading...")) {
                                    List<ModelUmum> listSet = await getSettingReport(report.Kode);
                                    listAction = listSet;
                                }
                            }

                            MessagingCenter.Send((ContentPage)new PageReportFilter(pageLoad,pecah[2].Replace(" ", ""),listAction) { 
                                Title = report.Keterangan,
                                KodeApiDetail = pecah[3].Replace(" ", ""),
                                KodeReport = report.Kode
                            }, "LoadPage");
                        }
                        catch { }
                    }
                    else
                    if (report.QueryReport.ToLower().Trim().Equals("detailmachingunit")) {
                    }
                    else
                        await DisplayAlert("Info", "No Pege Loaded", "Ok");
                }
                else {
                    MessagingCenter.Send((ContentPage)new PageReportList(report), "LoadPage");
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads the settings cached in StaticItems for this report first. Only when that is empty
        /// does it post REPORTACTIONDATANEW with the report code and "1", caching each returned
        /// item. Any failure returns the empty list, never null.
        /// </summary>
        public async System.Threading.Tasks.Task<List<ModelUmum>> getSettingReport(string KodeReport) {
            List<ModelUmum> listAction = new List<ModelUmum>();
            try {
                listAction = StaticItems.GetReportSetting(KodeReport, 1);
                if (listAction.Count <= 0) {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("params[0]", KodeReport);
                    param.Add("params[1]", "1");
                    
                    ModelUmum isiData = await WebService.PostApiLoad<ModelUmum>("REPORTACTIONDATANEW", param,false);
                    if (listAction.Count > 0) {
                        listAction.Clear();
                    }
                    // Success is judged by the status text WebService.pesan read after the call,
                    // not by the returned object alone.
                    if (WebService.pesan.ToLower().Equals("success") && isiData.result.Count > 0) {
                        foreach (ModelUmum item in isiData.result) {
                            listAction.Add(item);
                            StaticItems.SetReportSetting(item);
                        }
                    }
                }
            }
            catch { }
            return listAction;
        }

        private async void LoadMasterReport() {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...")) {
                try {
                    // The master list is fetched once and kept in StaticItems.Items_MasterReport,
                    // so later visits copy from the cache. A failed fetch leaves the cache empty,
                    // so the next load tries the server again.
                    if (StaticItems.Items_MasterReport.Count <= 0) {
                        Dictionary<string, string> param = new Dictionary<string, string>();
                        // The uppercased Jabatan of the logged-in staff is the only parameter; the
                        // null-conditionals pass null instead of throwing when there is no login.
                        param.Add("params[0]", MelsaFen.App.staffLogin?.Jabatan?.ToUpper());
                        MasterReport MasterReport =
                            await WebService.PostApiLoad<MasterReport>("REPORTMASTERLIST", param, false);

                        if (WebService.pesan.ToLower().Equals("success")) {
                            Global.ShowLog("Report : " + MasterReport.result.Count);
                            if (MasterReport.result.Count > 0) {
                                foreach (MasterReport report in MasterReport.result) {
                                    listMasterReport.Add(report);
                                    StaticItems.Items_MasterReport.Add(report);
                                }
                            }
                        }
                        else {
                            adaErrorLoad = true;
                        }
                    }
                    else {
                        foreach (MasterReport report in StaticItems.Items_MasterReport) {
                            listMasterReport.Add(report);
                        }
                    }
                }
                catch { }
                try {
                    // Module access data is loaded here when absent, inside the same loading
                    // dialog, whatever happened with the report list.
                    if (StaticItems.Items_ModulAkses.Count <= 0) {
                        await Utils.MasterData.GetModulAkses();
                    }
                }
                catch { }
            }

            if (adaErrorLoad) {
                // Asked only after the loading dialog is gone. On Yes, the local list is cleared
                // and the method starts again without awaiting itself, so each failure can prompt
                // again.
                bool answere = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang",
                    "Yes", "No");
                if (answere) {
                    listMasterReport.Clear();
                    LoadMasterReport();
                }
            }
            else {
                listGroupReport.Clear();
                // The "ALL" entry goes in first so it always heads the group list; its "%" code
                // makes searchReport return every report.
                listGroupReport.Add(new ModelUmum() {
                    Kode = "%",
                    Keterangan = "ALL",
                    LinkDetail = "#e0e0e0"
                });
                try {
                    foreach (MasterReport item in listMasterReport) {
                        try {
                            ModelUmum report = new ModelUmum() {
                                Kode = "GR" + item.GroupReport,
                                Keterangan = item.KeteranganGroup,
                                LinkDetail = item.KodeWarna
                            };

                            // Groups are de-duplicated by Kode, so the first report seen in a
                            // group supplies that group's Keterangan and LinkDetail.
                            bool ada = false;
                            foreach (ModelUmum cek in listGroupReport) {
                                if (cek.Kode.Equals(report.Kode))
                                    ada = true;
                            }
                            if (!ada)
                                listGroupReport.Add(report);
                        }
                        catch { }
                    }
                }
                catch { }

                // Only the group list is bound here; the report list stays empty until a group
                // pick or search fills listData.
                listviewGroup.ItemsSource = null;
                listviewGroup.ItemsSource = listGroupReport;

                try {
                    // A pending StaticItems.kodeMasterReport opens that report directly. It is
                    // cleared before the call so it fires only once. If no report has that code,
                    // FirstOrDefault gives null and ShowReportPage's catch ends the call without
                    // opening anything.
                    if (StaticItems.CekNotEmpty(StaticItems.kodeMasterReport)) {
                        string kodeReport = StaticItems.kodeMasterReport;
                        MasterReport report = listMasterReport.Where(arg => arg.Kode == kodeReport).FirstOrDefault();
                        StaticItems.kodeMasterReport = "";
                        ShowReportPage(report);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Always fetches from the server and neither reads nor fills the StaticItems cache. It
        /// binds the full list straight to listviewReport and builds no group list.
        /// </summary>
        private async void LoadMasterReport2() {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading...")) {
                try {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("params[0]", MelsaFen.App.staffLogin?.Jabatan?.ToUpper());
                    MasterReport MasterReport = await WebService.PostApiLoad<MasterReport>("REPORTMASTERLIST", param,false);

                    if (WebService.pesan.ToLower().Equals("success")) {
                        Global.ShowLog("Report : " + MasterReport.result.Count);
                        if (MasterReport.result.Count > 0) {
                            foreach (MasterReport report in MasterReport.result) {
                                listMasterReport.Add(report);
                            }
                        }
                        // Detached first and then rebound so the ListView picks up the items added
                        // to the same list instance.
                        listviewReport.ItemsSource = null;
                        listviewReport.ItemsSource = listMasterReport;
                        try {
                            if (StaticItems.CekNotEmpty(StaticItems.kodeMasterReport)) {
                                string kodeReport = StaticItems.kodeMasterReport;
                                MasterReport report =
                                    listMasterReport.Where(arg => arg.Kode == kodeReport).FirstOrDefault();
                                StaticItems.kodeMasterReport = "";
                                ShowReportPage(report);
                            }
                        }
                        catch { }
                    }
                    else {
                        adaErrorLoad = true;
                    }
                }
                catch { }
                try {
                    if (StaticItems.Items_ModulAkses.Count <= 0) {
                        await Utils.MasterData.GetModulAkses();
                    }
                }
                catch { }
            }

            if (adaErrorLoad) {
                bool answere = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang",
                    "Yes", "No");
                if (answere) {
                    // The list is cleared before retrying so the new results are not appended to
                    // the ones already loaded.
                    listMasterReport.Clear();
                    LoadMasterReport2();
                }
            }
        }
    }
}
