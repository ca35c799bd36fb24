/*
 * Shows the detail rows of one unit in a list. The constructor only stores the frame number and
 * prepares an empty item list. LoadData fetches the rows, pairs labels with values, binds the
 * pairs to listviewDetail and copies any RRN value to PageDetailMachingUnit.
 */
using TalsaVex.Service.Respons;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Unit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDetailUnit : ContentPage
    {
        public List<ModelUmum> Items_detail;
        public string nomorRangka = "";
        public PageDetailUnit(string noRangka)
        {
            InitializeComponent();
            nomorRangka = noRangka;
            Title = "Detail Unit";
            Items_detail = new List<ModelUmum>();
        }
        /// <summary>
        /// Returns true when the call fails, throws, or its message is not "success". A successful
        /// but empty result returns false and leaves the list unchanged.
        /// </summary>
        public async Task<bool> LoadData(string KodeNota)
        {
            bool adaErrorLoad = false;
            try
            {
                Global.ShowLog("Mulai Load Detail");
                Dictionary<string, string> paramxx = new Dictionary<string, string>
                {
                    { "params[0]", KodeNota }
                };
                var x = await WebService.PostApiLoad<ReportList>("UNITDETAILMACHING", paramxx, true);
                if (WebService.pesan.ToLower().Equals("success"))
                {
                    if (x.result.Count > 0)
                    {
                        // The first result row gives the labels and the second gives the values.
                        // Both are matched by index.
                        string[] kolom1 = new string[100];
                        string[] kolom2 = new string[100];
                        int b = 0;
                        // Reads at most two rows. b ends as the number of rows read, which is 1 or
                        // 2 here.
                        foreach (var item in x.result)
                        {
                            if (b == 0)
                                kolom1 = item.toArray;
                            if (b == 1)
                                kolom2 = item.toArray;
                            else if (b == 2)
                                break;
                            b++;
                        }
                        try
                        {
                            // Clearing the list stops a repeat load from adding duplicate rows.
                            if (Items_detail.Count > 0)
                                Items_detail.Clear();
                            // Skips blank labels. For labels ["RRN","Warna",""] and values
                            // ["123","Merah",""], this adds two items and sets RRN to "123".
                            for (int i = 0; i < kolom1.Length; i++)
                            {
                                if (!string.IsNullOrWhiteSpace(kolom1[i]))
                                {
                                    // ToUpper makes the label match case-insensitive.
                                    if (kolom1[i].ToUpper().Equals("RRN"))
                                        PageDetailMachingUnit.RRN = kolom2[i];
                                    Items_detail.Add(new ModelUmum
                                    {
                                        Kode = kolom1[i],
                                        Keterangan = kolom2[i]
                                    });
                                }
                            }
                        }
                        catch { }
                        // Setting ItemsSource to null first makes the list view rebind the same
                        // list instance.
                        listviewDetail.ItemsSource = null;
                        listviewDetail.ItemsSource = Items_detail;
                        messageView.IsVisible = b == 0;
                    }
                }
                else
                    adaErrorLoad = true;
            }
            catch
            {
                adaErrorLoad = true;
            }
            return adaErrorLoad;
        }
    }
}
