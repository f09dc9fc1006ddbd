/*
 * Real-money currency purchase that credits Quantity to the "Soft" wallet currency through the
 * shared currency-item grant.
 */
using UnityEngine ;

namespace GameLibrary.Revenue.IAP.Addons.Data
{
    [ CreateAssetMenu( menuName = "Game Library/Revenue/InApp/Purchases/Soft Currency" ) ]
    public sealed class SoftCurrencyInAppPurchaseItem : CurrencyInAppPurchaseItem
    {
        protected override string GetCurrencyToken
        {
            get
            {
                return "Soft" ;
            }
        }
    }
}
