/*
 * Lets the user match the unit identified by a frame number to an SPK, either the SPK the service
 * suggests or one picked from a grid. On each appearance it fetches rows from "MACHINGSPKSUGGEST".
 * The first row holds column names, the remaining rows fill the grid, and the first data row
 * becomes the suggestion shown in labels. Before matching, a payment-promise date that is not
 * later than today sends the user to a question form. The answers from that form are posted under
 * whatever service code showActionData last chose. After a successful post the page reloads its
 * data and raises PageDetailMachingUnit.reloadData.
 */
using TalsaVex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalsaVex.Service;
using TalsaVex.Service.Respons;

namespace TalsaVex.Unit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageMatchingUnitStok : ContentPage
    {
        /// <summary>
        /// Frame number passed to the constructor; sent as params[0] when loading suggestions and
        /// when matching from the suggestion.
        /// </summary>
        string NoRangka = "";
        /// <summary>
        /// These three are filled by showSuggestUnit from the suggested row and read by
        /// OnButtonMachingNow_Clicked; they reset to empty on every refresh.
        /// </summary>
        string KodeSPKSuggest = "";
        string NoKaSuggestMaching = "";
        string tglJanjiBayar = "";
        bool aksesAddJanjibayar;
        bool aksesAddMachingUnit;
        public List<Pertanyaan> Items_soal;
        /// <summary>
        /// Service code that ExecPertanyaan posts to; showActionData switches it between the
        /// payment-promise and matching-list codes.
        /// </summary>
        string kodeSubmitQuestion = "MACHINGUNITADDJANJIBAYAR";
        /// <summary>
        /// Value sent as params[0] by ExecPertanyaan when the question form is submitted; it must
        /// be set before showActionData opens the form.
        /// </summary>
        string NoSPKSubmitQuestion = "";
        List<ModelUmum> dataSPK = new List<ModelUmum>();
        List<ReportList> listData;
        List<ReportList> ListMasterCustomer;
        DataGridSettingColumn tSetting;
        /// <summary>
        /// First row of the last load; its toArray gives column names whose positions index the
        /// values in every data row's toArray.
        /// </summary>
        ReportList header = null;
        /// <summary>
        /// First data row of the last load, or null when the service returned only the header or
        /// nothing.
        /// </summary>
        ReportList suggestItemUnit = null;
        public int counterSOal = 0;
        public PageMatchingUnitStok(string nomorRangka)
        {  
            InitializeComponent();
            NoRangka = nomorRangka;
            Title = "Matching Unit - Stok";
            Items_soal = new List<Pertanyaan>();
            listData = new List<ReportList>();
            ListMasterCustomer = new List<ReportList>();
            aksesAddJanjibayar = StaticItems.hasAkses("ADDJANJIBAYARMACHING");
            aksesAddMachingUnit = StaticItems.hasAkses("ADDMACHINGUNIT");

            btnMachingNow.Clicked += OnButtonMachingNow_Clicked;
            // Grid settings are bound to the grid here; the default-button command adds a
            // "MATCHING NOW" button column on Column1 whose clicks go to
            // OnButtonMatchingNonSuggestClicked.
            tSetting = new DataGridSettingColumn("STOKUNITMATCHING",0);
            tSetting.dataGrid = dataGridUnit;
            tSetting.actionDefButton = new Command((s) =>
            {
                dataGridUnit.AddHeader = new DataGridColumn
                {
                    Text = "MATCHING NOW",
                    BindingName = "Column1",
                    width = 180,
                    type = TypeCell.Button,
                    Clicked = OnButtonMatchingNonSuggestClicked
                };
            });
            tSetting.useDirectPage = true;
            tSetting.listColumnHide.Add("GroupData");
            buttonBackSoal.Clicked += customPertanyaan.OnButtonBackClicked;
            buttonNextSoal.Clicked += customPertanyaan.OnButtonNextClicked;
            // The form reports "BACK" to return to the matching view; any other value submits the
            // answers for the SPK held in NoSPKSubmitQuestion.
            customPertanyaan.actionSubmit = new Command((s) =>
            {
                if (s.Equals("BACK"))
                {
                    showMatching();
                } else
                {
                    ExecPertanyaan(NoSPKSubmitQuestion);
                }
            });
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Data is reloaded on every appearance, so returning to the page refreshes both the
            // grid and the suggestion.
            LoadDataMaster();
        }

        private async void OnButtonMatchingNonSuggestClicked(object sender, EventArgs e)
        {
            // The button's ClassId is used as the row key and matched against Column1 or Column2
            // without regard to case.
            string NoKa = ((Button)sender).ClassId;
            string typMatch = ((Button)sender).Text;
            ReportList dataSuggest = listData.Where(arg => arg.Column1.ToUpper().Equals(NoKa.ToUpper()) || arg.Column2.ToUpper().Equals(NoKa.ToUpper())).FirstOrDefault();
            int indexSuggest = 10;
            // Only a case-sensitive match on Column1 of the first row, which is the suggested SPK,
            // gives index 1; every other row gives 10.
            if (listData.Count > 0 && listData[0].Column1.Equals(NoKa)) {
                indexSuggest = 1;
            }
            string NoSPKSelected = "";
            string TglJanjiBayar = "";
            // This local hides the field of the same name, so a grid click never changes the
            // suggestion state.
            string NoKaSuggestMaching = "";
            string[] dataArray = header.toArray;
            string[] dataSArray = dataSuggest.toArray;
            // Header and row arrays line up by position: if header[i] is "KodeNota", row[i] is
            // that row's SPK code. Columns that are absent leave their value empty.
            for (int i = 0; i < dataArray.Length; i++)
            {
                if (StaticItems.CekNotEmpty(dataArray[i]))
                {
                    if (dataArray[i].Equals("KodeNota"))
                    {
                        NoSPKSelected = dataSArray[i];
                    } else if (dataArray[i].Equals("NoRangka"))
                    {
                        NoKaSuggestMaching = dataSArray[i];
                    } else if (dataArray[i].Equals("TglJanjiBayar"))
                    {
                        TglJanjiBayar = dataSArray[i];
                    }
                }
            }
            string q = "Apakah anda yakin ingin Mematchingkan ke Unit ini?";
            // Without an SPK code the row cannot be matched, so the user is asked to check the
            // data and nothing is posted.
            if (!StaticItems.CekNotEmpty(NoSPKSelected))
            {
                await DisplayAlert("Info", "Silahkan Cek Data anda!", "Oke");
            } else
            { 
                // A missing or past payment promise blocks matching; users with payment-promise
                // access get the promise form for this SPK, and others only see the message.
                if (cekJanjiBayar(TglJanjiBayar))
                {
                    await DisplayAlert("Info", "Silahkan isi Janji Bayar Terlebih dulu!", "Oke");
                    if (aksesAddJanjibayar)
                    {
                        NoSPKSubmitQuestion = NoSPKSelected;
                        showActionData(0);
                    }
                } else
                {
                    bool answer = await DisplayAlert("Konfirmasi", q, "Ya", "Tidak");
                    if (answer)
                    {
                        // The key is index, SPK and frame number joined by dots. For the suggested
                        // row with SPK "A" and unit "R" it is "1.A.R"; it goes out as params[0]
                        // with the matching-list code.
                        NoSPKSubmitQuestion = indexSuggest + "." + NoSPKSelected + "." + NoRangka;
                        showActionData(1);
                    }
                }
            }
        }

        private async void OnButtonMachingNow_Clicked(object sender, EventArgs e)
        {
            string q = "Apakah anda yakin ingin Mematchingkan ke Unit ini?";
            // A suggestion that is already matched to another unit changes the confirmation into a
            // move question.
            if (StaticItems.CekNotEmpty(NoKaSuggestMaching))
            {
                q = "SPK Sudah di Matchingkan ke Unit yang lain\nApakah anda yakin ingin memindah ke SPK ini?";
            }
            if (cekJanjiBayar(tglJanjiBayar))
            {
                await DisplayAlert("Info", "Silahkan isi Janji Bayar Terlebih dulu!", "Oke");
                if (aksesAddJanjibayar)
                {
                    NoSPKSubmitQuestion = KodeSPKSuggest;
                    showActionData(0);
                }
            } else
            {
                bool answer = await DisplayAlert("Konfirmasi", q, "Ya", "Tidak");
                if (answer)
                {
                    // Matching from the suggestion posts directly with a fixed note and skips the
                    // question form.
                    ExecMachingUnit(NoRangka, KodeSPKSuggest, "MATCHING FROM SUGGEST UNIT");
                }
            }
        }

        /// <summary>
        /// Returns true, meaning a promise must be entered, unless the text parses as a date
        /// strictly after today. With today as day 10, day 11 gives false, while day 10, an empty
        /// string or unparsable text gives true.
        /// </summary>
        public bool cekJanjiBayar(string tglJB = "")
        {
            bool cekResult = true;
            try
            {
                if (StaticItems.CekNotEmpty(tglJB))
                {
                    DateTime tgl_jb = DateTime.Parse(tglJB);
                    if (DateTime.Compare(tgl_jb.Date, DateTime.Now.Date) > 0)
                    {
                        cekResult = false;
                    }
                }
            } 
            catch { }
            return cekResult;
        }


        /// <summary>
        /// Runs under a cancellable loading dialog. A thrown exception is swallowed and leaves the
        /// grid and labels as they were.
        /// </summary>
        private async void LoadDataMaster()
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    List<ReportList> result = await GetMasterUnit();
                    int i = 0;
                    // Both lists are cleared before refilling so repeated loads don't stack rows;
                    // they receive the same data rows.
                    if (listData.Count > 0)
                    {
                        listData.Clear();
                    }

                    if (ListMasterCustomer.Count > 0)
                    {
                        ListMasterCustomer.Clear();
                    }
                    foreach (ReportList b in result)
                    {
                        // Row 0 is the column-name row; it is stored as header and handed to the
                        // grid settings rather than shown as data.
                        if (i == 0)
                        {
                            header = b;
                            tSetting.addHeader(b);
                        } else
                        {
                            listData.Add(b);
                            ListMasterCustomer.Add(b);
                        }
                        i++;
                    }
                    // The grid shows every data row, and the first of them is taken as the
                    // suggestion.
                    dataGridUnit.ItemsSource = listData;
                    if (listData.Count > 0)
                    {
                        suggestItemUnit = listData[0];
                    } else
                    {
                        suggestItemUnit = null;
                    }

                    showSuggestUnit();
                }
                catch { }
            }
        }

        public void showSuggestUnit()
        {
            // Refreshing the suggestion also returns the page to the matching view, closing any
            // open question form.
            showMatching();

            KodeSPKSuggest = "";
            NoKaSuggestMaching = "";
            tglJanjiBayar = "";
            if (suggestItemUnit == null)
            {
                lblNoKaSuggest.Text = "NO SUGGEST";
                lblDetailUnit.Text = "Tidak ada SPK yang bisa disarankan untuk di maching/SPK sedang kosong.";
                if (btnMachingNow.IsEnabled)
                {
                    btnMachingNow.IsEnabled = false;
                }
            } else
            {
                if (!btnMachingNow.IsEnabled)
                {
                    btnMachingNow.IsEnabled = true;
                }
                string tReview = "";
               
                // header is non-null here because a non-null suggestion means the load returned at
                // least one row after the header.
                string[] dataArray = header.toArray;
                string[] dataSArray = suggestItemUnit.toArray;
                // Only these fields appear in the detail text. KodeNota, NoRangka and
                // TglJanjiBayar are kept as values instead.
                string[] showData = new string[] { "NamaDebitur", "NamaSales", "JenisPembayaran" };
                for (int i=0;i<dataArray.Length;i++)
                {
                    if (StaticItems.CekNotEmpty(dataArray[i]))
                    {
                        if (dataArray[i].Equals("KodeNota"))
                        {
                            KodeSPKSuggest = dataSArray[i];
                            // The label shows the SPK code with the literal prefix "00001/01/"
                            // removed; KodeSPKSuggest keeps the full code for posting.
                            lblNoKaSuggest.Text = KodeSPKSuggest.Replace("00001/01/","");
                        } else if (dataArray[i].Equals("NoRangka"))
                        {
                            NoKaSuggestMaching = dataSArray[i];
                        } else if (dataArray[i].Equals("TglJanjiBayar"))
                        {
                            tglJanjiBayar = dataSArray[i];
                        } else if (showData.Contains(dataArray[i]))
                        {
                            // Lines are joined with newlines and no leading break, giving for
                            // example "NamaDebitur : X\nNamaSales : Y".
                            tReview += (tReview.Equals("") ? "" :"\n") + dataArray[i] + " : " + dataSArray[i];
                        }
                    }
                }

                if (StaticItems.CekNotEmpty(NoKaSuggestMaching))
                {
                    // A suggestion already matched to this same unit disables the button again,
                    // overriding the enable above; a different unit is reported as a note.
                    if (NoKaSuggestMaching.Equals(NoRangka))
                    {
                        btnMachingNow.IsEnabled = false;
                        tReview += (tReview.Equals("") ? "" : "\n") + "Suggest sesuai Maching" ;
                    }
                    else
                    {
                        tReview += (tReview.Equals("") ? "" : "\n") + "SPK Sudah di Machingkan ke NoKa " + NoKaSuggestMaching.Replace("00001/01/","") ;
                    }
                }
                lblDetailUnit.Text = tReview;
            }
        }


        public async Task<List<ReportList>> GetMasterUnit()
        {
            List<ReportList> dataPD = new List<ReportList>();
            bool isSuccessData = false;
            // A call that throws, or a request that returns but is not "success", ends the loop
            // with an empty list.
            do
            {
                try
                {
                    Dictionary<string, string> value = new Dictionary<string, string>()
                    {
                        { "params[0]", NoRangka}
                    };

                    // Only the unit frame number is sent; rows are kept only when the shared
                    // WebService.pesan reads "success".
                    ReportList lsU = await WebService.PostApiLoad<ReportList>("MACHINGSPKSUGGEST", value, true);
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        if (lsU.result.Count > 0)
                        {
                            foreach (ReportList dtf in lsU.result)
                            {
                                dataPD.Add(dtf);
                            }
                        }
                    }
                    isSuccessData = true;

                }
                catch
                {
                    isSuccessData = true;
                }
            } while (!isSuccessData);
            return dataPD;
        }

        /// <summary>
        /// Posts frame number, SPK and note to "MACHINGUNITADDMATCHING". Success needs both the
        /// shared status "success" and a response status "true"; anything else is logged and the
        /// user is asked to submit again.
        /// </summary>
        public async void ExecMachingUnit(string NoRangka, string spk, string keterangan = "")
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> value = new Dictionary<string, string>()
                    {
                        { "params[0]", NoRangka},
                        { "params[1]", spk },
                        { "params[2]", keterangan }
                    };
                    ResponseMain rSubmit = await WebService.PostApiLoad<ResponseMain>("MACHINGUNITADDMATCHING", value);
                    if (WebService.pesan.ToLower().Equals("success") && rSubmit.status.ToLower().Equals("true"))
                    {
                        PageDetailMachingUnit.reloadData = true;
                        Global.ShowLog("Sukses Simpan ");
                        LoadDataMaster();
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + rSubmit.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + ex.Message);
                }
            }
        }

        public async void ExecPertanyaan(string KodeSPK)
        {
            // An empty code falls back to the payment-promise service.
            if (!StaticItems.CekNotEmpty(kodeSubmitQuestion)) kodeSubmitQuestion = "MACHINGUNITADDJANJIBAYAR";
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Dictionary<string, string> value = new Dictionary<string, string>()
                    {
                        { "params[0]", KodeSPK},
                    };

                    // Answers are numbered after the SPK key in Items_Review order, so a
                    // two-answer form sends params[1] and params[2].
                    int x = 1;
                    foreach (Pertanyaan r in customPertanyaan.Items_Review) {
                        value.Add("params[" + x + "]", r.JawabanUser);
                        x++;
                    }
                    ResponseMain rSubmit = await WebService.PostApiLoad<ResponseMain>(kodeSubmitQuestion, value);
                    if (WebService.pesan.ToLower().Equals("success") && rSubmit.status.ToLower().Equals("true"))
                    {
                        PageDetailMachingUnit.reloadData = true;
                        Global.ShowLog("Sukses Simpan ");
                        LoadDataMaster();
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + rSubmit.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// The three views are exclusive; each of these methods shows exactly one of loading,
        /// question form or matching.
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
        /// Act 0 asks for a promise date and note; act 1 asks only for a matching note. Any other
        /// value leaves the list empty, so no form opens and the submit code keeps its previous
        /// value.
        /// </summary>
        public void showActionData(int act = 0)
        {
            if (Items_soal.Count > 0)
            {
                Items_soal.Clear();
            }
            if (act == 0)
            {
                kodeSubmitQuestion = "MACHINGUNITADDJANJIBAYAR";
                Items_soal.Add(new Pertanyaan("TglJanjiBayar", "Tanggal Janji Bayar", 1, "DATE", "XX"));
                Items_soal.Add(new Pertanyaan("Keterangan", "Keterangan Janji Bayar", 1, "FREETEXT", "XX"));
            } else if (act == 1)
            {
                kodeSubmitQuestion = "MACHINGUNITADDMATCHINGLIST";
                Items_soal.Add(new Pertanyaan("Keterangan", "Keterangan Matching", 1, "FREETEXT", "XX"));
            }
            if (Items_soal.Count > 0)
            {
                customPertanyaan.ShowForm(Items_soal);
                // The question layout serves both the payment-promise form and the matching-note
                // form.
                showJanjiBayar();
            }
        }
    }
}
