/*
 * Drives the app's life in the test player: it becomes ready, initializes addons ring by ring,
 * waits on a slow addon, finds addons by kind and token, shuts down in reverse, and keeps one
 * instance. Each test gets a fresh player from PlayerTest and reads the order of steps from
 * RecordingAddonConfig.Journal.
 */
using System.Linq;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.App
{
    public class GameAppTests : PlayerTest
    {
        [Fact]
        public void TheShippedAppInitializesItsAddonsAndBecomesReady()
        {
            var app = StartShippedApp();
            bool readyEvent = false;
            // The listener is added before any frame runs, so the ready event cannot fire unheard.
            app.OnAppReadyEvent.AddListener(() => readyEvent = true);

            RunUntilReady(app);

            Assert.True(readyEvent);
            // Each shipped config yields exactly one addon, and every one of them has initialized.
            Assert.Equal(app.AddonConfigs.Length, app.GetAddons<IAddon>().Count());
            Assert.All(app.GetAddons<IAddon>(), _addon => Assert.True(_addon.IsInitialized));
        }

        [Fact]
        public void AddonsInitializeRingByRingThenTheManagerThenTheAppIsReady()
        {
            var skipped = RecordingAddonConfig.Create("Skipped", 0);
            skipped.InitializeOnLoad = false;
            // The configs are passed out of ring order, and Skipped is in ring 0. The journal then
            // shows that order comes from the ring, and that a config with InitializeOnLoad off
            // gets an addon that is never initialized.
            var app = CreateApp(RecordingAddonConfig.Create("C", 2), RecordingAddonConfig.Create("A", 0), skipped, RecordingAddonConfig.Create("B", 1));
            app.OnAppReadyEvent.AddListener(() => RecordingAddonConfig.Journal.Add("app ready"));

            RunUntilReady(app);

            // Each ready entry comes before the next init, so rings run one after another. The
            // manager initializes after every addon, and the ready event fires last.
            Assert.Equal(new[] { "init A", "ready A", "init B", "ready B", "init C", "ready C", "manager initialize", "app ready" }, RecordingAddonConfig.Journal);
            Assert.False(app.GetAddon<IBackendAddon>("Skipped").IsInitialized);
            Assert.NotNull(app.GetAddon<GameLibrary.Core.Addons.Addon>("A").AddonData);
        }

        [Fact]
        public void TheAppWaitsForAnAddonThatTakesTime()
        {
            var app = CreateApp(RecordingAddonConfig.Create("Slow", 0, 1f), RecordingAddonConfig.Create("Next", 1));

            // The condition never holds, so this only advances the player. Meanwhile the
            // one-second addon in ring 0 keeps ring 1 from starting.
            Host.RunUntil(() => false, 15);
            Assert.False(app.IsReady);
            Assert.DoesNotContain("init Next", RecordingAddonConfig.Journal);

            RunUntilReady(app);
            // Readiness came only after the player clock passed the addon's one-second wait.
            Assert.True(Time.time >= 1f);
            Assert.Equal(new[] { "init Slow", "ready Slow", "init Next", "ready Next", "manager initialize" }, RecordingAddonConfig.Journal);
        }

        [Fact]
        public void GetAddonFindsTheAddonOfTheAskedKindByItsToken()
        {
            // Both configs use the token Recording: the backend is in ring 0 and FrontAddon in
            // ring 1.
            var app = CreateApp(RecordingAddonConfig.Create("Recording", 0), ScriptableObject.CreateInstance<FrontAddonConfig>());
            RunUntilReady(app);

            var backend = app.GetAddon<IBackendAddon>("Recording");
            var front = app.GetAddon<IAddon>("Recording");
            Assert.IsType<RecordingAddon>(backend);
            Assert.IsType<RecordingAddon>(front);
            Assert.Same(backend, ((FrontAddon)app.GetAddons<FrontAddon>().Single()).Backend);
            Assert.Null(app.GetAddon<IBackendAddon>("Unknown"));
        }

        [Fact]
        public void QuitTerminatesTheManagerThenDeinitializesTheAddons()
        {
            var app = CreateApp(RecordingAddonConfig.Create("A", 0), RecordingAddonConfig.Create("B", 1));
            RunUntilReady(app);
            RecordingAddonConfig.Journal.Clear();

            Host.Shutdown();

            Assert.Equal(new[] { "manager terminate", "deinit B", "deinit A" }, RecordingAddonConfig.Journal);
            Assert.False(GameApp.IsInstanceValid);
        }

        [Fact]
        public void ASecondGameAppIsDestroyedAndTheFirstStaysTheInstance()
        {
            var first = CreateApp();
            var second = CreateApp();

            Host.Step(0.1f);

            Assert.Same(first, GameApp.Instance);
            // Unity's overloaded equality reports a destroyed object as null, even though the C#
            // reference itself is not null.
            Assert.True(second == null);

            Object.Destroy(first.gameObject);
            Host.Step(0.1f);
            Assert.False(GameApp.IsInstanceValid);
        }
    }
}
