/*
 * A titled single-choice list built in code. Each option is an ItemModel in Items, drawn as a
 * RadioButton in lsRadio whose ClassId and Value carry the item's Kode and whose GroupName comes
 * from Title. A user selection runs Rb_CheckedChanged, which marks that Kode as the checked one in
 * Items and raises onChecked with a new ItemModel built from the button. Selection from code goes
 * through IndexSelected, which ValueSelected, TextSelected and SetChecked all end in. It sets the
 * buttons first and then syncs Items. Changes made directly to the public Items list show only
 * after ReloadView.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MelsaFen.EvraRex
{
    public class RFRadioButton : ContentView
    {
        public List<ItemModel> Items = new List<ItemModel>();
        private Label title;
        private StackLayout lsRadio;
        public string Title
        {
            get
            {
                return title?.Text;
            }

            set
            {
                title.Text = value;
            }
        }
        public bool HideTitle
        {
            get
            {
                return !title.IsVisible;
            }

            set
            {
                title.IsVisible = !value;
            }
        }
        public Color ColorTitle
        {
            get
            {
                return title.TextColor;
            }

            set
            {
                title.TextColor = value;
            }
        }
        public double TitleSize
        {
            get
            {
                return title.FontSize;
            }

            set
            {
                title.FontSize = value;
            }
        }
        //Item
        public double WidthItem { get; set; } = 1;
        public double HeightItem { get; set; } = 1;
        public int FontSize { get; set; } = 18;
        public Color TextColor { get; set; } = Color.Black;
        //Actions
        public event EventHandler<ItemModel> onChecked;
        private void InvokeOnChecked(ItemModel item)
        {
            onChecked?.Invoke(this, item);
        }
        public RFRadioButton()
        {
            title = new Label
            {
                Text = "Title Group",
                TextColor = Color.Black,
                FontSize = 16
            };

            lsRadio = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            StackLayout panelMain = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            panelMain.Children.Add(title);
            panelMain.Children.Add(lsRadio);
            Content = panelMain;
        }
        public void AddItem(string text)
        {
            ItemModel item = new ItemModel(text);
            Items.Add(item);
            CreateItemView(item);
        }
        public void AddItem(ItemModel item)
        {
            Items.Add(item);
            CreateItemView(item);
        }

        /// <summary>
        /// GroupName is read from Title when the button is made, so set Title before adding items.
        /// Buttons made earlier keep the old group name until ReloadView.
        /// </summary>
        internal void CreateItemView(ItemModel data)
        {

            RadioButton radioButtonGrid = new RadioButton
            {
                ClassId = data.Kode,
                GroupName = Title,
                Content = data.Keterangan,
                Value = data.Kode,
                IsChecked = data.IsChecked,
                FontSize = FontSize,
                TextColor=TextColor,
                ScaleX=WidthItem,
                ScaleY=HeightItem
            };
            // Attached after IsChecked is set, so creating an initially checked button does not
            // raise onChecked.
            radioButtonGrid.CheckedChanged += Rb_CheckedChanged; ;

            lsRadio.Children.Add(radioButtonGrid);
        }
        public int IndexSelected
        {
            get
            {
                // Returns the position of the last checked model, or -1 when none is checked,
                // because the loop does not stop at the first hit.
                int ditemukan = -1;
                int i = 0;
                foreach (ItemModel data in Items)
                {
                    if (data.IsChecked)
                    {
                        ditemukan = i;
                    }
                    i++;
                }
                return ditemukan;
            }
            // Checks the button at the given position and unchecks the rest, so -1 or any
            // out-of-range value unchecks all. Each button that becomes checked raises
            // CheckedChanged, so onChecked fires for it before the loop below sets Items to the
            // same state.
            set
            {
                try
                {
                    int index = value;
                    int i = 0;
                    // The cast to RadioButton holds because CreateItemView adds nothing else to
                    // lsRadio.
                    foreach (RadioButton rb in lsRadio.Children)
                    {
                        rb.IsChecked = (i == index) ? true : false;
                        i++;
                    }
                    for (int j = 0; j < Items.Count; j++)
                    {
                        Items[j].IsChecked = (j == index);
                    }
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// Both getters read CheckedItem, so with nothing selected they return the Kode or
        /// Keterangan of the placeholder model. Both setters accept either a Kode or a Keterangan.
        /// </summary>
        public string ValueSelected
        {
            get
            {
                return CheckedItem.Kode;
            }

            set
            {
                SetChecked(value);
            }
        }
        public string TextSelected
        {
            get
            {
                return CheckedItem.Keterangan;
            }

            set
            {
                SetChecked(value);
            }
        }
        /// <summary>
        /// Picks the first item whose Kode or Keterangan equals text. With options (K1, Apple) and
        /// (K2, Pear), both SetChecked("Pear") and SetChecked("K2") select index 1. No match, or a
        /// null text that throws on every item, leaves ditemukan at -1, which clears the selection.
        /// </summary>
        public void SetChecked(string text)
        {
            try
            {
                int i = 0;
                int ditemukan = -1;
                foreach (ItemModel data in Items)
                {
                    try
                    {
                        if (text.Equals(data.Kode) || text.Equals(data.Keterangan))
                        {
                            ditemukan = i;
                            break;
                        }
                    }
                    catch
                    {

                    }
                    i++;
                }
                IndexSelected = (ditemukan);
            }
            catch
            {

            }
        }
        //Item selected
        public ItemModel CheckedItem
        {
            get
            {
                return GetItemChecked();
            }
        }
        /// <summary>
        /// Returns the first checked model, which is the live object in Items. With none checked,
        /// it returns a fresh ItemModel made from "no item" that is not in Items.
        /// </summary>
        public ItemModel GetItemChecked()
        {
            foreach (ItemModel data in Items)
            {
                if (data.IsChecked)
                {
                    return data;
                }
            }
            return new ItemModel("no item");
        }
        /// <summary>
        /// Keeps the single-choice rule in the models: every model whose Kode matches is checked
        /// and all others are unchecked. A model with a null Kode throws here before the rest are
        /// updated.
        /// </summary>
        public void SetItemListChecked(string kode)
        {
            foreach (ItemModel data in Items)
            {
                if (data.Kode.Equals(kode))
                {
                    data.IsChecked = true;
                }
                else
                {
                    data.IsChecked = false;
                }
            }
        }
        //Clear Items
        public void ClearItems()
        {
            //Cek Jika Count Item Size > 0;
            if (lsRadio.Children.Count > 0)
            {
                lsRadio.Children.Clear();
            }
            //Cek Jika Item Size > 0
            if (Items.Count > 0)
            {
                Items.Clear();
            }
        }

        public void ReloadView()
        {
            //Cek Jika Count Item Size > 0;
            if (lsRadio.Children.Count > 0)
            {
                lsRadio.Children.Clear();
            }
            foreach (ItemModel data in Items)
            {
                CreateItemView(data);
            }
        }
        private void Rb_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Only a button becoming checked is handled. The uncheck of the previously selected
            // button raises CheckedChanged with false and is ignored here.
            if (e.Value)
            {
                try
                {
                    string vclass = ((RadioButton)sender).ClassId;
                    string vtext = ((RadioButton)sender).Content?.ToString();
                    SetItemListChecked(vclass);
                    // Subscribers get a new ItemModel built from the button's text and Kode, not
                    // the entry in Items, so changes they make to it do not reach the list.
                    ItemModel imodel = new ItemModel(vtext, vclass);
                    imodel.IsChecked = e.Value;
                    InvokeOnChecked(imodel);
                }
                catch { }
            }
        }
    }
}
