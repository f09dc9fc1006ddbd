/*
 * Base class of the rules tests. StartGame boots the shipped app on cloned addon configs, with the
 * online time pointed at the loopback Clock, the window list replaced by test data, and an audio
 * manager and a UserLoader created in the scene. It then waits until a game is made or loaded and
 * a window is shown. SyncTime, PopupShown and Log run frames around time requests, popups and
 * logging. Dispose closes the clock before the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRATAVIO.ECDS2017.Gameplay;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Addons.Config;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Gameplay.Tweaks.Addons;
using GameLibrary.OnLine.Time.Addons;
using GameLibrary.OnLine.Time.Addons.Config;
using Tests.Helpers;
using Tests.UI;
using UnityEngine;
using Xunit;

namespace Tests.Rules
{
    /// <summary>
    /// The shipped app making or loading its game, with the online time served on loopback, the
    /// windows the game manager opens pointed at test views, and a UserLoader with the car lists
    /// </summary>
    public abstract class RulesTest : PlayerTest, IDisposable
    {
        /// <summary>
        /// The Date header starts at whole seconds: ticks minus ticks modulo TicksPerSecond turns
        /// 12:00:00.750 into 12:00:00, so SyncTime steps land on exact seconds.
        /// </summary>
        protected readonly LoopbackHttp Clock = new LoopbackHttp { DateHeader = DateTime.UtcNow.AddTicks(-(DateTime.UtcNow.Ticks % TimeSpan.TicksPerSecond)) };
        protected GameApp App;
        protected UserLoader Loader;

        /// <summary>
        /// Hides the base Dispose, closing the clock before the base cleanup runs.
        /// </summary>
        public new void Dispose()
        {
            Clock.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// These accessors read App on each use, so they follow the new app after a restart.
        /// </summary>
        protected ECDS2017Slot Slot { get { return App.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>(); } }
        protected ECDS2017Wallet Wallet { get { return (ECDS2017Wallet)App.UserMgr.GetCurrentUser.Wallet; } }
        protected ECDS2017TweaksData Tweaks { get { return (ECDS2017TweaksData)App.GetAddon<TweaksBackendAddon>(TweaksBackendAddon.ADDON_TOKEN).Data; } }
        protected WindowManager Windows { get { return App.GetAddon<UIBackendAddon>(UIBackendAddon.ADDON_TOKEN).WindowManager; } }

        protected int Amount(string _currency)
        {
            // int.Parse throws FormatException if the display string is not a plain integer.
            return int.Parse(Wallet.GetDisplayQuantityOfCurrency(_currency));
        }

        /// <summary>
        /// Starts the shipped app (_configure may change its addon configs) and runs until its game is made or loaded
        /// </summary>
        protected void StartGame(Action<AddonConfig[]> _configure = null)
        {
            App = StartShippedApp();
            // Object.Instantiate clones each config, and the app is given the copies, so the edits
            // below and in _configure stay off the loaded assets.
            var configs = App.AddonConfigs = App.AddonConfigs.Select(UnityEngine.Object.Instantiate).ToArray();
            var time = configs.OfType<TimeManagerBackendAddonConfig>().Single();
            // The only time server is HTTP on the loopback clock.
            time.ServerList = new List<ServerCFG> { new ServerCFG { ServerType = ServerCFG.ServerDataType.HTTP, URL = Clock.Url("/"), IpData = new byte[] { 127, 0, 0, 1 } } };
            // With no delay and no automatic sync, the online time moves only when SyncTime asks
            // for it.
            time.CheckDelayInSeconds = 0f;
            time.AutoSyncTime = false;
            var ui = configs.OfType<UIBackendAddonConfig>().Single();
            // The game gets a welcome navigation window, the preload window and the popups the
            // tests read.
            ui.InitialWindow = WindowId.C01_WelcomeScreen;
            ui.WindowsData = new List<WindowData> { UITests.Data(WindowType.Navigation, WindowId.C01_WelcomeScreen, 1), UITests.Data(WindowType.Loading, WindowId.A01_PreLoad) };
            foreach (var popup in new[] { WindowId.DialogPopup, WindowId.B14_NotEnoughCurrency, WindowId.B16_PurchaseSuccess, WindowId.B17_PurchaseFail, WindowId.B01_Rewards })
                ui.WindowsData.Add(UITests.Data(WindowType.Popup, popup));
            // the scene's audio manager, which ads mute
            new GameObject("Audio").AddComponent<DRATAVIO.ECDS2017.Audio.ManagerAudio.ManagerAudio>().masterAudioMixer = new UnityEngine.Audio.AudioMixer();
            Loader = new GameObject("UserLoader").AddComponent<UserLoader>();
            Loader.Cars = ScriptableObject.CreateInstance<AvailableCars>();
            // Skip(1) leaves out the first car type, and every other car gets RED as its stock
            // colour.
            Loader.Cars.Cars = Enum.GetValues(typeof(CarType)).Cast<CarType>().Skip(1).Select(_car =>
            {
                var info = ScriptableObject.CreateInstance<CarInfo>();
                info.CarType = _car;
                info.StockColor = CarColorType.RED;
                return info;
            }).ToArray();
            Loader.CarColors = ScriptableObject.CreateInstance<AvailableCarColors>();
            // Every colour except INVALID.
            Loader.CarColors.Colors = Enum.GetValues(typeof(CarColorType)).Cast<CarColorType>().Where(_color => _color != CarColorType.INVALID).Select(_color =>
            {
                var color = ScriptableObject.CreateInstance<CarColor>();
                color.Id = _color;
                return color;
            }).ToArray();

            // _configure runs after all the setup above, so it may change any config or add
            // listeners before the app goes on.
            if (_configure != null)
                _configure(configs);
            bool made = false;
            // Either a new game or a successful load ends the wait; RunRealtime returning false
            // fails with the message.
            App.OnGameNewEvent.AddListener(() => made = true);
            App.OnGameLoadedEvent.AddListener(_success => made = _success);
            Assert.True(Frames.RunRealtime(() => made), "no game was made or loaded");
            // Waits until loading is over and a window is current.
            Host.RunUntil(() => !Windows.IsLoadingWindowShown && Windows.IsReady && Windows.CurrentWindow != null, 100);
        }

        /// <summary>
        /// The online time moves by _seconds and the time manager asks for it
        /// </summary>
        protected void SyncTime(int _seconds = 0)
        {
            // Moves the served time; the header is set at construction, so Value has a value.
            Clock.DateHeader = Clock.DateHeader.Value.AddSeconds(_seconds);
            var addon = App.GetAddon<TimeManagerBackendAddon>(TimeManagerBackendAddon.ADDON_TOKEN);
            bool received = false;
            // Records whether the time came from the server, not some other source.
            UnityEngine.Events.UnityAction<bool, DateTime> listener = (_fromServer, _time) => received = _fromServer;
            ((TimeManagerBackendAddonConfig)addon.AddonConfig).OnTimeReceivedEvent.AddListener(listener);
            // A new request starts only once none is in progress, and RequestServerTime must
            // accept it.
            Assert.True(Frames.RunRealtime(() => !addon.RequestInProgess) && addon.RequestServerTime());
            Assert.True(Frames.RunRealtime(() => received), "no online time");
            ((TimeManagerBackendAddonConfig)addon.AddonConfig).OnTimeReceivedEvent.RemoveListener(listener);
        }

        /// <summary>
        /// Pops the open popup and tells which it was (None when none)
        /// </summary>
        protected WindowId PopupShown()
        {
            Host.RunUntil(() => Windows.IsReady, 100);
            var popup = Windows.CurrentPopup;
            if (popup == null)
                return WindowId.None;
            // Closing the popup and waiting for the window manager means the next call sees only a
            // popup opened after this one.
            Windows.ClosePopup(popup.WindowId);
            Host.RunUntil(() => Windows.IsReady && Windows.CurrentPopup == null, 100);
            return popup.WindowId;
        }

        /// <summary>
        /// What _action writes to the log, the frames it needs run
        /// </summary>
        protected static string Log(Action _action)
        {
            // Three frames after the action let logging done on later frames be captured too.
            return Frames.Log(() =>
            {
                _action();
                Host.RunUntil(() => false, 3);
            });
        }
    }
}
