/*
 * Builds a scrollable table view: a header row made in code from the Columns list, a body list and
 * an optional footer list whose rows are laid out by the nested AdapterDataGrid and
 * AdapterFooterGrid cells. The body, header and footer are kept at the same horizontal offset.
 * Tapping a header label cycles that column's sort state, and tapping its filter icon flags the
 * column; both then run the ActionSort command with "sorting" or "filter". FilterSort and
 * FilterData, with overloads for ReportList and Customer rows, reorder or filter a caller-supplied
 * list and write the result to ItemsSource or to a pagination object. The shared state is Columns
 * (SortType, listFilter, ActionFilter), tempColumn, which carries column settings across
 * clearColumnHeader, and the static pageview the cells fall back on; EnableSort or ActionSort must
 * be set before headers are added, because icon visibility is fixed when a header is built.
 */
using TalsaVex.Dialog;
using TalsaVex.Service.Respons;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Utils
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DataGrid : ContentView
	{
        /// <summary>
        /// The constructor sets this to each new DataGrid. The row cells read its Columns when they
        /// were given no columns of their own, so with several grids alive the cells follow the
        /// most recently constructed one.
        /// </summary>
        public static ContentView pageview;

        /// <summary>
        /// The default value creator gives each instance its own empty list instead of one shared
        /// default. The change callback is empty, so replacing the list does not rebuild the
        /// header; InitColumnHeader does that.
        /// </summary>
        public readonly BindableProperty ColumnsProperty =
            BindableProperty.Create("Columns",
                                    returnType: typeof(List<DataGridColumn>),
                                    declaringType: typeof(DataGrid),
                                    defaultValue: null,
                                    defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanged: (bindableObj, o, n) =>
                                    {
                                    },
                                    defaultValueCreator: (b) => new List<DataGridColumn>());

        /// <summary>
        /// Header, body cells, sorting and filtering all find a column by its position here, so
        /// entry i is header column i and body column i.
        /// </summary>
        public List<DataGridColumn> Columns
        {
            get { return (List<DataGridColumn>)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        /// <summary>
        /// Holds the columns that had filter values or a sort when clearColumnHeader last ran.
        /// CekDataFilter copies their settings onto new columns that have the same Text.
        /// </summary>
        private List<DataGridColumn> tempColumn = new List<DataGridColumn>();
        /// <summary>
        /// isShowFilter reads this when a header is built and Act_btn_Tapped reads it on each tap.
        /// Icons built while it is false stay hidden.
        /// </summary>
        private bool enableSort = false;
        /// <summary>
        /// Executed with "sorting" or "filter" from header taps; these are the action strings
        /// FilterSort checks.
        /// </summary>
        private Command actionSort;
        /// <summary>
        /// Act_btn_Tapped indexes this by the column's SortType (0, 1 or 2) to choose the sort
        /// icon.
        /// </summary>
        public string[] iconSort = {
            "",
            "iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAAA+klEQVR42u3RSQ7CMBAFUdZOzshVcjJm7lVsWAAKzoRwt1RvbbV+ybudJEmSJEmSJEmS0mBP+cmdwr7F/AE4bE+gcACGFvMBjtsSKByfl4YW8zcmvMz/Z8LbfIDTugQKp49LQ4v5KxNG5v8nYTRgccKX+Q3/AM50sy90nJvN357QfH4l4TKdQMel+fz1CWHmr0sINb+ScB1PoOMaav6yhJDzKwk3+rdXPbeQ8+clhJ4/nRB+fiXhTk/PPfz8akKO+ZWELPMXJESdPzMh8vwZCdHnTyRkmF9JyDL/S0Km+SMJ2eZ/JGSc/5KQdf4zIfN8SZIkSZIkSZIU0gPQ3AKVOIhG/wAAAABJRU5ErkJggg==",
            "iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAAA8klEQVR42u3VSQ6EMAwF0awhZ+QqnIyZe7k3WbRozNiSbaneGqFfQiQpAQAAAAAAAAAA/JW00saeLyJhE8r8qAlf8yMmbOZHS9iZHylBmR8l4WB+hIST+d4TLsz3nHBxvtcEZf4qa4gEdX6WHCBBmb9ITiklybK4Tjie7z7hfL7rBGX+LPXPk7XM7hKuz3eZoMyf9ueXhMlNwv35rhKezXeToMwfz+eXhNE04d188wRl/iDVrbdUMhgl7AbcnH+QYPINHsxXEkz+gv7Z/JLQW59DL+ZvEkxugu7d/JLQWd3Fzfv5JaFJAAAAAAAAAAAACOMDq6IClVYUyO0AAAAASUVORK5CYII="
        };

        /// <summary>
        /// refreshIconFilter uses entry 1 for a column with filter values and entry 0 otherwise.
        /// CreateFilterIcon starts every filter icon at entry 0.
        /// </summary>
        public string[] iconFilter = {
            "iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAACc0lEQVR4Ae3BS4iNYRzH8d85btOUwSlRxy0byS2XYikLsVHKBkUNsraRIrcFK6UmKZflWKJcoiQpU8RCiVAnwmQyREyHzPFlYaH/Y+Yx3vec9794Ph8lSZIkSZIkSZIMjcmc4i2t1ssJKsqODp5TlEe0KysOU6Q9yooeinRDWdFDkW4oKw5SpN3KivG8oChPaVd2LKNOEb6wQPlgO6EdyhE7CG1SfjiL9ZXlygkr+IrVpTzRxgOsV0xRDpjKa6w7jFG+mMV7rFuMVkaM4TZWH1Xlj7U0sI4rI7qwBlmp5uAAoc3KgK2EdqtZKHMVa4BF+k8spY51npKahwo1rBoV/Qcm8xLrKR1qLpZQx7pGWSPEKG5ifWG+mo9OQkc0QhwjtEmtwWmsH6zXCLCRUJdahTbuY31irv4RixjA6mGsWoeZ9GM9oUP/gAo1rD6mqbVYQwPrAiVFUOY61iCr1HrsJ7RXERwltEdFoMwVrAZrNQw28APrIiUVg0nUsD4wW0NgHp+xnjNBxWExdayHtOsvmMgzrAEWqlh0EjqnAGUuEdqi4nGa0C4ZHCJ0Uh7Qxn2s76zUH1hHA+su4+QDs+jH6mO6fmMOH7HeMUN+sIYG1j3G6RfG8xhrkNXyhQOEzkiUOE9on7yhzFVCO9lL6DIl+UOFGtY3Glg1JsknllAnps5i+cU2YjrlGxHyjgh5R4S8I0LeESHviJB3RMg7IuQdEfKOCHlHhLwjQt4RIe+IkHdEyDsi5B0R8o4IeUeEvCNC3hEh74iQd0TIOyLkHW8Yzht5RzfD6ZZ3VOlnKP1U5R9VuunF6qWbqpIkSZIkSZIkSXLzE3kKAgxE0xlEAAAAAElFTkSuQmCC",
            "iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAABs0lEQVR42u2aO0oDUQBFr4IfBCMJWEU0C1Ah4gLEQnQLFhbRNUgKUXELIoJiOa1YqJWtAUE7GwkEmwTF2EXSRK4LkEw+834D96zgnGLmvscMIIQQQgghhBBd4Swv+EHXNHjGnAn9DKv0xSunkgec0Cfl5AEVrwEPCuCx14D95AHTfPem/2bgIQa4yrYX/RaXTC3BnpeAbZNjduVc/9TsGk/yxan+I8dMHygK/Ham/8m8jTPRFn+d6He4ZutYd5SSd3/XgFHeW9e/5gjswRxrlqcrA7twxeKstbgI+7CUiumKTbhMwXT1mLVn4/oVjsMdXGDT8HTNwS3cNDhrHa7DPTw0FlCGDzjKOyP6N1anKzYha2DWqpyBP1hMOGs/XIZfEs7aDvyTYNbOA9BPMGtPnAgiAGBhiFn74nwg+sAQs9bhRkD6wMC3tYPA9Ae8rd16m67YhH5vazVmA9QH+ryttVkMVB8AuNszoBSwPgD08g9cXwEKUIACFKAABShAAQpQgAIUoAAFKEABwwbUY/3r4QdEsQFR+AH5mI8dTSu/kllIiNj4J99glAp9IYQQQgghRGr4A6flxIWdcRStAAAAAElFTkSuQmCC"

        };

        /// <summary>
        /// Keeps the first value given to ItemsFooter while this is still null. The ReportList
        /// FilterData restores it when filtering leaves no rows to show.
        /// </summary>
        public System.Collections.IEnumerable defaultFooter;
        /// <summary>
        /// Height of header row 0. The getter returns only the numeric Value and drops the unit;
        /// the setter turns the double into an absolute GridLength.
        /// </summary>
        public double HeaderHeight
        {
            get{
				return gridHeader.RowDefinitions[0].Height.Value;
			}
            set{
                gridHeader.RowDefinitions[0].Height = value;
            }
        }
        public DataGrid()
        {
            // Must come first, because gridHeader, listDataGrid, listDataFooter and scrollHeader
            // are created from the XAML.
            InitializeComponent();
            pageview = this;
            Columns = new List<DataGridColumn>();
            // Body and footer rows are built by the nested cell classes, which use pageview's
            // columns when they hold none of their own.
            DataTemplate dt = new DataTemplate(typeof(AdapterDataGrid));
            listDataGrid.ItemTemplate = dt;
            listDataFooter.ItemTemplate = new DataTemplate(typeof(AdapterFooterGrid));
            // These three handlers keep body, header and footer at the same horizontal offset.
            listDataGrid.Scrolled += onScrolled;
            listDataFooter.Scrolled += onScrolledFooter;
            scrollHeader.Scrolled += onScrolledHeader;
        }

        /// <summary>
        /// The body drives both the header and, while it is visible, the footer. A target is moved
        /// only when its offset differs, so a mirrored scroll that comes back does not start
        /// another round.
        /// </summary>
        void onScrolled(object sender, ScrolledEventArgs e)
        {
            if (scrollHeader.ScrollX != e.ScrollX)
            {
                scrollHeader.ScrollToAsync(e.ScrollX, 0, false);
            }
            if (ShowFooter && (listDataFooter.ScrollX != e.ScrollX))
            {
                listDataFooter.ScrollToAsync(e.ScrollX, 0, false);
            }
        }

        /// <summary>
        /// Moves the body horizontally and passes its current ScrollY, so dragging the header
        /// leaves the vertical position unchanged.
        /// </summary>
        void onScrolledHeader(object sender, ScrolledEventArgs e)
        {
            if (listDataGrid.ScrollX != e.ScrollX)
            {
                listDataGrid.ScrollToAsync(e.ScrollX, listDataGrid.ScrollY, false);
            }
        }

        /// <summary>
        /// Same as the header handler: footer scrolling moves the body sideways and keeps its
        /// vertical position.
        /// </summary>
        void onScrolledFooter(object sender, ScrolledEventArgs e)
        {
            if (listDataGrid.ScrollX != e.ScrollX)
            {
                listDataGrid.ScrollToAsync(e.ScrollX, listDataGrid.ScrollY, false);
            }
        }


        /// <summary>
        /// Looks for saved columns whose Text equals dCol.Text. For each match it appends the saved
        /// filter values to dCol.listFilter and copies a non-zero SortType, then returns the same
        /// instance. Example: a saved "Area" column with filters [A, B] and SortType 2 gives a new
        /// "Area" column those two values and SortType 2. An exception, such as from a null Text,
        /// is swallowed and dCol is returned as far as it was updated.
        /// </summary>
        public DataGridColumn CekDataFilter(DataGridColumn dCol)
        {
            try
            {
                foreach (DataGridColumn cols in tempColumn)
                {
                    if (dCol.Text.Equals(cols.Text))
                    {
                        if (cols.listFilter.Count > 0)
                        {
                            foreach (var str in cols.listFilter)
                            {
                                Global.ShowLog("Add Col to Temp : " + str);
                                dCol.listFilter.Add(str);
                            }
                        }
                        // A zero SortType on the saved copy leaves the new column's own sort as it
                        // was.
                        if (cols.SortType > 0)
                        {
                            dCol.SortType = cols.SortType;
                        }
                    }
                }
                    
            }
            catch
            {
            }

            return dCol;
        }

        /// <summary>
        /// Write-only property that appends one column. It first merges saved settings through
        /// CekDataFilter and then builds that column's header cells at grid column Count-1.
        /// </summary>
        public  DataGridColumn AddHeader{
			set
			{
                Columns.Add(CekDataFilter(value));
                int i = Columns.Count - 1;
                
                try{
                    // Icon visibility depends on enableSort at this moment, so sorting must be
                    // enabled before headers are added for the icons to show.
                    bool st = isShowFilter(value);
                    gridHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = value.width });
                    // Each column gets exactly four children in this order: label, sort icon,
                    // filter icon, separator. Act_btn_Tapped finds the sort icon at i*4+1 and
                    // refreshIconFilter finds the filter icon at i*4+2. Example: column 2's sort
                    // icon is child 9 and its filter icon is child 10.
                    gridHeader.Children.Add(CreateText(value.Text, "" + i), i, 0);

                    // Position 1 puts the sort icon at the Start of the cell and position 2 puts
                    // the filter icon at the End, so both share the title's cell.
                    gridHeader.Children.Add(CreateSortIcon("" + i,1,st), i, 0);
                    gridHeader.Children.Add(CreateFilterIcon("" + i, 2, st), i, 0);

                    // Vertical separator at the right edge of the cell; its ClassId carries the
                    // column index.
                    gridHeader.Children.Add(CreateGrid(false, i), i, 0);
				}catch{
                }
			}
		}

		/// <summary>
		/// Rebuilds every header cell from Columns. Old definitions and children are cleared first
		/// so the i*4 child indexing starts at zero. Each column goes through CekDataFilter before
		/// its icons' visibility is decided.
		/// </summary>
		public void InitColumnHeader(){
			try{
                gridHeader.ColumnDefinitions.Clear();
                gridHeader.Children.Clear();
				int i=0;
                foreach (DataGridColumn dcol in Columns)
				{
                    bool st = isShowFilter(CekDataFilter(dcol));
                    gridHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = dcol.width });
                    gridHeader.Children.Add(CreateText(dcol.Text, ""+i), i, 0);

                    gridHeader.Children.Add(CreateSortIcon("" + i, 1, st), i, 0);
                    gridHeader.Children.Add(CreateFilterIcon("" + i, 2, st), i, 0);

                    gridHeader.Children.Add(CreateGrid(false, i), i, 0);
					i++;
				}
			}catch{
			}
		}

        /// <summary>
        /// Only stores the flag; header icons that are already built are not updated.
        /// </summary>
        public bool EnableSort
        {
            get
            {
                return enableSort;
            }
            set
            {
                enableSort = value;
            }

        }

        /// <summary>
        /// Assigning the command also turns sorting on, so setting ActionSort before the headers
        /// are added is enough to make the icons visible.
        /// </summary>
        public Command ActionSort
        {
            get
            {
                return actionSort;
            }
            set
            {
                actionSort = value;
                enableSort = true;
            }

        }

        
        /// <summary>
        /// Replaces the saved set with the columns that currently have filter values or a sort,
        /// then empties Columns and the header grid. A later AddHeader or InitColumnHeader with
        /// same-named columns picks that state back up through CekDataFilter. Only the most
        /// recently cleared set is remembered.
        /// </summary>
        public void clearColumnHeader()
		{
			try
			{
                if(tempColumn==null)
                {
                    tempColumn = new List<DataGridColumn>();
                }
                else
                {
                    tempColumn.Clear();
                }
                foreach (DataGridColumn dcol in Columns)
                {
                    if(dcol.listFilter.Count>0 || dcol.SortType>0)
                    {
                        Global.ShowLog("Add Col to Temp : " + dcol.Text);
                        tempColumn.Add(dcol);
                    }
                }
                Columns.Clear();
				gridHeader.ColumnDefinitions.Clear();
				gridHeader.Children.Clear();
			}catch{
			}
		}

		/// <summary>
		/// Setting null first makes the list drop its old items even when the same collection is
		/// assigned again. Render then receives the columns with true; the footer setter passes
		/// false.
		/// </summary>
		public IEnumerable ItemsSource
		{
			get { 
				return listDataGrid.ItemsSource;
			}
			set
			{
				listDataGrid.ItemsSource = null;
				listDataGrid.ItemsSource = value;
                listDataGrid.Render(Columns, true);
			}
		}

        /// <summary>
        /// Shows footer rows the same way as ItemsSource does for the body, and remembers the first
        /// value in defaultFooter.
        /// </summary>
        public IEnumerable ItemsFooter
        {
            get
            {
                return listDataFooter.ItemsSource;
            }
            set
            {
                if(defaultFooter==null)
                {
                    defaultFooter = value;
                }
                listDataFooter.ItemsSource = null;
                listDataFooter.ItemsSource = value;
                listDataFooter.Render(Columns, false);
            }
        }

        #region Header
        /// <summary>
        /// With isRow false this makes a 1-unit vertical line at the cell's right edge; with isRow
        /// true it makes a 1-unit horizontal line at the bottom. col is stored in ClassId.
        /// </summary>
        public BoxView CreateGrid(bool isRow = false, int col = 0)
        {
            if (isRow)
            {
                return new BoxView
                {
                    BackgroundColor = Color.DarkSlateGray,
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    ClassId = "" +col,
                };
            }
            else
            {
                return new BoxView
                {
                    BackgroundColor = Color.DarkSlateGray,
                    WidthRequest = 1,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ClassId = "" + col,
                };

            }

        }

        /// <summary>
        /// Plain header label without a tap handler. Header building uses the two-argument overload
        /// instead.
        /// </summary>
        public Label CreateText(string text)
        {
            return new Label
            {
                Text = text,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(10, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center,
            };
        }

        /// <summary>
        /// The image starts with no Source; Act_btn_Tapped assigns one on the first sort tap. kode
        /// is the column index as text. posisiH 1 gives Start, 2 gives End and any other value
        /// gives Fill.
        /// </summary>
        public Image CreateSortIcon(string kode, int posisiH=0, bool show=true)
        {
            Image img=   new Image
            {
                ClassId = kode,
                HeightRequest = 24,
                WidthRequest =24,
            };
            switch(posisiH)
            {
                case 1:
                    img.HorizontalOptions = LayoutOptions.Start;
                    break;
                case 2:
                    img.HorizontalOptions = LayoutOptions.End;
                    break;
                default:
                    img.HorizontalOptions = LayoutOptions.Fill;
                    break;
            }
            img.IsVisible = show;
            return img;
        }

        /// <summary>
        /// Starts with iconFilter[0]. The stream factory decodes the string again each time the
        /// image asks for its stream. A tap runs Act_filter_Tapped, which reads ClassId as the
        /// column index.
        /// </summary>
        public Image CreateFilterIcon(string kode, int posisiH = 0, bool show = true)
        {
            Image img = new Image
            {
                ClassId = kode,
                HeightRequest = 32,
                WidthRequest = 32,
                Source = ImageSource.FromStream(() =>
                {
                    return new System.IO.MemoryStream(Convert.FromBase64String(iconFilter[0]));
                })
            };
            switch (posisiH)
            {
                case 1:
                    img.HorizontalOptions = LayoutOptions.Start;
                    break;
                case 2:
                    img.HorizontalOptions = LayoutOptions.End;
                    break;
                default:
                    img.HorizontalOptions = LayoutOptions.Fill;
                    break;
            }
            img.IsVisible = show;
            var tapFilter = new TapGestureRecognizer();
            tapFilter.Tapped += Act_filter_Tapped;
            img.GestureRecognizers.Add(tapFilter);

            return img;
        }

        /// <summary>
        /// Label-based alternative to the sort image: right-aligned, empty text, with a
        /// caller-chosen font size.
        /// </summary>
        public Label CreateSortIcon(int font_size=18)
        {
            return new Label
            {
                Text="",
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(10, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                FontSize = font_size
            };
        }

        /// <summary>
        /// Header title that fills its cell. ClassId holds the column index, and a tap runs
        /// Act_btn_Tapped to cycle that column's sort.
        /// </summary>
        public Label CreateText(string text,string kode)
        {
            Label lbl= new Label
            {
                Text = text,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                ClassId = kode
            };
            var tapSort = new TapGestureRecognizer();
            tapSort.Tapped += Act_btn_Tapped;
            lbl.GestureRecognizers.Add(tapSort);
            return lbl;
        }

        /// <summary>
        /// ClassId joins the text and kode with a colon, so "Edit" and "5" give "Edit:5", which
        /// onBtnViewClicked displays.
        /// </summary>
        public Button CreateButon(string text, string kode)
        {
            Button btn = new Button
            {
                Text=text,
                ClassId=text+":"+kode
            };
            btn.Clicked += onBtnViewClicked;
            return btn;
        }

        /// <summary>
        /// A column gets header icons and sort or filter taps only if it is not a Button column,
        /// sorting is enabled and it is not a phone column. Example: a phone column with sorting on
        /// still returns false.
        /// </summary>
        public bool isShowFilter(DataGridColumn col)
        {
            bool showFilter = true;
            if (col.type == TypeCell.Button)
            {
                showFilter = false;
            }
            else if (!enableSort)
            {
                showFilter = false;
            }
            else if (col.isPhone)
            {
                showFilter = false;
            }
            return showFilter;
        }

        /// <summary>
        /// Sets ActionFilter on the tapped column and executes the command with "filter";
        /// FilterSort's filter branch looks for that flag. The flag stays set until FilterData or
        /// resetFilter clears it. A ClassId that is not a number, or an index outside Columns,
        /// throws into the empty catch.
        /// </summary>
        void Act_filter_Tapped(object sender, EventArgs e)
        {
            string kode = ((Image)sender).ClassId;
            try{
                int i = Convert.ToInt32(kode);
                
                if(isShowFilter(Columns[i]))
                {
                    Columns[i].ActionFilter = true;
                    if (actionSort != null)
                    {
                        actionSort.Execute("filter");
                    }
                }
            }catch{
            }


        }

        /// <summary>
        /// Cycles the column's SortType 0 → 1 → 2 → 0; any value of 2 or more goes back to 0.
        /// Example: three taps on an unsorted column give 1, then 2, then 0.
        /// </summary>
        void Act_btn_Tapped(object sender, EventArgs e)
        {
            string kode = ((Label)sender).ClassId;
            try
            {
                if (EnableSort)
                {
                    
                    // Trim keeps surrounding whitespace from breaking the number parse.
                    int i = Convert.ToInt32(kode.Trim());
                    if (isShowFilter(Columns[i]))
                    {
                        
                        if(Columns[i].SortType>=2)
                        {
                            Columns[i].SortType = 0;
                        }
                        else
                        {
                            Columns[i].SortType += 1;
                        }
                        // Copied to a local because the stream factory runs later, when the
                        // column's SortType may already have changed.
                        int sortType = Columns[i].SortType;
                        ((Image)gridHeader.Children[(i*4)+1]).Source = ImageSource.FromStream(() =>
                        {
                            return new System.IO.MemoryStream(Convert.FromBase64String(iconSort[sortType]));
                        });
                        // Several columns can be sorted at the same time. SortRows combines them
                        // in column order, not in the order they were tapped.
                        if (actionSort!= null)
                        {
                            actionSort.Execute("sorting");
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Global.ShowLog("Errorx: " + ex.Message);
            }


        }

        /// <summary>
        /// For each column, sets the filter icon (child i*4+2) to iconFilter[1] if the column has
        /// filter values and to iconFilter[0] otherwise. A child that is not an Image, or a missing
        /// child, ends the loop silently.
        /// </summary>
        public void refreshIconFilter()
        {
            try
            {
                int i = 0;
                foreach (DataGridColumn dcol in Columns)
                {
                    // A fresh local in each iteration, because the stream factory that reads it
                    // runs later.
                    int sortType = 0;
                    if(dcol.listFilter.Count>0)
                    {
                        sortType = 1;
                    }
                    ((Image)gridHeader.Children[(i * 4) + 2]).Source = ImageSource.FromStream(() =>
                    {
                        return new System.IO.MemoryStream(Convert.FromBase64String(iconFilter[sortType]));
                    });
                    i++;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The "sorting" action reorders the rows shown now, taken from paging when it is given and
        /// from ItemsSource otherwise. When no column is sorted, or sorting throws, it rebuilds the
        /// view from listReport through FilterData. The "filter" action opens a multi-select popup
        /// of the flagged column's distinct values. The popup's result goes to FilterData with the
        /// same listReport and paging, and FilterData filters from listReport.
        /// </summary>
        public void FilterSort(List<ReportList> listReport, string action = "sorting", DataGridPagination<ReportList> paging = null)
        {
            try
            {
                if (action.Equals("sorting"))
                {
                    // The "as" cast returns null if the current source is not a List<ReportList>.
                    // SortRows then throws, the inner catch logs it, and rdr stays null.
                    var datas = paging != null ? paging.ItemsSource as List<ReportList> : ItemsSource as List<ReportList>;
                    IOrderedEnumerable<ReportList> rdr = null;
                    try
                    {
                        rdr = SortRows(datas, (t, c) => t.getColumnName(c));
                    }
                    catch(Exception ex)
                    {
                        Global.ShowLog("Masuk Catch : " + ex.Message);
                    }

                    // rdr is null when no column has a SortType of 1 or 2, or when SortRows threw.
                    if (rdr!=null)
                    {
                        if(paging==null)
                        {
                            ItemsSource = rdr.ToList<ReportList>();
                        }
                        else
                        {
                            paging.ItemsSource = rdr.ToList<ReportList>();
                        }

                    }
                    else
                    {
                        // With nothing to sort by, the rows are rebuilt from listReport through
                        // FilterData, which reapplies the column filters.
                        FilterData(listReport,new CallBackMultySelect(true), paging);
                    }
                }
                else if (action.Equals("filter"))
                {
                    List<object> aFilter = null;
                    foreach (DataGridColumn cl in Columns)
                    {
                        if (cl.ActionFilter)
                        {
                            // Values come from the rows shown now, so if another column is already
                            // filtered the popup offers only the values left after that filter.
                            var datas = paging != null ? paging.ItemsSource as List<ReportList> : ItemsSource as List<ReportList>;
                            aFilter = datas.Select(o => o.getColumnName(cl.BindingName)).Distinct().ToList<object>();
                            if (aFilter != null && aFilter.Count > 0)
                            {
                                try
                                {
                                    var data_s = new List<DataPopup>();
                                    foreach (var _data in aFilter)
                                    {
                                        // The cast throws for a value that is not a string; the
                                        // catch below then skips the popup.
                                        string s = (string)_data;
                                        // inArray(s) pre-checks the values already held in the
                                        // column's filter.
                                        data_s.Add(new DataPopup(s, s, cl.inArray(s)));
                                    }
                                    // Kept in popupType so HasShowDialog can find and close it
                                    // later.
                                    popupType = new DialogMultySearch(data_s);
                                    popupType.HasSystemPadding = true;

                                    popupType.TitleView = "Filter";
                                    // The popup's result e becomes the addfilter argument, and
                                    // FilterData reads its AllData, ListData and Status.
                                    popupType.CallbackEvent += (s, e) =>
                                    {
                                        FilterData(listReport, e, paging);
                                    };
                                    PopupNavigation.Instance.PushAsync(popupType);
                                }
                                catch
                                {

                                }
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// The most recent filter popup; it stays null until a filter popup is first opened.
        /// </summary>
        private DialogMultySearch popupType;

        /// <summary>
        /// Orders rows by every sorted column, null when no column is sorted. Sort keys follow
        /// column order, not tap order. Example: column 0 ascending and column 2 descending gives
        /// OrderBy(col0).ThenByDescending(col2).
        /// </summary>
        private IOrderedEnumerable<T> SortRows<T>(List<T> rows, Func<T, string, object> column)
        {
            IOrderedEnumerable<T> rdr = null;
            foreach (DataGridColumn cl in Columns)
            {
                if (cl.SortType == 1)
                {
                    // foreach gives each iteration its own cl, so every key selector reads its own
                    // column's BindingName and not the last column's.
                    rdr = rdr == null ? rows.OrderBy(t => column(t, cl.BindingName)) : rdr.ThenBy(t => column(t, cl.BindingName));
                }
                else if (cl.SortType == 2)
                {
                    rdr = rdr == null ? rows.OrderByDescending(t => column(t, cl.BindingName)) : rdr.ThenByDescending(t => column(t, cl.BindingName));
                }
            }
            return rdr;
        }

        /// <summary>
        /// Rebuilds the shown ReportList rows from listReport using every column filter, and keeps
        /// footer totals. A column flagged ActionFilter first takes its new values from addfilter
        /// and loses the flag. Each column that has values then narrows the rows: the first one
        /// scans listReport and each later one scans the current result, so a row must match every
        /// filtered column. Example: Region in [North] keeps 10 of 50 rows, and Status in [Open]
        /// keeps 4 of those 10. A null addfilter is replaced by new CallBackMultySelect(false).
        /// </summary>
        public void FilterData(List<ReportList> listReport, CallBackMultySelect addfilter = null, DataGridPagination<ReportList> paging = null)
        {
            try
            {

                // Read once, so the footer sums are skipped while the footer is hidden.
                bool hasFoot = ShowFooter;
                if (addfilter == null)
                {
                    addfilter = new CallBackMultySelect(false);
                }

                List<ReportList> newRepList = null;
                // Single-row footer; AddItem folds each kept row into dfooter[0].
                var dfooter = new List<ReportList>();
                dfooter.Add(new ReportList());
                foreach (DataGridColumn cl in Columns)
                {

                    if (cl.ActionFilter)
                    {

                        cl.listFilter.Clear();
                        // With AllData the column's list stays empty, which removes its filter.
                        if (!(addfilter.AllData))
                        {
                            foreach (DataPopup s in addfilter.ListData)
                            {
                                cl.listFilter.Add(s.Kode);
                            }
                        }


                        cl.ActionFilter = false;
                    }
                    if (cl.listFilter.Count > 0)
                    {
                        if (newRepList == null)
                        {
                            newRepList = new List<ReportList>();
                            foreach (var t in listReport)
                            {
                                if (cl.inArray((string)t.getColumnName(cl.BindingName)))
                                {
                                    newRepList.Add(t);
                                    if(hasFoot)
                                    {
                                        AddItem(dfooter, t);
                                    }
                                }
                            }
                        }
                        else
                        {
                            var onlyNewRepList = new List<ReportList>();

                            foreach (var t in newRepList)
                            {
                                onlyNewRepList.Add(t);
                            }
                            newRepList.Clear();
                            // The footer restarts from an empty row so it sums only the rows that
                            // also pass this column.
                            dfooter[0] = new ReportList();
                            foreach (var t in onlyNewRepList)
                            {
                                if (cl.inArray((string)t.getColumnName(cl.BindingName)))
                                {
                                    newRepList.Add(t);
                                    if (hasFoot)
                                    {
                                        AddItem(dfooter, t);
                                    }
                                }
                            }
                        }


                    }

                }
                // Column filters change even when Status is false, but the view and icons are
                // updated only when it is true.
                if (addfilter.Status)
                {
                    if (newRepList == null)
                    {
                        newRepList = new List<ReportList>();
                    }

                    // When no filter is active, or no row matches, the whole listReport is shown
                    // and defaultFooter is restored instead of showing an empty grid.
                    if (newRepList.Count <= 0)
                    {
                        if(paging==null)
                        {
                            ItemsSource = listReport;

                        }else
                        {
                            paging.ItemsSource = listReport;
                        }
                        if (hasFoot && defaultFooter!=null)
                        {
                            ItemsFooter = defaultFooter;
                        }
                    }
                    else
                    {
                        // SortRows returns null when no column is sorted, and ?? then keeps the
                        // filtered order.
                        newRepList = SortRows(newRepList, (t, c) => t.getColumnName(c))?.ToList() ?? newRepList;
                        if (paging == null)
                        {
                            ItemsSource = newRepList;
                        }
                        else
                        {
                            paging.ItemsSource = newRepList;
                        }
                        if (hasFoot)
                        {
                            ItemsFooter = dfooter;
                        }
                    }
                    // Updates the filter icons to show which columns now hold values.
                    refreshIconFilter();
                }
            }catch
            {


            }
        }

        /// <summary>
        /// Folds data into the first row of lsData through fromArrayAdd(toArray). An empty list is
        /// left unchanged, and any exception is swallowed.
        /// </summary>
        public void AddItem(List<ReportList> lsData,ReportList data)
        {
            try
            {
                if (lsData.Count > 0)
                {
                    lsData[0].fromArrayAdd(data.toArray);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Clears ActionFilter flags left by Act_filter_Tapped; filter values and sorts are
        /// untouched.
        /// </summary>
        public void resetFilter()
        {
            foreach (DataGridColumn cl in Columns)
            {
                if(cl.ActionFilter)
                {
                    cl.ActionFilter = false;
                }
            }

        }

        /// <summary>
        /// If the last filter popup reports it is not closed, closes it and returns true. Before
        /// any popup exists popupType is null, the access throws into the catch and false is
        /// returned.
        /// </summary>
        public bool HasShowDialog()
        {
            bool hasShow = false;
            try{
                if(!popupType.isClosedDialog)
                {
                    popupType.CloseDialog();
                    hasShow = true;
                }
            }
            catch
            {

            }
            return hasShow;
        }

        /// <summary>
        /// True as soon as one column has filter values or a non-zero SortType.
        /// </summary>
        public bool HasFiltered()
        {
            bool hasFiltering = false;
            try
            {
                foreach (DataGridColumn cl in Columns)
                {
                    if (cl.listFilter.Count > 0 || cl.SortType>0)
                    {
                        hasFiltering = true;
                        break;
                    }
                }
            }
            catch
            {

            }
            return hasFiltering;
        }






        /// <summary>
        /// Same flow as the ReportList overload but for Customer rows, and it logs caught errors.
        /// getColumnName gives strings here, so the distinct values go straight into a
        /// List&lt;string&gt;.
        /// </summary>
        public void FilterSort(List<Customer> listReport, string action = "sorting", DataGridPagination<Customer> paging = null)
        {
            try
            {
                if (action.Equals("sorting"))
                {
                    var datas = paging != null ? paging.ItemsSource as List<Customer> : ItemsSource as List<Customer>;
                    IOrderedEnumerable<Customer> rdr = null;
                    try
                    {
                        rdr = SortRows(datas, (t, c) => t.getColumnName(c));
                    }
                    catch (Exception ex)
                    {
                        Global.ShowLog("Masuk Catch : " + ex.Message);
                    }

                    if (rdr != null)
                    {
                        if (paging == null)
                        {
                            ItemsSource = rdr.ToList<Customer>();
                        }
                        else
                        {
                            paging.ItemsSource = rdr.ToList<Customer>();
                        }

                    }
                    else
                    {
                        FilterData(listReport, new CallBackMultySelect(true), paging);
                    }
                }
                else if (action.Equals("filter"))
                {
                    List<string> aFilter = null;
                    foreach (DataGridColumn cl in Columns)
                    {
                        if (cl.ActionFilter)
                        {
                            var datas = paging != null ? paging.ItemsSource as List<Customer> : ItemsSource as List<Customer>;
                            aFilter = datas.Select(o => o.getColumnName(cl.BindingName)).Distinct().ToList<string>();
                            if (aFilter != null && aFilter.Count > 0)
                            {
                                try
                                {
                                    var data_s = new List<DataPopup>();
                                    foreach (var _data in aFilter)
                                    {
                                        string s = (string)_data;
                                        data_s.Add(new DataPopup(s, s, cl.inArray(s)));
                                    }
                                    popupType = new DialogMultySearch(data_s);
                                    popupType.HasSystemPadding = true;

                                    popupType.TitleView = "Filter";
                                    popupType.CallbackEvent += (s, e) =>
                                    {
                                        FilterData(listReport, e, paging);
                                    };
                                    PopupNavigation.Instance.PushAsync(popupType);
                                }
                                catch(Exception ex)
                                {
                                    Global.ShowLog("ErrorX : " + ex.Message);
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Global.ShowLog("Error : " + ex.Message);
            }
        }

        /// <summary>
        /// Same narrowing as the ReportList overload without footer totals. Both no active filter
        /// (newRepList null) and zero matches show the whole listReport.
        /// </summary>
        public void FilterData(List<Customer> listReport, CallBackMultySelect addfilter = null, DataGridPagination<Customer> paging = null)
        {
            try
            {
                if (addfilter == null)
                {
                    addfilter = new CallBackMultySelect(false);
                }
                List<Customer> newRepList = null;

                foreach (DataGridColumn cl in Columns)
                {

                    if (cl.ActionFilter)
                    {

                        cl.listFilter.Clear();
                        if (!(addfilter.AllData))
                        {
                            foreach (DataPopup s in addfilter.ListData)
                            {
                                cl.listFilter.Add(s.Kode);
                            }
                        }


                        cl.ActionFilter = false;
                    }
                    if (cl.listFilter.Count > 0)
                    {
                        if (newRepList == null)
                        {
                            newRepList = new List<Customer>();
                            foreach (var t in listReport)
                            {
                                if (cl.inArray(t.getColumnName(cl.BindingName)))
                                {
                                    newRepList.Add(t);
                                }
                            }
                        }
                        else
                        {
                            var onlyNewRepList = new List<Customer>();

                            foreach (var t in newRepList)
                            {
                                onlyNewRepList.Add(t);
                            }
                            newRepList.Clear();
                            foreach (var t in onlyNewRepList)
                            {
                                if (cl.inArray(t.getColumnName(cl.BindingName)))
                                {
                                    newRepList.Add(t);
                                }
                            }
                        }


                    }

                }
                if (addfilter.Status)
                {
                    if (newRepList == null)
                    {
                        if (paging == null)
                        {
                            ItemsSource = listReport;

                        }
                        else
                        {
                            paging.ItemsSource = listReport;
                        }
                    }
                    else
                    {
                        if (newRepList.Count <= 0)
                        {
                            if (paging == null)
                            {
                                ItemsSource = listReport;

                            }
                            else
                            {
                                paging.ItemsSource = listReport;
                            }
                        }
                        else
                        {
                            newRepList = SortRows(newRepList, (t, c) => t.getColumnName(c))?.ToList() ?? newRepList;
                            if (paging == null)
                            {
                                ItemsSource = newRepList;
                            }
                            else
                            {
                                paging.ItemsSource = newRepList;
                            }
                        }
                    }
                    refreshIconFilter();
                }
            }
            catch
            {


            }
        }
        #endregion

        /// <summary>
        /// Shows the ClassId of a button made by CreateButon, such as "Edit:5".
        /// </summary>
        void onBtnViewClicked(object sender, EventArgs e)
        {
            string kode = ((Button)sender).ClassId;
            Application.Current.MainPage.DisplayAlert("Info", "Data : " + kode, "Ok");
        }


        /// <summary>
        /// onScrolled and FilterData read this visibility. The setter also sets gridUtama row 2 to
        /// a height of 42 or 0 so a hidden footer takes no space, and errors from that row lookup
        /// are swallowed.
        /// </summary>
        public Boolean ShowFooter
        {
            get
            {
                return listDataFooter.IsVisible;
            }
            set {
                listDataFooter.IsVisible = value;

                try
                {
                    if (gridUtama.RowDefinitions.Count >= 2)
                    {
                        gridUtama.RowDefinitions[2].Height = value ? 42 : 0;
                    }
                }
                catch
                {

                }
            }
        }



        /// <summary>
        /// Body row cell: a Grid inside a bordered white Frame. AddColumn fills it with one cell
        /// and a right-edge separator per column.
        /// </summary>
        public class AdapterDataGrid : ViewCell
        {
            Grid grid_utama;
            public List<DataGridColumn> dataColumn = new List<DataGridColumn>();

            public AdapterDataGrid()
            {
                grid_utama = new Grid
                {
                    Padding = 0
                };
                // One star-sized row, so every cell fills the row's height.
                grid_utama.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                var frame = new Frame()
                {
                    BorderColor = Color.DarkSlateGray,
                    BackgroundColor = Color.White,
                    Padding = 0,
                    Content = grid_utama,
                };

                View = frame;
            }

            /// <summary>
            /// Appends the given columns to dataColumn and builds cells from Column, which falls
            /// back to pageview's columns when none are stored. Column i goes to grid column i. The
            /// inner catch skips a failing column but still advances i, so later columns keep their
            /// positions. A second call adds to dataColumn and appends more definitions.
            /// </summary>
            public void AddColumn(IEnumerable<DataGridColumn> addColum)
            {
				try{
                    foreach(DataGridColumn cl in addColum)
					{
						dataColumn.Add(cl);
					}

					int i = 0;
					foreach (DataGridColumn cl in Column)
					{
						try
						{
							grid_utama.ColumnDefinitions.Add(new ColumnDefinition { Width = cl.width });
                            // TextClicked cells are transparent buttons, so the bound value reads
                            // like text but can be clicked.
                            if (cl.type==TypeCell.TextClicked)
                            {
                                Button btn = new Button
                                {
                                    Text = cl.Text,
                                    TextColor = Color.Black,
                                    BackgroundColor = Color.Transparent
                                };
                                if (!string.IsNullOrEmpty(cl.BindingID))
                                {

                                    // With useHeaderID the bound ID goes through a
                                    // BtnDataConverter built with the header text; otherwise
                                    // ClassId takes the raw bound ID.
                                    if (cl.useHeaderID)
                                        btn.SetBinding(Label.ClassIdProperty, new Binding(cl.BindingID, converter: new BtnDataConverter(cl.Text)));
                                    else
                                        btn.SetBinding(Label.ClassIdProperty, new Binding(cl.BindingID));
                                }
                                // DateConverter gets the column's isPhone flag here; plain text
                                // cells pass false.
                                btn.SetBinding(Button.TextProperty, new Binding(cl.BindingName, converter: new DateConverter(cl.isPhone)));
                                if (cl.Clicked != null)
                                {
                                    // The handler comes from the column definition, and the
                                    // sender's ClassId carries the bound ID.
                                    btn.Clicked += cl.Clicked;
                                }
                                grid_utama.Children.Add(btn, i, 0);
                            }
                            else if (cl.type == TypeCell.Button)
                            {
                                // Button cells show the header text as a fixed caption, while
                                // ClassId is bound to BindingName so a shared handler can tell
                                // rows apart.
                                Button btn = new Button
                                {
                                    Text = cl.Text,
                                    TextColor = Color.Black
                                };
                                btn.SetBinding(Label.ClassIdProperty, new Binding(cl.BindingName));
                                if (cl.Clicked != null)
                                {
                                    btn.Clicked += cl.Clicked;
                                }
                                grid_utama.Children.Add(btn, i, 0);

                            }
                            else
                            {
                                Label label = CreateText(cl.Text);
                                // useSeparator pushes the label to the right end of its cell.
                                if(cl.useSeparator)
                                {
                                    label.HorizontalOptions = LayoutOptions.EndAndExpand;

                                }
                                label.SetBinding(Label.TextProperty, new Binding(cl.BindingName, converter: new DateConverter(false)));
                                grid_utama.Children.Add(label, i, 0);
                            }

							// Right-edge separator, matching the header separators.
							grid_utama.Children.Add(CreateGrid(false), i, 0);
						}
						catch
						{
						}
						i++;
					}
				}catch{
				}
            }

            /// <summary>
            /// Returns dataColumn when it has entries, otherwise the Columns of the most recently
            /// constructed DataGrid.
            /// </summary>
            public IEnumerable<DataGridColumn> Column
			{
                get {
                    if(dataColumn.Count>0)
                    {
                        return dataColumn;
                    }

                    else
                    {
                        return ((DataGrid)pageview).Columns;
                    }
                }

			}

            /// <summary>
            /// Same separator as the header's, without a ClassId.
            /// </summary>
            public BoxView CreateGrid(bool isRow = false)
            {
                if (isRow)
                {
                    return new BoxView
                    {
                        BackgroundColor = Color.DarkSlateGray,
                        HeightRequest = 1,
						HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.End,
                    };
                }
                else
                {
                    return new BoxView
                    {
                        BackgroundColor = Color.DarkSlateGray,
						WidthRequest= 1,
						HorizontalOptions = LayoutOptions.End,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                    };

                }

            }

            /// <summary>
            /// Body text is black on the white frame, unlike the white header text.
            /// </summary>
            public Label CreateText(string text)
            {
                return new Label
                {
                    Text = text,
                    Margin = new Thickness(10, 0, 10, 0),
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.Black
                };
            }
        }

        /// <summary>
        /// Footer row cell with the same layout as the body cell but no row definition and no
        /// background. Column widths come from the same definitions, so footer cells line up under
        /// body cells.
        /// </summary>
        public class AdapterFooterGrid : ViewCell
        {
            Grid grid_utama;
            public List<DataGridColumn> dataColumn = new List<DataGridColumn>();

            public AdapterFooterGrid()
            {
                grid_utama = new Grid
                {
                    Padding = 0
                };

                var frame = new Frame()
                {
                    BorderColor = Color.DarkSlateGray,
                    Padding = 0,
                    Content = grid_utama,
                };

                View = frame;
            }

            /// <summary>
            /// Works like the body AddColumn, but attaches no click handlers and uses a blank label
            /// for Button columns.
            /// </summary>
            public void AddColumn(IEnumerable<DataGridColumn> addColum)
            {
                try
                {
                    foreach (DataGridColumn cl in addColum)
                    {
                        dataColumn.Add(cl);
                    }

                    int i = 0;
                    foreach (DataGridColumn cl in Column)
                    {
                        try
                        {
                            grid_utama.ColumnDefinitions.Add(new ColumnDefinition { Width = cl.width });
                            if (cl.type == TypeCell.TextClicked)
                            {
                                Button btn = new Button
                                {
                                    Text = cl.Text,
                                    TextColor = Color.Black,
                                    BackgroundColor = Color.Transparent
                                };
                                // ClassId is bound here, but no click handler is attached in the
                                // footer.
                                if (!string.IsNullOrEmpty(cl.BindingID))
                                {
                                    btn.SetBinding(Label.ClassIdProperty, new Binding(cl.BindingID));
                                }
                                btn.SetBinding(Button.TextProperty, new Binding(cl.BindingName, converter: new DateConverter(cl.isPhone)));
                                grid_utama.Children.Add(btn, i, 0);
                            }
                            else if (cl.type == TypeCell.Button)
                            {
                                // An empty placeholder keeps the later columns in their grid
                                // positions.
                                Label label = CreateText("");
                                grid_utama.Children.Add(label, i, 0);
                            }
                            else
                            {
                                Label label = CreateText(cl.Text);
                                if (cl.useSeparator)
                                {
                                    label.HorizontalOptions = LayoutOptions.EndAndExpand;
                                    // useSeparator footer values are also bolded.
                                    label.FontAttributes = FontAttributes.Bold;

                                }
                                label.SetBinding(Label.TextProperty, new Binding(cl.BindingName, converter: new DateConverter(false)));
                                grid_utama.Children.Add(label, i, 0);
                            }

                            grid_utama.Children.Add(CreateGrid(false), i, 0);
                        }
                        catch
                        {
                        }
                        i++;
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// The same fallback to pageview's columns as the body cell.
            /// </summary>
            public IEnumerable<DataGridColumn> Column
            {
                get
                {
                    if (dataColumn.Count > 0)
                    {
                        return dataColumn;
                    }

                    else
                    {
                        return ((DataGrid)pageview).Columns;
                    }
                }

            }

            /// <summary>
            /// Separator identical to the body cell's.
            /// </summary>
            public BoxView CreateGrid(bool isRow = false)
            {
                if (isRow)
                {
                    return new BoxView
                    {
                        BackgroundColor = Color.DarkSlateGray,
                        HeightRequest = 1,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.End,
                    };
                }
                else
                {
                    return new BoxView
                    {
                        BackgroundColor = Color.DarkSlateGray,
                        WidthRequest = 1,
                        HorizontalOptions = LayoutOptions.End,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                    };

                }

            }

            /// <summary>
            /// Footer label with black text and the same margins as body cells.
            /// </summary>
            public Label CreateText(string text)
            {
                return new Label
                {
                    Text = text,
                    Margin = new Thickness(10, 0, 10, 0),
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.Black
                };
            }
        }
    }
}
