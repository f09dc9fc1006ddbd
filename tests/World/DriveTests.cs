using System.Collections.Generic;
using DRATAVIO.ECDS2017.Gameplay.MiniMap;
using DRATAVIO.ECDS2017.Gameplay.RepositionPlayerTool;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.World
{
    /// <summary>
    /// The scene side of driving (J20): the minimap follows the car and the respawn tool puts a stuck
    /// car back where it drove before
    /// </summary>
    public class DriveTests : PlayerTest
    {
        [Fact]
        public void TheMinimapFollowsTheCarAndZoomsOutWithItsSpeed()
        {
            var car = CarTests.PlayerCar(new Vector3(0f, 0.5f, 0f));
            var minimap = new GameObject("Minimap");
            minimap.SetActive(false);
            var follow = minimap.AddComponent<FollowMinimapTarget>();
            follow.Target = car.transform;
            follow.TargetBlip = new GameObject("Blip").transform;
            follow.Camera = minimap.AddComponent<Camera>();
            follow.Camera.orthographicSize = 100f;
            minimap.SetActive(true);
            car.maxspeed = 200f;
            car.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 200f / 3.6f);

            Host.RunUntil(() => false, 100, 0.05f);
            Assert.Equal(110f, follow.Camera.orthographicSize, 1);
            Assert.InRange(minimap.transform.position.z, 100f, car.transform.position.z);
        }

        [Fact]
        public void AStoppedCarCanRespawnAtTheOlderOfItsLastTwoPointsThenWaitsForTheCoolDown()
        {
            var car = CarTests.PlayerCar(new Vector3(0f, 0.5f, 0f));
            var tool = car.gameObject.AddComponent<AxesRepositionCarBehaviour>();
            tool.carController = car;
            tool.respawnPoints = new[] { new ReSpawnPoint(), new ReSpawnPoint() };
            new GameObject("Camera").AddComponent<RCC_Camera>().playerCar = car;
            var button = new GameObject("Respawn").AddComponent<UnityEngine.UI.Button>().gameObject.AddComponent<AxesRepositionButtonBehaviour>();
            var enabled = new List<bool>();
            ReSpawnEnabled onEnabled = enabled.Add;
            AxesRepositionCarBehaviour.OnResSpawnEnabled += onEnabled;
            try
            {
                var body = car.GetComponent<Rigidbody>();
                body.velocity = new Vector3(0f, 0f, 10f);
                Host.RunUntil(() => false, 32, 0.05f);
                Assert.True(tool.respawnPoints[1].validPoint);
                var older = tool.respawnPoints[1].spawnPoint;
                Assert.True(older.z < tool.respawnPoints[0].spawnPoint.z);

                body.velocity = Vector3.zero;
                Host.Step(0.05f);
                Assert.True(enabled[enabled.Count - 1]);
                Assert.True(button.GetComponent<UnityEngine.UI.Button>().interactable);
                button.RepositionCar();
                Assert.Equal(older, car.transform.position);
                Assert.False(enabled[enabled.Count - 1]);

                Host.Step(0.05f);
                Assert.False(enabled[enabled.Count - 1]);
                Host.RunUntil(() => false, 62, 0.05f);
                Assert.True(enabled[enabled.Count - 1]);
            }
            finally
            {
                AxesRepositionCarBehaviour.OnResSpawnEnabled -= onEnabled;
            }
        }
    }
}
