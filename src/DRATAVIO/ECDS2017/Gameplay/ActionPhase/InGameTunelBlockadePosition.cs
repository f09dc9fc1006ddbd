/*
 * At Start, when the current save slot does not own the zone of Location, spawns the blocker
 * prefab as a child of PositionToSpawnBlocker. It resets the local transform so the blocker sits
 * exactly on that anchor, then hands Location to the blocker's InGameTunnelBlocker so its popup
 * knows which zone is locked.
 */
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using UnityEngine;
using UnityEngine.Serialization;

namespace DRATAVIO.ECDS2017.Gameplay.ActionPhase
{
	public class InGameTunelBlockadePosition : MonoBehaviour
	{
		public SpawnLocation Location;
		
		/// <summary>
		/// FormerlySerializedAs keeps values saved under the old field name after the rename.
		/// </summary>
		[FormerlySerializedAs("positionToSpawnPanel")]
		public Transform PositionToSpawnBlocker;
		[FormerlySerializedAs("PanelPrefab")]
		public GameObject TunelBlockerPrefab;
		
		private void Start()
		{
			ECDS2017Slot currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
			if (!currentSlot.GetZoneData(Location.ZoneId).Owned.StoredValue)
			{
				GameObject objTunelBlocker = Instantiate(TunelBlockerPrefab, PositionToSpawnBlocker);
				objTunelBlocker.transform.localPosition = Vector3.zero;
				objTunelBlocker.transform.localScale = Vector3.one;
				objTunelBlocker.transform.localEulerAngles = Vector3.zero;
				// The prefab must carry an InGameTunnelBlocker, otherwise GetComponent returns
				// null and the next line throws.
				InGameTunnelBlocker blocker = objTunelBlocker.GetComponent<InGameTunnelBlocker>();
		
				blocker.Location = Location;
			}
		}
	}
}
