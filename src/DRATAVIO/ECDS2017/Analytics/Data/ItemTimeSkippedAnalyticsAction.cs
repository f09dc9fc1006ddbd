/*
 * Builds the "item_time_skipped" event when a reward's unlock wait is skipped, reading from the
 * unlocker the reward's box id and unlock timer in seconds, adding the caller's skip type string,
 * and sending the TotalSeconds of the unlocker's real pending time under time_skiped.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System.Collections.Generic;
  using GameLibrary.Gameplay.Rewards.Addons.Data;

  public sealed class ItemTimeSkippedAnalyticsAction : ECDS2017AnalyticsAction
  {
    private readonly RewardUnlocker m_unlocker;
    private readonly string m_skipType;

    #region LIFETIME
    public ItemTimeSkippedAnalyticsAction(RewardUnlocker _unlocker, string _skipType) : base()
    {
      this.m_unlocker = _unlocker;
      this.m_skipType = _skipType;
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "item_time_skipped";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      var _Ret = new Dictionary<string, object>(1 + 1 + 2);
      _Ret["box_id"] = this.m_unlocker.Reward.AnalyticsId;
      _Ret["timer"] = this.m_unlocker.Reward.RequiredTime2UnlockInSeconds;
      _Ret["skip_type"] = this.m_skipType;
      _Ret["time_skiped"] = this.m_unlocker.RealPendingTime.TotalSeconds;

      return _Ret;
    }
  }
}
