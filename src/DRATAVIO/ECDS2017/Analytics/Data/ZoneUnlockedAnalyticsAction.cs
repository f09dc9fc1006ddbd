/*
 * Builds the "zone_unlocked" event with the zone's id and name, whether it is an expansion, the
 * user's total played time from the time manager addon data, and the highest session count
 * reported by any analytics addon.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
  using GameLibrary.Core.App;
  using GameLibrary.Core.Utils;
  using GameLibrary.OnLine.Analytics.Addons.Interfaces;
  using GameLibrary.OnLine.Time.Addons;
  using GameLibrary.OnLine.Time.SaveGame.Data;

  public sealed class ZoneUnlockedAnalyticsAction : ECDS2017AnalyticsAction
  {
    private readonly ZoneType m_zoneId;

    #region LIFETIME
    public ZoneUnlockedAnalyticsAction(ZoneType _zoneId) : base()
    {
      this.m_zoneId = _zoneId;
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "zone_unlocked";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      var _GameApp = GameApp.Instance;
      var _UserData = _GameApp.UserMgr.GetCurrentUser;
      var _TimeData = (TimeManagerAddonUserData)_UserData.GetAddonData(TimeManagerBackendAddon.ADDON_TOKEN);

      // Appending a single 0 keeps Max from throwing when no analytics addon is registered, and
      // makes 0 the lowest possible result.
      double _Sessions = _GameApp.GetAddons<IAnalyticsAddon>().Select(_addon => _addon.GetUserData().TotalSessions).Concat(new double[1]).Max();
      string _ZoneName = Enum.GetName(typeof(ZoneType), this.m_zoneId);
      var _Ret = new Dictionary<string, object>(3);
      _Ret.Add("zone_id", (int)this.m_zoneId);
      _Ret.Add("zone_name", _ZoneName);
      // A name containing "EXPANSION" is reported as "expansion"; any other name, or null from an
      // undefined enum value, as "zone".
      _Ret.Add("zone_or_expansion", _ZoneName != null && _ZoneName.Contains("EXPANSION") ? "expansion" : "zone");
      _Ret.Add("gameplay_time", _TimeData.TotalPlayedTime);
      _Ret.Add("sessions", _Sessions);
      
      return _Ret;
    }
  }
}
