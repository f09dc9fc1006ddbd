/*
 * Builds the car_bought analytics event for a car purchase. The constructor stores the car,
 * currency, amount and discount, and ComputeParams turns them into six string parameters, adding
 * the car's class looked up in the shared tweaks data.
 */
using System.Collections.Generic;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;


namespace DRATAVIO.ECDS2017.Analytics.Data
{
    /// <summary>
    /// Class to handle the analytics registry of car purchases.
    /// </summary>
    public class CarBoughtAnalyticsAction : ECDS2017AnalyticsAction
    {
        private readonly CarType m_carId;
        private readonly string m_currency;
        private readonly string m_amount;
        private readonly string m_discount;

        public CarBoughtAnalyticsAction(CarType _carId, string _currency, string _amount, string _discount)
            : base()
        {
            this.m_carId = _carId;
            // Any currency name that begins with "BluePrint" is reported as plain "Blueprint", so
            // "BluePrintGold" becomes "Blueprint". A null currency throws here.
            m_currency = _currency.StartsWith("BluePrint") ? "Blueprint" : _currency;
            this.m_amount = _amount;
            this.m_discount = _discount;
        }

        protected override string EventName
        {
            get
            {
                return "car_bought";
            }
        }

        protected override Dictionary<string, object> ComputeParams()
        {
            // The capacity of 6 matches the six keys. car_id is the enum's number and car_name is
            // its declared name, which is null for a value the enum does not define.
            var result = new Dictionary<string, object>(6)
            {
                ["car_id"] = ((int)this.m_carId).ToString(),
                ["car_name"] = System.Enum.GetName(typeof(CarType), this.m_carId),
                ["class"] = ((int)ECDS2017AnalyticsAction.GetECDS2017TweaksData().GetCarClassFromCarId(this.m_carId)).ToString(),
                ["currency"] = this.m_currency,
                ["quantity"] = this.m_amount,
                ["discount"] = this.m_discount
            };
            return result;
        }
    }
}
