using System;

using GameLibrary.Core.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.SaveGame.Data.Tweaks;

using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Common;
using GameLibrary.Core.Utils;

namespace DRATAVIO.ECDS2017.SaveGame.Data
{
    /// <summary>
    /// Define a custom wallet for an SaveGame
    /// </summary>
    [DataClass("Extreme 2017 Wallet")]
    public sealed class ECDS2017Wallet : UserWallet
    {
        public const string UPGRADE_POINT_BRAKE_CURRENCY_TOKEN    = "Upgrade Point Brake";
        public const string UPGRADE_POINT_HANDLING_CURRENCY_TOKEN = "Upgrade Point Handling";
        public const string UPGRADE_POINT_POWER_CURRENCY_TOKEN    = "Upgrade Point Power";

        public static string GetBlueprintCurrencyName(CarType _carType)
        {
            return string.Format("BluePrint {0}", Enum.GetName(typeof(CarType), _carType));
        }

        protected override void DefaultPostInitWithPropertiesCustom()
        {
            AddNewCurrencyTypeWithInitialAmount(HARD_CURRENCY_TOKEN, 50, 1000000u);
            AddNewCurrencyTypeWithInitialAmount(SOFT_CURRENCY_TOKEN, 1000, 1000000u);

            base.DefaultPostInitWithPropertiesCustom();

            AddNewCurrencyTypeWithInitialAmount(UPGRADE_POINT_BRAKE_CURRENCY_TOKEN, 00, 100000u);
            AddNewCurrencyTypeWithInitialAmount(UPGRADE_POINT_HANDLING_CURRENCY_TOKEN, 00, 100000u);
            AddNewCurrencyTypeWithInitialAmount(UPGRADE_POINT_POWER_CURRENCY_TOKEN, 00, 100000u);

            foreach (CarType carType in Enum.GetValues(typeof(CarType)))
            {
                // Ignore the invalid car type
                if (carType == CarType.INVALID)
                {
                    continue;
                }

                AddNewCurrencyTypeWithInitialAmount(GetBlueprintCurrencyName(carType), 00, 100000u);
            }
        }

        /// <summary>
        /// Earns some blue print values for a given car. This value may depend on
        /// the current value of the car, so it has to be gathered outsite this method
        /// and passed as parameter.
        /// </summary>
        /// <returns>True on success. False otherwise.</returns>
        /// <param name="_type">The car type (<see cref="CarType"/>) to earn the value to.</param>
        /// <param name="_amount">The amount to earn</param>
        public bool EarnCarBlueprint(CarType _type, uint _amount)
        {
            string currencyName = GetBlueprintCurrencyName(_type);
            if (HasCurrencyType(currencyName))
            {
                EarnOfCurrency(currencyName, _amount);

				GameApp.Instance.RequestSaveGame();

                return true;
            }

            return false;
        }
    }
}
