using DRATAVIO.ECDS2017.Audio.ManagerAudio;
using DRATAVIO.ECDS2017.Config;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.MiniMap;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.App.Utils;
using GameLibrary.Core.Utils;
using System.Linq;
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay
{
    public class CarLoader : MonoBehaviour
    {
        #region Attributes

        // Map Follow.
        public FollowMinimapTarget MiniMapFollowTarget;

        // Car Camera.
        public RCC_Camera RCCCameraTarget;

        // Available Cars Container.
        public AvailableCars AvailableCars;

        // Available Car Colors.
        public AvailableCarColors CarColors;

        public SpawnLocationBehaviour[] SpawnLocations;

        #endregion

        #region Properties

        public Transform CarTransform
        {
            get { return RCCCameraTarget._playerCar; }
        }

        #endregion

        #region Unity Methods

        private void Awake()
        {
            if (MiniMapFollowTarget &&
                RCCCameraTarget &&
                !AvailableCars)
            {
            }
        }

        // Use this for initialization
        void Start()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                // Pick up the App Configuration.
                ECDS2017AppConfig config = (ECDS2017AppConfig)Singleton<GameApp>.Instance.AppData;

                // Update sound.
                Singleton<ManagerAudio>.Instance.SetCarFxVolume(config.CarFxVolume);

                // Pick up the current slot.
                ECDS2017Slot currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();

                // Set spawn location.
                WaitForNextLevel waitForNextLevel = SetSpawnLocation(currentSlot.SelectedSpawnLocation);

                // Set spawn car.
                SetSpawnCar(currentSlot, currentSlot.CurrentCarData.CarType);

                // Initiate the loading process.
                if (waitForNextLevel != null)
                {
                    waitForNextLevel.LoadNextLevel();
                }
            }
            else
            {
                Debug.Log("[CarLoader] - Start: GameApp Instance is not valid!");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This method is intended to initialize the spawn local position of this level, based on the spawn location chosen
        /// at the beginning of game.
        /// </summary>
        /// <param name="_spawnLocation">The spawn location chosen.</param>
        private WaitForNextLevel SetSpawnLocation(SpawnLocation _spawnLocation)
        {
            if (_spawnLocation != null)
            {
                SpawnLocationBehaviour location = SpawnLocations.FirstOrDefault((_location) => _location.SpawnLocation == _spawnLocation);
                if (location != null)
                {
                    Transform locationTransform = location.transform;
                    transform.SetPositionAndRotation(locationTransform.position, locationTransform.rotation);

                    // Return the level loader.
                    return location.LevelLoader;
                }
            }

            return null;
        }

        /// <summary>
        /// This method is intended to instantiate the car previously selected by the player.
        /// </summary>
        /// <param name="_spawnCarType">The type of car the player selected at the beginning of the game.</param>
        private void SetSpawnCar(ECDS2017Slot _theSlot, Common.Enums.CarType _spawnCarType)
        {
            foreach (CarInfo carInfo in AvailableCars.Cars)
            {
                if (_spawnCarType == carInfo.CarType)
                {
                    Transform spawn = carInfo.InstanciateActionCar(gameObject.transform, _theSlot.CurrentCarData, CarColors).transform;
                    if (spawn != null)
                    {
                        RCCCameraTarget._playerCar = spawn;
                        MiniMapFollowTarget.Target = spawn;
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
