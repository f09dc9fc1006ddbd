/*
 * Real-money currency purchase that credits Quantity to the "Hard" wallet currency, the token
 * spent by hard-currency-priced items.
 */
using UnityEngine ;

namespace GameLibrary.Revenue.IAP.Addons.Data
{
    [ CreateAssetMenu( menuName = "Game Library/Revenue/InApp/Purchases/Hard Currency" ) ]
    public sealed class HardCurrencyInAppPurchaseItem : CurrencyInAppPurchaseItem
    {
        protected override string GetCurrencyToken
        {
            get
            {
                return "Hard" ;
            }
        }
    }
}
