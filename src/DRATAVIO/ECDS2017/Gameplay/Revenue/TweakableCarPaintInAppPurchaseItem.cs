/*
 * Sells one car paint colour for soft currency as a store item asset. Both the price and the
 * displayed price read the soft-currency price for the chosen Color from tweak data, and that
 * lookup runs again on every read. Granting works on the current car of the current user's save
 * slot. It first checks that the car can still buy the colour, then spends soft currency, and only
 * then marks the colour as owned on that CarData. If either of the first two steps fails, nothing
 * changes.
 */
using UnityEngine;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Gameplay.Tweaks.Addons;
using GameLibrary.Revenue.IAP;
using GameLibrary.Revenue.IAP.Addons.Data;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;

namespace DRATAVIO.ECDS2017.Gameplay.Revenue
{
    /// <summary>
    /// Custom class for Extreme 2017
    /// </summary>
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Revenue/InApp/Purchases/Car Paint")]
    public sealed class TweakableCarPaintInAppPurchaseItem : InAppPurchaseItem
    {
        #region Fields

        /// Which car color will be given
        public CarColorType Color;

        #endregion

        #region Constructor

        public TweakableCarPaintInAppPurchaseItem()
         : base()
        {
        }

        #endregion

        #region InAppPurchaseItem API

        /// <summary>
        /// Price and PriceDisplay both go through SoftCurrencyCost, so they follow the live tweak
        /// value for Color rather than a stored number.
        /// </summary>
        public override uint Price { get { return SoftCurrencyCost; } }
        public override string PriceDisplay { get { return SoftCurrencyCost.ToString(); } }
        public override bool PurchaseWithRealMoney { get { return false; } }
        /// <summary>
        /// Each purchase unlocks exactly one colour, so the quantity shown is fixed.
        /// </summary>
        public override string QuantityDisplay { get { return "1"; } }

        public override bool GivePurchaseImpl()
        {
            bool result = false;

            if (Singleton<GameApp>.IsInstanceValid)
            {
                UserData userData = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser;
                UserWallet userWallet = userData.Wallet;
                ECDS2017Slot slot = userData.GetCurrentSlot<ECDS2017Slot>();
                CarData carData = slot.CurrentCarData;

                // Because && short-circuits, SpendOfCurrency is only reached when the colour is
                // not yet owned. An already-owned colour is therefore refused before any soft
                // currency is taken. If the spend fails, result stays false.
                if (carData.CanPurchaseColor(Color) && userWallet.SpendOfCurrency("Soft", SoftCurrencyCost))
                {
                    // PurchaseColor checks ownership again and returns true when it sets the owned
                    // flag. That return value becomes the purchase result.
                    result = carData.PurchaseColor(Color);
                }
            }

            return result;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Looks up the customization entry for Color in tweak data each time the property is read.
        /// </summary>
        private uint SoftCurrencyCost { get { return GetTweakData().GetCarPaintCustomization(Color).SoftCurrenctPrice; } }

        /// <summary>
        /// Returns null when the tweaks addon is missing, or when its Data is not
        /// ECDS2017TweaksData, because of the as casts.
        /// </summary>
        private ECDS2017TweaksData GetTweakData()
        {
            TweaksBackendAddon tweaksAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
            if (tweaksAddon != null) { return tweaksAddon.Data as ECDS2017TweaksData; }

            return null;
        }

        #endregion
    }
}
