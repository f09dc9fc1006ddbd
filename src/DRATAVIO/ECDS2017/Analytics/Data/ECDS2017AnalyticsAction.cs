/*
 * Shared base for the game's analytics events. Subclasses supply an EventName and a ComputeParams
 * map, and use the static helpers here to add common fields. Those helpers look up the current car
 * and zone through GameApp.Instance, its user manager, the current user and that user's current
 * ECDS2017Slot on every call, so the values describe the moment the parameters are computed.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System.Collections.Generic;
  using DRATAVIO.ECDS2017.Gameplay.Common;
  using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
  using DRATAVIO.ECDS2017.Gameplay.Rewards;
  using DRATAVIO.ECDS2017.Gameplay.Tweaks;
  using DRATAVIO.ECDS2017.SaveGame.Data;
  using GameLibrary.Core.App;
  using GameLibrary.Core.Utils;
  using GameLibrary.OnLine.Analytics.Addons.Data;
  using DRATAVIO.ECDS2017.Gameplay.Rewards.Implementation;
  using GameLibrary.Gameplay.Rewards.Addons.Data;

  public abstract class ECDS2017AnalyticsAction : AnalyticsAction
  {
    #region LIFETIME
    protected ECDS2017AnalyticsAction() : base()
    {
      // NOP
    }
    #endregion

    protected static void AddCarData(Dictionary<string, object> _ret)
    {
      var _Car = ECDS2017AnalyticsAction.GetCurrentCarData();
      if (_Car != null)
      {
        _ret["vehicle_id"] = ((int)_Car.CarType).ToString();
        _ret["vehicle_name"] = CarInfo.GetDisplayName(_Car.CarType);
        // Stored upgrade levels are reported plus one, so a stored 0 is sent as 1.
        _ret["upgrade_power"] = _Car.SpeedUpdadeLevel.StoredValue + 1;
        _ret["upgrade_control"] = _Car.HandlingUpgradeLevel.StoredValue + 1;
        _ret["upgrade_brakes"] = _Car.BrakeUpgradeLevel.StoredValue + 1;
      }
      else
      {
        // With no current car the id falls back to CarType.INVALID, vehicle_name is not written,
        // and the upgrade levels are sent as the string "-1" rather than as numbers.
        _ret["vehicle_id"] = ((int)CarType.INVALID).ToString();
        _ret["upgrade_power"] = "-1";
        _ret["upgrade_control"] = "-1";
        _ret["upgrade_brakes"] = "-1";
      }
    }

    protected static void AddCurrenZone(Dictionary<string, object> _ret)
    {
      var _CurrentSlot = ECDS2017AnalyticsAction.GetCurrentSlot();
      ECDS2017AnalyticsAction.AddZone(_ret, _CurrentSlot.CurrenZone);
    }

    protected static void AddZone(Dictionary<string, object> _ret, ZoneType _zone)
    {
      // The zone is sent as its ZoneType member name.
      _ret["zone"] = System.Enum.GetName(typeof(ZoneType), _zone);
    }

    private static CarData GetCurrentCarData()
    {
      var _CurrentSlot = ECDS2017AnalyticsAction.GetCurrentSlot();
      var _Ret = _CurrentSlot.CurrentCarData;

      return _Ret;
    }

    private static ECDS2017Slot GetCurrentSlot()
    {
      var _ECDS2017App = GameApp.Instance;
      var _UserMgr = _ECDS2017App.UserMgr;
      var _CurrentUser = _UserMgr.GetCurrentUser;
      var _Ret = _CurrentUser.GetCurrentSlot<ECDS2017Slot>();

      return _Ret;
    }

    protected static ECDS2017TweaksData GetECDS2017TweaksData()
    {
      // The as cast yields null when the tweaks object is not ECDS2017TweaksData; the spawner
      // helper below works the same way.
      var _Ret = AnalyticsAction.GetTweaksData() as ECDS2017TweaksData;
      return _Ret;
    }

    protected static ECDS2017RewardSpawner GetECDS2017RewardSpawner()
    {
      return AnalyticsAction.GetRewardSpawner() as ECDS2017RewardSpawner;
    }
  }
}
