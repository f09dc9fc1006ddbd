/*
 * Holds per-car upgrade tuning and turns an upgrade level into a stat multiplier. UpgradeLevels
 * and UpgradeMaxLevels are keyed by the UpgradeType cast to int, and a missing key makes the
 * dictionary indexer throw KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUpgrade
{
    [DataClass("ECDS 2017 - Runtime - Car Upgrade Requirement", 0)]
    public sealed class CarUpgradeRequirement : DataContainer
    {
        #region ATTR
        [Data("Id", 0, CarType.INVALID)]
        public CarType CarId;

        [Data("Initial Rank", 0, 0)]
        public int InitialRank;

        [Data("Max Rank", 0, 0)]
        public int MaxRank;

        [Child("Upgrade Levels", 0)]
        public Dictionary<int, UpgradeLevelList> UpgradeLevels;

        [Child("Max Upgrade Level", 0)]
        public Dictionary<int, int> UpgradeMaxLevels;
        #endregion

        #region METHODS
        public float GetHandlingFactor(int _upgradeLevel)
        {
            return this.GetStatFactor(UpgradeType.HANDLING, _upgradeLevel);
        }
        public float GetPowerFactor(int _upgradeLevel)
        {
            return this.GetStatFactor(UpgradeType.POWER, _upgradeLevel);
        }
        public float GetBrakeFactor(int _upgradeLevel)
        {
            return this.GetStatFactor(UpgradeType.BRAKE, _upgradeLevel);
        }

        public int GetMaxStat(UpgradeType _type)
        {
            return this.UpgradeMaxLevels[(int)_type];
        }
        private float GetStatFactor(UpgradeType _type, int _upgradeLevel)
        {
            UpgradeLevelList _levels = this.UpgradeLevels[(int)_type];
            // Levels past the end of the list are clamped to the last entry, and Performance is
            // read as a percentage: with 4 levels, level 9 reads index 3, and a Performance of 125
            // gives 1.25f. A negative level or an empty list gives an index out of range.
            return _levels[Math.Min(_upgradeLevel, _levels.Count - 1)].Performance / 100f;
        }

        public static string GetStatName(UpgradeType _type)
        {
            switch (_type)
            {
                case UpgradeType.POWER:
                    return "STR_POWER";
                case UpgradeType.BRAKE:
                    return "STR_BRAKES";
                case UpgradeType.HANDLING:
                    return "STR_CONTROL";
            }

            // Any type other than the three named ones falls back to its enum member name.
            return Enum.GetName(typeof(UpgradeType), _type);
        }
        #endregion
    }
}
