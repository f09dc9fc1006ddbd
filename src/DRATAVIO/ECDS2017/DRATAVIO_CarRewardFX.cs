/*
 * Plays every particle system in ItemFX whenever the reward addon raises its pick-up event.
 * OnEnable fetches the RewardBackendAddon from the GameApp singleton by its token and subscribes
 * to its config's OnPickUpEvent. OnDisable unsubscribes and drops the reference, so each enable
 * and disable pair adds and removes one listener.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017
{
    using GameLibrary.Core.Utils;
    using GameLibrary.Gameplay.Rewards.Addons;
    using GameLibrary.Gameplay.Rewards.Addons.Config;
    using GameLibrary.Gameplay.Rewards.SaveGame.Data;

    public class DRATAVIO_CarRewardFX : MonoBehaviour
    {
        public ParticleSystem[] ItemFX;

        private RewardBackendAddonConfig m_theRewardAddonConfig;
        private RewardAddonUserData m_theRewardUserData;

        void OnEnable()
        {
            GameLibrary.Core.App.GameApp app = Singleton<GameLibrary.Core.App.GameApp>.Instance;
            RewardBackendAddon addon = app.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(RewardBackendAddon.ADDON_TOKEN) as RewardBackendAddon;
            m_theRewardAddonConfig = addon.AddonConfig as RewardBackendAddonConfig;
            m_theRewardAddonConfig.OnPickUpEvent.AddListener(this.OnPickUpEventHandler);
        }

        void OnDisable()
        {
            // Skipped when no config was stored, so disabling without a subscription does nothing.
            if (m_theRewardAddonConfig != null)
            {
                m_theRewardAddonConfig.OnPickUpEvent.RemoveListener(this.OnPickUpEventHandler);
                m_theRewardAddonConfig = null;
            }
        }

        private void OnPickUpEventHandler()
        {
            int partilceSystemsCount = ItemFX.Length;

            for (int i = 0; i < partilceSystemsCount; i++)
            {
                ItemFX[i].Play();
            }
        }
    }
}
