/*
 * Calls the addon's RestorePurchases on click. That method acts only on iPhone and macOS players
 * and only logs on other platforms.
 */
namespace GameLibrary.Revenue.IAP.UI.Windows.Components
{
    public class RestorePurchasesButton : PurchaseButton
    {
        public RestorePurchasesButton()
        {

        }

        protected override void OnClickHandler()
        {
            if(m_theAddon != null)
            {
                m_theAddon.RestorePurchases();
            }
        }
    }
} // GameLibrary.Revenue.IAP.UI.Windows.Components
