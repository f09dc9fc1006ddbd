/*
 * Tests the Heyzap revenue addon on rewarded videos, interstitials and banners. StartAds builds an
 * ads config whose events append readable strings to m_events. It starts an app with the save-data
 * and Heyzap addon configs plus that config, then either starts a new game or loads the saved one.
 * The tests compare m_events in order, and use HeyzapAds.HasFill and HZBannerAd.VisibleAt to
 * control and observe the ads.
 */
using System.Collections.Generic;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.App;
using GameLibrary.Revenue.Ads.Heyzap.Addons;
using GameLibrary.Revenue.Ads.Heyzap.Addons.Config;
using GameLibrary.Revenue.Ads.Heyzap.SaveGame.Data;
using Heyzap;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.Revenue
{
    public class AdsTests : PlayerTest
    {
        /// <summary>
        /// Collects events from every StartAds call within one test; tests clear it between phases.
        /// </summary>
        private readonly List<string> m_events = new List<string>();

        /// <summary>
        /// An app with the Heyzap addons as the start joins them (interstitials every _delay seconds)
        /// </summary>
        private HeyzapRevenueAdsAddon StartAds(uint _delay, bool _newGame = true)
        {
            var config = ScriptableObject.CreateInstance<HeyzapRevenueAdsAddonConfig>();
            config.InterestitialDelay = _delay;
            config.OnIncentivizedAdInDisplayEvent.AddListener((_shown, _tag) => m_events.Add("rewarded display " + _shown));
            config.OnIncentivizedAdShouldGiveRewardEvent.AddListener((_give, _tag) => m_events.Add("reward " + _give));
            config.OnIncentivizedAdNothing2ShowEvent.AddListener(_tag => m_events.Add("rewarded nothing " + _tag));
            config.OnInterstitialAdInDisplayEvent.AddListener((_shown, _tag) => m_events.Add("interstitial display " + _shown));
            config.OnBannerAdInDisplayEvent.AddListener((_shown, _tag) => m_events.Add("banner display " + _shown));

            var app = CreateApp(Resources.Load<AddonConfig>("Addons/JsonStream"), Resources.Load<AddonConfig>("Addons/Heyzap"), config);
            RunUntilReady(app);
            if (_newGame)
                app.RequestNewGame();
            else
                LoadGame(app);
            return app.GetAddon<HeyzapRevenueAdsAddon>(HeyzapBackendAddon.ADDON_TOKEN);
        }

        /// <summary>
        /// Runs exactly _count frames, since the condition never becomes true.
        /// </summary>
        private static void Frames(int _count)
        {
            Host.RunUntil(() => false, _count);
        }

        [Fact]
        public void ARewardedVideoCompletesAndRewardsThenNothingIsShownWhenNoneWasFetched()
        {
            var ads = StartAds(300);

            // The first rewarded video still runs with HasFill off: it shows, rewards, then hides.
            // For the next request nothing was fetched, so it yields only the "nothing" event
            // tagged "client side call".
            HeyzapAds.HasFill = false;
            Assert.True(ads.RequestShowIncentivizedAd());
            Frames(2);
            Assert.Equal(new[] { "rewarded display True", "reward True", "rewarded display False" }, m_events);

            m_events.Clear();
            ads.RequestShowIncentivizedAd();
            Frames(2);
            Assert.Equal(new[] { "rewarded nothing client side call" }, m_events);
        }

        [Fact]
        public void InterstitialsKeepTheirIntervalAndBannersShowAndHide()
        {
            var ads = StartAds(2);

            // With a 2-second delay, an interstitial right after start is refused. After 65 frames
            // one is shown, and another straight after is refused.
            Assert.False(ads.RequestShowInterstitialAd());
            Host.RunUntil(() => false, 65);
            Assert.True(ads.RequestShowInterstitialAd());
            Assert.False(ads.RequestShowInterstitialAd());
            Frames(2);
            Assert.Equal(new[] { "interstitial display True", "interstitial display False" }, m_events);
            // Still refused two frames after the shown ad has closed.
            Assert.False(ads.RequestShowInterstitialAd());

            m_events.Clear();
            // The top banner reports its position through VisibleAt; hiding it sets that back to
            // null.
            ads.RequestShowTopBannerAd();
            Frames(2);
            Assert.Equal("top", HZBannerAd.VisibleAt);
            Assert.Equal(new[] { "banner display True" }, m_events);
            ads.RequestHideBannerAd();
            Frames(2);
            Assert.Null(HZBannerAd.VisibleAt);
        }

        [Fact]
        public void APayerGetsNeitherInterstitialsNorBanners()
        {
            StartAds(1);
            var data = (HeyzapAddonUserData)GameApp.Instance.UserMgr.GetCurrentUser.GetAddonData(HeyzapBackendAddon.ADDON_TOKEN);
            // The user is marked as a payer and the game saved; after Restart the save is loaded,
            // and every interstitial and banner request must stay silent.
            data.UserIsPayer.StoredValue = true;
            GameApp.Instance.RequestSaveGame();

            Restart();
            var ads = StartAds(1, false);
            // The wait is longer than the 65 frames that let a 2-second interval pass in the
            // interstitial test.
            Host.RunUntil(() => false, 100);
            Assert.False(ads.RequestShowInterstitialAd());
            ads.RequestShowBottomBannerAd();
            Frames(2);
            Assert.Null(HZBannerAd.VisibleAt);
            Assert.Empty(m_events);
        }
    }
}
