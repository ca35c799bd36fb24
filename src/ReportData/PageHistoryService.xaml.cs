/*
 * Shows a report for one frame number in a paginated, sortable data grid, fetched from a web API
 * whose code the constructor selects. The constructor sets the title and API code, attaches the
 * pagination footer and sort command, then starts LoadQuery. LoadQuery posts the frame number with
 * the logged-in staff code and username. It turns the first returned row into column headers via
 * addHeader and keeps the remaining rows in listData, which the footer and sort command both read.
 * When the response does not report success, it asks whether to load again.
 */
using System;
using System.Collections.Generic;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using static MelsaFen.App;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.ReportData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageHistoryService : ContentPage
    {
        DataGridPagination<ReportList> footerGrid;
        List<ReportList> listData;
        string NoRangkaService = "";
        String kodeAPILOAD = "";
        /// <summary>
        /// A loadData of 0 or 1 selects a built-in title and API code; any other value uses
        /// JudulPage and KodeApi as passed.
        /// </summary>
        public PageHistoryService(string NoRangka, int loadData = 0, string KodeApi = "", String JudulPage = "")
        {
            InitializeComponent();
            if(loadData == 0) 
            {
                Title = "History Service";
                kodeAPILOAD = "REPORTHISTORYSERVICE";
            }
            else if(loadData == 1)
            {
                Title = "History Follow UP";
                kodeAPILOAD = "REPORTHISTORYFOLLOWUPSBE";
            }
            else
            {
                Title = JudulPage;
                kodeAPILOAD = KodeApi;
            }

            NoRangkaService = NoRangka;
            listData = new List<ReportList>();
            footerGrid = new DataGridPagination<ReportList>(dataGridReport);
            layoutContent.Children.Add(footerGrid);
            // The sort command reads listData, so it works on whatever the last successful load
            // stored there.
            dataGridReport.ActionSort = new Command((s) =>{
                dataGridReport.FilterSort(listData, (string)s, footerGrid);
            });
            LoadQuery();
        }

        async void LoadQuery()
        {
            bool adaErrorLoad = false;
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    Global.ShowLog("NoKA : " + NoRangkaService);
                    var dict = new Dictionary<string, string>
                    {
                            { "params[0]", NoRangkaService },
                            { "kodestaff",StaffLogin.KodeStaff},
                            { "username", StaffLogin.UserName }
                    };
                    // Success is judged from WebService.pesan after the call, not from the
                    // returned object.
                    var dicT = await WebService.PostApiLoad<ReportList>(kodeAPILOAD, dict, true);

                    // Lowercasing makes the check case-insensitive, so "Success" also passes.
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        if (listData.Count > 0)
                        {
                            listData.Clear();
                        }

                        Global.ShowLog("RePort : " + dicT.result.Count.ToString());
                        if (dicT.result.Count > 0)
                        {
                            int yy = 0;
                            // Row 0 carries column titles, not data: with 5 rows returned, 1
                            // becomes the header and 4 go into listData.
                            foreach (ReportList data in dicT.result)
                            {
                                if (yy == 0)
                                {
                                    addHeader(data);
                                }
                                else
                                {
                                    listData.Add(data);
                                }
                                yy++;
                            }
                        }
                        // The message also appears when only a header row came back.
                        messageView.IsVisible = listData.Count <= 0;
                        footerGrid.ItemsSource = listData;
                    }
                    else { adaErrorLoad = true; }
                }
                catch
                {
                }
                // Module access is fetched only while its static list is empty, and a failure
                // there is ignored.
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

            // Only a non-success response sets the flag; an exception thrown during the load is
            // swallowed and brings no prompt.
            if (adaErrorLoad)
            {
                bool Yes = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (Yes)
                {
                    listData.Clear();
                    // The retry runs another un-awaited load, which can prompt again if that load
                    // also fails.
                    LoadQuery();
                }
            }
        }
        public void addHeader(ReportList head)
        {
            var listHeader = head.toArray;
            dataGridReport.clearColumnHeader();
            // Headers stop at the first null or blank title, and the title at index i binds to
            // Column(i+1); for example, the third title binds Column3.
            for (int i = 0; i < listHeader.Length; ++i)
            {
                if (String.IsNullOrEmpty(listHeader[i]) || String.IsNullOrWhiteSpace(listHeader[i]))
                {
                    break;
                }
                dataGridReport.AddHeader = new DataGridColumn { Text = listHeader[i] ?? "", BindingName = "Column" + (i + 1).ToString() };
            }
        }
    }
}
