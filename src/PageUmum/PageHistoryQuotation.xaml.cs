/*
 * Lists up to 50 already shown quotes from the local SQLite database in Indonesian or English and
 * lets the user save that language as the quote notification setting. The constructor fills the
 * two-item picker and wires its handler before reading the stored setting. Setting the picker's
 * index therefore fires the handler, which loads the list. The save button writes the picker's
 * current index back to the same setting after a confirmation.
 */
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.PageUmum
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageHistoryQuotation : ContentPage
    {
        public bool defValuePick = false;
        public PageHistoryQuotation()
        {
            InitializeComponent();
            this.Title = "Quotation History";
            pickLanguage.Items.Add("Indonesia");
            pickLanguage.Items.Add("English");
            // The handler is attached before SelectedIndex is set below, so the first list load
            // happens through it. If the setting is empty, no index is set and the list stays
            // empty until the user picks a language.
            pickLanguage.SelectedIndexChanged += PickLanguage_SelectedIndexChanged;
            listviewQuotation.ItemSelected += ListviewQuotation_ItemSelected;
            try
            {
                var record = SQLiteDB.GetSetting("BAHASA0001", 0);
                if (StaticItems.CekNotEmpty(record))
                {
                    defValuePick = true;
                    if (record.Equals("0"))
                    {
                        pickLanguage.SelectedIndex = 0;
                    }
                    else
                    {
                        pickLanguage.SelectedIndex = 1;
                    }
                }
            }
            catch { }

        }

        private void ListviewQuotation_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection makes rows act as read-only entries rather than selectable
            // items.
            try
            {
                ((ListView)sender).SelectedItem = null;
            }
            catch { }
        }
        private void PickLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var tipePick = pickLanguage.SelectedIndex;
                // Any index other than 0 gives English text. For example, index 1 uses
                // QuoteIngris.
                var data = GetQuote(tipePick);
                listviewQuotation.ItemsSource = data;
            }
            catch { }
        }

        async void actionSetLanguageClick(object sender, EventArgs e)
        {
            try
            {
                bool answer = await DisplayAlert("Confirm", "Apakah anda ingin mengubah Bahasa untuk Notif Quote?", "Yes", "No");
                if (answer)
                {
                    // Stores "0" or "1", which the constructor reads back. If nothing is selected,
                    // "-1" is written, and that later reads as English.
                    SQLiteDB.Execute(" UPDATE MasterSetting SET DataValue = '" + pickLanguage.SelectedIndex.ToString() + "' WHERE Kode = 'BAHASA0001'");
                }
            }
            catch { }
        }

        #region LOADSTATE
        public List<MasterQuote> GetQuote()
        {
            List<MasterQuote> data = new List<MasterQuote>();
            try
            {
                // Only rows with a non-empty TglShow are returned, newest first, at most 50. Any
                // exception yields an empty list.
                var qt = SQLiteDB.DBLite.Query<MasterQuote>("SELECT * FROM MasterQuote WHERE TglShow <> ''  Order By TglShow DESC LIMIT 50  ");
                Global.ShowLog("Jumlah Quote : "+ qt.Count.ToString());
                if (qt.Count > 0)
                {
                    foreach(var item in qt)
                    {
                        data.Add(item);
                    }
                }
            }catch { }
            return data;
        }
        public List<ModelUmum> GetQuote(int language)
        {
            List<ModelUmum> data = new List<ModelUmum>();
            try
            {
                var qt = SQLiteDB.DBLite.Query<MasterQuote>("SELECT * FROM MasterQuote WHERE TglShow <> ''  Order By TglShow DESC LIMIT 50  ");
                Global.ShowLog("Jumlah Quote : " + qt.Count.ToString());
                if (qt.Count > 0)
                {
                    foreach (var item in qt)
                    {
                        data.Add(new ModelUmum
                        {
                            Kode = item.Kode,
                            Keterangan = (language == 0 ? item.QuoteIndo : item.QuoteIngris),
                            KodeLinked = StaticItems.formatDate(item.TglShow,"yyyy-MM-dd HH:mm"),
                        });
                    }
                }
            }
            catch { }
            return data;
        }
        #endregion
    }
}
