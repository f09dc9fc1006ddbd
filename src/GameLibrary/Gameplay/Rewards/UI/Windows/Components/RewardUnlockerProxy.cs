/*
 * UI row for one reward unlocker. It shows a countdown or READY label, enables only the buttons
 * that fit the unlocker's state and flags, and routes clicks to claiming, paying hard currency or
 * watching a video. SetDataImpl finds the time manager addon and the current user's reward data,
 * subscribes to server-time events, then redraws. Successful actions and time events redraw
 * through UpdateUIState, and a finished free claim clears the row and refreshes the owning list.
 */
namespace GameLibrary.Gameplay.Rewards.UI.Windows.Components
{
    using System;

    using SaveGame.Data;

    using Core.App;
    using Core.Addons.Interfaces;
    using Core.UI.Windows.Utils;
    using Core.Utils;

    using OnLine.Time.Addons;
    using OnLine.Time.Utils;

    using Addons;
    using Addons.Data;

    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    using TMPro;

    public class RewardUnlockerProxy : ProxyListItem<RewardUnlocker>
    {
        public TMP_Text CountDownTimerLabel;
        public TMP_Text HardCurrencyLabel;

        public Button ClaimReadyButton;
        public Button PayHardCurrencyButton;
        public Button VideoSkipButton;
        public Button VideoX2Button;

        RewardAddonUserData m_theUserData;
        TimeManagerBackendAddon m_theTimeAddon;

        protected override void DoTranslateImpl()
        {

        }

        /// <summary>
        /// Claims through the user data's ClaimRewardFromUnlocker. It also serves as the success
        /// callback of the double-quantity video, so it runs again once that ad pays out.
        /// </summary>
        public virtual void FreeClaimClick()
        {
            if (Item == null || !Item.CanBeClaim)
            {
                _LOG("Invalid Claim!");
            }
            else if (m_theUserData == null || !m_theUserData.ClaimRewardFromUnlocker(Item))
            {
                _LOG($"Is no longer valid for CLAIM!");
            }
            else
            {
                //	Force Set Null
                SetData(m_owner, null);
                //	Repaint the List.
                m_owner.Refresh();
            }
        }

        /// <summary>
        /// WatchVideo returns once the ad is requested, so this redraw comes before any reward;
        /// FreeClaimClick then claims with double quantity when VIDEO_DOUBLE_MULTIPLIER is set.
        /// </summary>
        public void VideoClaimX2Click()
        {
            if (Item == null || !Item.CanBeClaim)
            {
                _LOG("Invalid Claim!");
            }
            else if (Item.CanUseVideos == false)
            {
                _LOG("No longer valid to watch VIDEO!");
            }
            else if (Item.WatchVideo(true, FreeClaimClick) == false)
            {
                _LOG("Unable to show VIDEO!");
            }
            else
            {
                //  (DOUBLE QUANTITY) Call callback for update UI...
                UpdateUIState();
            }
        }

        /// <summary>
        /// Only valid while locked; the redraw is passed as the callback, so the countdown
        /// refreshes after the video has shortened the wait.
        /// </summary>
        public void VideoSkipTimeClick()
        {
            if (Item == null || Item.CanBeClaim)
            {
                _LOG("Invalid Skip!");
            }
            else if (Item.CanUseVideos == false)
            {
                _LOG("No longer valid to watch VIDEO!");
            }
            else if (Item.WatchVideo(false, UpdateUIState) == false)
            {
                _LOG("Unable to show VIDEO!");
            }
        }

        /// <summary>
        /// On success PayWithHardCurrency has made the unlocker claimable, so the redraw shows the
        /// claim button.
        /// </summary>
        public void HardCurrencyClaim()
        {
            if (Item == null || Item.CanUseHardCurrency == false)
            {
                _LOG("Invalid Pay!");
            }
            else if (Item.PayWithHardCurrency() == false)
            {
                _LOG($"Is no longer valid to PAY HARD CURRENCY!");
            }
            else
            {
                UpdateUIState();
            }
        }

        protected override void SetDataImpl()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var theApp = Singleton<GameApp>.Instance;

                // The time listener added below is removed only in OnTimeReceivedEventHandler,
                // after an update arrives while the item is claimable.
                m_theTimeAddon = theApp.GetAddon<IBackendAddon>(TimeManagerBackendAddon.ADDON_TOKEN) as TimeManagerBackendAddon;
                if (m_theTimeAddon == null)
                {
                    _LOG($"NOT FOUND Addon: {TimeManagerBackendAddon.ADDON_TOKEN}");
                }
                else
                {
                    ((OnLine.Time.Addons.Config.TimeManagerBackendAddonConfig)m_theTimeAddon.AddonConfig).OnTimeReceivedEvent.AddListener(OnTimeReceivedEventHandler);
                }

                m_theUserData = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetAddonData(RewardBackendAddon.ADDON_TOKEN) as RewardAddonUserData;

                if (m_theUserData == null)
                {
                    _LOG($"NOT FOUND UserData: {RewardBackendAddon.ADDON_TOKEN}");
                }
            }
            
            UpdateUIState();
        }

        protected override bool WillBeFiltered(string _text)
        {
            // Matches the filter text against the unlocker's runtime type name, ignoring case;
            // e.g. "gacha" matches GachaUnlocker.
            return Item.GetType().Name.ToLower().Contains(_text.ToLower());
        }

        protected virtual void UpdateUIState()
        {
            // Every element is hidden first, so each redraw shows only what the current state
            // enables, and a null Item leaves the row blank.
            CountDownTimerLabel.gameObject.SetActive(false);

            ClaimReadyButton.gameObject.SetActive(false);
            PayHardCurrencyButton.gameObject.SetActive(false);
            VideoSkipButton.gameObject.SetActive(false);
            VideoX2Button.gameObject.SetActive(false);

            if (Item == null)
            {
                return;
            }

            if (Item.CanBeClaim)
            {
                ClaimReadyButton.gameObject.SetActive(true);
               
                // The double-video button appears beside the claim button only when the reward has
                // that flag.
                if ((Item.Reward.UnLockedWith & RewardItem.UnlockType.VIDEO_DOUBLE_MULTIPLIER) != 0)
                {
                    VideoX2Button.gameObject.SetActive(true);
                }

                CountDownTimerLabel.text = "READY!";
                CountDownTimerLabel.gameObject.SetActive(true);
            }
            else
            {
                if ((Item.Reward.UnLockedWith & RewardItem.UnlockType.HARD_CURRENCY) != 0)
                {
                    PayHardCurrencyButton.gameObject.SetActive(true);
                    // The price is recomputed on each redraw from the remaining pending time.
                    HardCurrencyLabel.text = Item.RequiredHardCurrency2Unlock.ToString();
                }

                if ((Item.Reward.UnLockedWith & RewardItem.UnlockType.VIDEO_SKIP_TIME) != 0)
                {
                    VideoSkipButton.gameObject.SetActive(true);
                }

                // Uses the display countdown, which Tick updates even when it leaves the pending
                // time alone.
                CountDownTimerLabel.text = TimeUtils.GetDisplayTime(Item.Time2Display);
                CountDownTimerLabel.gameObject.SetActive(true);
            }
        }

        void OnTimeReceivedEventHandler(bool _isUpdated, DateTime _serverTime)
        {
            // After an update that finds the item claimable, the handler unsubscribes; every
            // event, this last one included, still redraws the row.
            if (_isUpdated && Item != null && Item.CanBeClaim)
            {
                ((OnLine.Time.Addons.Config.TimeManagerBackendAddonConfig)m_theTimeAddon.AddonConfig).OnTimeReceivedEvent.RemoveListener(OnTimeReceivedEventHandler);
            }
         
            UpdateUIState();
        }
    }
}
