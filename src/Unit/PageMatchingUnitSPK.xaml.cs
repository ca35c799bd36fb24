/*
 * A Xamarin.Forms page that links one SPK code to a vehicle unit, with a required date-and-note
 * entry step before it. Each time the page appears, LoadDataMaster calls GetMasterSPK, which fills
 * the SPK detail list and sets the stJanjiBayar and stMachingUnit flags that decide what is shown
 * next. If stJanjiBayar is false, the page builds a small question flow that the Back and Next
 * buttons walk through counterSOal, and it ends by posting the answers in ExecJanjiBayar. If
 * stJanjiBayar is true, the page either offers to cancel the current match or loads unit rows
 * through GetMasterUnit and offers the first data row as a suggestion. Both submit paths post to
 * WebService and then call LoadDataMaster again, so the flags and views are rebuilt from the
 * server reply.
 */
using Acr.UserDialogs;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Unit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageMatchingUnitSPK : ContentPage
    {
        /// <summary>
        /// SPK code given to the constructor; it is sent as params[0] by GetMasterSPK,
        /// GetMasterUnit and ExecJanjiBayar, and shown with the "00001/01/" prefix removed.
        /// </summary>
        string KodeSPK = "";

        /// <summary>
        /// Index into Items_GroupSoal of the question group now on screen; LoadDataMaster sets it
        /// to 0, and the Back and Next handlers move it by one.
        /// </summary>
        public int counterSOal;

        /// <summary>
        /// stJanjiBayar and stMachingUnit are cleared and set again by each GetMasterSPK attempt;
        /// the two permission flags are read once in the constructor; isShowAllData starts true and
        /// drives both listViewDataSPK visibility and the expand icon.
        /// </summary>
        bool stJanjiBayar, stMachingUnit,aksesAddJanjibayar, aksesAddMachingUnit,isShowAllData=true;
        /// <summary>
        /// noRangkaMaching is the NoRangka already matched to this SPK and is used by the cancel
        /// button; NoRangkaSuggest comes from the suggested row and is used by the match button.
        /// </summary>
        string noRangkaMaching = "", NoRangkaSuggest = "";


        /// <summary>
        /// Questions built by LoadDataMaster before they are grouped.
        /// </summary>
        public List<Pertanyaan> Items_soal;
        /// <summary>
        /// Flat copy of every question in every active group, in group order, built just before
        /// submit; ExecJanjiBayar sends it in this order.
        /// </summary>
        public List<Pertanyaan> Items_Review;
        /// <summary>
        /// Groups the user walks through; NextQuestionProses can append to it and ProsesBack can
        /// remove from it.
        /// </summary>
        public List<GroupPertanyaan> Items_GroupSoal;
        /// <summary>
        /// Pool of groups that NextQuestionProses searches by Proses code.
        /// </summary>
        public List<GroupPertanyaan> Master_GroupSoal;
        /// <summary>
        /// listData and ListMasterCustomer receive the same data rows in LoadDetailUnitMaching;
        /// listData is the grid source and the source of the suggestion.
        /// </summary>
        List<ReportList> listData;
        List<ReportList> ListMasterCustomer;
        /// <summary>
        /// Column/value pairs of the SPK row from GetMasterSPK, shown in listViewDataSPK.
        /// </summary>
        List<ModelUmum> dataSPK = new List<ModelUmum> { };
        /// <summary>
        /// Column settings for dataGridUnit; LoadDataMaster calls its LoadData, and
        /// LoadDetailUnitMaching passes it the header row.
        /// </summary>
        DataGridSettingColumn tSetting;
        /// <summary>
        /// header is the first row of the unit reply and gives column names by position;
        /// suggestItemUnit is the first data row, or null when there is none.
        /// </summary>
        ReportList header, suggestItemUnit;

        /// <summary>
        /// Base64 images read by updateImageExpand: index 1 is shown while the details are hidden
        /// and index 2 while they are shown; index 0 is not read.
        /// </summary>
        public string[] iconSort = { "",
            "iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAAA+klEQVR42u3RSQ7CMBAFUdZOzshVcjJm7lVsWAAKzoRwt1RvbbV+ybudJEmSJEmSJEmS0mBP+cmdwr7F/AE4bE+gcACGFvMBjtsSKByfl4YW8zcmvMz/Z8LbfIDTugQKp49LQ4v5KxNG5v8nYTRgccKX+Q3/AM50sy90nJvN357QfH4l4TKdQMel+fz1CWHmr0sINb+ScB1PoOMaav6yhJDzKwk3+rdXPbeQ8+clhJ4/nRB+fiXhTk/PPfz8akKO+ZWELPMXJESdPzMh8vwZCdHnTyRkmF9JyDL/S0Km+SMJ2eZ/JGSc/5KQdf4zIfN8SZIkSZIkSZIU0gPQ3AKVOIhG/wAAAABJRU5ErkJggg==",
            "iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAAA8klEQVR42u3VSQ6EMAwF0awhZ+QqnIyZe7k3WbRozNiSbaneGqFfQiQpAQAAAAAAAAAA/JW00saeLyJhE8r8qAlf8yMmbOZHS9iZHylBmR8l4WB+hIST+d4TLsz3nHBxvtcEZf4qa4gEdX6WHCBBmb9ITiklybK4Tjie7z7hfL7rBGX+LPXPk7XM7hKuz3eZoMyf9ueXhMlNwv35rhKezXeToMwfz+eXhNE04d188wRl/iDVrbdUMhgl7AbcnH+QYPINHsxXEkz+gv7Z/JLQW59DL+ZvEkxugu7d/JLQWd3Fzfv5JaFJAAAAAAAAAAAACOMDq6IClVYUyO0AAAAASUVORK5CYII=" };


        /// <summary>
        /// Taken from the suggested row: an empty RRN blocks matching, and a non-empty SPK means
        /// the unit is already matched elsewhere and changes the confirmation text.
        /// </summary>
        String RRNSuggestMaching = "", noSPKSuggestMaching = "";

        /// <summary>
        /// Only wires up the view and its handlers; no data is fetched here, because OnAppearing
        /// starts the load.
        /// </summary>
        public PageMatchingUnitSPK(string NoSPK)
        {
            InitializeComponent();
            Title = "Matching Unit";
            this.KodeSPK = NoSPK;
            Items_soal = new List<Pertanyaan> { };
            Items_Review = new List<Pertanyaan> { };
            this.Items_GroupSoal = new List<GroupPertanyaan> { };
            Master_GroupSoal = new List<GroupPertanyaan> { };
            this.listData = new List<ReportList> { };
            this.ListMasterCustomer = new List<ReportList> { };
            // Permissions are checked once per page instance; a change in access takes effect only
            // on a new page.
            aksesAddJanjibayar = StaticItems.hasAkses("ADDJANJIBAYARMACHING");
            aksesAddMachingUnit = StaticItems.hasAkses("ADDMACHINGUNIT");

            // Rows in the SPK list are display-only; the handler clears every selection.
            listViewDataSPK.ItemSelected += ListViewDataSPK_ItemSelected;


            // The settings object is bound to dataGridUnit here, but its data is loaded later in
            // LoadDataMaster.
            tSetting = new DataGridSettingColumn("REPORT_20211214134422", 0);
            tSetting.dataGrid = dataGridUnit;
            tSetting.useDirectPage = true;



            // The expand control is an image, so a tap recognizer stands in for a click event.
            TapGestureRecognizer tapExpand = new TapGestureRecognizer();
            tapExpand.Tapped += ActionClickExpand_Tapped;
            btnExpand.GestureRecognizers.Add(tapExpand);
            // Sets the icon to match the starting isShowAllData of true, which is index 2.
            updateImageExpand();

            // Both buttons end in ExecMachingUnit: the match button sends the suggested unit with
            // KodeSPK, and the cancel button sends the matched unit with "CLEAR".
            btnCancelMaching.Clicked += OnButtonCancelMaching_Clicked;
            btnMachingNow.Clicked += OnButtonMachingNow_Clicked;

        }

        void SetUPSetting()
        {
            tSetting.listColumnHide = new List<string>() { "XXX", "XXXX", "XXXXX" };


            tSetting.listColumnWidth = new List<ModelUmum>() {
                        CreateModel("RRN",120), CreateModel("Katashiki",150),
                        CreateModel("Suffix",60), CreateModel("Tahun",80),
                        CreateModel("StatusUnit",120), CreateModel("TglWS",100),
                        CreateModel("UmurWS",90), CreateModel("NoSPK",150),
                        CreateModel("TglJanjiBayar",130),
                    };
        }
        /// <summary>
        /// Builds a column entry whose Kode and Keterangan are both the column name and whose
        /// CountData holds the width; for example, CreateModel("RRN",120) gives Kode "RRN" and
        /// CountData 120, and leaving out the width gives 200.
        /// </summary>
        public ModelUmum CreateModel(string nama, int width = 200)
        {
            return new ModelUmum { Kode = nama, Keterangan = nama, CountData = width };
        }

        /// <summary>
        /// Flips the detail list between shown and hidden and keeps the icon in step with it.
        /// </summary>
        void ActionClickExpand_Tapped(object sender, EventArgs e)
        {
            this.isShowAllData = !isShowAllData;
            updateImageExpand();
            listViewDataSPK.IsVisible = isShowAllData;
        }
        /// <summary>
        /// Sets the selection back to null so no row stays highlighted; any exception from the cast
        /// or the setter is ignored.
        /// </summary>
        private void ListViewDataSPK_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                ((ListView)sender).SelectedItem = null;
            }
            catch { }
        }

        /// <summary>
        /// Runs on every appearance, including a return from another page, so the server state is
        /// read again each time.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.LoadDataMaster();
        }

        public void updateImageExpand()
        {
            // The index is 1 when the details are hidden and 2 when they are shown.
            int indx = 1;
            if (isShowAllData)
            {
                indx = 2;

            }
            // The factory makes a new MemoryStream on each call, so the image can be decoded again
            // whenever the source asks for it.
            btnExpand.Source = ImageSource.FromStream(() =>
            {
                return new System.IO.MemoryStream(System.Convert.FromBase64String(iconSort[indx]));
            });
        }

        /// <summary>
        /// The three layouts are switched as a set: this method and the next two each show exactly
        /// one of loading, questions or matching.
        /// </summary>
        public void showLoading()
        {
            layoutLoading.IsVisible = true;
            layoutPertanyaan.IsVisible = false;
            layoutMatching.IsVisible = false;
        }
        public void showJanjiBayar()
        {
            layoutLoading.IsVisible = false;
            layoutPertanyaan.IsVisible = true;
            layoutMatching.IsVisible = false;
        }
        public void showMatching()
        {
            layoutLoading.IsVisible = false;
            layoutPertanyaan.IsVisible = false;
            layoutMatching.IsVisible = true;
        }


        /// <summary>
        /// Runs the whole load under one loading dialog that closes when the using block ends,
        /// after every await inside it has finished.
        /// </summary>
        private async void LoadDataMaster()
        {
            using (var dialog = UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    // A failure to load grid settings is ignored, so the SPK data still loads.
                    await tSetting.LoadData();
                }
                catch
                {

                }
                // GetMasterSPK also sets stJanjiBayar, stMachingUnit and noRangkaMaching, and the
                // branches below read those flags, so it has to run first.
                dataSPK = await GetMasterSPK();
                if (stJanjiBayar)
                {
                    // Strips the prefix for display; for example, "00001/01/ABC" is shown as
                    // "ABC".
                    lblNamaCust.Text = KodeSPK.Replace("00001/01/", "");
                    listViewDataSPK.ItemsSource = null;
                    listViewDataSPK.ItemsSource = dataSPK;
                    showMatching();
                    // When a unit is already matched, the suggestion grid is hidden, only cancel
                    // is offered, and the SPK details are forced open.
                    if (stMachingUnit)
                    {
                        dataGridUnit.IsVisible = false;
                        suggestUnit.IsVisible = false;
                        btnCancelMaching.IsVisible = true;
                        if (isShowAllData == false)
                        {
                            isShowAllData = true;
                            updateImageExpand();
                            listViewDataSPK.IsVisible = true;
                        }
                    }
                    else
                    {
                        // When no unit is matched, suggestions are loaded; LoadDetailUnitMaching
                        // then collapses the SPK details to make room for the grid.
                        dataGridUnit.IsVisible = true;
                        suggestUnit.IsVisible = true;
                        btnCancelMaching.IsVisible = false;
                        await LoadDetailUnitMaching();
                    }
                }
                else
                {
                    // Without the permission, the question flow is not built and only an alert is
                    // shown.
                    if (aksesAddJanjibayar)
                    {
                        // The question lists are rebuilt on every load without a payment date;
                        // the grouping loop puts a question into an existing group when cekData
                        // accepts it.
                        Items_soal.Clear();
                        Items_GroupSoal.Clear();
                        counterSOal = 0;
                        // Two questions are created in this order, a DATE under code TglJanjiBayar
                        // and a FREETEXT under Keterangan, so their answers become params[1] and
                        // params[2] in ExecJanjiBayar.
                        Items_soal.Add(new Pertanyaan("TglJanjiBayar", "Tanggal Janji Bayar", 1, "DATE", "XX"));
                        Items_soal.Add(new Pertanyaan("Keterangan", "Keterangan Janji Bayar", 1, "FREETEXT", "XX"));

                        // Each question either joins the first existing group whose cekData
                        // accepts it or starts a new group, so question order is kept inside the
                        // groups.
                        foreach (Pertanyaan item in Items_soal)
                        {
                            bool tst = false;
                            foreach (GroupPertanyaan p in Items_GroupSoal)
                            {
                                if (p.cekData(item))
                                {
                                    tst = true;
                                    break;
                                }
                            }

                            if (!tst)
                            {
                                Items_GroupSoal.Add(new GroupPertanyaan(item));
                            }
                        }


                        // counterSOal is reset with the groups above, so it indexes the first
                        // group.
                        customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan,true);
                        // The question layout is shown only after the first group is loaded into
                        // customPertanyaan.
                        this.showJanjiBayar();
                    }
                    else
                    {
                        await DisplayAlert("Info", "Anda tidak memiliki akses untuk Menambahkan Janji Bayar", "OK");
                    }
                }
            }
        }
        /// <summary>
        /// Fills the suggestion panel from suggestItemUnit, reading each value by the position of
        /// its name in header.
        /// </summary>
        public void showSuggestUnit()
        {
            // With no suggestion, matching is disabled and an explanatory text is shown.
            if (suggestItemUnit == null)
            {
                lblNoKaSuggest.Text = "NO SUGGEST";
                lblDetailUnit.Text = "Tidak ada unit yang bisa disarankan untuk di maching/Unit sedang kosong.";
                btnMachingNow.IsEnabled = false;
            }
            else
            {
                if (btnMachingNow.IsEnabled == false)
                {
                    btnMachingNow.IsEnabled = true;
                }
                string str = "";
                // header and suggestItemUnit are read as parallel arrays: value[i] belongs to
                // column headers[i].
                string[] headers = this.header.toArray;
                string[] value = suggestItemUnit.toArray;
                // Only these three columns go into the detail text; NoRangka, NoSPK and RRN are
                // stored in fields instead. For example, headers [NoRangka, StatusUnit, UmurWS]
                // with values [X1, READY, 12] show "X1" as the label and "StatusUnit :
                // READY\nUmurWS : 12" as the detail.
                string[] usedColumn = new string[]{"PosisiUnit","StatusUnit", "UmurWS"};
                for (int i = 0; i < headers.Length; i++)
                {
                    if (StaticItems.CekNotEmpty(headers[i]))
                    {
                        if (headers[i].Equals("NoRangka"))
                        {
                            NoRangkaSuggest = value[i];
                            lblNoKaSuggest.Text = NoRangkaSuggest;
                        }
                        else if(headers[i].Equals("NoSPK"))
                        {
                            noSPKSuggestMaching = value[i];
                        }
                        else if (headers[i].Equals("RRN"))
                        {
                            RRNSuggestMaching = value[i];
                        }
                        else
                        {
                            if (usedColumn.Contains(headers[i])){
                                // A newline is added only before the second and later entries, so
                                // the text never starts with a blank line.
                                str += (str.Equals("") ? "" : "\n") + headers[i] + " : " + value[i];
                            }
                        }
                    }
                }
                // When the suggested unit already has an SPK, a line naming that SPK, without the
                // prefix, is added to the details.
                if(StaticItems.CekNotEmpty(noSPKSuggestMaching))
                {
                    str += (str.Equals("") ? "" : "\n") + "Unit Sudah di Machingkan ke SPK " + noSPKSuggestMaching.Replace("00001/01/", "");
                }
                lblDetailUnit.Text = str;
            }
        }

        /// <summary>
        /// Turns the GetMasterUnit reply into the grid, the header and the suggestion; any
        /// exception is swallowed, so a failure leaves the earlier grid and panel as they were.
        /// </summary>
        private async Task LoadDetailUnitMaching()
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    List<ReportList> list = await this.GetMasterUnit();
                    // num counts the rows so that only row 0 is treated as the header.
                    int num = 0;
                    if (this.listData.Count > 0)
                    {
                        this.listData.Clear();
                    }
                    if (this.ListMasterCustomer.Count > 0)
                    {
                        this.ListMasterCustomer.Clear();
                    }
                    foreach (ReportList item in list)
                    {
                        // The header goes to tSetting and to the header field and is never shown
                        // as a data row.
                        if (num == 0)
                        {
                            this.header = item;
                            tSetting.addHeader(item);
                        }
                        else
                        {
                            this.listData.Add(item);
                            this.ListMasterCustomer.Add(item);
                        }
                        num++;
                    }
                   
                    // The same list instance is cleared and refilled on each load and then
                    // assigned to the grid again.
                    dataGridUnit.ItemsSource = listData;


                    // The first data row is the suggested unit; an empty reply leads to the "NO
                    // SUGGEST" panel.
                    if (this.listData.Count > 0)
                    {
                        suggestItemUnit = this.listData[0];
                    }
                    else
                    {
                        suggestItemUnit = null;
                    }
                    showSuggestUnit();

                    // The SPK details are collapsed once suggestions are shown; LoadDataMaster
                    // opens them again when a match exists.
                    if (isShowAllData == true)
                    {
                        isShowAllData = false;
                        updateImageExpand();
                        listViewDataSPK.IsVisible = false;
                    }

                }
                catch
                {

                }
            }


        }
        /// <summary>
        /// Reads one SPK row as column/value pairs and sets the page flags from it as a side
        /// effect; the retry choice is described below.
        /// </summary>
        public async Task<List<ModelUmum>> GetMasterSPK()
        {
            List<ModelUmum> dataPD = new List<ModelUmum> { };
            var isSuccessData = false;

            // Retries until a pass completes without throwing; after a failure the user chooses
            // whether to retry. A non-success reply still counts as complete and returns an
            // empty list.
            do
            {
                try
                {

                    // Flags are reset at the start of every attempt, so a failed or empty reply
                    // leaves the page in the not-yet-dated, unmatched state.
                    this.stMachingUnit = false;
                    this.noRangkaMaching = "";
                    this.stJanjiBayar = false;


                    Dictionary<string, string> qparams = new Dictionary<string, string> { };
                    qparams.Add("params[0]", KodeSPK);

                    ReportList respons = await WebService.PostApiLoad<ReportList>("MACHINGUNITSPKDATA", qparams, true);
                    // More than one row is needed because row 0 holds the column names and row 1
                    // the values; the "success" check ignores case.
                    if (WebService.pesan.ToLower().Equals("success") && respons.result.Count > 1)
                    {
                        string[] headers = respons.result[0].toArray;
                        string[] values = respons.result[1].toArray;
                        for (int i = 0; i < headers.Length; i++)
                        {
                            if (StaticItems.CekNotEmpty(headers[i]))
                            {
                                // StJanjiBayar is used only as a flag and is not listed; only the
                                // value "SUDAH" sets it, and KodeNota is skipped entirely.
                                if (headers[i].Equals("StJanjiBayar"))
                                {
                                    if (values[i].Equals("SUDAH")) { this.stJanjiBayar = true; }
                                }
                                else if (!headers[i].Equals("KodeNota"))
                                {
                                    // A non-empty NoRangka marks the SPK as matched and keeps that
                                    // number for the cancel action.
                                    if (headers[i].Equals("NoRangka") && StaticItems.CekNotEmpty(values[i]))
                                    {
                                        this.stMachingUnit = true;
                                        this.noRangkaMaching = values[i];
                                    }
                                    dataPD.Add(new ModelUmum { Kode= headers[i], Keterangan = values[i] });
                                }
                            }
                        }

                    }

                    // Reached even when the reply is not a success, so such a reply ends the loop
                    // with an empty list.
                    isSuccessData = true;
                }
                catch
                {
                    // If the user declines a retry, the list built so far is returned with the
                    // flags as they were reset.
                    if (!await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No"))
                    {
                        break;
                    }
                }
            } while (!isSuccessData);
            return dataPD;
        }
        /// <summary>
        /// Returns every row of the suggestion reply, header row included; LoadDetailUnitMaching
        /// separates them.
        /// </summary>
        public async Task<List<ReportList>> GetMasterUnit()
        {
            List<ReportList> dataPD = new List<ReportList> { };
            var isSuccessData = false;

            // Same user-confirmed retry as GetMasterSPK; the first row returned is a header row,
            // not a vehicle.
            do
            {
                try
                {
                    Dictionary<string, string> qparams = new Dictionary<string, string> { };
                    qparams.Add("params[0]", KodeSPK);
                    ReportList respons = await WebService.PostApiLoad<ReportList>("MACHINGUNITSUGGEST", qparams, true);
                    // One row is enough to pass here, but that row is only the header, so
                    // LoadDetailUnitMaching then has no suggestion.
                    if (WebService.pesan.ToLower().Equals("success") && respons.result.Count > 0)
                    {
                        foreach (ReportList item in respons.result)
                        {
                            dataPD.Add(item);
                        }
                    }
                    isSuccessData = true;
                }
                catch
                {
                    if (!await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No"))
                    {
                        break;
                    }
                }
            } while (!isSuccessData);
            return dataPD;
        }




        /// <summary>
        /// Posts one match change and reloads the page when it succeeds; callers do not await it,
        /// so the page keeps running while the request is out.
        /// </summary>
        public async void ExecMachingUnit(string NoRangka, string spk, string keterangan = "")
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    // The positional order NoRangka, SPK, note is the order sent to the server;
                    // the cancel button passes "CLEAR" as the SPK.
                    Dictionary<string, string> qparams = new Dictionary<string, string> { };
                    qparams.Add("params[0]", NoRangka);
                    qparams.Add("params[1]", spk);
                    qparams.Add("params[2]", keterangan);


                    ResponseMain respons = await WebService.PostApiLoad<ResponseMain>("MACHINGUNITADDMATCHING", qparams, false);
                    // Success needs both the transport message "success" and a status of "true",
                    // each compared without case; anything else logs both messages and asks the
                    // user to submit again.
                    if (WebService.pesan.ToLower().Equals("success") && respons.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog("Sukses Simpan ");
                        this.LoadDataMaster();
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + respons.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }
                }
                catch (Exception vb)
                {
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + vb.Message);
                }
            }
        }


        /// <summary>
        /// Posts the answers gathered in Items_Review for this SPK and reloads on success, which
        /// moves the page on to matching if the server now reports the date as set.
        /// </summary>
        public async void ExecJanjiBayar()
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    Dictionary<string, string> qparams = new Dictionary<string, string> { };
                    qparams.Add("params[0]", KodeSPK);

                    // Answers are numbered after the SPK code in review order; with the two
                    // built-in questions, params[1] holds the date answer and params[2] the note.
                    int i = 1; foreach (Pertanyaan item in Items_Review)
                    {
                        qparams.Add("params[" + i.ToString() + "]", item.JawabanUser);
                        i++;
                    }

                    ResponseMain respons = await WebService.PostApiLoad<ResponseMain>("MACHINGUNITADDJANJIBAYAR", qparams, false);

                    if (WebService.pesan.ToLower().Equals("success") && respons.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog("Sukses Simpan ");
                        this.LoadDataMaster();
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + respons.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }

                }
                catch (Exception vb)
                {
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + vb.Message);
                }
            }
        }


        /// <summary>
        /// Matches the suggested unit to this SPK after a confirmation.
        /// </summary>
        private async void OnButtonMachingNow_Clicked(object sender, System.EventArgs e)
        {
            // A suggested unit with an empty RRN cannot be matched; the user is told to import it
            // first.
            if (!StaticItems.CekNotEmpty(RRNSuggestMaching))
            {
                await DisplayAlert("INFO", "RRN pada Unit ini masih kosong.\nSilahan Import MDP terlebih dahulu!", "OK");
            }
            else { 
            string str = "Apakah anda yakin ingin Mematchingkan ke Unit ini?";
            // An existing SPK on the suggested unit changes the prompt to a move confirmation; the
            // request sent is the same.
            if (StaticItems.CekNotEmpty(noSPKSuggestMaching))
            {
                str = "Unit Sudah di Matchingkan ke SPK yang lain\nApakah anda yakin ingin memindah ke SPK ini?";
            }
            var question3 = await DisplayAlert("Konfirmasi", str, "Ya", "Tidak");
            if (question3 == true)
            {
                this.ExecMachingUnit(this.NoRangkaSuggest, this.KodeSPK, "MATCHING FROM SUGGEST");
            }
            }
        }

        /// <summary>
        /// Removes the current match after a confirmation, using the NoRangka that GetMasterSPK
        /// stored.
        /// </summary>
        private async void OnButtonCancelMaching_Clicked(object sender, System.EventArgs e)
        {
            string str = "Apakah anda yakin ingin menghapus matching Unit ini?";
            var question3 = await DisplayAlert("Konfirmasi", str, "Ya", "Tidak");
            if (question3 == true)
            {
                this.ExecMachingUnit(this.noRangkaMaching, "CLEAR", "CLEAR MATCHING UNIT");
            }
        }

        /// <summary>
        /// Steps back one question group; from the first group it clears the cached answers and
        /// leaves the page instead.
        /// </summary>
        void OnButtonBackSoal_Clicked(System.Object sender, System.EventArgs e)
        {
            if (counterSOal > 0)
            {
                // ProsesBack receives the current and previous Proses codes before the index
                // moves, so it can remove the groups added for the current code.
                ProsesBack(Items_GroupSoal[counterSOal].Proses, Items_GroupSoal[counterSOal - 1].Proses);

                counterSOal--;
                customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan,true);
            }
            else
            {
                customPertanyaan.ClearCache();
                try
                {
                    this.Navigation.PopAsync();
                }
                catch { }
            }
        }
        /// <summary>
        /// Advances only when the current group has an answer; the answers are saved into the group
        /// before moving on.
        /// </summary>
        void OnButtonNextSoal_Clicked(System.Object sender, System.EventArgs e)
        {
            if (customPertanyaan.HasAnswer())
            {
                // Answers are copied into the current group before ProsesNext changes counterSOal.
                setJawaban(customPertanyaan.listJawabanUser, counterSOal);
                Global.ShowLog("Next Proses : " + customPertanyaan.nextProses);
                ProsesNext();
            }
            else
            {
                DisplayAlert("Warning", "Please Select your Answer!", "Ok");
            }
        }

        /// <summary>
        /// Moves to the next group or, after the last one, tries to add follow-up groups and
        /// finally asks for confirmation before submitting.
        /// </summary>
        public async void ProsesNext()
        {
            try
            {
                // While groups remain, this only moves the index; follow-up groups are looked up
                // only once the last group is reached.
                if ((counterSOal + 1) < Items_GroupSoal.Count)
                {
                    counterSOal++;
                    customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
                }
                else
                {
                    // Groups added here make counterSOal + 1 less than the count, so the recursive
                    // call below moves into the first group added.
                    int loadAddnext = NextQuestionProses(customPertanyaan.nextProses);
                    customPertanyaan.ClearNext();
                    if (loadAddnext > 0)
                    {
                        this.ProsesNext();
                        return;
                    }

                    try
                    {
                        // Every answered question in every active group is flattened in order, and
                        // this list is what ExecJanjiBayar sends.
                        Items_Review.Clear();
                        foreach (GroupPertanyaan p in Items_GroupSoal)
                        {
                            foreach (Pertanyaan j in p.ListPertanyaan)
                            {
                                this.Items_Review.Add(j);
                            }
                        }
                    }
                    catch { }

                    // Submitting is optional; choosing No leaves the last group on screen with its
                    // answers kept.
                    var question1 = await DisplayAlert("Confirm", "Are you sure to submit?", "Yes", "No");
                    if (question1 == true)
                    {
                        this.ExecJanjiBayar();
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Appends each pooled group whose Proses equals next without regard to case and returns
        /// how many were added; an empty next returns 0, and any exception also results in 0.
        /// </summary>
        public int NextQuestionProses(String next)
        {
            int result = 0;
            try
            {
                if (!next.Equals(""))
                {
                    foreach (GroupPertanyaan item in Master_GroupSoal)
                    {
                        if (item.Proses.ToUpper().Equals(next.ToUpper()))
                        {
                            Items_GroupSoal.Add(item);
                            result++;
                        }
                    }
                }
            }
            catch
            {

            }
            return result;
        }
        /// <summary>
        /// Copies answers into the group at the given index by matching Kode; the first matching
        /// answer is used, and questions with no match keep their earlier answer.
        /// </summary>
        public void setJawaban(List<Pertanyaan> listJawabanUser, int counterSOal)
        {
            try
            {
                foreach (Pertanyaan item in Items_GroupSoal[counterSOal].ListPertanyaan)
                {
                    foreach (Pertanyaan jUser in listJawabanUser)
                    {
                        if (item.Kode.Equals(jUser.Kode))
                        {
                            item.JawabanUser = jUser.JawabanUser;
                            break;
                        }
                    }
                }
            }
            catch (Exception vb)
            {
                Global.ShowLog("Gagal : " + vb.Message);
            }
        }
        /// <summary>
        /// Undoes the groups added for a Proses code when going back to a group of another code.
        /// </summary>
        public void ProsesBack(String kodelast, String kodenew)
        {
            try
            {
                // When both codes are the same, no group is removed and nextProses is left as it
                // was.
                if (!kodelast.ToUpper().Equals(kodenew))
                {
                    // Stores the removed code as nextProses so that a later Next can add the same
                    // groups again through NextQuestionProses.
                    customPertanyaan.nextProses = kodelast;


                    // The loop runs from the end, so RemoveAt never shifts an index that has not
                    // been checked yet.
                    for (int i = (Items_GroupSoal.Count - 1); i >= 0; i--)
                    {
                        try
                        {
                            if (Items_GroupSoal[i].Proses.ToUpper().Equals(kodelast.ToUpper()))
                            {
                                Global.ShowLog("Clear Proses : " + kodelast + " <> " + Items_GroupSoal[i].GroupPage);
                                Items_GroupSoal.RemoveAt(i);
                            }
                        }
                        catch (Exception vb)
                        {
                            Global.ShowLog("error Clear Proses : " + kodelast + "<>" + vb.Message);
                        }
                    }
                }
            }
            catch { }
        }
    }
}
