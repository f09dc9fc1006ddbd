/*
 * Chooses whether a navigation request is discarded or enqueued.
 */
namespace GameLibrary.Core.UI.Windows.Controller
{
    public enum NavigationQueueAction
    {
        Discard,
        Enqueue
    }
}
