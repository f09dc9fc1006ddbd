using System.Linq;
using DRATAVIO.ECDS2017.Gameplay;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.MiniMap;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.App.Utils;
using Tests.Helpers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.World
{
    /// <summary>
    /// The action phase as its level scene sets it up on the shipped app: the car loader (J20), the
    /// reward boxes (J23), the level entry points (J31) and the locked-zone and wrong-car warnings
    /// </summary>
    public class LevelTests : PlayerTest
    {
        private static ECDS2017Slot StartGame(GameApp _app)
        {
            RunUntilReady(_app);
            Assert.True(Host.RunUntil(() => _app.UserMgr != null && _app.UserMgr.GetCurrentUser != null, 100000), "no new game");
            return _app.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
        }

        /// <summary>
        /// The action car prefab: a player car with its status and upgrader, kept under an inactive holder
        /// </summary>
        private static GameObject ActionCarPrefab()
        {
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            var car = CarTests.PlayerCar(Vector3.zero);
            car.transform.SetParent(holder.transform, false);
            car.gameObject.AddComponent<DRATAVIOVehicleUpgrader>().carController = car;
            var status = car.gameObject.AddComponent<CarStatus>();
            status.BodyMesh = car.gameObject.AddComponent<MeshRenderer>();
            status.DetailMesh = new GameObject("Detail").AddComponent<MeshRenderer>();
            status.DetailMesh.transform.SetParent(car.transform, false);
            return car.gameObject;
        }

        [Fact]
        public void TheCarLoaderSpawnsTheSelectedUpgradedCarAtTheChosenSpotAndLoadsItsLevel()
        {
            var slot = StartGame(StartShippedApp());
            var carData = slot.CurrentCarData;
            carData.SpeedUpdadeLevel.StoredValue = 3;
            var paint = ScriptableObject.CreateInstance<CarColor>();
            paint.Id = carData.SelectedCarColor;
            paint.MaterialActionPhase = new Material();
            var info = ScriptableObject.CreateInstance<CarInfo>();
            info.CarType = carData.CarType;
            info.ActionPrefab = ActionCarPrefab();
            AudioTests.AudioManager();

            var airport = ScriptableObject.CreateInstance<SpawnLocation>();
            slot.SelectedSpawnLocation = airport;
            var spot = new GameObject("AirportSpawn").AddComponent<SpawnLocationBehaviour>();
            spot.transform.position = new Vector3(50f, 0f, 20f);
            spot.SpawnLocation = airport;
            spot.LevelLoader = spot.gameObject.AddComponent<WaitForNextLevel>();
            spot.LevelLoader.LevelIndex = 3;

            var loader = new GameObject("CarLoader").AddComponent<CarLoader>();
            loader.AvailableCars = ScriptableObject.CreateInstance<AvailableCars>();
            loader.AvailableCars.Cars = new[] { info };
            loader.CarColors = ScriptableObject.CreateInstance<AvailableCarColors>();
            loader.CarColors.Colors = new[] { paint };
            loader.SpawnLocations = new[] { spot };
            loader.RCCCameraTarget = new GameObject("Camera").AddComponent<RCC_Camera>();
            loader.MiniMapFollowTarget = new GameObject("MiniMap").AddComponent<FollowMinimapTarget>();
            loader.MiniMapFollowTarget.Camera = loader.MiniMapFollowTarget.gameObject.AddComponent<Camera>();
            loader.MiniMapFollowTarget.TargetBlip = new GameObject("Blip").transform;
            Host.Step(0.02f);

            var car = loader.CarTransform;
            Assert.Same(loader.transform, car.parent);
            Assert.Equal(new Vector3(50f, 0.5f, 20f), car.position);
            Assert.Same(car, loader.MiniMapFollowTarget.Target);
            Assert.Same(paint.MaterialActionPhase, car.GetComponent<CarStatus>().BodyMesh.sharedMaterial);
            var upgrader = car.GetComponent<DRATAVIOVehicleUpgrader>();
            Assert.Equal(new[] { carData.GetSpeedFactor(), carData.GetHandlingFactor(), carData.GetBrakeFactor() }, new[] { upgrader.powerUpgrade, upgrader.handlingUpgrade, upgrader.brakeUpgrade });
            Assert.True(carData.GetSpeedFactor() > 1f);
            Assert.Equal(260f, car.GetComponent<RCC_CarControllerV3>().maxspeed);
            Assert.True(Host.RunUntil(() => spot.LevelLoader.IsSceneLoaded, 10));
            Assert.Equal(3, SceneManager.GetSceneAt(1).buildIndex);
        }
    }
}
