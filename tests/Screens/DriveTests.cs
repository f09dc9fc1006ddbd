/*
 * Plays the drive flow from the zone selection screen into the action phase and back. ToZones
 * boots and taps Next twice, through car config to A03_ModeSelectionZones; TapDrive then taps
 * Drive and waits for the loading window to close before checking the action phase is current. The
 * tests find the action scene's objects at runtime, push the car by setting its rigidbody velocity
 * and step the host in fixed time slices with Host.RunUntil, so distances and waits follow from
 * speed times step length times step count. The road warning test builds its tunnel and triggers
 * in front of the car.
 */
using System.Linq;
using DRATAVIO.ECDS2017.Gameplay.ActionPhase;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.MiniMap;
using DRATAVIO.ECDS2017.Gameplay.RepositionPlayerTool;
using DRATAVIO.ECDS2017.UI.Windows;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Data.Implementation;
using GameLibrary.Gameplay.Rewards.SaveGame.Data;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Screens
{
    public sealed class DriveTests : ScreensTest
    {
        private void ToZones()
        {
            BootToGarage();
            Tap("Next");
            Tap("Next");
            Assert.Equal(WindowId.A03_ModeSelectionZones, Current);
        }

        private void Drive()
        {
            ToZones();
            TapDrive();
        }

        private void TapDrive()
        {
            Tap("Drive");
            // Waits up to 100 host steps, with a message if the loading window never closes.
            Assert.True(Host.RunUntil(() => !Windows.IsLoadingWindowShown, 100), "the action phase does not load");
            Assert.Equal(WindowId.C06_ActionPhase, Current);
        }

        /// <summary>
        /// The owned city is picked; a locked zone shows what unlocks it, counted against the owned cars
        /// </summary>
        [Fact]
        public void J19_Picks_the_owned_zone_and_shows_the_locked_ones_requirements()
        {
            ToZones();
            // The default selection is the owned city, and Drive is usable for it.
            Assert.Equal(ZoneType.CITY, Slot.SelectedSpawnLocation.ZoneId);
            Assert.True(Button("Drive").interactable);
            var zones = Object.FindObjectsOfType<DRATAVIO.ECDS2017.UI.Windows.Components.A03_ModeSelectionZones.SpawnLocationProxy>();
            var city = zones.Single(z => z.Item.ZoneId == ZoneType.CITY);
            var locked = zones.Single(z => z.Item.ZoneId == ZoneType.CITY_EXPANSION_001);
            Assert.False(city.lockedContainerGO.activeSelf);
            Assert.True(locked.lockedContainerGO.activeSelf);
            // The locked zone shows its first requirement as 1/2, and its second requirement row
            // stays hidden.
            Assert.Equal("1/2", locked.lbrequeriment1RequerimentValue.text);
            Assert.False(locked.requirement2Go.activeSelf);
        }

        [Fact]
        public void J20_Drives_to_the_HUD_pauses_and_resumes_sees_the_map_and_returns_to_the_garage()
        {
            Drive();
            // The action phase adds the scene with build index 2 to the loaded scenes.
            Assert.Contains(Enumerable.Range(0, SceneManager.sceneCount), i => SceneManager.GetSceneAt(i).buildIndex == 2);
            Assert.Equal(1f, Time.timeScale);
            Tap("Pause");
            Assert.Equal(WindowId.B04_ActionPhasePause, Windows.CurrentPopup.WindowId);
            // The pause popup stops time with a time scale of 0; Continue restores 1.
            Assert.Equal(0f, Time.timeScale);
            Tap("Continue");
            Assert.Null(Windows.CurrentPopup);
            Assert.Equal(1f, Time.timeScale);
            Tap("Map");
            Assert.Equal("City", Text("B06_ActionPhaseMap/Area"));
            Tap("Continue");
            Tap("Pause");
            Tap("Garage");
            Assert.Equal(WindowId.C02_Garage, Current);
            Assert.Null(Windows.CurrentPopup);
            // Back in the garage, the build index 2 scene is no longer loaded.
            Assert.DoesNotContain(Enumerable.Range(0, SceneManager.sceneCount), i => SceneManager.GetSceneAt(i).buildIndex == 2);
        }

        /// <summary>
        /// The shipped action scene: one car, the saved one as upgraded, at the chosen zone's spot, followed by the
        /// camera, the minimap (zooming out with its speed) and the HUD; the HUD counts the pending boxes, changes
        /// the camera, repairs the car and puts a stopped car back at the older of its last two points, then waits
        /// for the cool down
        /// </summary>
        [Fact]
        public void J20_The_action_scene_spawns_the_saved_car_at_the_zones_spot_and_the_HUD_acts_on_it()
        {
            ToZones();
            // The speed level is set before driving so the spawned car is built with it, giving
            // the max speed of 260 checked below.
            Slot.CurrentCarData.SpeedUpdadeLevel.StoredValue = 3;
            var inventory = (RewardAddonUserData)m_app.UserMgr.GetCurrentUser.GetAddonData(RewardBackendAddon.ADDON_TOKEN);
            var box = new RewardItemSoftCurrency { Quantity = 200 };
            // A box registered at spawn point 7 and then taken into the inventory counts as one
            // pending box on the HUD badge.
            inventory.AddWorldRewardForSpawnPoint(7, box);
            inventory.AddReward2InventoryFromWorld(7, box);
            TapDrive();

            var car = Object.FindObjectsOfType<RCC_CarControllerV3>().Single();
            // The car stands at the city zone's spawn spot.
            Assert.Equal(new Vector3(100f, 0.5f, 50f), car.transform.position);
            Assert.Equal(260f, car.maxspeed);
            var camera = Object.FindObjectOfType<RCC_Camera>();
            Assert.Same(car.transform, camera._playerCar);
            var minimap = Object.FindObjectOfType<FollowMinimapTarget>();
            Assert.Same(car.transform, minimap.Target);
            Assert.Same(car, Object.FindObjectOfType<RCC_DashboardInputs>().carController);
            Assert.Equal("1", Text("RewardBadge/Count"));
            Tap("ChangeCamera");
            Assert.Equal(1, camera.cameraMode);
            // The Repair button is driven by sending it a pointer click directly.
            Button("Repair").OnPointerClick(new PointerEventData());
            Assert.True(car.repairNow);

            var body = car.GetComponent<Rigidbody>();
            // Max speed is in km/h and velocity in m/s, so 260 / 3.6 gives about 72.2 m/s forward.
            body.velocity = new Vector3(0f, 0f, car.maxspeed / 3.6f);
            // The condition is never true, so all 32 steps of 0.05 s run, 1.6 s of driving.
            Host.RunUntil(() => false, 32, 0.05f);
            // At that speed the minimap has zoomed out to a size of 5.5, compared to two decimals.
            Assert.Equal(5.5f, minimap.Camera.orthographicSize, 2);
            // The minimap lags behind: past the start area but not beyond the car.
            Assert.InRange(minimap.transform.position.z, 51f, car.transform.position.z);
            body.velocity = Vector3.zero;
            // One step after stopping lets the reposition behaviour record the stop.
            Host.Step(0.05f);
            // Index 1 holds the older of the last two recorded points.
            var older = car.GetComponent<AxesRepositionCarBehaviour>().respawnPoints[1].spawnPoint;
            // The older point lies ahead of the start and at least 1 m behind the car.
            Assert.InRange(older.z, 51f, car.transform.position.z - 1f);
            Tap("Respawn");
            Assert.Equal(older, car.transform.position);
            Assert.False(Button("Respawn").interactable);
            // The Respawn button stays disabled through the cool-down; this waits up to 100 steps
            // of 0.05 s, 5 s.
            Assert.True(Host.RunUntil(() => Button("Respawn").interactable, 100, 0.05f));
        }

        /// <summary>
        /// On the road, the shipped car (on the Player layer) driving into a level's tunnel to a locked zone shows
        /// what unlocks it until it drives out; a road for off-road cars says so to a sports car
        /// </summary>
        [Fact]
        public void The_road_warnings_show_the_locked_zone_and_the_wrong_vehicle()
        {
            Drive();
            var prefabs = new GameObject("Prefabs");
            // The inactive parent keeps the blocker made under it inactive, so it serves only as
            // the prefab the tunnel copies.
            prefabs.SetActive(false);
            var tunnel = new GameObject("Tunnel").AddComponent<InGameTunelBlockadePosition>();
            // The tunnel sits 10 m ahead of the car's spawn z of 50, and the wrong vehicle trigger
            // further on at z 90.
            tunnel.transform.position = new Vector3(100f, 1f, 60f);
            tunnel.Location = Resources.Load<SpawnLocation>("Data/Zones/CITY_EXPANSION_001");
            tunnel.PositionToSpawnBlocker = tunnel.transform;
            tunnel.TunelBlockerPrefab = Tests.World.TriggerTests.Trigger<InGameTunnelBlocker>("Blocker", 0f).gameObject;
            tunnel.TunelBlockerPrefab.transform.SetParent(prefabs.transform);
            Tests.World.TriggerTests.Trigger<WrongVehicleWarning>("WrongVehicleWarning", 0f).transform.position = new Vector3(100f, 1f, 90f);
            var body = Object.FindObjectOfType<RCC_CarControllerV3>().GetComponent<Rigidbody>();
            // At 20 m/s, 50 steps of 0.02 s cover 20 m, enough to pass the tunnel at z 60.
            body.velocity = new Vector3(0f, 0f, 20f);

            Assert.True(Host.RunUntil(() => Windows.CurrentPopup != null, 50, 0.02f));
            // Stopping keeps the car inside the tunnel while the popup is read.
            body.velocity = Vector3.zero;
            Frames();
            Assert.Equal("City expansion 1", Text("B38_InGameZoneLocked/ZoneName"));
            Assert.Equal("1/2", Text("InGameUnlockRequirement(Clone)/Value"));
            body.velocity = new Vector3(0f, 0f, 20f);
            // Driving out closes the locked zone popup before the next trigger is reached.
            Assert.True(Host.RunUntil(() => Windows.CurrentPopup == null, 50, 0.02f));
            Assert.True(Host.RunUntil(() => Windows.CurrentPopup != null, 100, 0.02f));
            // The road ahead is for off-road cars, so the starting car gets the invalid vehicle
            // popup, which closes again as it drives on.
            Assert.Equal(WindowId.B39_InGameInvalidVehicle, Windows.CurrentPopup.WindowId);
            Assert.True(Host.RunUntil(() => Windows.CurrentPopup == null, 100, 0.02f));
        }
    }
}
