/*
 * Window model that places itself in a navigation graph by Level. Connections are links to other
 * navigation windows. A connection whose Level is less than or equal to this window's counts as a
 * back window, and one whose Level is greater than or equal counts toward branching. The
 * back-navigation queries all derive from GetBackWindows, sorted by descending level.
 * CanReturnToPreviousWindow checks the UI backend's window history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.Utils;

namespace GameLibrary.Core.UI.Windows.WindowModel
{
    [Serializable]
    public class NavigationWindow : Window
    {
        /// <summary>
        /// Filled through AddConnection and excluded from serialization.
        /// </summary>
        [NonSerialized]
        private List<NavigationWindow> m_connectedWindows = new List<NavigationWindow>();
        
        internal NavigationWindow(WindowData _windowData) : base(_windowData)
        {
            Level = _windowData.Level;
            CantGoBack = _windowData.CantGoBack;
            ClearHistory = _windowData.ClearHistory;
            SpecificPreload = _windowData.SpecificPreload;
        }

        public int Level { get; private set; }

        public bool CantGoBack { get; private set; }

        public bool ClearHistory { get; private set; }

        public List<WindowId> SpecificPreload { get; private set; }

        public List<NavigationWindow> ConnectedWindows
        {
            get
            {
                return m_connectedWindows;
            }

            private set
            {
                m_connectedWindows = value;
            }
        }

        public bool CanReturnToPreviousWindow
        {
            get
            {
                if (Singleton<GameApp>.IsInstanceValid)
                {
                    UIBackendAddon theAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
                    if (theAddon != null)
                    {
                        // True only when going back is allowed, the history holds at least two
                        // entries, and the entry at index 1 is one of this window's connections.
                        return (CantGoBack == false) && theAddon.WindowManager.WindowHistory.Count > 1 && m_connectedWindows.Any(navigationWindow => navigationWindow.WindowId == theAddon.WindowManager.WindowHistory[1]);
                    }
                }

                return false;
            }
        }

        internal void AddConnection(NavigationWindow _connectedWindow)
        {
            ConnectedWindows.Add(_connectedWindow);
        }

        internal void ReorderConnectedWindows()
        {
            // Replaces the list with a new one sorted by descending Level. OrderByDescending is
            // stable, so equal levels keep their insertion order.
            ConnectedWindows = ConnectedWindows.OrderByDescending(w => w.Level).ToList();
        }

        internal bool IsConnectedTo(NavigationWindow _window)
        {
            return ConnectedWindows.Contains(_window);
        }

        internal bool BranchesFlow()
        {
            // Counts connections at this level or higher. For Level 2 with connections at levels
            // 3, 2 and 1, the count is 2, so the window branches.
            int count = ConnectedWindows.OrderByDescending(w => w.Level).Count(window => window.Level >= Level);

            return count >= 2;
        }

        internal List<WindowId> GetInmediateBackWindows()
        {
            // Returns null, not an empty list, when there are no back windows.
            if (GetBackWindows().Count != 0)
            {
                // The first back window has the highest back level. For Level 4 with connections
                // at 5, 2, 2 and 1, the threshold is 2 and both level-2 ids are returned.
                int levelThreshold = GetBackWindows()[0].Level;
                return GetBackWindows().Where(backWindow => backWindow.Level == levelThreshold).Select(backWindow => backWindow.WindowId).ToList();
            }

            return null;
        }

        internal List<WindowId> GetBackWindowsId()
        {
            return GetBackWindows().Select(window => window.WindowId).ToList();
        }

        internal WindowId GetBackWindowByHistory(List<NavigationWindow> _history)
        {
            // If this window is absent, the index is -1, and Math.Max starts the scan at the
            // beginning of the history.
            int myIndexInHistory = _history.FindLastIndex(window => window.WindowId == WindowId);

            // Takes the first back window found at or after this window's last appearance in the
            // history.
            for (int i = Math.Max(myIndexInHistory, 0); i < _history.Count; i++)
            {
                WindowId backWindow = _history[i].WindowId;
                if (GetBackWindows().Any(navigationWindow => navigationWindow.WindowId == backWindow))
                {
                    return backWindow;
                }
            }

            // Fallback when no back window follows this window: the highest-level back window
            // anywhere in the history, or WindowId.None if the history holds none.
            List<NavigationWindow> possibleBackWindows = _history.Where(windowHistory => IsBackWindow(windowHistory.WindowId)).ToList();

            possibleBackWindows = possibleBackWindows.OrderByDescending(w => w.Level).ToList();

            return possibleBackWindows.Count != 0 ? possibleBackWindows[0].WindowId : WindowId.None;
        }

        private List<NavigationWindow> GetBackWindows()
        {
            // Same-level connections are included here, so they count both as back windows and
            // toward BranchesFlow.
            List<NavigationWindow> backWindows = ConnectedWindows.Where(window => window.Level <= Level).ToList();
            if (backWindows.Count != 0)
            {
                backWindows = backWindows.OrderByDescending(w => w.Level).ToList();
            }

            return backWindows;
        }

        private bool IsBackWindow(WindowId _windowToCheck)
        {
            return GetBackWindows().Any(window => window.WindowId == _windowToCheck);
        }
    }
}
