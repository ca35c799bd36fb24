using System;
using System.IO.Pipes;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using System.Net.Http;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Globalization;
using Xamarin.Essentials;
using TalsaVex.Utils;
using DocumentFormat.OpenXml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using Plugin.Connectivity;
using Newtonsoft.Json;
using SuaveControls.MaterialForms;
using ListView = Xamarin.Forms.ListView;

namespace TalsaVex.Unit
{
    public partial class PagePengajuanDiskon : ContentPage
    {
        public PagePengajuanDiskon()
        {
            InitializeComponent();
        }

        bool check = true, check_list = true;
        Color batasBawah = Color.FromHex("#05b9d3"), batasAtas = Color.FromHex("#f66734");  
        private StackLayout layoutMenu;
        private StackLayout layoutListMenu;
        private async void btnAction_Clicked(object sender, EventArgs e)
        {
            if (!check)
            {
                check = true;
                layoutMenu.IsVisible = false;
                layoutListMenu.IsVisible  = false;
            } else
            {
                check = false;
                layoutMenu.IsVisible = true;
                layoutListMenu.IsVisible = true;
            }
        }

        bool globalCheckDiskon = false;
#if FOREIGN_SIGNALR
        private async void btnAjukanSM_Clicked(object sender, EventArgs e)
        {
            List<Dictionary<string, double>> dataList = new List<Dictionary<string, double>>();
            dataList.Clear();
            foreach (DataRowItem d in dataGridDiskon.Items)
            {
                Dictionary<string, double> This = new Dictionary<string, double>
                {
                    { "Code", d.Code },
                    { "Qty", d.Qty },
                    { "Price", d.Price },
                };
                dataList.Add(This);
            };

            mobilePengajuanDiskon.Current.dataJsonArray.Clear();
            mobilePengajuanDiskon.Current.dataJsonArray.Add(JsonConvert.SerializeObject(dataList));

            int callLimitDiscount = await userData.maxApproveDiskon(mobilePengajuanDiskon.Current.currentProduct);

            // When maxApproveDiskon returns exactly 5359, only the budget-status branch runs and
            // the method returns before any connectivity check or send. OK calls
            // ChangeStatusBudget with its default argument and NO passes 1.
            if (callLimitDiscount == 5359)
            {
                bool callGlobal = await DisplayAlert("Error", "Limit Budget Diskon Terlampaui", "OK", "NO");
                if (callGlobal)
                {
                    userData.ChangeStatusBudget(mobilePengajuanDiskon.Current.currentProduct);
                }
                else
                {
                    userData.ChangeStatusBudget(mobilePengajuanDiskon.Current.currentProduct, 1);
                }
                    return;
            }

            // globalCheckDiskon is set only at the end of btnUpdateDiskon_Clicked, so a request
            // can't be sent until a discount has been calculated on this page instance.
            if (!globalCheckDiskon)
            {
                bool call = await DisplayAlert("Error", "Anda Belum Melakukan Pengajuan Diskon", "OK", "NO");
                return;

            }

            // Connectivity is checked only after the grid has been serialized and the budget
            // checked, so those steps also run while offline.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await App.Instance.Alert("Mohon Maaf, Harap Periksa Jaringan Internet [CONNECTION REFUSE]!",
                    "Information", "OK");
                return;
            }



            MessagingCenter.Send(this, "LoadingShowApprove");

            // Single quotes in idCust are doubled before being embedded in the quoted literal. A
            // null idCust leaves the literal empty.
            string customer_name = await mobilePengajuanDiskon.Connector.GetDataAsync($"torlevex_select_one select customer_name from tbt_discount_quote where widget_code = 'TDQ' and id = '{mobilePengajuanDiskon.Current.idCust?.Replace("'", "''")}'");
            // One message goes to each hub member. In each member, index 0 is appended as the last
            // pipe-separated field and index 1 is the addressee's name.
            foreach(var d in App.Instance.Hub.Members)
            {


                var _has = await SignalRHub.ReadLine(
                    mobilePengajuanDiskon.Connector
                      .Realtime(),
                            "[DataDiskonNew], " +
                            $"Dear Pak {d[1]}," +
                            $" Ada pengajuan Diskon atas nama Cust {customer_name} untuk produk {mobilePengajuanDiskon.Current.productName} \n" +
                            $"Untuk dProduk {mobilePengajuanDiskon.Current.productName} Kode {(mobilePengajuanDiskon.Current.productCode)} dengan catatan {entrySend.Text} \n" +
                            $"Dengan budget Diskon di {(mobilePengajuanDiskon.Current.limit)}%" +
                            $" | {mobilePengajuanDiskon.Current.cabangDiskon} | {mobilePengajuanDiskon.Current.salesEmail}" +
                            $" | {d[0]}; var customersry = from d in data.TableQuery<MemberDiscount>() where d.condition == Convert.ToBoolean(true) && d.role != \"admin\" select d;", Response =>
                    {

                        MessagingCenter.Send(this, "HideLoadingApprove");

                        if (Response == "ok")
                        {
                            layoutApproveDiskon.IsVisible = false;
                            // The hub handler is detached only after an "ok" response. Any other
                            // response leaves it attached and the loading overlay hidden.
                            App.Instance.Hub.OnMessage -= SignalRHub.Received;
                            KillLoading();
                            App.Instance.Alert($"Pengajuan Diskon Atas Nama Cust {customer_name} Berhasil Dikirimkan Ke Mr {d[1]}", "Konfirmasi", "OK");

                        }



                    }); ;
            }

            // This prompt runs after every member's send has been awaited. Its answer isn't used.
            bool call2 = await DisplayAlert("Informasi", $"Apakah ingin di chat", "OK", "NO");
        }

        // btnApprove_Clicked
        private async void btnApprove_Clicked(object sender, EventArgs e)
        {
            mobilePengajuanDiskon.Current.statusPengajuanDiskon = "accept";
            System.Threading.Thread.Sleep(1000);
            this.btnUpdateDiskon_Clicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// This is the same flow as btnAjukanSM_Clicked. Keep the two in step when changing the
        /// budget, connectivity or message format.
        /// </summary>
        private async void btnAjukanKacab_Clicked(object sender, EventArgs e)
        {
            List<Dictionary<string, double>> dataList = new List<Dictionary<string, double>>();
            dataList.Clear();
            foreach (DataRowItem d in dataGridDiskon.Items)
            {
                Dictionary<string, double> This = new Dictionary<string, double>
                {
                    { "Code", d.Code },
                    { "Qty", d.Qty },
                    { "Price", d.Price },
                };
                dataList.Add(This);
            };

            mobilePengajuanDiskon.Current.dataJsonArray.Clear();
            mobilePengajuanDiskon.Current.dataJsonArray.Add(JsonConvert.SerializeObject(dataList));

            int callLimitDiscount = await userData.maxApproveDiskon(mobilePengajuanDiskon.Current.currentProduct);

            if (callLimitDiscount == 5359)
            {
                bool callGlobal = await DisplayAlert("Error", "Limit Budget Diskon Terlampaui", "OK", "NO");
                if (callGlobal)
                {
                    userData.ChangeStatusBudget(mobilePengajuanDiskon.Current.currentProduct);
                }
                else
                {
                    userData.ChangeStatusBudget(mobilePengajuanDiskon.Current.currentProduct, 1);
                }
                    return;
            }

            if (!globalCheckDiskon)
            {
                bool call = await DisplayAlert("Error", "Anda Belum Melakukan Pengajuan Diskon", "OK", "NO");
                return;

            }

            if (!CrossConnectivity.Current.IsConnected)
            {
                await App.Instance.Alert("Mohon Maaf, Harap Periksa Jaringan Internet [CONNECTION REFUSE]!",
                    "Information", "OK");
                return;
            }

            MessagingCenter.Send(this, "LoadingShowApprove");

            string customer_name = await mobilePengajuanDiskon.Connector.GetDataAsync($"torlevex_select_one select customer_name from tbt_discount_quote where widget_code = 'TDQ' and id = '{mobilePengajuanDiskon.Current.idCust?.Replace("'", "''")}'");
            foreach (var d in App.Instance.Hub.Members) {


                var _has = await SignalRHub.ReadLine(
                    mobilePengajuanDiskon.Connector
                      .Realtime(),
                            "[DataDiskonNew], " +
                            $"Dear Pak {d[1]}," +
                            $" Ada pengajuan Diskon atas nama Cust {customer_name} untuk produk {mobilePengajuanDiskon.Current.productName}\n" +
                            $"Untuk dProduk {mobilePengajuanDiskon.Current.productName} Kode {(mobilePengajuanDiskon.Current.productCode)} dengan catatan {entrySend.Text} \n" +
                            $"Dengan budget Diskon di {(mobilePengajuanDiskon.Current.limit)}%" +
                            $" | {mobilePengajuanDiskon.Current.cabangDiskon} | {mobilePengajuanDiskon.Current.salesEmail}" +
                            $" | {d[0]}; var customersry = from d in data.TableQuery<MemberDiscount>() where d.condition == Convert.ToBoolean(true) && d.role != \"admin\" select d;", Response =>
                {

                    MessagingCenter.Send(this, "HideLoadingApprove");

                    if (Response == "ok")
                    {
                        layoutApproveDiskon.IsVisible = false;
                        App.Instance.Hub.OnMessage -= SignalRHub.Received;
                        KillLoading();
                        App.Instance.Alert($"Pengajuan Diskon Atas Nama Cust {customer_name} Berhasil Dikirimkan Ke Mr {d[1]}", "Konfirmasi", "OK");

                    }



                });
            }

            bool call2 = await DisplayAlert("Informasi", $"Apakah ingin di chat", "OK", "NO");


        }

        /// <summary>
        /// This builds the history list for the logged-in member only. If any row fails to parse,
        /// the empty catch leaves the previous ItemsSource in place.
        /// </summary>
        public async void dataList()
        {
            try
            {

                var sry = from d in data.TableQuery<ListDiscount>() where d.member_id == mobileLoginData.Current.id select d;
                List<JsonResult> vs = new List<JsonResult>();
                foreach(var g in sry)
                {
                    JsonResult val = new JsonResult
                    {
                        action= g.action,
                        created_by = g.email,
                        created_date = g.timestamp,
                        discount_budget = g.limit+"%",
                        product_id = g.product_id
                    };

                    // The product name falls back to "-" when the lookup returns an empty string.
                    string productName = sry_dt.QuerySql($"select name from m_unit where id = '{val.product_id?.Replace("'", "''")}'");
                    val.product_name = productName.Length > 0 ? productName : "-";

                    // timestamp must be exactly "yyyy-MM-dd HH:mm:ss", in invariant culture, or
                    // parsing throws.
                    DateTime starttime = DateTime.ParseExact(val.created_date, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    TimeSpan Span = DateTime.Now.Subtract(starttime);

                    val.created_date = String.Format("{0:dd/MM/yyyy}", starttime);
                    // This is taken from clock times alone, with dates dropped. For example, 14:30
                    // now against 09:15 gives 05:15.
                    val.time = String.Format("{0:hh\\:mm}", TimeSpan.Parse(DateTime.Now.ToString("HH:mm").Split(' ')[0]).Subtract(TimeSpan.Parse(starttime.ToString("HH:mm")))); ;

                    vs.Add(val);

                }
                listViewDataPengajuan.ItemsSource = vs;
                Console.WriteLine(vs);
            }
            catch
            {

            }
        }
#endif
         
        public class JsonResult
        {
            public string action {get; set;}
            public string discount_budget { get; set; }
            public string time { get; set; }
            public string created_by { get; set; }
            public string created_date { get; set; }
            public string product_id { get; set; }
            public string product_name { get; set; }

            /// <summary>
            /// This display text is computed on every read from created_date, which may be in the
            /// raw "yyyy-MM-dd HH:mm:ss" form or the "dd/MM/yyyy" form at that point.
            /// </summary>
            public string createDate {
                get { 
                    string val = "Dari";
                    DateTime starttime = DateTime.ParseExact(this.created_date, new[] { "yyyy-MM-dd HH:mm:ss", "dd/MM/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
                    TimeSpan Span = DateTime.Now.Subtract(starttime);
                    val += $" : {created_by}, Diajukan di Tanggal {Span.Days} Hari {Span.Hours} Jam {Span.Minutes} Menit yg lalu";

                    return val;
                } 
            }

            /// <summary>
            /// auto_budget must be an unsigned integer string. It is formatted as id-ID currency.
            /// Null or a negative value throws on read.
            /// </summary>
            public string productcost
            {
                get
                {
                    return string.Format(new CultureInfo("id-ID"), "{0:C}", UInt64.Parse(this.auto_budget));
                }
            }
            public string auto_budget { get; set; }
            public string product_code { get; set; }
            public string price { get; set; }
            public UInt64 realPrice { get;}
            public string admin { get; set; }
            public string uuid { get; set; }
        }

        public async void eventElement() {
            await Task.Delay(200);
        }

#if FOREIGN_SIGNALR
        /// <summary>
        /// Recalculates the negotiated price from productCost and the approval limit, shows price
        /// and percentage, then sends the update. The grid is re-serialized first so
        /// dataJsonArray[0] matches what SendapprovalDiskon reads.
        /// </summary>
        private async void btnUpdateDiskon_Clicked(object sender, EventArgs e)
        {
            listViewDataPengajuan.IsVisible = false;

            List<Dictionary<string, double>> dataList = new List<Dictionary<string, double>>();
            dataList.Clear();
            foreach (DataRowItem d in dataGridDiskon.Items)
            {
                Dictionary<string, double> This = new Dictionary<string, double>
                {
                    { "Code", d.Code },
                    { "Qty", d.Qty },
                    { "Price", d.Price },
                };
                dataList.Add(This);
            };


            mobilePengajuanDiskon.Current.dataJsonArray.Clear();
            mobilePengajuanDiskon.Current.dataJsonArray.Add(JsonConvert.SerializeObject(dataList));

            double lb = Convert.ToDouble("0.01", CultureInfo.InvariantCulture);
            // Integer division happens before the conversion to double, so the limit loses its
            // last digit. For example, 57 becomes 5.
            double callLimitDiscount = await userData.maxApproveDiskon(mobilePengajuanDiskon.Current.currentProduct) / 10;
            // call is derived from the length of a formatted currency string. It caps
            // callLimitDiscount and sets the rounding digits used below.
            int call = String.Format(new CultureInfo("id-ID"), "{0:C}", Convert.ToInt64(lb)).Length - 5;

            if (callLimitDiscount >= call)
            {
                callLimitDiscount = call;
            }

            // The adjustment is rounded to call + 1 digits and added to productCost. The
            // multiplier string "0.0{call+1}" must parse as a double under the invariant culture.
            double res = Math.Round(Convert.ToDouble((callLimitDiscount * Convert.ToDouble($"0.0{call + 1}", CultureInfo.InvariantCulture))) * Convert.ToDouble(mobilePengajuanDiskon.Current.productCost), call + 1) + Convert.ToDouble(mobilePengajuanDiskon.Current.productCost);
            bool check = true;
            int a = 0;
            // Each pass drops the fraction until the rounded and raw string forms have equal length. a
            // counts the passes.
            while(check == true)
            {
                if(Math.Round(res).ToString().Length == res.ToString().Length)
                {
                    check = false;
                } else
                {
                    res = Math.Floor(res);
                    a += 1;
                }
            }


            // For product "lb", the result is recomputed at 0.01 per limit step with 2-digit
            // rounding. Setting call to 2 selects the 2-decimal percentage display.
            if(mobilePengajuanDiskon.Current.currentProduct == "lb")
            {
                callLimitDiscount = await userData.maxApproveDiskon(mobilePengajuanDiskon.Current.currentProduct) / 10;
                res = Math.Round(Convert.ToDouble((callLimitDiscount * 0.01)) * Convert.ToDouble(mobilePengajuanDiskon.Current.productCost), 2) + Convert.ToDouble(mobilePengajuanDiskon.Current.productCost);
                while (true)
                {
                    if (Math.Round(res).ToString().Length == res.ToString().Length)
                    {
                        break;
                    }
                    else
                    {
                        res = Math.Floor(res);
                    }
                }

                call = 2;
            }

            // productLastPrice and productLastCost hold the same rounded value. SendapprovalDiskon
            // sends productLastPrice.
            productLastPrice = Convert.ToInt64(Math.Round(res));
            mobilePengajuanDiskon.Current.productLastCost = Convert.ToInt64(Math.Round(res));

            entry_harga.Text = String.Format(new CultureInfo("id-ID"), "{0:C}", Convert.ToInt64(Math.Round(res)));

            // a is reset when it is a multiple of 1000, and that includes 0.
            if (a % 1000 == 0)
            {
                a = 0;
            }

            // This is the discount percentage relative to productCost. For example, a cost of
            // 100,000,000 and a final price of 95,000,000 give 5. A cost of zero divides by zero.
            double Catt = (((Convert.ToDouble(mobilePengajuanDiskon.Current.productCost) -
                 Convert.ToDouble(productLastPrice)) / Convert.ToDouble(mobilePengajuanDiskon.Current.productCost)) * 100);

            // Case 2 rounds half away from zero at 2 decimals. Every other value of call truncates
            // toward zero at 3 decimals.
            switch (call)
            {
                case 2:
                    entry_nego.Text = Math.Round(Catt, 2) + "%";
                    break;

                default:
                    entry_nego.Text = Math.Round(Catt, 3, MidpointRounding.ToZero) + "%";
                    break;
            }

            // Setting this flag unlocks btnAjukanSM and btnAjukanKacab.
            globalCheckDiskon = true;

            await SendapprovalDiskon(new object(),
                new EventArgs(), "Limit Diskon Diskon" + callLimitDiscount, Catt >= mobilePengajuanDiskon.Current.limitDisconud ? "backgroundColor" : "");

            layoutApproveDiskon.IsVisible = true;
            // This toggles the menu through the shared check flag, so whether it opens or closes
            // depends on the previous state.
            this.btnAction_Clicked(this, EventArgs.Empty);
        }
#endif

        public class I
        {
            public string[] url { get; set; }
        }

        private async void OnMenuItemClicked(object sender, EventArgs e)
        {
            MenuItem mi = ((MenuItem)sender);
        }


        private async void btnDetailCust_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "TarikmaksahHalaman", "mobileProspekUI");
        }

        private async void btnHistoryDiskon_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "TarikmaksahHalaman", "DataRekapUI");
        }


#if FOREIGN_SIGNALR
        /// <summary>
        /// This requires dataJsonArray[0] to hold the grid JSON written just before the call. An
        /// empty array throws here.
        /// </summary>
        public async Task SendapprovalDiskon(object sender, EventArgs e, string description = "", string Color = "")
        {
            string price = this.productLastPrice.ToString();


            var requestData = mobilePengajuanDiskon.Current.dataJsonArray[0];
            var requestData2 = JsonConvert.SerializeObject(mobilePengajuanDiskon.Current.dataJsonArray[0]);

            var list = JsonConvert.DeserializeObject<Dictionary<string, double>[]>(requestData.ToString());

            Dictionary<string, string> ee = new Dictionary<string, string>();
            int val = 0;
            // Code 0 and Code 1 rows each get a fixed key, so a second row with the same code
            // replaces the earlier entry. Other codes are keyed by the running Qty total, which
            // repeats after a zero-quantity row.
            foreach (Dictionary<string, double> Me in list)
            {
                // Code and Qty are truncated from double to int, not rounded.
                switch ((int)Me["Code"])
                {
                    case 0:
                        ee[$"[DiskonItemTop]"] = ((int)Me["Qty"]).ToString();
                        val += ((int)Me["Qty"]);
                        break;

                    case 1:
                        ee[$"[DiskonItemTambah]"] = ((int)Me["Qty"]).ToString();
                        val += ((int)Me["Qty"]);
                        break;

                    default:
                        ee[$"[DiskonItem559e{val}]"] = ((int)Me["Qty"]).ToString();
                        val += ((int)Me["Qty"]);
                        break;

                }
            }
            ee.Add($"[TDQ101xAll]", "");

            string result = $"[UPdateOntDiskon]" +
                $"[{mobilePengajuanDiskon.Current.productCode}]" +
                $"[{price}]" +
                $"[0]" +
                $"[1]";
            // The customer's row in DiskonEditTask2 is updated before the hub message is sent, so
            // that update stands even if the send fails.
            await mobilePengajuanDiskon.Connector
                .UpdateSetModulAndArgs(
                    "DiskonEditTask2",
                    new Dictionary<string, string>()
                    {
                    { "[TDQ101]", mobilePengajuanDiskon.Current.idCust }
                    });

            var _has = await SignalRHub.ReadLine(mobilePengajuanDiskon.Connector
            .MasterCustomerSaveAsync(CustomerLeads),
                result + $"; var customersry = from d in data.TableQuery<MemberDiscount>() where d.condition == Convert.ToBoolean(true) && d.role != \"admin\" && d.cabang == \"{mobileLoginData.Current.cabang}\" select d;", Response =>
                {
                    if (Response == "ok")
                    {
                        App.Instance.Hub.OnMessage -= SignalRHub.Received;
                        this.UpdateHarga(
                            description,
                            Color,
                            bool.Parse(Application.Current.Properties["IsSetupInformationCompleted"].ToString()),
                            bool.Parse(Application.Current.Properties["IsSetupInformationUploadOnline"].ToString()
                               ), mobileLoginData.Current.cabang).ConfigureAwait(false);
                    }
                    else
                    {

                        // On a non-"ok" response the loading message is posted on the main thread
                        // because this callback can run elsewhere.
                        Device.BeginInvokeOnMainThread(async () =>
                        {


                            MessagingCenter.Send(this, "LoadingShowApprove");

                        });
                        App.Instance.Hub.OnMessage -= SignalRHub.Received;
                    }
                });


        }
#endif

        private void btnSendMessage_Clicked(object sender, EventArgs e)
        {
        }

        public class SugesstionSubSegment
        {
            public string key { get; set; }
            public string value { get; set; }
        }

        private StackLayout layoutPertanyaan;
        private ScrollView scrollForm;
        private CustomPertanyaan customPertanyaan;
        private StackLayout layoutFrameLastUnit;
        private StackLayout layoutLastUnit;
        private MaterialButton buttonBackSoal;
        private MaterialButton buttonNextSoal;
        private StackLayout layoutApproveDiskon;
        private Label lblNamaCust;
        private ListView listViewDataPengajuan;
        private Image btnExpand;
        private DataGrid dataGridDiskon;
        private Entry entrySend;
        private ImageButton btnSendMessage;
        private StackLayout layoutLoading;
        private Button btnAjukanSM;
        private Button btnAjukanKacab;
        private Button btnDetailCust;
        private Button btnHistoryDiskon;
        private Button btnApprove;
        private Button btnUpdateDiskon;
        private ImageButton btnAction;

        private static Color ResourceColor(string key)
        {
            return (Color)Application.Current.Resources[key];
        }

        /// <summary>
        /// These are the shared menu button styles. The "Primary" resource must be a Color, or the
        /// cast in ResourceColor throws.
        /// </summary>
        private static Button CreateMenuButton(string text, bool visible = true)
        {
            return new Button
            {
                Text = text,
                BackgroundColor = ResourceColor("Primary"),
                BorderColor = Color.White,
                BorderWidth = 1,
                TextColor = Color.White,
                CornerRadius = 7,
                IsVisible = visible
            };
        }

        /// <summary>
        /// This builds the page in code. Children added to a Grid without a row or column go to
        /// cell 0,0, so layoutPertanyaan, layoutApproveDiskon, layoutLoading and layoutMenu
        /// overlap, with later ones drawn on top.
        /// </summary>
        private void InitializeComponent()
        {
            customPertanyaan = new CustomPertanyaan();
            customPertanyaan.useSuggestInput = true;

            layoutLastUnit = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            Button btnAddUnit = new Button { Text = "Add Unit" };
            btnAddUnit.Clicked += OnBtnAddUnit_Clicked;

            layoutFrameLastUnit = new StackLayout
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            layoutFrameLastUnit.Children.Add(layoutLastUnit);
            layoutFrameLastUnit.Children.Add(btnAddUnit);

            StackLayout layoutForm = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0
            };
            layoutForm.Children.Add(customPertanyaan);
            layoutForm.Children.Add(layoutFrameLastUnit);

            scrollForm = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 10, 15, 0),
                Content = layoutForm
            };

            buttonBackSoal = new MaterialButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = ResourceColor("ColorDisabled"),
                BorderRadius = 10,
                Text = "BACK",
                TextColor = ResourceColor("WhiteColor"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                Elevation = 1f
            };
            buttonBackSoal.Clicked += OnButtonBackSoal_Clicked;

            buttonNextSoal = new MaterialButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = ResourceColor("Primary"),
                BorderRadius = 10,
                Text = "SUBMIT",
                TextColor = ResourceColor("WhiteColor"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                Elevation = 1f
            };
            buttonNextSoal.Clicked += OnButtonNextSoal_Clicked;

            StackLayout layoutButtonSoal = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(15, 10)
            };
            layoutButtonSoal.Children.Add(buttonBackSoal);
            layoutButtonSoal.Children.Add(buttonNextSoal);

            layoutPertanyaan = new StackLayout
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            layoutPertanyaan.Children.Add(scrollForm);
            layoutPertanyaan.Children.Add(layoutButtonSoal);

            lblNamaCust = new Label
            {
                Text = "nama",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };

            listViewDataPengajuan = new ListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                SeparatorVisibility = SeparatorVisibility.None,
                HeightRequest = 150,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                BackgroundColor = Color.Transparent,
                HasUnevenRows = true
            };
            listViewDataPengajuan.ItemTemplate = CreateTemplateDataPengajuan();

            StackLayout layoutHeader = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0
            };
            layoutHeader.Children.Add(lblNamaCust);
            layoutHeader.Children.Add(listViewDataPengajuan);

            Frame frameHeader = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = 15,
                BackgroundColor = ResourceColor("Primary"),
                Content = layoutHeader
            };
            Grid.SetRow(frameHeader, 0);

            btnExpand = new Image
            {
                WidthRequest = 32,
                HeightRequest = 32,
                Margin = new Thickness(10),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(btnExpand, 0);

            dataGridDiskon = new DataGrid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(dataGridDiskon, 1);

            entrySend = new Entry
            {
                Placeholder = "Type Message",
                BackgroundColor = Color.White
            };
            Grid.SetColumn(entrySend, 0);

            btnSendMessage = new ImageButton
            {
                BackgroundColor = ResourceColor("Primary"),
                CornerRadius = 10,
                Padding = new Thickness(5)
            };
            Grid.SetColumn(btnSendMessage, 1);

            Grid gridMessage = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                ColumnSpacing = 0
            };
            gridMessage.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridMessage.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            gridMessage.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            gridMessage.Children.Add(entrySend);
            gridMessage.Children.Add(btnSendMessage);
            Grid.SetRow(gridMessage, 2);

            Grid gridApprove = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10)
            };
            gridApprove.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridApprove.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            gridApprove.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridApprove.Children.Add(frameHeader);
            gridApprove.Children.Add(btnExpand);
            gridApprove.Children.Add(dataGridDiskon);
            gridApprove.Children.Add(gridMessage);

            layoutApproveDiskon = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#B3E5FC"),
                IsVisible = false
            };
            layoutApproveDiskon.Children.Add(gridApprove);

            layoutLoading = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            layoutLoading.Children.Add(new Label { Text = "Loading Page...." });

            btnAjukanSM = CreateMenuButton("Ajukan ke SM", false);
            btnAjukanKacab = CreateMenuButton("Ajukan ke Kacab", false);
            btnDetailCust = CreateMenuButton("Detail Cust");
            btnHistoryDiskon = CreateMenuButton("History Diskon");
            btnApprove = CreateMenuButton("Approve");
            btnUpdateDiskon = CreateMenuButton("Update Diskon");

            layoutListMenu = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                IsVisible = false
            };
            layoutListMenu.Children.Add(btnAjukanSM);
            layoutListMenu.Children.Add(btnAjukanKacab);
            layoutListMenu.Children.Add(btnDetailCust);
            layoutListMenu.Children.Add(btnHistoryDiskon);
            layoutListMenu.Children.Add(btnApprove);
            layoutListMenu.Children.Add(btnUpdateDiskon);

            btnAction = new ImageButton
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = ResourceColor("Primary"),
                Source = "icon_close.png",
                CornerRadius = 30,
                HeightRequest = 60,
                WidthRequest = 60
            };

            layoutMenu = new StackLayout
            {
                Margin = new Thickness(10),
                IsVisible = false,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End
            };
            layoutMenu.Children.Add(layoutListMenu);
            layoutMenu.Children.Add(btnAction);

            Grid gridPage = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            gridPage.Children.Add(layoutPertanyaan);
            gridPage.Children.Add(layoutApproveDiskon);
            gridPage.Children.Add(layoutLoading);
            gridPage.Children.Add(layoutMenu);

            Content = gridPage;
        }

    }



}
