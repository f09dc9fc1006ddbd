/*
 * Abstract asset for one purchasable product. Designer fields give its name, store product type
 * and UI prefab, and StoreProduct is hidden from the Inspector. Until StoreProduct is set, Title,
 * Description and PriceDisplay show "??" and Price is 0. GivePurchase runs the subclass's
 * GivePurchaseImpl and requests a save only when that reports success.
 */
using GameLibrary.Core.App ;
using GameLibrary.Core.SaveGame.Data ;
using GameLibrary.Core.Utils ;
using UnityEngine ;
using UnityEngine.Purchasing ;

namespace GameLibrary.Revenue.IAP.Addons.Data
{
    public abstract class InAppPurchaseItem : ScriptableObject
    {
        public string        ProductName ;
        public ProductType   ProductType ;
        public GameObject    PrefabUI ;

        [ HideInInspector ]
        public Product StoreProduct ;

        public virtual string Title
        {
            get
            {
                return StoreProduct == null ? "??" : StoreProduct.metadata.localizedTitle ;
            }
        }

        public virtual string Description
        {
            get
            {
                return StoreProduct == null ? "??" : StoreProduct.metadata.localizedDescription ;
            }
        }

        public virtual uint Price
        {
            get
            {
                // The explicit decimal-to-uint cast drops the fraction, so 4.99 becomes 4, and it
                // throws OverflowException for negative or too-large values.
                return StoreProduct == null ? 0 : ( uint )StoreProduct.metadata.localizedPrice ;
            }
        }

        public virtual string PriceDisplay
        {
            get
            {
                return StoreProduct == null ? "??" : StoreProduct.metadata.localizedPriceString ;
            }
        }

        public abstract bool PurchaseWithRealMoney
        {
            get ;
        }

        public abstract string QuantityDisplay
        {
            get ;
        }

        public virtual bool ShowNotifications
        {
            get
            {
                return true ;
            }
        }

        /// <summary>
        /// On a false grant it returns false without saving. On success it requests a save before
        /// returning true.
        /// </summary>
        public bool GivePurchase()
        {
            if ( !GivePurchaseImpl() )
            {
                return false ;
            }

            Singleton<GameApp>.Instance.RequestSaveGame() ;
            return true ;
        }

        public abstract bool GivePurchaseImpl() ;
    }
}
