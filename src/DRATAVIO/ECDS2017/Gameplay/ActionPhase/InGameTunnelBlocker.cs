/*
 * Shows the B38 zone-locked window while the player is inside this trigger and closes it when they
 * leave. The per-instance m_configuration doubles as the "popup open" flag: it is set on entry and
 * cleared on exit. Location is supplied by InGameTunelBlockadePosition when it spawns the blocker.
 */
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.UI.Windows;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.ActionPhase
{
	[RequireComponent(typeof(BoxCollider))]
	public class InGameTunnelBlocker : MonoBehaviour
	{
		[HideInInspector]
		public SpawnLocation Location;

		private bool m_popUpIsShowing;
		
		private B38_InGameZoneLockedWindowConfiguration m_configuration = null;

		private void OnTriggerEnter(Collider _other)
        {
        	// A non-null configuration means the popup is already open, so re-entering or a second
        	// player collider opens nothing new.
        	if (m_configuration != null || !IsPlayer(_other))
                return;

            var uiAddon = GameApp.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
            // Without the UI addon no configuration is stored, so the next entry tries again.
            if (uiAddon != null)
            {
	            m_configuration = ScriptableObject.CreateInstance<B38_InGameZoneLockedWindowConfiguration>();
	            m_configuration.Location = Location;

	            uiAddon.WindowManager.NavigateTo(WindowId.B38_InGameZoneLocked, m_configuration, false, NavigationActionPriority.ExecuteIfReady);
            }

        }
		private void OnTriggerExit(Collider _other)
		{
			if (m_configuration != null && IsPlayer(_other))
			{
				m_configuration.ClosePopup();
				m_configuration = null;
			}
		}

		private bool IsPlayer(Collider _other)
		{
			// The player is recognised by the layer named "Player"; if that layer does not exist,
			// NameToLayer returns -1 and nothing matches.
			return (_other.gameObject.layer == LayerMask.NameToLayer("Player"));
		}
	}
}
