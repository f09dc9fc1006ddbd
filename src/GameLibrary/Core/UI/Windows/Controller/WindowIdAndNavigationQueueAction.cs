/*
 * Serializable pair of a window id and a navigation queue action. Public fields let it be
 * serialized as part of a Unity object.
 */
using GameLibrary.Core.UI.Windows.Database;

namespace GameLibrary.Core.UI.Windows.Controller
{
    [System.Serializable]
    public class WindowIdAndNavigationQueueAction
    {
        public WindowId            WindowId;
        public NavigationQueueAction QueueAction;

        public WindowIdAndNavigationQueueAction(WindowId _windowId, NavigationQueueAction _queueAction)
        {
            WindowId    = _windowId;
            QueueAction = _queueAction;
        }
    }
}
