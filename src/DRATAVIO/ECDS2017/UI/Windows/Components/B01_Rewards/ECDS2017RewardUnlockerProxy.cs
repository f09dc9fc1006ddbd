/*
 * Extends the library reward unlocker slot with this game's layout. That layout has empty and
 * filled panels, a ready marker, a video-skip label built from tweaks data, and a mystery box
 * whose sprites the reward spawner picks. OnEnable resolves the spawner from the reward addon's
 * config and the tweaks data, then refreshes the UI; OnDisable drops both. A free claim either
 * hands the item to a box opener proxy and waits for its continue event, which clears this slot
 * and refreshes the owner, or falls back to the base claim.
 */
using System;
using DRATAVIO.ECDS2017.UI.Components;
using DRATAVIO.ECDS2017.UI.Windows.Components.B01_Rewards;
using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Config;
using GameLibrary.Gameplay.Rewards.UI.Windows.Components;
using GameLibrary.Gameplay.Tweaks.Addons;
using GameLibrary.Revenue.Ads.Addons.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DRATAVIO.ECDS2017.Gameplay.Rewards;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Utils;
using GameLibrary.Core.App;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.B01_Rewards
{
    public class ECDS2017RewardUnlockerProxy : RewardUnlockerProxy
    {
        /// <summary>
        /// EmptyParent and HaveParent are always toggled opposite each other in UpdateUIState,
        /// depending on whether Item is set.
        /// </summary>
        public GameObject EmptyParent;
        public GameObject HaveParent;

        public GameObject ShowIsReady;

        public TMP_Text EmptyLabel;
        public TMP_Text ReadyLabel;
        public TMP_Text ClaimReadyButtonLabel;
        public TMP_Text PayHardCurrencyButtonLabel;
        public TMP_Text VideoSkipButtonLabel;
        public TMP_Text VideoX2ButtonLabel;

        // Box animation
        public MisteryBoxVisual MisteryBox;

        /// <summary>
        /// Set from outside rather than in the inspector; while it is null, FreeClaimClick uses the
        /// base claim.
        /// </summary>
        [HideInInspector] public BoxOpenerProxy RewardOpenerProxy;

        /// <summary>
        /// Null when the reward config's spawner is of another type; the mystery box sprites are
        /// then left untouched.
        /// </summary>
        private ECDS2017RewardSpawner m_spawnMgr;
        private ECDS2017TweaksData    m_tweaksData;

        protected override bool AutoTranslateOnEnable
        {
            get { return true; }
        }

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            EmptyLabel.text  = TranslationMgr.GetString("STR_FREE_ROAM_EMPTY_DESCRIPTION");

            ClaimReadyButtonLabel.text     = TranslationMgr.GetString("STR_FREE_ROAM_CLAIM_REWARDS");
            PayHardCurrencyButtonLabel.text = TranslationMgr.GetString("STR_FREE_ROAM_OPEN_NOW");
            VideoX2ButtonLabel.text         = TranslationMgr.GetString("STR_FREE_ROAM_CLAIM");

            ReadyLabel.text = TranslationMgr.GetString("STR_FREE_ROAM_READY");
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (!Singleton<GameApp>.IsInstanceValid)
            {
                return;
            }

            var backend = GameApp.Instance.GetAddon<IBackendAddon>(RewardBackendAddon.ADDON_TOKEN) as
                          RewardBackendAddon;
            if (backend != null)
            {
                // The spawner comes from the backend's config object, which is cast directly to
                // RewardBackendAddonConfig.
                m_spawnMgr = ((RewardBackendAddonConfig) backend.AddonConfig).SpawnManager as ECDS2017RewardSpawner;
            }

            TweaksBackendAddon tweaksAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
            if (tweaksAddon == null)
            {
                // When the tweaks addon is missing, OnEnable returns before UpdateUIState.
                return;
            }

            m_tweaksData = tweaksAddon.Data as ECDS2017TweaksData;

            UpdateUIState();
        }

        protected override void OnDisable()
        {
            m_tweaksData = null;
            m_spawnMgr   = null;

            base.OnDisable();
        }

        public override void FreeClaimClick()
        {
            // Add hook functionality to the open system
            if (RewardOpenerProxy != null)
            {
                // The handler removes itself once continue fires, so each claim is followed by
                // exactly one slot reset.
                RewardOpenerProxy.OnContinueEvent.AddListener(OnContinueEventHandler);

                RewardOpenerProxy.SetUnlocker(Item);
            }
            else
            {
                base.FreeClaimClick();
            }
        }

        private void OnContinueEventHandler()
        {
            if (RewardOpenerProxy != null)
            {
                RewardOpenerProxy.OnContinueEvent.RemoveListener(OnContinueEventHandler);
            }

            // Clears this slot's item while keeping the same owner, then has the owner refresh.
            SetData(m_owner, null);
            m_owner.Refresh();
        }

        protected override void UpdateUIState()
        {
            base.UpdateUIState();

            if (Item != null)
            {
                EmptyParent.SetActive(false);
                HaveParent.SetActive(true);

                // CanBeClaim decides between the ready view and the countdown view.
                bool isReady = Item.CanBeClaim;

                ShowIsReady.SetActive(isReady);
                ReadyLabel.gameObject.SetActive(isReady);
                CountDownTimerLabel.gameObject.SetActive(!isReady);

                if (!isReady && m_tweaksData != null && TranslationMgr != null)
                {
                    // The pending time is truncated to whole seconds before the tweaks data maps
                    // it to a skip amount.
                    int skipSeconds = m_tweaksData.GetVideoAdsSkipSeconds((int)Item.RealPendingTime.TotalSeconds);

                    if (skipSeconds > 0)
                    {
                        // For example, 5400 s gives TotalHours 1.5, so the label reads one hour,
                        // and Minutes is 30, so the minutes part is appended; 2700 s gives 0.75
                        // hours and takes the minutes-only branch with 45.
                        TimeSpan t = new TimeSpan(0, 0, skipSeconds);
                        if (t.TotalHours >= 1)
                        {
                            VideoSkipButtonLabel.text =
                                string.Format(
                                    TranslationMgr.GetPluralString("STR_FREE_ROAM_SKIP_HOUR", "STR_FREE_ROAM_SKIP_HOURS",
                                                                   (int)t.TotalHours), (int)t.TotalHours);

                            // Whole hours show no minutes part; for example, 7200 s yields only
                            // the hours text. Leftover seconds are always dropped.
                            if (t.Minutes != 0)
                            {
                                VideoSkipButtonLabel.text +=
                                    string.Format(
                                        TranslationMgr.GetString("STR_FREE_ROAM_SKIP_AND_MINUTES", t.Minutes), t.Minutes);
                            }
                        }
                        else
                        {
                            VideoSkipButtonLabel.text =
                                string.Format(TranslationMgr.GetString("STR_FREE_ROAM_SKIP_MINUTES", t.Minutes), t.Minutes);
                        }
                    }
                    else
                    {
                        // A skip of zero or less seconds hides the video-skip button.
                        VideoSkipButton.gameObject.SetActive(false);
                    }
                }

                if (m_spawnMgr != null)
                {
                    MisteryBox.SetSprites(m_spawnMgr.SelectSprite(Item.Reward));

                    if (isReady)
                    {
                        // Only ready items play the small open animation; other items just get
                        // their sprites.
                        MisteryBox.StartSmallOpenAnimation();
                    }
                }
            }
            else
            {
                EmptyParent.SetActive(true);
                HaveParent.SetActive(false);
            }
        }
    }
}
