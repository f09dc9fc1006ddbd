/*
 * Real-money remove-ads product whose QuantityDisplay is the fixed text "No Ads". Its
 * GivePurchaseImpl returns false, so GivePurchase on this item returns false and never requests a
 * save.
 */
using GameLibrary.Core.App ;
using GameLibrary.Core.SaveGame.Data ;
using GameLibrary.Core.Utils ;
using UnityEngine ;
using UnityEngine.Purchasing ;

namespace GameLibrary.Revenue.IAP.Addons.Data
{
    [ CreateAssetMenu( menuName = "Game Library/Revenue/InApp/Purchases/Remove Ads" ) ]
    public sealed class RemoveAdsInAppPurchaseItem : InAppPurchaseItem
    {
        public override bool PurchaseWithRealMoney
        {
            get
            {
                return true ;
            }
        }

        public override string QuantityDisplay
        {
            get
            {
                return "No Ads" ;
            }
        }

        public override bool GivePurchaseImpl()
        {
            return false ;
        }
    }
}
