/*
 * Soft-currency pack paid for with hard currency. Both the soft amount given and the hard price
 * charged are read from the same store item for PackId.
 */
using UnityEngine;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Store.Implementation;

namespace DRATAVIO.ECDS2017.Gameplay.Revenue
{
    /// <summary>
    /// Custom class for Extreme 2017
    /// </summary>
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Revenue/InApp/Purchases/Soft Currency With Hard Currency")]
    public sealed class TweakableSoftCurrencyWithHardCurrencyInAppPurchaseItem : TweakableCurrencyWithHardCurrencyInAppPurchaseItem
    {
        #region Gets

        protected override string GetCurrencyToken { get { return "Soft"; } }
        /// <summary>
        /// Returns 0 when tweak data is missing; otherwise it returns the store item's Amount.
        /// </summary>
        protected override uint Quantity { get { ECDS2017TweaksData data = GetTweakData(); return data != null ? data.GetStoreCurrencyItem4Pack(PackId).Amount : 0; } }
        /// <summary>
        /// The store item is cast to StoreSoftCurrencyItem to reach HardCurrencyPrice. Without
        /// tweak data the cost reads as 0.
        /// </summary>
        protected override uint HardCurrencyCost { get { ECDS2017TweaksData data = GetTweakData(); return data != null ? ((StoreSoftCurrencyItem)data.GetStoreCurrencyItem4Pack(PackId)).HardCurrencyPrice : 0; } }

        #endregion

        #region Fields

        /// <summary>
        /// Set on the asset; selects the store pack that supplies both the amount and the
        /// hard-currency price.
        /// </summary>
        public PackSoftCurrencyType PackId;

        #endregion
    }
}
