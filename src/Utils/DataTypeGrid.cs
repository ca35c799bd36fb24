namespace TalsaVex.Utils
{
    /// <summary>
    /// Values for DataGridColumn.type used by PageUtamaDetail; the same numbers as TypeCell.
    /// </summary>
    public class DataTypeGrid
    {
        public const int TYPE_BUTTON = TypeCell.Button;
        public const int TYPE_PHONE = TypeCell.TextClicked;
    }
}
