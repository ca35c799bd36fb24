/*
 * Builds the whole page layout in code as one grid with three stacked layers: a hidden scrolling
 * form, a hidden dimmed add-date dialog, and an info panel that starts visible with a loading
 * message. The form's four pickers report selection changes to handlers on this class.
 */
using Xamarin.Forms;
using SuaveControls.MaterialForms;

namespace TalsaVex.MainView {

    public partial class PageAbsenPengajuanIzin : ContentPage {
        private StackLayout layoutUtama;
        private StackLayout layoutService;
        private StackLayout slMasterData;
        private StackLayout ldKeperluan;
        /// <summary>
        /// The type, amount and next-type rows start hidden.
        /// </summary>
        private StackLayout ldTipe;
        private StackLayout ldJumlahTipe;
        private StackLayout ldNextTipe;
        private StackLayout slAnggotaStaff;
        private StackLayout slTanggalPengajuan;
        private StackLayout pageAddTanggal;
        /// <summary>
        /// Added to the grid last, so it draws over the other two layers while it is visible.
        /// </summary>
        private StackLayout pageInfo;
        private Label labelKodeIzin;
        private Label labelStatusIzin;
        private Label lTipe;
        private Label lJumlahTipe;
        private Label lNextTipe;
        private Label labelMessageInfo;
        private Frame layoutMasterUpdate;
        private Frame layoutMasterAdd;
        private Frame layoutPeserta;
        private Frame layoutTanggal;
        private Frame frameAddTanggal;
        private Picker pKeperluan;
        private Picker pTipe;
        private Picker pJumlahTipe;
        private Picker pNextTipe;
        private Button btnAddStaff;
        private Button btnAddDate;
        private Button btnSubmitAddTgl;
        private Button btnBackInfo;
        private MaterialButton btnBackIzin;
        private MaterialButton btnSubmitIzin;
        private DatePicker dpTglAwal;
        private DatePicker dpTglAkhir;
        private Entry edKeterangan;

        /// <summary>
        /// Each color is read from the application resources by key and cast, so every key must
        /// exist and hold a Color.
        /// </summary>
        private void InitializeComponent() {
            var primary = (Color)Application.Current.Resources["Primary"];
            var lightPrimary = (Color)Application.Current.Resources["LightPrimary"];
            var colorDisabled = (Color)Application.Current.Resources["ColorDisabled"];
            var whiteColor = (Color)Application.Current.Resources["WhiteColor"];

            var rootGrid = new Grid {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Main form
            layoutUtama = new StackLayout {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };

            var scrollView = new ScrollView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 10, 15, 0)
            };

            var scrollContent = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0
            };

            layoutService = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            // Header with code and status
            labelKodeIzin = new Label {
                Text = "Kode Izin",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold
            };
            labelStatusIzin = new Label {
                Text = "Status Izin",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            var headerStack = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            headerStack.Children.Add(labelKodeIzin);
            headerStack.Children.Add(labelStatusIzin);

            layoutMasterUpdate = new Frame {
                BorderColor = Color.LightBlue,
                BackgroundColor = primary,
                CornerRadius = 5f,
                Margin = new Thickness(0, 10),
                Content = headerStack
            };
            layoutService.Children.Add(layoutMasterUpdate);

            // Purpose section
            var keperluanTitle = new Label {
                Text = "Keperluan Izin",
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };
            var keperluanHeader = new Frame {
                BorderColor = Color.LightBlue,
                CornerRadius = 5f,
                Padding = new Thickness(10),
                BackgroundColor = primary,
                Content = keperluanTitle
            };

            slMasterData = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(10, 5)
            };

            ldKeperluan = new StackLayout { Orientation = StackOrientation.Horizontal };
            ldKeperluan.Children.Add(new Label {
                Text = "Keperluan",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 90
            });
            pKeperluan = new Picker {
                Title = "Pilih Keperluan",
                ItemDisplayBinding = new Binding("Keterangan"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            pKeperluan.SelectedIndexChanged += Jenis_Changed;
            ldKeperluan.Children.Add(pKeperluan);
            slMasterData.Children.Add(ldKeperluan);

            ldTipe = new StackLayout { Orientation = StackOrientation.Horizontal, IsVisible = false };
            lTipe = new Label {
                Text = "Tipe",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 90
            };
            ldTipe.Children.Add(lTipe);
            pTipe = new Picker {
                Title = "Pilih Tipe Izin",
                ItemDisplayBinding = new Binding("Keterangan"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            pTipe.SelectedIndexChanged += Tipe_Changed;
            ldTipe.Children.Add(pTipe);
            slMasterData.Children.Add(ldTipe);

            ldJumlahTipe = new StackLayout { Orientation = StackOrientation.Horizontal, IsVisible = false };
            lJumlahTipe = new Label {
                Text = "Jumlah",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 90
            };
            ldJumlahTipe.Children.Add(lJumlahTipe);
            pJumlahTipe = new Picker {
                Title = "Pilih Jumlah",
                ItemDisplayBinding = new Binding("Keterangan"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            pJumlahTipe.SelectedIndexChanged += JumlahTipe_Changed;
            ldJumlahTipe.Children.Add(pJumlahTipe);
            slMasterData.Children.Add(ldJumlahTipe);

            ldNextTipe = new StackLayout { Orientation = StackOrientation.Horizontal, IsVisible = false };
            lNextTipe = new Label {
                Text = "Next Tipe",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 90
            };
            ldNextTipe.Children.Add(lNextTipe);
            pNextTipe = new Picker {
                Title = "Pilih Next Tipe",
                ItemDisplayBinding = new Binding("Keterangan"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            pNextTipe.SelectedIndexChanged += NextTipe_Changed;
            ldNextTipe.Children.Add(pNextTipe);
            slMasterData.Children.Add(ldNextTipe);

            var keperluanStack = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            keperluanStack.Children.Add(keperluanHeader);
            keperluanStack.Children.Add(slMasterData);

            layoutMasterAdd = new Frame {
                BorderColor = primary,
                CornerRadius = 5f,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, 10),
                Content = keperluanStack
            };
            layoutService.Children.Add(layoutMasterAdd);

            // Participants section
            var pesertaTitle = new Label {
                Text = "Peserta",
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };
            var pesertaHeader = new Frame {
                BorderColor = Color.LightBlue,
                CornerRadius = 5f,
                Padding = new Thickness(10),
                BackgroundColor = primary,
                Content = pesertaTitle
            };

            slAnggotaStaff = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(10, 5)
            };

            btnAddStaff = new Button {
                Text = "Tambah Staff",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = lightPrimary,
                TextColor = Color.White,
                CornerRadius = 10,
                Padding = new Thickness(5),
                Margin = new Thickness(10)
            };

            var pesertaStack = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            pesertaStack.Children.Add(pesertaHeader);
            pesertaStack.Children.Add(slAnggotaStaff);
            pesertaStack.Children.Add(btnAddStaff);

            layoutPeserta = new Frame {
                BorderColor = primary,
                CornerRadius = 5f,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, 10),
                Content = pesertaStack
            };
            layoutService.Children.Add(layoutPeserta);

            // Dates section
            var tanggalTitle = new Label {
                Text = "Tanggal",
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };
            var tanggalHeader = new Frame {
                BorderColor = Color.LightBlue,
                CornerRadius = 5f,
                Padding = new Thickness(10),
                BackgroundColor = primary,
                Content = tanggalTitle
            };

            slTanggalPengajuan = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(10, 5)
            };

            btnAddDate = new Button {
                Text = "Tambah Tanggal",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = lightPrimary,
                TextColor = Color.White,
                CornerRadius = 10,
                Padding = new Thickness(5),
                Margin = new Thickness(10)
            };

            var tanggalStack = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            tanggalStack.Children.Add(tanggalHeader);
            tanggalStack.Children.Add(slTanggalPengajuan);
            tanggalStack.Children.Add(btnAddDate);

            layoutTanggal = new Frame {
                BorderColor = primary,
                CornerRadius = 5f,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, 10),
                Content = tanggalStack
            };
            layoutService.Children.Add(layoutTanggal);

            scrollContent.Children.Add(layoutService);
            scrollView.Content = scrollContent;
            layoutUtama.Children.Add(scrollView);

            // Bottom buttons
            var buttonBar = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(15, 10)
            };

            btnBackIzin = new MaterialButton {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = colorDisabled,
                Text = "KEMBALI",
                TextColor = whiteColor,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16
            };
            btnBackIzin.SetValue(Button.BorderRadiusProperty, 10);
            btnBackIzin.SetValue(MaterialButton.ElevationProperty, 1f);
            buttonBar.Children.Add(btnBackIzin);

            btnSubmitIzin = new MaterialButton {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = primary,
                Text = "SIMPAN",
                TextColor = whiteColor,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16
            };
            btnSubmitIzin.SetValue(Button.BorderRadiusProperty, 10);
            btnSubmitIzin.SetValue(MaterialButton.ElevationProperty, 1f);
            buttonBar.Children.Add(btnSubmitIzin);

            layoutUtama.Children.Add(buttonBar);
            rootGrid.Children.Add(layoutUtama);

            // Add date overlay
            pageAddTanggal = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = new Color(0, 0, 0, 0.6274510025978088),
                IsVisible = false
            };

            var addTanggalStack = new StackLayout();
            addTanggalStack.Children.Add(new Label {
                Text = "Tambah Tanggal",
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });

            var gridAddTanggal = new Grid();
            gridAddTanggal.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gridAddTanggal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var labelTglAwal = new Label {
                Text = "Tgl Awal",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Black
            };
            Grid.SetRow(labelTglAwal, 0);
            Grid.SetColumn(labelTglAwal, 0);
            gridAddTanggal.Children.Add(labelTglAwal);

            dpTglAwal = new DatePicker { Format = "dd MMMM yyyy" };
            Grid.SetRow(dpTglAwal, 0);
            Grid.SetColumn(dpTglAwal, 1);
            gridAddTanggal.Children.Add(dpTglAwal);

            var labelTglAkhir = new Label {
                Text = "Tgl Akhir",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Black
            };
            Grid.SetRow(labelTglAkhir, 1);
            Grid.SetColumn(labelTglAkhir, 0);
            gridAddTanggal.Children.Add(labelTglAkhir);

            dpTglAkhir = new DatePicker { Format = "dd MMMM yyyy" };
            Grid.SetRow(dpTglAkhir, 1);
            Grid.SetColumn(dpTglAkhir, 1);
            gridAddTanggal.Children.Add(dpTglAkhir);

            var labelKeterangan = new Label {
                Text = "Keterangan",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Black
            };
            Grid.SetRow(labelKeterangan, 2);
            Grid.SetColumn(labelKeterangan, 0);
            gridAddTanggal.Children.Add(labelKeterangan);

            edKeterangan = new Entry();
            Grid.SetRow(edKeterangan, 2);
            Grid.SetColumn(edKeterangan, 1);
            gridAddTanggal.Children.Add(edKeterangan);

            addTanggalStack.Children.Add(gridAddTanggal);

            btnSubmitAddTgl = new Button {
                BackgroundColor = lightPrimary,
                Text = "Simpan",
                CornerRadius = 5,
                TextColor = Color.White
            };
            addTanggalStack.Children.Add(btnSubmitAddTgl);

            frameAddTanggal = new Frame {
                BackgroundColor = Color.White,
                BorderColor = primary,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                CornerRadius = 15f,
                Margin = new Thickness(10),
                Padding = new Thickness(10),
                Content = addTanggalStack
            };
            pageAddTanggal.Children.Add(frameAddTanggal);
            rootGrid.Children.Add(pageAddTanggal);

            // Info panel
            pageInfo = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };

            var infoStack = new StackLayout {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White
            };

            labelMessageInfo = new Label {
                Text = "Loading Pengajuan",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(15)
            };
            infoStack.Children.Add(labelMessageInfo);

            btnBackInfo = new Button {
                Text = "Back",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = primary,
                TextColor = Color.White,
                CornerRadius = 15
            };
            infoStack.Children.Add(btnBackInfo);

            pageInfo.Children.Add(infoStack);
            rootGrid.Children.Add(pageInfo);

            Content = rootGrid;
        }
    }
}
