/*
 * Checks the traffic car stack by stepping a scene. Each test builds a car with TrafficCar and
 * sets TSTrafficAI fields as its driving logic would. It then advances time with Host.Step or
 * Host.RunUntil and reads back wheel colliders, audio sources, lights, materials or section lists.
 * The fields hold only the last car built, so a test must call TrafficCar before it reads them.
 * The pedestrian and anti-roll bar case uses the same stepping pattern without a car.
 */
using System.Collections.Generic;
using System.Linq;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.World
{
    /// <summary>
    /// J33: a traffic car turns its AI's steer, brake and throttle into wheel torque and steer angle,
    /// blinks, honks and plays its sounds
    /// </summary>
    public class TrafficTests : PlayerTest
    {
        private TSTrafficAI m_ai;
        private DRATAVIOInputGetTrafficAILow m_input;
        private TrafficCarAudioManager m_audio;
        /// <summary>
        /// Ordered FL, FR, RL, RR; the expected arrays in the assertions depend on this order.
        /// </summary>
        private WheelCollider[] m_wheels;

        /// <summary>
        /// A traffic car as a level holds it: body, AI, audio, rear-driven wheels steering at the front
        /// </summary>
        private GameObject TrafficCar()
        {
            var car = new GameObject("TrafficCar");
            // The car stays inactive while components are added, so their Awake and OnEnable run
            // at SetActive(true) with every reference already wired.
            car.SetActive(false);
            car.AddComponent<Rigidbody>();
            car.AddComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4f);
            m_ai = car.AddComponent<TSTrafficAI>();
            m_audio = car.AddComponent<TrafficCarAudioManager>();
            m_audio.motorAudioSource = car.AddComponent<AudioSource>();
            m_audio.brakeAudioSource = car.AddComponent<AudioSource>();
            m_audio.collisionAudioSource = car.AddComponent<AudioSource>();
            m_audio.wheelAudioSource = car.AddComponent<AudioSource>();
            m_audio.hornAudioSource = car.AddComponent<AudioSource>();
            m_audio.motorAccellClip = new AudioClip();
            m_audio.motorIdleClip = new AudioClip();
            m_audio.idleThreshold = 0.1f;
            m_audio.collisionClips = new[] { new AudioClip() };
            m_audio.maxCollisionMagnitude = 20f;
            m_audio.maxCollisionVolume = 1f;
            m_input = car.AddComponent<DRATAVIOInputGetTrafficAILow>();
            m_input.COM = new GameObject("COM").transform;
            m_input.COM.SetParent(car.transform);
            m_input.audioManager = m_audio;
            m_input.SteerLimit = 30f;
            m_input.turnLeftLight = new GameObject("Indicator");
            m_input.turnLeftLight.transform.SetParent(car.transform);
            m_input.turnRightLight = new GameObject("RightIndicator");
            m_wheels = new[] { "FL", "FR", "RL", "RR" }.Select(n =>
            {
                var wheel = new GameObject(n);
                wheel.transform.SetParent(car.transform);
                return wheel.AddComponent<WheelCollider>();
            }).ToArray();
            // The front pair steers and the rear pair is driven.
            m_input.steeringWheels = m_wheels.Take(2).ToArray();
            m_input.tractorWheels = m_wheels.Skip(2).ToArray();
            m_input.wheels = m_wheels.Select(w => new AxesSimplePhysicsCarWheel { colliderWheel = w, visualWheel = new GameObject("Mesh").transform }).ToList();
            car.SetActive(true);
            return car;
        }

        [Fact]
        public void ThrottleGivesMotorTorqueOnTheDrivenWheelsAndNoneWhenCrashed()
        {
            TrafficCar();
            m_ai.throttle = 1f;
            m_ai.steering = 0.5f;
            Host.Step(0.05f);

            // Full throttle puts torque only on RL and RR.
            Assert.Equal(new[] { 0f, 0f, 2f, 2f }, m_wheels.Select(w => w.motorTorque));
            // Steering 0.5 times SteerLimit 30 gives the 15 degrees expected on FL and FR.
            Assert.Equal(new[] { 15f, 15f, 0f, 0f }, m_wheels.Select(w => w.steerAngle));
            Assert.Same(m_audio.motorAccellClip, m_audio.motorAudioSource.clip);
            Assert.True(m_audio.motorAudioSource.isPlaying);

            m_ai.brake = 1f;
            // With full brake and crashed both set, motor plus brake torque must sum to zero on
            // every wheel, while the steer angle stays at 15.
            m_input.crashed = true;
            Host.Step(0.05f);
            Assert.All(m_wheels, w => Assert.Equal(0f, w.motorTorque + w.brakeTorque));
            Assert.Equal(15f, m_wheels[0].steerAngle);
        }

        [Fact]
        public void BasicPhysicsGlidesKinematicallyAndMutesUntilPhysicsReturnsWithAPush()
        {
            var car = TrafficCar();
            Host.Step(0.05f);
            m_input.ChangeToBasicPhysics(true);
            Assert.True(car.GetComponent<Rigidbody>().isKinematic);
            Assert.All(m_wheels, w => Assert.False(w.enabled));

            m_ai.throttle = 1f;
            m_ai.targetPoint = new Vector3(0f, 0f, 100f);
            // The predicate never holds, so RunUntil runs all 10 steps of 0.05 s, half a second of
            // gliding.
            Host.RunUntil(() => false, 10, 0.05f);
            // At least 1 unit shows the glide moved the car; at most 100 shows it did not pass the
            // target.
            Assert.InRange(car.transform.position.z, 1f, 100f);

            m_input.ChangeToBasicPhysics(false);
            Host.Step(0.05f);
            // Returning to physics leaves the rigidbody moving forward at 5 units/s.
            Assert.Equal(5f, car.GetComponent<Rigidbody>().velocity.z, 3);
        }

        [Fact]
        public void HittingAWallPlaysACollisionSoundByTheImpactSpeed()
        {
            var car = TrafficCar();
            car.AddComponent<TrafficCarCollisionDetection>().audioManager = m_audio;
            var wall = new GameObject("Wall");
            wall.AddComponent<BoxCollider>().size = new Vector3(10f, 3f, 1f);
            // The car's box ends at z = 2 and the wall face is at 3.5, so at 10 units/s contact
            // comes after about 0.15 s, inside 30 steps of 0.02 s.
            wall.transform.position = new Vector3(0f, 0f, 4f);
            car.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 10f);

            Assert.True(Host.RunUntil(() => m_audio.collisionAudioSource.isPlaying, 30, 0.02f));
            // 0.5 equals the 10 units/s impact over maxCollisionMagnitude 20, times
            // maxCollisionVolume 1.
            Assert.Equal(0.5f, m_audio.collisionAudioSource.volume, 3);
        }

        [Fact]
        public void TheTurnSignalBlinksUntilTheTurnEnds()
        {
            TrafficCar();
            Host.Step(0.05f);
            var light = m_input.turnLeftLight;
            var seen = new HashSet<bool>();
            m_ai.TurnLeft(true);
            for (int i = 0; i < 10; ++i)
            {
                Host.Step(0.05f);
                seen.Add(light.activeSelf);
            }
            // Seeing both states over ten steps proves the light toggled while the left turn was
            // on.
            Assert.Equal(2, seen.Count);

            // the right signal starting as the left one ends leaves the left light off
            m_ai.TurnLeft(false);
            m_ai.TurnRight(true);
            // RunUntil returning false means the left light stayed off for all 10 steps.
            Assert.False(Host.RunUntil(() => light.activeSelf, 10, 0.05f));
        }

        [Fact]
        public void ARespawnedTrafficCarTakesARandomPaintOfItsType()
        {
            var paints = new GameObject("Paints").AddComponent<TrafficCarPaintsPool>();
            paints.suvCarMaterials = new[] { new Material { name = "red" }, new Material { name = "blue" } };
            var car = TrafficCar();
            // The car is deactivated so PaintTrafficCar gets its type and renderer before any
            // enable runs.
            car.SetActive(false);
            m_input.typeOfVehicle = TrafficCarType.suv;
            var paint = car.AddComponent<PaintTrafficCar>();
            paint.carRenderer = new Renderer[] { car.AddComponent<MeshRenderer>() };

            var seen = new HashSet<string>();
            // Each reactivation acts as a respawn and picks a paint again.
            for (int i = 0; i < 40; ++i)
            {
                car.SetActive(true);
                seen.Add(paint.carRenderer[0].sharedMaterial.name);
                car.SetActive(false);
            }
            Assert.Equal(new[] { "blue", "red" }, seen.OrderBy(n => n));
        }

        [Fact]
        public void PedestriansWalkByTheAIAndTheAntiRollBarPushesTheCompressedWheel()
        {
            var walker = new GameObject("Pedestrian");
            var body = walker.AddComponent<Rigidbody>();
            var animator = walker.AddComponent<Animator>();
            var ai = walker.AddComponent<TSTrafficAI>();
            ai.throttle = 0.8f;
            ai.brake = 0.3f;
            ai.steering = -0.5f;
            walker.AddComponent<PedestrianController>();
            var bar = new GameObject("AntiRoll").AddComponent<TSAntiRollBar>();
            bar.wheel1 = new GameObject("L").AddComponent<TSSimpleCar_Wheel>();
            bar.wheel2 = new GameObject("R").AddComponent<TSSimpleCar_Wheel>();
            bar.wheel1.compression = 0.6f;
            bar.wheel2.compression = 0.2f;
            body.velocity = new Vector3(-1.5f, 0f, 0f);
            Host.RunUntil(() => false, 3, 0.05f);

            Assert.Equal(0.5f, animator.GetFloat("Speed"), 3);
            Assert.Equal(-22.5f, animator.GetFloat("Direction"), 3);
            Assert.Equal(RigidbodyConstraints.FreezeRotation, body.constraints);
            Assert.Equal(1.5f, ai.currentSpeed, 3);
            // Compression 0.6 against 0.2: the more compressed wheel gets +2400 and the other an
            // equal and opposite force.
            Assert.Equal(2400f, bar.wheel1.AntiRollBarForce, 1);
            Assert.Equal(-2400f, bar.wheel2.AntiRollBarForce, 1);
        }

        [Fact]
        public void ATrafficCarLeavingARoadSectionIsNoLongerCountedOnIt()
        {
            var car = TrafficCar();
            // The car is put on this layer so the section trigger treats it as a traffic car.
            car.layer = LayerMask.NameToLayer("Traffic Cars");
            var section = new GameObject("Section");
            var box = section.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(10f, 10f, 10f);
            var volume = section.AddComponent<TSTrafficVolume>();
            // The AI is registered by hand, as if the car had already entered the section.
            volume.carsOnThisSection.Add(m_ai);
            Host.Step(0.05f);

            // At 20 units/s the car crosses the box edge, 5 units from the centre, in about 0.25
            // s, well within 50 steps.
            car.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 20f);
            Assert.True(Host.RunUntil(() => volume.carsOnThisSection.Count == 0, 50, 0.05f));
        }
    }
}
