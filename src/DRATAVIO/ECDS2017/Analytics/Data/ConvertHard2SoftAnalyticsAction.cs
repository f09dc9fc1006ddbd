/*
 * Builds the "sc_bought" analytics event for turning hard currency into soft currency; the pack id
 * and hard-currency amount are kept as the strings the caller passes and sent unchanged under
 * currency_pack and hc_quantity.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System.Collections.Generic;

  public sealed class ConvertHard2SoftAnalyticsAction : ECDS2017AnalyticsAction
  {
    private readonly string m_packId;
    private readonly string m_hardCurrencyAmount;

    #region LIFETIME
    public ConvertHard2SoftAnalyticsAction(string _packId, string _hardCurrencyAmount)
    {
      this.m_packId = _packId;
      this.m_hardCurrencyAmount = _hardCurrencyAmount;
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "sc_bought";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      Dictionary<string, object> _Ret = new Dictionary<string, object>(2);
      _Ret["currency_pack"] = this.m_packId;
      _Ret["hc_quantity"] = this.m_hardCurrencyAmount;
      return _Ret;
    }
  }
}
