using System.Collections.Generic;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Gameplay.Rewards;
using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Config;
using GameLibrary.Gameplay.Tweaks.Addons;
using GameLibrary.Gameplay.Tweaks.Data;
using GameLibrary.OnLine.Analytics.Addons.Interfaces;

namespace GameLibrary.OnLine.Analytics.Addons.Data
{
    /// <summary>
    /// A game event for the analytics: its name and its parameters, computed when it is sent
    /// </summary>
    public abstract class AnalyticsAction
    {
        protected AnalyticsAction()
        {
        }

        protected abstract string EventName { get; }

        protected abstract Dictionary<string, object> ComputeParams();

        /// <summary>
        /// The game's balance tables, for the events' parameters
        /// </summary>
        protected static TweaksData GetTweaksData()
        {
            var addon = GameApp.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
            return addon == null ? null : addon.Data;
        }

        /// <summary>
        /// The reward addon's spawner, for the events' parameters
        /// </summary>
        protected static RewardSpawner GetRewardSpawner()
        {
            var addon = GameApp.Instance.GetAddon<IBackendAddon>(RewardBackendAddon.ADDON_TOKEN) as RewardBackendAddon;
            return addon == null ? null : ((RewardBackendAddonConfig)addon.AddonConfig).SpawnManager;
        }

        /// <summary>
        /// Sends the event through every analytics addon of the app
        /// </summary>
        public void Send()
        {
            if (!GameApp.IsInstanceValid)
                return;
            var parameters = ComputeParams();
            foreach (var addon in GameApp.Instance.GetAddons<IAnalyticsAddon>())
                addon.SendEvent(EventName, parameters);
        }
    }
}
