/*
 * Tests the audio manager. They check mute and unmute on the mixer, the music and ambient clips
 * chosen for the garage, the action scene and a zone, and replay after a stop or a disable. They
 * also check how the car audio manager configures sources. The audio tests use the shipped app's
 * manager, and the garage-to-action test uses ScreensTest's boot, taps and window manager. Mixer
 * reads an exposed mixer parameter and fails if it is not exposed.
 */
using DRATAVIO.ECDS2017.Audio.ManagerAudio;
using Tests.Screens;
using UnityEngine;
using Xunit;

namespace Tests.World
{
    /// <summary>
    /// J37: the audio manager's volumes and mute, music and ambient per zone
    /// </summary>
    public class AudioTests : ScreensTest
    {
        private static float Mixer(ManagerAudio _manager, string _parameter)
        {
            float value;
            // GetFloat returns false for a parameter the mixer does not expose, and that fails the
            // assertion.
            Assert.True(_manager.masterAudioMixer.GetFloat(_parameter, out value));
            return value;
        }

        [Fact]
        public void MuteSilencesEveryGroupAndUnmuteRestoresTheSavedVolumes()
        {
            // the shipped app's audio manager, with its mixer and its controllers
            var app = StartShippedApp();
            RunUntilReady(app);
            var manager = app.GetComponentInChildren<ManagerAudio>();
            manager.MuteAll();
            // Muting sets each of the five group parameters to -100 dB.
            Assert.All(new[] { "Vol_FX_UI", "Vol_FX_AMBIENT", "Vol_FX_GAMEPLAY", "Vol_MUSIC", "Vol_FX_CAR" }, p => Assert.Equal(-100f, Mixer(manager, p)));

            manager.UnMuteAll();
            // The expected values map a 0 to 1 level linearly from -20 to 7 dB. That gives 0.6 →
            // -3.8 dB, 0.8 → 1.6 dB and 0.7 → -1.1 dB, checked to 3 decimals.
            Assert.Equal(Mathf.Lerp(-20f, 7f, 0.6f), Mixer(manager, "Vol_MUSIC"), 3);
            Assert.Equal(Mathf.Lerp(-20f, 7f, 0.8f), Mixer(manager, "Vol_FX_UI"), 3);
            Assert.Equal(Mathf.Lerp(-20f, 7f, 0.7f), Mixer(manager, "Vol_FX_CAR"), 3);
        }

        private static void AssertPlays(AudioSource _source, string _clip)
        {
            // A source with no clip would throw here instead of failing the assertion.
            Assert.Equal(_clip, _source.clip.name);
            Assert.True(_source.isPlaying);
        }

        /// <summary>
        /// The garage level plays the menu's music and ambient at boot; the action scene starts the city's music, at
        /// the saved volume, and its ambient; a track follows the last one; a zone's event changes the music; back
        /// in the garage from the pause, the menu's music and ambient play again
        /// </summary>
        [Fact]
        public void TheGaragePlaysTheMenusMusicAndTheActionSceneTheCitysOneTrackAfterAnotherAndAZoneChangesIt()
        {
            BootToGarage();
            var manager = m_app.GetComponentInChildren<ManagerAudio>();
            // Only the first player of each controller is checked.
            var music = manager.music_AudioControllerManager.AudioPlayers[0].audiosource;
            var ambient = manager.ambient_AudioControllerManager.AudioPlayers[0].audiosource;
            AssertPlays(music, "Menu");
            AssertPlays(ambient, "Menu");

            // Two taps on "Next" and one on "Drive" lead from the garage into the action phase,
            // which loads behind the loading overlay.
            Tap("Next");
            Tap("Next");
            Tap("Drive");
            Assert.True(Host.RunUntil(() => !Windows.IsLoadingWindowShown, 100), "the action phase does not load");
            AssertPlays(music, "City");
            Assert.Equal(Mathf.Lerp(-20f, 7f, 0.6f), Mixer(manager, "Vol_MUSIC"), 3);
            AssertPlays(ambient, "City");

            // 400 steps of 0.1 s make 40 s, and the music must still be playing after that.
            Host.RunUntil(() => false, 400, 0.1f);
            Assert.True(music.isPlaying);

            var zone = new GameObject("OffroadZone").AddComponent<Music_AudioEvent>();
            zone.music = MUSIC_ZONE.Offroad;
            // A zone event created at runtime asks for the Offroad music, and the music switches
            // within one 0.1 s step.
            zone.PlayMusic();
            Host.Step(0.1f);
            AssertPlays(music, "Offroad");

            Tap("Pause");
            Tap("Garage");
            AssertPlays(music, "Menu");
            AssertPlays(ambient, "Menu");
        }

        /// <summary>
        /// Music and ambient stopped, or their controllers disabled, play their zone again when it is asked for
        /// </summary>
        [Fact]
        public void StoppedOrDisabledMusicAndAmbientPlayTheirZoneAgainWhenAskedFor()
        {
            var app = StartShippedApp();
            RunUntilReady(app);
            var manager = app.GetComponentInChildren<ManagerAudio>();
            var music = manager.music_AudioControllerManager;
            var ambient = manager.ambient_AudioControllerManager;
            music.PlayMusicMenu();
            ambient.PlayAmbientMenu();
            // Stopping and then asking for the menu zone again must restart both sources.
            music.StopMusic();
            ambient.StopAmbient();
            music.PlayMusicMenu();
            ambient.PlayAmbientMenu();
            AssertPlays(music.AudioPlayers[0].audiosource, "Menu");
            AssertPlays(ambient.AudioPlayers[0].audiosource, "Menu");

            // A disable and re-enable cycle must not stop the controllers from responding. The log
            // shows that both play Menu again.
            music.enabled = ambient.enabled = false;
            music.enabled = ambient.enabled = true;
            var log = Tests.Helpers.Frames.Log(() => { music.PlayMusicMenu(); ambient.PlayAmbientMenu(); });
            Assert.Contains("[Audio] Music plays Menu", log);
            Assert.Contains("[Audio] Ambient plays Menu", log);
        }

        [Fact]
        public void TheCarAudioManagerSetsUpPlayingSourcesIn3DOr2DWithTheirHighPassFilter()
        {
            var car = new GameObject("Car").AddComponent<DRATAVIO_CarAudioManager>();
            var engine = car.gameObject.AddComponent<AudioSource>();
            var wind = car.gameObject.AddComponent<AudioSource>();
            var clip = new AudioClip();
            // The two calls differ in their distance values and in the second flag. The engine
            // ends up playing, fully 3D, at volume 0.8. The wind ends up stopped and 2D.
            car.ConfigureAudioSource(ref engine, 5f, 50f, 0.8f, clip, true, true, false);
            car.ConfigureAudioSource(ref wind, 0f, 0f, 0.3f, clip, true, false, false);
            // The filter is read back from the car object, and the integer resonance 2 comes out
            // as 2.0.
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
