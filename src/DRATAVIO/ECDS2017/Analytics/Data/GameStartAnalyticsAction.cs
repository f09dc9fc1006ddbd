/*
 * Builds the "game_start" event with the current car's data and the zone passed to the
 * constructor, instead of the slot's current zone that the exit_free_roam and zone_changed events
 * read.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System.Collections.Generic;
  using DRATAVIO.ECDS2017.Gameplay.Common.Enums;

  public sealed class GameStartAnalyticsAction : ECDS2017AnalyticsAction
  {
    private readonly ZoneType m_zoneId;

    #region LIFETIME
    public GameStartAnalyticsAction(ZoneType _zoneId) : base()
    {
      this.m_zoneId = _zoneId;
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "game_start";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      Dictionary<string, object> _Ret = new Dictionary<string, object>(2 + 3);

      ECDS2017AnalyticsAction.AddCarData(_Ret);
      ECDS2017AnalyticsAction.AddZone(_Ret, this.m_zoneId);

      return _Ret;
    }
  }
}
