using System.Linq;
using Xamarin.Forms;

namespace TalsaVex.MainView
{
    /// <summary>
    /// Shows one permission request from DataApprov, found by its kode.
    /// </summary>
    public class PageDetailIjin : ContentPage
    {
        StackLayout layoutDetail;

        public PageDetailIjin(string kode)
        {
            Title = "Detail Ijin";
            layoutDetail = new StackLayout { Padding = 10 };
            Content = new ScrollView { Content = layoutDetail };
            LoadData(kode);
        }

        async void LoadData(string kode)
        {
            var listApprov = await DataApprov.getListApprov();
            var data = listApprov.FirstOrDefault(a => a.kode == kode);
            if (data == null)
            {
                layoutDetail.Children.Add(new Label { Text = "Data tidak ditemukan", TextColor = Color.Black });
                return;
            }
            AddRow("Nama", data.namaStaff);
            AddRow("Jabatan", data.jabatan);
            AddRow("Keperluan", data.keperluan);
            AddRow("Tanggal Entry", data.tglEntry);
            AddRow("Status", data.action);
            AddRow("Keterangan", data.keterangan);
        }

        void AddRow(string judul, string isi)
        {
            layoutDetail.Children.Add(new Label { Text = judul, TextColor = Color.Gray, FontSize = 12 });
            layoutDetail.Children.Add(new Label { Text = isi, TextColor = Color.Black, Margin = new Thickness(0, 0, 0, 5) });
        }
    }
}
