/*
 * Records zone changes on the current save slot: SetCurrentZone writes ZoneType into the slot and
 * sends a zone-changed analytics action, but only when the game app instance is valid and the zone
 * actually differs.
 */
using DRATAVIO.ECDS2017.Analytics.Data;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using UnityEngine;

namespace DRATAVIO.ECDS2017.Analytics
{
	public class SetZoneOnSlot : MonoBehaviour
	{
		public ZoneType ZoneType;


		public void SetCurrentZone()
		{
			if (Singleton<GameApp>.IsInstanceValid)
			{
				var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
				if (currentSlot.CurrenZone != ZoneType)
				{
					// Built before the assignment below so it is created from the previous zone,
					// not the new one.
					var zoneChagedAnalytics = new ZoneChangedAnalyticsAction(currentSlot.CurrenZone);
					currentSlot.CurrenZone = ZoneType;
					
					zoneChagedAnalytics.Send();
				}
			}
		}
	}
}
