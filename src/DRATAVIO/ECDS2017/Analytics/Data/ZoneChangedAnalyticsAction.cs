/*
 * Builds the "zone_changed" event after a zone change: the current car's data, the zone now stored
 * in the slot as "zone", and the zone left, passed to the constructor, as "zone_from".
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System;
  using System.Collections.Generic;
  using DRATAVIO.ECDS2017.Gameplay.Common.Enums;

  public sealed class ZoneChangedAnalyticsAction : ECDS2017AnalyticsAction
  {
    private readonly ZoneType m_fromZoneId;

    #region LIFETIME
    public ZoneChangedAnalyticsAction(ZoneType _fromZoneId)
    {
      this.m_fromZoneId = _fromZoneId;
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "zone_changed";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      Dictionary<string, object> _Ret = new Dictionary<string, object>(5 + 1);

      ECDS2017AnalyticsAction.AddCarData(_Ret);
      ECDS2017AnalyticsAction.AddCurrenZone(_Ret);
      // Both zones are sent as ZoneType member names.
      _Ret.Add("zone_from", Enum.GetName(typeof(ZoneType), this.m_fromZoneId));

      return _Ret;
    }
  }
}
