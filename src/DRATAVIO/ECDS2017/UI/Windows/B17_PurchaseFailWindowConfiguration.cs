/*
 * Carries the purchased item and the store's failure reason to the purchase-failure popup.
 */
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Revenue.IAP.Addons.Data;
using UnityEngine.Purchasing;

namespace DRATAVIO.ECDS2017.UI.Windows
{
	public class B17_PurchaseFailWindowConfiguration : WindowConfiguration
	{
		public InAppPurchaseItem Item;
		public PurchaseFailureReason Error;
	}
}
