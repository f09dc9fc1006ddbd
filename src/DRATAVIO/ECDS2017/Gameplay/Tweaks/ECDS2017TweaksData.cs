/*
 * Holds the game's balancing tables, filled from data marked by the DataClass and Child
 * attributes, plus lookups that turn ids into requirements, timers, prices and upgrade factors.
 * Most lookups scan a list with FirstOrDefault, so the first matching entry in list order wins.
 * Dictionary lookups check the key first and return an INVALID enum value or null when it is
 * missing. The upgrade helpers look up the car's entry and use it straight away, so every car they
 * are asked about needs an entry in CarUpgrades.
 */
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Gameplay.Tweaks.Data;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Gachas;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Rewards;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.ZoneUnlock;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUnlock;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUpgrade;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarCustomization;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Store;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks
{
	[DataClass("ECDS 2017 Tweaks Data")]
	public sealed class ECDS2017TweaksData : TweaksData
	{
		[Child("Reward Clusters")]
		public List<Cluster> RewardClusters;

		[Child("Gachas")]
		public List<GachaBox> GachaBoxes;

		[Child("Box Opening Times")]
		public List<BoxOpeningTime> BoxOpeningTimes;

		[Child("Blueprint 2 CarId")]
		public Dictionary<int, int> Blueprint2CarId;

		[Child("CarId 2 CarClass")]
		public Dictionary<int, int> CarId2CarClass;

		[Child("Car Order")]
		public List<CarType> CarOrder;

		[Child("Zone Unlock Requirements")]
		public List<ZoneUnlockRequirement> ZoneUnlockRequirements;

		[Child("Car Unlock Requirements")]
		public List<CarUnlockRequirement> CarUnlockRequirements;

		[Child("Car Upgrades")]
		public List<CarUpgradeRequirement> CarUpgrades;

		[Child("Car Color Customizations")]
		public List<CarPaintCustomization> CarPaintCustomizations;

		[Child("Hard Currency Packs")]
		public Dictionary<int, StoreCurrencyItem> HardCurrencyPacks;

		[Child("Hard Currency Recommended Packs")]
		public List<RecommendedHardCurrencyPack> HardCurrencyRecommendedPacks;

		[Child("Soft Currency Packs")]
		public Dictionary<int, StoreCurrencyItem> SoftCurrencyPacks;

		[Child("Soft Currency Recommended Packs")]
		public List<RecommendedSoftCurrencyPack> SoftCurrencyRecommendedPacks;

		[Child("Time 2 Hard Currency")]
		public Dictionary<int, uint> Time2HardCurrencyConversions;

		[Child("")]
		public List<VideoAdsSkipTimer> VideoAdsSkipTimers;

		/// <summary>
		/// Uses the first entry, in the dictionary's enumeration order, whose key is at most the
		/// pending seconds. If no entry matches, the default pair has Value 0, so the result is 1,
		/// as it is for a matched value of 0. Only the pending seconds affect the result.
		/// </summary>
		public override uint Time2HardCurrencyConversion(uint _initialQuantity, int _initialTotalSeconds, int _pendingSeconds)
		{
			var selected = Time2HardCurrencyConversions
				.FirstOrDefault(_item => _item.Key <= _pendingSeconds);
			return (selected.Value == 0) ? 1u : selected.Value;
		}

		public int GetTimerForBoxAndCycle(BoxFreeRoamType _boxId, int _cycleIndex)
		{
			var openingTime = BoxOpeningTimes.FirstOrDefault(_item => _item.Id == _boxId);
			// A box with no opening-time entry falls back to 86400 seconds, which is 24 hours.
			return (openingTime == null) ? 86400 : openingTime.GetTimerForCycle(_cycleIndex);
		}

		public CarType GetCarIdFromBlueprint(ItemType _blueprintId)
		{
			int key = (int)_blueprintId;
			return Blueprint2CarId.ContainsKey(key) ? (CarType)Blueprint2CarId[key] : CarType.INVALID;
		}

		/// <summary>
		/// Reverse lookup over the values: if several blueprints map to the same car, the first key
		/// in enumeration order is returned.
		/// </summary>
		public ItemType GetBlueprintFromCarId(CarType _carId)
		{
			int value = (int)_carId;
			return Blueprint2CarId.ContainsValue(value) ?
				(ItemType)Blueprint2CarId.First(_i => _i.Value == value).Key : ItemType.INVALID;
		}

		public CarClassType GetCarClassFromCarId(CarType _carId)
		{
			int key = (int)_carId;
			return CarId2CarClass.ContainsKey(key) ? (CarClassType)CarId2CarClass[key] : CarClassType.INVALID;
		}

		public ZoneUnlockRequirement GetZoneUnlockRequirement(ZoneType _zoneId)
		{
			return ZoneUnlockRequirements.FirstOrDefault(_item => _item.ZoneId == _zoneId);
		}

		public CarUnlockRequirement GetCarUnlockRequirement(CarType _carId)
		{
			return CarUnlockRequirements.FirstOrDefault(_item => _item.CarId == _carId);
		}

		public CarPaintCustomization GetCarPaintCustomization(CarColorType _color)
		{
			return CarPaintCustomizations.FirstOrDefault(_item => _item.Color == _color);
		}

		public StoreCurrencyItem GetStoreCurrencyItem4Pack(PackHardCurrencyType _packId)
		{
			int key = (int)_packId;
			return HardCurrencyPacks.ContainsKey(key) ? HardCurrencyPacks[key] : null;
		}

		public StoreCurrencyItem GetStoreCurrencyItem4Pack(PackSoftCurrencyType _packId)
		{
			int key = (int)_packId;
			return SoftCurrencyPacks.ContainsKey(key) ? SoftCurrencyPacks[key] : null;
		}

		/// <summary>
		/// A negative pending time takes the last timer's skip, so the list must not be empty then.
		/// Otherwise the loop expects PendingSeconds in ascending order. It keeps the largest skip
		/// among the leading timers that apply and stops at the first timer that does not. Example:
		/// timers (0,60), (600,300), (3600,900) and 1200 pending seconds give 60, then 300, then
		/// stop, so the result is 300. If the first timer already needs more seconds than are
		/// pending, the result is 0.
		/// </summary>
		public override int GetVideoAdsSkipSeconds(int _pendingSeconds)
		{
			if (_pendingSeconds < 0)
			{
				return VideoAdsSkipTimers.Last().ViewAdWillSkipSeconds;
			}
			else
			{
				int result = 0;
				foreach(var _timer in VideoAdsSkipTimers)
				{
					if(_timer.PendingSeconds <= _pendingSeconds)
					{
						// We found the last one that applies. Yuhu!
						if (result < _timer.ViewAdWillSkipSeconds)
						{
							result = _timer.ViewAdWillSkipSeconds;
						}
					}
					else
					{
						// we can exit the loop. We are done processing
						break;
					}
				}

				return result;
			}
		}

		/// <summary>
		/// The handling, power and brake factors, the ranks and the max stat all find the car's
		/// CarUpgrades entry and read from it without a null check.
		/// </summary>
		public float GetHandlingFactor(CarType _carId, int _upgradeLevel)
		{
			var upgrade = CarUpgrades.FirstOrDefault(_c => _c.CarId == _carId);
			return upgrade.GetHandlingFactor(_upgradeLevel);
		}

		public float GetPowerFactor(CarType _carId, int _upgradeLevel)
		{
			var upgrade = CarUpgrades.FirstOrDefault(_c => _c.CarId == _carId);
			return upgrade.GetPowerFactor(_upgradeLevel);
		}

		public float GetBrakeFactor(CarType _carId, int _upgradeLevel)
		{
			var upgrade = CarUpgrades.FirstOrDefault(_c => _c.CarId == _carId);
			return upgrade.GetBrakeFactor(_upgradeLevel);
		}

		public int GetInitialCarRank(CarType _carId)
		{
			var upgrade = CarUpgrades.FirstOrDefault(_c => _c.CarId == _carId);
			return upgrade.InitialRank;
		}

		public int GetMaxCarRank(CarType _carId)
		{
			var upgrade = CarUpgrades.FirstOrDefault(_c => _c.CarId == _carId);
			return upgrade.MaxRank;
		}

		public int GetMaxCarStat(CarType _carId, UpgradeType _upgradeType)
		{
			var upgrade = CarUpgrades.FirstOrDefault(_c => _c.CarId == _carId);
			return upgrade.GetMaxStat(_upgradeType);
		}

		public UpgradeLevel GetUpgradeRequisitesForStatAndLevel(CarType _carId, UpgradeType _type, int _upgradeLevel)
		{
			var upgrade = CarUpgrades.FirstOrDefault(_c => _c.CarId == _carId);
			// UpgradeLevels is indexed by the integer value of the upgrade type. A level at or
			// past that list's count returns null, which marks the stat as fully upgraded or
			// undefined at that level.
			UpgradeLevelList levels = upgrade.UpgradeLevels[(int)_type];
			return _upgradeLevel < levels.Count ? levels[_upgradeLevel] : null;
		}

		/// <summary>
		/// Returns the first pack, in list order, that accepts the required amount, or null if none
		/// does. The soft-currency version below works the same way.
		/// </summary>
		public RecommendedHardCurrencyPack GetRecommendedHardCurrencyPack (uint _requiredAmount)
		{
			return HardCurrencyRecommendedPacks
				.FirstOrDefault(_pack => _pack.IsRecommended(_requiredAmount));
		}
		
		public RecommendedSoftCurrencyPack GetRecommendedSoftCurrencyPack(uint _requiredAmount)
		{
			return SoftCurrencyRecommendedPacks
				.FirstOrDefault(_pack => _pack.IsRecommended(_requiredAmount));
		}
	}
}
