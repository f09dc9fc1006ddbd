/*
 * Plays the opening sequence for one reward box. It has a tap-to-open stage, an item-by-item
 * reveal stage and a summary stage, each a GameObject switched on in turn. SetUnlocker must be
 * called first: it stores the unlocker, builds one summary entry per box reward and activates the
 * component. OnTapContinueClick claims the reward through the user's reward data, hides the
 * opener, raises OnContinueEvent for listeners such as the rewards window, and then resets. Every
 * spawned item goes through LoadItemProxy, which reads the stored unlocker.
 */
using DRATAVIO.ECDS2017.Analytics.Data;
using DRATAVIO.ECDS2017.Gameplay.Rewards;
using DRATAVIO.ECDS2017.UI.Components;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Localization;
using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Config;
using GameLibrary.Gameplay.Rewards.Addons.Data;
using GameLibrary.Gameplay.Rewards.Addons.Data.Implementation;
using GameLibrary.Gameplay.Rewards.SaveGame.Data;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.B01_Rewards
{
    public class BoxOpenerProxy : LocalizableMonoBehaviour
    {
        [Serializable]
        public class ContinueEvent : UnityEvent { }

        [Header("Common")]
        public Gameplay.Common.AvailableCars    AvailableCars;

        [Header("Tap To Open")]
        public GameObject                       TapToOpenGO;
        public TMP_Text                         HeaderTitleLabel;
        public TMP_Text                         HeaderSubTitleLabel;
        public TMP_Text                         TapToOpenLabel;
        public TMP_Text                         ItemCountLabel;
        public MisteryBoxVisual                 MisteryBox;

        [Header("Reveal Items")]
        public GameObject                       TapToRevealGO;
        public GameObject                       RevealItemPrefab;
        public Transform                        RevealItemParent;
        public TMP_Text                         OpenFasterLabel;

        [Header("Resume")]
        public GameObject                       ResumeGO;
        public GameObject                       ResumeItemPrefab;
        public Transform                        ResumeItemParent;
        public TMP_Text                         ContinueLabel;

        /// <summary>
        /// Raised only after a successful claim. Callers subscribe per opening and remove their own
        /// listener when it fires.
        /// </summary>
        public readonly ContinueEvent           OnContinueEvent = new ContinueEvent();

        protected override bool AutoTranslateOnEnable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Set by SetUnlocker and cleared after a successful continue; the reveal, continue and
        /// LoadItemProxy paths all read it.
        /// </summary>
        private RewardUnlocker                  m_unlocker;
        /// <summary>
        /// Index of the next box reward to reveal; Clear resets it to zero.
        /// </summary>
        private int                             m_revealIndex;
        private GameObject                      m_revealGO;
        private List<GameObject>                m_resumeRewards = new List<GameObject>();

        protected override void DoTranslateImpl()
        {
            HeaderTitleLabel.text       = TranslationMgr.GetString("STR_NEW_CRATE_UNLOCKED");
            HeaderSubTitleLabel.text    = TranslationMgr.GetString("STR_GACHA_OPEN_NOW");
            TapToOpenLabel.text         = TranslationMgr.GetString("STR_GACHA_TAP_TO_OPEN");
            ContinueLabel.text          = TranslationMgr.GetString("STR_CONTINUE_BUTTON");
        }

        private void Awake()
        {
        }

        public void SetUnlocker(RewardUnlocker _unlocker)
        {
            // Stored before the summary items are built, because LoadItemProxy reads its
            // double-quantity flag.
            m_unlocker = _unlocker;

            // The reward must be a RewardItemMisteryBox; this cast and the later ones in the
            // reveal and claim paths rely on that.
            var theBox = (RewardItemMisteryBox)_unlocker.Reward;

            // Destroys reveal and summary objects left from a previous box before building the new
            // ones.
            Clear();

            ItemCountLabel.text = theBox.Rewards.Count.ToString();
            foreach (var item in theBox.Rewards)
            {
                m_resumeRewards.Add(LoadItemProxy(ResumeItemPrefab, ResumeItemParent, item));
            }

            // Mistery Box
            var rewardAddon = GameApp.Instance.GetAddon<IBackendAddon>(RewardBackendAddon.ADDON_TOKEN) as RewardBackendAddon;
            // Without the addon, the box keeps its current sprites but still plays the small open
            // animation.
            if (rewardAddon != null)
            {
                var theConfig   = (RewardBackendAddonConfig)rewardAddon.AddonConfig;
                var theManager  = (ECDS2017RewardSpawner)theConfig.SpawnManager;

                MisteryBox.SetSprites(theManager.SelectSprite(_unlocker.Reward));
            }
            MisteryBox.StartSmallOpenAnimation();

            TapToOpenGO.SetActive(true);
            TapToRevealGO.SetActive(false);
            ResumeGO.SetActive(false);

            gameObject.SetActive(true);
        }

        public void OnPlayFullOpenAnimationClick()
        {
            MisteryBox.StartFullOpenAnimation();
        }

        public void OnTapToOpenClick()
        {
            // Tap-to-open skips the reveal stage and goes straight to the summary.
            OnFastRevealClick();
        }

        public void OnFastRevealClick()
        {
            TapToOpenGO.SetActive(false);
            TapToRevealGO.SetActive(false);
            ResumeGO.SetActive(true);
        }

        public void OnTapToRevealClick()
        {
            var theBox = (RewardItemMisteryBox)m_unlocker.Reward;
            // Once every reward has been shown, the next tap moves to the summary. For example,
            // with 3 rewards, taps 1 to 3 show items 0 to 2 and tap 4 opens the summary.
            if (m_revealIndex >= theBox.Rewards.Count)
            {
                OnFastRevealClick();
                return;
            }

            // Only one revealed item exists at a time; the previous one is destroyed before the
            // next is spawned.
            if (m_revealGO != null)
            {
                Destroy(m_revealGO);
            }

            m_revealGO = LoadItemProxy(RevealItemPrefab, RevealItemParent, theBox.Rewards[m_revealIndex]);
            m_revealGO.transform.localPosition = Vector3.zero;
            m_revealGO.GetComponent<RewardCarItemProxy>().StartAnimation();

            m_revealIndex++;

            TapToOpenGO.SetActive(false);
            TapToRevealGO.SetActive(true);
            ResumeGO.SetActive(false);
        }

        public void OnTapContinueClick()
        {
            var theUser     = GameApp.Instance.UserMgr.GetCurrentUser;
            var rewardData  = (RewardAddonUserData)theUser.GetAddonData(RewardBackendAddon.ADDON_TOKEN);
            var gachaBox    = m_unlocker as GachaUnlocker;

            #region Reward Manager Integration

            // Reward Manager
            if (gachaBox != null)
            {
                // A failed claim returns early: the pending reward stays, the opener stays visible
                // and no continue event fires.
                if (!rewardData.ClaimGachaFromUnlocker(gachaBox))
                    return;
            }
            else
            {
                // On the non-gacha path the claim analytics are sent before the claim, so they go
                // out even if the claim then fails.
                var analyticsAction = new ItemClaimedAnalyticsAction((RewardItemMisteryBox)m_unlocker.Reward, m_unlocker.ShouldGiveDoubleQuantity);
                analyticsAction.Send();

                if (!rewardData.ClaimRewardFromUnlocker(m_unlocker))
                    return;
            }
            rewardData.RemovePending2ClaimReward(m_unlocker.Reward);

            #endregion

            gameObject.SetActive(false);

            // Invoked before Clear and before the unlocker is released, so listeners run while the
            // opener's state is still intact.
            OnContinueEvent.Invoke();

            Clear();
            m_unlocker = null;
        }

        /// <summary>
        /// Resets the reveal counter and destroys every spawned reveal and summary object; the
        /// stored unlocker is left untouched.
        /// </summary>
        private void Clear()
        {
            m_revealIndex = 0;
            if (m_revealGO != null)
            {
                Destroy(m_revealGO);
                m_revealGO  = null;
            }

            foreach (var go in m_resumeRewards)
            {
                Destroy(go);
            }
            m_resumeRewards.Clear();
        }

        /// <summary>
        /// Requires m_unlocker to be set, because its double-quantity flag is passed to the item.
        /// Parenting with false keeps the prefab's own local layout.
        /// </summary>
        private GameObject LoadItemProxy(GameObject _prefab, Transform _parent, RewardItem _reward)
        {
            var go      = Instantiate(_prefab);
            go.transform.SetParent(_parent, false);
            var proxy   = go.GetComponent<RewardCarItemProxy>();

            proxy.SetReward(_reward, m_unlocker.ShouldGiveDoubleQuantity, AvailableCars);

            return go;
        }
    }
}
