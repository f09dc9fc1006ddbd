/*
 * When its object starts, asks the UI addon's window manager to navigate to the configured window
 * with the ExecuteWhenReady priority.
 */
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;

using UnityEngine;
using UnityEngine.UI;

using GameApp = GameLibrary.Core.App.GameApp;
using Debug = GameLibrary.Core.Debug.Debug;


namespace DRATAVIO.ECDS2017.UI.Utils
{
    public class AutoLoadWindow : MonoBehaviour
    {
        #region Public Inspector Variables

        public GameLibrary.Core.UI.Windows.Database.WindowId WindowId;
        public bool AllowReuseWindow;

        #endregion

        #region Monobehaviour Methods

        void Start()
        {
            GameLibrary.Core.UI.Addons.UIBackendAddon uiAddon = null;
            // Nothing happens, and nothing is logged, when the app instance is invalid, WindowId
            // is None or the UI addon can't be found.
            if (Singleton<GameApp>.IsInstanceValid)
            {
                if (WindowId != GameLibrary.Core.UI.Windows.Database.WindowId.None)
                {
                    uiAddon = Singleton<GameApp>.Instance.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(GameLibrary.Core.UI.Addons.UIBackendAddon.ADDON_TOKEN) as GameLibrary.Core.UI.Addons.UIBackendAddon;
                    if (uiAddon != null)
                    {
                        // AllowReuseWindow is passed through unchanged; no extra navigation data
                        // is supplied.
                        uiAddon.WindowManager.NavigateTo(WindowId, null, AllowReuseWindow, GameLibrary.Core.UI.Windows.Controller.NavigationActionPriority.ExecuteWhenReady);
                    }
                }
            }
        }
        #endregion
    }
}
