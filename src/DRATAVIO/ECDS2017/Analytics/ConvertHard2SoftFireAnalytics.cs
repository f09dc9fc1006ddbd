/*
 * Sends a hard-to-soft currency conversion analytics event each time the attached button is
 * clicked. Awake reads the product and the amount label's text once from the sibling buy-product
 * button. OnEnable and OnDisable add and remove the click listener as a pair. On each click the
 * handler builds a new ConvertHard2SoftAnalyticsAction from the stored values and sends it.
 */
using DRATAVIO.ECDS2017.Analytics.Data;
using DRATAVIO.ECDS2017.UI.Windows.Components;
using GameLibrary.Revenue.IAP.Addons.Data;
using UnityEngine;
using UnityEngine.UI;


namespace DRATAVIO.ECDS2017.Analytics
{
    /// <summary>
    /// Class that tracks the exchange of the premium currency for a virtual currency.
    /// </summary>
    [RequireComponent(typeof(Button))]
    [RequireComponent(typeof(ECDS2017BuyProductButton))]
    public class ConvertHard2SoftFireAnalytics : MonoBehaviour
    {
        Button m_button;
        InAppPurchaseItem m_product;
        string m_hardCurrencyAmount;

        private void Awake()
        {
            this.m_button = GetComponent<Button>();

            ECDS2017BuyProductButton theECDSButton = GetComponent<ECDS2017BuyProductButton>();
            this.m_product = theECDSButton.Product;
            // The label text is read only once, here, so a later change to the label does not
            // reach the event.
            this.m_hardCurrencyAmount = theECDSButton.AmountLabel.text;
        }

        private void OnEnable()
        {
            if (this.m_button != null)
            {
                this.m_button.onClick.AddListener(OnClickEventHandler);
            }
        }

        private void OnDisable()
        {
            if (this.m_button != null)
            {
                this.m_button.onClick.RemoveListener(OnClickEventHandler);
            }
        }

        /// <summary>
        /// Sends the currency conversion analytic when the player activates the button.
        /// </summary>
        private void OnClickEventHandler()
        {
            new ConvertHard2SoftAnalyticsAction(this.m_product.ProductName, this.m_hardCurrencyAmount).Send();
        }
    }
}
