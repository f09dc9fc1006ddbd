/*
 * Unity component whose OnClick sends an item_claimed event for Reward, opened as x2 when IsX2 is
 * true; both fields are hidden in the Inspector and passed on as they are.
 */
namespace DRATAVIO.ECDS2017.Analytics
{
  using DRATAVIO.ECDS2017.Analytics.Data;
  using GameLibrary.Gameplay.Rewards.Addons.Data.Implementation;
  using UnityEngine;

  public class ItemClaimedFireAnalytics : MonoBehaviour
  {
    [HideInInspector]
    public RewardItemMisteryBox Reward;
    [HideInInspector]
    public bool IsX2;

    #region Unity API
    public void OnClick()
    {
      new ItemClaimedAnalyticsAction(this.Reward, this.IsX2).Send();
    }
    #endregion
  }
}
