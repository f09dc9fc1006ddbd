using System.Linq;
using DRATAVIO.ECDS2017.Audio.ManagerAudio;
using Tests.Helpers;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Tests.World
{
    /// <summary>
    /// J37: the audio manager's volumes and mute, music and ambient per zone
    /// </summary>
    public class AudioTests : PlayerTest
    {
        /// <summary>
        /// The scene's audio manager with its mixer and its controllers, each with two players
        /// </summary>
        internal static ManagerAudio AudioManager()
        {
            var go = new GameObject("ManagerAudio");
            go.SetActive(false);
            var manager = go.AddComponent<ManagerAudio>();
            manager.masterAudioMixer = new AudioMixer();
            manager.music_AudioControllerManager = Controller<Music_AudioController>(go);
            manager.ambient_AudioControllerManager = Controller<Ambient_AudioController>(go);
            manager.crashable_AudioControllerManager = Controller<Crashables_AudioController>(go);
            go.SetActive(true);
            return manager;
        }

        private static T Controller<T>(GameObject _go) where T : DRATAVIOAudioController
        {
            var controller = _go.AddComponent<T>();
            controller.AudioPlayers = new[] { new AudioPlayer { audiosource = _go.AddComponent<AudioSource>() }, new AudioPlayer { audiosource = _go.AddComponent<AudioSource>() } };
            return controller;
        }

        private static AudioClip Clip(string _name, float _length)
        {
            return new AudioClip { name = _name, length = _length };
        }

        private static float Mixer(ManagerAudio _manager, string _parameter)
        {
            float value;
            Assert.True(_manager.masterAudioMixer.GetFloat(_parameter, out value));
            return value;
        }

        [Fact]
        public void MuteSilencesEveryGroupAndUnmuteRestoresTheSavedVolumes()
        {
            RunUntilReady(StartShippedApp());
            var manager = AudioManager();
            manager.MuteAll();
            Assert.All(new[] { "Vol_FX_UI", "Vol_FX_AMBIENT", "Vol_FX_GAMEPLAY", "Vol_MUSIC", "Vol_FX_CAR" }, p => Assert.Equal(-100f, Mixer(manager, p)));

            manager.UnMuteAll();
            Assert.Equal(Mathf.Lerp(-20f, 7f, 0.6f), Mixer(manager, "Vol_MUSIC"), 3);
            Assert.Equal(Mathf.Lerp(-20f, 7f, 0.8f), Mixer(manager, "Vol_FX_UI"), 3);
            Assert.Equal(Mathf.Lerp(-20f, 7f, 0.7f), Mixer(manager, "Vol_FX_CAR"), 3);
        }

        [Fact]
        public void EachZonePlaysItsOwnMusicAndAmbientOneTrackAfterAnother()
        {
            var manager = AudioManager();
            var music = manager.music_AudioControllerManager;
            music.musicZoneArray = new[]
            {
                new Music_Data { music_Zone = MUSIC_ZONE.City, clips = new[] { Clip("city", 6f) } },
                new Music_Data { music_Zone = MUSIC_ZONE.Offroad, clips = new[] { Clip("offroad", 6f) } }
            };
            var ambient = manager.ambient_AudioControllerManager;
            ambient.ambientZoneArray = new[] { new Ambient_Data { ambient_Zone = AMBIENT_ZONE.City, clips = new[] { Clip("traffic", 6f) } } };

            var zone = new GameObject("CityZone");
            zone.AddComponent<Music_AudioEvent>().music = MUSIC_ZONE.City;
            zone.GetComponent<Music_AudioEvent>().PlayMusic();
            ambient.PlayAmbientCity();
            Host.Step(0.1f);
            Assert.Equal("city", music.AudioPlayers[0].audiosource.clip.name);
            Assert.True(music.AudioPlayers[0].audiosource.isPlaying);
            Assert.Equal("traffic", ambient.AudioPlayers[0].audiosource.clip.name);

            Host.RunUntil(() => false, 70, 0.1f);
            Assert.False(music.AudioPlayers[0].audiosource.isPlaying);
            Host.RunUntil(() => false, 40, 0.1f);
            Assert.True(music.AudioPlayers[0].audiosource.isPlaying);

            music.PlayMusicOffRoad();
            Host.Step(0.1f);
            Assert.Equal(new[] { "offroad" }, music.AudioPlayers.Where(p => p.audiosource.isPlaying).Select(p => p.audiosource.clip.name));
        }

        [Fact]
        public void TheCarAudioManagerSetsUpPlayingSourcesIn3DOr2DWithTheirHighPassFilter()
        {
            var car = new GameObject("Car").AddComponent<DRATAVIO_CarAudioManager>();
            var engine = car.gameObject.AddComponent<AudioSource>();
            var wind = car.gameObject.AddComponent<AudioSource>();
            var clip = new AudioClip();
            car.ConfigureAudioSource(ref engine, 5f, 50f, 0.8f, clip, true, true, false);
            car.ConfigureAudioSource(ref wind, 0f, 0f, 0.3f, clip, true, false, false);
            car.NewHighPassFilter(engine, 800f, 2);

            Assert.True(engine.isPlaying);
            Assert.Equal(1f, engine.spatialBlend);
            Assert.Equal(0.8f, engine.volume);
            Assert.False(wind.isPlaying);
            Assert.Equal(0f, wind.spatialBlend);
            var filter = car.GetComponent<AudioHighPassFilter>();
            Assert.Equal(800f, filter.cutoffFrequency);
            Assert.Equal(2f, filter.highpassResonanceQ);
        }
    }
}
