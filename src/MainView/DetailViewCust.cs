/*
 * A reusable card view that shows one customer's details: five text labels, a rebuildable list of
 * unit rows and a hidden note entry, all stacked inside a frame bordered with the app's Primary
 * colour. Callers fill it through properties. Each text setter also hides its label when
 * StaticItems.CekNotEmpty rejects the value, so hideAll works by assigning empty strings. ListUnit
 * replaces the unit rows on every assignment using createLastUnit. The note section stays hidden
 * until VisibleCatatanCust is set to true.
 */
using TalsaVex.Service.Respons;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TalsaVex.MainView
{
    public class DetailViewCust : ContentView
    {
        private Label labelNama;
        private Label labelPhone;
        private Label labelStatus;
        private Label labelAlamat;
        private Label labelDemografi;
        private Label labelLastUnit;
        /// <summary>
        /// Holds the heading labelLastUnit followed by one framed row per unit; its children are
        /// rebuilt whenever ListUnit is assigned.
        /// </summary>
        private StackLayout layout_last_unit;
        private StackLayout layoutCatatanCust;
        private Entry entryCatatan;

        public DetailViewCust()
        {
            // Each text label starts with placeholder text that stays on screen until the matching
            // property is set, and uses the platform's Medium named size until FontSize overrides
            // it.
            labelNama = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = "Nama",
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
            labelPhone = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = "Phone",
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
            labelStatus = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = "status",
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelAlamat = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = "Alamat",
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelDemografi = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = "Demografi",
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            // Heading for the unit rows; it is not placed in the tree here but re-added as the
            // first child of layout_last_unit on every non-empty ListUnit assignment, and FontSize
            // does not change it.
            labelLastUnit = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = "Mobil Yang dimiliki: ",
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            layout_last_unit = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 2
            };

            entryCatatan = new Entry()
            {
                Placeholder = "Cacatan"
            };

            // Starts hidden; only VisibleCatatanCust shows it, and hideAll leaves it as it is.
            layoutCatatanCust = new StackLayout
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 2,
                Children = {
                    new Label(){
                        Text = "Catatan Customer",
                        FontSize = 16
                    },
                    entryCatatan
                }
            };

            // Child order here is the on-screen order from top to bottom, with layout_last_unit
            // and layoutCatatanCust below the five text labels.
            var _stackInside = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 5,
                Spacing = 2,
                Children = {
                    labelNama,
                    labelPhone,
                    labelStatus,
                    labelAlamat,
                    labelDemografi,
                    layout_last_unit,
                    layoutCatatanCust
                }
            };

            // The Primary key must exist in the application resources when the view is
            // constructed, because the dictionary indexer throws if it is missing and the value is
            // cast directly to Color.
            Content = new Frame
            {
                BorderColor = (Color)Application.Current.Resources["Primary"],
                Margin = new Thickness(0, 5, 0, 5),
                Padding = 0,
                Content = _stackInside
            };
        }

        public bool VisibleCatatanCust {
            get { return layoutCatatanCust.IsVisible; }
            set { layoutCatatanCust.IsVisible = value;  }
        }

        /// <summary>
        /// Reads and writes the entry's text directly, so it returns whatever the user has typed,
        /// even while the note section is hidden.
        /// </summary>
        public string TextCatatan {
            get { return entryCatatan.Text; }
            set { entryCatatan.Text = value; }
        }

        /// <summary>
        /// Setting the text also sets visibility from StaticItems.CekNotEmpty on the same value, so
        /// the label can disappear instead of showing an empty row; the other four text properties
        /// follow the same pattern.
        /// </summary>
        public string LabelName
        {
            get { return labelNama.Text; }
            set { 
                labelNama.Text = value;
                labelNama.IsVisible = StaticItems.CekNotEmpty(value);
            }
        }

        public string LabelPhone
        {
            get { return labelPhone.Text; }
            set
            {
                labelPhone.Text = value;
                labelPhone.IsVisible = StaticItems.CekNotEmpty(value);
            }
        }

        public string LabelAlamat
        {
            get { return labelAlamat.Text; }
            set
            {
                labelAlamat.Text = value;
                labelAlamat.IsVisible = StaticItems.CekNotEmpty(value);
            }
        }

        public string LabelDemografi
        {
            get { return labelDemografi.Text; }
            set
            {
                labelDemografi.Text = value;
                labelDemografi.IsVisible = StaticItems.CekNotEmpty(value);
            }
        }

        public string LabelStatus
        {
            get { return labelStatus.Text; }
            set
            {
                labelStatus.Text = value;
                labelStatus.IsVisible = StaticItems.CekNotEmpty(value);
            }
        }

        /// <summary>
        /// The setter resizes the five text labels but not labelLastUnit or the unit rows; the
        /// getter reads labelAlamat alone, which matches the others only after a set.
        /// </summary>
        public double FontSize
        {
            get { return labelAlamat.FontSize; }
            set
            {
                labelNama.FontSize = value;
                labelPhone.FontSize = value;
                labelStatus.FontSize = value;
                labelAlamat.FontSize = value;
                labelDemografi.FontSize = value;
            }
        }

        /// <summary>
        /// Blanks the five text labels through their properties so their visibility is recomputed,
        /// and hides the unit list without removing its rows; a later non-empty ListUnit assignment
        /// shows it again.
        /// </summary>
        public void hideAll()
        {
            LabelName = "";
            LabelPhone = "";
            LabelStatus = "";
            LabelAlamat = "";
            LabelDemografi = "";
            layout_last_unit.IsVisible = false;
        }

        /// <summary>
        /// Write-only; each assignment rebuilds the list. For a list of two items the result is
        /// three children, the heading then two rows from createLastUnit, while an empty list
        /// leaves no children and hides the layout.
        /// </summary>
        public List<Jawaban> ListUnit
        {
            set
            {
                try
                {
                    // Clearing first also detaches labelLastUnit, so re-adding it below does not
                    // place the same view in the layout twice.
                    if (layout_last_unit.Children.Count > 0)
                    {
                        layout_last_unit.Children.Clear();
                    }
                    // A null list throws here and the catch below ends the assignment, leaving the
                    // rows already cleared; an exception later in the loop keeps the rows added
                    // before it.
                    if (value.Count > 0)
                    {
                        if (!layout_last_unit.IsVisible)
                        {
                            layout_last_unit.IsVisible = true;
                        }

                        layout_last_unit.Children.Add(labelLastUnit);
                        foreach (Jawaban data in value)
                        {
                            layout_last_unit.Children.Add(createLastUnit(data));
                        }
                    }
                    else
                    {
                        if (layout_last_unit.IsVisible)
                        {
                            layout_last_unit.IsVisible = false;
                        }
                    }
                }
                catch
                {

                }
            }

        }

        /// <summary>
        /// Builds one bordered horizontal row of three labels from a Jawaban: Kode in gray, then
        /// Tahun and Keterangan in black, with Keterangan taking the remaining width; null fields
        /// show as empty text.
        /// </summary>
        public View createLastUnit(Jawaban data)
        {
            var kode = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Text = data.Kode ?? "",
                TextColor = Color.Gray
            };

            var tahun = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Text = data.Tahun ?? "",
                TextColor = Color.Black
            };

            var ket = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = data.Keterangan ?? "",
                TextColor = Color.Black
            };

            var outLiner = new Frame
            {
                Margin = 5,
                Padding = 0,
                BorderColor = Color.Gray,
                Content = new StackLayout
                {
                    Padding = 5,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { kode, tahun, ket }
                }
            };
            return outLiner;
        }

        public void RefreshView()
        {

        }
    }
}
