/*
 * Base for real-money purchases that add Quantity units of the currency named by the subclass's
 * token to the current user's wallet. GivePurchaseImpl returns false when no valid GameApp exists
 * and otherwise returns EarnOfCurrency's result. A false result makes GivePurchase skip its save
 * request.
 */
using GameLibrary.Core.App ;
using GameLibrary.Core.SaveGame.Data ;
using GameLibrary.Core.Utils ;
using UnityEngine.Purchasing ;

namespace GameLibrary.Revenue.IAP.Addons.Data
{
    public abstract class CurrencyInAppPurchaseItem : InAppPurchaseItem
    {
        protected abstract string GetCurrencyToken
        {
            get ;
        }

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
                return Quantity.ToString() ;
            }
        }

        /// <summary>
        /// Unsigned, so a grant can never be negative. Zero passes zero to EarnOfCurrency.
        /// </summary>
        public uint Quantity ;

        public override bool GivePurchaseImpl()
        {
            if ( Singleton<GameApp>.IsInstanceValid )
            {
                return Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.Wallet.EarnOfCurrency( GetCurrencyToken, Quantity ) ;
            }

            return false ;
        }
    }
}
