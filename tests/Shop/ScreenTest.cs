using System.Linq;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Addons.Config;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.UI.Windows.ViewController;
using Tests.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Shop
{
    /// <summary>
    /// Base of the screen tests: the shipped app with its new game, the player opening windows and tapping
    /// </summary>
    public abstract class ScreenTest : PlayerTest
    {
        protected GameApp m_app;

        protected WindowManager Windows
        {
            get { return ((UIBackendAddon)m_app.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN)).WindowManager; }
        }

        protected UserWallet Wallet
        {
            get { return m_app.UserMgr.GetCurrentUser.Wallet; }
        }

        protected void StartGame(params GameLibrary.Core.Addons.Config.AddonConfig[] _more)
        {
            m_app = StartShippedApp();
            // a test's config takes the place of the shipped one of its kind
            m_app.AddonConfigs = m_app.AddonConfigs.Where(c => !_more.Any(m => m.GetType() == c.GetType())).Concat(_more).ToArray();
            // the garage (a test window) under the popups
            int index = System.Array.FindIndex(m_app.AddonConfigs, c => c is UIBackendAddonConfig);
            var config = Object.Instantiate((UIBackendAddonConfig)m_app.AddonConfigs[index]);
            config.InitialWindow = WindowId.C02_Garage;
            config.LoadingWindow = WindowId.None;
            config.WindowsData.Single(w => w.WindowId == WindowId.C02_Garage).PrefabPath = "UITest/Window";
            m_app.AddonConfigs[index] = config;
            // and the garage scene's camera, which the popups' background renders from
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            RunUntilReady(m_app);
            Assert.True(Tests.Helpers.Frames.RunRealtime(() => m_app.UserMgr != null && m_app.UserMgr.GetCurrentUser != null, 20f), "no game was made");
            Frames();
        }

        protected void Open(WindowId _id, WindowConfiguration _config = null)
        {
            Windows.NavigateTo(_id, _config);
            Frames();
        }

        /// <summary>
        /// Runs frames until the window manager is idle
        /// </summary>
        protected void Frames()
        {
            Host.RunUntil(() => false, 5);
            Assert.True(Host.RunUntil(() => Windows.IsReady, 200), "the window manager stays busy");
        }

        /// <summary>
        /// The player taps the active button named _name, on the top popup if one is open
        /// </summary>
        protected void Tap(string _name)
        {
            var buttons = Windows.CurrentPopup != null ? Windows.CurrentPopup.ViewController.GetComponentsInChildren<Button>() : Object.FindObjectsOfType<Button>();
            var button = buttons.Single(b => b.name == _name && b.isActiveAndEnabled);
            Assert.True(button.IsInteractable(), _name + " is disabled");
            button.OnPointerClick(new PointerEventData());
            Frames();
        }

        protected WindowId? Popup
        {
            get { return Windows.CurrentPopup == null ? (WindowId?)null : Windows.CurrentPopup.WindowId; }
        }

        protected T View<T>() where T : WindowViewController
        {
            return (T)Windows.CurrentPopup.ViewController;
        }
    }
}
