/*
 * Abstract base for purchases that subclasses describe with a duration in days and a discount. The
 * backend config's expiry event carries items of this type.
 */
using GameLibrary.Core.App ;
using GameLibrary.Core.SaveGame.Data ;
using GameLibrary.Core.Utils ;
using UnityEngine ;
using UnityEngine.Purchasing ;

namespace GameLibrary.Revenue.IAP.Addons.Data
{
    public abstract class TimeLimitedInAppPurchaseItem : InAppPurchaseItem
    {
        public abstract int DurationInDays
        {
            get ;
        }

        public abstract int Discount
        {
            get ;
        }
    }
}
