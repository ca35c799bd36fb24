using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TalsaVex.Service;
using Newtonsoft.Json.Linq;

using TalsaVex.Service.Respons;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;
using System.Data.Common;

using System.Resources;

namespace TalsaVex.Unit
{
    public partial class PagePengajuanDiskon : ContentPage
    {
        /// <summary>
        /// Builds the page from its XAML first, because the named elements exist only after
        /// loading. It then copies each element that has an x:Name into the field of the same name.
        /// Each lookup string must match the name in the XAML exactly, and each generic type must
        /// match that element's type, or the cast fails.
        /// </summary>
        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::TalsaVex.Unit.PagePengajuanDiskon));
            layoutPertanyaan = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "layoutPertanyaan");
            scrollForm = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ScrollView>(this, "scrollForm");
            customPertanyaan = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::TalsaVex.CustomPertanyaan>(this, "customPertanyaan");
            layoutFrameLastUnit = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "layoutFrameLastUnit");
            layoutLastUnit = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "layoutLastUnit");
            buttonBackSoal = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SuaveControls.MaterialForms.MaterialButton>(this, "buttonBackSoal");
            buttonNextSoal = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SuaveControls.MaterialForms.MaterialButton>(this, "buttonNextSoal");
            layoutApproveDiskon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "layoutApproveDiskon");
            lblNamaCust = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblNamaCust");
            listViewDataPengajuan = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "listViewDataPengajuan");
            btnExpand = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "btnExpand");
            dataGridDiskon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::TalsaVex.Utils.DataGrid>(this, "dataGridDiskon");
            entrySend = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>(this, "entrySend");
            btnSendMessage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "btnSendMessage");
            layoutLoading = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "layoutLoading");
            layoutMenu = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "layoutMenu");
            layoutListMenu = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "layoutListMenu");
            btnAjukanSM = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnAjukanSM");
            btnAjukanKacab = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnAjukanKacab");
            btnDetailCust = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnDetailCust");
            btnHistoryDiskon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnHistoryDiskon");
            btnApprove = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnApprove");
            btnUpdateDiskon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnUpdateDiskon");
            btnAction = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "btnAction");
        }

        /// <summary>
        /// Builds the row template for the submission data list. The factory runs once for each
        /// cell the list creates, so every row gets its own grid and labels. Controls cannot be
        /// shared between cells.
        /// </summary>
        private DataTemplate CreateTemplateDataPengajuan()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { BackgroundColor = Color.Transparent };
                // The first column is a fixed 100 units wide, so the codes line up and the colons
                // sit in one column down the list. The colon column sizes to its content. The
                // value column takes all the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // There is a single auto-height row, so each cell grows to fit the tallest label,
                // for example a wrapped description.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var lblKode = new Label
                {
                    TextColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The path is resolved against each row's item, so items need a Kode property. If
                // an item lacks that property, the label stays blank and no error is raised.
                lblKode.SetBinding(Label.TextProperty, "Kode");
                Grid.SetColumn(lblKode, 0);
                grid.Children.Add(lblKode);

                // The separator is fixed text with no binding, so it looks the same on every row.
                var lblSeparator = new Label
                {
                    Text = ":",
                    TextColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(lblSeparator, 1);
                grid.Children.Add(lblSeparator);

                // FillAndExpand lets long descriptions use the star column's full width before
                // they wrap.
                var lblKeterangan = new Label
                {
                    TextColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Like Kode, this binds by name, so any item type with a Keterangan property can
                // fill this column.
                lblKeterangan.SetBinding(Label.TextProperty, "Keterangan");
                Grid.SetColumn(lblKeterangan, 2);
                grid.Children.Add(lblKeterangan);

                // ListView needs each template to produce a Cell, so the grid is wrapped in a
                // ViewCell rather than returned as a bare view.
                return new ViewCell { View = grid };
            });
        }
    }
}
