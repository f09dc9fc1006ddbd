/*
 * Base for items bought with the "Hard" currency instead of real money. Price and PriceDisplay
 * come from HardCurrencyPrice rather than store metadata, and PurchaseWithRealMoney is false.
 */
using GameLibrary.Core.App ;
using GameLibrary.Core.SaveGame.Data ;
using GameLibrary.Core.Utils ;
using UnityEngine.Purchasing ;

namespace GameLibrary.Revenue.IAP.Addons.Data
{
    public abstract class CurrencyWithHardCurrencyInAppPurchaseItem : InAppPurchaseItem
    {
        protected abstract string GetCurrencyToken
        {
            get ;
        }

        public override uint Price
        {
            get
            {
                return HardCurrencyPrice ;
            }
        }

        public override string PriceDisplay
        {
            get
            {
                return HardCurrencyPrice.ToString() ;
            }
        }

        public override bool PurchaseWithRealMoney
        {
            get
            {
                return false ;
            }
        }

        public override string QuantityDisplay
        {
            get
            {
                return Quantity.ToString() ;
            }
        }

        public uint HardCurrencyPrice ;
        public uint Quantity ;

        /// <summary>
        /// Spends HardCurrencyPrice of "Hard" first and earns Quantity of the subclass's currency
        /// only if that spend succeeds. For example, price 50 and quantity 1000 give -50 Hard and
        /// then +1000 of the token. If the spend fails, nothing is earned and false is returned.
        /// </summary>
        public override bool GivePurchaseImpl()
        {
            if ( Singleton<GameApp>.IsInstanceValid )
            {
                UserWallet wallet = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.Wallet ;
                if ( wallet.SpendOfCurrency( "Hard", HardCurrencyPrice ) )
                {
                    return wallet.EarnOfCurrency( GetCurrencyToken, Quantity ) ;
                }
            }

            return false ;
        }
    }
}
