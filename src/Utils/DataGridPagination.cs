/*
 * Pages a list of items into a Xamarin.Forms DataGrid, showing one fixed-size slice at a time
 * beneath Back and Next buttons and a page label. Assigning ItemsSource works out the page count,
 * hides the control when everything fits on one page, and loads the current slice. The two button
 * handlers move counterPage and call LoadData. LoadData copies the slice into a reused list, hands
 * that list to the grid, and updates the label and button states.
 */
using System.Collections.Generic;
using Xamarin.Forms;
namespace TalsaVex.Utils
{
    public class DataGridPagination<T> : ContentView
    {
        /// <summary>
        /// Current page, counted from 1. All slice bounds in LoadData are derived from it.
        /// </summary>
        private int counterPage = 1;
        private int totalPage = 1;

        /// <summary>
        /// Picks which list LoadData pages from. The ItemsSource setter always resets it to 0.
        /// </summary>
        private int typeData = 0;//0=ItemSouce; 1=ItemSourceFilter; 
        Button btnNextPage;
        Button btnBackPage;
        Button btnLabelCounterPage;
        public DataGrid dataGrid { get; set; }
        /// <summary>
        /// Read when ItemsSource is assigned and on every LoadData. Changing it later does not
        /// update totalPage until ItemsSource is set again.
        /// </summary>
        public int rowspage { get; set; } = 10;
        List<T> itemsSource { get; set; }
        List<T> itemsSourceFilter { get; set; }
        /// <summary>
        /// The same instance is cleared and refilled on each load rather than replaced, and is what
        /// the grid receives.
        /// </summary>
        List<T> itemsSourceView { get; set; }
        public List<T> ItemsSource
        {
            get
            {
                return this.itemsSource;
            }
            set
            {
                // The control is hidden when the whole list fits on one page, for example exactly
                // 10 items with rowspage 10.
                if (value.Count <= rowspage)
                {
                    this.IsVisible = false;
                }
                else
                {
                    this.IsVisible = true;
                }
                // Ceiling division: 25 items at 10 per page gives 2 full pages plus 1 for the 5
                // leftover items, so 3.
                this.totalPage = value.Count / rowspage + ((value.Count % rowspage) > 0 ? 1 : 0);
                this.itemsSource = value;
                // The current page is kept when it still exists in the new list. It is reset to 1
                // only when the list became too short for it, for example page 5 against a new
                // 3-page list.
                if (counterPage > totalPage)
                {
                    counterPage = 1;
                }
                typeData = 0;
                this.LoadData();
            }
        }

        public List<T> ItemsFooter {
            get { return (List<T>)dataGrid.ItemsFooter; }
            set
            {
                // When the grid has no footer, the assigned value is silently dropped.
                if (dataGrid.ShowFooter)
                {
                    dataGrid.ItemsFooter = value;
                }
            }
        }

        public DataGridPagination(DataGrid dataGrids)
        {
            this.dataGrid = dataGrids;
            this.VerticalOptions = LayoutOptions.End;
            // Starts disabled because paging starts on page 1.
            this.btnBackPage = new Button
            {
                BackgroundColor = Color.FromHex("#2196F3"),
                Text = "Back",
                TextColor = Color.White,
                IsEnabled = false,
            };

            this.btnBackPage.Clicked += this.OnButtonBackClicked;

            this.btnLabelCounterPage = new Button
            {
                BackgroundColor= Color.Transparent,
                Text = "1",
                TextColor = Color.Black,
                BorderWidth= 1,
                BorderColor=Color.FromHex("#2196F3")
            };

            this.btnNextPage = new Button
            {
                BackgroundColor = Color.FromHex("#2196F3"),
                Text = "Next",
                TextColor = Color.White
            };

            this.btnNextPage.Clicked += this.OnButtonNextClicked;

            StackLayout layout = new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Orientation=StackOrientation.Horizontal,
                        HorizontalOptions=LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.End,
                        Spacing=0,
                        Children =
                        {
                            this.btnBackPage,
                            this.btnLabelCounterPage,
                            this.btnNextPage,
                        }
                    },

                },
                Orientation = StackOrientation.Horizontal,

                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Padding = 5
            };
            this.Content = layout;
        }

        private void OnButtonBackClicked(object sender, System.EventArgs e)
        {
            // Disabling Back on reaching page 1 is done here, since LoadData only ever enables it.
            if (this.counterPage > 1)
            {
                this.counterPage--;
                if (this.counterPage == 1)
                {
                    this.btnBackPage.IsEnabled = false;
                }
                LoadData();
            }
            else
            {
                this.btnBackPage.IsEnabled = false;
            }
        }

        private void OnButtonNextClicked(object sender, System.EventArgs e)
        {
            // No upper bound check here. Going past the last page is prevented by LoadData
            // disabling Next.
            this.counterPage++;
            LoadData();
        }
        private void LoadData()
        {
            try
            {
                // The slice is the half-open range from skiped to entries. Page 3 at 10 rows gives
                // 20 to 30.
                int skiped = (this.counterPage - 1) * this.rowspage;
                int entries = this.counterPage * this.rowspage;
                if (typeData == 0)
                {//ItemSouce
                    if (itemsSourceView == null)
                    {
                        itemsSourceView = new List<T>();
                    }
                    else
                    {
                        itemsSourceView.Clear();
                    }

                    // Clamps the end of the last, partial page. On page 3 of 25 items, entries
                    // drops from 30 to 25, so 5 rows are shown.
                    if (entries > itemsSource.Count)
                    {
                        entries = itemsSource.Count;
                        btnNextPage.IsEnabled = false;
                    }
                    else
                    {
                        btnNextPage.IsEnabled = true;
                    }
                    for (int i = skiped; i < entries; i++)
                    {
                        try
                        {
                            itemsSourceView.Add(itemsSource[i]);
                        }
                        catch { }
                    }
                    this.btnLabelCounterPage.Text = counterPage.ToString() + " of " + totalPage.ToString();
                    // Overrides the earlier Next setting. Next stays enabled only for a full page
                    // that is not the last. With 20 items, page 2 is full, but 2 < 2 fails, so
                    // Next is disabled.
                    btnNextPage.IsEnabled = (itemsSourceView.Count >= rowspage && counterPage < totalPage);
                    if (counterPage > 1)
                    {
                        this.btnBackPage.IsEnabled = true;
                    }
                    dataGrid.ItemsSource = itemsSourceView;
                }
                else if (typeData == 1)
                {// ItemSourceFilter
                    if (itemsSourceView == null)
                    {
                        itemsSourceView = new List<T>();
                    }
                    else
                    {
                        itemsSourceView.Clear();
                    }

                    // Same clamping as the unfiltered branch, measured against the filtered list's
                    // length. totalPage still comes from the ItemsSource setter.
                    if (entries > itemsSourceFilter.Count)
                    {
                        entries = itemsSourceFilter.Count;
                        btnNextPage.IsEnabled = false;
                    }
                    else
                    {
                        btnNextPage.IsEnabled = true;
                    }
                    for (int i = skiped; i < entries; i++)
                    {
                        try
                        {
                            itemsSourceView.Add(itemsSourceFilter[i]);
                        }
                        catch { }
                    }
                    this.btnLabelCounterPage.Text = counterPage.ToString() + " of " + totalPage.ToString();
                    btnNextPage.IsEnabled = (itemsSourceView.Count >= rowspage && counterPage < totalPage);
                    if (counterPage > 1)
                    {
                        this.btnBackPage.IsEnabled = true;
                    }
                    dataGrid.ItemsSource = itemsSourceView;
                }

            }
            catch
            {

            }
        }
    }

}
