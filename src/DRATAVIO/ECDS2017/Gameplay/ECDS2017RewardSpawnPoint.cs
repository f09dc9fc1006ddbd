/*
 * Extends the library reward spawn point so that picking up a reward hides its visuals and sends
 * an item-collected analytics event.
 */
using GameLibrary.Gameplay.Rewards;
using UnityEngine;
using DRATAVIO.ECDS2017.Analytics.Data;

namespace DRATAVIO.ECDS2017.Gameplay
{
    public class ECDS2017RewardSpawnPoint : RewardSpawnPoint
    {
        public GameObject Visuals;

        protected override void OnPickUp()
        {
            Visuals.SetActive(false);
            new ItemCollectedAnalyticsAction(this).Send();
        }
    }
}
