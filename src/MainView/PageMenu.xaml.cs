/*
 * Runs the main menu page: it wires tap handlers to the menu tiles, a pull-to-refresh that reloads
 * the dashboard, and the logic that runs each time the page appears. On the first appearance, or
 * whenever the module-access list is empty, it loads access rights and dashboard data under a
 * loading dialog. It then subscribes to "ShowMenu" messages from three sender types, which restore
 * the menu after a popup closes, and fetches an optional info image. Other pages open either
 * through a MessagingCenter "LoadPage" message or through Navigation.PushAsync. The shared state
 * is the fromStart flag and AktifFormIzin, which is kept as frameIzin's background colour.
 */
using Acr.UserDialogs;
using TalsaVex.Helper;
using TalsaVex.Utils;
using MelsaFen;
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.MainView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageMenu : ContentPage
    {
        /// <summary>
        /// Both URLs are rebuilt from VariableHelper on every getTimeServer call, and only that
        /// method reads them.
        /// </summary>
        string MainWebServiceUrl;
        string LoginWebServiceUrl;

        /// <summary>
        /// Stays true until OnAppearing first loads the dashboard, so that automatic fetch happens
        /// once per page instance; later reloads come only from pull-to-refresh.
        /// </summary>
        bool fromStart = true;

        public PageMenu()
        {
            InitializeComponent();
            fromStart = true;
            frameAddUser.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => {
                    eventFrameClick();
                })
            });

            stackCheckLog.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () => {
                    Global.ShowLog("Mulai");
                    // Continues only when Global.cekLokasiAktif reports location as on; otherwise
                    // it shows a GPS alert and opens nothing.
                    if (Global.cekLokasiAktif())
                    {
                        Global.ShowLog("GPS Aktif");
                        // The answer decides whether local access is probed. "Ya" stores the
                        // result of WebService.CekAksesLokal, and "Tidak" stores false, so
                        // StaticItems.isAksesLokal is set on every tap before the page opens.
                        bool conf = await DisplayAlert("Konfirmasi Pakai WIFI", "Silahkan Dibaca dulu. Jangan diabaikan!!!\n\nKelebihan menggunakan WIFI diKantor Utama adalah checklog anda disimpan secara langsung, tanpa menunggu Device Anda Menemukan Lokasi Pasti Anda. Sehingga Proses CheckLoc Akan lebih cepat.\n\n" +
                                                                        "Apakah Anda menggunakan WIFI di Kantor Utama (Malang)?", "Ya", "Tidak");
                        if (conf)
                        {
                            using (var dialogs = UserDialogs.Instance.Loading("Checking...", null, "Cancel", true))
                            {
                                StaticItems.isAksesLokal = await WebService.CekAksesLokal();
                                Global.ShowLog("Akses Lokal : " + StaticItems.isAksesLokal);
                            }
                        }
                        else
                        {
                            StaticItems.isAksesLokal = false;
                        }
                        try
                        {
                            // Any exception while building or sending the page is swallowed, so a
                            // failure leaves the user on the menu with no message.
                            MessagingCenter.Send<ContentPage>(new PageAbsenWithMaps(), "LoadPage");
                        }
                        catch (Exception) { }
                    }
                    else
                    {
                        UserDialogs.Instance.Alert("Pastikan GPS Anda Aktif", "GPS Konfirmasi", "OKE");
                    }
                })
            });

            stackIzin.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => {
                    eventIzin();
                })
            });

            stackApproved.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => {
                    eventMasterIzin();
                })
            });

            absOutliner.IsVisible = true;

            // Copies adaFormIzinAktif into AktifFormIzin after each reload. Errors are swallowed,
            // and IsRefreshing is reset outside the try so the spinner stops even when the load
            // fails.
            refreshViewDashboard.Command = new Command(async () => {
                try
                {
                    refreshViewDashboard.IsRefreshing = true;
                    await customPageMenu.GetDataDashboard();
                    AktifFormIzin = customPageMenu.adaFormIzinAktif;
                }
                catch { }
                refreshViewDashboard.IsRefreshing = false;
            });
        }

        async void SwabToReload(object sender, EventArgs e)
        {

            await DisplayAlert("Data", "Masuk Reload", "OK");
        }

        /// <summary>
        /// Only ever hides frameAddUser when StaticItems.hasAkses("ADDCUSTOMER") is false; it never
        /// makes the frame visible again.
        /// </summary>
        async void getHakAkses()
        {
            bool addCust = StaticItems.hasAkses("ADDCUSTOMER");
            if (!addCust)
            {
                frameAddUser.IsVisible = false;
            }
        }

        /// <summary>
        /// Mirror of disableLoading: shows the spinner area and hides absOutliner, while
        /// disableLoading reverses each of these settings.
        /// </summary>
        void enableLoading()
        {
            stackVisible.IsVisible = true;
            activity.IsEnabled = true;
            activity.IsRunning = true;
            activity.IsVisible = true;
            absOutliner.IsVisible = false;
        }

        /// <summary>
        /// The state lives in frameIzin's colour: true paints "#1DA3F6" and false paints white. The
        /// getter compares colours, so any other colour set on the frame reads as false.
        /// </summary>
        public bool AktifFormIzin
        {
            get { return frameIzin.BackgroundColor == Color.FromHex("#1DA3F6"); }
            set { frameIzin.BackgroundColor = value == true ? Color.FromHex("#1DA3F6") : Color.White; }
        }

        void disableLoading()
        {
            absOutliner.IsVisible = true;
            stackVisible.IsVisible = false;
            activity.IsEnabled = false;
            activity.IsRunning = false;
            activity.IsVisible = false;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (PageAbsenWithMaps.isAktifPage)
            {
                PageAbsenWithMaps.isAktifPage = false;
            }

            // Example: on the first appearance both loads may run; on a later appearance with the
            // list filled, the block is skipped; on a later appearance with an empty list, only
            // GetModulAkses runs, because fromStart is already false.
            if (StaticItems.Items_ModulAkses.Count <= 0 || fromStart)
            {
                using (var dialogs = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    try
                    {
                        if (StaticItems.Items_ModulAkses.Count <= 0)
                        {
                            await MasterData.GetModulAkses();
                            // Runs only after GetModulAkses completes without throwing; on an
                            // exception the catch skips it and frameAddUser keeps its current
                            // visibility.
                            getHakAkses();
                        }
                    }
                    catch { }

                    try
                    {
                        if (fromStart)
                        {
                            // Cleared before the await, so a failed dashboard load is not retried
                            // on later appearances; pull-to-refresh is the only retry.
                            fromStart = false;
                            await customPageMenu.GetDataDashboard();
                            AktifFormIzin = customPageMenu.adaFormIzinAktif;
                        }
                    }
                    catch { }
                }
            }

            // All three handlers share the message name and differ by sender type. The CustomIsi
            // handler only restores absOutliner, while the PopUpAbsen and frameIsi handlers also
            // empty and hide stackMenu, which removes a popup added by eventCheckLog.
            MessagingCenter.Subscribe<CustomIsi, string>(this, "ShowMenu", (sender, values) => {
                if (values.Equals("showMenu"))
                {
                    absOutliner.Opacity = 1;
                    absOutliner.IsVisible = true;
                    disableLoading();
                }
            });

            MessagingCenter.Subscribe<PopUpAbsen, string>(this, "ShowMenu", (sender, values) => {
                if (values.Equals("showMenu"))
                {
                    stackMenu.Children.Clear();
                    stackMenu.IsVisible = false;
                    disableLoading();
                    absOutliner.Opacity = 1;
                    absOutliner.IsVisible = true;

                }
            });

            MessagingCenter.Subscribe<frameIsi, string>(this, "ShowMenu", (sender, values) => {
                if (values.Equals("showMenu"))
                {
                    stackMenu.Children.Clear();
                    stackMenu.IsVisible = false;
                    disableLoading();
                    absOutliner.Opacity = 1;
                    absOutliner.IsVisible = true;

                }
            });

            // Awaited last, so the access and dashboard loads and the subscriptions are in place
            // before the image request starts.
            await LoadImageAsync();

        }

        /// <summary>
        /// Requests the image URL first and shows stackImgInfo only when the server answers with
        /// exactly 200 OK; other 2xx codes are treated as not found. Any other status, or an
        /// exception, is only written to the console and leaves stackImgInfo unchanged.
        /// </summary>
        public async Task LoadImageAsync()
        {
            // Definisikan URL gambar
            string imageUrl = WebService.Here("http://203.0.113.10/admin/assets/SalesInfo/test.jpeg");

            // Menggunakan HttpClient untuk mendapatkan gambar dari URL
            using (HttpClient httpClient = new HttpClient())
            {
                try
                {
                    HttpResponseMessage response = await httpClient.GetAsync(imageUrl);

                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var imgSource = new UriImageSource
                        {
                            Uri = new Uri(imageUrl),

                            CachingEnabled = false,


                            CacheValidity = TimeSpan.FromHours(1) // Set the cache duration
                        };

                        stackImgInfo.IsVisible = true;
                        //Assign Gambar Yang Ditemukan ke ImageView
                        imgInfo.Source = imgSource;
                    }
                    else
                    {
                        //Tampilkan Log URL Image Tidak ada di server
                        Console.WriteLine("Url Image Info Not Found");
                    }
                }
                catch (Exception ex)
                {

                    Console.WriteLine(ex.Message);
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes the subscriptions added in OnAppearing so handlers do not pile up across
            // appearances; the next OnAppearing adds them again.
            MessagingCenter.Unsubscribe<CustomIsi, string>(this, "ShowMenu");
            MessagingCenter.Unsubscribe<PopUpAbsen, string>(this, "ShowMenu");
            MessagingCenter.Unsubscribe<frameIsi, string>(this, "ShowMenu");
        }

        async void eventFrameClick()
        {
            // Pulses the frame to 1.1 scale and back, 100 ms each way, before navigating.
            await frameAddUser.ScaleTo(1.1, 100);
            await frameAddUser.ScaleTo(1, 100);
            //Kembali Ke Utama Pabwmm
            try
            {
                // Any exception from this assignment, such as a missing pageutama, is ignored so
                // that navigation still happens.
                App.pageutama.loadMenuAktif = 1000;
            }
            catch { }
            MessagingCenter.Send<ContentPage>(new Page_AddCust(), "LoadPage");
        }

        /// <summary>
        /// Posts the form fields token and kode to the address built from VariableHelper and
        /// returns the raw response body on a success status, or the literal "failed" otherwise.
        /// Network exceptions are not caught here; eventCheckLog's catch turns them into a timeout
        /// alert.
        /// </summary>
        async Task<string> getTimeServer(string kode)
        {
            MainWebServiceUrl = VariableHelper.ipTorlevex;
            LoginWebServiceUrl = MainWebServiceUrl + VariableHelper.urlTorlevex;

            //Penambahan Variable DIBAWAH
            var param_awal = new System.Collections.Generic.Dictionary<string, string>
            {
                    { "token", "YOUR_API_TOKEN" },
                    { "kode", kode }
            };

            var content = new FormUrlEncodedContent(param_awal);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");

            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.PostAsync(LoginWebServiceUrl, content);
            if (response.IsSuccessStatusCode)
            {
                string jsonData = await response.Content.ReadAsStringAsync();

                string content_result = await response.Content.ReadAsStringAsync();
                return content_result;
            }
            else
            {
                return "failed";

            }
        }

        async void eventCheckLog()
        {
            //Buat Animasi
            await stackCheckLog.ScaleTo(1.1, 100);
            await stackCheckLog.ScaleTo(1, 100);

            // This outer dialog is disposed in the finally, which also covers the early return
            // when GPS is off.
            var dialogs = Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", null, "Cancel", true);

            try
            {

                try
                {
                    var locator = CrossGeolocator.Current;

                    // Stops if the locator is already listening or geolocation is disabled.
                    if (locator.IsListening || !locator.IsGeolocationEnabled)
                    {
                        UserDialogs.Instance.Alert("Pastikan GPS Anda Aktif", "GPS Konfirmasi", "OKE");
                        return;
                    }

                    using (var dialogsx = UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                    {
                        try
                        {
                            string timeserver = await getTimeServer("KARYAWANABSENWAKTU");
                            if (timeserver != "failed")
                            {
                                JObject jresult = JObject.Parse(timeserver);
                                JArray result = (JArray)jresult["result"];

                                // Expects a JSON object whose "result" array has at least two
                                // entries, and reads Column1 from the second. For example,
                                // {"result":[{},{"Column1":"X"}]} yields "X". Fewer entries or a
                                // missing key throw, and the catch below shows the timeout alert.
                                JObject jjson = (JObject)result[1];

                                string serverWaktu = jjson.GetValue("Column1").ToString(); ;

                                // Dims the menu to 0.2 opacity behind the popup; a "ShowMenu"
                                // message from PopUpAbsen later restores it to 1 and clears
                                // stackMenu.
                                absOutliner.Opacity = 0.2;
                                stackMenu.IsVisible = true;
                                //Kembali Ke Utama Pabwmm
                                try
                                {
                                    App.pageutama.loadMenuAktif = 1000;
                                }
                                catch { }
                                stackMenu.Children.Add(new PopUpAbsen(serverWaktu));
                            }
                            else
                            {
                                bool resulconfirm = await UserDialogs.Instance.ConfirmAsync("Pengambilan Waktu Server Gagal, Load Ulang Lagi?", "Notification", "Yes", "No");
                                if (resulconfirm)
                                {
                                    // Starts a fresh attempt without awaiting it, since the method
                                    // is async void; this call then returns and disposes its own
                                    // dialogs while the new attempt shows its own.
                                    eventCheckLog();
                                }
                            }

                        }
                        catch
                        {
                            UserDialogs.Instance.Alert("Time Out, Ulangi Lagi", "Alert", "CANCEL");
                        }

                    }
                }
                catch
                {
                }
            }
            finally
            {
                dialogs?.Dispose();
            }

        }

        async void eventIzin()
        {
            //Buat Animasi
            await stackIzin.ScaleTo(1.1, 100);
            await stackIzin.ScaleTo(1, 100);
            //Kembali Ke Utama Pabwmm
            try
            {
                App.pageutama.loadMenuAktif = 1000;
            }
            catch { }
            // Clears TglVariable before opening the leave request page, which is passed an empty
            // string.
            TglVariable.ClearTgl();
            await Navigation.PushAsync(new PageAbsenPengajuanIzin(""));
        }

        public async void eventMasterIzin()
        {
            //Buat Animasi
            await stackApproved.ScaleTo(1.1, 100);
            await stackApproved.ScaleTo(1, 100);
            // Opens the master page directly, with no access check and no change to loadMenuAktif.
            await Navigation.PushAsync(new PageAbsenMasterIzin());
        }

        async void eventApproved()
        {
            //Buat Animasi
            await stackApproved.ScaleTo(1.1, 100);
            await stackApproved.ScaleTo(1, 100);

            // Users with APPROVEABSEN choose between two labels, and the chosen label is passed to
            // PageApproved. An empty result or "Cancel" does nothing. Users without the right go
            // straight to "Ijin User". Both paths clear DataApprov before pushing.
            bool BisaAppr = StaticItems.hasAkses("APPROVEABSEN");
            if (BisaAppr)
            {
                var items = new[] { "Pengajuan Ijin", "Ijin User" };

                string action = await UserDialogs.Instance.ActionSheetAsync("Pilihan", "", "Cancel", null, items);

                if (!string.IsNullOrEmpty(action) && action != "Cancel")
                {
                    DataApprov.ClearData();
                    //Kembali Ke Utama Pabwmm
                    try
                    {
                        App.pageutama.loadMenuAktif = 1000;
                    }
                    catch { }
                    await Navigation.PushAsync(new PageApproved(action));

                }
            }
            else
            {
                DataApprov.ClearData();
                //Kembali Ke Utama Pabwmm
                try
                {
                    App.pageutama.loadMenuAktif = 1000;
                }
                catch { }
                await Navigation.PushAsync(new PageApproved("Ijin User"));
            }
        }

    }
}
