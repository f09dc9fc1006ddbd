using System;
using System.IO;
using System.Linq;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.App;
using UnityEngine;
using Xunit;

// the stand-in's player is one per process: tests take it one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Helpers
{
    /// <summary>
    /// Base of the tests that run the game: each starts with a fresh player and saves into its own folder
    /// </summary>
    public abstract class PlayerTest : IDisposable
    {
        protected PlayerTest()
        {
            Host.Reset();
            RecordingAddonConfig.Journal.Clear();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ecds2017-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentDataPath);
        }

        public void Dispose()
        {
            Host.Reset();
            Directory.Delete(Application.persistentDataPath, true);
        }

        /// <summary>
        /// The GameApp as the start creates it, from the prefab the game ships
        /// </summary>
        protected static GameApp StartShippedApp()
        {
            return UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GameApp")).GetComponent<GameApp>();
        }

        /// <summary>
        /// A GameApp with the given addon configs and the recording game manager
        /// </summary>
        protected static GameApp CreateApp(params AddonConfig[] _configs)
        {
            var app = new GameObject("GameApp").AddComponent<GameApp>();
            app.AddonConfigs = _configs;
            app.GameManagerClassName = typeof(RecordingGameManager).AssemblyQualifiedName;
            return app;
        }

        /// <summary>
        /// The shipped app saving through the named serializer, its users with a wallet
        /// </summary>
        protected static GameApp StartSavingApp(string _serializer)
        {
            var app = StartShippedApp();
            // the game's screens want the game's user: these users see none
            foreach (var ui in app.AddonConfigs.OfType<GameLibrary.Core.UI.Addons.Config.UIBackendAddonConfig>())
                ui.InitialWindow = GameLibrary.Core.UI.Windows.Database.WindowId.None;
            app.SerializerName = _serializer;
            app.UserDataClassName = typeof(WalletUser).AssemblyQualifiedName;
            app.GameManagerClassName = typeof(RecordingGameManager).AssemblyQualifiedName;
            RunUntilReady(app);
            // games are made once the tweaks are loaded, as the game's manager does
            var tweaks = app.GetAddon<GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon>(GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon.ADDON_TOKEN);
            Assert.True(Frames.RunRealtime(() => tweaks.Data != null), "the tweaks did not load");
            return app;
        }

        /// <summary>
        /// Quits the player and starts it again on the same saved data
        /// </summary>
        protected static void Restart()
        {
            Host.Reset();
        }

        protected static void LoadGame(GameApp _app)
        {
            bool? loaded = null;
            _app.OnGameLoadedEvent.AddListener(_success => loaded = _success);
            _app.RequestLoadGame();
            Assert.True(Host.RunUntil(() => loaded != null, 100), "the game did not load");
            Assert.True(loaded.Value, "the game failed to load");
        }

        protected static void RunUntilReady(GameApp _app)
        {
            Assert.True(Host.RunUntil(() => _app.IsReady, 1000), "the app did not become ready");
        }
    }
}

namespace Tests.Helpers
{
    /// <summary>
    /// A behaviour that runs the coroutines a test starts
    /// </summary>
    public sealed class CoroutineRunner : MonoBehaviour
    {
    }
}
