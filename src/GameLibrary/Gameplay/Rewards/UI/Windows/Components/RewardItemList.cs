/*
 * Lists the current user's reward inventory slots for the selection UI. The cached list reads the
 * reward addon's user data once when built and hands its slot array over as it is, with single
 * selection and no removal.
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

    /// <summary>
    /// The collected boxes waiting in the user's reward inventory (empty slots are null items).
    /// </summary>
    public class RewardItemList : ProxySelectableList<RewardItem>
    {
        public override bool AllowMultiSelection { get { return false; } }

        protected override CacheList<RewardItem> CreateCachedItemList(Addon theAddon)
        {
            return new CachedRewardItemList(m_theAddon);
        }

        protected override ProxyListItem<RewardItem> GetProxyComponent(GameObject go)
        {
            return go.GetComponent<RewardItemProxy>();
        }

        protected override void SelectDefaultItems()
        {

        }

        sealed class CachedRewardItemList : CacheList<RewardItem>
        {
            RewardAddonUserData m_theRewardUserData;

            public CachedRewardItemList(Addon owner) : base(owner)
            {
                // This is read once at construction, so the list follows the user who was current
                // at that time. The as cast gives null when the data is missing or of another
                // class.
                m_theRewardUserData = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetAddonData(Addons.RewardBackendAddon.ADDON_TOKEN) as RewardAddonUserData;
            }

            protected override bool DataIsLocal
            {
                get
                {
                    return true;
                }
            }
            protected override void PopulateListImpl(Action<RewardItem[]> callback)
            {
                // The inventory array is handed over directly and synchronously, empty slots
                // included.
                callback(m_theRewardUserData.RewardInventorySlots);
            }
            protected override bool IsDuplicatedImpl(RewardItem newItem, RewardItem oldItem)
            {
                return newItem == oldItem;
            }
            protected override void RemoveImpl(RewardItem oldItem, Action<bool> callback)
            {
                // Removal is always reported as failed, and nothing is taken out.
                callback(false);
            }
        }
    }
}
