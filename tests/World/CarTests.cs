/*
 * Builds a bare player car in code and checks three parts fitted to it: the upgrader that sets
 * engine, brake, anti-roll and grip values from upgrade levels, the brake lights that grow their
 * particles while braking, and the shadow that follows a downward linecast. Each test calls
 * PlayerCar first, adds one component to the car's object and sets its inputs. It then advances
 * the host by fixed steps and reads the values back.
 */
using System.Linq;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.World
{
    /// <summary>
    /// J35 and the upgrades on the car (J17): the player car's upgrader, brake lights and shadow
    /// </summary>
    public class CarTests : PlayerTest
    {
        /// <summary>
        /// A player car as its prefab holds it: body, controller and four wheels, standing on a ground box
        /// </summary>
        internal static RCC_CarControllerV3 PlayerCar(Vector3 _position)
        {
            // The box is 1 m tall and centred at y = -0.5, so its top face lies at y = 0, the
            // height the shadow test expects the shadow to sit at.
            var ground = new GameObject("Ground").AddComponent<BoxCollider>();
            ground.size = new Vector3(100f, 1f, 100f);
            ground.transform.position = new Vector3(0f, -0.5f, 0f);

            var car = new GameObject("PlayerCar");
            // The car stays inactive while its rigidbody, controller and wheels are added and
            // wired. The controller's start-up code therefore first runs at SetActive(true), with
            // all four wheel colliders already assigned.
            car.SetActive(false);
            car.transform.position = _position;
            car.AddComponent<Rigidbody>();
            var controller = car.AddComponent<RCC_CarControllerV3>();
            // Wheels are built in FL, FR, RL, RR order and assigned by index below. The upgrade
            // test expects allWheelColliders in that same order, with the drive torque on the last
            // two.
            var wheels = new[] { "FL", "FR", "RL", "RR" }.Select(n =>
            {
                var wheel = new GameObject(n);
                wheel.transform.SetParent(car.transform, false);
                wheel.AddComponent<WheelCollider>();
                return wheel.AddComponent<RCC_WheelCollider>();
            }).ToArray();
            controller.FrontLeftWheelCollider = wheels[0];
            controller.FrontRightWheelCollider = wheels[1];
            controller.RearLeftWheelCollider = wheels[2];
            controller.RearRightWheelCollider = wheels[3];
            car.SetActive(true);
            return controller;
        }

        [Fact]
        public void AFullPowerUpgradeGivesTheTopSpeedAndTorqueTheUpgraderMaps()
        {
            var controller = PlayerCar(new Vector3(0f, 0.5f, 0f));
            var upgrader = controller.gameObject.AddComponent<DRATAVIOVehicleUpgrader>();
            upgrader.carType = CarTypeForAsistance.RearWheelDrive;
            upgrader.powerUpgrade = 1f;
            upgrader.handlingUpgrade = 0.5f;
            // Full throttle makes the controller put drive torque on the wheels during the step.
            // With RearWheelDrive, only indices 2 and 3, the rear pair, are expected to get the
            // 6000.
            controller.gasInput = 1f;
            Host.Step(0.05f);

            Assert.Equal(260f, controller.maxspeed);
            Assert.Equal(6000f, controller.engineTorque);
            Assert.Equal(2000f, controller.brakeTorque);
            Assert.Equal(15000f, controller.antiRollFrontHorizontal);
            Assert.Equal(1.5f, controller.FrontLeftWheelCollider.orgSidewaysStiffness);
            Assert.Equal(new[] { 0f, 0f, 6000f, 6000f }, controller.allWheelColliders.Select(w => w.wheelCollider.motorTorque));
        }

        [Fact]
        public void BrakeLightsGrowTowardTheBrakeSize()
        {
            var controller = PlayerCar(new Vector3(0f, 0.5f, 0f));
            var lights = controller.gameObject.AddComponent<BrakeLightsEffect>();
            lights.rccController = controller;
            lights.brakeLights = new[] { new GameObject("Light").AddComponent<ParticleSystem>() };
            lights.brakeLightSpeed = 5f;
            lights.brakeParticleSize = 2f;
            controller.brakeInput = 1f;

            // The predicate never holds, so RunUntil advances all 60 steps of 0.05 s, 3 s in all.
            // At brakeLightSpeed 5 that is expected to leave the particle size at
            // brakeParticleSize 2, to two decimals.
            Host.RunUntil(() => false, 60, 0.05f);
            Assert.Equal(2f, lights.brakeLights[0].main.startSize.constant, 2);
        }

        [Fact]
        public void TheShadowLiesOnTheGroundUnderTheCarAndFadesOutWhileTheCarIsInTheAir()
        {
            var controller = PlayerCar(new Vector3(0f, 0.5f, 0f));
            var shadowGo = new GameObject("Shadow");
            shadowGo.transform.SetParent(controller.transform, false);
            var shadow = controller.gameObject.AddComponent<DRATAVIOShadowBehaviour>();
            shadow.carController = controller;
            shadow.castMask = ~0;
            // Height checking is off and castMask ~0 covers every layer. Only the linecast from
            // the car down to the reach point, 3 m below it, then decides where the shadow goes:
            // from y = 0.5 it reaches y = -2.5, past the ground at 0.
            shadow.checkHeightDiference = false;
            shadow.lineCastOrigin = controller.transform;
            shadow.lineCastMaxReach = new GameObject("Reach").transform;
            shadow.lineCastMaxReach.SetParent(controller.transform, false);
            shadow.lineCastMaxReach.localPosition = new Vector3(0f, -3f, 0f);
            shadow.shadowTransform = shadowGo.transform;
            shadow.shadow = shadowGo.AddComponent<MeshRenderer>();
            shadow.shadow.sharedMaterial = new Material();
            shadow.originalColor = new Color(0f, 0f, 0f, 0.8f);

            Host.RunUntil(() => false, 5, 0.05f);
            Assert.Equal(4, controller.groundedWheels);
            Assert.Equal(0f, shadowGo.transform.position.y, 3);
            Assert.Equal(0.8f, shadow.shadow.sharedMaterial.GetColor("_TintColor").a, 3);

            // Lifting the car to y = 5 puts the reach point at y = 2, above the ground's top at 0,
            // so the linecast finds no ground. Over 40 steps, 2 s, the shadow is expected to fade
            // to alpha 0 and be switched off.
            controller.transform.position = new Vector3(0f, 5f, 0f);
            Host.RunUntil(() => false, 40, 0.05f);
            Assert.False(shadowGo.activeSelf);
            Assert.Equal(0f, shadow.shadow.sharedMaterial.GetColor("_TintColor").a);
        }
    }
}
