/*
 * Tracks one reward from locked to claimable to claimed. It persists the unlock time and the claim
 * flags and keeps pending and display countdowns in memory. SetRewardAndStartUnlock starts the
 * timer, and Tick moves the countdowns against a supplied clock. Payments and rewarded videos end
 * or shorten the wait, or mark double quantity, and Claim then hands the reward to
 * RewardItem.Claim. Prices are converted by the tweaks data when that addon was found at
 * construction.
 */
namespace GameLibrary.Gameplay.Rewards.Addons.Data
{
	using Core.Data;
	using Core.Data.Attributes;
	using Core.App;
	using Core.SaveGame.Data;
	using Core.Utils;
	using Core.Addons.Interfaces;

	using Revenue.Ads.Addons;
	using Revenue.Ads.Addons.Interfaces;
	using Revenue.Ads.Addons.Config;

	using UnityEngine;
	using UnityEngine.Events;

	using System;
	using Tweaks.Data;
	using Tweaks.Addons;

	[DataClass("Reward Unlocker", 0u)]
	public class RewardUnlocker : DataContainer
	{
		[Child("Reward")]																public	RewardItem		Reward;
		/// <summary>
		/// The absolute unlock time is the persisted state; both countdowns below are rebuilt from
		/// it.
		/// </summary>
		[Data(name:"Will Unlock at Time")]												
					protected			DateTime	m_willUnlockAtTime;
		[Data(name:"Should Give Double Quantity", defaultValue:false)]
					protected			bool		m_shouldGiveDoubleQuantity;
		[Data(name:"Is Already Claim", defaultValue:false)]
					protected			bool		m_isAlreadyClaim;

					/// <summary>
					/// These have no Data attribute, so they start at TimeSpan.MaxValue and change
					/// only through SetRewardAndStartUnlock, Tick or a video skip. Pending time
					/// gates claiming, while display time follows every Tick for the label.
					/// </summary>
					protected 			TimeSpan 	m_pendindTime;
					protected 			TimeSpan 	m_DisplayTime;

					TweaksData 			m_tweaksData;

		public RewardUnlocker()
		{
			// A MaxValue pending time keeps a new unlocker unclaimable until its time is set.
			m_DisplayTime = m_pendindTime = TimeSpan.MaxValue;

			// Reads Singleton<GameApp>.Instance without the IsInstanceValid check used elsewhere;
			// when the tweaks addon is absent, prices fall back to the reward's base values.
			var theAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
			if (theAddon != null)
			{
				m_tweaksData = theAddon.Data;
			}
		}

        public TimeSpan RealPendingTime => m_pendindTime;
        public TimeSpan Time2Display => m_DisplayTime;
        /// <summary>
        /// Ticks of zero or less count as ready, so a pending time pushed below zero by a skip
        /// still reads as claimable.
        /// </summary>
        public	virtual bool    CanBeClaim                  => !m_isAlreadyClaim && !(m_pendindTime.Ticks > 0);     //  If pending time is zero, it can be claim...
		public	bool			ShouldGiveDoubleQuantity	=> m_shouldGiveDoubleQuantity;

        /// <summary>
        /// Currency is offered only while the reward is locked, its flag is set and the price is
        /// nonzero.
        /// </summary>
        public virtual bool     CanUseSoftCurrency      => !CanBeClaim && (Reward.UnLockedWith & RewardItem.UnlockType.SOFT_CURRENCY) != 0 && RequiredSoftCurrency2Unlock != 0;
        public virtual bool     CanUseHardCurrency      => !CanBeClaim && (Reward.UnLockedWith & RewardItem.UnlockType.HARD_CURRENCY) != 0 && RequiredHardCurrency2Unlock != 0;
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the VIDEO_DOUBLE_MULTIPLIER flag alone makes this
        /// true even once the reward is claimable; VIDEO and VIDEO_SKIP_TIME count only while it is
        /// locked.
        /// </summary>
        public bool             CanUseVideos            => !CanBeClaim && ((Reward.UnLockedWith & RewardItem.UnlockType.VIDEO) != 0 || (Reward.UnLockedWith & RewardItem.UnlockType.VIDEO_SKIP_TIME) != 0) || (Reward.UnLockedWith & RewardItem.UnlockType.VIDEO_DOUBLE_MULTIPLIER) != 0;
        /// <summary>
        /// Without the flag the price is uint.MaxValue. With tweaks it is converted from the base
        /// price, the total unlock seconds and the remaining pending seconds; otherwise the base
        /// price is used.
        /// </summary>
        public virtual uint     RequiredSoftCurrency2Unlock
        {
            get
            {
                if ((Reward.UnLockedWith & RewardItem.UnlockType.SOFT_CURRENCY) == 0)
                {
                    return uint.MaxValue;
                }

                if(m_tweaksData != null)
                {
                    return m_tweaksData.Time2SoftCurrencyConversion(Reward.RequiredSoftCurrency2Unlock, Reward.RequiredTime2UnlockInSeconds, (int)m_pendindTime.TotalSeconds);
                }

                return Reward.RequiredSoftCurrency2Unlock;
            }
        }
        /// <summary>
        /// Same rule as the soft price, using the hard-currency conversion.
        /// </summary>
        public virtual uint     RequiredHardCurrency2Unlock
        {
            get
            {
                if ((Reward.UnLockedWith & RewardItem.UnlockType.HARD_CURRENCY) == 0)
                {
                    return uint.MaxValue;
                }

                if (m_tweaksData != null)
                {
                    return m_tweaksData.Time2HardCurrencyConversion(Reward.RequiredHardCurrency2Unlock, Reward.RequiredTime2UnlockInSeconds, (int)m_pendindTime.TotalSeconds);
                }

                return Reward.RequiredHardCurrency2Unlock;
            }
        }

        /// <summary>
        /// A start T with 60 s stores T + 60 s and sets both countdowns to one minute; the claim
        /// and double-quantity flags are left as they were.
        /// </summary>
        public void SetRewardAndStartUnlock(RewardItem _reward, DateTime _startTime)
        {
            Reward = _reward;

            m_DisplayTime = m_pendindTime = new TimeSpan(0, 0, Reward.RequiredTime2UnlockInSeconds);
            m_willUnlockAtTime = _startTime + m_pendindTime;
        }

        /// <summary>
        /// Eligibility is checked first, then the user's PayWithCurrency deducts the price. Only
        /// after a successful payment does the unlock time become now, so the Tick that follows
        /// finds that time reached and zeroes both countdowns, which makes the reward claimable.
        /// </summary>
        public bool PayWithSoftCurrency()
        {
            if (CanUseSoftCurrency == false || Singleton<GameApp>.IsInstanceValid == false)
            {
                return false;
            }

            var theApp = Singleton<GameApp>.Instance;
            var theUserData = theApp.UserMgr.GetCurrentUser;

            if (theUserData.PayWithCurrency("Soft", RequiredSoftCurrency2Unlock) == false)
            {
                return false;
            }

            m_willUnlockAtTime = DateTime.UtcNow;
            Tick(true, m_willUnlockAtTime);

            theApp.RequestSaveGame();

            return true;
        }
        /// <summary>
        /// Mirrors PayWithSoftCurrency with the "Hard" currency and the hard price.
        /// </summary>
        public bool PayWithHardCurrency()
        {
            if (CanUseHardCurrency == false || Singleton<GameApp>.IsInstanceValid == false)
            {
                return false;
            }

            var theApp = Singleton<GameApp>.Instance;
            var theUserData = theApp.UserMgr.GetCurrentUser;

            if (theUserData.PayWithCurrency("Hard", RequiredHardCurrency2Unlock) == false)
            {
                return false;
            }

            m_willUnlockAtTime = DateTime.UtcNow;
            Tick(true, m_willUnlockAtTime);

            theApp.RequestSaveGame();

            return true;
        }

        /// <summary>
        /// Tries each RevenueAdsAddon that has a RevenueAdsAddonConfig in turn. It registers
        /// one-shot listeners, asks for an incentivized ad and returns true at the first addon that
        /// accepts. A refused request removes its listeners again. The reward is applied later,
        /// inside the success listener.
        /// </summary>
        public bool WatchVideo(bool _toBeClaim, Action _successCallback = null)
        {
            if (CanUseVideos && Singleton<GameApp>.IsInstanceValid)
            {
                foreach (var theAdsAddon in Singleton<GameApp>.Instance.GetAddons<IRevenueAdsAddon>())
                {
                    if (!(theAdsAddon is RevenueAdsAddon theInnerAddon))
                        continue;

                    if (!(theInnerAddon.AddonConfig is RevenueAdsAddonConfig theAddonConfig))
                        continue;

                    // Declared before they are assigned, so the unregister lambda captures the
                    // variables and removes whatever delegates they hold when it runs.
                    UnityAction<bool, string>   sucessCallback = null;
                    UnityAction<string>         errorCallback = null;

                    UnityAction unregisterEvents = (() =>
                    {
                        theAddonConfig.OnIncentivizedAdShouldGiveRewardEvent.RemoveListener(sucessCallback);
                        theAddonConfig.OnIncentivizedAdNothing2ShowEvent.RemoveListener(errorCallback);
                    });

                    sucessCallback = (_giveReward, _adTag) =>
                    {
                        // Either outcome first removes both listeners, so later ad events on the
                        // same config do not reach this unlocker.
                        unregisterEvents();

                        if(_giveReward == false)
                        {
                            return;
                        }

                        // _toBeClaim picks between doubling the later claim and skipping wait
                        // time; without the matching flag neither applies, yet the save and
                        // _successCallback still run.
                        if (_toBeClaim)
                        {
                            if ((Reward.UnLockedWith & RewardItem.UnlockType.VIDEO_DOUBLE_MULTIPLIER) != 0)
                            {
                                m_shouldGiveDoubleQuantity = true;
                            }
                        }
                        else if ((Reward.UnLockedWith & RewardItem.UnlockType.VIDEO_SKIP_TIME) != 0)
                        {
                            // The unlock time and the pending time shrink by the same span; e.g.
                            // 300 s left and a 120 s skip leave 180 s.
                            var skipTime = m_tweaksData != null ? new TimeSpan(0, 0, m_tweaksData.GetVideoAdsSkipSeconds((int)m_pendindTime.TotalSeconds)) : m_pendindTime;    //  Without tweaks the video skips all the time left
                            m_willUnlockAtTime = m_willUnlockAtTime.Subtract(skipTime);
                            m_pendindTime = m_pendindTime.Subtract(skipTime);
                            
                            // With false, only the display countdown follows while time remains;
                            // once the new unlock time has passed, Tick zeroes both countdowns.
                            Tick(false, DateTime.UtcNow);
                            
                        }

                        Singleton<GameApp>.Instance.RequestSaveGame();

                        if(_successCallback != null)
                        {
                            _successCallback();
                        }

                        

                    };  //   Callback to give Revenue...

                    errorCallback = (_adTag) =>
                    {
                        unregisterEvents();
                    };

                    theAddonConfig.OnIncentivizedAdShouldGiveRewardEvent.AddListener(sucessCallback);
                    theAddonConfig.OnIncentivizedAdNothing2ShowEvent.AddListener(errorCallback);

                    if (theInnerAddon.RequestShowIncentivizedAd())
                    {
                        return true;
                    }

                    theAddonConfig.OnIncentivizedAdNothing2ShowEvent.RemoveListener(errorCallback);
                    theAddonConfig.OnIncentivizedAdShouldGiveRewardEvent.RemoveListener(sucessCallback);
                }
            }

            return false;
        }

        /// <summary>
        /// A failed reward claim leaves m_isAlreadyClaim false, so the unlocker stays claimable for
        /// a retry.
        /// </summary>
        internal bool Claim()
		{
			if(CanBeClaim == false)
			{
				return false;
			}

			m_isAlreadyClaim = Reward.Claim(m_shouldGiveDoubleQuantity);

			return m_isAlreadyClaim;
		}

        /// <summary>
        /// Returns true when the unlocker needs a repaint. Before the unlock time it updates the
        /// display countdown, and the pending time too only when _isValid4Claim is set. At or after
        /// the unlock time it zeroes both countdowns if the reward is not yet claimable.
        /// </summary>
        internal bool Tick(bool _isValid4Claim, DateTime _currentTime)
        {
            if (_currentTime < m_willUnlockAtTime)
            {
                m_DisplayTime = m_willUnlockAtTime - _currentTime;

                if (_isValid4Claim)
                {
                    var lastCanBeClaim = CanBeClaim;  //   Last Value...
                    m_pendindTime = m_willUnlockAtTime - _currentTime;

                    if (lastCanBeClaim != CanBeClaim)              //  If last value were differents, it means that NOW it can be claim.
                    {
                        return true;
                    }
                }
            }
            else if (CanBeClaim == false)
            {
                m_DisplayTime = m_pendindTime = new TimeSpan(0);

                return true;    //  NEED REPAINT
            }

            return false;
        }
    }
}
