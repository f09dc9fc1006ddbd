/*
 * Unity component whose OnClick sends a gacha_bought event for Reward, with the Currency set on
 * the component and the price copied from the CurrencyAmount label's current text, so the event
 * records whatever the label displays.
 */
namespace DRATAVIO.ECDS2017.Analytics
{
  using DRATAVIO.ECDS2017.Analytics.Data;
  using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
  using GameLibrary.Gameplay.Rewards.Addons.Data.Implementation;
  using TMPro;
  using UnityEngine;

  public class PurchaseGachaFireAnalytics : MonoBehaviour
  {
    public PriceType Currency;
    public TMP_Text CurrencyAmount;
    [HideInInspector]
    public RewardItemMisteryBox Reward;

    #region Unity API
    public void OnClick()
    {
      new GachaBoughtAnalyticsAction(this.Reward, this.Currency, this.CurrencyAmount.text).Send();
    }
    #endregion
  }
}
