/*
 * On Start, hides the window manager's loading window and resumes the game through the time addon.
 * Both addons are looked up by token from the GameApp singleton.
 */
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.App;
using GameLibrary.OnLine.Time.Addons;
using UnityEngine;
using GameLibrary.Core.Utils;

namespace GameLibrary.Core.UI.Windows.Utils
{
    public class HideLoadingWindow : MonoBehaviour
    {
        private void Start()
        {
            var uiAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
            var timerAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(TimeManagerBackendAddon.ADDON_TOKEN) as TimeManagerBackendAddon;

            // Returning here also skips resuming the game when the UI addon is missing.
            if(uiAddon == null )
            {
                return;
            }

            uiAddon.WindowManager.HideLoading();
            uiAddon.WindowManager.HideLoading();

            if(timerAddon == null )
            {
                return;
            }

            // Passes true, whereas LoadingWindowViewController resumes with false.
            timerAddon.ResumeGame(true);
        }
    }
}
