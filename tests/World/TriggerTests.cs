/*
 * Drives a player car into trigger volumes and checks what each one sets off. A scene is loaded
 * once and then unloaded. A breakable prop hides its body and plays particles and a pooled crash
 * sound. A knocked item goes back to its place once the car is far away.
 */
using DRATAVIO.ECDS2017.Audio.ManagerAudio;
using DRATAVIO.ECDS2017.Gameplay.HitableElements;
using DRATAVIO.ECDS2017.SceneTools;
using Tests.Helpers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.World
{
    /// <summary>
    /// What the car sets off by driving into a trigger: levels load and unload (J31), props break or
    /// are knocked away and put back (J36)
    /// </summary>
    public class TriggerTests : Tests.Screens.ScreensTest
    {
        /// <summary>
        /// Adds a box collider so trigger volumes register the car, and moves it along +z.
        /// </summary>
        private static RCC_CarControllerV3 DrivingCar(float _speed)
        {
            var car = CarTests.PlayerCar(new Vector3(0f, 0.5f, 0f));
            car.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 4f);
            car.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, _speed);
            return car;
        }

        /// <summary>
        /// Builds an inactive cube trigger centred at (0, 1, _z). With _active false the caller
        /// wires T's fields first, so T's enable code sees them.
        /// </summary>
        internal static T Trigger<T>(string _name, float _z, float _size = 4f, bool _active = true) where T : MonoBehaviour
        {
            var go = new GameObject(_name);
            go.SetActive(false);
            go.transform.position = new Vector3(0f, 1f, _z);
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one * _size;
            var component = go.AddComponent<T>();
            go.SetActive(_active);
            return component;
        }

        [Fact]
        public void DrivingThroughALoaderLoadsItsLevelOnceAndThroughAnUnloaderUnloadsIt()
        {
            // Both loaders name the same scene, so a sceneCount of 2 shows that the second pass
            // does not load Airport again.
            Trigger<LoadSceneByName>("Loader", 10f).sceneNameToLoad = "Airport";
            Trigger<LoadSceneByName>("Loader2", 20f).sceneNameToLoad = "Airport";
            Trigger<UnloadSceneByName>("Unloader", 40f).sceneNameToUnload = "Airport";
            var car = DrivingCar(20f);

            // 200 steps of 0.02 s give 4 s, enough at 20 units/s to pass z = 30 before the
            // unloader at 40.
            Assert.True(Host.RunUntil(() => car.transform.position.z > 30f, 200, 0.02f));
            Assert.Equal(2, SceneManager.sceneCount);
            Assert.Equal("Airport", SceneManager.GetSceneAt(1).name);

            Assert.True(Host.RunUntil(() => SceneManager.sceneCount == 1, 200, 0.02f));
        }

        [Fact]
        public void ABreakablePropBreaksOnceWithParticlesByTheImpactSpeedAndItsCrashSound()
        {
            // the shipped audio manager, once the boot's loading window (which pauses the game) is over
            BootToGarage();
            var audio = m_app.GetComponentInChildren<ManagerAudio>();
            var crash = new AudioClip { name = "lamp" };
            // A single StreetLamp entry leaves this clip as the only match for the lamp's audio
            // event.
            audio.crashable_AudioControllerManager.soundsArray = new[] { new Crashables_SOUND { sound_Type = CRASHABLE_SOUND_TYPE.StreetLamp, clip = crash } };
            var lamp = Trigger<DRATAVIO_BreakableObjectBehaviour>("Lamp", 10f, 4f, false);
            lamp.myCollider = lamp.GetComponent<Collider>();
            lamp.body = new GameObject("Body");
            lamp.body.transform.SetParent(lamp.transform);
            var sparks = new GameObject("Sparks");
            sparks.AddComponent<ParticleSystemRenderer>().sharedMaterial = new Material();
            var orange = new Color(1f, 0.5f, 0f, 1f);
            lamp.particles = new[] { new ParticleVisualsSetting { particleSystem = sparks.AddComponent<ParticleSystem>(), particleColor = orange } };
            lamp.crashableAudio = lamp.gameObject.AddComponent<Crashables_AudioEvent>();
            lamp.crashableAudio.crashableSoundType = CRASHABLE_SOUND_TYPE.StreetLamp;
            lamp.gameObject.SetActive(true);
            DrivingCar(10f);

            Assert.True(Host.RunUntil(() => lamp.particles[0].particleSystem.isPlaying, 200, 0.02f));
            Assert.False(lamp.body.activeSelf);
            Assert.False(lamp.myCollider.enabled);
            // 9.5 is the start speed expected for a car hitting at 10 units/s.
            Assert.Equal(9.5f, lamp.particles[0].particleSystem.main.startSpeed.constant, 3);
            // The orange from the particle setting must reach the renderer's material as _Tint.
            Assert.Equal(orange, sparks.GetComponent<ParticleSystemRenderer>().material.GetColor("_Tint"));
            var player = audio.crashable_AudioControllerManager.AudioPlayers[0].audiosource;
            Assert.Same(crash, player.clip);
            Assert.Equal(lamp.transform.position, player.transform.position);
        }

        [Fact]
        public void AKnockedItemComesBackToItsPlaceOnceTheCarIsFarAway()
        {
            var cone = Trigger<DRATAVIO_RepositionItemBehaviour>("Cone", 10f, 6f, false);
            cone.gameObject.AddComponent<Rigidbody>();
            cone.gameObject.AddComponent<BoxCollider>();
            var hitColliders = cone.gameObject.AddComponent<DRATAVIO_ActivateCollidersOnHit>();
            hitColliders.collidersToActivate = new Collider[] { cone.gameObject.AddComponent<SphereCollider>() };
            // The extra collider starts disabled; it becomes enabled when the item is hit.
            hitColliders.collidersToActivate[0].enabled = false;
            cone.activateColliersOnHit = hitColliders;
            cone.secondsToRefresh = 0.5f;
            cone.gameObject.SetActive(true);
            var car = DrivingCar(20f);
            cone.carReference = car;

            var body = cone.GetComponent<Rigidbody>();
            Assert.True(Host.RunUntil(() => hitColliders.collidersToActivate[0].enabled, 100, 0.02f));
            Assert.False(body.isKinematic);
            // The cone is moved off its spot by hand, as a knock would.
            cone.transform.position = new Vector3(3f, 0f, 14f);

            // This allows up to 20 s; the cone is restored only after the car is past z = 100,
            // with its start position, kinematic body and disabled hit collider.
            Assert.True(Host.RunUntil(() => body.isKinematic, 1000, 0.02f));
            Assert.True(car.transform.position.z > 100f);
            Assert.Equal(new Vector3(0f, 1f, 10f), cone.transform.position);
            Assert.False(hitColliders.collidersToActivate[0].enabled);
        }
    }
}
