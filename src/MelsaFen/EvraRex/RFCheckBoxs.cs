/*
 * A titled group of check boxes built in code. Each item's state lives in an ItemModel in Items
 * and is drawn as one horizontal row of a CheckBox and a Label in lsRadio. Rows and models are
 * linked through ClassId, which carries the item's Kode. Tapping a label toggles the matching
 * CheckBox. Any CheckBox change, from a tap or from code, runs Rb_CheckedChanged, which writes the
 * new state into the model and raises onChecked with every checked item. Adding to the public
 * Items list directly draws nothing until ReloadView rebuilds the rows.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace MelsaFen.EvraRex
{
    public class RFCheckBoxs : ContentView
    {
        public List<ItemModel> Items = new List<ItemModel>();
        private Label title;
        private StackLayout lsRadio;
        /// <summary>
        /// title is created in the constructor, so this setter and the other title properties use
        /// it without a null check.
        /// </summary>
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
        public event EventHandler<List<ItemModel>> onChecked;
        private void InvokeOnChecked(List<ItemModel> item)
        {
            onChecked?.Invoke(this, item);
        }

        public RFCheckBoxs()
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
        /// <summary>
        /// Both overloads append to Items and draw the row at once. Duplicate Kode values are
        /// accepted, but a tap or check change on any of them updates only the first matching row
        /// or model.
        /// </summary>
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
        /// WidthItem and HeightItem scale the CheckBox rather than size it. These two, along with
        /// FontSize and TextColor, are read only here, so existing rows change only after
        /// ReloadView.
        /// </summary>
        internal void CreateItemView(ItemModel data)
        {

            CheckBox radio = new CheckBox
            {
                ClassId = data.Kode,
                IsChecked = data.IsChecked,
                ScaleX = WidthItem,
                ScaleY = HeightItem
            };

            // The handler is attached after IsChecked is set from the model, so building or
            // rebuilding a row does not raise onChecked.
            radio.CheckedChanged += Rb_CheckedChanged;
            Label labelItem = new Label
            {
                ClassId = data.Kode,
                Text = data.Keterangan,
                FontSize = FontSize,
                TextColor = TextColor,
            };
            // The label gets its own tap recognizer so that tapping the text toggles the box too.
            // ActionChecked_Tapped finds the box by ClassId.
            TapGestureRecognizer actionChecked = new TapGestureRecognizer();
            actionChecked.Tapped += ActionChecked_Tapped;
            labelItem.GestureRecognizers.Add(actionChecked);
            // ActionChecked_Tapped relies on this layout: each row must be a StackLayout with the
            // CheckBox at Children[0].
            lsRadio.Children.Add(new StackLayout 
            { 
                Orientation=StackOrientation.Horizontal,
                Children = { radio, labelItem }
            });
        }
        public List<ItemModel> CheckedItems
        {
            get
            {
                return GetItemChecked();
            }
        }
        /// <summary>
        /// Builds a new list in Items order on each call, so changing the returned list does not
        /// touch Items.
        /// </summary>
        public List<ItemModel> GetItemChecked()
        {
            List<ItemModel> lists = new List<ItemModel>();

            foreach (ItemModel data in Items)
            {
                if (data.IsChecked)
                {
                    lists.Add(data);
                }
            }
            return lists;
        }
        /// <summary>
        /// Joins the Keterangan of checked items in Items order. If items A, B and C have A and C
        /// checked, the default separator gives "A,C". With none checked, the result is empty.
        /// </summary>
        public string CheckedToString(string pembatas = ",")
        {
            string hasil = "";
            foreach (ItemModel data in Items)
            {
                if (data.IsChecked)
                {
                    hasil += (hasil.Equals("") ? "" : pembatas)+data.Keterangan;
                }
            }
            return hasil;
        }
        /// <summary>
        /// Updates only the first model whose Kode matches. With no match, it returns a fresh
        /// ItemModel made from "no item" rather than null, and that object is not in Items. A model
        /// with a null Kode ahead of the match makes this throw.
        /// </summary>
        public ItemModel SetItemListChecked(string kode,bool selected)
        {

            foreach (ItemModel data in Items)
            {
                if (data.Kode.Equals(kode))
                {
                    data.IsChecked = selected;
                    return data;
                }
            }
            return new ItemModel("no item");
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

        /// <summary>
        /// Rebuilds every row from Items and restores each box from its model's IsChecked. Use it
        /// after changing Items directly or changing the item style properties.
        /// </summary>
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
        private void ActionChecked_Tapped(object sender, EventArgs e)
        {
            try
            {
                // ClassId holds the Kode that CreateItemView copied into both the label and the
                // box.
                string klass = ((Label)sender).ClassId;
                if (lsRadio.Children.Count > 0)
                {
                    foreach (StackLayout item in lsRadio.Children)
                    {
                        string klassItem = ((CheckBox)item.Children[0]).ClassId;
                        // Only the first row with a matching Kode is toggled. Setting IsChecked
                        // raises CheckedChanged, so the model update and onChecked happen in
                        // Rb_CheckedChanged, not here.
                        if (klass.Equals(klassItem))
                        {
                            Console.WriteLine("Sama:" + klassItem);
                            ((CheckBox)item.Children[0]).IsChecked = !((CheckBox)item.Children[0]).IsChecked;
                            break;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine("Err:" + err.Message);
            }
        }
        private void Rb_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                // If anything here throws, for example a model with a null Kode, the catch drops
                // it and onChecked is not raised.
                string vclass = ((CheckBox)sender).ClassId;
                ItemModel itemCur = SetItemListChecked(vclass, e.Value);
                // Sends the whole checked set, not just the changed item, so subscribers see the
                // state after this change.
                InvokeOnChecked(CheckedItems);
            }
            catch { }
        }
    }
}
