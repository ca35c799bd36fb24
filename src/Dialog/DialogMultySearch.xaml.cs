/*
 * Shows a popup list of DataPopup items that the user can tick on or off, narrow with a search
 * bar, and then submit, cancel or clear. The data constructor binds the list to one shared item
 * list and wires the buttons. Ticks are stored on the items themselves, so ticks made in a
 * filtered view survive when the filter is removed. Submit gathers the ticked items into a
 * CallBackMultySelect raised through CallbackEvent, while Cancel raises one built with false. Both
 * then remove the page from the popup stack through CloseDialog.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Dialog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogMultySearch : Rg.Plugins.Popup.Pages.PopupPage
    {
        public event EventHandler<CallBackMultySelect> CallbackEvent;
        /// <summary>
        /// False from construction until CloseDialog starts removing the page.
        /// </summary>
        public bool isClosedDialog = true;
        /// <summary>
        /// The filtered lists hold the same item objects as this list, so toggling a filtered row
        /// changes the item here.
        /// </summary>
        List<DataPopup> dataList;

        public DialogMultySearch()
        {
            InitializeComponent();
            SearchBarPopup.TextChanged += SearchPopup;
            isClosedDialog = false;
        }

        public DialogMultySearch(List<DataPopup> data)
        {
            InitializeComponent();
            SearchBarPopup.TextChanged += SearchPopup;
            isClosedDialog = false;
            dataList = data;
            listViewPopup.ItemTemplate = new DataTemplate(typeof(CustomView));
            listViewPopup.ItemsSource = dataList;
            listViewPopup.ItemSelected += ListViewPopup_ItemSelected;
            btnCancel.Clicked += BtnCancel_Clicked;
            btnSubmit.Clicked += BtnSubmit_Clicked;
            btnClearSelect.Clicked += BtnClearSelect_Clicked;
        }

        /// <summary>
        /// Clears the selection straight away so the row shows no selection highlight and can be
        /// picked again; the tap gesture in CustomView does the actual ticking.
        /// </summary>
        void ListViewPopup_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                try
                {
                    var item = (DataPopup)e.SelectedItem;
                }
                catch
                {

                }
                ((ListView)sender).SelectedItem = null;
            }
        }

        void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            // Disabling the button first stops a second tap from raising the callback twice while
            // the dialog closes.
            btnSubmit.IsEnabled = false;
            btnSubmit.Text = "SAVING";
            try
            {
                CallBackMultySelect source = new CallBackMultySelect(true);

                int count_data = 0;
                // Walks the full list rather than the filtered view, so items ticked before a
                // search are still included.
                foreach (var data in dataList)
                {
                    if (data.isCheck)
                    {
                        source.Add(data);
                        count_data++;
                    }
                }

                // For example, 3 ticked out of 5 gives false and 5 out of 5 gives true; an empty
                // list gives 0 == 0, so true.
                source.AllData = count_data == dataList.Count ? true : false;

                CallbackEvent?.Invoke(this, source);
                CloseDialog();
            }
            catch
            {

            }
        }

        void BtnCancel_Clicked(object sender, EventArgs e)
        {
            // Built with false and with no items added.
            CallbackEvent?.Invoke(this, new CallBackMultySelect(false));
            CloseDialog();
        }

        void BtnClearSelect_Clicked(object sender, EventArgs e)
        {
            try
            {
                foreach (var item in dataList)
                {
                    item.isCheck = false;
                }
                // Setting the source to null and then back makes the list rebuild its cells so
                // every image shows the cleared state; it also drops any search filter while the
                // search text stays.
                listViewPopup.ItemsSource = null;
                listViewPopup.ItemsSource = dataList;
            }
            catch
            {

            }
        }

        /// <summary>
        /// The getter returns the prefixed label, so setting "City" makes it read "Select Your
        /// City".
        /// </summary>
        public string TitleView
        {
            get
            {
                return labelBarPopup.Text;
            }
            set
            {
                labelBarPopup.Text = "Select Your " + value;
                SearchBarPopup.Placeholder = "Search Your " + value;
            }
        }

        /// <summary>
        /// Runs on every keystroke as a case-insensitive substring match on Value; for example "ab"
        /// matches "Cabin" but not "Bay", and null or empty text shows the full list again.
        /// </summary>
        void SearchPopup(object sender, TextChangedEventArgs e)
        {
            if (SearchBarPopup.Text != null && SearchBarPopup.Text != "")
            {
                // Copies the items into a new list before filtering, so FindAll never shrinks
                // dataList itself.
                List<DataPopup> list = new List<DataPopup>();
                for (int i = 0; i < dataList.Count; i++)
                {
                    list.Add(dataList[i]);
                }

                list = list.FindAll(delegate (DataPopup car)
                {
                    return car.Value.ToLower().Contains(SearchBarPopup.Text.ToLower());
                });
                listViewPopup.ItemsSource = list;
            }
            else
            {
                listViewPopup.ItemsSource = dataList;
            }
        }

        /// <summary>
        /// Closes the dialog only when a handler is subscribed, and raises no callback itself.
        /// </summary>
        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item != null)
            {
                if (CallbackEvent != null)
                {
                    CloseDialog();
                }
            }
        }

        /// <summary>
        /// Row layout with a label bound to DataValue and a 32x32 image bound to ImgCheck, placed
        /// at the end of the row.
        /// </summary>
        private class CustomView : ViewCell
        {
            public CustomView()
            {
                var name = new Label
                {
                    TextColor = Color.FromHex("#2E2E2E"),
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center,
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                name.SetBinding(Label.TextProperty, new Binding("DataValue"));

                image = new Image()
                {
                    HeightRequest = 32,
                    WidthRequest = 32,
                    HorizontalOptions = LayoutOptions.End
                };
                image.SetBinding(Image.SourceProperty, new Binding("ImgCheck"));

                layout_view = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Children = {
                                name,
                                image
                            }
                };

                View = layout_view;
            }

            /// <summary>
            /// Cells can be reused for other items, so each new binding context removes the old tap
            /// recognizer before adding one that captures the current item; otherwise one tap could
            /// toggle a previous item as well.
            /// </summary>
            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                if (BindingContext == null)
                {
                    return;
                }

                try
                {
                    var data = BindingContext as DataPopup;
                    try
                    {
                        if (layout_view.GestureRecognizers.Count > 0)
                        {
                            ((StackLayout)layout_view).GestureRecognizers.Clear();
                        }
                    }
                    catch
                    {

                    }
                    var tap = new TapGestureRecognizer();
                    // Flips isCheck and sets the image straight from ImgCheck, so the row updates
                    // without waiting for the binding.
                    tap.Tapped += (s, e) =>
                    {
                        if (data.isCheck)
                            data.isCheck = false;
                        else
                            data.isCheck = true;

                        image.Source = data.ImgCheck;
                    };
                    layout_view.GestureRecognizers.Add(tap);
                }
                catch
                {

                }
            }

            StackLayout layout_view;
            Image image;
        }

        #region OVERRIDE POPUP DIALOG
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override void OnAppearingAnimationBegin()
        {
            base.OnAppearingAnimationBegin();
        }

        protected override void OnAppearingAnimationEnd()
        {
            base.OnAppearingAnimationEnd();
        }

        protected override void OnDisappearingAnimationBegin()
        {
            base.OnDisappearingAnimationBegin();
        }

        protected override void OnDisappearingAnimationEnd()
        {
            base.OnDisappearingAnimationEnd();
        }

        protected override Task OnAppearingAnimationBeginAsync()
        {
            return base.OnAppearingAnimationBeginAsync();
        }

        protected override Task OnAppearingAnimationEndAsync()
        {
            return base.OnAppearingAnimationEndAsync();
        }

        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return base.OnDisappearingAnimationBeginAsync();
        }

        protected override Task OnDisappearingAnimationEndAsync()
        {
            return base.OnDisappearingAnimationEndAsync();
        }

        /// <summary>
        /// Returns false here instead of calling the base method.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }

        protected override bool OnBackgroundClicked()
        {
            return base.OnBackgroundClicked();
        }

        /// <summary>
        /// Being async void, a caller cannot await the close; any failure from the removal is
        /// caught and ignored, and the flag is set to true before the removal is awaited.
        /// </summary>
        public async void CloseDialog()
        {
            try
            {
                isClosedDialog = true;
                await PopupNavigation.Instance.RemovePageAsync(this, true);
            }
            catch
            {

            }
        }
        #endregion
    }
}
