/*
 * Shows a report as a paginated data grid: the constructor sets up the grid with a pagination
 * footer and a sort command, then starts an asynchronous load keyed by the report code. The first
 * returned row becomes the column headers, and every later row goes into listData, which both the
 * initial filter and later sorts draw from. When the report has a detail query, an extra button
 * column opens a detail page for the clicked row. A non-success response offers to clear the rows
 * and load again.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using TalsaVex.Dialog;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.ReportData
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageReminderList : ContentPage
    {
        DataGridPagination<ReportList> footerGrid;
        List<ReportList> listData;
        MasterReport dataReport;
        public PageReminderList(MasterReport report)
        {
            InitializeComponent();
            dataReport = report;
            listData = new List<ReportList>();
            Title = report.Keterangan;

            // One footer instance is shared by the initial FilterData call and every sort, so both
            // update the same pagination control.
            footerGrid = new DataGridPagination<ReportList>(dataGridReport);
            layoutContent.Children.Add(footerGrid);
            // The command parameter is the column key to sort by, and each sort re-filters the
            // full listData rather than the current page.
            dataGridReport.ActionSort = new Command((s) =>
            {
                dataGridReport.FilterSort(listData, (string)s, footerGrid);
            });

            // LoadQuery is async void, so the constructor returns before any rows or headers
            // exist.
            LoadQuery(report.Kode);


        }
        protected override bool OnBackButtonPressed()
        {
            bool lanjutkan = true;
            // Returning true consumes the back press to reset the grid's filter; returning false
            // lets normal back navigation happen.
            if (dataGridReport.HasShowDialog())
            {
                dataGridReport.resetFilter();
            }
            else
            {
                lanjutkan = false;
            }
            return lanjutkan;
        }

        private async void LoadQuery(string query)
        {
            bool adaErrorLoad = false;
            using (var loader = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try
                {
                    Dictionary<string, string> QueryList = new Dictionary<string, string>() { { "token", "YOUR_API_TOKEN" }, { "kode", query } };

                    var returnDataQueryList = WebService.PostApiURL<ReportList>("getReportList", QueryList);
                    var getDataReportList = await returnDataQueryList;
                    // Success is judged from the WebService.pesan text, compared
                    // case-insensitively, not from the returned object.
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        Global.ShowLog("RePort : " + getDataReportList.result.Count.ToString());
                        // An empty result leaves both the message view and the grid untouched.
                        if (getDataReportList.result.Count > 0)
                        {
                            int index = 0;
                            foreach (ReportList data in getDataReportList.result)
                            {
                                // Row 0 holds the column titles, so a result of 5 rows yields 4
                                // data rows.
                                if (index == 0)
                                {
                                    addHeader(data);
                                }
                                else
                                {
                                    listData.Add(data);
                                }
                                index++;
                            }

                            // The message shows when only the header row came back.
                            messageView.IsVisible = listData.Count <= 0;
                            dataGridReport.FilterData(listData, new CallBackMultySelect(true), footerGrid);
                        }
                    }
                    else
                    {
                        adaErrorLoad = true;
                    }
                }
                catch
                {
                }
                // Exceptions from the load above are caught without setting adaErrorLoad, so only
                // a non-success message leads to the retry prompt.
                try
                {
                    // Module access is fetched only while the static list is empty, and any
                    // failure there is ignored.
                    if (StaticItems.Items_ModulAkses.Count <= 0)
                    {
                        await MasterData.GetModulAkses();
                    }
                }
                catch
                {

                }
            }
            // The prompt runs after the loader is disposed; clearing listData before reloading
            // stops old rows from being kept alongside the new ones.
            if (adaErrorLoad && await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No"))
            {
                listData.Clear();
                LoadQuery(query);
            }

        }

        public void addHeader(ReportList head)
        {
            string[] headerList = head.toArray;
            for (int i = 0; i < headerList.Length; i++)
            {
                // Header titles stop at the first empty or whitespace entry: titles "A", "B", "",
                // "D" give only Column1 and Column2.
                if (String.IsNullOrEmpty(headerList[i]) || String.IsNullOrWhiteSpace(headerList[i]))
                {
                    break;
                }
                dataGridReport.AddHeader = new DataGridColumn() { Text = headerList[i] ?? "", BindingName = "Column" + (i + 1).ToString() };
            }
            if (!(String.IsNullOrEmpty(dataReport.QueryDetail) || String.IsNullOrWhiteSpace(dataReport.QueryDetail)))
            {

                // The button binds to Column(LinkDetail + 1), so a LinkDetail of 2 binds Column3.
                dataGridReport.AddHeader = new DataGridColumn()
                {
                    Text = "Detail",
                    BindingName = "Column" + (dataReport.LinkDetail + 1).ToString(),
                    width = new GridLength(100),
                    type = TypeCell.Button,
                    Clicked = actionClick
                };
            }

        }

        void actionClick(object sender, EventArgs e)
        {
            // The clicked button's ClassId is logged and passed to the detail page as the row id.
            string idnya = ((Button)sender).ClassId;
            Global.ShowLog("Data : " + idnya);
            Navigation.PushAsync(new PageReportListDetail(dataReport, idnya));
        }
    }
}
