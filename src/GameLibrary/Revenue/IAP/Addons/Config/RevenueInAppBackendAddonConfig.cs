/*
 * Asset configuration for the in-app purchase backend addon. GetAddonType reports
 * RevenueInAppBackendAddon, CreateAddon builds one from this config, and Ring returns the fixed
 * value 3. It also holds the purchase catalog and the UnityEvents for restore, purchase success,
 * pending purchase, purchase failure with its PurchaseFailureReason, and expiry of time-limited
 * products.
 */
using GameLibrary.Core.Addons ;
using GameLibrary.Core.Addons.Config ;
using GameLibrary.Revenue.IAP.Addons.Data ;
using UnityEngine ;
using UnityEngine.Events ;
using UnityEngine.Purchasing ;

namespace GameLibrary.Revenue.IAP.Addons.Config
{
    [ CreateAssetMenu( menuName = "Game Library/Addons/Revenue/InApp/Backend" ) ]
    public sealed class RevenueInAppBackendAddonConfig : BackendAddonConfig
    {
        /// <summary>
        /// Concrete non-generic subclasses let Unity serialize these events and show them in the
        /// Inspector.
        /// </summary>
        [ System.Serializable ]
        public class InAppRestoreEvent : UnityEvent { }

        [ System.Serializable ]
        public class InAppPurchaseEvent : UnityEvent< InAppPurchaseItem > { }

        [ System.Serializable ]
        public class InAppPurchaseFailEvent : UnityEvent< InAppPurchaseItem, PurchaseFailureReason > { }

        [ System.Serializable ]
        public class TimeLimitedProductExpiredEvent : UnityEvent< TimeLimitedInAppPurchaseItem > { }

        public override int Ring
        {
            get
            {
                return 3 ;
            }
        }

        public override System.Type GetAddonType
        {
            get
            {
                return typeof( RevenueInAppBackendAddon ) ;
            }
        }

        public InAppPurchaseCatalog      InAppPurchaseCatalog ;
        public InAppRestoreEvent         OnInAppRestoreEvent           = new InAppRestoreEvent() ;
        /// <summary>
        /// Success and pending share one event type, so listeners must be attached to the right
        /// field to tell them apart.
        /// </summary>
        public InAppPurchaseEvent        OnInAppPurchaseSuccessEvent   = new InAppPurchaseEvent() ;
        public InAppPurchaseEvent        OnInAppPurchasePendingEvent   = new InAppPurchaseEvent() ;
        public InAppPurchaseFailEvent    OnInAppPurchaseFailEvent      = new InAppPurchaseFailEvent() ;
        public TimeLimitedProductExpiredEvent OnTimeLimitedProductExpiredEvent = new TimeLimitedProductExpiredEvent() ;

        /// <summary>
        /// Passes this asset to the new addon, so the addon is built from these fields.
        /// </summary>
        public override Addon CreateAddon()
        {
            return new RevenueInAppBackendAddon( this ) ;
        }
    }
}
