using TalsaVex.Service.Respons;
using Xamarin.Forms;

namespace TalsaVex.Utils
{
    /// <summary>
    /// Fills a data grid with customer rows under a header grid: the data grid takes the header's
    /// column widths, and each row shows Name, Status, Tgl Status and a Detail button. The button
    /// runs actionBtnClicked with "detail:" + Kode.
    /// </summary>
    public class GridItem
    {
        Grid gridData;

        public Command actionBtnClicked;

        public GridItem(Grid data, Grid header)
        {
            gridData = data;
            // A new GridItem starts from an empty grid, so a reload never stacks rows.
            gridData.Children.Clear();
            gridData.RowDefinitions.Clear();
            gridData.ColumnDefinitions.Clear();
            foreach (ColumnDefinition cl in header.ColumnDefinitions)
            {
                gridData.ColumnDefinitions.Add(new ColumnDefinition { Width = cl.Width });
            }
        }

        public void AddRowData(Customer data, int row)
        {
            gridData.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            AddCell(CreateText(data.Nama), 0, row);
            AddCell(CreateText(data.Status), 1, row);
            AddCell(CreateText(data.FormatedTglStatus), 2, row);

            Button btn = new Button
            {
                Text = "Detail",
                TextColor = Color.Black
            };
            string kode = data.Kode;
            btn.Clicked += (s, e) => actionBtnClicked?.Execute("detail:" + kode);
            AddCell(btn, 3, row);
        }

        void AddCell(View view, int column, int row)
        {
            gridData.Children.Add(view, column, row);
            gridData.Children.Add(new BoxView
            {
                BackgroundColor = Color.DarkSlateGray,
                WidthRequest = 1,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand
            }, column, row);
            gridData.Children.Add(new BoxView
            {
                BackgroundColor = Color.DarkSlateGray,
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            }, column, row);
        }

        Label CreateText(string text)
        {
            return new Label
            {
                Text = text,
                Margin = new Thickness(10, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black
            };
        }
    }
}
