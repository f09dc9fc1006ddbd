/*
 * Each OnClick call sends an incentivized-video analytics action tagged with the inspector-set
 * Location.
 */
using DRATAVIO.ECDS2017.Analytics.Data;
using UnityEngine;

namespace DRATAVIO.ECDS2017.Analytics
{
	public class WatchVideoFireAnalytics : MonoBehaviour
	{
		public string Location;


		public void OnClick()
		{
			new IncentivizedVideoAnalyticsAction(Location).Send();
		}
	}
}
