/*
 * Builds the "item_activated" event from a reward item, sending its spawn point id, its analytics
 * box id and its RequiredTime2UnlockInSeconds value as the timer.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System.Collections.Generic;
  using GameLibrary.Gameplay.Rewards.Addons.Data;

  public sealed class ItemActivatedAnalyticsAction : ECDS2017AnalyticsAction
  {
    private readonly RewardItem m_rewardItem;

    #region LIFETIME
    public ItemActivatedAnalyticsAction(RewardItem _rewardItem) : base()
    {
      this.m_rewardItem = _rewardItem;
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "item_activated";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      var _Ret = new Dictionary<string, object>(2);
      _Ret["spawn_id"] = this.m_rewardItem.SpawnPointId;
      _Ret["box_id"] = this.m_rewardItem.AnalyticsId;
      _Ret["timer"] = this.m_rewardItem.RequiredTime2UnlockInSeconds;

      return _Ret;
    }
  }
}
