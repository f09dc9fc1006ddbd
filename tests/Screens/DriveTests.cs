using System.Linq;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.UI.Windows;
using GameLibrary.Core.UI.Windows.Database;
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
            Tap("Drive");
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
            Assert.Equal(ZoneType.CITY, Slot.SelectedSpawnLocation.ZoneId);
            Assert.True(Button("Drive").interactable);
            var zones = Object.FindObjectsOfType<DRATAVIO.ECDS2017.UI.Windows.Components.A03_ModeSelectionZones.SpawnLocationProxy>();
            var city = zones.Single(z => z.Item.ZoneId == ZoneType.CITY);
            var locked = zones.Single(z => z.Item.ZoneId == ZoneType.CITY_EXPANSION_001);
            Assert.False(city.lockedContainerGO.activeSelf);
            Assert.True(locked.lockedContainerGO.activeSelf);
            Assert.Equal("1/2", locked.lbrequeriment1RequerimentValue.text);
            Assert.False(locked.requirement2Go.activeSelf);
        }

        [Fact]
        public void J20_Drives_to_the_HUD_pauses_and_resumes_sees_the_map_and_returns_to_the_garage()
        {
            Drive();
            Assert.Contains(Enumerable.Range(0, SceneManager.sceneCount), i => SceneManager.GetSceneAt(i).buildIndex == 2);
            Assert.Equal(1f, Time.timeScale);
            Tap("Pause");
            Assert.Equal(WindowId.B04_ActionPhasePause, Windows.CurrentPopup.WindowId);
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
            Assert.DoesNotContain(Enumerable.Range(0, SceneManager.sceneCount), i => SceneManager.GetSceneAt(i).buildIndex == 2);
        }

        /// <summary>
        /// On the road, a tunnel to a locked zone shows what unlocks it; a road for off-road cars says so
        /// </summary>
        [Fact]
        public void The_road_warnings_show_the_locked_zone_and_the_wrong_vehicle()
        {
            Drive();
            var zone = ScriptableObject.CreateInstance<B38_InGameZoneLockedWindowConfiguration>();
            zone.Location = Resources.Load<SpawnLocation>("Data/Zones/CITY_EXPANSION_001");
            Windows.NavigateTo(WindowId.B38_InGameZoneLocked, zone);
            Frames();
            Assert.Equal("City expansion 1", Text("B38_InGameZoneLocked/ZoneName"));
            Assert.Equal("1/2", Text("InGameUnlockRequirement(Clone)/Value"));
            zone.ClosePopup();
            Frames();
            Windows.NavigateTo(WindowId.B39_InGameInvalidVehicle, ScriptableObject.CreateInstance<B39_InGameInvalidVehicleWindowConfiguration>());
            Frames();
            Assert.Equal(WindowId.B39_InGameInvalidVehicle, Windows.CurrentPopup.WindowId);
        }
    }
}
