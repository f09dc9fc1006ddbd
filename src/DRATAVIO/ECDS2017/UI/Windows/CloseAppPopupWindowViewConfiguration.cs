/*
 * Sets up the quit-app confirmation as a two-button dialog popup. The constructor marks it as the
 * quit dialog, turns on the warning icon, and wires the left button to quit the application and
 * the right one to close the popup. DoTranslateImpl fills in the translated title, body and Yes/No
 * labels. Both handlers are static, so they act on the application and the window manager rather
 * than on this configuration.
 */
using UnityEngine;
using UnityEngine.Events;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.Utils;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    /// <summary>
    /// Window view configuration for Close App Popup.
    /// </summary>
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/UI/Window Configuration/Close App Popup")]
    public class CloseAppPopupWindowViewConfiguration : DialogPopupVariant3WindowViewConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CloseAppPopupWindowViewConfiguration"/> class.
        /// </summary>
        public CloseAppPopupWindowViewConfiguration() : base()
        {
            this.Context = WindowContext.Dialog_QuitApp;

            this.ShowWarningIcon = true;

            this.OnLeftButtonClickEvent.AddListener(CloseApp);
            this.OnRightButtonClickEvent.AddListener(Back);
        }

        /// <summary>
        /// Removes the button listeners.
        /// </summary>
        private void Terminate()
        {
           this.OnLeftButtonClickEvent.RemoveListener(CloseApp);
           this.OnRightButtonClickEvent.RemoveListener(Back);
        }
    
        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            this.Title = this.m_translationMgr.GetString("STR_EXIT_GAME_HEADER");
            this.Message = this.m_translationMgr.GetString("STR_EXIT_GAME_BODY");

            // The Yes label goes on the left button, which the constructor bound to CloseApp, and
            // No goes on the right button, which is bound to Back.
            this.NormalLeftButtonText = this.m_translationMgr.GetString("STR_YES");
            this.NormalRightButtonText = this.m_translationMgr.GetString("STR_NO");
        }

        private static void CloseApp()
        {
            Application.Quit();
        }

        private static void Back()
        {
            // Without a live GameApp there is no UI addon to reach, so the click does nothing.
            if (!GameApp.IsInstanceValid)
            {
                return;
            }

            UIBackendAddon uiAddon = GameApp.Instance.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
            if (uiAddon != null)
            {
                uiAddon.WindowManager.ClosePopup(WindowId.DialogPopup, NavigationActionPriority.ExecuteIfReady);
            }
        }
    }
}
