/*
 * Builds the "customization_bought" analytics event for a car customization purchase, holding the
 * car, customization id, currency and price given at construction and turning them into the
 * event's parameter map when ComputeParams is called.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System;
  using System.Collections.Generic;
  using DRATAVIO.ECDS2017.Gameplay.Common.Enums;

  public class CarCustomizationBoughtAnalyticsAction : ECDS2017AnalyticsAction
  {
    private readonly CarType m_carId;
    private readonly string m_customizationId;
    private readonly PriceType m_currency;
    private readonly uint m_price;

    #region LIFETIME
    public CarCustomizationBoughtAnalyticsAction(CarType _carId, string _customizationId, PriceType _currency, uint _price)
    {
      this.m_carId = _carId;
      this.m_customizationId = _customizationId;
      this.m_currency = _currency;
      this.m_price = _price;
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "customization_bought";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      Dictionary<string, object> _Ret = new Dictionary<string, object>(6);
      // The car is sent as its enum's integer value in text, so a CarType whose value is 3 becomes
      // "3"; currency_type is the PriceType member's name.
      _Ret["car_id"] = ((int)this.m_carId).ToString();
      _Ret["customization_id"] = this.m_customizationId;
      _Ret["currency_type"] = Enum.GetName(typeof(PriceType), this.m_currency);
      _Ret["price"] = this.m_price;
      return _Ret;
    }
  }
}
