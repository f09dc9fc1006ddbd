/*
 * Wraps the Heyzap SDK. Init starts the SDK once with the publisher id, registers display
 * listeners for banner, incentivized, interstitial and video ads, and fetches the full-screen ads.
 * Fetch and show calls do nothing until Init has run, and banners and interstitials are also
 * skipped for players whose stored payer flag is set. SDK callbacks arrive as a state string and a
 * tag, and each handler maps them onto events on the owning addon's config. A show request with no
 * ad ready raises a failed event tagged "client side call".
 */
using UnityEngine;

using Heyzap;

using GameLibrary.Revenue.Ads.Heyzap.Addons;

using GameLibrary.Core.Utils;
using GameLibrary.Revenue.Ads.Heyzap.SaveGame.Data;

namespace GameLibrary.Revenue.Ads.Heyzap.Integration
{
	public class HeyzapManager
	{
		/// <summary>
		/// Set by Init. Every handler drops callbacks while it is null, and AddonConfig reads the
		/// config through it.
		/// </summary>
		GameLibrary.Revenue.Ads.Addons.RevenueAdsAddon m_owner;

		readonly string m_publisherId;

		bool m_isInitialized;
		/// <summary>
		/// Init keeps this true while it runs. That lets Init_BannerAd register before
		/// m_isInitialized is set, and it makes a nested Init call return at once.
		/// </summary>
		bool m_isInitializing;

		/// <summary>
		/// UserIsPayer fills this on the first lookup that finds data; a null result is looked up
		/// again on the next call.
		/// </summary>
		HeyzapAddonUserData m_addonUserData;

		public HeyzapManager(string _publisherID)
		{
			m_owner = null;
            m_publisherId = _publisherID;

            m_isInitialized = false;
		}

        public void FetchBannerAd()
        {
        }

        public void ShowTopBannerAd ()
        {
            // Payers never get banners; the position string puts this one at the top edge.
            if (m_isInitialized == true && UserIsPayer == false)
            {
                HZBannerShowOptions _showOptions = new HZBannerShowOptions ();
                _showOptions.Position = "top";
                HZBannerAd.ShowWithOptions(_showOptions);
            }
        }

        /// <summary>
        /// Shows the banner ad.
        /// </summary>
        public void ShowBottomBannerAd()
        {
			if (m_isInitialized == true && UserIsPayer == false)
			{
                HZBannerShowOptions _showOptions = new HZBannerShowOptions ();
                _showOptions.Position = "bottom";
                HZBannerAd.ShowWithOptions(_showOptions);
			}

		}

        /// <summary>
        /// Hides the banner ad.
        /// </summary>
        public void HideBannerAd()
        {
            if (m_isInitialized == true)
            {
                HZBannerAd.Hide();
            }
        }

        /// <summary>
        /// Calls Destroy rather than Hide, so the banner is removed instead of only hidden.
        /// </summary>
        public void HideAndRefreshBannerAd()
        {
            if (m_isInitialized == true)
            {
                HZBannerAd.Destroy();
            }
        }

        private void Init_BannerAd()
        {
            // Init calls this while m_isInitializing is true, so the listener is registered on the
            // first start.
            if (m_isInitialized == true || m_isInitializing == true)
            {

                HZBannerAd.AdDisplayListener _listener = delegate (string _adState, string _adTag)
				{
                    BannerAdEventHandler(_adState, _adTag);
                };
                HZBannerAd.SetDisplayListener (_listener);
            }
        }

        /// <summary>
        /// Each state gets its own if. "loaded" reports the banner as in display (true) and "error"
        /// reports it as not (false); "click" reports a user click.
        /// </summary>
        private void BannerAdEventHandler(string _adState, string _adTag)
        {
            if (m_owner == null)
                return;

            if (_adState == "loaded")
            {
                AddonConfig.OnBannerAdInDisplayEvent.Invoke (true, _adTag);

            }

            if (_adState == "error")
            {
                AddonConfig.OnBannerAdInDisplayEvent.Invoke (false, _adTag);
            }

            if (_adState == "click")
            {
                AddonConfig.OnBannerAdUserClickEvent.Invoke (_adTag);
            }
        }


        /// <summary>
        /// There is no payer check here, so payers can still get rewarded ads; a fetch happens only
        /// when none is cached.
        /// </summary>
        public void FetchIncentivizedAd ()
        {
            if (m_isInitialized == true && HZIncentivizedAd.IsAvailable() == false)
                HZIncentivizedAd.Fetch();
        }

		/// <summary>
		/// Showing incentivized ad.
		/// Simulates ad failed event if ad isn't ready.
		/// </summary>
		public void ShowIncentivizedAd ()
		{
			if (m_isInitialized == false)
				return;

			// With nothing cached, the handler is fed a made-up failed state so the game still
			// gets its nothing-to-show event. Unlike video and interstitial, no fetch follows.
			if (HZIncentivizedAd.IsAvailable() == false)
			{
				// ourself call incentivized ad is something wrong event
				IncentivizedAdEventHandler("failed", "client side call");
				return;
			}

            // show ad
            HZIncentivizedAd.Show();
		}

		/// <summary>
		/// Listener first, then the first fetch, so the SDK's result for that fetch already goes to
		/// the handler.
		/// </summary>
		private void Init_IncentivizedAd ()
		{

            HZIncentivizedAd.AdDisplayListener _listener = delegate (string _adState, string _adTag)
			{
                IncentivizedAdEventHandler(_adState, _adTag);
			};
            HZIncentivizedAd.SetDisplayListener(_listener);

			if (HZIncentivizedAd.IsAvailable() == false)
				HZIncentivizedAd.Fetch();
		}

		private void Terminate_IncentivizedAd()
		{
            HZIncentivizedAd.SetDisplayListener(null);
		}

		/// <summary>
		/// Turns SDK state strings into config events. Unlisted states, and every state while
		/// m_owner is null, are dropped. A hide also starts the next fetch, so a rewarded ad can be
		/// ready for the next request.
		/// </summary>
		private void IncentivizedAdEventHandler (string _adState, string _adTag)
		{
            if (m_owner == null)
                return;

            if(_adState.Equals("show"))
            {
                AddonConfig.OnIncentivizedAdInDisplayEvent.Invoke(true, _adTag);
            }
            else if (_adState.Equals("hide"))
            {
                AddonConfig.OnIncentivizedAdInDisplayEvent.Invoke(false, _adTag);
                HZIncentivizedAd.Fetch();
            }
            else if (_adState.Equals("click"))
            {
                AddonConfig.OnIncentivizedAdUserClickEvent.Invoke(_adTag);
            }
            else if (_adState.Equals("failed"))
            {
                AddonConfig.OnIncentivizedAdNothing2ShowEvent.Invoke(_adTag);
            }
            else if (_adState.Equals("available"))
            {
                AddonConfig.OnIncentivizedAdIsReadyEvent.Invoke(true, _adTag);
            }
            else if (_adState.Equals("fetch_failed"))
            {
                AddonConfig.OnIncentivizedAdIsReadyEvent.Invoke(false, _adTag);
            }
            else if (_adState.Equals("audio_starting"))
            {
                AddonConfig.OnIncentivizedAdAudioMuteRequestEvent.Invoke(true, _adTag);
            }
            else if (_adState.Equals("audio_finished"))
            {
                AddonConfig.OnIncentivizedAdAudioMuteRequestEvent.Invoke(false, _adTag);
            }
            else if (_adState.Equals("incentivized_result_complete"))
            {
                    AddonConfig.OnIncentivizedAdShouldGiveRewardEvent.Invoke(true, _adTag);
            }

            else if (_adState.Equals("incentivized_result_incomplete"))
            {
                    AddonConfig.OnIncentivizedAdShouldGiveRewardEvent.Invoke(false, _adTag);
            }
		}


		public void FetchInterstitialAd ()
		{
			// Payers get no interstitials, so none is fetched for them either.
			if (m_isInitialized == true && UserIsPayer == false && HZInterstitialAd.IsAvailable() == false)
                HZInterstitialAd.Fetch();
		}

		/// <summary>
		/// Showing interstitial ad.
		/// Simulates ad failed event and fetches ad if ad isn't ready.
		/// </summary>
		public void ShowInterstitialAd ()
		{
			if (m_isInitialized == false || UserIsPayer == true)
				return;


			// Raises a failed event and fetches straight away, so a later call may find an ad
			// ready.
			if (HZInterstitialAd.IsAvailable() == false)
			{
				// ourself call video ad is something wrong event
                InterstitialAdEventHandler("failed", "client side call");
				// attempting to fetch ad
                HZInterstitialAd.Fetch();
				return;
			}

            // show ad
            HZInterstitialAd.Show();

		}

		private void Init_InterstitialAd ()
		{
            HZInterstitialAd.AdDisplayListener _listener = delegate(string _adState, string _adTag)
            {
                InterstitialAdEventHandler(_adState, _adTag);
            };
            HZInterstitialAd.SetDisplayListener(_listener);

			if (HZInterstitialAd.IsAvailable() == false)
				HZInterstitialAd.Fetch();
		}

		private void Terminate_InterstitialAd()
		{
            HZInterstitialAd.SetDisplayListener(null);
		}

		/// <summary>
		/// Same mapping as the video handler, except that a hide does not refetch. The next fetch
		/// comes from FetchInterstitialAd or from a show made with nothing ready.
		/// </summary>
		private void InterstitialAdEventHandler(string _adState, string _adTag)
		{
            if (m_owner == null)
                return;

			if (_adState.Equals ("show"))
			{
                AddonConfig.OnInterstitialAdInDisplayEvent.Invoke(true, _adTag);
			}
			else if (_adState.Equals ("hide"))
			{
                AddonConfig.OnInterstitialAdInDisplayEvent.Invoke(false, _adTag);
			}
			else if (_adState.Equals ("click"))
			{
				AddonConfig.OnInterstitialAdUserClickEvent.Invoke (_adTag);
			}
			else if (_adState.Equals ("failed"))
			{
                AddonConfig.OnInterstitialAdNothing2ShowEvent.Invoke(_adTag);
			}
			else if (_adState.Equals ("available"))
			{
                AddonConfig.OnInterstitialAdIsReadyEvent.Invoke(true, _adTag);
			}
			else if (_adState.Equals ("fetch_failed"))
			{
                AddonConfig.OnInterstitialAdIsReadyEvent.Invoke(false, _adTag);
			}
			else if (_adState.Equals ("audio_starting"))
			{
                AddonConfig.OnInterstitialAdAudioMuteRequestEvent.Invoke(true, _adTag);
			}
			else if (_adState.Equals ("audio_finished"))
			{
                AddonConfig.OnInterstitialAdAudioMuteRequestEvent.Invoke(false, _adTag);
			}
		}


		public void FetchVideoAd ()
		{
			if (m_isInitialized == true && HZVideoAd.IsAvailable() == false)
                HZVideoAd.Fetch();
		}

		/// <summary>
		/// Showing video ad.
		/// Simulates ad failed event and fetches ad if ad isn't ready.
		/// </summary>
		public void ShowVideoAd ()
		{
            if (m_isInitialized == false)
                return;

			// Video has no payer check, so payers still get video ads. With nothing ready it
			// reports a failure and fetches, the same as interstitials.
			if (HZVideoAd.IsAvailable() == false)
			{
				// ourself call video ad is something wrong event
                VideoAdEventHandler("failed", "client side call");
                HZVideoAd.Fetch();
				return;
			}

            // show ad
            HZVideoAd.Show();
		}

		private void Init_VideoAd()
		{
            HZVideoAd.AdDisplayListener _listener = delegate (string _adState, string _adTag)
            {
                VideoAdEventHandler(_adState, _adTag);
            };
            HZVideoAd.SetDisplayListener(_listener);

			if (HZVideoAd.IsAvailable() == false)
				HZVideoAd.Fetch();
		}

		private void Terminate_VideoAd()
		{
            HZVideoAd.SetDisplayListener(null);
		}

		/// <summary>
		/// A hide reports the ad closed and fetches the next one; "available" and "fetch_failed"
		/// report readiness as true and false.
		/// </summary>
		private void VideoAdEventHandler (string _adState, string _adTag)
		{
            if (m_owner == null)
                return;

            if(_adState.Equals("show"))
            {
                AddonConfig.OnVideoAdInDisplayEvent.Invoke(true, _adTag);
            }
            else if (_adState.Equals("hide"))
            {
                AddonConfig.OnVideoAdInDisplayEvent.Invoke(false, _adTag);
                HZVideoAd.Fetch();
            }
            else if (_adState.Equals("click"))
            {
                AddonConfig.OnVideoAdUserClickEvent.Invoke(_adTag);
            }
            else if (_adState.Equals("failed"))
            {
                AddonConfig.OnVideoAdNothing2ShowEvent.Invoke(_adTag);
            }
            else if (_adState.Equals("available"))
            {
                AddonConfig.OnVideoAdIsReadyEvent.Invoke(true, _adTag);
            }
            else if (_adState.Equals("fetch_failed"))
            {
                AddonConfig.OnVideoAdIsReadyEvent.Invoke(false, _adTag);
            }
            else if (_adState.Equals("audio_starting"))
            {
                AddonConfig.OnVideoAdAudioMuteRequestEvent.Invoke(true, _adTag);
            }
            else if (_adState.Equals("audio_finished"))
            {
                AddonConfig.OnVideoAdAudioMuteRequestEvent.Invoke(false, _adTag);
            }
		}


		/// <summary>
		/// Looks up the owner's config on every use, so it may only be read once m_owner is set;
		/// each handler checks that first.
		/// </summary>
		GameLibrary.Revenue.Ads.Addons.Config.RevenueAdsAddonConfig AddonConfig
		{
			get { return m_owner.AddonConfig as GameLibrary.Revenue.Ads.Addons.Config.RevenueAdsAddonConfig; }
		}

		/// <summary>
		/// Reads the current user's Heyzap addon data through the GameApp singleton and returns its
		/// stored payer flag. With no such data the user counts as a non-payer, so a user without
		/// the data still gets every ad kind.
		/// </summary>
		bool UserIsPayer
		{
			get
			{
				if (m_addonUserData == null)
				{
					m_addonUserData = Singleton<GameLibrary.Core.App.GameApp>.Instance.UserMgr.GetCurrentUser.GetAddonData (HeyzapBackendAddon.ADDON_TOKEN) as HeyzapAddonUserData;
				}
					
				return m_addonUserData!= null ? m_addonUserData.UserIsPayer.StoredValue : false;
			}
		}


		public void Init(GameLibrary.Revenue.Ads.Addons.RevenueAdsAddon _owner, HeyzapBackendAddon _backend)
		{
			// A call made while initialization is running is ignored; a call after initialization
			// only replaces the owner.
			if(m_isInitializing == true)
				return;

			m_owner = _owner;

            if (m_isInitialized == false)
            {
                m_isInitializing = true;

                // The app's bundle identifier is passed to the SDK before Start is called.
                HeyzapAds.SetBundleIdentifier(UnityEngine.Application.identifier);

                HeyzapAds.Start(m_publisherId, 0);

                // Only debug builds open the mediation test suite and register a network callback
                // listener, whose body does nothing with the callbacks.
                if (Debug.isDebugBuild == true)
                    HeyzapAds.ShowMediationTestSuite();

                if (Debug.isDebugBuild == true)
                {
                    HeyzapAds.NetworkCallbackListener _listener = delegate (string _network, string _callback)
                    {
                    };
                    HeyzapAds.SetNetworkCallbackListener(_listener);
                }

                // The banner listener is registered first, while m_isInitializing is true, because
                // Init_BannerAd checks those flags. The other three Init_ methods also start their
                // first fetch.
                Init_BannerAd();
                Init_IncentivizedAd();
                Init_InterstitialAd();
                Init_VideoAd();

                m_isInitializing = false;

                m_isInitialized = true;
            }

		}


		public void Terminate()
		{
			// Clears the display listeners for the three full-screen ad kinds; a manager that was
			// never initialized returns at once.
			if (m_isInitialized == false)
				return;
			
			Terminate_VideoAd ();
			Terminate_InterstitialAd ();
			Terminate_IncentivizedAd ();
		}

	}
}
