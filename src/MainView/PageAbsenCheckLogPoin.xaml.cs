/*
 * Loads a list of office locations from a web service when the page first appears, shows them in a
 * list and pins each one on a map sized to 30% of the device height. After loading, the map
 * centres on the location whose city is "Malang", if one was found. Tapping a list row re-centres
 * the map on that row's coordinates. Coordinates arrive as strings and are parsed with the en-US
 * culture both when loading and on selection.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;

using System;
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using Rg.Plugins.Popup.Services;

using TalsaVex.Models;
using System.Globalization;

namespace TalsaVex.MainView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageAbsenCheckLogPoin : ContentPage
    {
        /// <summary>
        /// Filled only by getPositionOffice; its count decides whether OnAppearing fetches again.
        /// </summary>
        List<ModelLokasi> listLokasi = new List<ModelLokasi>();

        public PageAbsenCheckLogPoin()
        {
            InitializeComponent();
            this.Title = "CheckLog Poin";

            listLokasi = new List<ModelLokasi>();
            listviewCheckLogPoin.ItemSelected += ListviewCheckLogPoin_ItemSelected;

            double height = (StaticItems.deviceHeight * 0.3);
            mapOurBranch.HeightRequest = height;
        }

        private void ListviewCheckLogPoin_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var item = (ModelLokasi)e.SelectedItem;
                // Clearing the selection lets the same row be tapped again. It also raises this
                // handler a second time with a null item, and the empty catch absorbs that pass.
                listviewCheckLogPoin.SelectedItem = null;

                // The en-US culture makes "." the decimal separator whatever the device locale, so
                // "-7.98" parses to -7.98 rather than failing or scaling.
                CultureInfo formater = new CultureInfo("en-US");
                double latitude = Convert.ToDouble(item.Latitude, formater);
                double longitude = Convert.ToDouble(item.Longitude, formater);

                var position = new Position(latitude, longitude);
                CenterMap(position, 0.8);
            }
            catch { }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Fetches only while the list is empty, so returning to the page keeps the earlier
            // data. A fetch that yielded nothing is retried on the next appearance.
            if (listLokasi.Count <= 0)
            {
                getPositionOffice();
            }
        }

        /// <summary>
        /// async void: OnAppearing does not await it, so the page shows before the data arrives.
        /// </summary>
        private async void getPositionOffice()
        {
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                CultureInfo formater = new CultureInfo("en-US");

                try
                {
                    var resApilist = await WebService.PostApiLoad<ModelLokasi>("KARYAWANABSENLOKASI");

                    Global.ShowLog("Pesan: " + WebService.pesan);
                    if (listLokasi.Count > 0)
                    {
                        listLokasi.Clear();
                    }

                    // Any other message leaves the list empty, though the list view is still
                    // rebound below.
                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        // The default (0,0) position acts as "no Malang entry found"; the check
                        // below skips centring in that case.
                        Position posCenter = new Position();
                        Global.ShowLog("Pesan (" + resApilist.result.Count.ToString() + ") : " + WebService.pesan);

                        if (resApilist.result.Count > 0)
                        {
                            foreach (ModelLokasi itemLok in resApilist.result)
                            {
                                try
                                {
                                    // Added before parsing, so an item with unparsable coordinates
                                    // still appears in the list but gets no pin.
                                    listLokasi.Add(itemLok);

                                    double latitude = Convert.ToDouble(itemLok.Latitude, formater);
                                    double longitude = Convert.ToDouble(itemLok.Longitude, formater);
                                    // If several entries are in Malang, the last one wins.
                                    if (itemLok.Kota.Equals("Malang"))
                                    {
                                        posCenter = new Position(latitude, longitude);
                                    }
                                    AddPIN(new Position(latitude, longitude), itemLok.Kota, itemLok.Alamat + " (" + itemLok.Akurasi + "m)");
                                }
                                catch (Exception ex)
                                {
                                    Global.ShowLog("PesanY: " + ex.Message);
                                }
                            }
                        }

                        if (posCenter != new Position())
                        {
                            CenterMap(posCenter, 0.8);
                        }
                    }
                    
                    // Nulling first forces the list view to refresh, because the same list
                    // instance is being rebound.
                    listviewCheckLogPoin.ItemsSource = null;
                    listviewCheckLogPoin.ItemsSource = listLokasi;
                }
                catch (Exception ex)
                {
                    Global.ShowLog("PesanX: " + ex.Message);
                }
            }
        }

        public void CenterMap(Position posisi, double distance = 0.8)
        {
            mapOurBranch.MoveToRegion(MapSpan.FromCenterAndRadius(posisi,
                                                         Distance.FromKilometers(distance)));
        }

        /// <summary>
        /// Empty strings fall back to default label and address texts. A "Staff" label gives a
        /// Place pin and any other label gives a SavedPin.
        /// </summary>
        public void AddPIN(Position posisi, string keterangan = "", string address = "")
        {
            if (keterangan.Equals(""))
            {
                keterangan = "Head Office";
            }

            if (address.Equals(""))
            {
                address = " Jl. Example No.1, Example City";
            }

            Pin pin = new Pin()
            {
                Position = posisi,
                Address = address,
                Label = keterangan,
                Type = (((keterangan).Equals("Staff")) ? PinType.Place : PinType.SavedPin),
            };
            mapOurBranch.Pins.Add(pin);
        }
    }
}
