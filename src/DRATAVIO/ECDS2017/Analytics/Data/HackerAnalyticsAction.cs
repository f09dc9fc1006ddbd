/*
 * Builds the "hacker" event, which carries no parameters: ComputeParams returns a new empty map
 * each time.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System.Collections.Generic;

  public sealed class HackerAnalyticsAction : ECDS2017AnalyticsAction
  {
    #region LIFETIME
    public HackerAnalyticsAction() : base()
    {
      // NOP
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "hacker";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      return new Dictionary<string, object>(0);
    }
  }
}
