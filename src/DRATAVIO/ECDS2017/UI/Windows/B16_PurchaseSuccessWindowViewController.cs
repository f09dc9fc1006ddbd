/*
 * Shows a purchase-success popup. It finds the purchased product in the catalog by name and
 * instantiates that product's UI prefab under ParentGO with the purchase button hidden. It
 * destroys that instance when the popup hides.
 */
using System.Linq;
using DRATAVIO.ECDS2017.UI.Components;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Revenue.IAP.Addons.Data;
using TMPro;
using UnityEngine;

namespace DRATAVIO.ECDS2017.UI.Windows
{
	public class B16_PurchaseSuccessWindowViewController : PopupWindowViewController
	{
		#region Configurable Soon to Be Deprecated

		public InAppPurchaseCatalog Catalog;

		#endregion

		public TMP_Text TitleLabel;
		public Transform ParentGO;
		private GameObject m_toBeDeleted;

		protected override void DoTranslateImpl ()
		{
			base.DoTranslateImpl ();
			TitleLabel.text = TranslationMgr.GetString ("STR_PURCHASE_SUCCESS");
		}

		protected override void DynamicConfigure ()
		{
			base.DynamicConfigure ();

			// The second check stops a repeated DynamicConfigure from adding another product
			// instance while one is still shown.
			if (Configuration == null || m_toBeDeleted != null) {
				return;
			}

			var config = (B16_PurchaseSuccessWindowConfiguration)Configuration;

			// Matching uses ProductName only and takes the first catalog entry with that name. An
			// unknown product leaves the popup with just its title.
			var product = Catalog.Products.FirstOrDefault (_p => _p.ProductName == config.Item.ProductName);
			if (product == null) {
				return;
			}

			m_toBeDeleted = Instantiate (product.PrefabUI, ParentGO);
			var item = m_toBeDeleted.GetComponent<PurchasePackItem> ();
			item.HidePurchaseButton ();
		}

		protected override void OnHide ()
		{
			if (m_toBeDeleted != null) {
				Destroy (m_toBeDeleted);
			}

			base.OnHide ();
		}
	}
}
