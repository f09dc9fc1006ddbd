/*
 * Shows a purchase-failure popup whose title, message and button text come from fixed translation
 * keys. The message is therefore the same whatever the failure reason.
 */
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Revenue.IAP.Addons.Data;
using TMPro;

namespace DRATAVIO.ECDS2017.UI.Windows
{
	public class B17_PurchaseFailWindowViewController : PopupWindowViewController
	{
		#region Configurable Soon to Be Deprecated

		public InAppPurchaseCatalog Catalog;

		#endregion

		public TMP_Text TitleLabel;
		public TMP_Text MsgLabel;
		public TMP_Text ButtonLabel;

		/// <summary>
		/// All three labels are refilled on every translation pass, so a language change updates
		/// them together.
		/// </summary>
		protected override void DoTranslateImpl ()
		{
			base.DoTranslateImpl ();
			TitleLabel.text = TranslationMgr.GetString ("STR_PURCHASE_FAIL_HEADER");
			MsgLabel.text = TranslationMgr.GetString ("STR_PURCHASE_FAIL_BODY");
			ButtonLabel.text = TranslationMgr.GetString ("STR_OK_BUTTON");
		}

		protected override void DynamicConfigure ()
		{
			base.DynamicConfigure ();
			if (Configuration != null) {
				var config = (B17_PurchaseFailWindowConfiguration)Configuration;
			}
		}
	}
}
