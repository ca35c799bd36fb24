/*
 * A Xamarin.Forms page where a staff member records attendance check-logs (start and end of work,
 * start and end of a break) against office locations drawn on a map. On first appearance it loads
 * the offices, pins them and sets an on-screen clock from the time in that response. It then
 * locates the device and works out whether it lies within any office's allowed range. A one-second
 * timer advances the clock and reloads the position every 60 ticks. Tapping one of the four menu
 * frames runs a shared command that ends in saveCheckLog. StaticItems.isAksesLokal switches most
 * service calls to their local endpoints and replaces the GPS position with fixed coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Essentials;
using System.Globalization;
using Xamarin.Forms.Maps;
using TalsaVex.Service.Respons;
using Position = Xamarin.Forms.Maps.Position;

namespace TalsaVex.MainView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageAbsenWithMaps : ContentPage
    {
        /// <summary>
        /// Static so the checkpoint page can see it. The one-second timer keeps running only while
        /// this is true; on a tick where it is false the callback returns false and the timer stops
        /// for good.
        /// </summary>
        public static bool isAktifPage = false;
        /// <summary>
        /// Offices loaded by getPositionOffice. Items are appended and never cleared here;
        /// getPosition measures the distance to each one.
        /// </summary>
        List<Models.ModelLokasi> listLokasi = new List<Models.ModelLokasi>();
        /// <summary>
        /// Lets OnAppearing load the offices once and, on later appearances, only refresh the
        /// position.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// Set just before the checkpoint page is pushed. While true, the timer still advances the
        /// clock but skips the label update and the reload count. OnAppearing clears it on return.
        /// </summary>
        public static bool isShowCheckLogPoinPage = false;

        /// <summary>
        /// Today's records from getAbsenToday. When it is empty after a load, the "no record" label
        /// is shown.
        /// </summary>
        List<ReportList> listAbsen = new List<ReportList>();

        /// <summary>
        /// Last known device position. Null means no fix yet, and saveCheckLog refuses to send
        /// while it is null; getCity reverse-geocodes it.
        /// </summary>
        public static Location myPosition = null;
        /// <summary>
        /// True when the last getPosition found the device within range of at least one office. It
        /// decides between a "Valid" and an "Invalid" status and whether the menu command asks for
        /// confirmation.
        /// </summary>
        bool flagDistance = false;

        /// <summary>
        /// Range in meters of the office nearest to the device, shown in the out-of-range message.
        /// It keeps this starting value until getPosition computes a first distance.
        /// </summary>
        int nearestOfficeRange = 10000;//m

        /// <summary>
        /// Clock seeded from device time, overwritten with the server time once offices load, and
        /// advanced one second per timer tick.
        /// </summary>
        TimeServer timeserver;

        /// <summary>
        /// Seconds since the last successful or attempted reload. getPosition, saveCheckLog and
        /// getPosition's failure path reset it; reaching 60 triggers getPosition.
        /// </summary>
        int counterReload = 0;
        public PageAbsenWithMaps()
        {
            InitializeComponent();

            // getPosition rebuilds the title with the same expression if local mode is lost later.
            this.Title = "CheckLog" + (StaticItems.isAksesLokal? " (Main Office)":"");
            listLokasi = new List<Models.ModelLokasi>();
            listAbsen = new List<ReportList>();
            isAktifPage = true;

            timeserver = new TimeServer();

            btnReload.Clicked += BtnReload_Clicked;
            btnShowOffice.Clicked += BtnShowOffice_Clicked;

            mapOurBranch.HasScrollEnabled = false;
            mapOurBranch.HasZoomEnabled = false;
            mapOurBranch.IsEnabled = true;

            isFirstLoad = true;

            flagDistance = false;

            // Outside local mode the position is cleared, so saveCheckLog waits for a real fix.
            // Local mode seeds fixed coordinates so a check-log can be sent before GPS answers.
            if (!StaticItems.isAksesLokal)
            {
                myPosition = null;
            }
            else
            {
                myPosition = new Location { Latitude = -7.936564, Longitude = 112.626447 };
            }

            ToolbarItem toolbarItemRefresh = new ToolbarItem();
            toolbarItemRefresh.IconImageSource = "icon_transfer.png";
            toolbarItemRefresh.Clicked += BtnReload_Clicked;
            this.ToolbarItems.Add(toolbarItemRefresh);

            // Shared by all four menu frames. The parameter is the tapped frame's title string.
            Command command = new Command(async s => {

                string ket = (string)s;

                // Out of range and not local: the page turns red and the record is saved at once
                // with showDialog false. The ShowMessage popups are suppressed, but saveCheckLog
                // will send it with an "Invalid" status unless it detects mock GPS or an emulator.
                if (!flagDistance && !StaticItems.isAksesLokal)
                {
                    updateInfo(1);
                    
                    saveCheckLog(ket, false);
                    return;
                }

                // In range, or in local mode, the user must confirm before anything is sent.
                bool dAnswer = await DisplayAlert("Konfirmasi", "Apakah anda yakin melakukan CheckLog " + ket, "Ya", "Tidak");
                if (dAnswer)
                {
                    saveCheckLog(ket);
                }

            });

            // Two-by-two grid. Each title is also the keterangan sent to the server, and
            // saveCheckLog matches "PULANG KERJA" by exact text, so these strings must not change
            // casually.
            gridMenuAbsen.Children.Add(new frameIsiNew("MASUK KERJA", "fingerprint.png", command), 0, 0);
            gridMenuAbsen.Children.Add(new frameIsiNew("PULANG KERJA", "fingerprint.png", command), 1, 0);
            gridMenuAbsen.Children.Add(new frameIsiNew("MULAI ISTIRAHAT", "fingerprint.png", command), 0, 1);
            gridMenuAbsen.Children.Add(new frameIsiNew("SELESAI ISTIRAHAT", "fingerprint.png", command), 1, 1);

            // AddSecond runs before the early return, so the clock keeps ticking while the
            // checkpoint page covers this one. Returning true keeps the timer alive.
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
            {
                timeserver.AddSecond();
                if (isShowCheckLogPoinPage)
                {
                    return true;
                }
                if (isAktifPage)
                {
                    lblWaktu.Text = timeserver.TimeShow;
                    counterReload++;

                    // Counts only the ticks where the page is shown. Since getPosition resets the
                    // counter to 0, a reload happens about 60 seconds after the previous one.
                    if (counterReload >= 60)
                    {
                        counterReload = 0;
                        getPosition();
                    }
                    return true;
                }

                return false;
            });
        }
        /// <summary>
        /// The flag is set before the push, so the timer stops touching this page's labels while
        /// the other page is on top.
        /// </summary>
        private void BtnShowOffice_Clicked(object sender, EventArgs e)
        {
            isShowCheckLogPoinPage = true;
            this.Navigation.PushAsync(new MainView.PageAbsenCheckLogPoin());
        }
        /// <summary>
        /// On first appearance only the offices are loaded, because getPositionOffice starts
        /// getPosition itself when it finishes; the return avoids a second, concurrent position
        /// load.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (isShowCheckLogPoinPage)
            {
                isShowCheckLogPoinPage = false;
            }
            if (isFirstLoad)
            {
                isFirstLoad = false;
                getPositionOffice();
                return;
            }
            getPosition();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void gotoReportAbsen(object sender, EventArgs e)
        {
            
            getMasterReport();
        }

        /// <summary>
        /// Asks REPORTMASTERLIST for the reports available to the staff member's uppercased
        /// Jabatan. It opens a report page for each entry whose trimmed, lowercased Keterangan
        /// equals "log absensi". Only a non-success service message leads to the retry prompt; an
        /// exception is swallowed and leaves adaErrorLoad false.
        /// </summary>
        private async void getMasterReport()
        {
            bool adaErrorLoad = false;
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    Global.ShowLog("Load Data Master");
                    Dictionary<string, string> data = new Dictionary<string, string>();
                    // With no logged-in staff the null-conditionals pass null as the parameter
                    // instead of throwing.
                    data.Add("params[0]", MelsaFen.App.staffLogin?.Jabatan?.ToUpper());
                    var resultMaster = await WebService.PostApiLoad<Service.Respons.MasterReport>("REPORTMASTERLIST", data);

                    // WebService.pesan is read after the await as the outcome of the call just
                    // made; the comparison ignores case.
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        if (resultMaster.result.Count > 0)
                        {
                            foreach (var h in resultMaster.result)
                            {
                                if (h.Keterangan.ToLower().Trim().Equals("log absensi"))
                                {
                                    await Navigation.PushAsync(new ReportData.PageReportList(h));
                                }
                            }
                        }
                    }
                    else
                    {
                        adaErrorLoad = true;
                    }
                }
                catch { }

                Global.ShowLog("selesai Load Data Master");
            }

            // The prompt is shown after the loading dialog is disposed. A retry calls this async
            // void method again without awaiting it.
            if (adaErrorLoad)
            {
                Global.ShowLog("Ada Kesalahan Load Data");
                bool answer = await Application.Current.MainPage.DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
                if (answer)
                {
                    getMasterReport();
                }
            }
        }
        private void BtnReload_Clicked(object sender, EventArgs e)
        {
            getPosition();
        }
        /// <summary>
        /// Loads the offices, pins each one and takes the clock time from the response. It then
        /// starts getPosition and getAbsenToday. A failed load offers a retry and stops before the
        /// clock or position are touched.
        /// </summary>
        private async void getPositionOffice()
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                // Coordinates are parsed with a fixed en-US culture so a value with a "." decimal
                // point reads the same whatever the device locale is.
                System.Globalization.CultureInfo formater = new System.Globalization.CultureInfo("en-US");
                bool isSuccess = false;
                string timeSvrLoad = "";
                try
                {
                    // Centers the map on a fixed point so it shows something while the request is
                    // in flight.
                    loadCenter();

                    var result = new Models.ModelLokasi();
                    if (StaticItems.isAksesLokal)
                    {
                        result = await WebService.PostApiLoadLokal<Models.ModelLokasi>("KARYAWANABSENLOKASILOKAL", null);
                    } else
                    {
                        result = await WebService.PostApiLoad<Models.ModelLokasi>("KARYAWANABSENLOKASI", null);
                    }

                    Global.ShowLog("Pesan: "+ WebService.pesan);

                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        // Success only depends on the message, so an empty result list still
                        // counts. In that case no pins are added, timeSvrLoad stays empty and the
                        // clock keeps device time.
                        isSuccess = true;
                        Global.ShowLog("Pesan (" + result.result.Count.ToString() + ") : " + WebService.pesan);
                        if (result.result.Count > 0)
                        {
                            foreach (var item in result.result)
                            {
                                try
                                {
                                    // Added before parsing, so an office whose coordinates fail to
                                    // parse stays in listLokasi even though it gets no pin.
                                    listLokasi.Add(item);

                                    // Overwritten on every item, so the clock takes the last
                                    // office's TimeServer value.
                                    timeSvrLoad = item.TimeServer;

                                    double myLat = Convert.ToDouble(item.Latitude, formater);
                                    double myLon = Convert.ToDouble(item.Longitude, formater);
                                    AddPIN(new Position(myLat, myLon), "Office", item.Kota + " Range=" + item.Akurasi+"m");

                                }
                                catch (Exception ex)
                                {
                                    Global.ShowLog("PesanY: " + ex.Message);
                                    continue;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Global.ShowLog("PesanX: " + ex.Message);
                }

                try
                {
                    // On retry the whole load, including loadCenter and pin adding, runs again
                    // from the start.
                    if (!isSuccess)
                    {
                        bool answer = await DisplayAlert("Warning", "Gagal Load Data Office, Apakah anda ingin reload?", "Ya", "Tidak");
                        if (answer)
                        {
                            getPositionOffice();
                        }
                        return;
                    }

                    try
                    {
                        // A value shaped like "yyyy-MM-ddTHH:mm:ssZ" becomes "yyyy-MM-dd
                        // HH:mm:ss". DateTime.Parse then reads it with no time-zone conversion, so
                        // the hour is taken exactly as written. An empty or unparseable value
                        // throws, and the empty catch keeps the current clock.
                        timeSvrLoad = timeSvrLoad.Replace("T", " ").Replace("Z", "");
                        DateTime oDate = DateTime.Parse(timeSvrLoad);
                        timeserver.Hour = oDate.Hour;
                        timeserver.Minute = oDate.Minute;
                        timeserver.Second = oDate.Second;
                        Global.ShowLog("Success Set Jam Server");
                    }
                    catch { }

                    // Both calls are async void, so they run side by side, each with its own
                    // loading dialog.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        getPosition();
                        getAbsenToday();
                    });
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Asks the service whether this staff code and device ID conflict. It returns the first
        /// result's Data, or "" on a non-success message, no results or any exception. saveCheckLog
        /// treats a non-empty answer as a blocking "Double Device" message.
        /// </summary>
        public async Task<string> CekABSENSISTAFF()
        {
            string resultText = "";
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("params[0]", MelsaFen.App.StaffLogin.KodeStaff);
                data.Add("params[1]", Global.DeviceID);

                var result = new ModelUmum();

                if (StaticItems.isAksesLokal)
                {
                    result = await WebService.PostApiLoadLokal<ModelUmum>("CEKABSENSISTAFFLOKAL", data);
                } else
                {
                    result = await WebService.PostApiLoad<ModelUmum>("CEKABSENSISTAFF", data);
                }

                if (WebService.pesan.ToLower().Equals("success"))
                {
                    if (result.result.Count > 0)
                    {
                        foreach (var item in result.result)
                        {
                            resultText = item.Data;
                            break;
                        }
                    }
                }

            }
            catch { }

            return resultText;
        }
        /// <summary>
        /// Checks are made in this order: mock GPS, emulator, location name, range status, device
        /// conflict, GPS on, position known. Only then is the record posted. When showDialog is
        /// false the result popups are silent, but the retry prompt after a failure still appears.
        /// </summary>
        public async void saveCheckLog(string keterangan, bool showDialog = true)
        {
            // Pushes the next automatic position reload to 60 seconds after the save starts.
            counterReload = 0;
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    // The "PULANG KERJA" button is sent to the server as "KELUAR KERJA"; the other
                    // three titles go as shown.
                    if (keterangan.Equals("PULANG KERJA"))
                    {
                        keterangan = "KELUAR KERJA";
                    }

                    bool isMock = false;
                    if (!StaticItems.isAksesLokal)
                    {
                        // In local mode the mock check is skipped, so isMock stays false.
                        isMock = await CekFakeGps();
                    }

                    bool isBaseband = Global.isEmulator();
                    
                    string LocationName = "Main Office Example";

                    if (!StaticItems.isAksesLokal)
                    {
                        // Non-local mode sends a reverse-geocoded street description; local mode
                        // sends the fixed name above.
                        LocationName = await getCity();
                    }
                    
                    // "Fake" takes precedence over "Emulator", which takes precedence over
                    // "Invalid". In local mode the status is never "Invalid".
                    string statusRange = "Valid";
                    if (isMock)
                    {
                        statusRange = "Fake";
                    }
                    else if (isBaseband)
                    {
                        statusRange = "Emulator";
                    }
                    else
                    {
                        if (!flagDistance && !StaticItems.isAksesLokal)
                        {
                            statusRange = "Invalid";
                        }
                    }

                    // Runs before the guards below, so the conflict request is made even when a
                    // later guard returns early.
                    string cekResult = await CekABSENSISTAFF();

                    // GPS off, no position yet, or a device conflict each stop the save. They only
                    // show a message, and with showDialog false they return silently.
                    if (Global.cekLokasiAktif() == false)
                    {
                        ShowMessage("Pastikan GPS Anda Aktif", "GPS Konfirmasi", "OKE", showDialog);
                        return;
                    } else if (myPosition == null)
                    {
                        ShowMessage("Silahkan tunggu sebentar", "Proses Load", "OKE", showDialog);
                        return;
                    } else if (StaticItems.CekNotEmpty(cekResult))
                    {
                        ShowMessage($"{cekResult}", "Double Device", "OKE", showDialog);
                        return;
                    }

                    Dictionary<string, string> data = new Dictionary<string, string>();
                    data.Add("params[0]", MelsaFen.App.StaffLogin.KodeStaff);
                    // Invariant culture keeps "." as the decimal point in the coordinates whatever
                    // the device locale.
                    data.Add("params[1]", myPosition.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    data.Add("params[2]", myPosition.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    data.Add("params[3]", LocationName);
                    data.Add("params[4]", statusRange);
                    data.Add("params[5]", keterangan);
                    data.Add("params[6]", Global.DeviceID);
                    data.Add("params[7]", Global.DeviceOS);
                    data.Add("params[8]", Global.getDeviceName);

                    var result = new Service.ResponseMain();

                    if (StaticItems.isAksesLokal)
                    {
                        result = await WebService.PostApiLoadLokal<Service.ResponseMain>("KARYAWANABSENINSERTLOKAL", data);
                    } else
                    {
                        result = await WebService.PostApiLoad<Service.ResponseMain>("KARYAWANABSENINSERT", data);
                    }

                    Global.ShowLog("Pesan: "+ WebService.pesan);

                    // A non-Valid status is still posted. When the server accepts it, the user is
                    // told why it was flagged, and only a Valid record refreshes today's list.
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        if (result.status.ToLower().Equals("true"))
                        {
                            if (statusRange.Equals("Valid"))
                            {
                                ShowMessage("Terimakasih, Absensi Anda Berhasil", "Sukses Absen", "OKE", showDialog);

                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    getAbsenToday();
                                });
                            }
                            else if (statusRange.Equals("Fake"))
                            {
                                ShowMessage("Matikan Fake GPS Anda", "Fake GPS Detected", "OKE", showDialog);
                            }
                            else if (statusRange.Equals("Emulator"))
                            {
                                ShowMessage("Jangan Gunakan Emulator", "Emulator Detected", "OKE", showDialog);
                            }
                            else
                            {
                                ShowMessage("Anda Tidak Dalam Jangkauan.\nSilahkan dicoba Lagi atau Gunakan WIFI jika anda Dikantor Pusat ", "Gagal Absen", "OKE", showDialog);
                            }
                            return;
                        }
                    }

                    // Reached when the service message or result status is not success. The retry
                    // uses the default showDialog true, so a silent out-of-range save shows its
                    // messages on retry. keterangan already holds the renamed value.
                    bool answer = await DisplayAlert("Warning", "Gagal Simpan CheckLog, Apakah anda ingin reload?", "Ya", "Tidak");
                    if (answer)
                    {
                        saveCheckLog(keterangan);
                    }
                }
                catch
                {
                    bool answer = await DisplayAlert("Warning", "Gagal Simpan CheckLog, Apakah anda ingin reload?", "Ya", "Tidak");
                    if (answer)
                    {
                        saveCheckLog(keterangan);
                    }
                }
            }
        }

        /// <summary>
        /// Funnels result popups through one switch, so callers can suppress them with showDialog
        /// false.
        /// </summary>
        public void ShowMessage(string pesan, string title = "Message", string btnAction = "OK", bool showDialog = true)
        {
            if (showDialog)
            {
                UserDialogs.Instance.Alert(pesan, title, btnAction);
            }
        }

        /// <summary>
        /// act 0 sets the normal state: a semi-transparent blue panel, white menu frames and the
        /// error panel hidden. act 1 turns the panel and frames red and shows the out-of-range text
        /// with the nearest office's range.
        /// </summary>
        public void updateInfo(int act = 0)
        {
            try
            {
                layoutInfo.BackgroundColor = act == 0 ? Color.FromHex("#B02196F3") : Color.FromHex("#B0FF0000");

                foreach (var a in gridMenuAbsen.Children)
                {
                    a.BackgroundColor = act == 0 ? Color.White : Color.Red;
                }
                if (act == 1)
                {
                    lblPesanError.Text = "Lokasi Anda Diluar Jarak yang telah ditentukan. \nRange Office Terdekat adalah " + nearestOfficeRange + "m \nPastikan Jarak anda dibawah Range Tersebut \nSilahkan dicoba Lagi atau Gunakan WIFI jika anda Dikantor Pusat (Suhat) \n\nReload Lokasi Untuk Menghilangkan pesan ini";
                }

                layoutPesanError.IsVisible = (act == 1);
            }
            catch { }
        }
        /// <summary>
        /// Refreshes the device position and the map's staff pin, and recomputes flagDistance and
        /// the nearest distance. In local mode it also re-checks whether local access still holds.
        /// Any exception resets the reload counter and offers a retry.
        /// </summary>
        private async void getPosition()
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    // Cleared first, so any path that does not reach the distance loop leaves the
                    // device counted as out of range.
                    flagDistance = false;

                    bool isMock = false;
                    
                    // Unlike saveCheckLog, the mock check here runs in local mode too.
                    isMock = await CekFakeGps();
                    
                    var isBaseband = Global.isEmulator();

                    if (Global.cekLokasiAktif() == false)
                    {
                        UserDialogs.Instance.Alert("Pastikan GPS Anda Aktif", "GPS Konfirmasi", "OKE");
                    }
                    else if (isMock)
                    {
                        UserDialogs.Instance.Alert("Jangan Gunakan Fake GPS", "GPS Konfirmasi", "OKE");
                    }
                    else if (isBaseband)
                    {
                        UserDialogs.Instance.Alert("Jangan Gunakan Emulator", "GPS Konfirmasi", "OKE");
                    }
                    else
                    {
                        
                        var getLocation = await Global.GetLocation(20, 20);

                        // In local mode a 0,0 fix is replaced by the same fixed coordinates the
                        // constructor uses.
                        if (getLocation.Latitude == 0 && getLocation.Longitude == 0 && StaticItems.isAksesLokal)
                        {
                            //Location Latihan
                            getLocation.Latitude = -7.936564;
                            getLocation.Longitude = 112.626447;
                        }

                        // A 0,0 fix is treated as no fix. The map, myPosition and the distance
                        // label then stay as they were.
                        if (getLocation.Latitude != 0 && getLocation.Longitude != 0)
                        {
                            try
                            {
                                Position posisiUser = new Position(getLocation.Latitude, getLocation.Longitude);
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    try
                                    {
                                        // Only the first "Staff" pin is removed. The break is
                                        // required because removing from the collection while the
                                        // foreach continues would throw.
                                        if (mapOurBranch.Pins.Count > 0)
                                        {
                                            foreach (var m in mapOurBranch.Pins)
                                            {
                                                if (m.Label.Equals("Staff"))
                                                {
                                                    mapOurBranch.Pins.Remove(m);
                                                    break;
                                                }
                                            }
                                        }

                                        AddPIN(posisiUser, "Staff", MelsaFen.App.StaffLogin.NamaLengkap ?? "");
                                        mapOurBranch.MoveToRegion(MapSpan.FromCenterAndRadius(posisiUser, Distance.FromMeters(100)));
                                    }
                                    catch
                                    {
                                    }
                                });
                            }
                            catch { }

                            try
                            {
                                var formater = new System.Globalization.CultureInfo("en-US");
                                // Starts at 1,000,000 m so any real office distance replaces it.
                                // With no offices loaded, the label shows this starting value.
                                int minJarak = 1000000;
                                myPosition = new Location(getLocation.Latitude, getLocation.Longitude);

                                foreach (var item in listLokasi)
                                {
                                    double myLat = Convert.ToDouble(item.Latitude, formater);
                                    double myLon = Convert.ToDouble(item.Longitude, formater);
                                    int myAkuracy = Convert.ToInt32(item.Akurasi, formater);

                                    var officePos = new Location(myLat, myLon);
                                    // CalculateDistance returns kilometers, which are turned into
                                    // whole meters, for example 0.1234 km becomes 123 m. With an
                                    // Akurasi of 150, that office counts as in range.
                                    int jarak = Convert.ToInt32(Location.CalculateDistance(officePos, myPosition, DistanceUnits.Kilometers) * 1000, formater);

                                    // Being in range of any office sets the flag; it need not be
                                    // the nearest one.
                                    if (jarak <= myAkuracy)
                                    {
                                        flagDistance = true;
                                    }

                                    // Tracks the nearest office so its range can be quoted in the
                                    // red message. Both minJarak and nearestOfficeRange come from
                                    // the same office.
                                    if (minJarak > jarak)
                                    {
                                        minJarak = jarak;
                                        nearestOfficeRange = myAkuracy;
                                    }
                                }
                                
                                lblJarak.Text = StaticItems.Separator(minJarak + "") + "m";

                                counterReload = 0;
                                // Always restores the normal look, even when out of range. The red
                                // state appears only when a menu frame is tapped while out of
                                // range.
                                updateInfo();
                            }
                            catch { }

                        }
                    }

                    // Local mode is re-checked on each reload. This method only ever switches it
                    // off; when it does, the title is rebuilt without the suffix.
                    if (StaticItems.isAksesLokal == true)
                    {
                        bool loadaksestunnel = await WebService.CekAksesLokal();
                        if (loadaksestunnel != StaticItems.isAksesLokal)
                        {
                            StaticItems.isAksesLokal = loadaksestunnel;
                            this.Title = "CheckLog" + (StaticItems.isAksesLokal ? " (Main Office)" : "");
                        }
                    }
                }
                catch
                {
                    counterReload = 0;
                    bool answer = await DisplayAlert("Warning", "Gagal Load GPS, Apakah anda ingin reload?", "Ya", "Tidak");
                    if (answer)
                    {
                        getPosition();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the record grid and reloads the staff member's records for the device's current
        /// date, not the server clock. Each record is added as a grid row, and the placeholder
        /// label is shown when none arrive.
        /// </summary>
        public async void getAbsenToday()
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    // Cleared before the request so AddList starts numbering rows from zero.
                    gridListAbsen.Children.Clear();

                    var tanggal = DateTime.Now;
                    string tanggalReport = tanggal.ToString("yyyy-MM-dd");
                    string staffCode = MelsaFen.App.StaffLogin?.KodeStaff;

                    Dictionary<string, string> data = new Dictionary<string, string>();
                    data.Add("params[0]", staffCode);
                    data.Add("params[1]", tanggalReport);

                    var result = new ReportList();
                    if (StaticItems.isAksesLokal)
                    {
                        result = await WebService.PostApiLoadLokal<ReportList>("KARYAWANABSENTODAYLOKAL", data, true);
                    } else
                    {
                        result = await WebService.PostApiLoad<ReportList>("KARYAWANABSENTODAY", data, true);
                    }
                    listAbsen.Clear();

                    Global.ShowLog("Pesan: "+ WebService.pesan);

                    if (WebService.pesan.ToLower().Equals("success"))
                    {

                        if (result.result.Count > 0)
                        {
                            foreach (var item in result.result)
                            {
                                listAbsen.Add(item);
                                AddList(item);
                            }
                        }
                    }
                }
                catch { }

                if (listAbsen.Count <= 0)
                {
                    gridListAbsen.Children.Add(new Label
                    {
                        Padding = 0,
                        Text = "Belum ada Record",
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.Black
                    });
                }
            }
        }

        /// <summary>
        /// Each record adds two labels to one grid row. The row index is the child count divided by
        /// two, so with 4 children the next record goes to row 2. The first row gets a smaller
        /// font.
        /// </summary>
        public void AddList(ReportList data)
        {
            try
            {
                int nomorInput = (gridListAbsen.Children.Count / 2);
                var labelTgl = new Label
                {
                    Padding = 0,
                    Text = data.Column1,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor=Color.Black
                };

                string isiJam = (data.Column2);
                // Drops everything from the first "." onward, so "08:15:30.000" is shown as
                // "08:15:30".
                if (isiJam.Contains("."))
                {
                    var dataX = isiJam.Split(".");
                    isiJam = dataX[0];
                }
                var labelBukti = new Label
                {
                    Padding = 0,
                    Text = isiJam,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.Black,
                };

                if (nomorInput == 0)
                {
                    labelTgl.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                    labelBukti.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                }

                gridListAbsen.Children.Add(labelTgl, 0, nomorInput);
                gridListAbsen.Children.Add(labelBukti, 1, nomorInput);
            }
            catch { }
        }

        /// <summary>
        /// Unlike getPosition, this clears every pin, office pins included, before adding the staff
        /// pin. It also zooms to a 0.4 km radius instead of 100 m.
        /// </summary>
        void positionChanged(object sender, PositionEventArgs e)
        {
            Global.ShowLog("Position Change");
            try
            {
                Position posisiUser = new Position(e.Position.Latitude, e.Position.Longitude);
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (mapOurBranch.Pins.Count > 0)
                    {
                        mapOurBranch.Pins.Clear();
                    }
                    AddPIN(posisiUser, "Staff", MelsaFen.App.StaffLogin.NamaLengkap ?? "");
                    mapOurBranch.MoveToRegion(MapSpan.FromCenterAndRadius(posisiUser, Distance.FromKilometers(0.4)));
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Centers the map on a fixed point at a 0.4 km radius. The move is posted to the main
        /// thread because callers may be on another thread.
        /// </summary>
        public void loadCenter()
        {
            try
            {
                Position posisiUser = new Position(-7.936564, 112.626447);
                Device.BeginInvokeOnMainThread(() =>
                {
                    mapOurBranch.MoveToRegion(MapSpan.FromCenterAndRadius(posisiUser, Distance.FromKilometers(0.4)));
                });
            }
            catch
            {
            }
        }
        /// <summary>
        /// Empty arguments fall back to fixed sample text. The "Staff" label is how getPosition
        /// finds the user's pin, and it gets PinType.Place; every other label gets SavedPin.
        /// </summary>
        public void AddPIN(Position posisi, string keterangan = "", string address = "")
        {
            if (keterangan.Equals(""))
            {
                keterangan = "Sample Branch Office";
            }
            if (address.Equals(""))
            {
                address = " Jl. Contoh No.1, Example City";
            }
            Pin myPin = new Pin
            {
                Position = posisi,
                Address = address,
                Label = keterangan,
                Type =(keterangan.Equals("Staff")? PinType.Place : PinType.SavedPin)
            };

            mapOurBranch.Pins.Add(myPin);

        }

        /// <summary>
        /// Reverse-geocodes myPosition and builds "Thoroughfare No.SubThoroughfare ,SubLocality
        /// SubAdminArea" from the first placemark; null parts become empty text. It returns
        /// "Unnamed Road" when there is no placemark or any exception occurs.
        /// </summary>
        public async Task<string> getCity()
        {
            string myAddress = "Unnamed Road";
            try
            {
                var placemarks = await Geocoding.GetPlacemarksAsync(myPosition);

                var placemark = placemarks?.FirstOrDefault();

                if (placemark != null)
                {
                    var geocodeAddress =
                        $"AdminArea:       {placemark.AdminArea}\n" +
                        $"CountryCode:     {placemark.CountryCode}\n" +
                        $"CountryName:     {placemark.CountryName}\n" +
                        $"FeatureName:     {placemark.FeatureName}\n" +
                        $"Locality:        {placemark.Locality}\n" +
                        $"PostalCode:      {placemark.PostalCode}\n" +
                        $"SubAdminArea:    {placemark.SubAdminArea}\n" +
                        $"SubLocality:     {placemark.SubLocality}\n" +
                        $"SubThoroughfare: {placemark.SubThoroughfare}\n" +
                        $"Thoroughfare:    {placemark.Thoroughfare}\n";

                    myAddress = placemark.Thoroughfare + " No." + placemark.SubThoroughfare + " ," + placemark.SubLocality + " " + placemark.SubAdminArea;
                }
            }
            catch { }
            return myAddress;
        }

        /// <summary>
        /// Takes a fresh high-accuracy fix and reports whether it came from a mock provider. It
        /// returns false when no location is returned or the request throws.
        /// </summary>
        private async Task<bool> CekFakeGps()
        {
            bool isMock = false;
            try
            {
                var request = new GeolocationRequest(GeolocationAccuracy.High);
                var location = await Geolocation.GetLocationAsync(request);

                if (location != null)
                {
                    isMock = location.IsFromMockProvider;
                }
            }
            catch
            {

            }

            return isMock;
        }

        #region FrameIsi
        /// <summary>
        /// A rounded, shadowed frame with a 40x40 icon beside its title. Tapping it executes the
        /// given command with the title as the parameter.
        /// </summary>
        public class frameIsiNew : Frame
        {
            public string myTitle { get; set; }
            public string myImage { get; set; }

            Label labelTitle;
            Image imageContent;
            StackLayout stackOutliner;
            public frameIsiNew(string title, string image, Command action)
            {
                myTitle = title;
                myImage = image;

                labelTitle = new Label
                {
                    Text = myTitle,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    TextColor = Color.Black,
                    FontSize = 12,
                    Padding=new Thickness(0,0,0,5)
                };

                imageContent = new Image()
                {
                    Source = myImage,
                    HeightRequest = 40,
                    WidthRequest=40
                };

                stackOutliner = new StackLayout()
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                         imageContent,
                            labelTitle
                    }
                };

                Content = stackOutliner;
                HasShadow = true;
                BorderColor = Color.WhiteSmoke;
                HorizontalOptions = LayoutOptions.FillAndExpand;
                VerticalOptions = LayoutOptions.FillAndExpand;
                CornerRadius = 30;

                GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        // Passes the constructor's title argument, which is what the shared
                        // command reads as ket.
                        action.Execute(title);
                    })
                });
            }
        }
        #endregion

        /// <summary>
        /// A simple wall clock advanced by hand, so the displayed time follows the server time set
        /// in getPositionOffice rather than the device clock.
        /// </summary>
        class TimeServer
        {
            public int Hour { get; set; }
            public int Minute { get; set; }
            public int Second { get; set; }

            public TimeServer()
            {
                var datetime = DateTime.Now;

                this.Hour = datetime.Hour;
                this.Minute = datetime.Minute;
                this.Second = datetime.Second;
                
            }

            /// <summary>
            /// Carries overflow upward: 10:59:59 becomes 11:00:00 and 23:59:59 becomes 00:00:00. No
            /// date is kept.
            /// </summary>
            public void AddSecond()
            {
                this.Second++;
                if (this.Second >= 60)
                {
                    this.Second = 0;
                    this.Minute += 1;
                }

                if (this.Minute >= 60)
                {
                    this.Minute = 0;
                    this.Hour += 1;
                }

                if (this.Hour >= 24)
                {
                    this.Hour = 0;
                }
            }

            /// <summary>
            /// Zero-pads each part to two digits, so 7, 5 and 3 show as "07:05:03".
            /// </summary>
            public string TimeShow
            {
                get
                {
                    return (this.Hour < 10 ? "0" : "") + this.Hour + ":" + (this.Minute< 10 ? "0" : "") + this.Minute + ":" + (this.Second < 10 ? "0" : "") + this.Second;
                }
            }

        }

    }

}
