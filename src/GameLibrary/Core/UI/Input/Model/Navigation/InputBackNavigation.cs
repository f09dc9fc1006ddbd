/*
 * Handles back navigation. Action closes the current popup if one is open, and otherwise asks the
 * WindowManager to go back. Update also reacts to Escape: with no popup open and CloseAppWindowId
 * set, it navigates to that window instead of going back.
 */
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Input.Controller;
using GameLibrary.Core.UI.Input.Extension;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.Utils;
using UnityEngine;

namespace GameLibrary.Core.UI.Input.Model.Navigation
{
    public class InputBackNavigation : GUIInput
    {
        [Header("Android Physical Back")]
        public WindowId CloseAppWindowId;
        public WindowConfiguration WindowConfiguration;
        public bool AllowReuseWindow;
        public NavigationActionPriority Priority;

        public override void Action()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                // Both branches pass ExecuteIfReady. The Priority field is used only for the
                // CloseAppWindowId navigation in Update.
                if (m_windowMgr.CurrentPopup == null)
                {
                    m_windowMgr.Back(false, NavigationActionPriority.ExecuteIfReady);
                }
                else
                {
                    m_windowMgr.ClosePopup(m_windowMgr.CurrentPopup.WindowId, NavigationActionPriority.ExecuteIfReady);
                }
            }
        }

        private void Update()
        {
            // Escape is ignored until the WindowManager is initialized and ready, and while the
            // button is not interactable. This path calls Action directly instead of going through
            // the InputManager.
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape) && Singleton<GameApp>.IsInstanceValid
                && m_windowMgr.Initialized && m_windowMgr.IsReady && m_button.interactable)
            {
                var activePopup = m_windowMgr.CurrentPopup;

                if (null == activePopup && CloseAppWindowId != WindowId.None)
                {
                    if (WindowConfiguration == null)
                    {
                        // Built once and kept in the field, so later presses reuse this dialog
                        // configuration.
                        WindowConfiguration = new WindowConfiguration {Context = WindowContext.Dialog_QuitApp};
                    }

                    m_windowMgr.NavigateTo(CloseAppWindowId, WindowConfiguration, AllowReuseWindow, Priority);
                }
                else
                {
                    Action();
                }
            }
        }
    }
}
