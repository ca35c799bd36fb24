/*
 * Pages one of three lists (reports, customers or bookings) into a DataGrid, showing rowspage rows
 * at a time with back and next buttons and an "n of m" label. Assigning any of the three public
 * list properties resets to page 1, records the active list in typeData, computes the page count
 * and calls LoadData. LoadData copies the current page's slice into a reused view list and sets it
 * as the grid's ItemsSource. LoadData writes to dataGrid, so dataGrid must be set before a list is
 * assigned, and the whole of LoadData runs inside a catch-all.
 */
using System;
using System.Collections.Generic;
using TalsaVex.Service.Respons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Utils
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataGridFooter : ContentView
    {
        /// <summary>
        /// Selects which list LoadData pages: 1 reports, 2 customers, 3 bookings; the list assigned
        /// most recently decides.
        /// </summary>
        private int typeData;

        private List<ReportList> itemsReport { get; set; }

        private List<ReportList> itemsReportView { get; set; }

        public List<ReportList> ItemsReport
        {
            get { return itemsReport; }
            set
            {
                // Hides the footer when every row fits on one page, e.g. 10 rows with rowspage 10
                // leaves it hidden, 11 rows shows it.
                base.IsVisible = value.Count > rowspage;
                // Ceiling division: 23 rows with rowspage 10 gives 2 + 1 = 3 pages, 20 rows gives
                // exactly 2, and an empty list gives 0.
                totalPage = value.Count / rowspage + (value.Count % rowspage > 0 ? 1 : 0);
                itemsReport = value;
                counterPage = 1;
                typeData = 1;
                LoadData();
            }
        }

        private List<Customer> itemsCustomer { get; set; }

        private List<Customer> itemsCustomerView { get; set; }

        public List<Customer> ItemsCustomer
        {
            get { return itemsCustomer; }
            set
            {
                base.IsVisible = value.Count > rowspage;
                totalPage = value.Count / rowspage + (value.Count % rowspage > 0 ? 1 : 0);
                itemsCustomer = value;
                counterPage = 1;
                typeData = 2;
                LoadData();
            }
        }

        private List<Booking> itemsBooking { get; set; }

        private List<Booking> itemsBookingView { get; set; }

        public List<Booking> ItemsBooking
        {
            get { return itemsBooking; }
            set
            {
                base.IsVisible = value.Count > rowspage;
                totalPage = value.Count / rowspage + (value.Count % rowspage > 0 ? 1 : 0);
                itemsBooking = value;
                counterPage = 1;
                typeData = 3;
                LoadData();
            }
        }

        public DataGrid dataGrid { get; set; }

        private int counterPage = 1;
        private int totalPage = 1;

        /// <summary>
        /// Read only when a list is assigned (for totalPage and visibility) and in LoadData, so set
        /// it before assigning a list; changing it later does not recompute totalPage.
        /// </summary>
        public int rowspage { get; set; } = 10;

        public DataGridFooter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Steps back only from a page above 1 and disables itself on arriving at page 1; pressed
        /// on page 1 it just disables itself.
        /// </summary>
        private void OnButtonBackClicked(object sender, EventArgs e)
        {
            if (counterPage > 1)
            {
                counterPage--;
                if (counterPage == 1)
                    btnBackPage.IsEnabled = false;
                LoadData();
                return;
            }
            btnBackPage.IsEnabled = false;
        }

        /// <summary>
        /// Does no upper bound check itself; LoadData disables this button once counterPage reaches
        /// totalPage.
        /// </summary>
        private void OnButtonNextClicked(object sender, EventArgs e)
        {
            counterPage++;
            LoadData();
        }

        private void LoadData()
        {
            try
            {
                // Half-open index range of the page, e.g. page 3 with rowspage 10 covers indices
                // 20 to 29.
                int firstIndex = (counterPage - 1) * rowspage;
                int lastIndex = counterPage * rowspage;

                if (typeData == 1)
                {
                    if (itemsReportView == null)
                        itemsReportView = new List<ReportList>();
                    else
                        itemsReportView.Clear();

                    // Clamps the last, partial page: 23 reports on page 3 gives lastIndex 23, so
                    // only 3 rows are copied.
                    if (lastIndex > itemsReport.Count)
                    {
                        lastIndex = itemsReport.Count;
                        btnNextPage.IsEnabled = false;
                    }
                    else
                    {
                        btnNextPage.IsEnabled = true;
                    }

                    for (int index = firstIndex; index < lastIndex; index++)
                    {
                        try
                        {
                            itemsReportView.Add(itemsReport[index]);
                        }
                        catch
                        {
                        }
                    }

                    btnLabelCounterPage.Text = counterPage.ToString() + " of " + totalPage.ToString();
                    // Overrides the enabling chosen above, so the final state depends only on
                    // whether a later page exists.
                    btnNextPage.IsEnabled = counterPage < totalPage;
                    // Enables back once past the first page; disabling it is handled by
                    // OnButtonBackClicked.
                    if (counterPage > 1)
                        btnBackPage.IsEnabled = true;
                    // The same view list instance is cleared, refilled and reassigned on every
                    // page change.
                    dataGrid.ItemsSource = itemsReportView;
                }
                else if (typeData == 2)
                {
                    // Same steps as the report branch, applied to the customer list.
                    if (itemsCustomerView == null)
                        itemsCustomerView = new List<Customer>();
                    else
                        itemsCustomerView.Clear();

                    if (lastIndex > itemsCustomer.Count)
                    {
                        lastIndex = itemsCustomer.Count;
                        btnNextPage.IsEnabled = false;
                    }
                    else
                    {
                        btnNextPage.IsEnabled = true;
                    }

                    for (int index = firstIndex; index < lastIndex; index++)
                    {
                        try
                        {
                            itemsCustomerView.Add(itemsCustomer[index]);
                        }
                        catch
                        {
                        }
                    }

                    btnLabelCounterPage.Text = counterPage.ToString() + " of " + totalPage.ToString();
                    btnNextPage.IsEnabled = counterPage < totalPage;
                    if (counterPage > 1)
                        btnBackPage.IsEnabled = true;
                    dataGrid.ItemsSource = itemsCustomerView;
                }
                else if (typeData == 3)
                {
                    // Same steps as the report branch, applied to the booking list.
                    if (itemsBookingView == null)
                        itemsBookingView = new List<Booking>();
                    else
                        itemsBookingView.Clear();

                    if (lastIndex > itemsBooking.Count)
                    {
                        lastIndex = itemsBooking.Count;
                        btnNextPage.IsEnabled = false;
                    }
                    else
                    {
                        btnNextPage.IsEnabled = true;
                    }

                    for (int index = firstIndex; index < lastIndex; index++)
                    {
                        try
                        {
                            itemsBookingView.Add(itemsBooking[index]);
                        }
                        catch
                        {
                        }
                    }

                    btnLabelCounterPage.Text = counterPage.ToString() + " of " + totalPage.ToString();
                    btnNextPage.IsEnabled = counterPage < totalPage;
                    if (counterPage > 1)
                        btnBackPage.IsEnabled = true;
                    dataGrid.ItemsSource = itemsBookingView;
                }
            }
            catch
            {
            }
        }
    }
}
