/*
 * An addon that requests video, incentivized, interstitial and banner ads. Each format has a fetch
 * request and a show request. The show requests for video, incentivized and interstitial ads
 * return a bool. Banners can be shown at the top or bottom, hidden, or hidden and refreshed.
 */
using GameLibrary.Core.Addons.Interfaces;

namespace GameLibrary.Revenue.Ads.Addons.Interfaces
{
    public interface IRevenueAdsAddon : IAddon
    {
        // Video
        void RequestFetchVideoAd();
        bool RequestShowVideoAd();
        
        // Incent
        void RequestFetchIncentivizedAd();
        bool RequestShowIncentivizedAd();
        
        // Int
        void RequestFetchInterstitialAd();
        bool RequestShowInterstitialAd();
        
        // Banner
        void RequestFetchBannerAd();
        void RequestShowTopBannerAd();
        void RequestShowBottomBannerAd();
        void RequestHideBannerAd();
        void RequestHideAndRefreshBannerAd();
    }
}
