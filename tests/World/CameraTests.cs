/*
 * Tests the garage cameras, a chase camera that avoids walls, and the per-device camera and fog
 * presets. Garage instantiates the Scene1 level and returns its camera manager, with the car stand
 * through an out parameter. Point makes positioned transforms. The orbit test drags with a fake
 * touch, then checks the yaw, the kept distance, the turning that continues after release, and the
 * return to the selection point.
 */
using DRATAVIO.ECDS2017.GarageCameraSystem;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.World
{
    /// <summary>
    /// J34: the garage cameras, the cameras and fog adapted to the device
    /// </summary>
    public class CameraTests : PlayerTest
    {
        private static Transform Point(string _name, Vector3 _position, Transform _parent = null)
        {
            var point = new GameObject(_name).transform;
            // Parenting happens before positioning, so the position given is in world space even
            // under a parent.
            point.SetParent(_parent);
            point.position = _position;
            return point;
        }

        /// <summary>
        /// The garage's cameras as its level ships them, around the stand
        /// </summary>
        private static GarageCameraManager Garage(out Transform _stand)
        {
            // Each call instantiates its own copy of the level.
            var level = Object.Instantiate(Resources.Load<GameObject>("Scenes/Scene1"));
            _stand = level.GetComponentInChildren<DRATAVIO.ECDS2017.UI.Garage.GarageStandCarSelector>().transform;
            return level.GetComponentInChildren<GarageCameraManager>();
        }

        [Fact]
        public void TheGarageOrbitCameraTurnsAroundTheCarWithADragAndKeepsTurningAfterRelease()
        {
            Transform car;
            var garage = Garage(out car);
            // One step lets the level's components start before the camera mode changes.
            Host.Step(0.05f);
            garage.ChangeToOrbitCamera();
            Assert.False(garage.garageCameraIdleMovement.enabled);
            // In orbit mode the camera parent hangs under the orbit camera, and the idle motion is
            // off.
            Assert.Equal(garage.orbitCamera.transform, garage.cameraParent.parent);

            // A 40-pixel horizontal drag is held for 10 steps of 0.05 s.
            Input.Touches.Add(new Touch { deltaPosition = new Vector2(40f, 0f) });
            Host.RunUntil(() => false, 10, 0.05f);
            Input.Touches.Clear();
            float yaw = garage.orbitCamera.transform.eulerAngles.y;
            // The yaw must turn by between 1 and 90 degrees, and the camera must stay TPSDistance
            // from the car, to 3 decimals.
            Assert.InRange(yaw, 1f, 90f);
            Assert.Equal(garage.orbitCamera.TPSDistance, Vector3.Distance(garage.orbitCamera.transform.position, car.position), 3);

            Host.RunUntil(() => false, 10, 0.05f);
            Assert.True(garage.orbitCamera.transform.eulerAngles.y > yaw);

            garage.ExitOrbitCamera();
            Assert.True(garage.garageCameraIdleMovement.enabled);
            // After leaving orbit mode, the camera eases back until its local offset is exactly
            // zero, within 2000 steps, and ends at the selection point.
            Assert.True(Host.RunUntil(() => garage.cameraParent.localPosition.sqrMagnitude == 0f, 2000, 0.05f));
            Assert.Equal(garage.SelectionPosition.position, garage.cameraParent.position);
        }

        [Fact]
        public void ThePurchaseCameraPlaysAndLooksAtTheCarsFrontFromTenUnits()
        {
            Transform car;
            var garage = Garage(out car);
            // With the car at z 3, the camera must settle facing back (yaw 180) at z 13, which is
            // ten units further along z.
            car.position = new Vector3(0f, 0f, 3f);
            Host.Step(0.05f);
            garage.ChangeToAnimatedPurchaseCamera();
            Assert.True(garage.animatedPurchaseCamera.animationMachine.GetBool("play"));

            Host.RunUntil(() => false, 200, 0.05f);
            var camera = garage.animatedPurchaseCamera.transform;
            Assert.Equal(180f, camera.eulerAngles.y, 0);
            Assert.Equal(13f, camera.position.z, 1);
        }

        [Fact]
        public void TheChaseCameraRisesWhileAWallHidesTheCarAndComesBackDownOnceClear()
        {
            var camera = new GameObject("ChaseCamera");
            camera.SetActive(false);
            // The camera sits at (0, 2, -6) and the car at the origin. The wall at z -3 lies
            // between them, so the line cast hits it.
            camera.transform.position = new Vector3(0f, 2f, -6f);
            var controller = camera.AddComponent<DRATAVIOCameraCollisionController>();
            controller.rccCamera = camera.AddComponent<RCC_Camera>();
            controller.keepPositionObject = Point("Keep", new Vector3(0f, 2f, -6f), camera.transform);
            controller.keepDistanceOrigin = camera.transform;
            controller.lineCastTarget = Point("Car", Vector3.zero);
            // ~0 sets every bit, so the line cast tests all layers.
            controller.lineCastMask = ~0;
            camera.SetActive(true);
            var wall = new GameObject("Wall").AddComponent<BoxCollider>();
            wall.size = new Vector3(10f, 10f, 1f);
            wall.transform.position = new Vector3(0f, 0f, -3f);

            Host.RunUntil(() => false, 5, 0.05f);
            // While the wall blocks the view, the height adjustment settles at 0.5. Once the
            // collider is disabled, it returns to 0 within 10 steps.
            Assert.Equal(0.5f, controller.rccCamera.wantedHeightAdjustment, 3);

            wall.enabled = false;
            Host.RunUntil(() => false, 10, 0.05f);
            Assert.Equal(0f, controller.rccCamera.wantedHeightAdjustment);
        }

        [Fact]
        public void ALowMemoryDeviceGetsTheLowPresetOnEveryCameraAndTheFog()
        {
            // 1024 MB selects the low preset. The finally block sets it back to 2048 so that later
            // tests do not run as a low-memory device.
            SystemInfo.systemMemorySize = 1024;
            try
            {
                var go = new GameObject("Cameras");
                go.SetActive(false);
                var adapt = go.AddComponent<AdaptCamerasToPerformance>();
                adapt.closeCamerasReference = new[] { go.AddComponent<Camera>() };
                adapt.farCamerasReference = new[] { go.AddComponent<Camera>(), go.AddComponent<Camera>() };
                adapt.recomendedSpecs.lowFarCameraNearClip = 150;
                adapt.recomendedSpecs.lowFogDistance = 120;
                adapt.fogSettginsReference = go.AddComponent<FogSettings>();
                go.SetActive(true);
                Host.Step(0.05f);

                // The close camera's 300 comes from the component's own low preset. The far near
                // clip of 150 and the fog distance of 120 are the values assigned above.
                Assert.Equal(300f, adapt.closeCamerasReference[0].farClipPlane);
                Assert.All(adapt.farCamerasReference, c => Assert.Equal(150f, c.nearClipPlane));
                Assert.Equal(120f, Shader.GetGlobalFloat("_MinDistanceShaderFog"));
            }
            finally
            {
                SystemInfo.systemMemorySize = 2048;
            }
        }
    }
}
