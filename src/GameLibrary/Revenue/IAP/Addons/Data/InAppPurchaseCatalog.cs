/*
 * Asset listing the purchasable items. The in-app backend config refers to one through its
 * InAppPurchaseCatalog field.
 */
using System.Collections.Generic ;
using UnityEngine ;

namespace GameLibrary.Revenue.IAP.Addons.Data
{
    [ CreateAssetMenu( menuName = "Game Library/Revenue/InApp/Purchase Catalog" ) ]
    public sealed class InAppPurchaseCatalog : ScriptableObject
    {
        public List< InAppPurchaseItem > Products ;
    }
}
