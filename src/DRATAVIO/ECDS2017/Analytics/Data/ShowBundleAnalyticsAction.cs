/*
 * Builds the "bundle" event for showing a bundle offer, recording the bundle id and access point
 * as given and how the bundle was opened.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System.Collections.Generic;

  public sealed class ShowBundleAnalyticsAction : ECDS2017AnalyticsAction
  {
    private readonly string m_bundleId;
    private readonly bool m_isForced;
    private readonly string m_accessPoint;

    #region LIFETIME
    public ShowBundleAnalyticsAction(
      string _bundleId,
      bool _isForced,
      string _accessPoint)
    {
      this.m_bundleId = _bundleId;
      this.m_isForced = _isForced;
      this.m_accessPoint = _accessPoint;
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "bundle";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      Dictionary<string, object> _Ret = new Dictionary<string, object>(3);
      _Ret.Add("bundle_id", this.m_bundleId);
      // The flag becomes text: true gives "forced", false gives "voluntary".
      _Ret.Add("open_method", this.m_isForced ? "forced" : "voluntary");
      _Ret.Add("access_point", this.m_accessPoint);

      return _Ret;
    }
  }
}
