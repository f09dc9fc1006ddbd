/*
 * An unlocker list that passes the shared box opener to each row's ECDS2017RewardUnlockerProxy
 * when the row component is fetched.
 */
using GameLibrary.Core.UI.Windows.Utils;
using GameLibrary.Gameplay.Rewards.Addons.Data;
using GameLibrary.Gameplay.Rewards.UI.Windows.Components;
using UnityEngine;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.B01_Rewards
{
    public class ECDS2017RewardUnlockerList : RewardUnlockerList
    {
        public BoxOpenerProxy               RewardOpenerProxy;

        protected override ProxyListItem<RewardUnlocker> GetProxyComponent(GameObject _go)
        {
            // Each row prefab must carry an ECDS2017RewardUnlockerProxy component.
            var proxy                   = _go.GetComponent<ECDS2017RewardUnlockerProxy>();
            proxy.RewardOpenerProxy     = RewardOpenerProxy;

            return proxy;
        }
    }
}
