/*
 * A purchase button tied to one catalog item. Awake copies the item's PriceDisplay into the label
 * once. A click passes the item to the addon's BuyProductID, which starts a store purchase for
 * real-money items and grants the others directly.
 */
using UnityEngine;
using TMPro;
using GameLibrary.Revenue.IAP.Addons.Data;

namespace GameLibrary.Revenue.IAP.UI.Windows.Components
{
    public class BuyProductButton : PurchaseButton
    {        
        public InAppPurchaseItem Product;
        public TMP_Text AmountLabel;        

        protected override void Awake()
        {
            base.Awake();
            // * We need a product to be linked
            if(Product == null)
            {
                return;
            }

            // * We need a valid TextLabel
            if(AmountLabel != null)
            {
                AmountLabel.text = Product.PriceDisplay;
            }
        }
        protected override void OnClickHandler()
        {
            if (m_theAddon != null)
            {
                // m_theAddon stays null if the button was enabled without a valid GameApp, and
                // then a click does nothing.
                m_theAddon.BuyProductID(Product);
            }
        }
    }
} // GameLibrary.Revenue.IAP.UI.Windows.Components
