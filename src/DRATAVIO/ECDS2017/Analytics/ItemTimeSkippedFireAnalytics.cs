/*
 * Unity component whose OnClick sends an item_time_skipped event for the unlocker held by
 * UnlockerProxy.
 */
namespace DRATAVIO.ECDS2017.Analytics
{
  using DRATAVIO.ECDS2017.Analytics.Data;
  using DRATAVIO.ECDS2017.UI.Windows.Components.B01_Rewards;
  using UnityEngine;

  public class ItemTimeSkippedFireAnalytics : MonoBehaviour
  {
    public SkipType SkipWith;
    public ECDS2017RewardUnlockerProxy UnlockerProxy;

    #region Unity API
    public void OnClick()
    {
      // SkipType.CURRENCY is reported as "hc" and any other value, here VIDEO, as "ad".
      new ItemTimeSkippedAnalyticsAction(this.UnlockerProxy.Item, this.SkipWith == SkipType.CURRENCY ? "hc" : "ad").Send();
    }
    #endregion

    #region TOOLS
    public enum SkipType
    {
      CURRENCY,
      VIDEO,
    }
    #endregion
  }
}
