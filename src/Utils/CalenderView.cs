/*
 * Month-calendar view. A header holds back and next buttons around a month title, and below it a
 * grid whose row 0 names the weekdays and whose later rows hold one button per day, in the column
 * for its weekday. Setting DateShow rebuilds the whole grid for that month and highlights today.
 * The back and next buttons move DateShow by one month, which triggers the rebuild. Each day
 * button carries its date as "yyyy-MM-dd" in ClassId and raises whatever handler ClickedCommand
 * holds at build time, so the handler should be assigned before DateShow is first set.
 */
using System;
using TalsaVex.Service.Respons;
using Xamarin.Forms;

namespace TalsaVex.Utils
{
    public class CalenderView : ContentView
    {
        private Grid layout_calender;
        Label judul_bulan;
        Button btn_back2, btn_next2;
        /// <summary>
        /// Array.IndexOf in DateShow relies on these lowercase English names matching
        /// DayOfWeek.ToString(), so their order sets the columns from Sunday (0) to Saturday (6).
        /// </summary>
        String[] hari = { "sunday", "monday", "tuesday", "wednesday", "thursday", "friday", "saturday" };


        public CalenderView()
        {
            judul_bulan = new Label
            {
                Text = "Bulan",
                FontSize = 16,
                TextColor = Color.FromHex("#2196F3"),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };

            btn_back2 = new Button
            {
                Text = ((char)60).ToString(),
                FontSize = 24,
                TextColor = Color.FromHex("#2196F3"),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                ClassId = "back",
                BackgroundColor = Color.White
            };
            // Both month buttons share one handler and are told apart by ClassId "back" or "next".
            btn_back2.Clicked += TabAction_Tapped;

            btn_next2 = new Button
            {
                Text = ((char)62).ToString(),
                FontSize = 24,
                ClassId = "next",
                TextColor = Color.FromHex("#2196F3"),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White
            };
            btn_next2.Clicked += TabAction_Tapped;

            var buttonContainer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Children = {btn_back2, judul_bulan, btn_next2}
            };

            var kotakKalenderFrame = new Frame
            {
                Padding = 2,
                BorderColor = Color.FromHex("#2196F3"),
                Content = buttonContainer
            };

            layout_calender = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ColumnSpacing = 1,
                RowSpacing = 1
            };

            StackLayout lo_kalender = new StackLayout
            {
                Padding = 5,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = { kotakKalenderFrame, new ScrollView { Content = layout_calender } }
            };

            Content = lo_kalender;
        }


        /// <summary>
        /// ClickedCommand reads and replaces this field directly, so assigning it overwrites any
        /// earlier handler instead of adding to it.
        /// </summary>
        private event EventHandler ClickedButton;
        public EventHandler ClickedCommand
        {
            get { return ClickedButton; }
            set { ClickedButton = value; }
        }

        void TabAction_Tapped(object sender, EventArgs e)
        {
            bool adaerror = false;
            string action = "next";
            try
            {
                // The sender is cast to Button first and to Label if that fails. If both casts
                // fail the month is left unchanged.
                action = ((Button)sender).ClassId;
                adaerror = false;
            }
            catch { adaerror = true; }
            try
            {
                if (adaerror)
                {
                    action = ((Label)sender).ClassId;
                }
                adaerror = false;
            }
            catch { adaerror = true; }
            Global.ShowLog("Show Date : " + action);
            if(!adaerror)
            {
                // Any ClassId other than "next" moves back one month.
                if (action.Equals("next"))
                {
                    DateShow = dateShow.AddMonths(1);
                }
                else
                {
                    DateShow = dateShow.AddMonths(-1);
                }
            }
        }

        private DateTime dateShow { get; set; }

        public DateTime DateShow
        {
            get
            {
                return dateShow;
            }
            set
            {
                dateShow = value;
                var tanggalToday = DateTime.Now;

                try
                {
                    judul_bulan.Text = dateShow.ToString("MMMM yyyy");
                }
                catch { }

                // The grid is filled by walking day by day from the first of the month to the
                // last.
                var awal_bulan_ini = new DateTime(dateShow.Year, dateShow.Month, 1);
                var akhir_bulan_ini = awal_bulan_ini.AddMonths(1).AddDays(-1);

                try
                {
                    int rowIndex = 1;
                    int bulan_kemarin = 0;
                    if (layout_calender.Children.Count > 0)
                    {
                        // The grid is cleared first so that changing months does not stack old
                        // cells under new ones.
                        layout_calender.Children.Clear();
                    }

                    //data hari
                    int indexHari = 0;
                    foreach (string namaHari in hari)
                    {
                        layout_calender.Children.Add(
                        new Button
                        {
                            Text = namaHari.Substring(0, 3) ?? "",
                            FontSize = 10,
                            BackgroundColor = Color.Transparent,
                            BorderColor = Color.FromHex("#2196F3"),
                            TextColor = Color.FromHex("#2196F3"),
                            BorderWidth = 1
                        }, indexHari, 0);
                        indexHari++;

                    }

                    do
                    {
                        var hr_ini = Array.IndexOf(hari, awal_bulan_ini.DayOfWeek.ToString().ToLower());

                        // A new row starts on each Sunday except when the 1st itself is a Sunday.
                        // For example, if the 1st is a Wednesday it sits in column 3 of row 1, and
                        // the 5th, a Sunday, opens row 2 in column 0.
                        if (bulan_kemarin != 0 && hr_ini == 0)
                        {
                            rowIndex++;
                        }
                        bulan_kemarin = hr_ini;

                        var calenderCell = new Grid();
                        var btn_tgl = new Button
                        {
                            Text = awal_bulan_ini.Day.ToString() ?? "",
                            BackgroundColor = Color.White,
                            BorderColor = Color.FromHex("#2196F3"),
                            TextColor = Color.Black,
                            BorderWidth = 1,
                            ClassId = awal_bulan_ini.ToString("yyyy-MM-dd")
                        };
                        calenderCell.Children.Add(btn_tgl);


                        var txt_tgl = new Label
                        {
                            TextColor = Color.FromHex("#2196F3"),
                            Text = "1",
                            FontSize = 10,
                            VerticalOptions = LayoutOptions.EndAndExpand,
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            Margin = 2,
                            IsVisible = tanggalToday.ToString() == awal_bulan_ini.ToString() ? false : false
                        };
                        calenderCell.Children.Add(txt_tgl);
                        if (DateTime.Compare(awal_bulan_ini.Date, tanggalToday.Date) == 0)
                        {
                            // Today is shaded with the theme blue at partial alpha, taken from the
                            // "#80" prefix.
                            btn_tgl.BackgroundColor = Color.FromHex("#802196F3");
                        }

                        // The handler is captured as the delegate value at this moment. A null
                        // ClickedCommand adds nothing, and a later change reaches only buttons
                        // built on the next rebuild.
                        btn_tgl.Clicked += (ClickedCommand);

                        // Cells are placed by weekday column and current row, so a month spans at
                        // most six week rows below the header.
                        layout_calender.Children.Add(calenderCell, hr_ini, rowIndex);
                        awal_bulan_ini = awal_bulan_ini.AddDays(1);
                    } while (awal_bulan_ini.Day <= (akhir_bulan_ini.Day) && awal_bulan_ini.Month == akhir_bulan_ini.Month);

                }
                catch { }
            }

        }
        private void Btn_tgl_Clicked(object sender, EventArgs e)
        {
            // Reads the "yyyy-MM-dd" date stored on a day button and writes it to the log.
            var action = ((Button)sender).ClassId;

            Global.ShowLog("Show Date : " + action);
        }
    }

}
