/*
 * Shows a paged table of approval records fetched from a web service, with the name column fixed
 * and the other columns scrolling sideways. readStatusIjin picks one of three requests and parses
 * the JSON reply into records. It stores them in DataApprov and the static _approvement list, then
 * calls addTitle for the header row and setIsiTable for one page of at most 15 rows. The next and
 * previous handlers change thisPage, clear both grids and redraw through the same two methods.
 * thisPage, currentPage and lastPage are shared by the paging handlers and setIsiTable, and the
 * loading indicator hides the table while a page is redrawn.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using TalsaVex.Helper;
using System.Linq;
using System.Runtime.CompilerServices;
using TalsaVex.Models;
using Xamarin.Essentials;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Acr.UserDialogs;
using int64 = System.Int64;
using int32 = System.Int32;

namespace TalsaVex.MainView
{
    /// <summary>
    /// The public entry point is readStatusIjin; before it runs, lastPage is 0, so a first tap on
    /// next changes nothing and disables that button.
    /// </summary>
    public class CustomTableApproved : ContentView
    {
        Xamarin.Forms.ScrollView scrollView;
        /// <summary>
        /// gridFreeze holds the name column, gridOutLiner the other columns, and gridFrame places
        /// them side by side; both data grids use row 0 for the header and the rows from 1 on for
        /// records.
        /// </summary>
        Xamarin.Forms.Grid gridOutLiner, gridFrame, gridFreeze;
        /// <summary>
        /// Rows per page, used both for the grid row definitions and for the paging arithmetic in
        /// setIsiTable.
        /// </summary>
        private int maxRow = 15;
        /// <summary>
        /// Static, so all instances share it; index 0 is the header record that addTitle reads,
        /// each constructor resets the list to just that entry, and fetched records are appended
        /// after it.
        /// </summary>
        private static List<ModelApprovement> _approvement;


        private string MainWebServiceUrl;
        private string LoginWebServiceUrl;
        Label labelPage;
        ImageButton nextImage, prevImage;
        /// <summary>
        /// thisPage is the page being shown; currentPage is a working copy that the handlers and
        /// setIsiTable recompute from it.
        /// </summary>
        public int thisPage { get; set; }

        /// <summary>
        /// In this file, only setIsiTable assigns it, from the record count.
        /// </summary>
        public int lastPage { get; set; }
        int currentPage = 1;
        StackLayout stackBottom;
        StackLayout stackParent;
        ActivityIndicator newLoading;
        private String colorBlue = "#4187e8";
        private String colorWhite = "#FFFFFF";
        private String colorBlack = "#000000";
        ScrollView scrolDown;

        public CustomTableApproved()
        {

            // Resets the shared list and the DataApprov store, so a new table starts with only the
            // header record.
            _approvement = new List<ModelApprovement>();
            DataApprov.ClearData();
            // Field initializers run before the constructor body, so firstRead is false here on
            // every new instance and the table starts on page 1.
            if (firstRead == false)
            {
                thisPage = currentPage;
                firstRead = true;
            }

            // Header captions; addTitle uses all of them except tglEntry, for which it shows its
            // own caption.
            ModelApprovement addFirst = new ModelApprovement()
            {
                namaStaff = "Nama Staff",
                jabatan = "Jabatan",
                keperluan = "Keperluan",
                tglEntry = "Tgl Entry",
                action = "Status",
            };
            _approvement.Add(addFirst);


            gridOutLiner = new Xamarin.Forms.Grid
            {
                VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                BackgroundColor = Xamarin.Forms.Color.White,
                RowSpacing = 0,
                ColumnSpacing = 0
            };

            // Fixed 45-unit rows for one page; the columns are Auto, so each takes the width of
            // its widest cell.
            for (int i = 0; i < maxRow; i++)
            {
                gridOutLiner.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
                gridOutLiner.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            }

            gridFreeze = new Xamarin.Forms.Grid
            {
                VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                BackgroundColor = Xamarin.Forms.Color.White,
                ColumnSpacing = 0
            };
            // Single column for the frozen name cells; gridFrame puts this grid in an Auto column,
            // so it is as wide as its content.
            gridFreeze.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int i = 0; i < maxRow; i++)
            {
                gridFreeze.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
            }


            // Only gridOutLiner scrolls sideways, leaving the name column in gridFreeze fixed
            // beside it.
            scrollView = new Xamarin.Forms.ScrollView
            {
                HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill,
                Orientation = Xamarin.Forms.ScrollOrientation.Horizontal,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        gridOutLiner
                    }
                }
            };

            gridFrame = new Xamarin.Forms.Grid
            {
                VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            gridFrame.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridFrame.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gridFrame.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridFrame.Children.Add(gridFreeze, 0, 0);
            gridFrame.Children.Add(scrollView, 1, 0);

            // Placeholder until a load or page change writes the "Page x of y Page" form.
            labelPage = new Label()
            {
                Text = "Page 0 dari 0 page",
                TextColor = Xamarin.Forms.Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16
            };

            nextImage = new ImageButton
            {
                Source = "next.png",
                HeightRequest = 40,
                WidthRequest = 40,
                BackgroundColor = Xamarin.Forms.Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            nextImage.Clicked += nextData;

            // Reuses the next icon, mirrored by a 180 degree turn about the Y axis so it points
            // backwards.
            prevImage = new ImageButton
            {
                Source = "next.png",
                HeightRequest = 40,
                WidthRequest = 40,
                RotationY = 180,
                BackgroundColor = Xamarin.Forms.Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            prevImage.Clicked += prevData;

            stackBottom = new StackLayout
            {
                HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                VerticalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Xamarin.Forms.Color.FromHex(colorBlue),
                Padding = 10,
                Children = {
                    prevImage,
                    labelPage,
                    nextImage
                }
            };

            newLoading = new ActivityIndicator
            {
                IsRunning = false,
                IsEnabled = false,
                IsVisible = false,
                Color = Xamarin.Forms.Color.Accent,
                BackgroundColor = Xamarin.Forms.Color.Transparent,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            // Vertical scroll around both grids; enableLoading hides it while a page is redrawn.
            scrolDown = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = ScrollOrientation.Vertical,
                Content = gridFrame
            };

            // Top to bottom: the loading indicator, the table and the pager bar.
            stackParent = new StackLayout
            {
                HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Xamarin.Forms.Color.WhiteSmoke,
                Padding = 0,
                Children = { newLoading, scrolDown, stackBottom }
            };

            this.Content = stackParent;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        /// <summary>
        /// Has no await, so it runs to the end before the caller continues: it shows the spinner,
        /// hides the table and disables the pager bar.
        /// </summary>
        private async void enableLoading()
        {
            newLoading.IsRunning = true;
            newLoading.IsVisible = true;
            newLoading.IsEnabled = true;
            scrolDown.IsVisible = false;
            stackBottom.IsEnabled = false;
        }

        private async void disableLoading()
        {
            newLoading.IsRunning = false;
            newLoading.IsVisible = false;
            newLoading.IsEnabled = false;
            scrolDown.IsVisible = true;
            stackBottom.IsEnabled = true;
        }

        public Xamarin.Forms.Command nextPage;

        /// <summary>
        /// Pulses the button, then moves one page forward only while currentPage is below lastPage.
        /// For example, thisPage 2 with lastPage 3 becomes page 3, which is redrawn, and the button
        /// is then disabled because 3 &gt;= 3. An exception inside the try is swallowed, so
        /// disableLoading still runs.
        /// </summary>
        private async void nextData(System.Object sender, System.EventArgs e)
        {
            enableLoading();
            // Enabled before the check; this handler itself disables only the next button.
            prevImage.IsEnabled = true;
            await nextImage.ScaleTo(1.1, 100);
            await nextImage.ScaleTo(1, 100);
            try
            {
                currentPage = thisPage;
                if (currentPage < lastPage)
                {
                    nextImage.IsEnabled = true;
                    // Cleared before addTitle and setIsiTable add fresh cells, because otherwise
                    // the new cells would sit on top of the old ones in the same grid positions.
                    gridFreeze.Children.Clear();
                    gridOutLiner.Children.Clear();
                    currentPage = currentPage + 1;
                    thisPage = currentPage;
                    labelPage.Text = "Page " + currentPage + " of " + lastPage + " Page";
                    await addTitle();
                    await setIsiTable();
                }
                // Also checked after a step, so reaching the last page disables the button at
                // once.
                if (currentPage >= lastPage)
                {
                    nextImage.IsEnabled = false;
                }
            }
            catch { }
            disableLoading();
        }

        /// <summary>
        /// Mirrors nextData: it steps back only while currentPage is above 1 and disables the
        /// previous button at page 1. For example, thisPage 2 becomes 1, that page is redrawn, and
        /// the button turns off.
        /// </summary>
        private async void prevData(System.Object sender, System.EventArgs e)
        {
            enableLoading();
            nextImage.IsEnabled = true;
            await prevImage.ScaleTo(1.1, 100);
            await prevImage.ScaleTo(1, 100);

            try
            {
                currentPage = thisPage;
                if (currentPage > 1)
                {
                    prevImage.IsEnabled = true;
                    gridFreeze.Children.Clear();
                    gridOutLiner.Children.Clear();
                    currentPage = currentPage - 1;
                    thisPage = currentPage;
                    labelPage.Text = "Page " + currentPage + " of " + lastPage + " Page";
                    await addTitle();
                    await setIsiTable();
                }
                if (currentPage <= 1)
                {
                    prevImage.IsEnabled = false;
                }
            }
            catch { }
            disableLoading();
        }

        /// <summary>
        /// Fills row 0 of both grids with header cells in blue with white text, reading captions
        /// from _approvement[0], so it relies on the header record the constructor adds. The Action
        /// column appears only when StaticItems grants APPROVEABSEN and DataCanApprove allows
        /// approving, the same test setIsiTable uses for the buttons under it.
        /// </summary>
        async Task addTitle()
        {

            isiLabel isiFreeze = new isiLabel(_approvement[0].namaStaff, colorBlue, colorWhite);
            gridFreeze.Children.Add(isiFreeze, 0, 0);

            isiLabel kol2 = new isiLabel(_approvement[0].jabatan, colorBlue, colorWhite);
            gridOutLiner.Children.Add(kol2, 0, 0);

            isiLabel kol3 = new isiLabel(_approvement[0].keperluan, colorBlue, colorWhite);
            gridOutLiner.Children.Add(kol3, 1, 0);

            // A fixed caption here, not the header record's tglEntry value.
            isiLabel kol4 = new isiLabel("Tgl Pengajuan", colorBlue, colorWhite);
            gridOutLiner.Children.Add(kol4, 2, 0);

            isiLabel kol5 = new isiLabel(_approvement[0].action, colorBlue, colorWhite);
            gridOutLiner.Children.Add(kol5, 3, 0);

            bool isAktif1 = StaticItems.hasAkses("APPROVEABSEN");
            bool get1 = DataCanApprove.getCanApprove();

            if (isAktif1 && get1)
            {
                isiLabel kol7 = new isiLabel("Action", colorBlue, colorWhite);
                gridOutLiner.Children.Add(kol7, 4, 0);
            }
        }

        /// <summary>
        /// Loads records and draws the first page. With no name it asks for all records when
        /// DataCanApprove allows approving, and otherwise only for kodeStaff's records; with a name
        /// it runs the search request. A "failed" reply offers a reload through a confirm dialog.
        /// </summary>
        public async Task readStatusIjin(String kodeStaff, String namaStaff)
        {
            Global.ShowLog("start approved table");
            // Old cells are cleared before the request, so a reload does not draw over the
            // previous table.
            if (gridFreeze.Children.Count > 0) { gridFreeze.Children.Clear(); }
            if (gridOutLiner.Children.Count > 0) { gridOutLiner.Children.Clear(); }
            string read = "";

            var get1 = DataCanApprove.getCanApprove();

            if (namaStaff == null)
            {
                if (get1)
                {
                    string hallo = await statusIjinAll("KARYAWANABSENSTATUSIJINALL");
                    read = hallo;
                }
                else
                {
                    string hello = await statusIjin("KARYAWANABSENSTATUSIJIN", kodeStaff);
                    read = hello;
                }

            }
            else
            {
                string hallo = await statusIjinSearch("KARYAWANABSENSTATUSIJINSEARCH", namaStaff);
                read = hallo;
            }
            if (read != "failed")
            {
                Global.ShowLog("dapat approved table");
                // Clears DataApprov before the new records are recorded into it.
                DataApprov.ClearData();
                //menambah data berdasarkan json yang didapat
                JObject joResponse = JObject.Parse(read);
                // The first element of the "result" array is skipped by the i > 0 test below. Each
                // later one maps Column1 to Column7, in order, onto namaStaff, jabatan, keperluan,
                // tglEntry, action, kode and keterangan.
                JArray ojObject = (JArray)joResponse["result"];
                int i = 0;
                string kodeAbsen = "";
                // Compares the serialized array with "[]", so an array holding only the skipped
                // first element still counts as data, and the table is drawn.
                if (ojObject.ToString() != "[]")
                {
                    foreach (JObject result in ojObject)
                    {
                        if (i > 0)
                        {
                            string col1 = result.GetValue("Column1").ToString();
                            string col2 = result.GetValue("Column2").ToString();
                            string col3 = result.GetValue("Column3").ToString();
                            string col4 = result.GetValue("Column4").ToString();
                            string col5 = result.GetValue("Column5").ToString();
                            string col6 = result.GetValue("Column6").ToString();
                            string col7 = result.GetValue("Column7").ToString();
                            ModelApprovement addModel = new ModelApprovement()
                            {
                                namaStaff = col1,
                                jabatan = col2,
                                keperluan = col3,
                                tglEntry = col4,
                                action = col5,
                                kode = col6,
                                keterangan = col7,
                            };
                            _approvement.Add(addModel);
                            DataApprov.Record(addModel);
                            kodeAbsen = kodeAbsen + col6;

                        }
                        i++;
                    }
                    try
                    {
                        await addTitle();
                        await setIsiTable();
                    }
                    catch { }
                    // Sent only after a non-empty reply; subscribers to "ShowMenu" from this type
                    // receive "showMenu".
                    MessagingCenter.Send(this, "ShowMenu", "showMenu");
                }
                else
                {
                    try
                    {
                        await addTitle();
                    }
                    catch { }
                    // For an empty array the header row is still drawn, so the captions stay
                    // visible, and a toast at the bottom reports that there is no data.
                    ToastConfig.DefaultPosition = ToastPosition.Bottom;
                    UserDialogs.Instance.Toast("Data Kosong");
                }
            }
            else
            {
                // On Yes, the same request runs again with the same kodeStaff and namaStaff; on
                // No, the grids stay cleared.
                var conf = await UserDialogs.Instance.ConfirmAsync("Pengambilan Data Table Gagal, Load Ulang Lagi?", "Notification", "Yes", "No");
                if (conf)
                {
                    readStatusIjin(kodeStaff, namaStaff);
                }
            }
        }

        private bool firstRead = false;

        /// <summary>
        /// Draws one page of records below the header and sets lastPage. It rounds count / maxRow
        /// up, clamps thisPage into 1..lastPage and shows indexes from (page - 1) * 15 up to the
        /// smaller of count and page * 15. Example: 32 records give 2.13, rounded to 3 pages, and
        /// page 3 covers indexes 30 and 31 at grid rows 1 and 2. With 0 records, lastPage is 0, the
        /// page is clamped to 1 and the loop is empty.
        /// </summary>
        private async Task setIsiTable()
        {
            //setting isi table
            int batas = 0;
            var get = await DataApprov.getListApprov();
            var count = get.Count;
            float data = (float)count / maxRow;
            data = (float)Math.Ceiling(data);
            lastPage = Convert.ToInt32(data);
            // Written with currentPage as it stands before the clamping below.
            labelPage.Text = "Page " + currentPage + " of " + lastPage + " Page";
            currentPage = thisPage;
            if(currentPage > data)
            {
                currentPage = Convert.ToInt32(data);
            }
            if (currentPage < 1)
            {
                currentPage = 1;
            }
            if (get.Count < maxRow * currentPage)
            {
                batas = get.Count;
            }
            else
            {
                batas = (maxRow * currentPage);
            }

            int current = (currentPage - 1) * maxRow;
            bool isAktif = StaticItems.hasAkses("APPROVEABSEN");
            var get1 = DataCanApprove.getCanApprove();
            // Grid row is the index minus current, plus 1 to leave row 0 for the header.
            for (int i = current; i < batas; i++)
            {
                isiLabel actions = new isiLabel(get[i].namaStaff, colorWhite, colorBlack);
                gridFreeze.Children.Add(actions, 0, (i - current) + 1);

                isiLabel kol2 = new isiLabel(get[i].jabatan, colorWhite, colorBlack);
                gridOutLiner.Children.Add(kol2, 0, (i - current) + 1);

                isiLabel kol3 = new isiLabel(get[i].keperluan, colorWhite, colorBlack);
                gridOutLiner.Children.Add(kol3, 1, (i - current) + 1);

                isiLabel kol4 = new isiLabel(get[i].tglEntry, colorWhite, colorBlack);
                gridOutLiner.Children.Add(kol4, 2, (i - current) + 1);

                isiLabel kol5 = new isiLabel(get[i].action, colorWhite, colorBlack);
                gridOutLiner.Children.Add(kol5, 3, (i - current) + 1);


                // Each button gets the record's kode and action and sits under the Action header,
                // behind the same access test addTitle uses.
                if (isAktif && get1)
                {
                    isiButton kol7 = new isiButton(get[i].kode, get[i].action);
                    gridOutLiner.Children.Add(kol7, 4, (i - current) + 1);
                }
            }
        }

        /// <summary>
        /// Posts a form with the token, the request code and kodeStaff as params[0] to the URL
        /// built from VariableHelper. On a success status it returns the raw body; otherwise it
        /// returns the literal "failed", the value readStatusIjin checks for.
        /// </summary>
        private async Task<string> statusIjin(string kode, string kodeStaff)
        {
            MainWebServiceUrl = VariableHelper.ipTorlevex;
            LoginWebServiceUrl = MainWebServiceUrl + VariableHelper.urlTorlevex;
            var content = new Dictionary<string, string>
                {
                    { "token", "YOUR_API_TOKEN" },
                    { "kode", kode },
                    { "params[0]", kodeStaff }
                };
            var requestContent = new FormUrlEncodedContent(content);
            requestContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");

            // A new client for each call; an exception from PostAsync is not caught here and
            // passes up to readStatusIjin's caller.
            var client = new HttpClient();
            var response = await client.PostAsync(LoginWebServiceUrl, requestContent);
            if (response.IsSuccessStatusCode)
            {
                var responseStr = await response.Content.ReadAsStringAsync();
                string result = await response.Content.ReadAsStringAsync();
                return result;
            }
            return "failed";
        }

        /// <summary>
        /// Same request as statusIjin, but without params[0], so only the request code is sent.
        /// </summary>
        private async Task<string> statusIjinAll(string kode)
        {
            MainWebServiceUrl = VariableHelper.ipTorlevex;
            LoginWebServiceUrl = MainWebServiceUrl + VariableHelper.urlTorlevex;
            var content = new Dictionary<string, string>
                {
                    { "token", "YOUR_API_TOKEN" },
                    { "kode", kode },
                };
            var requestContent = new FormUrlEncodedContent(content);
            requestContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");

            var client = new HttpClient();
            var response = await client.PostAsync(LoginWebServiceUrl, requestContent);
            if (response.IsSuccessStatusCode)
            {
                var responseStr = await response.Content.ReadAsStringAsync();
                string result = await response.Content.ReadAsStringAsync();
                return result;
            }
            return "failed";
        }

        /// <summary>
        /// Same request as statusIjin, with params[0] set to the name wrapped in % on both sides,
        /// so "abc" is sent as "%abc%".
        /// </summary>
        private async Task<string> statusIjinSearch(string kode, string namaStaff)
        {
            MainWebServiceUrl = VariableHelper.ipTorlevex;
            LoginWebServiceUrl = MainWebServiceUrl + VariableHelper.urlTorlevex;
            var content = new Dictionary<string, string>
                {
                    { "token", "YOUR_API_TOKEN" },
                    { "kode", kode },
                    { "params[0]", "%" + namaStaff + "%"  }
                };
            var requestContent = new FormUrlEncodedContent(content);
            requestContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");

            var client = new HttpClient();
            var response = await client.PostAsync(LoginWebServiceUrl, requestContent);
            if (response.IsSuccessStatusCode)
            {
                var responseStr = await response.Content.ReadAsStringAsync();
                string result = await response.Content.ReadAsStringAsync();
                return result;
            }
            return "failed";
        }
    }
}
