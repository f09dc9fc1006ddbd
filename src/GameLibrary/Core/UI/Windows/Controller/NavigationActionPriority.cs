/*
 * Whether a navigation runs only if it is ready now, or waits until it is ready.
 */
namespace GameLibrary.Core.UI.Windows.Controller
{
    public enum NavigationActionPriority
    {
        ExecuteIfReady,
        ExecuteWhenReady
    }
}
