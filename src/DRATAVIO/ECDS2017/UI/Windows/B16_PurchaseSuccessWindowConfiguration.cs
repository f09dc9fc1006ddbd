/*
 * Window configuration that carries one in-app purchase item to the popup it configures.
 */
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Revenue.IAP.Addons.Data;
using JetBrains.Annotations;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class B16_PurchaseSuccessWindowConfiguration : WindowConfiguration
    {
        public InAppPurchaseItem Item;
    }
}
