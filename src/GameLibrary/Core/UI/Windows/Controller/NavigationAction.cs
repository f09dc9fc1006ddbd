/*
 * Kinds of window navigation: go to a window, go back, or close a popup.
 */
namespace GameLibrary.Core.UI.Windows.Controller
{
    public enum NavigationAction
    {
        NavigateTo,
        Back,
        ClosePopup
    }
}
