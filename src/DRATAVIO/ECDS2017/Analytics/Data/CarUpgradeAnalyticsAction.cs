/*
 * Builds the "car_upgraded" analytics event. The constructor reads the upgrade's requirement list
 * once and keeps the costs it finds; ComputeParams later adds the car id and the car class looked
 * up in the tweaks data. Costs absent from the requirements keep their -1 or "none" defaults.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System;
  using System.Collections.Generic;
  using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
  using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUpgrade;
  using DRATAVIO.ECDS2017.SaveGame.Data;

  public class CarUpgradeAnalyticsAction : ECDS2017AnalyticsAction
  {
    private readonly CarData m_carData;
    private readonly string m_upgradeType;
    private readonly int m_upgradeLevel;
    /// <summary>
    /// Sentinel defaults: -1 and "none" mark a cost kind that the upgrade's requirements do not
    /// include.
    /// </summary>
    private readonly int m_scPrice = -1;
    private readonly string m_upgradePointType = "none";
    private readonly int m_upgradePointQuantity = -1;
    private readonly string m_blueprintName = "none";
    private readonly int m_blueprintQuantity = -1;

    #region LIFETIME
    public CarUpgradeAnalyticsAction(
      CarData _carData, 
      UpgradeType _upgradeType, 
      int _upgradeLevel, 
      UpgradeLevel _upgradeData)
    {
      this.m_carData = _carData;
      this.m_upgradeType = Enum.GetName(typeof(UpgradeType), _upgradeType).ToLower();
      this.m_upgradeLevel = _upgradeLevel;

      // Each requirement overwrites the fields for its kind, so if two upgrade-point requirements
      // appear, the later one decides the type and quantity. Example: requirements SOFT_CURRENCY
      // 500 and NEED_POWER_UPGRADE_POINT 3 give sc_price 500, upgrade_point_type "power",
      // upgrade_point_quantity 3, and the blueprint fields stay "none" and -1.
      foreach (var _Req in _upgradeData.Requirements)
      {
        switch (_Req.RequirementType)
        {
          case CarUpgradeParameterType.NEED_BRAKE_UPGRADE_POINT:
            this.m_upgradePointType = "brake";
            this.m_upgradePointQuantity = _Req.Quantity;
            break;

          case CarUpgradeParameterType.NEED_CONTROL_UPGRADE_POINT:
            this.m_upgradePointType = "control";
            this.m_upgradePointQuantity = _Req.Quantity;
            break;

          case CarUpgradeParameterType.NEED_POWER_UPGRADE_POINT:
            this.m_upgradePointType = "power";
            this.m_upgradePointQuantity = _Req.Quantity;
            break;

          case CarUpgradeParameterType.SOFT_CURRENCY:
            this.m_scPrice = _Req.Quantity;
            break;

          case CarUpgradeParameterType.BLUEPRINT:
            // The blueprint id is the wallet's currency name for this car's blueprints, not
            // anything taken from the requirement.
            this.m_blueprintName = ECDS2017Wallet.GetBlueprintCurrencyName(_carData.CarType);
            this.m_blueprintQuantity = _Req.Quantity;
            break;

          default:
            break;
        }
      }
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "car_upgraded";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      Dictionary<string, object> _Ret = new Dictionary<string, object>(6);
      _Ret["car_id"] = ((int)this.m_carData.CarType).ToString();
      // The class is resolved from the tweaks data when the parameters are computed and reported
      // as its integer value in text.
      _Ret["class"] = ((int)ECDS2017AnalyticsAction.GetECDS2017TweaksData().GetCarClassFromCarId(this.m_carData.CarType)).ToString();
      _Ret["upgrade_parameter"] = this.m_upgradeType;
      _Ret["upgrade_level"] = this.m_upgradeLevel;
      _Ret["sc_price"] = this.m_scPrice;
      _Ret["upgrade_point_type"] = this.m_upgradePointType;
      _Ret["upgrade_point_quantity"] = this.m_upgradePointQuantity;
      _Ret["blueprint_id"] = this.m_blueprintName;
      _Ret["blueprints_quantity"] = this.m_blueprintQuantity;
      return _Ret;
    }
  }
}
