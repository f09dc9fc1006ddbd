/*
 * Single-selection UI list of the current user's reward unlocker slots. The nested cache finds the
 * reward addon's user data when it is built and passes its RewardUnlockerSlots array to the base
 * list as local data. Duplicates are matched by reference and removal reports failure in every
 * case, so rows change only when those slots change.
 */
namespace GameLibrary.Gameplay.Rewards.UI.Windows.Components
{
    using SaveGame.Data;
    using GameLibrary.Core.App;
    using GameLibrary.Core.Utils;
    using GameLibrary.Core.Addons;
    using GameLibrary.Core.Addons.Utils;
    using GameLibrary.Core.UI.Windows.Utils;

    using UnityEngine;

    using System;

    using Addons.Data;

    public class RewardUnlockerList : ProxySelectableList<RewardUnlocker>
    {
        public override bool AllowMultiSelection { get { return false; } }

        protected override CacheList<RewardUnlocker> CreateCachedItemList(Addon theAddon)
        {
            return new CachedRewardUnlockerList(m_theAddon);
        }

        protected override ProxyListItem<RewardUnlocker> GetProxyComponent(GameObject go)
        {
            // Each row prefab must carry a RewardUnlockerProxy, otherwise GetComponent returns
            // null.
            return go.GetComponent<RewardUnlockerProxy>();
        }

        /// <summary>
        /// No item is selected by default.
        /// </summary>
        protected override void SelectDefaultItems()
        {

        }

        sealed class CachedRewardUnlockerList : CacheList<RewardUnlocker>
        {
            RewardAddonUserData  m_theRewardUserData;

            public CachedRewardUnlockerList(Addon owner) : base(owner){
                // The user data is looked up only here, so every later PopulateListImpl call reads
                // this same instance.
                m_theRewardUserData = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetAddonData(Addons.RewardBackendAddon.ADDON_TOKEN) as RewardAddonUserData;
            }

            protected override bool DataIsLocal
            {
                get
                {
                    return true;
                }
            }
            protected override void PopulateListImpl(Action<RewardUnlocker[]> callback)
            {
                callback(m_theRewardUserData.RewardUnlockerSlots);
            }
            protected override bool IsDuplicatedImpl(RewardUnlocker newItem, RewardUnlocker oldItem)
            {
                return newItem == oldItem;
            }
            /// <summary>
            /// Removal is refused here; slots are emptied through the user data instead.
            /// </summary>
            protected override void RemoveImpl(RewardUnlocker oldItem, Action<bool> callback)
            {
                callback(false);
            }
        }
    }
}
