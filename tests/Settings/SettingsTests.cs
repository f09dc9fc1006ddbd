/*
 * Drives the configuration popup and the close-app dialog through taps. Settings changed in the
 * popup are checked after a restart to confirm they persist, and the dialog's two answers are
 * checked against Host.QuitRequested.
 */
using DRATAVIO.ECDS2017.Audio.ManagerAudio;
using DRATAVIO.ECDS2017.Config;
using DRATAVIO.ECDS2017.UI.Windows;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Addons.Config;
using GameLibrary.Core.UI.Windows.Database;
using Tests.Shop;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Tests.Settings
{
    public sealed class SettingsTests : ScreenTest
    {
        /// <summary>
        /// Puts a ManagerAudio with a fresh mixer in the scene before the game starts and returns
        /// that mixer so the test can query it. It is called again after Restart so the new run
        /// also has one.
        /// </summary>
        private static AudioMixer StartAudio()
        {
            var audio = new GameObject("ManagerAudio").AddComponent<ManagerAudio>();
            audio.masterAudioMixer = new AudioMixer();
            return audio.masterAudioMixer;
        }

        [Fact]
        public void J21_Volume_units_and_language_changed_in_B07_are_kept_after_a_restart()
        {
            var mixer = StartAudio();
            StartGame();
            Open(WindowId.B07_Configuration);
            Assert.Equal(WindowId.B07_Configuration, Popup);
            var view = View<B07_ConfigurationWindowViewController>();
            // Snapshot of the units label, so the tap below can be shown to change it.
            string units = view.UnitsValueLabel.text;

            // Calls the handler directly with 0.25, as a slider would.
            view.ToggleMusicVolumeHandler(0.25f);
            float db;
            // Only checks that the mixer exposes Vol_MUSIC; the decibel value is not compared.
            Assert.True(mixer.GetFloat("Vol_MUSIC", out db));
            Tap("Units");
            Assert.NotEqual(units, view.UnitsValueLabel.text);
            Tap("Language");
            // One Language tap is expected to land on Spanish in the UI addon's locale.
            Assert.Equal(SystemLanguage.Spanish, ((UIAddonData)m_app.AppData.GetAddonData(UIBackendAddon.ADDON_TOKEN)).Locale);
            Tap("Close");
            Assert.Null(Popup);

            // After the restart the audio object and the game are created again, and the values
            // must come back from the saved app config.
            Restart();
            StartAudio();
            StartGame();
            var config = (ECDS2017AppConfig)m_app.AppData;
            Assert.Equal(0.25f, config.MusicVolume);
            // The single Units tap is expected to have switched the display units to MpH.
            Assert.Equal(ECDS2017AppConfig.DisplayUnits.MpH, config.Units);
            Assert.Equal(SystemLanguage.Spanish, ((UIAddonData)m_app.AppData.GetAddonData(UIBackendAddon.ADDON_TOKEN)).Locale);
        }

        [Fact]
        public void J21_The_close_app_dialog_quits_on_yes_and_stays_on_no()
        {
            StartGame();
            // The close-app configuration is loaded from resources and passed to the generic
            // dialog, which then shows the third option pair and the plain message rather than the
            // first pair and the red message.
            var quit = Resources.Load<CloseAppPopupWindowViewConfiguration>("UI/Config/CloseAppPopup");
            Open(WindowId.DialogPopup, quit);
            var view = View<DialogPopupWindowViewController>();
            Assert.True(view.Option3GO.activeSelf);
            Assert.False(view.Option1GO.activeSelf);
            Assert.True(view.MessageLabel.gameObject.activeSelf);
            Assert.False(view.MessageRedLabel.gameObject.activeSelf);

            // The right option closes the dialog without requesting a quit.
            Tap("Option3Right");
            Assert.Null(Popup);
            Assert.False(Host.QuitRequested);

            // Reopened because the previous answer closed it.
            Open(WindowId.DialogPopup, quit);
            Tap("Option3Left");
            Assert.True(Host.QuitRequested);
        }
    }
}
