using System;
using System.Collections.Generic;
using GameLibrary.Core.UI.Windows.Animation.Model;
using GameLibrary.Core.UI.Windows.Controller;
using UnityEngine;

namespace GameLibrary.Core.UI.Windows.Database
{
    // ----------------------------------------------------
    // Definition of the database
    // ----------------------------------------------------
    // The database is composed by multiple smaller databases.
    // Example: GameWindowDatabase, GameLanguagesDatabase.
    // The smaller encapsulates a specific part of the game.
    //
    // For learning purpose the WindowData has been introduced,
    // this ususally needs to be converted in your own way.
    // ----------------------------------------------------

    /// <summary>
    /// This class defines a description of a window (i.e. window id, window prefab path, animations, etc.)
    /// </summary>
    [Serializable]
    public class WindowData
    {
        public WindowType WindowType;
        public string PrefabPath;
        public WindowId WindowId;
        public int Level;
        public bool CantGoBack;
        public bool ClearHistory;
        public bool ResetAtHide;
        public int Priority;
        public bool CanBeDismissed;
        public NavigationQueueAction NavigationQueueAction;
        public string Effect;

        public List<GUIAnimation> Animations = new List<GUIAnimation>();
        public List<WindowId> Connections;
        public List<WindowId> SpecificPreload = new List<WindowId>();
        public List<WindowId> AllowedWindows = new List<WindowId>();
        public List<WindowId> ForbiddenWindows = new List<WindowId>();

        /// <summary>
        /// Create an instance of this class
        /// </summary>
        /// <param name="_windowType">Window type</param>
        /// <param name="_prefabPath">Prefab path</param>
        /// <param name="_windowId">Window ID</param>
        /// <param name="_animations">Associated animations</param>
        /// <param name="_connections">Connections with other windows</param>
        /// <param name="_level">Window level</param>
        /// <param name="_cantGoBack">Specifies if the window can be closed using the Android backward button</param>
        /// <param name="_clearHistory">Specifies if the window clear the history</param>
        /// <param name="_resetAtHide">Specifies if the window need to reset his internal status after closing</param>
        /// <param name="_specificPreload">Windows that needs to be preloaded when this one is shown</param>
        /// <param name="_priority">Window priority</param>
        /// <param name="_canBeDismissed">Specifies if the window can be dismissed</param>
        /// <param name="_allowedWindows">Allowed windows to connect with this one</param>
        /// <param name="_forbiddenWindows">Windows that cannot be connect with this one</param>
        /// <param name="_navigationQueueAction">Specifies what to do when closing this windows</param>
        /// <param name="_effect">Specifies the window effect configuration</param>
        public WindowData(WindowType _windowType, string _prefabPath, WindowId _windowId,
            List<GUIAnimation> _animations, List<WindowId> _connections, int _level, bool _cantGoBack,
            bool _clearHistory, bool _resetAtHide, List<WindowId> _specificPreload, int _priority,
            bool _canBeDismissed, List<WindowId> _allowedWindows, List<WindowId> _forbiddenWindows,
            NavigationQueueAction _navigationQueueAction, string _effect)
        {
            WindowType = _windowType;
            PrefabPath = _prefabPath;
            WindowId = _windowId;
            Animations = _animations;
            Connections = _connections;
            Level = _level;
            CantGoBack = _cantGoBack;
            ClearHistory = _clearHistory;
            ResetAtHide = _resetAtHide;
            SpecificPreload = _specificPreload;
            Priority = _priority;
            CanBeDismissed = _canBeDismissed;
            AllowedWindows = _allowedWindows;
            ForbiddenWindows = _forbiddenWindows;
            NavigationQueueAction = _navigationQueueAction;
            Effect = _effect;
        }
    }
}
