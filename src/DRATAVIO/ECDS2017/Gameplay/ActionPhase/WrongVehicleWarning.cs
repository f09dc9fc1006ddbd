/*
 * Warns the player with the B39 invalid-vehicle window when they enter this trigger in a car whose
 * class is not OFFROAD. Entering in an offroad car instead disables this trigger's collider.
 * Because m_configuration is static, all warning zones share one popup: while it is open, entering
 * another zone shows nothing, and leaving any of them closes it.
 */
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.UI.Windows;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Gameplay.Tweaks.Addons;
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.ActionPhase
{
	[RequireComponent(typeof(BoxCollider))]
	public class WrongVehicleWarning : MonoBehaviour
	{
		/// <summary>
		/// Static, so this flag is shared by every WrongVehicleWarning instance, not kept per zone.
		/// </summary>
		private static B39_InGameInvalidVehicleWindowConfiguration m_configuration = null;

		private void OnTriggerEnter(Collider _other)
        {
        	if (m_configuration != null || !IsPlayer(_other))
                return;

            var gameApp = GameApp.Instance;

            var tweaksAddon = gameApp.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
            // Without the tweaks addon the car class cannot be checked, so nothing happens.
            if (tweaksAddon != null)
            {
                var tweaksData = (ECDS2017TweaksData)tweaksAddon.Data;
                var carData = gameApp.UserMgr.GetCurrentUser.GetCurrentSlot<SaveGame.Data.ECDS2017Slot>().CurrentCarData;
                
                if (tweaksData.GetCarClassFromCarId(carData.CarType) == CarClassType.OFFROAD)
                {
                    // Nothing here re-enables the collider, so this zone stops firing for the rest
                    // of its lifetime once an offroad car has entered.
                    GetComponent<BoxCollider>().enabled = false;
                    return;
                }

                var uiAddon = gameApp.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
                if (uiAddon != null)
                {
	                m_configuration = ScriptableObject.CreateInstance<B39_InGameInvalidVehicleWindowConfiguration>();

	                uiAddon.WindowManager.NavigateTo(WindowId.B39_InGameInvalidVehicle, m_configuration, false, NavigationActionPriority.ExecuteIfReady);
                }
            }
        }

        private void OnDestroy()
        {
            // the level unloads while the car is inside: the next level's warnings show again
            m_configuration = null;
        }

        /// <summary>
        /// Since the configuration is shared, a player leaving any warning trigger closes the
        /// popup, even one opened by a different zone.
        /// </summary>
        private void OnTriggerExit(Collider _other)
        {
			if (m_configuration != null && IsPlayer(_other))
			{
				m_configuration.ClosePopup();
				m_configuration = null;
			}
        }

		private static bool IsPlayer(Collider _other)
		{
			return (_other.gameObject.layer == LayerMask.NameToLayer("Player"));
		}
    }
}
