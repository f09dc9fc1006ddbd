// Stand-in for the Heyzap ads SDK (namespace Heyzap): Start resets the ad formats; a fetch caches an
// ad when the networks have fill (display state "available", else "fetch_failed"); showing a cached
// ad raises "show", "audio_starting", for a rewarded ad "incentivized_result_complete", then
// "audio_finished" and "hide", and uses the ad up; showing with none cached raises "failed". A banner
// raises "loaded" when shown and is visible until hidden or destroyed.
namespace Heyzap
{
    public static class HeyzapAds
    {
        public delegate void NetworkCallbackListener(string network, string callback);

        /// <summary>Whether the ad networks have an ad to give when one is fetched</summary>
        public static bool HasFill = true;

        public static void SetBundleIdentifier(string bundleId) { }

        public static void Start(string publisherId, int options)
        {
            HasFill = true;
            HZIncentivizedAd.Reset();
            HZInterstitialAd.Reset();
            HZVideoAd.Reset();
            HZBannerAd.Destroy();
        }

        public static void ShowMediationTestSuite() { }

        public static void SetNetworkCallbackListener(NetworkCallbackListener listener) { }
    }

    public abstract class HZFullScreenAd<T>
    {
        public delegate void AdDisplayListener(string state, string tag);

        private static AdDisplayListener s_listener;
        private static bool s_available;

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            s_listener = listener;
        }

        public static bool IsAvailable()
        {
            return s_available;
        }

        public static void Fetch()
        {
            s_available = HeyzapAds.HasFill;
            Raise(s_available ? "available" : "fetch_failed");
        }

        public static void Show()
        {
            if (!s_available)
            {
                Raise("failed");
                return;
            }
            s_available = false;
            Raise("show");
            Raise("audio_starting");
            if (typeof(T) == typeof(HZIncentivizedAd))
                Raise("incentivized_result_complete");
            Raise("audio_finished");
            Raise("hide");
        }

        internal static void Reset()
        {
            s_available = false;
            s_listener = null;
        }

        private static void Raise(string _state)
        {
            if (s_listener != null)
                s_listener(_state, "default");
        }
    }

    public sealed class HZIncentivizedAd : HZFullScreenAd<HZIncentivizedAd> { }

    public sealed class HZInterstitialAd : HZFullScreenAd<HZInterstitialAd> { }

    public sealed class HZVideoAd : HZFullScreenAd<HZVideoAd> { }

    public sealed class HZBannerShowOptions
    {
        public string Position = "bottom";
    }

    public static class HZBannerAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private static AdDisplayListener s_listener;

        /// <summary>Where the banner is shown: "top" or "bottom"; null while no banner is visible</summary>
        public static string VisibleAt { get; private set; }

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            s_listener = listener;
        }

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            VisibleAt = options.Position;
            if (s_listener != null)
                s_listener("loaded", "default");
        }

        public static void Hide()
        {
            VisibleAt = null;
        }

        public static void Destroy()
        {
            VisibleAt = null;
        }
    }
}
