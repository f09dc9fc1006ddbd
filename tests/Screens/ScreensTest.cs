/*
 * Drives the shipped app the way a player would: it boots to the welcome screen, taps through to
 * the garage, then presses buttons found by name anywhere in the loaded scene. The window manager,
 * slot and wallet are read through m_app on every access, so BootToGarage has to run before any of
 * them is used. Every tap ends in Frames, which runs a few frames and then waits for the window
 * manager to go idle, so the next assertion sees the settled screen. Text and Shown find objects
 * by the end of their hierarchy path, which Path builds.
 */
using System.Linq;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using Tests.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Screens
{
    /// <summary>
    /// The shipped app played through its screens: boot to the garage, then taps on the views' buttons
    /// </summary>
    public abstract class ScreensTest : PlayerTest
    {
        /// <summary>
        /// Stays null until BootToGarage assigns it, and each property below dereferences it.
        /// </summary>
        protected GameApp m_app;

        protected WindowManager Windows
        {
            // The addon is looked up by its token and cast to UIBackendAddon, so a different addon
            // under that token throws here.
            get { return ((UIBackendAddon)m_app.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN)).WindowManager; }
        }

        protected ECDS2017Slot Slot
        {
            // Read through the current user on each access, so it follows whichever user and slot
            // are current at that moment.
            get { return m_app.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>(); }
        }

        protected ECDS2017Wallet Wallet
        {
            get { return (ECDS2017Wallet)m_app.UserMgr.GetCurrentUser.Wallet; }
        }

        protected WindowId Current
        {
            // Throws while there is no current window; BootToGarage waits for one before reading
            // it.
            get { return Windows.CurrentWindow.WindowId; }
        }

        /// <summary>
        /// A new player boots to the welcome screen and taps on to the garage
        /// </summary>
        protected void BootToGarage()
        {
            m_app = StartShippedApp();
            // Polls for up to 20 seconds of real time until the app is ready, the welcome screen
            // is current, no loading window covers it and the manager is idle. On failure the
            // message gives the current window (or "none"), the loading flag and Time.timeScale.
            Assert.True(Tests.Helpers.Frames.RunRealtime(() => m_app.IsReady && Windows.CurrentWindow != null && Current == WindowId.C01_WelcomeScreen && !Windows.IsLoadingWindowShown && Windows.IsReady, 20f), "no welcome screen: " + (Windows.CurrentWindow == null ? "none" : Current.ToString()) + " loading " + Windows.IsLoadingWindowShown + " time " + Time.timeScale);
            Tap("TapToStart");
            // Tap has already let the screens settle, so the garage is expected at once.
            Assert.Equal(WindowId.C02_Garage, Current);
        }

        /// <summary>
        /// The player taps the active button (or toggle) named _name, then the frames run until the screens settle
        /// </summary>
        protected void Tap(string _name)
        {
            // Takes the first interactable Selectable with that exact name and throws if none
            // exists. The cast means the match has to handle clicks itself, as Button and Toggle
            // do.
            var target = Object.FindObjectsOfType<Selectable>().First(b => b.name == _name && b.IsInteractable());
            ((IPointerClickHandler)target).OnPointerClick(new PointerEventData());
            Frames();
        }

        protected void Frames()
        {
            // The condition never holds, so exactly five frames run. This gives a tap's navigation
            // frames to begin before readiness is polled.
            Host.RunUntil(() => false, 5);
            // Allows up to 200 frames for the manager to go idle before the test fails.
            Assert.True(Host.RunUntil(() => Windows.IsReady, 200), "the window manager stays busy");
        }

        protected static string Text(string _path)
        {
            // Plain suffix match on the path: "Panel/Title" matches "Canvas/Popup/Panel/Title",
            // and "Title" also matches "SubTitle". Only active, enabled texts count, and the first
            // one found wins.
            return Object.FindObjectsOfType<TMPro.TMP_Text>().First(t => t.isActiveAndEnabled && Path(t.transform).EndsWith(_path)).text;
        }

        protected static Button Button(string _name)
        {
            // Unlike Tap, this does not require the button to be interactable.
            return Object.FindObjectsOfType<Button>().First(b => b.name == _name && b.isActiveAndEnabled);
        }

        protected static bool Shown(string _name)
        {
            // True if any object active in the hierarchy has a path ending in _name, using the
            // same suffix rule as Text.
            return Object.FindObjectsOfType<Transform>().Any(t => t.gameObject.activeInHierarchy && Path(t).EndsWith(_name));
        }

        private static string Path(Transform _transform)
        {
            // Walks up to the root, so a button under Canvas and Garage yields
            // "Canvas/Garage/Settings".
            return _transform.parent == null ? _transform.name : Path(_transform.parent) + "/" + _transform.name;
        }
    }
}
