/*
 * Base class for items that trade hard currency for another currency inside the game, with no real
 * money involved. Granting spends HardCurrencyCost of "Hard" from the current wallet, then earns
 * Quantity of the currency named by GetCurrencyToken. Price and PriceDisplay both show the
 * hard-currency cost. Subclasses supply the cost, the quantity and the token, and read them from
 * tweak data through GetTweakData.
 */
using UnityEngine;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Revenue.IAP;
using GameLibrary.Revenue.IAP.Addons.Data;
using GameLibrary.Gameplay.Tweaks.Addons;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;

namespace DRATAVIO.ECDS2017.Gameplay.Revenue
{   
    /// <summary>
    /// Custom class for Extreme 2017
    /// </summary>
    public abstract class TweakableCurrencyWithHardCurrencyInAppPurchaseItem : InAppPurchaseItem
    {

        #region Gets

        protected abstract string GetCurrencyToken { get; }
        protected abstract uint HardCurrencyCost { get; }
        protected abstract uint Quantity { get; }

        #endregion

        #region Constructor

        protected TweakableCurrencyWithHardCurrencyInAppPurchaseItem()
        : base()
        {
        }

        #endregion

        #region InAppPurchaseItem API

        /// <summary>
        /// HardCurrencyCost is computed by the subclass on each read, so the price follows current
        /// tweak values.
        /// </summary>
        public override uint Price { get { return HardCurrencyCost; } }
        public override string PriceDisplay { get { return HardCurrencyCost.ToString(); } }
        public override bool PurchaseWithRealMoney { get { return false; } }
        public override string QuantityDisplay { get { return Quantity.ToString(); } }

        public override bool GivePurchaseImpl()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                UserWallet wallet = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.Wallet;
                
                // The spend happens first, so currency is credited only after hard currency has
                // actually been deducted. If the balance is too low, the method returns false
                // without crediting anything.
                if(wallet.SpendOfCurrency("Hard", HardCurrencyCost))
                {
                    // The outcome of EarnOfCurrency becomes the result of the whole purchase.
                    return wallet.EarnOfCurrency(GetCurrencyToken, Quantity);
                }
            }

            return false;
        }

        #endregion

        #region Auxiliars

        /// <summary>
        /// Returns null when the tweaks addon is missing or holds another data type. Subclass
        /// getters map that null to 0.
        /// </summary>
        protected ECDS2017TweaksData GetTweakData()
        {
            TweaksBackendAddon tweaksAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
            if (tweaksAddon != null) { return tweaksAddon.Data as ECDS2017TweaksData; }

            return null;
        }

        #endregion
    }
}
