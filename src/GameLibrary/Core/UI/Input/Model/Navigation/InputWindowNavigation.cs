/*
 * Navigates to WindowId when clicked, and does nothing if WindowId is None. It can show a loading
 * window first and can postpone the navigation by StartDelay seconds.
 */
using System.Collections;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.Utils;
using GameLibrary.Core.Utils.CustomYields;
using UnityEngine;

namespace GameLibrary.Core.UI.Input.Model.Navigation
{
    public class InputWindowNavigation : GUIInput
    {
        [Header("Target Window")]
        public WindowId WindowId;
        public WindowConfiguration WindowConfiguration;
        public bool AllowReuseWindow;
        public NavigationActionPriority Priority;
        public float StartDelay;
        
        [Header("Loading Window")]
        public bool UseLoadingWindow;
        public WindowConfiguration LoadingWindowConfiguration;

        public override void Action()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                if (WindowId != WindowId.None)
                {
                    if (UseLoadingWindow)
                    {
                        // The loading window is shown at once, before any delay.
                        m_windowMgr.ShowLoading(LoadingWindowConfiguration);
                    }
                    if (StartDelay > 0)
                    {
                        // Runs on the GameApp instance, so the delayed navigation continues even
                        // if this object is disabled. For example, StartDelay 0.5 navigates after
                        // the wait, while 0 or less navigates at once.
                        Singleton<GameApp>.Instance.StartCoroutine(LoadDelayed());
                    }
                    else
                    {
                        m_windowMgr.NavigateTo(WindowId, WindowConfiguration, AllowReuseWindow, Priority);
                    }
                }
            }
        }

        private IEnumerator LoadDelayed()
        {
            yield return new Wait4SecondsRealtime(StartDelay);
            m_windowMgr.NavigateTo(WindowId, WindowConfiguration, AllowReuseWindow, Priority);
        }
    }
}
