/*
 * Builds the follow-up page in code. A grid holds five panels: loading, call and customer status,
 * connected-call questions, review and result, and only the loading panel starts visible. Each
 * step panel pairs a scrolling form area with back and next buttons from one helper. Both lists
 * get item templates whose loaders call back into the page for every row.
 */
using TalsaVex.Utils;
using Rg.Plugins.Popup.Services;
using SuaveControls.MaterialForms;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TalsaVex.ReportData
{
    public partial class PageFUCleansingUnit : ContentPage
    {
        /// <summary>
        /// All five panels share the grid's single cell, so IsVisible decides which one shows.
        /// </summary>
        private StackLayout pLoading;
        private StackLayout pCreateFU;
        private CustomForm validTelpn;
        private CustomForm stTelpn;
        private CustomForm stCust;
        private MaterialButton buttonBackCreate;
        private MaterialButton buttonNextCreate;
        private StackLayout pTerhubungFU;
        private CustomForm stBooking;
        private CustomForm stTradeIn;
        private CustomForm stBeliUnit;
        private CustomForm stTestDrive;
        private CustomForm stBookingOther;
        private MaterialButton buttonBackTerhubung;
        private MaterialButton buttonNextTerhubung;
        private StackLayout pReviewFU;
        private ListView listVjawaban;
        private MaterialButton buttonBackReview;
        private MaterialButton buttonNextReview;
        private StackLayout pDetailFU;
        private ListView listVDetail;
        private MaterialButton buttonBackData;
        private MaterialButton buttonNextData;

        /// <summary>
        /// ResourceColor casts app-level resources, so WhiteColor, ColorDisabled and Primary must
        /// exist there as colors.
        /// </summary>
        private void InitializeComponent()
        {
            Color ResourceColor(string key) => (Color)Application.Current.Resources[key];

            MaterialButton CreateButton(string text, string colorKey)
            {
                var button = new MaterialButton
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    BackgroundColor = ResourceColor(colorKey),
                    CornerRadius = 10,
                    Text = text,
                    TextColor = ResourceColor("WhiteColor"),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 16
                };
                button.SetValue(MaterialButton.ElevationProperty, 1f);
                return button;
            }

            Resources = new ResourceDictionary
            {
                { "TextBooleanConverter", new TextBooleanConverter() }
            };

            var root = new Grid();

            // Loading panel
            pLoading = new StackLayout { IsVisible = true };
            pLoading.Children.Add(new Label
            {
                Text = "Loading...",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });
            root.Children.Add(pLoading);

            // Call and customer status panel
            pCreateFU = new StackLayout { IsVisible = false };
            validTelpn = new CustomForm { Title = "Telp Valid Dari? dan Status Kepemilikan Unit", IsSelectMode = true, KodeForm = "validFrom" };
            stTelpn = new CustomForm { Title = "Status Telpn", IsSelectMode = true, KodeForm = "StFUCust" };
            stCust = new CustomForm { Title = "Status Customer", IsSelectMode = true, KodeForm = "StKendaraan" };
            var createForms = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0
            };
            createForms.Children.Add(validTelpn);
            createForms.Children.Add(stTelpn);
            createForms.Children.Add(stCust);
            pCreateFU.Children.Add(new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 10, 15, 0),
                Content = createForms
            });
            buttonBackCreate = CreateButton("BACK", "ColorDisabled");
            buttonNextCreate = CreateButton("NEXT", "Primary");
            var createButtons = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(15, 10) };
            createButtons.Children.Add(buttonBackCreate);
            createButtons.Children.Add(buttonNextCreate);
            pCreateFU.Children.Add(createButtons);
            root.Children.Add(pCreateFU);

            // Connected call questions panel
            pTerhubungFU = new StackLayout { IsVisible = false };
            stBooking = new CustomForm { KodeForm = "StBooking", Title = "Apakah Cust ingin Booking Service?", IsConfirmMode = true };
            stTradeIn = new CustomForm { KodeForm = "StTradeIn", Title = "Apakah Cust ingin Menukar Unitnya?", IsConfirmMode = true };
            stBeliUnit = new CustomForm { KodeForm = "StBeliUnit", Title = "Apakah Cust Ingin Beli Unit Lagi?", IsConfirmMode = true };
            stTestDrive = new CustomForm { KodeForm = "StTestDrive", Title = "Apakah Cust Ingin Melakukan TestDrive Unit?", IsConfirmMode = true };
            stBookingOther = new CustomForm { KodeForm = "StBookingOther", Title = "Apakah Cust ingin Booking Unit Lain(Bukan yang di Follow UP)?", IsConfirmMode = true };
            var connectedForms = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0
            };
            connectedForms.Children.Add(stBooking);
            connectedForms.Children.Add(stTradeIn);
            connectedForms.Children.Add(stBeliUnit);
            connectedForms.Children.Add(stTestDrive);
            connectedForms.Children.Add(stBookingOther);
            pTerhubungFU.Children.Add(new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 10, 15, 0),
                Content = connectedForms
            });
            buttonBackTerhubung = CreateButton("BACK", "ColorDisabled");
            buttonNextTerhubung = CreateButton("NEXT", "Primary");
            var connectedButtons = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(15, 10) };
            connectedButtons.Children.Add(buttonBackTerhubung);
            connectedButtons.Children.Add(buttonNextTerhubung);
            pTerhubungFU.Children.Add(connectedButtons);
            root.Children.Add(pTerhubungFU);

            // Review panel
            pReviewFU = new StackLayout { IsVisible = false };
            var reviewContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 10, 15, 0)
            };
            reviewContent.Children.Add(new Label
            {
                Text = "Review Follow UP",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });
            listVjawaban = new ListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None
            };
            var reviewTemplate = new DataTemplate();
            var reviewTemplateLoader = new ReviewTemplateLoader
            {
                parentValues = new object[] { reviewTemplate, listVjawaban, reviewContent, pReviewFU, root, this },
                root = this
            };
            ((IDataTemplate)reviewTemplate).LoadTemplate = reviewTemplateLoader.LoadDataTemplate;
            listVjawaban.ItemTemplate = reviewTemplate;
            reviewContent.Children.Add(listVjawaban);
            pReviewFU.Children.Add(reviewContent);
            buttonBackReview = CreateButton("BACK", "ColorDisabled");
            buttonNextReview = CreateButton("SUBMIT", "Primary");
            var reviewButtons = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(15, 10) };
            reviewButtons.Children.Add(buttonBackReview);
            reviewButtons.Children.Add(buttonNextReview);
            pReviewFU.Children.Add(reviewButtons);
            root.Children.Add(pReviewFU);

            // Result panel
            pDetailFU = new StackLayout { IsVisible = false };
            var detailContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 10, 15, 0)
            };
            detailContent.Children.Add(new Label
            {
                Text = "Hasil Follow UP",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });
            listVDetail = new ListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None
            };
            var detailTemplate = new DataTemplate();
            var detailTemplateLoader = new DetailTemplateLoader
            {
                parentValues = new object[] { detailTemplate, listVDetail, detailContent, pDetailFU, root, this },
                root = this
            };
            ((IDataTemplate)detailTemplate).LoadTemplate = detailTemplateLoader.LoadDataTemplate;
            listVDetail.ItemTemplate = detailTemplate;
            detailContent.Children.Add(listVDetail);
            pDetailFU.Children.Add(detailContent);
            buttonBackData = CreateButton("BACK", "ColorDisabled");
            buttonNextData = CreateButton("FOLLOWUP LAGI", "Primary");
            var detailButtons = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(15, 10) };
            detailButtons.Children.Add(buttonBackData);
            detailButtons.Children.Add(buttonNextData);
            pDetailFU.Children.Add(detailButtons);
            root.Children.Add(pDetailFU);

            Content = root;
        }

        /// <summary>
        /// Template loaders of the two lists: each call builds a new row cell, the review rows as
        /// CreateActionCell does and the result rows as CreateActionItemTemplate does.
        /// </summary>
        class ReviewTemplateLoader
        {
            public object[] parentValues;
            public PageFUCleansingUnit root;
            public object LoadDataTemplate() => root.CreateActionCell();
        }

        class DetailTemplateLoader
        {
            public object[] parentValues;
            public PageFUCleansingUnit root;
            /// <summary>
            /// Unlike the review loader, this one creates content from the returned template before
            /// returning it.
            /// </summary>
            public object LoadDataTemplate() => root.CreateActionItemTemplate().CreateContent();
        }
    }
}
