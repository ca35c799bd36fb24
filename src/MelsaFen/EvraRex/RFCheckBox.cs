/*
 * A Xamarin.Forms view that shows a CheckBox and a Label side by side in a horizontal StackLayout
 * built in the constructor. Tapping the label flips the box. Every change of the box, whether from
 * a tap or from code, raises onChecked with a new ItemModel that carries the label's current text
 * and the new state. Most properties write straight through to the label or the box, so Text and
 * Title share one value, as do ColorTitle and TextColor.
 */
using System;
using Xamarin.Forms;

namespace MelsaFen.EvraRex
{
    /// <summary>
    /// Payload passed to onChecked subscribers, describing which item changed and its new checked
    /// state.
    /// </summary>
    public class ItemModel
    {
        public string Kode { get; set; }
        public string Keterangan { get; set; }
        public bool IsChecked { get; set; }
        /// <summary>
        /// With one argument, Kode and Keterangan both get the same text.
        /// </summary>
        public ItemModel(string text)
        {
            Kode = text;
            Keterangan = text;
        }
        /// <summary>
        /// The display text comes first and the id second, the reverse of the order in which they
        /// are assigned.
        /// </summary>
        public ItemModel(string text, string id)
        {
            Kode = id;
            Keterangan = text;
        }
    }
    public class RFCheckBox : Xamarin.Forms.ContentView
    {
        #region Title
        Label title;
        public string Text
        {
            get { return title?.Text; }
            set
            {
                title.Text = value;
            }
        }
        public string Title
        {
            get { return title?.Text; }
            set
            {
                title.Text = value;
            }
        }

        /// <summary>
        /// Stored inverted as the label's visibility: true hides the label, false shows it.
        /// </summary>
        public bool HideTitle
        {
            get { return !title.IsVisible; }
            set
            {
                title.IsVisible = !value;
            }
        }

        public Color ColorTitle
        {
            get { return title.TextColor; }
            set
            {
                title.TextColor = value;
            }
        }

        public Color TextColor
        {
            get { return title.TextColor; }
            set
            {
                title.TextColor = value;
            }
        }

        public double TitleSize
        {
            get { return title.FontSize; }
            set
            {
                title.FontSize = value;
            }
        }

        public double CBScaleX
        {
            get { return checkBox.ScaleX; }
            set
            {
                checkBox.ScaleX = value;
            }
        }

        public double CBScaleY
        {
            get { return checkBox.ScaleY; }
            set
            {
                checkBox.ScaleY = value;
            }
        }

        public string CBClassId
        {
            get { return checkBox.ClassId; }
            set
            {
                checkBox.ClassId = value;
            }
        }

        #endregion
        /// <summary>
        /// Setting a different value raises CheckedChanged, so onChecked also fires for changes
        /// made from code.
        /// </summary>
        public bool IsChecked
        {
            get { return checkBox.IsChecked; }
            set
            {
                checkBox.IsChecked = value;
            }
        }
        public double HeightItem { get; set; } = 1;
        public event EventHandler<ItemModel> onChecked;
        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        void InvokeOnChecked(ItemModel item)
        {
            onChecked?.Invoke(this, item);
        }
        Xamarin.Forms.CheckBox checkBox;
        public RFCheckBox() : base()
        {
            title = new Label()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "Title Group",
                TextColor = Color.Black,
                FontSize = 16,                
            };
            checkBox = new Xamarin.Forms.CheckBox
            {
                ClassId = "checkbox",
                ScaleX = 1,
                ScaleY = 1
            };
            checkBox.CheckedChanged += Rb_CheckedChanged;
            TapGestureRecognizer tapAction = new TapGestureRecognizer();
            tapAction.Tapped += ActionChecked_Tapped;
            // The tap recognizer is added only to the label, since the CheckBox handles its own
            // taps.
            title.GestureRecognizers.Add(tapAction);
            StackLayout sl = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children ={                    
                    checkBox,  title
                }

            };

            this.Content = sl;

        }

        /// <summary>
        /// Flipping IsChecked goes through Rb_CheckedChanged, so a label tap raises onChecked in
        /// the same way as a tap on the box.
        /// </summary>
        private void ActionChecked_Tapped(object sender, System.EventArgs e)
        {
            checkBox.IsChecked = !checkBox.IsChecked;
        }

        /// <summary>
        /// With Title "Setuju" and the box newly checked, subscribers receive Kode "Setuju",
        /// Keterangan "Setuju" and IsChecked true. Any exception thrown by a handler is caught here
        /// and goes no further.
        /// </summary>
        void Rb_CheckedChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            try
            {                
                
                var item = new ItemModel(Title)
                {                    
                    IsChecked = e.Value
                };
                InvokeOnChecked(item);
            }
            catch { }
        }
    }
}
