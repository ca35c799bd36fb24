/*
 * Shows one customer's details inside a content view and drives the per-customer actions: dialing
 * the phone, zooming the photo, editing the last unit, toggling the planning state, requesting a
 * discount, and expanding the unit and nota sections. The constructor wires the tap handlers and
 * fills the labels through RefreshView. Every handler that alerts or navigates goes through
 * page_utama, so the host must assign it before the user interacts. The planning flags isplanSPK
 * and adaPlanSPK are shared by the IsPlanningSPK setter, setPlanSPK and setKetPlanSPK, and each of
 * these keeps the button caption and the discount button's visibility in step with isplanSPK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Acr.UserDialogs;
using TalsaVex.Dialog;

namespace TalsaVex.DetailView
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ViewDetailCust : ContentView
	{
        /// <summary>
        /// Customer passed to the constructor. Its Kode, NotaSPK and Photo key every web call and
        /// download below, so it must not be null when those run.
        /// </summary>
        Service.Respons.Customer custData;
        /// <summary>
        /// Host page used for alerts and navigation. setKetPlanSPK also casts it to PageDetailCust.
        /// </summary>
        public ContentPage page_utama;

        /// <summary>
        /// When true, PlanningSPK_Clicked shows an alert and never opens the planning dialog.
        /// </summary>
        public bool tidakBolehPlanning { get; set; }
        /// <summary>
        /// Cache searched by Kode before PengajuanDiskon_Clicked asks the server. It is created
        /// empty on first use if the host never set it.
        /// </summary>
        public List<Service.Respons.Customer> ListCustomer { get; set; }

        public bool IsPlanningSPK
        {
            // Setting the property also overwrites adaPlanSPK. Assigning true therefore blocks a
            // later "start" in setPlanSPK and setKetPlanSPK, and assigning false lifts that block.
            set
            {
                isplanSPK = value;
                if (isplanSPK)
                    btnPlanningSPK.Text = "Batal Plan SPK";
                else
                    btnPlanningSPK.Text = "Set Plan SPK";

                btnPengajuanDiskon.IsVisible = isplanSPK;
                adaPlanSPK = value;
            }
            get { return isplanSPK; }
        }
        /// <summary>
        /// isplanSPK is the current planning state. adaPlanSPK records that a plan is or was
        /// present in this view, and it only blocks new "start" requests.
        /// </summary>
        bool isplanSPK, adaPlanSPK;
        DialogSetPlanSPK popupType;
        public ViewDetailCust (Service.Respons.Customer cust = null)
		{
			InitializeComponent ();
            custData = cust;

            // A tap on the photo opens it in a zoom popup. Any failure, such as a sender that is
            // not an Image, is swallowed.
            var tapGestureRecognizer_img_tapped = new TapGestureRecognizer();
            tapGestureRecognizer_img_tapped.Tapped += async (s, e) =>
            {
                // handle the tap
                try
                {
                    Image myimg = (Image)s;
                    ImageSource src = myimg.Source;
                    TalsaVex.PageUmum.PageZoomingImage pg = new PageUmum.PageZoomingImage();
                    pg.Source = src;
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(pg);
                }
                catch { }
            };

            imgCust.GestureRecognizers.Add(tapGestureRecognizer_img_tapped);

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                string noPon = lblPhoneCust.Text;
                try
                {
                    // The second check covers the first, so empty and blank numbers are both
                    // skipped before dialing.
                    if (!(string.IsNullOrEmpty(noPon) || string.IsNullOrWhiteSpace(noPon)))
                    {
                        StaticItems.CallNumber(noPon); 
                    }
                }
                catch { }
            };
            lblPhoneCust.GestureRecognizers.Add(tapGestureRecognizer);

            var editLastUnitTapped = new TapGestureRecognizer();
            editLastUnitTapped.Tapped += EditLastUnitTapped_Tapped;
            btnEditUnitCust.GestureRecognizers.Add(editLastUnitTapped);

            // The nota panel starts with every item hidden. ShowDataSPK fills it later on demand.
            detailNotaSPK.hideAll();
            detailNotaSPK.FontSize = 14;

            // A null customer leaves the labels at their XAML defaults.
            RefreshView(cust);
        }

        private void EditLastUnitTapped_Tapped(object sender, EventArgs e)
        {
            page_utama.Navigation.PushAsync(new PageEditCustUnit(custData));
        }

        private async void PlanningSPK_Clicked(object sender, EventArgs e)
        {
            if (!tidakBolehPlanning)
            {
                // The action is chosen from the current state: an active plan sends "stop" and an
                // inactive one sends "start".
                setPlanSPK(isplanSPK ? "stop" : "start");
            }
            else
            {
                await page_utama.DisplayAlert("Confirm", "Anda tidak boleh menjadikan plan untuk cust ini.", "Ok");
            }
        }

        private async void PengajuanDiskon_Clicked(object sender, EventArgs e)
        {
                string kode = custData.Kode;
                if (ListCustomer == null)
                {
                    ListCustomer = new List<Service.Respons.Customer>();
                }
                // The cache is looked up first so that a customer already fetched is not requested
                // again. A miss, or a cached entry whose Kode is empty, falls through to the
                // server.
                var cust = ListCustomer.Where(arg => arg.Kode == kode).FirstOrDefault();
                if (string.IsNullOrEmpty(cust?.Kode))
                {
                    using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                    {
                        try
                        {
                            Dictionary<string, string> list = new Dictionary<string, string>();
                            list.Add("params[0]", kode);

                            var result = await WebService.PostApiLoad<Service.Respons.Customer>("PELANGGAN", list, false);
                            // Results are used only when WebService.pesan equals "success",
                            // ignoring case. cust ends up as the last record returned, and every
                            // record is appended to the cache.
                            if (WebService.pesan.ToLower().Equals("success"))
                            {
                                Global.ShowLog("GETCUST : " + result.result.Count.ToString());
                                if (result.result.Count > 0)
                                {
                                    foreach (Service.Respons.Customer customer in result.result)
                                    {
                                        cust = customer;
                                        ListCustomer.Add(customer);
                                    }
                                }
                            }
                        }
                        catch
                        {
                        } 
                    }                    
                }

                try
                {
                    // The rules compare the customer's owner staff code with the logged-in staff
                    // and check the two "0"/"1" flags. A non-owner can proceed only after the
                    // owner has requested. Example: owner, SudahPengajuanDiskon "0",
                    // BolehPengajuanDiskon "1" opens the page with true. Non-owner with
                    // SudahPengajuanDiskon "1" opens it with false.
                    if (!cust.KodeStaff.Equals(MelsaFen.App.StaffLogin.KodeStaff) && cust.SudahPengajuanDiskon.Equals("0"))
                    {
                        await page_utama.DisplayAlert("Info", "Pemilik Pelanggan belum mengajuakan Diskon. Silahkan Hubungi yang bersangkutan.", "OK");
                        return;
                    }

                    if (cust.KodeStaff.Equals(MelsaFen.App.StaffLogin.KodeStaff) &&
                        cust.SudahPengajuanDiskon.Equals("0") &&
                        cust.BolehPengajuanDiskon.Equals("0"))
                    {
                        await page_utama.DisplayAlert("Info", "Silahkan set PLANT SPK dahulu sebelum anda melakukan pengajuan diskon.", "OK");
                        return;
                    }

                    // The second argument is true when no discount request exists yet for this
                    // customer.
                    await page_utama.Navigation.PushAsync(new Unit.PagePengajuanDiskon(cust, cust.SudahPengajuanDiskon.Equals("0")));
                }
                catch (Exception)
                {
                }
        }

        public async void setPlanSPK(string act = "start")
        {
            try
            {
                // A "start" is refused while adaPlanSPK is set, so a customer planned once in this
                // view cannot be planned again here.
                if (act.Equals("start") && adaPlanSPK)
                {
                    await page_utama.DisplayAlert("Warning", "Anda tidak bisa menjadikan cust ini ke Planning SPK di hari ini.", "OK");
                    return;
                }
                string msg = (act.Equals("start") ? "Apakah yakin ingin menjadikan Planning SPK untuk cust ini?" : "Apakah anda yakin ingin membatalkan planning SPK untuk Cust ini?. Jika iya, anda tidak bisa menjadikan planning SPK untuk Cust ini di hari ini.");
                
                msg += "\n\nSilahkan isi alasan anda!";
                // The five values go to the dialog as ListParams: customer code, logged-in user
                // name, action, then two fixed strings.
                var parameters = new[] { custData.Kode, MelsaFen.App.StaffLogin.UserName, act, "Input1", "Input2" };

                // The dialog receives the negation of the current state, which is true when
                // starting and false when stopping.
                popupType = new DialogSetPlanSPK(!isplanSPK);
                popupType.HasSystemPadding = true;
                popupType.Message = msg;
                popupType.ListParams = parameters;
                // Only the result string "SUCCESS" changes the state. It sets isplanSPK from the
                // action and marks adaPlanSPK after a start. "NULL" means the reason was left
                // empty and only triggers an alert. Any other value is ignored.
                popupType.OnSubmited += (s, e) =>
                {
                    if (e.Equals("SUCCESS"))
                    {
                        isplanSPK = act.Equals("start");
                        if (isplanSPK)
                        {
                            btnPlanningSPK.Text = "Batal Plan SPK";
                            adaPlanSPK = true;
                        }
                        else
                            btnPlanningSPK.Text = "Set Plan SPK";
                        btnPengajuanDiskon.IsVisible = isplanSPK; 
                    }
                    else if (e.Equals("NULL"))
                    {
                        page_utama.DisplayAlert("Warning", "Silahkan isi Keterangan dahulu", "OK");
                    }
                };
                popupType.Show();
            }
            catch
            { }

        }

        /// <summary>
        /// An alternative to setPlanSPK that asks for the reason through EntryPopup and submits
        /// through PageDetailCust.SetCustPlanSPK. The state changes only when that page runs the
        /// supplied Command.
        /// </summary>
        public async void setKetPlanSPK(string act = "start")
        {
            try
            {
                if (act.Equals("start") && adaPlanSPK)
                {
                    await page_utama.DisplayAlert("Warning", "Anda tidak bisa menjadikan cust ini ke Planning SPK di hari ini.", "OK");
                    return;
                }
                string msg = (act.Equals("start") ? "Apakah yakin ingin menjadikan Planning SPK untuk cust ini?" : "Apakah anda yakin ingin membatalkan planning SPK untuk Cust ini?. Jika iya, anda tidak bisa menjadikan planning SPK untuk Cust ini di hari ini.");
                msg += "\n\nSilahkan isi alasan anda!";

                EntryPopup dialog = new EntryPopup("Confirm", msg, string.Empty, new[] { "OK", "Cancel" });
                // The date picker is offered only when starting a plan.
                dialog.showTanggal = (act.Equals("start"));
                dialog.PopupClosed += async (o, closedArgs) =>
                {
                    if (closedArgs.Button == "OK")
                    {
                        try
                        {
                            // The default date is seven days after today, formatted year-month-day
                            // with dashes. It is replaced by closedArgs.Tanggal whenever
                            // formatting that value succeeds.
                            string tanggal = DateTime.Today.AddDays(7).ToString("yyyy-MM-dd");
                            try
                            {
                                tanggal = closedArgs.Tanggal.ToString("yyyy-MM-dd");
                            }
                            catch { }

                            // The cast throws if the host page is not a PageDetailCust. The outer
                            // empty catch then drops the request silently.
                            PageDetailCust p = (PageDetailCust)page_utama;
                            // The Command is a callback. The state and button update after
                            // SetCustPlanSPK invokes it, not when the popup closes. Unlike
                            // setPlanSPK, this path never sets adaPlanSPK.
                            p.SetCustPlanSPK(closedArgs.Text, tanggal, act, new Command(() =>
                            {
                                isplanSPK = act.Equals("start");
                                if (isplanSPK)
                                    btnPlanningSPK.Text = "Batal Plan SPK";
                                else
                                    btnPlanningSPK.Text = "Set Plan SPK";
                                btnPengajuanDiskon.IsVisible = isplanSPK;
                            }));
                        }
                        catch { }
                    }
                };
                dialog.Show();
            }
            catch
            { }
        }

        private void ShowUnit_Clicked(object sender, EventArgs e)
        {
            string strcaption = btnShowUnit.Text;
            // The toggle reads its own caption, ignoring case. "SHOW UNIT" expands and loads, and
            // "HIDE UNIT" collapses, so the captions set below must keep or drop the word "show"
            // accordingly.
            if (strcaption.ToLower().Contains("show"))
            {
                btnShowUnit.Text = "HIDE UNIT";
                layoutUnitCustBody.IsVisible = true;
                // ShowDataUnit loads only on the first expand. Later expands reuse the rows
                // already added.
                ShowDataUnit();
            }
            else
            {
                btnShowUnit.Text = "SHOW UNIT";
                layoutUnitCustBody.IsVisible = false;
            }
        }
        private void ShowNotaSPK_Clicked(object sender, EventArgs e)
        {
            string strcaption = btnShowDetailSPK.Text;
            // Uses the same caption-driven toggle as ShowUnit_Clicked.
            if (strcaption.ToLower().Contains("show"))
            {
                btnShowDetailSPK.Text = "HIDE Data SPK";
                detailNotaSPK.IsVisible = true;
                ShowDataSPK();
            }
            else
            {
                btnShowDetailSPK.Text = "SHOW Data SPK";
                detailNotaSPK.IsVisible = false;
            }
        }

        public async void ShowDataSPK()
        {
            try
            {
                // The fetch runs only while the name label counts as empty by CekNotEmpty. After
                // one successful load, reopening the panel makes no request.
                if (!StaticItems.CekNotEmpty(detailNotaSPK.LabelName))
                {
                    try
                    {
                        List<Service.Respons.Jawaban> list = new List<Service.Respons.Jawaban>();
                        using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                        {
                            Dictionary<string, string> newlist = new Dictionary<string, string>();
                            newlist.Add("params[0]", custData.NotaSPK);

                            var result = await WebService.PostApiLoad<Service.Respons.FollowUP>("DETAILNOTASPK", newlist, false);
                            // Each record overwrites the same labels, so with several records the
                            // panel shows the last one. With none, the labels stay empty and the
                            // next open fetches again.
                            foreach (Service.Respons.FollowUP d in result.result)
                            {
                                detailNotaSPK.LabelName = "Nama : " + d.Keterangan;
                                detailNotaSPK.LabelPhone = "Debitur : " + d.KodeCust;
                                detailNotaSPK.LabelStatus = "Sales : " + d.NamaSales;
                                detailNotaSPK.LabelAlamat = "Unit : " + d.NamaUnit;
                                detailNotaSPK.LabelDemografi = "";
                            }
                        }
                    }
                    catch
                    {
                        return;
                    }
                }
            }
            catch
            {
            }
        }


        public async void ShowDataUnit()
        {
            try
            {
                // A count of one or less means at most the header label is present. Example: after
                // refreshDataUnit adds the header and two units, the count is 3 and this method
                // fetches nothing.
                if (layoutUnitCust.Children.Count() <= 1)
                {
                    List<Service.Respons.Jawaban> list = new List<Service.Respons.Jawaban>();
                    using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                    { 
                        Dictionary<string, string> newlist = new Dictionary<string, string>();
                        newlist.Add("params[0]", custData.Kode);

                        var result = await WebService.PostApiLoad<Service.Respons.Jawaban>("LASTUNITCUST", newlist, false);
                        foreach (Service.Respons.Jawaban data in result.result)
                        {
                            layoutUnitCust.Children.Add(createLastUnit(data));
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Forces a reload by clearing the layout and re-adding the header label first. This keeps
        /// ShowDataUnit's rule that the first child is the header.
        /// </summary>
        public async void refreshDataUnit()
        {
            try
            {
                if (layoutUnitCust.Children.Count() > 0)
                {
                    layoutUnitCust.Children.Clear(); 
                }
                layoutUnitCust.Children.Add(new Label() { Text = "Mobil Yang dimiliki: ", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });

                List <Service.Respons.Jawaban> list = new List<Service.Respons.Jawaban>();
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    Dictionary<string, string> newlist = new Dictionary<string, string>();
                    newlist.Add("params[0]", custData.Kode);

                    // An exception from the request or the loop is swallowed. The layout then
                    // keeps the header and any rows added before the failure.
                    var result = await WebService.PostApiLoad<Service.Respons.Jawaban>("LASTUNITCUST", newlist, false);
                    foreach (Service.Respons.Jawaban data in result.result)
                    {
                        layoutUnitCust.Children.Add(createLastUnit(data));
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Builds one row for a unit: three labels laid out horizontally inside a bordered frame.
        /// Null fields show as empty text, and the third label takes the remaining width.
        /// </summary>
        public View createLastUnit(Service.Respons.Jawaban data)
        {
            Label lblSatu = new Label()
            {
                HorizontalOptions = LayoutOptions.Start,
                Text = (data.KodePertanyaan == null ? "" : data.KodePertanyaan),
                TextColor = Color.Gray
            }, lblDua = new Label()
            {
                HorizontalOptions = LayoutOptions.Start,
                Text = (data.Tahun == null ? "" : data.Tahun),
                TextColor = Color.Black
            }, lblTiga = new Label()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = (data.Keterangan == null ? "" : data.Keterangan),
                TextColor = Color.Black
            };
            Frame frame = new Frame()
            {
                Margin = 5,
                Padding = 0,
                BorderColor = Xamarin.Forms.Color.Gray,
            };

            var tambahanContent = new StackLayout
            {
                Padding = new Thickness(5f, 5f, 5f, 5f),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            tambahanContent.Children.Add(lblSatu);
            tambahanContent.Children.Add(lblDua);
            tambahanContent.Children.Add(lblTiga);

            frame.Content = tambahanContent;
            return frame;
        }

        /// <summary>
        /// Copies the customer's fields into the labels and sets section visibility. It does
        /// nothing for a null customer.
        /// </summary>
        public void RefreshView(Service.Respons.Customer cust = null)
        {

            if (cust != null)
            {
                lblNamaCust.Text = cust.Nama; lblStatusCust.Text = cust.Status;
                lblKodeSPK.Text = cust.NotaSPK; lblPhoneCust.Text = cust.getNoTelpn; lblAlamatCust.Text = cust.getAlamat;
                lblNamaSales.Text = "Sales : " + cust.NamaSales; lblDemografi.Text = "Demografi : " + cust.demografi;
                // The nota section is shown only when NotaSPK holds non-blank text.
                stackNotaSPK.IsVisible = !string.IsNullOrWhiteSpace(cust.NotaSPK);

                try
                {
                    // The unit button is hidden only for the demografi value "FIRST". A null
                    // demografi throws into the empty catch, which leaves the button's visibility
                    // unchanged.
                    if (!cust.demografi.Equals("FIRST"))
                        btnShowUnit.IsVisible = true;
                    else
                        btnShowUnit.IsVisible = false;
                }
                catch { }

                try
                {
                    // The planning controls appear only when the status contains "hotprospect",
                    // ignoring case, and planning changes are allowed. A null status leaves them
                    // as they were.
                    layoutPlanSPK.IsVisible = cust.Status.ToLower().Contains("hotprospect") && StaticItems.dapatUbahPlaningSPK;
                }
                catch { }

                // Phone and address stay visible only to admin/sales or supervisor users.
                if (!MelsaFen.App.isAdminOrSales && !MelsaFen.App.isSpv)
                {
                    lblPhoneCust.IsVisible = false;
                    lblAlamatCust.IsVisible = false;
                }

                // The photo is downloaded off the UI thread because the download awaits I/O. The
                // image source must be set back on the main thread.
                Task.Run(async () =>
                {
                    if (!string.IsNullOrEmpty(cust.Photo))
                    {
                        var SaveFilePath = Global.getResource();
                        FTPConnect f = new FTPConnect();
                        f.setInternalPath(SaveFilePath);
                        var isDownloaded = await f.Download(cust.Photo);
                        // The source is set from the local path whatever Download returned in
                        // isDownloaded.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            imgCust.Source = System.IO.Path.Combine(SaveFilePath, cust.Photo);
                        });
                    }
                });
            }
        }
    }
}
