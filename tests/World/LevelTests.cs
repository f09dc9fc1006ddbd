/*
 * Runs the shipped app into a new game and checks the action phase's scene pieces against it: the
 * car loader placing the car and loading a level, reward boxes collected by driving into them,
 * entry-point triggers that load and unload a level, and the locked-zone and wrong-vehicle popups.
 * StartGame waits for the app and its current user and returns the save slot. StartWithWindows
 * swaps in a UI config holding just the four windows these tests need before starting. PlayerCar
 * gives a moving car on the Player layer for the triggers to detect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRATAVIO.ECDS2017.Gameplay;
using DRATAVIO.ECDS2017.Gameplay.ActionPhase;
using DRATAVIO.ECDS2017.SceneTools;
using DRATAVIO.ECDS2017.UI.Windows;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Addons.Config;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.UI.Windows.WindowModel;
using GameLibrary.Gameplay.Rewards;
using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Config;
using GameLibrary.Gameplay.Rewards.Addons.Data;
using GameLibrary.Gameplay.Rewards.Addons.Data.Implementation;
using GameLibrary.Gameplay.Rewards.SaveGame.Data;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.App.Utils;
using Tests.Helpers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using UITests = Tests.UI.UITests;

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
            // A ready app is not enough on its own; the test also waits, in real time, for a
            // current user to exist, since the slot is read from it.
            RunUntilReady(_app);
            Assert.True(Frames.RunRealtime(() => _app.UserMgr != null && _app.UserMgr.GetCurrentUser != null), "no new game");
            return _app.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
        }

        /// <summary>
        /// The shipped app with the action phase's windows pointed at the test views
        /// </summary>
        private static UIBackendAddon StartWithWindows(GameApp _app)
        {
            // The UI addon's config is found by type, and Instantiate makes a copy of it. The
            // edits below change only this run's config, not the loaded asset.
            int index = Array.FindIndex(_app.AddonConfigs, c => c is UIBackendAddonConfig);
            var config = UnityEngine.Object.Instantiate((UIBackendAddonConfig)_app.AddonConfigs[index]);
            config.InitialWindow = WindowId.C06_ActionPhase;
            config.LoadingWindow = WindowId.A01_PreLoad;
            config.WindowsData = new List<WindowData>
            {
                UITests.Data(WindowType.Navigation, WindowId.C06_ActionPhase), UITests.Data(WindowType.Loading, WindowId.A01_PreLoad),
                UITests.Data(WindowType.Popup, WindowId.B38_InGameZoneLocked), UITests.Data(WindowType.Popup, WindowId.B39_InGameInvalidVehicle)
            };
            // The copy replaces the original before StartGame, so the app boots with C06 as its
            // first window and A01 as its loading window.
            _app.AddonConfigs[index] = config;
            StartGame(_app);
            var ui = _app.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
            // The window manager must be ready and showing a window before the tests open popups
            // or the loading window.
            Assert.True(Host.RunUntil(() => ui.WindowManager.IsReady && ui.WindowManager.CurrentWindow != null, 100));
            return ui;
        }

        /// <summary>
        /// The player's car on the "Player" layer, driving along z
        /// </summary>
        private static RCC_CarControllerV3 PlayerCar(float _speed)
        {
            var car = CarTests.PlayerCar(new Vector3(0f, 0.5f, 0f));
            // The Player layer is what the entry points' detectedLayer masks match. The added box
            // collider gives the triggers a collider on that layer to detect.
            car.gameObject.layer = LayerMask.NameToLayer("Player");
            car.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 4f);
            // At 20 m/s, the speed the tests use, the car covers 0.4 m per 0.02 s step.
            car.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, _speed);
            return car;
        }

        /// <summary>
        /// The shipped action scene's loader, its chosen spot given a level: the car spawns there and the level loads
        /// </summary>
        [Fact]
        public void TheCarLoaderSpawnsTheCarAtTheChosenSpotAndLoadsItsLevel()
        {
            var slot = StartGame(StartShippedApp());
            var scene = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/Scene2"));
            // The test picks the scene's second spawn spot. Giving it a WaitForNextLevel with
            // index 3 is what makes the loader load a level for it.
            var spot = scene.GetComponentsInChildren<SpawnLocationBehaviour>()[1];
            slot.SelectedSpawnLocation = spot.SpawnLocation;
            spot.LevelLoader = spot.gameObject.AddComponent<WaitForNextLevel>();
            spot.LevelLoader.LevelIndex = 3;
            Host.Step(0.02f);

            // The car is expected 0.5 m above the spot. The level is expected as the second open
            // scene, index 1 in SceneManager's list, with build index 3.
            Assert.Equal(spot.transform.position + new Vector3(0f, 0.5f, 0f), scene.GetComponentInChildren<CarLoader>().CarTransform.position);
            Assert.True(Host.RunUntil(() => spot.LevelLoader.IsSceneLoaded, 10));
            Assert.Equal(3, SceneManager.GetSceneAt(1).buildIndex);
        }
    
        /// <summary>
        /// A level's spawn point group over a point where the spawner placed a box: the box's shipped prefab comes in
        /// </summary>
        [Fact]
        public void ACarDrivenIntoABoxCollectsItIntoTheSavedInventoryAndLogsIt()
        {
            var app = StartShippedApp();
            StartGame(app);
            // The new game's reward data lists the spawn points that hold a world reward, and the
            // test uses the first one's id and box.
            var inventory = (RewardAddonUserData)app.UserMgr.GetCurrentUser.GetAddonData(RewardBackendAddon.ADDON_TOKEN);
            int id = inventory.WorldSpawnPointsWithRewards[0];
            var box = inventory.GetWorldRewardForSpawnPoint(id);

            var level = new GameObject("SpawnPointGroup");
            level.SetActive(false);
            var spawnPoint = ScriptableObject.CreateInstance<SpawnPoint>();
            spawnPoint.Id = id;
            spawnPoint.Position = new Vector3(0f, 1f, 10f);
            level.AddComponent<SpawnPointGroup>().SpawnPoints = new[] { spawnPoint };
            // Activating the group makes it create its reward spawn point for the given id, which
            // is fetched just below.
            level.SetActive(true);
            var point = level.GetComponentInChildren<ECDS2017RewardSpawnPoint>();
            Assert.Equal(id, point.Id);
            // The saved users file is removed first, so the last assertion shows that collecting
            // the box writes the save anew.
            File.Delete(Path.Combine(Application.persistentDataPath, "Users.json"));
            // The car starts at z = 0 and moves at 20 m/s toward the box at z = 10, about half a
            // second away.
            var car = PlayerCar(20f);
            var fx = car.gameObject.AddComponent<DRATAVIO.ECDS2017.DRATAVIO_CarRewardFX>();
            fx.ItemFX = new[] { new GameObject("Stars").AddComponent<ParticleSystem>() };
            var hud = new GameObject("HudFX").AddComponent<DRATAVIO.ECDS2017.DRATAVIO_CarRewardFX_UI>();
            hud.ItemFX = hud.gameObject.AddComponent<ParticleSystem>();
            hud.StartPosition = new GameObject("Start").transform;
            hud.EndPosition = new GameObject("Wallet").transform;
            hud.EndPosition.position = new Vector3(10f, 0f, 0f);
            // One particle of size 1 is put in the HUD effect so its flight from the start, x = 0,
            // toward the wallet, x = 10, can be read back.
            hud.ItemFX.SetParticles(new[] { new ParticleSystem.Particle { startSize = 1f } }, 1);

            // Frames.Log captures the log output while the run waits for the box's visuals to
            // hide, the sign that the car collected it.
            var log = Frames.Log(() => Host.RunUntil(() => !point.Visuals.activeSelf, 100, 0.02f));
            // The box is expected in inventory slot 0, and its spawn point no longer holds a
            // reward.
            Assert.Same(box, inventory.GetRewardFromInventoryAt(0));
            Assert.False(inventory.WorldHaveRewardForSpawnPoint(id));
            Assert.Contains("[Amplitude] item_collected", log);
            Assert.Contains("spawn_id=" + id, log);
            Assert.True(fx.ItemFX[0].isPlaying);
            Host.RunUntil(() => false, 100, 0.02f);
            var particles = new ParticleSystem.Particle[1];
            hud.ItemFX.GetParticles(particles);
            // After 100 more steps the particle is expected between start and wallet, x from 1 to
            // 10, and shrunk below its starting size of 1.
            Assert.InRange(particles[0].position.x, 1f, 10f);
            Assert.InRange(particles[0].startSize, 0.01f, 0.99f);
            Assert.True(Frames.RunRealtime(() => File.Exists(Path.Combine(Application.persistentDataPath, "Users.json"))));
        }

        [Fact]
        public void AnEntryPointLoadsItsLevelOnceThroughTheLoadingWindowOrDirectlyAndUnloadsIt()
        {
            var ui = StartWithWindows(StartShippedApp());
            var level = new GameObject("Level").AddComponent<WaitForNextLevel>();
            level.LevelIndex = 4;
            // The four triggers share one level loader. withWindow goes through the loading
            // window; ignoring listens only for the Traffic Cars layer, so the player car never
            // sets it off. direct loads once without the window, and unload unloads with a 10 s
            // cooldown.
            var withWindow = TriggerTests.Trigger<GenericEntryPoint>("GenericEntryPoint", 10f);
            withWindow.SceneToHandle = level;
            withWindow.detectedLayer = 1 << LayerMask.NameToLayer("Player");
            withWindow.LoadingConfiguration = ScriptableObject.CreateInstance<A01_PreLoadWindowViewConfiguration>();
            var ignoring = TriggerTests.Trigger<GenericEntryPoint>("GenericEntryPoint", 20f);
            ignoring.UseLoadingWindow = false;
            ignoring.SceneToHandle = level;
            ignoring.detectedLayer = 1 << LayerMask.NameToLayer("Traffic Cars");
            var direct = TriggerTests.Trigger<GenericEntryPoint>("GenericEntryPoint", 30f);
            direct.UseLoadingWindow = false;
            direct.onlyOneTime = true;
            direct.SceneToHandle = level;
            direct.detectedLayer = withWindow.detectedLayer;
            var unload = TriggerTests.Trigger<GenericEntryPoint>("GenericEntryPoint", 50f);
            unload.unload = true;
            unload.cooldown = 10f;
            unload.SceneToHandle = level;
            unload.detectedLayer = withWindow.detectedLayer;
            var car = PlayerCar(20f);

            // The loading window comes up first and its configuration receives the level loader.
            // By z = 25 no level has loaded, so only one scene is open.
            Assert.True(Host.RunUntil(() => ui.WindowManager.IsLoadingWindowShown, 50, 0.02f));
            Assert.Same(level, withWindow.LoadingConfiguration.NextLevelLoader);
            Host.RunUntil(() => car.transform.position.z > 25f, 100, 0.02f);
            Assert.Equal(1, SceneManager.sceneCount);

            // The level then loads as build index 4, and passing the unload trigger closes it
            // again before z = 60.
            Assert.True(Host.RunUntil(() => level.IsSceneLoaded, 100, 0.02f));
            Assert.Equal(4, SceneManager.GetSceneAt(1).buildIndex);
            Assert.True(Host.RunUntil(() => car.transform.position.z > 60f, 200, 0.02f));
            Assert.Equal(1, SceneManager.sceneCount);
            Assert.False(level.IsSceneLoaded);

            // Put back at z = 24, the car passes the direct trigger a second time. That trigger is
            // onlyOneTime, so the level stays unloaded.
            car.transform.position = new Vector3(0f, 0.5f, 24f);
            Host.RunUntil(() => car.transform.position.z > 40f, 100, 0.02f);
            Assert.False(level.IsSceneLoaded);
            // After a manual load, the car reaches the unload trigger again within 10 s of the
            // first unload. The cooldown still holds, so the level stays loaded.
            level.LoadNextLevel();
            Assert.True(Host.RunUntil(() => car.transform.position.z > 60f, 200, 0.02f));
            Assert.True(level.IsSceneLoaded);
        }

        [Fact]
        public void ALockedZonesBlockerAndTheOffroadWarningOpenTheirPopupsWhileTheCarIsInside()
        {
            var ui = StartWithWindows(StartShippedApp());
            var zone = ScriptableObject.CreateInstance<SpawnLocation>();
            zone.ZoneId = DRATAVIO.ECDS2017.Gameplay.Common.Enums.ZoneType.CITY_EXPANSION_001;
            var prefabs = new GameObject("Prefabs");
            // The prefab's parent is inactive, so the blocker template itself stays inert while
            // the tunnel uses it as TunelBlockerPrefab.
            prefabs.SetActive(false);
            var blockerPrefab = new GameObject("Blocker");
            blockerPrefab.transform.SetParent(prefabs.transform);
            blockerPrefab.AddComponent<BoxCollider>().isTrigger = true;
            blockerPrefab.GetComponent<BoxCollider>().size = Vector3.one * 4f;
            blockerPrefab.AddComponent<InGameTunnelBlocker>();
            var tunnel = new GameObject("Tunnel").AddComponent<InGameTunelBlockadePosition>();
            // The tunnel places its blocker at its own position, 10 m ahead of the car, for the
            // city expansion zone, which a new game is expected to have locked.
            tunnel.transform.position = new Vector3(0f, 1f, 10f);
            tunnel.Location = zone;
            tunnel.PositionToSpawnBlocker = tunnel.transform;
            tunnel.TunelBlockerPrefab = blockerPrefab;
            // The wrong-vehicle trigger lies further along than the tunnel, so its popup is
            // expected second.
            TriggerTests.Trigger<WrongVehicleWarning>("WrongVehicleWarning", 40f);
            var car = PlayerCar(20f);
            var popups = new List<WindowId>();
            var configurations = new List<WindowConfiguration>();
            // Each shown window's id and configuration are recorded in order, so index 0 holds the
            // first popup and index 1 the second.
            ui.WindowManager.OnWindowShownEvent.AddListener(_window =>
            {
                popups.Add(_window.WindowId);
                configurations.Add(_window.ViewController.Configuration);
            });

            Assert.True(Host.RunUntil(() => popups.Count == 1, 50, 0.02f));
            Assert.Equal(WindowId.B38_InGameZoneLocked, popups[0]);
            var locked = (B38_InGameZoneLockedWindowConfiguration)configurations[0];
            Assert.Same(zone, locked.Location);
            bool closed = false;
            locked.OnClosePoupEvent.AddListener(() => closed = true);
            // The test waits for the locked popup's own close event. It then closes the popup
            // through the window manager before waiting for the second popup.
            Assert.True(Host.RunUntil(() => closed, 50, 0.02f));
            ui.WindowManager.ClosePopup(WindowId.B38_InGameZoneLocked);

            Assert.True(Host.RunUntil(() => popups.Count == 2, 100, 0.02f));
            Assert.Equal(WindowId.B39_InGameInvalidVehicle, popups[1]);
            bool warned = false;
            ((B39_InGameInvalidVehicleWindowConfiguration)configurations[1]).OnClosePoupEvent.AddListener(() => warned = true);
            Assert.True(Host.RunUntil(() => warned, 50, 0.02f));
        }
    }
}
