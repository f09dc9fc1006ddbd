/*
 * Declares the abstract settings base for ad add-ons. It holds one UnityEvent per ad format and
 * outcome, carrying a string and, for the boolean variants, a bool first. It also holds the
 * interstitial wait in seconds, which RevenueAdsAddon reads when it starts its wake-up timer. The
 * add-on name is the concrete config type name with "RevenueAdsAddonConfig" removed, so a subclass
 * named FooRevenueAdsAddonConfig reports "Foo", and that name keys the per-user add-on data.
 */
namespace GameLibrary.Revenue.Ads.Addons.Config
{
    using Core.Addons.Config;
    using UnityEngine.Events;

    public abstract class RevenueAdsAddonConfig : AddonConfig
    {
        /// <summary>
        /// The concrete subclasses exist because Unity's serializer cannot store an open generic
        /// UnityEvent&lt;T&gt;, and Serializable is what lets these subclasses be serialized.
        /// </summary>
        [System.Serializable] public class RevenueAdsEvent              : UnityEvent<string>       {}
        /// <summary>
        /// Listeners receive the bool first and the string second, in the order of the generic
        /// arguments.
        /// </summary>
        [System.Serializable] public class RevenueAdsBooleanEvent       : UnityEvent<bool, string> {}

        /// <summary>
        /// Readonly fixes only which event object each config instance owns; listeners can still be
        /// added to and removed from it at any time.
        /// </summary>
        public readonly RevenueAdsBooleanEvent OnBannerAdInDisplayEvent             = new RevenueAdsBooleanEvent ();
        public readonly RevenueAdsEvent        OnBannerAdUserClickEvent             = new RevenueAdsEvent        ();
        public readonly RevenueAdsBooleanEvent OnIncentivizedAdIsReadyEvent         = new RevenueAdsBooleanEvent ();
        public readonly RevenueAdsEvent        OnIncentivizedAdNothing2ShowEvent    = new RevenueAdsEvent        ();
        public readonly RevenueAdsBooleanEvent OnIncentivizedAdAudioMuteRequestEvent= new RevenueAdsBooleanEvent ();
        public readonly RevenueAdsBooleanEvent OnIncentivizedAdInDisplayEvent       = new RevenueAdsBooleanEvent ();
        public readonly RevenueAdsEvent        OnIncentivizedAdUserClickEvent       = new RevenueAdsEvent        ();
        public readonly RevenueAdsBooleanEvent OnIncentivizedAdShouldGiveRewardEvent= new RevenueAdsBooleanEvent ();
        public readonly RevenueAdsBooleanEvent OnInterstitialAdIsReadyEvent         = new RevenueAdsBooleanEvent ();
        public readonly RevenueAdsEvent        OnInterstitialAdNothing2ShowEvent    = new RevenueAdsEvent        ();
        public readonly RevenueAdsBooleanEvent OnInterstitialAdAudioMuteRequestEvent= new RevenueAdsBooleanEvent ();
        public readonly RevenueAdsBooleanEvent OnInterstitialAdInDisplayEvent       = new RevenueAdsBooleanEvent ();
        public readonly RevenueAdsEvent        OnInterstitialAdUserClickEvent       = new RevenueAdsEvent        ();
        public readonly RevenueAdsBooleanEvent OnVideoAdIsReadyEvent                = new RevenueAdsBooleanEvent ();
        public readonly RevenueAdsEvent        OnVideoAdNothing2ShowEvent           = new RevenueAdsEvent        ();
        public readonly RevenueAdsBooleanEvent OnVideoAdAudioMuteRequestEvent       = new RevenueAdsBooleanEvent ();
        public readonly RevenueAdsBooleanEvent OnVideoAdInDisplayEvent              = new RevenueAdsBooleanEvent ();
        public readonly RevenueAdsEvent        OnVideoAdUserClickEvent              = new RevenueAdsEvent        ();

        /// <summary>
        /// Seconds between interstitial permissions. RevenueAdsAddon reads it once, when its
        /// wake-up coroutine starts, so changing it later has no effect on a timer that is already
        /// running. The default of 300 allows at most one interstitial per five minutes of real
        /// time.
        /// </summary>
        public uint InterestitialDelay = 300;

        /// <summary>
        /// Protected, so only a concrete ad config subclass can be created.
        /// </summary>
        protected RevenueAdsAddonConfig() {}

        // overrides
        public override string  AddonName       { get { return GetType ().Name.Replace ( nameof ( RevenueAdsAddonConfig ), string.Empty ); } }
        /// <summary>
        /// Every ads config reports ring 3 unless a subclass overrides this again.
        /// </summary>
        public override int     Ring            { get { return 3; } }
    }
}
