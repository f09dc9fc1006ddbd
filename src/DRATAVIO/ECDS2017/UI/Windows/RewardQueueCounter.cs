/*
 * Keeps a badge showing how many rewards are pending for the current user. On enable it finds the
 * reward addon config, subscribes to its pick-up and start-unlock events, caches the user's reward
 * data and refreshes once. Both events run the same refresh, which writes the count and hides the
 * badge at zero. OnDisable unsubscribes and clears the cached references, so the next enable
 * fetches and subscribes again.
 */
using GameLibrary.Core.UI.Localization;
using GameLibrary.Core.Utils;
using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Config;
using GameLibrary.Gameplay.Rewards.SaveGame.Data;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

using GameApp = GameLibrary.Core.App.GameApp;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class RewardQueueCounter : MonoBehaviour
    {
        #region Public Inspector Variables

        public GameObject NotificationRoot;
        public TMP_Text NotificationLabel;

        #endregion

        #region Private Attributes

        private RewardBackendAddonConfig  m_theRewardAddonConfig = null;
        private RewardAddonUserData       m_theRewardUserData = null;

        #endregion

        #region Monobehaviour Methods

        void OnEnable()
        {
            var gameApp = GameApp.Instance;
            // The "as" cast leaves the config null when the addon is missing or of another type.
            // In that case no listeners are added, but the badge still refreshes once below.
            var theRewardAddon = gameApp.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(RewardBackendAddon.ADDON_TOKEN) as RewardBackendAddon;
            if (theRewardAddon != null)
            {
                m_theRewardAddonConfig= theRewardAddon.AddonConfig as RewardBackendAddonConfig;

                if (m_theRewardAddonConfig != null)
                {
                    m_theRewardAddonConfig.OnPickUpEvent.AddListener(OnPickUpEventHandler);
                    m_theRewardAddonConfig.OnStartUnlockEvent.AddListener(OnStartUnlockEventHandler);
                }
            }

            m_theRewardUserData = GameApp.Instance.UserMgr.GetCurrentUser.GetAddonData(RewardBackendAddon.ADDON_TOKEN) as RewardAddonUserData;
            // Immediate refresh so the badge is right without waiting for the first event.
            OnPickUpEventHandler();
        }

        void OnDisable()
        {
            // Cleared first, so a refresh that arrives after disable returns early.
            m_theRewardUserData = null;
            if (m_theRewardAddonConfig == null)
                return;

            m_theRewardAddonConfig.OnStartUnlockEvent.RemoveListener(OnStartUnlockEventHandler);
            m_theRewardAddonConfig.OnPickUpEvent.RemoveListener(OnPickUpEventHandler);

            m_theRewardAddonConfig = null;
        }

        #endregion

        #region Private Implementation

        private void OnPickUpEventHandler()
        {
            // Either missing reference makes the refresh do nothing and leaves the badge as it
            // was.
            if (m_theRewardUserData == null || NotificationLabel == null)
                return;

            int count = m_theRewardUserData.PendingRewardCount;
            NotificationLabel.text = count.ToString();
            // A count of 0 writes "0" but hides the root; 3 writes "3" and shows it.
            NotificationRoot.SetActive(count > 0);
        }

        private void OnStartUnlockEventHandler()
        {
            OnPickUpEventHandler();
        }

        #endregion
    }
}
