/*
 * Static lookups that turn game data into UI icons. A zone-unlock requirement maps to a car class
 * sprite or a specific car's sprite, and upgrade types and currencies map to short icon strings.
 */
using GameLibrary.Core.UI.Localization;
using TMPro;

using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.ZoneUnlock;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.ZoneUnlock.Implementation;

using UnityEngine;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.UI.Utils
{
    public class CarClass2Text
    {
        #region Public Implementation

        /// <summary>
        /// Type tests run top to bottom and the first match wins. Because "is" also matches
        /// subclasses, a requirement type that derives from another must be tested before its base
        /// type.
        /// </summary>
        public static Sprite GetIconFromRequirement( AvailableCars _availableCars, AvailableCarClasses _carClasses, Requirement _req)
        {
            if (_req is TotalOwnedLightWeightCarCountRequirement)
            {
                return _carClasses.GetSprite4CarClassType(CarClassType.LIGHTWEIGHT);
            }
            else if (_req is TotalOwnedClassicCarCountRequirement)
            {
                return _carClasses.GetSprite4CarClassType(CarClassType.CLASSIC);
            }
            else if (_req is TotalOwnedSportCarCountRequirement)
            {
                return _carClasses.GetSprite4CarClassType(CarClassType.SPORT);
            }
            else if (_req is TotalOwnedElectricCarCountRequirement)
            {
                return _carClasses.GetSprite4CarClassType(CarClassType.ELECTRIC);
            }
            else if (_req is TotalOwnedOffRoadCarCountRequirement)
            {
                return _carClasses.GetSprite4CarClassType(CarClassType.OFFROAD);
            }
            else if (_req is TotalOwnedHyperCarCountRequirement)
            {
                return _carClasses.GetSprite4CarClassType(CarClassType.HYPERCAR);
            }
            else if (_req is TotalOwnedCarCountRequirement)
            {
                return _carClasses.GetSprite4CarClassType(CarClassType.ALL);
            }
            else if (_req is OwnSpecificCarRequirement)
            {
                // The only branch that reads data from the requirement: its CarId selects the
                // sprite from _availableCars.
                return _availableCars.GetSprite4CarType((_req as OwnSpecificCarRequirement).CarId);
            }
            // Any other requirement type returns null, so callers must handle a missing sprite.
            return null;
        }

        public static string GetIconFromUpgradeType( UpgradeType _upgradeType )
        {
            switch(_upgradeType)
            {
                case UpgradeType.POWER:
                    return "G";

                case UpgradeType.BRAKE:
                    return "F";

                case UpgradeType.HANDLING:
                    return "H";

                // Any upgrade type not listed above yields "?" rather than throwing.
                default:
                    return "?";
            }
        }

        /// <summary>
        /// Fixed strings, so every call returns the same icon.
        /// </summary>
        public static string GetIconForHardCurrency()
        {
            return "b";
        }

        public static string GetIconForSoftCurrency()
        {
            return "a";
        }

        #endregion
    }
}
