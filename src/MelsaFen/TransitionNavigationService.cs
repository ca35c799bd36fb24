namespace MelsaFen
{
    /// <summary>
    /// The navigation service App.NavigationService hands out; nothing in the app calls into it
    /// yet.
    /// </summary>
    public class TransitionNavigationService
    {
    }
}
