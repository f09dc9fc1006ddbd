/*
 * Unity component that, on OnClick, sends a revenue_start event using the product name of the
 * sibling BuyProductButton as purchase id and this component's Attribution field.
 */
namespace DRATAVIO.ECDS2017.Analytics
{
  using DRATAVIO.ECDS2017.Analytics.Data;
  using GameLibrary.Revenue.IAP.UI.Windows.Components;
  using UnityEngine;

  [RequireComponent(typeof(BuyProductButton))]
  public class RevenueStartedFireAnalytics : MonoBehaviour
  {
    public string Attribution;
    private BuyProductButton m_buyButton;

    #region Unity API
    private void Awake()
    {
      // The button is looked up once here; RequireComponent keeps it on the same GameObject.
      this.m_buyButton = base.GetComponent<BuyProductButton>();
    }

    public void OnClick()
    {
      new RevenueStartedAnalyticsAction(this.m_buyButton.Product.ProductName, this.Attribution).Send();
    }
    #endregion
  }
}
