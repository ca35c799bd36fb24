/*
 * Builds a Xamarin.Forms attendance popup with a running clock, four option tiles, a list of
 * today's attendance records loaded from a web service, and a CANCEL link. The constructor lays
 * out the view, seeds the clock from a "h:m:s" string, and starts a one-second timer that advances
 * it. It then calls detailAbsenToDay, which posts through absenToday and appends the parsed rows
 * to employees, the collection bound to the ListView. dataTime holds the seed first and is then
 * overwritten with the displayed time on every tick. Tapping CANCEL animates and hides the frame
 * and sends a "ShowMenu" message.
 */
using System;
using Xamarin.Forms;
using TalsaVex.Helper;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalsaVex.MainView;
using Xamarin.Essentials;

namespace TalsaVex.MainView
{
    /// <summary>
    /// Popup content view whose whole layout and timer are set up in the constructor; the only
    /// other entry points are the tap handler and the async load.
    /// </summary>
    public class PopUpAbsen : ContentView
    {
        Frame frameBorder;
        Frame frameDataAbsen;
        Label timeLabel;
        Label labelEmpty;
        ListView listAbsensi;
        /// <summary>
        /// Public so callers can read the clock value, which the timer keeps equal to the text of
        /// timeLabel.
        /// </summary>
        public string dataTime { get; set; }
        /// <summary>
        /// Bound as the ListView's ItemsSource, so each ModelAbsensi added after the load appears
        /// as a row without rebinding.
        /// </summary>
        ObservableCollection<ModelAbsensi> employees = new ObservableCollection<ModelAbsensi>();
        /// <summary>
        /// Seconds offset added to the minute-precision base time; it starts at the seed's seconds
        /// and grows by one per tick.
        /// </summary>
        int countDetik;

        string MainWebServiceUrl;
        string LoginWebServiceUrl;

        public PopUpAbsen(string dataWaktu = "")
        {
            dataTime = dataWaktu;
            // The seed has parts separated by ':' (hours, minutes, seconds); missing parts count as zero.
            // Each part is padded to two digits, so "7:5:9" is shown as "07:05:09".
            string[] AmbilKata = (dataTime + "::").Split(':');
            AmbilKata[0] = AmbilKata[0].PadLeft(2, '0');
            AmbilKata[1] = AmbilKata[1].PadLeft(2, '0');
            AmbilKata[2] = AmbilKata[2].PadLeft(2, '0');

            string jam = AmbilKata[0] + ":" + AmbilKata[1] + ":" + AmbilKata[2];

            DateTime dt = DateTime.Now;
            // Only hours and minutes go into the base time, with seconds at 0, because the seconds
            // come from countDetik. A part that is not numeric makes Convert.ToInt32 throw, and an
            // hour above 23 or a minute above 59 makes the DateTime constructor throw.
            DateTime original = new DateTime(dt.Year, dt.Month, dt.Day, Convert.ToInt32(AmbilKata[0]), Convert.ToInt32(AmbilKata[1]), 0);

            timeLabel = new Label
            {
                Text = jam,
                TextColor = Color.Blue,
                Padding = 5,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            countDetik = Convert.ToInt32(AmbilKata[2]);
            // Returning true makes the timer repeat every second. Until the first tick, the label
            // shows the padded seed.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Adding seconds through DateTime carries overflow into minutes and hours. For
                    // the seed "7:5:9", the first tick shows 07:05:09 and the second 07:05:10, and
                    // 07:05:59 rolls to 07:06:00. Hours wrap from 23 to 00.
                    DateTime updated = original.Add(new TimeSpan(0, 0, countDetik));
                    timeLabel.Text = updated.Hour.ToString().PadLeft(2, '0') + ":" + updated.Minute.ToString().PadLeft(2, '0') + ":" + updated.Second.ToString().PadLeft(2, '0');
                    dataTime = timeLabel.Text;
                    countDetik++;
                });
                return true;
            });

            Label labelCancle = new Label()
            {
                Text = "CANCEL",
                TextColor = Color.Blue,
                Padding = 5,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            #region HeaderWaktu
            StackLayout sl2 = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = {
                    timeLabel,
                    labelCancle
                }
            };

            // A tap anywhere on the CANCEL label runs the hide animation in eventCancleClick.
            labelCancle.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    eventCancleClick();
                })
            });
            #endregion
            #region BoxPilihAbsensi
            Grid gridPilihAbsensi = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Two rows and two columns with equal star weights split the tile area into quarters.
            for (int i = 0; i < 2; i++)
            {
                gridPilihAbsensi.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                gridPilihAbsensi.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            }

            // Grid.Children.Add takes the column before the row, so the first two tiles fill the
            // top row and the last two fill the bottom row.
            gridPilihAbsensi.Children.Add(new frameIsi("MASUK KERJA", "fingerprint.png"), 0, 0);
            gridPilihAbsensi.Children.Add(new frameIsi("KELUAR KERJA", "fingerprint.png"), 1, 0);
            gridPilihAbsensi.Children.Add(new frameIsi("MULAI ISTIRAHAT", "fingerprint.png"), 0, 1);
            gridPilihAbsensi.Children.Add(new frameIsi("SELESAI ISTIRAHAT", "fingerprint.png"), 1, 1);
            #endregion
            #region ListAbsensi
            //details absenToday  
            listAbsensi = new ListView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = ListViewSelectionMode.None,
                IsVisible = false
            };

            // Each cell binds to the Keterangan and Jam properties of ModelAbsensi and shows them
            // side by side.
            listAbsensi.ItemTemplate = new DataTemplate(() =>
            {
                Label labelKeterangan = new Label() { Padding = 0, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, TextColor = Color.Black }; labelKeterangan.SetBinding(Label.TextProperty, "Keterangan");
                Label labelJam = new Label() { Padding = 0, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, TextColor = Color.Black }; labelJam.SetBinding(Label.TextProperty, "Jam");

                return new ViewCell
                {
                    View = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = {
                            labelKeterangan,labelJam
                        }
                    }
                };
            });

            // This call is not awaited, so the constructor finishes building the view while the
            // request is pending. labelEmpty and the list are touched only after the awaited
            // response arrives.
            detailAbsenToDay();

            listAbsensi.ItemsSource = employees;

            // Shows "Loading Data..." until the load replaces the text or hides the label once
            // rows exist.
            labelEmpty = new Label()
            {
                Text = "Loading Data...",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            StackLayout stackList = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    labelEmpty, listAbsensi
                }
            };
            frameDataAbsen = new Frame()
            {
                HasShadow = true,
                CornerRadius = 30,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = Color.WhiteSmoke,
                Content = stackList,
            };
            #endregion

            // Three stacked rows weighted 1:5:4 give the header a tenth of the height, the tiles
            // half, and the list frame four tenths.
            Grid parentPardsHori = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            parentPardsHori.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            parentPardsHori.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5, GridUnitType.Star) });
            parentPardsHori.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Star) });
            parentPardsHori.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            parentPardsHori.Children.Add(sl2, 0, 0);
            parentPardsHori.Children.Add(gridPilihAbsensi, 0, 1);
            parentPardsHori.Children.Add(frameDataAbsen, 0, 2);

            StackLayout layoutList = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0, 0, 0, 10),
                Children = {
                    parentPardsHori
                }
            };

            frameBorder = new Frame()
            {
                BackgroundColor = Color.WhiteSmoke,
                Margin = new Thickness(10, 10, 10, 10),
                CornerRadius = 30,
                BorderColor = Color.WhiteSmoke,
                Content = layoutList
            };

            Content = frameBorder;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
        }
        /// <summary>
        /// Fetches today's records for the logged-in staff code and fills employees. On a failed
        /// response it asks whether to retry, and on an exception it shows a timeout alert.
        /// </summary>
        async void detailAbsenToDay()
        {
            DateTime sv = DateTime.Now;
            // The date is sent as year-month-day without zero padding, so month 3 day 7 becomes
            // "-3-7" after the year.
            string tglAbsen = sv.Year + "-" + sv.Month + "-" + sv.Day;

            string kodee = MelsaFen.App.staffLogin.KodeStaff;
            // The loading dialog is disposed when the using block ends, whether it ends normally
            // or through the catch.
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    var webService = await absenToday("KARYAWANABSENTODAY", kodee, tglAbsen);
                    // "failed" is the value absenToday returns for a non-success HTTP status. Any
                    // other body is parsed as JSON.
                    if (webService != "failed")
                    {
                        var jSonDatas = JObject.Parse(webService);
                        // The body must be an object with a "result" array. Otherwise the parse or
                        // the cast throws and the catch shows the timeout alert.
                        var jSonData = (JArray)jSonDatas["result"];

                        int loop = 0;

                        // An empty result array renders as "[]". The list then stays hidden and
                        // the label reports that there is no data.
                        if (jSonData.ToString() != "[]")
                        {
                            listAbsensi.IsVisible = true;
                            labelEmpty.IsVisible = false;
                            foreach (JObject resultDatas in jSonData)
                            {
                                // The first array element is not read; its slot becomes a fixed
                                // header row. Three elements therefore give one header and two
                                // data rows.
                                if (loop > 0)
                                {
                                    string ket = resultDatas.GetValue("Column1").ToString();
                                    string jam = resultDatas.GetValue("Column2").ToString();
                                    // Only the text before the first '.' is kept, so
                                    // "08:15:30.123" is shown as "08:15:30".
                                    string[] kataTime = jam.Split('.');
                                    jam = kataTime[0];
                                    employees.Add(new ModelAbsensi()
                                    {
                                        Keterangan = ket,
                                        Jam = jam
                                    });
                                }
                                else
                                {
                                    employees.Add(new ModelAbsensi()
                                    {
                                        Keterangan = "KETERANGAN",
                                        Jam = "WAKTU"
                                    });
                                }
                                loop++;
                            }
                        }
                        else
                        {
                            labelEmpty.Text = "Tidak Ada Data";
                        }
                    }
                    else
                    {
                        labelEmpty.Text = "Failed Load Data";
                        // Answering Yes starts a fresh, unawaited load. Nothing was added to
                        // employees on this path, so the retry does not duplicate rows.
                        bool confirm = await UserDialogs.Instance.ConfirmAsync("Pengambilan Waktu Server Gagal, Load Ulang Lagi?", "Notification", "Yes", "No");
                        if (confirm)
                        {
                            detailAbsenToDay();
                        }
                    }
                }
                catch
                {
                    // This catches network failures from PostAsync as well as JSON parse and cast
                    // errors. labelEmpty keeps its current text.
                    UserDialogs.Instance.Alert("Time Out, Ulangi Lagi!", "Warning", "CANCEL");
                }
            }
        }
        /// <summary>
        /// Posts four form fields to the URL built from VariableHelper and returns the response
        /// body on a success status, or "failed" otherwise. Exceptions are not caught here; they
        /// reach the caller's catch.
        /// </summary>
        private async System.Threading.Tasks.Task<string> absenToday(string kode, string kodeStaff, string tgl)
        {
            // Both URL fields are recomputed on every call from VariableHelper.
            MainWebServiceUrl = VariableHelper.ipTorlevex;
            LoginWebServiceUrl = MainWebServiceUrl + VariableHelper.urlTorlevex;

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("token", "YOUR_API_TOKEN");
            parameters.Add("kode", kode);
            // The indexed keys carry the staff code and date as the positional parameters for the
            // command named in kode.
            parameters.Add("params[0]", kodeStaff);
            parameters.Add("params[1]", tgl);

            FormUrlEncodedContent content = new FormUrlEncodedContent(parameters);
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
            // A new HttpClient is created for each request.
            HttpClient httpClient = new HttpClient();
            HttpResponseMessage response = await httpClient.PostAsync(new Uri(LoginWebServiceUrl), content);
            if (response.IsSuccessStatusCode)
            {
                var resultLogin = await response.Content.ReadAsStringAsync();
                var hasil = await response.Content.ReadAsStringAsync();
                return hasil;

            }
            else
            {
                return "failed";
            }
        }
        /// <summary>
        /// The two scale animations run one after the other, 100 ms each, to 1.0 and then 0.7. The
        /// frame is hidden only after the second one completes.
        /// </summary>
        async void eventCancleClick()
        {
            await frameBorder.ScaleTo(1.0, 100);
            await frameBorder.ScaleTo(0.7, 100);
            frameBorder.IsVisible = false;
            // The "ShowMenu" message carries this popup as sender and "showMenu" as its argument
            // for any subscriber registered on PopUpAbsen.
            MessagingCenter.Send<PopUpAbsen, string>(this, "ShowMenu", "showMenu");
        }
    }
}
