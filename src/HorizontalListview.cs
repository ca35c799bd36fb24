using System.Collections;
using System.Collections.Generic;
using TalsaVex.Utils;
using Xamarin.Forms;

namespace TalsaVex
{
    /// <summary>
    /// A ScrollView that lays out one ItemTemplate per item of ItemsSource in a vertical stack, so
    /// wide rows scroll both ways. Render must be called after ItemsSource changes.
    /// </summary>
    public class HorizontalListview : ScrollView
    {
        List<DataGridColumn> columns;
        bool isRow = true;

        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        /// <summary>
        /// Builds the rows again with the columns of the last Render call.
        /// </summary>
        public void Render()
        {
            Render(columns, isRow);
        }

        /// <summary>
        /// With columns given, each DataGrid row cell (isRow) or footer cell (!isRow) is laid out
        /// with them.
        /// </summary>
        public void Render(List<DataGridColumn> columns, bool isRow)
        {
            this.columns = columns;
            this.isRow = isRow;
            StackLayout layout = new StackLayout { Spacing = 0 };
            if (ItemsSource != null && ItemTemplate != null)
            {
                foreach (var item in ItemsSource)
                {
                    object content = ItemTemplate.CreateContent();
                    if (columns != null)
                    {
                        if (isRow && content is DataGrid.AdapterDataGrid row)
                        {
                            row.AddColumn(columns);
                        }
                        else if (!isRow && content is DataGrid.AdapterFooterGrid footer)
                        {
                            footer.AddColumn(columns);
                        }
                    }
                    View view = content is ViewCell cell ? cell.View : content as View;
                    if (view == null)
                    {
                        continue;
                    }
                    layout.Children.Add(view);
                    if (content is Cell itemCell)
                    {
                        itemCell.BindingContext = item;
                    }
                    view.BindingContext = item;
                }
            }
            Content = layout;
        }
    }
}
