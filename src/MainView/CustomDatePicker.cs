/*
 * Builds a month calendar in code and lets the user toggle single days on and off. The chosen days
 * live in one static list that every picker instance shares. The constructor assembles a header
 * with previous and next buttons and a month label, a 7x7 day grid, and a Done/Cancel row, then
 * fills the grid for the current month. Navigation clears the grid, shifts the month and year
 * fields, and rebuilds the grid through valueThisMonth, which creates one cell view per slot. Each
 * cell checks the static list to draw itself selected, and records or removes its day when tapped;
 * Done and Cancel hide the picker and publish through MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaVex.Models;
using Xamarin.Forms;

namespace TalsaVex.MainView
{
    /// <summary>
    /// Layout parts belong to each picker, so handlers act on the picker that owns them.
    /// </summary>
    public class CustomDatePicker : ContentView
    {
        public Frame frameOutliner;
        public Grid gridOutLiner;
        public Grid gridContentNavigation;
        public Grid gridContentContent;
        public StackLayout stackNavigation, stackContentNavigationPrev, stackContentNavigationYear, stackContentNavigationNext,
            stackContent, stackBottom;
        public Label labelCancel, labelDone;
        public Label valMontAndYear;
        public ImageButton btnNext, btnPrev;
        /// <summary>
        /// Month (1 to 12) and year of the page on screen. The navigation handlers change them and
        /// pass them to valueThisMonth, so they must stay in range for the DateTime calls there.
        /// </summary>
        public int intMont { get; set; }
        public int intYear { get; set; }

        public CustomDatePicker()
        {
            labelCancel = new Label()
            {
                Text = "Cancel",
                Padding = new Thickness(10, 0, 10, 0),
                FontSize = 16,
                TextColor = Color.Blue,
                IsVisible = false
            };
            // Tapping Cancel hides the picker and sends an allDateCancel message. The label starts
            // hidden, so only Done shows unless other code makes Cancel visible.
            labelCancel.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => cancelClicked()),
            });

            labelDone = new Label()
            {
                Text = "Done",
                Padding = new Thickness(10, 0, 10, 0),
                FontSize = 16,
                TextColor = Color.Blue,
            };
            // Done hands the shared selection list to MessagingCenter subscribers under the
            // allDate message.
            labelDone.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => doneClicked()),
            });

            btnNext = new ImageButton()
            {
                Source = "next.png",
                HeightRequest = 30,
                WidthRequest = 30,
                BackgroundColor = Color.Transparent,
            };
            btnNext.Clicked += onNextClicked;

            // The previous button reuses the next arrow image and mirrors it with RotationY = 180.
            btnPrev = new ImageButton()
            {
                Source = "next.png",
                HeightRequest = 30,
                WidthRequest = 30,
                RotationY = 180,
                BackgroundColor = Color.Transparent,
            };
            btnPrev.Clicked += onPrevClicked;

            stackContentNavigationPrev = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    btnPrev
                }
            };

            valMontAndYear = new Label()
            {
                FontSize = 16,
                TextColor = Color.White,
            };

            stackContentNavigationYear = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                   valMontAndYear
                }
            };

            stackContentNavigationNext = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    btnNext
                }
            };

            // The header row is split 2:6:2, so the month label gets 60 percent of the width and
            // each arrow gets 20 percent.
            gridContentNavigation = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition()
                    {
                        Height = new GridLength(10, GridUnitType.Star),  
                    },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition()
                    {
                        Width = new GridLength(2, GridUnitType.Star),
                    },
                    new ColumnDefinition()
                    {
                        Width = new GridLength(6, GridUnitType.Star),
                    },
                    new ColumnDefinition()
                    {
                        Width = new GridLength(2, GridUnitType.Star),
                    },
                }
            };
            gridContentNavigation.Children.Add(stackContentNavigationPrev, 0, 0);
            gridContentNavigation.Children.Add(stackContentNavigationYear, 1, 0);
            gridContentNavigation.Children.Add(stackContentNavigationNext, 2, 0);

            stackNavigation = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Blue,
                Children =
                {
                    gridContentNavigation,
                }
            };

            gridContentContent = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            // Builds seven equal rows and seven equal columns. Row 0 holds weekday headers and
            // rows 1 to 6 hold 42 day slots.
            for (int a = 0; a < 7; a++)
            {
                gridContentContent.RowDefinitions.Add(
                    new RowDefinition()
                    {
                        Height = new GridLength(1.4, GridUnitType.Star),
                    }
                );
                gridContentContent.ColumnDefinitions.Add(
                    new ColumnDefinition()
                    {
                        Width = new GridLength(1.4, GridUnitType.Star),
                    }
                );
            }

            stackContent = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    gridContentContent,
                }
            };

            // Done comes before Cancel in the horizontal stack, which is pushed to the right edge
            // with a 10 unit right margin.
            stackBottom = new StackLayout()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 10, 0),
                Children =
                {
                    labelDone,
                    labelCancel,
                }
            };

            // The outer layout rows are split 2:7:1 for the header, the day grid and the buttons.
            gridOutLiner = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition()
                    {
                        Height = new GridLength(2, GridUnitType.Star),
                    },
                    new RowDefinition()
                    {
                        Height = new GridLength(7, GridUnitType.Star),
                    },
                    new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star),
                    },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition()
                    {
                        Width = new GridLength(10, GridUnitType.Star),
                    },
                },
            };
            // Added without coordinates, so the header lands in row 0, column 0.
            gridOutLiner.Children.Add(stackNavigation);
            gridOutLiner.Children.Add(stackContent, 0, 1);
            gridOutLiner.Children.Add(stackBottom, 0, 2);
            
            frameOutliner = new Frame()
            {
                BackgroundColor = Color.WhiteSmoke,
                BorderColor = Color.Blue,
                HasShadow = true,
                CornerRadius = 20,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(50, 50, 50, 50),
                Padding = 0,
                Content = gridOutLiner
            };
            Content = frameOutliner;

            // Must run last, because it fills gridContentContent and sets valMontAndYear, and both
            // exist only from this point.
            loadMontAndYear();
        }

        /// <summary>
        /// Adds 49 cells for the given month without clearing the grid, so callers clear it first.
        /// Slots before the first weekday show the tail of the previous month at opacity 0.4, and
        /// the month's days follow. Any slots left in rows 2 to 6 restart at 1 as dimmed days.
        /// Example: a month starting on Wednesday after a 30-day month gives index 3, so row 1
        /// shows dimmed 28, 29 and 30 in columns 0 to 2, then 1 to 4 in columns 3 to 6.
        /// </summary>
        void valueThisMonth(int currentYear, int currentMonth)
        {
            DateTime firstCurMonth = new DateTime(currentYear, currentMonth, 1);
            // Invariant culture keeps the weekday name in English, so it matches an entry of
            // fullDayName whatever the device language is. Index 0 is Sunday, so weeks start on
            // Sunday.
            String dayName = firstCurMonth.ToString("dddd", System.Globalization.CultureInfo.InvariantCulture);
            List<string> fullDayName = new List<string>() { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
            List<string> sortDayName = new List<string>() { "Su", "Mo", "Tu", "We", "Th", "Fr", "Sa" };
            int indexDayname = fullDayName.IndexOf(dayName);
            int tglNextMonth = 1;
            int lastdayOfMonth = 1;
            int daysInCurMonth = DateTime.DaysInMonth(currentYear, currentMonth);
            DateTime dtMonth = new DateTime(currentYear, currentMonth, 1);
            // AddMonths turns January into December of the year before, so prevMonthMaxDate has
            // the right length for the leading dimmed days.
            int prevMonth = dtMonth.AddMonths(-1).Month;
            int prevYear = dtMonth.AddMonths(-1).Year;
            int prevMonthMaxDate = DateTime.DaysInMonth(prevYear, prevMonth);

            //for header days
            for (int a = 0; a < 7; a++)
            {
                // Header cells hold text like Su, which fails the int parse in the tap handler, so
                // they can't be selected.
                valueFrameTanggal vftd = new valueFrameTanggal(sortDayName[a], 1, currentMonth, currentYear);
                gridContentContent.Children.Add(vftd, a, 0);
            }
            //for last month days
            for (int a = 0; a < indexDayname; a++)
            {
                // Walks backwards. With a = 0, the previous month's last day goes in the column
                // just before the first weekday; with a = 1, the day before it goes one column
                // left, and so on down to column 0.
                var myMonthDay = prevMonthMaxDate - a;
                valueFrameTanggal vftd = new valueFrameTanggal(myMonthDay.ToString(), 0.4, currentMonth, currentYear);
                gridContentContent.Children.Add(vftd, indexDayname - a - 1, 1);
            }
            //for first week of current month days
            for (int a = indexDayname; a < 7; a++)
            {
                valueFrameTanggal vftd = new valueFrameTanggal(tglNextMonth.ToString(), 1, currentMonth, currentYear);
                gridContentContent.Children.Add(vftd, a, 1);
                // tglNextMonth carries on into the later rows, so numbering continues from where
                // the first week ended.
                tglNextMonth++;
            }
            //for next or other weeks of current month days
            for (int b = 2; b < 7; b++)
            {
                for (int a = 0; a < 7; a++)
                {
                    // Rows 2 to 6 give 35 slots, and row 1 always holds at least one current day,
                    // so even a 31-day month starting on Saturday fits. The rest become dimmed
                    // trailing days.
                    if (tglNextMonth <= daysInCurMonth)
                    {
                        valueFrameTanggal vftd = new valueFrameTanggal(tglNextMonth.ToString(), 1, currentMonth, currentYear);
                        gridContentContent.Children.Add(vftd, a, b);
                        tglNextMonth++;
                    }
                    else
                    {
                        // Dimmed cells get the shown month and year, and their opacity of 0.4
                        // keeps them from being selected or highlighted.
                        valueFrameTanggal vftd = new valueFrameTanggal(lastdayOfMonth.ToString(), 0.4, currentMonth, currentYear);
                        gridContentContent.Children.Add(vftd, a, b);
                        lastdayOfMonth++;
                    }
                }
            }
        }

        async void cancelClicked()
        {
            // Hides only this picker; days already recorded in TglVariable stay in the shared
            // list.
            this.IsVisible = false;
            MessagingCenter.Send<CustomDatePicker, string>(this, "allDateCancel", "cancel");
        }

        async void doneClicked()
        {
            // getAllDate returns the shared list object itself, so subscribers receive the live
            // list, and later Record, Update or ClearTgl calls change what they hold.
            var lstTgl = await TglVariable.getAllDate();
            this.IsVisible = false;
            MessagingCenter.Send<CustomDatePicker, List<ModelTanggal>>(this, "allDate", lstTgl);
        }

        void loadMontAndYear()
        {
            // The grid is cleared before rebuilding because valueThisMonth only adds cells.
            gridContentContent.Children.Clear();
            int currentMonth = DateTime.Now.Month;
            intMont = currentMonth;
            // The month name comes from the current culture, unlike the weekday lookup, so the
            // label follows the device language.
            string monthName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(currentMonth);
            int currentYear = DateTime.Now.Year;
            intYear = currentYear;
            string valueCalendar = monthName + " " + currentYear.ToString();
            valMontAndYear.Text = valueCalendar;
            valueThisMonth(intYear, intMont);
        }

        async void onNextClicked(object sender, System.EventArgs e)
        {
            // The tap animation is awaited before the grid changes, so the rebuild starts about
            // 200 ms after the click.
            await btnNext.ScaleTo(1.1, 100);
            await btnNext.ScaleTo(1, 100);

            gridContentContent.Children.Clear();
            intMont += 1;
            // Wraps forward: month 12 of year Y becomes month 1 of year Y + 1.
            if (intMont > 12)
            {
                intMont = 1;
                intYear += 1;
            }
            string monthName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(intMont);
            var myData = monthName + " " + intYear.ToString();
            valMontAndYear.Text = myData;
            valueThisMonth(intYear, intMont);
        }

        async void onPrevClicked(object sender, System.EventArgs e)
        {
            await btnPrev.ScaleTo(1.1, 100);
            await btnPrev.ScaleTo(1, 100);

            gridContentContent.Children.Clear();
            intMont -= 1;
            // Wraps back: month 1 of year Y becomes month 12 of year Y - 1, which keeps intMont
            // within 1 to 12.
            if (intMont < 1)
            {
                intMont = 12;
                intYear -= 1;
            }
            string monthName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(intMont);
            var myData = monthName + " " + intYear.ToString();
            valMontAndYear.Text = myData;
            valueThisMonth(intYear, intMont);
        }
    }

    /// <summary>
    /// One grid slot: a label inside a tappable transparent frame, drawn red with white text when
    /// selected. Label opacity doubles as state: 1 marks a day of the shown month, 0.4 a dimmed
    /// neighbour day, and only opacity 1 cells can become selected.
    /// </summary>
    public class valueFrameTanggal : ContentView
    {
        Frame frameIsi;
        Label labelTanggal;
        StackLayout stackOutliner;
        public string valueTanggal { get; set; }
        public double valueOpacity { get; set; }
        public int valueBln { get; set; }
        public int valueThn { get; set; }

        public valueFrameTanggal(string isiTanggal, double myOpacity, int bln, int thn)
        {
            valueTanggal = isiTanggal;
            valueOpacity = myOpacity;
            valueBln = bln;
            valueThn = thn;
            labelTanggal = new Label()
            {
                Text = valueTanggal,
                TextColor = Color.Black,
                Opacity = valueOpacity
            };
            stackOutliner = new StackLayout()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = 0,
                Children =
                {
                    labelTanggal
                }
            };
            frameIsi = new Frame()
            {
                Padding = 0,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = stackOutliner
            };
            // The tap captures the month and year passed in, so recording uses the page the cell
            // was built for.
            frameIsi.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => clickSelectDate(bln, thn)),
            });

            Padding = 0;
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Content = frameIsi;

            // Restores the selected look when a month is redrawn, for example after going forward
            // and back. The opacity check stops a dimmed neighbour day with the same number from
            // lighting up.
            var isActive = TglVariable.Display(isiTanggal, bln, thn);
            if (isActive == true && myOpacity == 1)
            {
                frameIsi.BackgroundColor = Color.FromHex("#FFFF0000");
                labelTanggal.TextColor = Color.White;
            }
        }

        /// <summary>
        /// Toggles selection by reading the cell's current colour: transparent turns red and is
        /// recorded, and red turns transparent and is removed. checkColor is read once before
        /// either branch, so a cell the first branch just turned red is not turned back by the
        /// second branch in the same tap.
        /// </summary>
        async void clickSelectDate(int bln, int thn)
        {
            var myOpacity = labelTanggal.Opacity;
            var checkColor = frameIsi.BackgroundColor.ToHex();
            var checkNumbers = labelTanggal.Text;
            int actualNumber;
            bool isNumber = int.TryParse(checkNumbers, out actualNumber);
            // Compares ToHex strings: #00FFFFFF is what the transparent background gives, and
            // #FFFF0000 is the red set in the constructor and here.
            if (myOpacity == 1 && isNumber == true && checkColor.Equals("#00FFFFFF"))
            {
                frameIsi.BackgroundColor = Color.FromHex("#FFFF0000");
                labelTanggal.TextColor = Color.White;
                TglVariable.Record(labelTanggal.Text, bln, thn);
            }
            if (isNumber == true && checkColor.Equals("#FFFF0000"))
            {
                frameIsi.BackgroundColor = Color.FromHex("#00FFFFFF");
                labelTanggal.TextColor = Color.Black;
                TglVariable.Update(labelTanggal.Text, bln, thn);
            }
        }
    }

    /// <summary>
    /// Holds the selected days for the whole app in one static list, so every picker and cell reads
    /// and writes the same entries. Entries are matched on day text, month and year together.
    /// </summary>
    static class TglVariable
    {
        static List<ModelTanggal> _list;

        static TglVariable()
        {
            _list = new List<ModelTanggal>();
        }

        public static async Task<List<ModelTanggal>> getAllDate()
        {
            return _list;
        }

        /// <summary>
        /// Appends without checking for an existing entry; the cell calls this only while its
        /// background is transparent.
        /// </summary>
        public static void Record(string tgl, int bln, int thn)
        {
            ModelTanggal itemTgl = new ModelTanggal()
            {
                tanggal = tgl,
                bulan = bln,
                tahun = thn
            };
            _list.Add(itemTgl);
        }

        /// <summary>
        /// Scans the whole list, keeps the index of the last entry that matches all three fields,
        /// then removes that entry.
        /// </summary>
        public static void Update(string tgl, int bln, int thn)
        {
            var indexNumber = 0;
            var ketemu = 0;
            foreach (var mydata in _list)
            {
                if (tgl.Equals(mydata.tanggal) && bln.Equals(mydata.bulan) && thn.Equals(mydata.tahun))
                {
                    ketemu = indexNumber;
                }
                indexNumber += 1;
            }
            _list.RemoveAt(ketemu);
        }

        /// <summary>
        /// Linear scan that returns true as soon as one entry matches day text, month and year.
        /// </summary>
        public static bool Display(string tgl, int bln, int thn)
        {
            foreach (var mydata in _list)
            {
                if (tgl.Equals(mydata.tanggal) && bln.Equals(mydata.bulan) && thn.Equals(mydata.tahun))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Empties the shared list in place, which also empties any list already handed out by
        /// getAllDate.
        /// </summary>
        public static void ClearTgl()
        {
            _list.Clear();
        }
    }
}
