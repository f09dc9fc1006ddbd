/*
 * Builds a scene object carrying a button, an enable-on-ready component that needs a save, and an
 * auto-load window component. It then checks that once the app is ready the button is enabled and
 * the configuration popup is open.
 */
using DRATAVIO.ECDS2017.UI.Utils;
using GameLibrary.Core.UI.Windows.Database;
using Tests.Shop;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Settings
{
    public sealed class SceneUtilsTests : ScreenTest
    {
        [Fact]
        public void J22_Scene_objects_open_their_window_and_enable_buttons_once_the_app_is_ready()
        {
            StartGame();
            var go = new GameObject("Continue");
            // Kept inactive while components are added and configured, because Unity runs a
            // component's Awake and OnEnable as soon as it is added to an active object.
            go.SetActive(false);
            var button = go.AddComponent<Button>();
            go.AddComponent<ButtonEnableOnAppReady>().EnableOnlyIfHaveSave = true;
            go.AddComponent<AutoLoadWindow>().WindowId = WindowId.B07_Configuration;
            go.SetActive(true);
            Frames();
            // Because EnableOnlyIfHaveSave is set, the button's state depends on CanLoadGame, so
            // that is asserted first.
            Assert.True(m_app.CanLoadGame);
            Assert.True(button.interactable);
            Assert.Equal(WindowId.B07_Configuration, Popup);
        }
    }
}
