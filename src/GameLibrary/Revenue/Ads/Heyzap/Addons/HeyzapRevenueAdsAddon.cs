/*
 * Ads addon that passes each fetch, show and hide request from the revenue ads base on to the
 * HeyzapManager owned by the backend addon. The manager reference is only set in InitializeImpl,
 * after the base initialization coroutine has finished. Until then, and again after
 * deinitialization, every Impl method returns without doing anything. Initialization hands this
 * addon to the manager as its owner, which is how Heyzap callbacks reach the event hooks on this
 * addon's config.
 */
using System.Collections;

using Core = GameLibrary.Core;

namespace GameLibrary.Revenue.Ads.Heyzap.Addons
{
	
	/// <summary>
	/// Heyzap revenue ads addon.
	/// </summary>
	public sealed class HeyzapRevenueAdsAddon
		: Revenue.Ads.Addons.RevenueAdsAddon
    {
		GameLibrary.Revenue.Ads.Heyzap.Integration.HeyzapManager m_heyzapManager;

        public HeyzapRevenueAdsAddon(Config.HeyzapRevenueAdsAddonConfig _config)
		:base(_config)
		{
        }

		protected override void FetchVideoAdImpl()
		{
			if (m_heyzapManager == null)
				return;
			m_heyzapManager.FetchVideoAd ();
		}

		protected override void ShowVideoAdImpl()
		{
			if (m_heyzapManager == null)
				return;
			m_heyzapManager.ShowVideoAd ();
		}


		protected override void FetchIncentivizedAdImpl()
		{
			if (m_heyzapManager == null)
				return;
			m_heyzapManager.FetchIncentivizedAd ();
		}

		protected override void ShowIncentivizedAdImpl()
		{
			if (m_heyzapManager == null)
				return;
			m_heyzapManager.ShowIncentivizedAd ();
		}


		protected override void FetchInterstitialAdImpl()
		{
			if (m_heyzapManager == null)
				return;
			m_heyzapManager.FetchInterstitialAd ();
		}

		protected override void ShowInterstitialAdImpl()
		{
			if (m_heyzapManager == null)
				return;
			m_heyzapManager.ShowInterstitialAd ();
		}


		protected override void FetchBannerAdImpl()
		{
			if (m_heyzapManager == null)
				return;
			m_heyzapManager.FetchBannerAd ();
		}

		protected override void ShowTopBannerAdImpl()
		{
			if (m_heyzapManager == null)
				return;
			m_heyzapManager.ShowTopBannerAd ();
		}

		protected override void ShowBottomBannerAdImpl()
		{
			if (m_heyzapManager == null)
				return;
			m_heyzapManager.ShowBottomBannerAd ();
		}

		protected override void HideBannerAdImpl()
		{
			if (m_heyzapManager == null)
				return;
			m_heyzapManager.HideBannerAd ();
		}

		protected override void HideAndRefreshBannerAdImpl()
		{
			if (m_heyzapManager == null)
				return;
			m_heyzapManager.HideAndRefreshBannerAd ();
		}

		protected override IEnumerator InitializeImpl(Core.App.GameApp _theApp)
		{
			// The base initialization runs to completion before the backend is looked up.
			yield return _theApp.StartCoroutine (base.InitializeImpl (_theApp));
            
            var theBackend = m_backend as HeyzapBackendAddon;
			// If the backend is missing or is not the Heyzap one, m_heyzapManager stays null and
			// every request below is ignored.
			if(theBackend != null)
			{
				m_heyzapManager = theBackend.HeyzapManager;
				// On a manager that is already initialized, Init only replaces the owner and does
				// not start the SDK a second time.
				m_heyzapManager.Init (this, theBackend);
			}
		}

		protected override void DeinitializedImpl()
		{
			if(m_heyzapManager != null)
			{
				// Terminate clears the listeners for video, interstitial and incentivized ads
				// before the reference is dropped; the base teardown runs last.
				m_heyzapManager.Terminate ();
				m_heyzapManager = null;
			}
			base.DeinitializedImpl ();
		}

	}
}
