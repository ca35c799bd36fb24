/*
 * Builds the add-customer page in code as four step panels: customer data, last unit, questions
 * and review. Each panel has its own BACK and NEXT (or SUBMIT) buttons wired to click handlers.
 * All four panels sit in the same cell of one Grid that becomes the page content, so which step
 * shows depends only on IsVisible. The customer-data panel starts visible and the other three
 * start hidden through CreateStepLayout. Static helpers give the entries, buttons and labels a
 * shared style drawn from the application colour resources.
 */
using System;
using Xamarin.Forms;
using SuaveControls.MaterialForms;
using MelsaFen;
using MelsaFen.EvraRex;
namespace TalsaVex.MainView
{
    public partial class Page_AddCust : ContentPage
    {
        /// <summary>
        /// Cache for Instance: it is created on the first call and the same page is returned
        /// afterwards.
        /// </summary>
        private static Page_AddCust _instance;
        public static Page_AddCust Instance()
        {
            if (_instance == null) _instance = new Page_AddCust();
            return _instance;
        }

        public string Address { get; set; }

        private Page_AddCust(string address)
        {
            this.InitializeComponent();
            this.Address = address;
        }

        private static Page_AddCust _instanceAvl;
        /// <summary>
        /// Keeps its own cached page, separate from Instance. The address from the first call is
        /// stored, and later calls return that page unchanged whatever address they pass.
        /// </summary>
        public static Page_AddCust InstanceAvl(string address)
        {
            if (_instanceAvl == null) _instanceAvl = new Page_AddCust(address);
            return _instanceAvl;
        }
        /// <summary>
        /// Contract for a caller that wants the page handed back through OnPageCallBack.
        /// </summary>
        public interface CompleteAddCust
        {
            void OnPageCallBack(Page_AddCust PageThis);
        }

        /// <summary>
        /// Holds the four step panels in one cell, stacked in the order they were added.
        /// </summary>
        private Grid gridSOal;
        private StackLayout layoutAwal;
        private Image imageCust;
        private MaterialEntry entryCustName;
        private MaterialEntry entryCustPhone;
        private MaterialEntry entryCustAddress;
        private RFSearchEntry entryCustCity;
        private RFSearchEntry entryCustKecamatan;
        private RFSearchEntry entryCustKelurahan;
        private MaterialEntry entryCustPropinsi;
        private RFRadioButton radioAction;
        private StackLayout layoutDemografi;
        private RFRadioButton radioDemografi;
        private MaterialButton buttonBack;
        private MaterialButton buttonNext;
        private StackLayout layoutFrameLastUnit;
        private StackLayout layoutLastUnit;
        private MaterialButton buttonBackLastUnit;
        private MaterialButton buttonNextLastUnit;
        private StackLayout layoutPertanyaan;
        private CustomPertanyaan customPertanyaan;
        private MaterialButton buttonBackSoal;
        private MaterialButton buttonNextSoal;
        private StackLayout layoutReview;
        private Label labelNama;
        private Label labelPhone;
        private Label labelStatus;
        private Label labelAlamat;
        private ListView listVjawaban;
        private MaterialEntry entryCatatanCust;
        private MaterialButton buttonBackReview;
        private MaterialButton buttonNextReview;

        private void InitializeComponent()
        {
            // Customer data step
            imageCust = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = "user_def.png"
            };
            var tapImage = new TapGestureRecognizer();
            tapImage.Tapped += TapGestureRecognizer_Tapped;
            imageCust.GestureRecognizers.Add(tapImage);

            var frameImage = new Frame
            {
                Margin = new Thickness(5),
                Padding = new Thickness(3),
                HeightRequest = 200,
                BorderColor = ResourceColor("Primary"),
                BackgroundColor = Color.White,
                Content = imageCust
            };

            entryCustName = CreateEntry("Nama Pelanggan");
            entryCustPhone = CreateEntry("NoTelp");
            entryCustAddress = CreateEntry("Alamat Pelanggan");
            entryCustCity = CreateSearchEntry("Kota");
            entryCustKecamatan = CreateSearchEntry("Kecamatan");
            entryCustKelurahan = CreateSearchEntry("Kelurahan");
            entryCustPropinsi = CreateEntry("Propinsi");
            entryCustPropinsi.IsVisible = false;

            radioAction = new RFRadioButton { Title = "Type Cust", TextColor = Color.Black, FontSize = 18 };
            radioAction.onChecked += radioAction_OnChangeSelected;

            radioDemografi = new RFRadioButton { Title = "Demografi customer", TextColor = Color.Black, FontSize = 18 };
            radioDemografi.onChecked += radioDemografi_OnChangeSelected;

            layoutDemografi = new StackLayout();
            layoutDemografi.Children.Add(new BoxView { HeightRequest = 15 });
            layoutDemografi.Children.Add(radioDemografi);

            var formLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            formLayout.Children.Add(frameImage);
            formLayout.Children.Add(entryCustName);
            formLayout.Children.Add(entryCustPhone);
            formLayout.Children.Add(entryCustAddress);
            formLayout.Children.Add(entryCustCity);
            formLayout.Children.Add(entryCustKecamatan);
            formLayout.Children.Add(entryCustKelurahan);
            formLayout.Children.Add(entryCustPropinsi);
            formLayout.Children.Add(new BoxView { HeightRequest = 15 });
            formLayout.Children.Add(radioAction);
            formLayout.Children.Add(layoutDemografi);
            formLayout.Children.Add(new BoxView { HeightRequest = 15 });

            buttonBack = CreateButton("BACK", "ColorDisabled", OnButtonBack_Clicked);
            buttonNext = CreateButton("NEXT", "Primary", OnButtonNext_Clicked);
            var navAwal = new StackLayout { Orientation = StackOrientation.Horizontal };
            navAwal.Children.Add(buttonBack);
            navAwal.Children.Add(buttonNext);

            layoutAwal = new StackLayout
            {
                Margin = new Thickness(15, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            layoutAwal.Children.Add(new ScrollView { Content = formLayout });
            layoutAwal.Children.Add(new BoxView { HeightRequest = 15 });
            layoutAwal.Children.Add(navAwal);

            // Last unit step
            layoutLastUnit = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            var buttonAddUnit = new Button { Text = "Add Unit" };
            buttonAddUnit.Clicked += OnBtnAddUnit_Clicked;

            var lastUnitContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            lastUnitContent.Children.Add(layoutLastUnit);
            lastUnitContent.Children.Add(buttonAddUnit);

            buttonBackLastUnit = CreateButton("BACK", "ColorDisabled", OnButtonBackLastUnit_Clicked);
            buttonNextLastUnit = CreateButton("NEXT", "Primary", OnButtonNextLastUnit_Clicked);
            var navLastUnit = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(15, 10) };
            navLastUnit.Children.Add(buttonBackLastUnit);
            navLastUnit.Children.Add(buttonNextLastUnit);

            layoutFrameLastUnit = CreateStepLayout();
            layoutFrameLastUnit.Children.Add(CreateStepScroll(lastUnitContent));
            layoutFrameLastUnit.Children.Add(navLastUnit);

            // Question step
            customPertanyaan = new CustomPertanyaan();

            buttonBackSoal = CreateButton("BACK", "ColorDisabled", OnButtonBackSoal_Clicked);
            buttonNextSoal = CreateButton("NEXT", "Primary", OnButtonNextSoal_Clicked);
            var navSoal = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(15, 10) };
            navSoal.Children.Add(buttonBackSoal);
            navSoal.Children.Add(buttonNextSoal);

            layoutPertanyaan = CreateStepLayout();
            layoutPertanyaan.Children.Add(CreateStepScroll(customPertanyaan));
            layoutPertanyaan.Children.Add(navSoal);

            // Review step
            var labelTitle = new Label
            {
                Text = "Review Customer",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            labelNama = CreateReviewLabel("Nama");
            labelPhone = CreateReviewLabel("Phone");
            labelStatus = CreateReviewLabel("status");
            labelAlamat = CreateReviewLabel("Alamat");
            var layoutDataCust = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Spacing = 0
            };
            layoutDataCust.Children.Add(labelNama);
            layoutDataCust.Children.Add(labelPhone);
            layoutDataCust.Children.Add(labelStatus);
            layoutDataCust.Children.Add(labelAlamat);

            listVjawaban = new ListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None
            };
            listVjawaban.ItemTemplate = TemplateJawaban();

            entryCatatanCust = CreateEntry("Catatan Customer");

            var reviewContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 10, 15, 0)
            };
            reviewContent.Children.Add(labelTitle);
            reviewContent.Children.Add(layoutDataCust);
            reviewContent.Children.Add(listVjawaban);
            reviewContent.Children.Add(entryCatatanCust);

            buttonBackReview = CreateButton("BACK", "ColorDisabled", OnButtonBackReview_Clicked);
            buttonNextReview = CreateButton("SUBMIT", "Primary", OnButtonNextReview_Clicked);
            var navReview = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(15, 10) };
            navReview.Children.Add(buttonBackReview);
            navReview.Children.Add(buttonNextReview);

            layoutReview = CreateStepLayout();
            layoutReview.Children.Add(reviewContent);
            layoutReview.Children.Add(navReview);

            gridSOal = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            gridSOal.Children.Add(layoutAwal);
            gridSOal.Children.Add(layoutFrameLastUnit);
            gridSOal.Children.Add(layoutPertanyaan);
            gridSOal.Children.Add(layoutReview);

            Content = gridSOal;
        }

        /// <summary>
        /// Looks the key up in the application resources and casts the value to Color. A missing
        /// key or a non-Color value makes this throw, so "Primary", "ColorDisabled" and
        /// "WhiteColor" must exist before InitializeComponent runs.
        /// </summary>
        private static Color ResourceColor(string key)
        {
            return (Color)Application.Current.Resources[key];
        }

        private static MaterialEntry CreateEntry(string placeholder)
        {
            return new MaterialEntry
            {
                Placeholder = placeholder,
                Keyboard = Keyboard.Text,
                AccentColor = ResourceColor("Primary")
            };
        }

        private static RFSearchEntry CreateSearchEntry(string placeholder)
        {
            return new RFSearchEntry
            {
                Placeholder = placeholder,
                BackgroundColor = Color.White,
                TextColor = Color.Black
            };
        }

        /// <summary>
        /// Attaches the handler before returning, so each step gets a ready button from one call.
        /// backgroundKey picks the resource colour, for example "ColorDisabled" for BACK and
        /// "Primary" for NEXT.
        /// </summary>
        private static MaterialButton CreateButton(string text, string backgroundKey, EventHandler clicked)
        {
            var button = new MaterialButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = ResourceColor(backgroundKey),
                CornerRadius = 10,
                Text = text,
                TextColor = ResourceColor("WhiteColor"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 16
            };
            button.SetValue(MaterialButton.ElevationProperty, 1f);
            button.Clicked += clicked;
            return button;
        }

        private static Label CreateReviewLabel(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
        }

        /// <summary>
        /// Starts hidden, so a step appears only once its panel's IsVisible is turned on.
        /// </summary>
        private static StackLayout CreateStepLayout()
        {
            return new StackLayout
            {
                IsVisible = false,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }

        /// <summary>
        /// Wraps a step's content in a scroll area with the same padding as the review content.
        /// </summary>
        private static ScrollView CreateStepScroll(View content)
        {
            return new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 10, 15, 0),
                Content = content
            };
        }
    }
}
