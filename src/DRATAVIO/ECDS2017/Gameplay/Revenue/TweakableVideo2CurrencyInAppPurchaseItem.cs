/*
 * Grants currency as a reward for watching an incentivized ad, not for a payment. GivePurchaseImpl
 * subscribes two handlers to events on the ad addon's config, then asks the addon to show an ad.
 * The reward arrives later through the give-reward event, whose handler credits the wallet and
 * requests a save. The give-reward event, the nothing-to-show event and a refused show request all
 * detach both listeners and clear m_cfg. m_cfg is the state shared between the request and its
 * callbacks.
 */
using UnityEngine;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Revenue.IAP;
using GameLibrary.Revenue.IAP.Addons.Data;
using GameLibrary.Revenue.Ads.Addons.Interfaces;
using GameLibrary.Revenue.Ads.Heyzap.Addons;
using GameLibrary.Revenue.Ads.Heyzap.Addons.Config;
using GameLibrary.Gameplay.Tweaks.Addons;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;

namespace DRATAVIO.ECDS2017.Gameplay.Revenue
{   
    /// <summary>
    /// Custom class for Extreme 2017
    /// </summary>
    public abstract class TweakableVideo2CurrencyInAppPurchaseItem : InAppPurchaseItem
    {
        #region Gets

        protected abstract string GetCurrencyToken { get; }
        protected abstract uint Quantity { get; }

        #endregion

        #region Constructor

        protected TweakableVideo2CurrencyInAppPurchaseItem()
        : base()
        {
        }

        #endregion

        #region InAppPurchaseItem API

        public override bool PurchaseWithRealMoney { get { return false; } }
        public override string QuantityDisplay { get { return Quantity.ToString(); } }
        /// <summary>
        /// Notifications are switched off for this item.
        /// </summary>
        public override bool ShowNotifications { get { return false; } }

        public override bool GivePurchaseImpl()
        {
            if(!Singleton<GameApp>.IsInstanceValid)
            {
                return false;
            }

            // The ad addon is fetched by token and cast with as. If it is absent or of another
            // type, the method returns before subscribing anything.
            HeyzapRevenueAdsAddon revenue = Singleton<GameApp>.Instance.GetAddon<IRevenueAdsAddon>(HeyzapBackendAddon.ADDON_TOKEN) as HeyzapRevenueAdsAddon;
            
            if (revenue == null)
            {
                return false;
            }

            // Both listeners are attached before RequestShowIncentivizedAd, so an outcome raised
            // by the show request can reach this item.
            m_cfg = (HeyzapRevenueAdsAddonConfig)revenue.AddonConfig;
            m_cfg.OnIncentivizedAdShouldGiveRewardEvent.AddListener(OnIncentivizedAdShouldGiveRewardEventHandler);
            m_cfg.OnIncentivizedAdNothing2ShowEvent.AddListener(OnIncentivizedAdNothing2ShowEventHandler);

            // True here only means the ad was requested. The currency is credited later, in
            // OnIncentivizedAdShouldGiveRewardEventHandler.
            if (revenue.RequestShowIncentivizedAd())
            {
                return true;
            }

            // A refused show request runs the same cleanup as an empty ad inventory, with "Client
            // Side" as the tag, so the listeners added above do not linger.
            OnIncentivizedAdNothing2ShowEventHandler("Client Side");

            return false;
        }

        #endregion

        #region Auxiliars

        protected ECDS2017TweaksData GetTweakData()
        {
            TweaksBackendAddon tweaksAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
            if (tweaksAddon != null) { return tweaksAddon.Data as ECDS2017TweaksData; }

            return null;
        }

        private void OnIncentivizedAdShouldGiveRewardEventHandler(bool _giveReward, string _adTag)
        {
            // Detaches both listeners first, whether or not a reward is due, so later events from
            // this config no longer reach this item.
            OnIncentivizedAdNothing2ShowEventHandler(_adTag);

            if(_giveReward)
            {
                GameApp app = Singleton<GameApp>.Instance;
                
                // Quantity is read at reward time, so it reflects the tweak data at that moment.
                // The result of the earn is not checked. A save is requested right after.
                app.UserMgr.GetCurrentUser.Wallet.EarnOfCurrency(GetCurrencyToken, Quantity);
                app.RequestSaveGame();
            }
        }

        /// <summary>
        /// Works both as the nothing-to-show handler and as shared cleanup. The null check makes a
        /// second call a no-op once m_cfg has been cleared.
        /// </summary>
        private void OnIncentivizedAdNothing2ShowEventHandler(string _adTag)
        {
            if(m_cfg == null)
            {
                return;
            }

            m_cfg.OnIncentivizedAdNothing2ShowEvent.RemoveListener(OnIncentivizedAdNothing2ShowEventHandler);
            m_cfg.OnIncentivizedAdShouldGiveRewardEvent.RemoveListener(OnIncentivizedAdShouldGiveRewardEventHandler);
            m_cfg = null;
        }

        #endregion

        #region Fields

        /// <summary>
        /// The config whose events are currently subscribed. It is non-null only between a request
        /// and its first outcome.
        /// </summary>
        private HeyzapRevenueAdsAddonConfig m_cfg;

        #endregion
    }
}
