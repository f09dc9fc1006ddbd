/*
 * Builds the "revenue_start" event when a purchase begins, carrying the purchase id and
 * attribution strings exactly as the caller gives them; RevenueStartedFireAnalytics supplies a
 * product name as the purchase id.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System.Collections.Generic;

  public sealed class RevenueStartedAnalyticsAction : ECDS2017AnalyticsAction
  {
    private readonly string m_purchaseId;
    private readonly string m_attribution;

    #region LIFETIME
    public RevenueStartedAnalyticsAction(string _purchaseId, string _attribution)
    {
      this.m_purchaseId = _purchaseId;
      this.m_attribution = _attribution;
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "revenue_start";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      Dictionary<string, object> _Ret = new Dictionary<string, object>(2);
      _Ret.Add("purchase_id", this.m_purchaseId);
      _Ret.Add("attribution", this.m_attribution);

      return _Ret;
    }
  }
}
