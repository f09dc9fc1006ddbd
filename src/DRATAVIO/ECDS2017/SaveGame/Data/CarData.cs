/*
 * Saved per-car state: car type, ownership, rank, three upgrade levels, one owned flag per colour
 * and the selected colour. Several values are wrapped in CryptedData and read through StoredValue.
 * CheckGameValues brings loaded data in line with the current game setup, and it must run before
 * the colour methods so that OwnedColors is long enough to index. Colour methods turn a
 * CarColorType into an OwnedColors index through CarColor.GetIndex4CarColor. The factor getters
 * pass the stored upgrade levels to tweak data.
 */
using System.Collections.Generic;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Gameplay.Tweaks.Addons;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;

namespace DRATAVIO.ECDS2017.SaveGame.Data
{
    [DataClass("Extreme 2017 Car Data", 0, 0)]
    public sealed class CarData : DataContainer
	{
        [Data("Car Id", 0, CarType.INVALID)]
        public CarType CarType;

        [Data("Owned", 0, false)]
        public CryptedData<bool> Owned;

        [Data("Current Rank", 0, 0)]
        public int CurrentRank;

        [Data("Speed Upgrade Level", 0, 0u)]
        public CryptedData<int> SpeedUpdadeLevel;

        [Data("Brake Upgrade Level", 0, 0u)]
        public CryptedData<int> BrakeUpgradeLevel;

        [Data("Handling Upgrade Level", 0, 0u)]
        public CryptedData<int> HandlingUpgradeLevel;

        /// <summary>
        /// Holds one flag per available colour, at the index given by CarColor.GetIndex4CarColor.
        /// CheckGameValues only ever adds flags to this list and never removes them.
        /// </summary>
        [Child("Owned Colors")]
        public List<CryptedData<bool>> OwnedColors;

        /// <summary>
        /// INVALID means no colour has been picked yet. CheckGameValues replaces it with the car's
        /// stock colour.
        /// </summary>
        [Data("Selected Color", 0, CarColorType.INVALID)]
        public CarColorType SelectedCarColor = CarColorType.INVALID;

        /// <summary>
        /// Returns true when anything was changed, so the caller can tell whether the data differs
        /// from what was loaded.
        /// </summary>
        public bool CheckGameValues(ECDS2017TweaksData _tweaksData, CarInfo _carInfo, AvailableCarColors _carColors)
		{
			bool modified = false;

            // Colors
            for(int i = OwnedColors.Count; i < _carColors.Colors.Length; i++)
            {
                // Pads older saves up to the current colour count. For example, 5 stored flags and
                // 8 available colours adds 3 unowned flags. Extra stored flags beyond that count
                // are kept.
                OwnedColors.Add(new CryptedData<bool>());
                modified = true;
            }

            // The stock colour is forced to owned, so every car has at least one usable colour
            // after this check.
            int defaultColorIndex = CarColor.GetIndex4CarColor(_carInfo.StockColor);
            if(!OwnedColors[defaultColorIndex].StoredValue)
            {
                OwnedColors[defaultColorIndex].StoredValue = true;
                modified = true;
            }

            // The stock colour is selected only when nothing was chosen; an existing selection is
            // left untouched.
            if(SelectedCarColor == CarColorType.INVALID)
            {
                SelectedCarColor = _carInfo.StockColor;
                modified = true;
            }

            return modified;
		}

        /// <summary>
        /// Returns true only while the colour is not yet owned.
        /// </summary>
        public bool CanPurchaseColor(CarColorType _color) { return CanPurchaseColor(CarColor.GetIndex4CarColor(_color)); }
        /// <summary>
        /// Sets the owned flag only for an unowned colour and returns false for one already owned.
        /// SelectedCarColor is not changed here.
        /// </summary>
        public bool PurchaseColor(CarColorType _color)
        {
            int index = CarColor.GetIndex4CarColor(_color);

            if (CanPurchaseColor(index))
            {
                OwnedColors[index].StoredValue = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The handling factor comes from tweak data for this CarType at the stored handling level.
        /// GetTweaksData returns null when there is no valid GameApp.
        /// </summary>
        public float GetHandlingFactor()
        {
            ECDS2017TweaksData tweaksData = GetTweaksData();
            return tweaksData.GetHandlingFactor(CarType, HandlingUpgradeLevel.StoredValue);
        }

        /// <summary>
        /// The speed level is passed to GetPowerFactor, the tweak lookup this getter uses.
        /// </summary>
        public float GetSpeedFactor()
        {
            ECDS2017TweaksData tweaksData = GetTweaksData();
            return tweaksData.GetPowerFactor(CarType, SpeedUpdadeLevel.StoredValue);
        }

        public float GetBrakeFactor()
        {
            ECDS2017TweaksData tweaksData = GetTweaksData();
            return tweaksData.GetBrakeFactor(CarType, BrakeUpgradeLevel.StoredValue);
        }

        /// <summary>
        /// An owned flag of true means the colour cannot be bought again.
        /// </summary>
        private bool CanPurchaseColor(int _index) { return !OwnedColors[_index].StoredValue; }

        /// <summary>
        /// These direct casts throw InvalidCastException on a mismatched addon or data type, unlike
        /// the as casts in the purchase items, which yield null instead.
        /// </summary>
        private ECDS2017TweaksData GetTweaksData()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                TweaksBackendAddon tweaksAddon = (TweaksBackendAddon)Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN);
                return (ECDS2017TweaksData)tweaksAddon.Data;
            }

            return null;
        }
    }
}
