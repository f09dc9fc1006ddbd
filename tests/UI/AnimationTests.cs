using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Input.Controller;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using UnityEngine;
using UnityEngine.EventSystems;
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
    }
}
