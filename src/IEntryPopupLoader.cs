namespace TalsaVex
{
    /// <summary>
    /// Shows an EntryPopup on the platform; EntryPopup.Show finds it through DependencyService.
    /// </summary>
    public interface IEntryPopupLoader
    {
        void ShowPopup(EntryPopup popup);
    }
}
