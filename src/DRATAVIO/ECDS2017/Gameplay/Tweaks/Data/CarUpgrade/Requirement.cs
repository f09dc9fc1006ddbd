/*
 * One condition of an upgrade level: either a wallet cost of Quantity in some currency, or a
 * minimum level already reached in another stat. IsFullFilled checks the condition and Consume
 * pays it. The three level conditions are only checked, and Consume returns true for them without
 * changing anything. Both switches choose the currency for each type in the same way, and the
 * blueprint currency is derived from the car's CarType.
 */
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUpgrade
{
    [DataClass("ECDS 2017 - Runtime - Car Upgrade Requirement Condition", 0)]
    public sealed class Requirement : DataContainer
    {
        #region ATTR
        [Data("Type", 0, CarUpgradeParameterType.INVALID)]
        public CarUpgradeParameterType RequirementType;

        [Data("Quantity", 0, 0)]
        public int Quantity;
        #endregion

        #region METHODS
        public bool IsFullFilled(ECDS2017Wallet _theWallet, CarData _carData, bool _notify)
        {
            // _notify is passed to the wallet check only for currency conditions. INVALID and any
            // other unlisted type give false.
            switch (this.RequirementType)
            {
                case CarUpgradeParameterType.HARD_CURRENCY:
                    return this.CheckCurrency(_theWallet, "Hard", _notify);
                case CarUpgradeParameterType.SOFT_CURRENCY:
                    return this.CheckCurrency(_theWallet, "Soft", _notify);
                case CarUpgradeParameterType.BLUEPRINT:
                    return this.CheckCurrency(_theWallet, ECDS2017Wallet.GetBlueprintCurrencyName(_carData.CarType), _notify);
                case CarUpgradeParameterType.NEED_BRAKE_UPGRADE_POINT:
                    return this.CheckCurrency(_theWallet, "Upgrade Point Brake", _notify);
                case CarUpgradeParameterType.NEED_POWER_UPGRADE_POINT:
                    return this.CheckCurrency(_theWallet, "Upgrade Point Power", _notify);
                case CarUpgradeParameterType.NEED_CONTROL_UPGRADE_POINT:
                    return this.CheckCurrency(_theWallet, "Upgrade Point Handling", _notify);
                case CarUpgradeParameterType.NEEDED_BRAKE_LEVEL_AT:
                    {
                        // The stored level is compared with Quantity - 1: Quantity 3 passes once
                        // the stored level is 2 or more, and Quantity 0 or 1 passes at any
                        // non-negative level.
                        return _carData.BrakeUpgradeLevel.StoredValue >= Quantity - 1;
                    }
                case CarUpgradeParameterType.NEEDED_POWER_LEVEL_AT:
                    return _carData.SpeedUpdadeLevel.StoredValue >= Quantity - 1;
                case CarUpgradeParameterType.NEEDED_CONTROL_LEVEL_AT:
                    return _carData.HandlingUpgradeLevel.StoredValue >= Quantity - 1;
            }

            return false;
        }

        /// <summary>
        /// Consume does not check the balance itself, because UpgradeLevel.Consume runs the
        /// IsFullFilled checks first. The result of the wallet's SpendOfCurrency is returned as it
        /// is.
        /// </summary>
        public bool Consume(ECDS2017Wallet _theWallet, CarData _carData)
        {
            switch (this.RequirementType)
            {
                case CarUpgradeParameterType.HARD_CURRENCY:
                    return this.SpendCurrency(_theWallet, "Hard");
                case CarUpgradeParameterType.SOFT_CURRENCY:
                    return this.SpendCurrency(_theWallet, "Soft");
                case CarUpgradeParameterType.BLUEPRINT:
                    return this.SpendCurrency(_theWallet, ECDS2017Wallet.GetBlueprintCurrencyName(_carData.CarType));
                case CarUpgradeParameterType.NEED_BRAKE_UPGRADE_POINT:
                    return this.SpendCurrency(_theWallet, "Upgrade Point Brake");
                case CarUpgradeParameterType.NEED_POWER_UPGRADE_POINT:
                    return this.SpendCurrency(_theWallet, "Upgrade Point Power");
                case CarUpgradeParameterType.NEED_CONTROL_UPGRADE_POINT:
                    return this.SpendCurrency(_theWallet, "Upgrade Point Handling");
                case CarUpgradeParameterType.NEEDED_BRAKE_LEVEL_AT:
                case CarUpgradeParameterType.NEEDED_POWER_LEVEL_AT:
                case CarUpgradeParameterType.NEEDED_CONTROL_LEVEL_AT:
                    return true;

            }

            return false;
        }

        private bool CheckCurrency(ECDS2017Wallet _theWallet, string _currency, bool _notify)
        {
            // Here and in SpendCurrency, Quantity is cast to uint, so a negative value wraps to a
            // very large amount: -1 becomes 4294967295.
            return _theWallet.HasOfCurrencyAtLeast(_currency, (uint)this.Quantity, _notify);
        }
        private bool SpendCurrency(ECDS2017Wallet _theWallet, string _currency)
        {
            return _theWallet.SpendOfCurrency(_currency, (uint)this.Quantity);
        }
        #endregion
    }
}
