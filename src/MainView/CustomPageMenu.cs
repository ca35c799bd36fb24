using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TalsaVex.Service.Respons;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace TalsaVex.MainView
{
    public class CustomPageMenu : ContentView
    {
        public Grid gridOutliner;
        /// <summary>
        /// Both URLs are filled in on every readDataNotif call from Helper.VariableHelper.
        /// </summary>
        private string MainWebServiceUrl;
        private string LoginWebServiceUrl;
        public string[] dataTitleMenu;
        public string[] dataIconMenu;
        public string[] dataMenu;
        public string[] dataAkses;
        /// <summary>
        /// This is static, so every CustomPageMenu shares one array, and each new instance's
        /// constructor resets it to all false.
        /// </summary>
        public static bool[] statusAkses;
        /// <summary>
        /// True when the FORMIZINAKTIF row's count is anything other than "0". That row never gets
        /// a tile.
        /// </summary>
        public bool adaFormIzinAktif;
        /// <summary>
        /// After getHakAses this is one past the last menu index, which is 11, so the tile loops
        /// run over indices 1 to 10.
        /// </summary>
        public int countAkses = 1;
        public StackLayout newStack;

        public CustomPageMenu()
        {

            // Index 0 is left empty so that indices 1 to 10 line up with statusAkses and dataMenu.
            dataIconMenu = new string[]{"",
                    "sbe.png",
                    "suspect.png",
                    "prospect.png",
                    "hot_prospect.png",
                    "medium_prospect.png",
                    "low_prospect.png",
                    "penagihan.png",
                    "booking.png",
                    "ultah.png",
                    "spkreg.png"
                };

            // These titles are only used until data loads, because both loaders replace this array
            // with a new, empty one.
            dataTitleMenu = new string[]{"",
                    "SBE",
                    "SUSPECT",
                    "PROSPECT",
                    "HOTPRO HIGH",
                    "HOTPRO MEDIUM",
                    "HOTPRO LOW",
                    "PENAGIHAN",
                    "BOOKING",
                    "ULANGTAHUN",
                    "PELAPORAN SPK"
                };

            // There are eleven flags. Index 0 is never set to true and is skipped by the tile
            // loops.
            statusAkses = new bool[]{false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false, };

            // Six access codes cover ten menu indices. SUSPECTPROSPECT alone covers indices 2 to
            // 6: suspect, prospect and the three hot-prospect levels.
            dataAkses = new string[] {
                    "SBE",
                    "SUSPECTPROSPECT",
                    "PENAGIHAN",
                    "BOOKINGH-1",
                    "ULANGTAHUN",
                    "PELAPORAN-SPK"
                };

            gridOutliner = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            Padding = 0;


            HorizontalOptions = LayoutOptions.FillAndExpand;

            Content = gridOutliner;

            // Fills the grid with placeholder tiles until one of the loaders is called.
            terserah();
        }



        /// <summary>
        /// Walks the access codes in order and writes one flag per menu index. Trace: SBE sets
        /// index 1. SUSPECTPROSPECT sets indices 2 to 6 and moves the counter 4 further. PENAGIHAN
        /// sets 7, BOOKINGH-1 sets 8, ULANGTAHUN sets 9 and PELAPORAN-SPK sets 10. That leaves
        /// countAkses at 11.
        /// </summary>
        public async void getHakAses()
        {
            countAkses = 1;

            foreach (var item in dataAkses)
            {
                // Entry order must match the index order in the other arrays, because the position
                // in this loop decides which index each code sets.
                bool hasAkses = StaticItems.hasAkses(item);

                if (hasAkses)
                {
                    if (item == "SUSPECTPROSPECT")
                    {
                        statusAkses[countAkses + 1] = true;
                        statusAkses[countAkses + 2] = true;
                        statusAkses[countAkses + 3] = true;
                        statusAkses[countAkses + 4] = true;
                        statusAkses[countAkses] = true;

                        countAkses += 4;

                    }
                    else
                    {
                        statusAkses[countAkses] = true;
                    }

                }
                else
                {
                    // Denied codes are written false explicitly, because the static array may
                    // still hold true from an earlier call.
                    statusAkses[countAkses] = false;
                    if (item == "SUSPECTPROSPECT")
                    {
                        statusAkses[countAkses + 1] = false;
                        statusAkses[countAkses + 2] = false;
                        statusAkses[countAkses + 3] = false;
                        statusAkses[countAkses + 4] = false;

                        countAkses += 4;
                    }
                }




                // Together with the +4 above, a SUSPECTPROSPECT entry moves the counter past five
                // indices, and every other entry moves it past one.
                countAkses++;

            }
        }

        /// <summary>
        /// Adds twelve placeholders with an empty image, an empty title and a zero badge, three per
        /// row, so they fill rows 0 to 3. The empty title means none of them starts the SBE load or
        /// sends ShowMenu.
        /// </summary>
        public void terserah()
        {
            try
            {
                // The access flags are computed here, but the placeholder loop does not use them.
                getHakAses();
                int lastXPos = 0;
                int lastYPos = 0;

                for (int i = 0; i < 12; i++)
                {
                    gridOutliner.Children.Add(new CustomIsi("", "", 0), lastXPos, lastYPos);
                    lastXPos++;
                    if (lastXPos > 2)
                    {
                        lastXPos = 0;
                        lastYPos += 1;
                    }
                }
            }
            catch
            {

            }
        }

        public async Task GetDataDashboard()
        {
            adaFormIzinAktif = false;
            // With eleven icons this allocates 13 slots. The arrays are new on every call, so a
            // menu absent from the reply keeps a null title and a null count. Convert.ToInt32
            // turns a null count into 0, which hides the badge.
            int lengthData = dataIconMenu.Length + 2;
            dataTitleMenu = new string[lengthData];
            dataMenu = new string[lengthData];

            var countingData = 0;
            // This is read before the try, so a call with no logged-in staff is not caught here.
            String codeStaff = MelsaFen.App.staffLogin.KodeStaff;
            bool adaGagalLoad = false;



            try
            {
                Dictionary<string, string> post = new Dictionary<string, string>
                        {
                            {"params[0]", codeStaff},
                        };



                ModelUmum content = await WebService.PostApiLoad<ModelUmum>("TODOLISTSTAFF", post, false);


                // Any reply other than "success" asks the user before loading again.
                if (WebService.pesan.ToLower().Equals("success"))
                {

                    if (content.result.Count > 0)
                    {


                        foreach (var item in content.result)
                        {
                            // Server codes are mapped to fixed indices. The three HOTPROSPECT
                            // codes get the shorter "HOTPRO" titles that CustomIsi's tap switch
                            // expects.
                            switch (item.Kode)
                            {
                                case "SBE":
                                    {

                                        dataMenu[1] = item.Jml;
                                        dataTitleMenu[1] = item.Kode;

                                        break;
                                    }
                                case "SUSPECT":
                                    {


                                        dataMenu[2] = item.Jml;
                                        dataTitleMenu[2] = item.Kode;

                                        break;
                                    }
                                case "PROSPECT":
                                    {


                                        dataMenu[3] = item.Jml;
                                        dataTitleMenu[3] = item.Kode;

                                        break;
                                    }
                                case "HOTPROSPECT HIGH":
                                    {


                                        dataMenu[4] = item.Jml;
                                        dataTitleMenu[4] = "HOTPRO HIGH";

                                        break;
                                    }
                                case "HOTPROSPECT MEDIUM":
                                    {


                                        dataMenu[5] = item.Jml;
                                        dataTitleMenu[5] = "HOTPRO MEDIUM";

                                        break;
                                    }
                                case "HOTPROSPECT LOW":
                                    {


                                        dataMenu[6] = item.Jml;
                                        dataTitleMenu[6] = "HOTPRO LOW";

                                        break;
                                    }
                                case "PENAGIHAN":
                                    {
                                        dataMenu[7] = item.Jml;
                                        dataTitleMenu[7] = item.Kode;
                                        break;
                                    }
                                case "BOOKING":
                                    {

                                        dataMenu[8] = item.Jml;
                                        dataTitleMenu[8] = item.Kode;

                                        break;
                                    }
                                case "ULANGTAHUN":
                                    {


                                        dataMenu[9] = item.Jml;
                                        dataTitleMenu[9] = item.Kode;

                                        break;
                                    }
                                case "FORMIZINAKTIF":
                                    {
                                        if (item.Jml == "0")
                                        {
                                            adaFormIzinAktif = false;
                                        }
                                        else
                                        {
                                            adaFormIzinAktif = true;
                                        }


                                        break;
                                    }
                                // Only the title is set, so this menu's count stays null and its
                                // badge is hidden.
                                case "PELAPORAN-SPK":
                                    {
                                        dataTitleMenu[10] = "SPK REG";

                                        break;
                                    }
                            }
                        }

                        // The grid is cleared and rebuilt only when the reply has at least one
                        // row. An empty success reply leaves the current tiles in place.
                        if (gridOutliner.Children.Count > 0)
                        {
                            gridOutliner.Children.Clear();
                        }


                        try
                        {
                            // Access is recomputed on every rebuild, so a change in StaticItems
                            // shows up the next time the dashboard loads.
                            getHakAses();
                            int lastXPos = 0;
                            int lastYPos = 0;

                            // Visible tiles are packed left to right, three per row. For example,
                            // if only indices 1, 7 and 8 are allowed, they land at columns 0, 1
                            // and 2 of row 0.
                            for (int i = 1; i < countAkses; i++)
                            {
                                if (statusAkses[i])
                                {
                                    // A count that is not numeric makes Convert.ToInt32 throw. The
                                    // catch then ends the loop, and the tiles already added stay.
                                    gridOutliner.Children.Add(new CustomIsi(dataIconMenu[i], dataTitleMenu[i], Convert.ToInt32(dataMenu[i])), lastXPos, lastYPos);
                                    lastXPos++;
                                    if (lastXPos > 2)
                                    {
                                        lastXPos = 0;
                                        lastYPos += 1;
                                    }
                                }

                            }
                        }
                        catch
                        {

                        }
                    }

                }
                else
                {


                    // The reload is awaited recursively, so it repeats until a load succeeds or
                    // the user answers "Tidak".
                    bool answer = await Application.Current.MainPage.DisplayAlert("Info", "Ada Gagal Load data, apakah ingin reload ulang?", "Ya", "Tidak");
                    if (answer)
                    {
                        await GetDataDashboard();
                    }
                }





            }
            catch
            {


            }



        }

        /// <summary>
        /// Does the same as GetDataDashboard, but parses the raw JSON from readDataNotif itself. It
        /// reads rows as Column1 (menu code) and Column2 (count) and skips the first row of the
        /// result array.
        /// </summary>
        public async Task readAllNotif()
        {
            int lengthData = dataIconMenu.Length + 2;
            dataTitleMenu = new string[lengthData];
            dataMenu = new string[lengthData];

            var countingData = 0;
            String codeStaff = MelsaFen.App.staffLogin.KodeStaff;
            bool adaGagalLoad = false;

            try
            {



                String getDataFromLocationCode = await readDataNotif("TODOLISTSTAFF", codeStaff);



                // When readDataNotif returns "failed", that text is not JSON, so Parse throws and
                // the failure path below runs. A timeout or network error from the post lands
                // there too.
                JObject jsonResult = JObject.Parse(getDataFromLocationCode);
                JArray dataList = (JArray)jsonResult["result"];

                foreach (JObject item in dataList)
                {

                    // Only rows after the first are read. countingData is raised at the end of
                    // every pass, so the first pass is skipped.
                    if (countingData > 0)
                    {

                        // GetValue returns null for a missing property, so a row without these
                        // columns throws on ToString and marks the whole load as failed.
                        String Column1 = item.GetValue("Column1").ToString();
                        String Column2 = item.GetValue("Column2").ToString();


                        switch (Column1)
                        {
                            case "SBE":
                                {
                                    dataMenu[1] = Column2;
                                    dataTitleMenu[1] = Column1;

                                    break;
                                }
                            case "SUSPECT":
                                {

                                    dataMenu[2] = Column2;
                                    dataTitleMenu[2] = Column1;

                                    break;
                                }
                            case "PROSPECT":
                                {

                                    dataMenu[3] = Column2;
                                    dataTitleMenu[3] = Column1;

                                    break;
                                }
                            case "HOTPROSPECT HIGH":
                                {

                                    dataMenu[4] = Column2;
                                    dataTitleMenu[4] = "HOTPRO HIGH";

                                    break;
                                }
                            case "HOTPROSPECT MEDIUM":
                                {
                                    dataMenu[5] = Column2;
                                    dataTitleMenu[5] = "HOTPRO MEDIUM";

                                    break;
                                }
                            case "HOTPROSPECT LOW":
                                {
                                    dataMenu[6] = Column2;
                                    dataTitleMenu[6] = "HOTPRO LOW";

                                    break;
                                }
                            case "PENAGIHAN":
                                {
                                    dataMenu[7] = Column2;
                                    dataTitleMenu[7] = Column1;

                                    break;
                                }
                            case "BOOKING":
                                {
                                    dataMenu[8] = Column2;
                                    dataTitleMenu[8] = Column1;

                                    break;
                                }
                            case "ULANGTAHUN":
                                {
                                    dataMenu[9] = Column2;
                                    dataTitleMenu[9] = Column1;

                                    break;
                                }
                            case "FORMIZINAKTIF":
                                {
                                    adaFormIzinAktif = Column2 != "0";

                                    break;
                                }
                            case "PELAPORAN-SPK":
                                {
                                    dataTitleMenu[10] = "SPK REG";

                                    break;
                                }
                              
                        }
                    }
                    countingData++;

                }
            }
            catch
            {
                adaGagalLoad = true;

            }

            try
            {
                // The prompt sits outside the parsing try, so it runs after any parse failure.
                if (adaGagalLoad)
                {
                    //ada gagal data
                    bool answer = await Application.Current.MainPage.DisplayAlert("Info", "Ada Gagal Load data, apakah ingin reload ulang?", "Ya", "Tidak");

                    if (answer)
                    {

                        await readAllNotif();
                        // Returning after the awaited retry means this call does not rebuild the
                        // grid a second time.
                        return;
                    }
                }
                else
                {


                    // Unlike GetDataDashboard, the grid is cleared whenever parsing succeeded,
                    // even if every row was skipped.
                    if (gridOutliner.Children.Count > 0)
                    {
                        gridOutliner.Children.Clear();
                    }


                    try
                    {
                        getHakAses();
                        int lastXPos = 0;
                        int lastYPos = 0;

                        for (int i = 1; i < countAkses; i++)
                        {
                            if (statusAkses[i])
                            {
                                gridOutliner.Children.Add(new CustomIsi(dataIconMenu[i], dataTitleMenu[i], Convert.ToInt32(dataMenu[i])), lastXPos, lastYPos);
                                lastXPos++;
                                if (lastXPos > 2)
                                {
                                    lastXPos = 0;
                                    lastYPos += 1;
                                }
                            }


                        }
                    }
                    catch
                    {

                    }
                }


            }
            catch
            {


            }




        }


        /// <summary>
        /// Posts a form with the token, the request code and one parameter to the URL built from
        /// Helper.VariableHelper. It returns the response body for a success status and "failed"
        /// for any other status. Timeouts and network errors throw to the caller.
        /// </summary>
        public async Task<string> readDataNotif(string kode, string param0)
        {
            MainWebServiceUrl = Helper.VariableHelper.ipTorlevex;
            LoginWebServiceUrl = MainWebServiceUrl + Helper.VariableHelper.urlTorlevex;

            var values = new Dictionary<string, string>
                {
                    { "token", "YOUR_API_TOKEN"},
                    { "kode", kode},
                    { "params[0]", param0}
                };

            var content = new FormUrlEncodedContent(values);
            // The content type is set explicitly on the form content before sending.
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
            var client = new HttpClient();
            // TimeSpan(0, 0, 15) is 15 seconds. Past that, the post is cancelled with an
            // exception.
            client.Timeout = new TimeSpan(0, 0, 15);

            HttpResponseMessage response = await client.PostAsync(LoginWebServiceUrl, content);



            if (response.IsSuccessStatusCode)
            {
                //mengambil hasil dalam suatu  str ing
                var resultString = await response.Content.ReadAsStringAsync();



                //mengambil hasil dalam suatu  str ing
                string result = await response.Content.ReadAsStringAsync();
                return result;
            }
            return "failed";
        }

    }
}
