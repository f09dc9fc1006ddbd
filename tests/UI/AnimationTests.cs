using System.Linq;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Input.Controller;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.UI
{
    /// <summary>
    /// The shipped window table: windows play their entry and exit clips, meanwhile input is locked and navigation waits
    /// </summary>
    public sealed class AnimationTests : Tests.Screens.ScreensTest
    {
        [Fact]
        public void J08_Input_is_locked_while_a_window_animates_and_queued_navigation_runs_after()
        {
            BootToGarage();
            var input = ((UIBackendAddon)m_app.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN)).InputManager;
            Button("Settings").OnPointerClick(new PointerEventData());
            // a frame takes the screen for the popup's background, the next shows the popup
            Host.Step(0.05f);
            Host.Step(0.05f);
            Assert.Equal(InputManager.State.InputLocked, input.CurrentState);
            Button("RateUs").OnPointerClick(new PointerEventData());
            Windows.NavigateTo(WindowId.B10_NewsFeed);
            Assert.Empty(Windows.NavigationQueue);
            Windows.NavigateTo(WindowId.B13_RateUs, null, false, NavigationActionPriority.ExecuteWhenReady);
            Assert.Equal(WindowId.B07_Configuration, Windows.CurrentPopup.WindowId);

            Frames();
            Assert.Equal(WindowId.B13_RateUs, Windows.CurrentPopup.WindowId);
            Assert.Equal(2, Windows.PopupStack.Count);
            Assert.Equal(InputManager.State.WaitingForInput, input.CurrentState);

            // one back key closes the top popup alone, the next one the other
            Input.PressKey(KeyCode.Escape);
            Frames();
            Assert.Equal(WindowId.B07_Configuration, Windows.CurrentPopup.WindowId);
            Input.PressKey(KeyCode.Escape);
            Frames();
            Assert.Null(Windows.CurrentPopup);
            Assert.Equal(WindowId.C02_Garage, Current);
        }

        [Fact]
        public void A_back_queued_while_a_popup_animates_leaves_a_popup_that_cannot_be_dismissed()
        {
            BootToGarage();
            Windows.NavigateTo(WindowId.B30_CloudConflict);
            Host.Step(0.05f);
            Host.Step(0.05f);
            Windows.Back(false, NavigationActionPriority.ExecuteWhenReady);
            Assert.Single(Windows.NavigationQueue);

            Frames();
            Assert.Equal(WindowId.B30_CloudConflict, Windows.CurrentPopup.WindowId);
        }

        /// <summary>
        /// A popup opens over the screen rendered behind it, its background; the effect's camera goes and the canvas is back on the main camera
        /// </summary>
        [Fact]
        public void J09_A_popup_shows_the_screen_behind_it_as_its_background()
        {
            BootToGarage();
            int cameras = Object.FindObjectsOfType<Camera>().Length;
            Tap("Settings");
            var background = Windows.CurrentPopup.ViewController.GetComponentsInChildren<RawImage>().Single();
            Assert.Equal(Screen.width, background.texture.width);
            Assert.Equal(Screen.height, background.texture.height);
            Assert.Equal(cameras, Object.FindObjectsOfType<Camera>().Length);
            Assert.Same(Camera.main, Windows.Canvas.worldCamera);
        }
    }
}
