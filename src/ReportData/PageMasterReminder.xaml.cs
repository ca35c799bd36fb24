/*
 * Shows the reminder reports available to the logged-in staff member and opens the one the user
 * taps. LoadMasterReport fills the list from the shared StaticItems cache. If that cache is empty,
 * it posts REMINDERLIST to the web service and saves the rows in the cache. OnItemSelected hands
 * the tapped MasterReport to ShowReportPage, which picks a page from the report's Type and
 * QueryReport and publishes it through MessagingCenter as a "LoadPage" message. getSettingReport
 * supplies the action settings some of those pages need, from the same cache first and then from
 * the service.
 */
using TalsaVex.Service.Respons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.ReportData
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class PageMasterReminder : ContentPage
	{
        /// <summary>
        /// Rows bound to listviewReport; LoadMasterReport only appends, so a reload must clear it
        /// first.
        /// </summary>
        List<MasterReport> listMasterReport;
        public PageMasterReminder()
		{
			InitializeComponent ();
            Title = "Reminder List";
            // The handler is attached before loading so taps work as soon as rows appear.
            listviewReport.ItemSelected += OnItemSelected;
            listMasterReport = new List<MasterReport>();
            // LoadMasterReport is async void, so the constructor returns before the rows arrive.
            LoadMasterReport();
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem back to null below raises this event again with a null item,
            // which stops here.
            if (e.SelectedItem == null)
                return;

            try
            {
                if (e.SelectedItem is MasterReport item)
                {
                    Global.ShowLog("Report : " + item.Keterangan);
                    // Not awaited; the selection is cleared without waiting for navigation.
                    ShowReportPage(item);
                }
            }
            catch { }

            ((ListView)sender).SelectedItem = null;
        }

        async void ShowReportPage(MasterReport report)
        {
            try
            {
                // Only Type "PAGE" (any case) goes through the QueryReport routing; every other
                // type opens a generic PageReportList.
                if (report.Type.ToUpper().Equals("PAGE"))
                {
                    // QueryReport is lower-cased and trimmed before each comparison, so "
                    // SalesReport " matches too.
                    if (report.QueryReport.ToLower().Trim().Equals("salesreport"))

                    {
                        MessagingCenter.Send((ContentPage)new TalsaVex.MainHome.PageUtamaReport(0), "LoadPage");
                    }
                    else if (report.QueryReport.ToLower().Trim().Equals("unitreport"))
                    {
                        MessagingCenter.Send((ContentPage)new TalsaVex.MainHome.PageUtamaReport(1), "LoadPage");
                    }
                    else
                    if (report.QueryReport.ToLower().Trim().Equals("remindersbe"))
                    {
                        List<ModelUmum> listAction = new List<ModelUmum>();
                        using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
                        {
                            // The loading dialog stays up until the settings arrive from cache or
                            // service, then the page is built with them.
                            listAction = await getSettingReport(report.Kode);
                        }
                        MessagingCenter.Send((ContentPage)new PageReminderSBE(listAction), "LoadPage");

                    }
                    else if (report.QueryReport.ToLower().Trim().Equals("reminderprasbe"))
                    {
                        List<ModelUmum> listAction = new List<ModelUmum>();
                        using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
                        {
                            listAction = await getSettingReport(report.Kode);
                        }
                        MessagingCenter.Send((ContentPage)new PageReminderPraSbe(listAction), "LoadPage");
                    }
                    else if (report.QueryReport.ToLower().Trim().Equals("quotelist"))
                    {
                        MessagingCenter.Send((ContentPage)new TalsaVex.PageUmum.PageHistoryQuotation(), "LoadPage");
                    }
                    else if (report.QueryReport.ToLower().Trim().Equals("reportbooking"))
                    {
                        MessagingCenter.Send((ContentPage)new TalsaVex.MainHome.PageReportFilter(0, "", null), "LoadPage");
                    }
                    else if (report.QueryReport.ToLower().Trim().Contains("reportfilter"))
                    {
                        try
                        {

                        // For "reportfilter#2#abc#def", pecah[1] becomes pageLoad 2, pecah[2]
                        // "abc" goes to the constructor and pecah[3] "def" becomes KodeApiDetail.
                        // With fewer than four parts, the indexing throws, the outer catch takes
                        // it, and no page is sent.
                        string[] pecah = report.QueryReport.Split("#");
                        int pageLoad = 0;
                        try
                        {
                            // A non-numeric part leaves pageLoad at 0.
                            pageLoad = Convert.ToInt32(pecah[1].Replace(" ",""));
                        }
                        catch { }

                        List<ModelUmum> listAction = new List<ModelUmum>();
                        // Settings are fetched only when pageLoad is above 1; otherwise the page
                        // gets an empty list.
                        if (pageLoad > 1)
                        {
                            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
                            {
                                listAction = await getSettingReport(report.Kode);
                            }

                        }
                        MessagingCenter.Send((ContentPage)new TalsaVex.MainHome.PageReportFilter(pageLoad, pecah[2].Replace(" ", ""), listAction)
                        {
                            Title = report.Keterangan,
                            KodeApiDetail = pecah[3].Replace(" ", ""),
                            KodeReport = report.Kode
                        }, "LoadPage");
                        }
                        catch
                        {
                        }

                    }
                    else
                    {
                        DisplayAlert("Info", "No Pege Loaded", "Ok");
                    }
                }
                else
                {
                    MessagingCenter.Send((ContentPage)new PageReportList(report), "LoadPage");
                }
            }
            catch { }
        }
        /// <summary>
        /// Returns the action settings for a report code and never throws; on any failure the
        /// caller gets an empty list.
        /// </summary>
        public async Task<List<ModelUmum>> getSettingReport(string KodeReport)
        {
            List<ModelUmum> listAction = new List<ModelUmum>();
            try
            {
                // Cache lookup first; a non-empty result skips the network call.
                listAction = StaticItems.GetReportSetting(KodeReport, 1);
                if (listAction.Count <= 0)
                {
                    Dictionary<string, string> ParamPost = new Dictionary<string, string>()
                    {
                        { "params[0]", KodeReport },
                        { "params[1]", "1" }
                    };
                    // The result status is read afterwards from the shared WebService.pesan, not
                    // from item.
                    var item = await WebService.PostApiLoad<ModelUmum>("REPORTACTIONDATANEW", ParamPost, false);
                    if (listAction.Count > 0)
                        listAction.Clear();

                    if (WebService.pesan.ToLower().Equals("success") && item.result.Count > 0)
                    {
                        foreach (ModelUmum rs in item.result)
                        {
                            listAction.Add(rs);
                            // Each row is also cached, so the next call for this code is served
                            // locally.
                            StaticItems.SetReportSetting(rs);
                        }
                    }
                }
            }
            catch
            {

            }
            return listAction;
        }
        /// <summary>
        /// Loads the reminder list, loads module access if needed, then binds the list or offers a
        /// retry.
        /// </summary>
        async void LoadMasterReport()
        {
            var adaErrorLoad = false;
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    // The shared cache survives across page instances, so only the first load
                    // posts to the service.
                    if (StaticItems.Items_MasterReminder.Count <= 0)
                    {
                        Dictionary<string, string> ParamPost = new Dictionary<string, string>()
                    {
                        { "params[0]", MelsaFen.App.staffLogin?.Jabatan?.ToUpper() }
                    };

                    var item = await WebService.PostApiLoad<MasterReport>("REMINDERLIST", ParamPost, false);
                        if (WebService.pesan.ToLower().Equals("success"))
                        {
                            Global.ShowLog("Report : " + item.result.Count);
                            if (item.result.Count > 0)
                            {
                                foreach (MasterReport rs in item.result)
                                {
                                    listMasterReport.Add(rs);
                                    StaticItems.Items_MasterReminder.Add(rs);
                                }
                            }
                        }
                        else
                        {
                            // Only a non-"success" status flags an error; an exception is
                            // swallowed and the page binds whatever rows it has.
                            adaErrorLoad = true;
                        }
                    }
                    else
                    {
                        foreach (MasterReport rs in StaticItems.Items_MasterReminder)
                        {
                            listMasterReport.Add(rs);
                        }
                    }
                }
                catch { }


                try
                {
                    // Module access is loaded once inside the same loading dialog; its failure
                    // does not count as a load error.
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                        await Utils.MasterData.GetModulAkses();
                }
                catch { }

            }

            if (adaErrorLoad)
            {
                // This prompt appears after the loading dialog is disposed. On "Yes", the list is
                // cleared and the method runs again without being awaited.
                if (await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No"))
                {
                    listMasterReport.Clear();
                    LoadMasterReport();
                }
            }
            else
            {
                // Resetting to null first makes the ListView rebind the same list instance.
                listviewReport.ItemsSource = null;
                listviewReport.ItemsSource = listMasterReport;

                try
                {
                    // A report code left pending in StaticItems.kodeMasterReport is opened
                    // automatically once the list is bound.
                    if (StaticItems.CekNotEmpty(StaticItems.kodeMasterReport))
                    {
                        var kodeReport = StaticItems.kodeMasterReport;
                        var item = listMasterReport.Where(arg => arg.Kode == kodeReport).FirstOrDefault();
                        // The pending code is cleared before opening, so it fires only once.
                        StaticItems.kodeMasterReport = "";
                        // If no row matches, item is null and ShowReportPage's own catch ends the
                        // call without navigating.
                        ShowReportPage(item);
                    }
                }
                catch { }

            }
        }
    }
}
