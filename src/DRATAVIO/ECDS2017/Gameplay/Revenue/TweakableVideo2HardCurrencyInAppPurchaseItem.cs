/*
 * Ad-reward item that grants hard currency, with the amount read from tweak data for the pack
 * chosen in PackId.
 */
using UnityEngine;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;

namespace DRATAVIO.ECDS2017.Gameplay.Revenue
{
    /// <summary>
    /// Custom class for Extreme 2017
    /// </summary>
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Revenue/InApp/Purchases/Video 2 Hard Currency")]
    public sealed class TweakableVideo2HardCurrencyInAppPurchaseItem : TweakableVideo2CurrencyInAppPurchaseItem
    {
        #region Gets

        protected override string GetCurrencyToken { get { return "Hard"; } }
        /// <summary>
        /// Read when the reward is paid out; it gives 0 when tweak data is missing, so the wallet
        /// gains nothing.
        /// </summary>
        protected override uint Quantity { get { ECDS2017TweaksData data = GetTweakData(); return data != null ? data.GetStoreCurrencyItem4Pack(PackId).Amount : 0; } }

        #endregion

        #region Fields

        /// <summary>
        /// Set on the asset; selects the store pack whose Amount is granted after the ad.
        /// </summary>
        public PackHardCurrencyType PackId;

        #endregion
    }
}
