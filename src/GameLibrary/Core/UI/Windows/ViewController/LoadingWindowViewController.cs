/*
 * Pauses the game through the time addon while a loading window is shown and resumes it when the
 * window is hidden. The cached addon reference records that this window paused the game. A second
 * OnShow therefore does not pause again, and OnHide resumes only after a pause this window made.
 */
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.OnLine.Time.Addons;
using UnityEngine;
using GameLibrary.Core.Utils;

namespace GameLibrary.Core.UI.Windows.ViewController
{
    public abstract class LoadingWindowViewController : WindowViewController
    {
        private TimeManagerBackendAddon m_timeAddon;

        protected override void OnShow()
        {
            base.OnShow();

            // Pause the game
            if ( m_timeAddon == null && Singleton<GameApp>.IsInstanceValid )
            { 
                m_timeAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(TimeManagerBackendAddon.ADDON_TOKEN) as TimeManagerBackendAddon;
                if (m_timeAddon != null)
                {
                    m_timeAddon.PauseGame();
                }
            }

        }

        protected override void OnHide()
        {
            // Resume the game
            if ( m_timeAddon != null )
            { 
                m_timeAddon.ResumeGame(false);
                // Clearing the reference lets the next OnShow look up the addon and pause again.
                m_timeAddon = null;
            }

            base.OnHide();
        }
    }
}
