using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using GameLibrary.Core.Utils;
using GameLibrary.Core.App;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Utils.Analytics;
using GameLibrary.OnLine.Analytics;
using GameLibrary.OnLine.Analytics.Enums;
using GameLibrary.OnLine.Managers;

using GameLibrary.Gameplay.Tweaks.Addons;

using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.ZoneUnlock;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Analytics.Data;

namespace DRATAVIO.ECDS2017.SaveGame.Data
{
    /// <summary>
    /// Define a custom SaveGame SLOT
    /// </summary>
    [DataClass("Extreme 2017 SLOT")]
    public sealed class ECDS2017Slot : DataContainer
    {
        [System.Serializable]
        public class CarPurchaseEvent : UnityEngine.Events.UnityEvent<CarType> { }

        [System.Serializable]
        public class SelectionChangeEvent : UnityEngine.Events.UnityEvent<CarType> { }

        [System.Serializable]
        public class ZoneUnlockedEvent : UnityEngine.Events.UnityEvent<ZoneData> { }

        public CarPurchaseEvent OnCarPurchaseEvent = new CarPurchaseEvent();
        public CarPurchaseEvent OnCarPurchaseFailEvent = new CarPurchaseEvent();

        public SelectionChangeEvent OnSelectionChangeEvent = new SelectionChangeEvent();
        
        public ZoneUnlockedEvent OnZoneUnlockedEvent = new ZoneUnlockedEvent();

        /// <summary>
        /// Spawn location.
        /// </summary>
        public SpawnLocation SelectedSpawnLocation;

        /// <summary>
        /// Contains all the cars that the player knows about. If the this
        /// instance is created for a new user it should hold all the cars.
        /// </summary>
        [Child("Owned Cars")]
        private Dictionary<int, CarData> m_availableCars = null;

        /// <summary>
        /// The identifier of the current selected car.
        /// </summary>
        [Data("Selected Car Index", 0u, 0)]
        private int m_selectedCarIndex = 0;

        /// <summary>
        /// Access a read-only selected car identifier.
        /// </summary>
        public CarType SelectedCarType
        {
            get
            {
                return (CarType)(m_selectedCarIndex);
            }
        }

        /// <summary>
        /// Access read-only current car data.
        /// </summary>
        public CarData CurrentCarData
        {
            get
            {
                return m_availableCars[m_selectedCarIndex];
            }
        }


        /// <summary>
        /// Contains all the zones that the player knows about. If this
        /// instance is created for a new user it should hold all the zones.
        /// </summary>
        [Child("Owned Zones")]
        private Dictionary<int, ZoneData> m_availableZones = null;

        /// <summary>
        /// The identifier of the current selected zone.
        /// </summary>
        [Data("Selected Zone Index", 0u, 0)]
        private int m_selectedZoneIndex = 0;

        /// <summary>
        /// Access read-only current zone data.
        /// </summary>
        public ZoneData SelectedZone
        {
            get
            {
                return m_availableZones[m_selectedZoneIndex];
            }
        }


        /// <summary>
        /// Holds the flag to skip or normaly load the first mission.
        /// </summary>
        [Data("FTUE C03 Upgrade", 0u, true)]
        public bool FTUE_C03_Upgrade;

        /// <summary>
        /// Holds the flag to enable the FTUE B01 rewards.
        /// </summary>
        [Data("FTUE B01 Rewards", 0u, true)]
        public bool FTUE_B01_Rewards;

        /// <summary>
        /// Holds the way for the list of cars to show up.
        /// </summary>
        [Data("FTUE Recovered Box Counter", 0u, 0)]
        public int FTUE_Box_Counter = 0;


        /// <summary>
        /// Access the read-only count of owned cars.
        /// </summary>
        public int OwnedCarCount
        {
            get
            {
                return m_availableCars.Values.Where((CarData _car) => {
                    return _car.Owned.StoredValue;
                }).Count();
            }
        }

        /// <summary>
        /// Access the read-only count of owned cars of lightweight class.
        /// </summary>
        public int OwnedLightWeightCarCount
        {
            get
            {
                return CountOwnedCarsByClass(CarClassType.LIGHTWEIGHT);
            }
        }

        /// <summary>
        /// Access the read-only count of owned cars of classic class.
        /// </summary>
        public int OwnedClassicCarCount
        {
            get
            {
                return CountOwnedCarsByClass(CarClassType.CLASSIC);
            }
        }

        /// <summary>
        /// Access the read-only count of owned cars of sport class.
        /// </summary>
        public int OwnedSportCarCount
        {
            get
            {
                return CountOwnedCarsByClass(CarClassType.SPORT);
            }
        }

        /// <summary>
        /// Access the read-only count of owned cars of electric class.
        /// </summary>
        public int OwnedElectricCarCount
        {
            get
            {
                return CountOwnedCarsByClass(CarClassType.ELECTRIC);
            }
        }

        /// <summary>
        /// Access the read-only count of owned cars of hypercar class.
        /// </summary>
        public int OwnedHyperCarCount
        {
            get
            {
                return CountOwnedCarsByClass(CarClassType.HYPERCAR);
            }
        }

        public ZoneType CurrenZone;

        /// <summary>
        /// Access the read-only count of owned cars of offroad class.
        /// </summary>
        public int OwnedOffRoadCarCount
        {
            get
            {
                return CountOwnedCarsByClass(CarClassType.OFFROAD);
            }
        }

        /// <summary>
        /// Initializes the properties of the container with the default constructor. In this
        /// case, adds all the <see cref="DRATAVIO.ECDS2017.Gameplay.Common.Enums.CarType"/>.
        /// </summary>
        protected override void DefaultPostInitWithPropertiesCustom()
        {
			TweaksBackendAddon addon = GameApp.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
            if (null != addon)
            {
                ECDS2017TweaksData tweaksData = (ECDS2017TweaksData)addon.Data;
                base.DefaultPostInitWithPropertiesCustom();

                foreach (CarType carType in Enum.GetValues(typeof(CarType)))
                {
                    // Ignore the invalid car type
                    if (carType == CarType.INVALID)
                    {
                        continue;
                    }

                    // if already have car data, skip it
                    if (HasCarData(carType))
                    {
                        continue;
                    }
                    
                    m_availableCars.Add(
                        (int)carType
                        , new CarData() { CarType = carType, CurrentRank = tweaksData.GetInitialCarRank(carType) }
                    );
                }
            }

            // Add zone data
            foreach (ZoneType zoneType in Enum.GetValues(typeof(ZoneType)))
            {
                if (zoneType == ZoneType.INVALID)
                {
                    continue;
                }

                // if already have zone data, skip it
                if (HasZoneData(zoneType))
                {
                    continue;
                }

                m_availableZones.Add((int)zoneType, new ZoneData() { ZoneType = zoneType});
            }
        }

        public void PostLoad()
        {
            CarData sc01Car = GetCarData(CarType.SC01_MAXI5);
            if (null != sc01Car)
            {
                // SC01 should always be owned
                if (!sc01Car.Owned.StoredValue)
                {
                    sc01Car.Owned.StoredValue = true;
                    m_selectedCarIndex = (int)CarType.SC01_MAXI5;
                }
            }

            ZoneData cityZone = GetZoneData(ZoneType.CITY);
            if (null != cityZone)
            {
                // City should always be owned
                if (!cityZone.Owned.StoredValue)
                {
                    cityZone.Owned.StoredValue = true;
                }
            }

            // Check if something is unlocked
            CheckIfZoneUnlocksIsAvailable();
        }

        public bool CheckGameValues(ECDS2017TweaksData _tweaksData, AvailableCars _cars, AvailableCarColors _carColors)
        {
            bool returnValue = false;

            foreach (CarData carData in m_availableCars.Values)
            {
                // while one calls for true, return value should be true.
                if(carData.CheckGameValues(_tweaksData, _cars.GetCarInfo4CarType(carData.CarType), _carColors))
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }


        /// <summary>
        /// Selects the car with the provided type.
        /// </summary>
        /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
        /// <param name="_type">The car type <see cref="DRATAVIO.ECDS2017.Gameplay.Common.Enums.CarType"/></param>
        public bool SelectCarByType(CarType _type)
        {
            int carType = (int)_type;
            if (m_availableCars.ContainsKey(carType))
            {
                bool needsEvent = !(m_selectedCarIndex == carType);

                m_selectedCarIndex = carType;

                if (needsEvent)
                {
                    OnSelectionChangeEvent.Invoke(_type);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the car data for the given car type.
        /// </summary>
        /// <returns>The car data.</returns>
        /// <param name="_type">The car type <see cref="DRATAVIO.ECDS2017.Gameplay.Common.Enums.CarType"/></param>
        public CarData GetCarData(CarType _type)
        {
            if (HasCarData(_type))
            {
                return m_availableCars[(int)_type];
            }

            return null;
        }


        /// <summary>
        /// Selects the zone with the given type.
        /// </summary>
        /// <returns><c>true</c>, if zone by type was selectedd, <c>false</c> on error.</returns>
        /// <param name="_type">Type.</param>
        public bool SelectZoneByType(ZoneType  _type)
        {
            if (HasZoneData(_type))
            {
                m_selectedZoneIndex = (int)_type;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the zone data for the given zone type.
        /// </summary>
        /// <returns>The zone data.</returns>
        /// <param name="_type">The zone type <see cref="DRATAVIO.ECDS2017.Gameplay.Common.Enums.ZoneType"/></param>
        public ZoneData GetZoneData(ZoneType _type)
        {
            if (HasZoneData(_type))
            {
                return m_availableZones[(int)_type];
            }

            return null;
        }

        /// <summary>
        /// Purchases the car thus giving access to the car.
        /// </summary>
        /// <returns><c>true</c>, if the car was succesfully purchase <c>false</c> otherwise.</returns>
        /// <param name="_type">The car type <see cref="DRATAVIO.ECDS2017.Gameplay.Common.Enums.CarType"/></param>
        /// <param name="_currencyType">The currency used for the purchase</param>
        /// <param name="_price">The price value for the given currency</param>
        /// <param name="_priceDiscount">The Price discount value for the given currency</param>
        public bool PurchaseCar(CarType _type, string _currencyType, string _price, string _priceDiscount)
        {
            if (HasCarData(_type))
            {
                CarData carData = GetCarData(_type);

                carData.Owned.StoredValue = true;

                OnCarPurchaseEvent.Invoke(_type);
                new CarBoughtAnalyticsAction(_type, _currencyType, _price, _priceDiscount).Send();

                CheckIfZoneUnlocksIsAvailable();

				GameApp.Instance.RequestSaveGame();

                return true;
            }

            OnCarPurchaseFailEvent.Invoke(_type);

            return false;
        }

        /// <summary>
        /// Determines whether or not this instance has car data for the specified car type.
        /// </summary>
        /// <returns><c>true</c> if has car data; otherwise, <c>false</c>.</returns>
        /// <param name="_type">The car type <see cref="DRATAVIO.ECDS2017.Gameplay.Common.Enums.CarType"/></param>
        private bool HasCarData(CarType _type)
        {
            return m_availableCars.ContainsKey((int)_type);
        }

        /// <summary>
        /// Determines whether or not this instance has zone data for the specified zone type.
        /// </summary>
        /// <returns><c>true</c> if has zone data; otherwise, <c>false</c>.</returns>
        /// <param name="_type">The Zone type <see cref="DRATAVIO.ECDS2017.Gameplay.Common.Enums.ZoneType"/></param>
        private bool HasZoneData(ZoneType _type)
        {
            return m_availableZones.ContainsKey((int)_type);
        }

        /// <summary>
        /// Checks if there is some zone unlocks possible and unlock it.
        /// </summary>
        private void CheckIfZoneUnlocksIsAvailable()
        {
			TweaksBackendAddon addon = GameApp.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
            if (null != addon)
            {
				ECDS2017TweaksData tweaksData = addon.Data as ECDS2017TweaksData;

                foreach(ZoneUnlockRequirement unlockRequirement in tweaksData.ZoneUnlockRequirements)
                {
				    ZoneData zoneData = GetZoneData(unlockRequirement.ZoneId);

                    // If the zone is owned or the requirements are unfilled skip it.
                    if ((null == zoneData) || zoneData.Owned.StoredValue || !unlockRequirement.IsFullilled())
                    {
                        continue;
                    }

                    zoneData.Owned.StoredValue = true;
                    new ZoneUnlockedAnalyticsAction(unlockRequirement.ZoneId).Send();
                    OnZoneUnlockedEvent.Invoke(zoneData);
                }
            }
        }

        /// <summary>
        /// Counts the owned cars of the given class
        /// </summary>
        /// <param name="_carClass">Car class.</param>
        private int CountOwnedCarsByClass(CarClassType _carClass)
        {
			TweaksBackendAddon theAddon = GameApp.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;

            // count the cars that are owned and are part of the given class
            return m_availableCars.Values.Where((CarData _car) => {
                return (_car.Owned.StoredValue && IsCarClass(theAddon.Data as ECDS2017TweaksData, _car.CarType, _carClass));
            }).Count();
        }

        /// <summary>
        /// Determines if a car is part of a given class. This is a helper method, it depends
        /// on the game's tweak data.
        /// </summary>
        /// <returns><c>true</c> if this instance is car class the specified _carId _carClass; otherwise, <c>false</c>.</returns>
        /// <param name="_tweaksData">Tweaks data.</param>
        /// <param name="_carId">Car identifier.</param>
        /// <param name="_carClass">Car class.</param>
        private bool IsCarClass(ECDS2017TweaksData _tweaksData, CarType _carId, CarClassType _carClass)
        {
            if (GameApp.IsInstanceValid && (_tweaksData.GetCarClassFromCarId(_carId) == _carClass))
            {
                return true;
            }

            return false;
        }
    }
}
