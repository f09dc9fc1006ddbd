using System;
using System.IO;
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

        protected static void RunUntilReady(GameApp _app)
        {
            Assert.True(Host.RunUntil(() => _app.IsReady, 1000), "the app did not become ready");
        }
    }
}
