/*
 * Boots the shipped app, then loads a hand-written substance library through the preload window's
 * SubstanceLoader. It checks the progress label, the warning panel and the ready event. The
 * library and its two substances are written as asset files under a temporary resources path,
 * which is restored in finally.
 */
using System.Collections.Generic;
using System.IO;
using DRATAVIO.ECDS2017.Gameplay.MaterialTools;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.World
{
    /// <summary>
    /// J38: a level's substances are rebuilt or read from cache one by one, with progress, then ready
    /// </summary>
    public class SubstanceTests : PlayerTest
    {
        [Fact]
        public void ALevelsSubstancesPreloadWithProgressThenReady()
        {
            var app = StartShippedApp();
            RunUntilReady(app);
            // the app's own loading window, at boot, has shown and is hidden
            var loading = ((GameLibrary.Core.UI.Addons.UIBackendAddon)app.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(GameLibrary.Core.UI.Addons.UIBackendAddon.ADDON_TOKEN)).WindowManager.LoadingWindow;
            // Waiting for the boot loading window to appear and then hide keeps its progress out
            // of the labels recorded below.
            Assert.True(Frames.RunRealtime(() => loading.IsActive, 20f));
            Assert.True(Frames.RunRealtime(() => !loading.IsActive, 20f));
            // the loading view's label, as each progress is told
            var shown = new List<string>();
            int ready = 0;
            var window = Object.Instantiate(Resources.Load<GameObject>("UI/Windows/A01_PreLoad"));
            var relay = window.GetComponentInChildren<SubstanceLoaderProxy>();
            var percent = window.GetComponentInChildren<DRATAVIOProgress>();
            // Each progress event records the label text at that moment, so the list shows the
            // percent reached before each substance.
            relay.OnSubstanceProcessEvent.AddListener(_progress => shown.Add(percent.progressText.text));
            relay.OnSubstanceReadyEvent.AddListener(() => ++ready);
            var shipped = Host.ResourcesPath;
            // For this test, resources are read from a folder under persistentDataPath. The City
            // library lists Rock and Sand; Rock needs three processing frames and Sand is already
            // cached.
            Host.ResourcesPath = Path.Combine(Application.persistentDataPath, "Resources");
            Directory.CreateDirectory(Path.Combine(Host.ResourcesPath, "Substances"));
            File.WriteAllText(Path.Combine(Host.ResourcesPath, "Substances", "City.asset"),
                "{\"type\": \"DRATAVIO.ECDS2017.Gameplay.MaterialTools.SubstanceLibrary\", \"fields\": {\"substancesToLoad\": [{\"asset\": \"Substances/Rock\"}, {\"asset\": \"Substances/Sand\"}]}}");
            File.WriteAllText(Path.Combine(Host.ResourcesPath, "Substances", "Rock.asset"), "{\"type\": \"UnityEngine.ProceduralMaterial\", \"fields\": {\"processingFrames\": 3}}");
            File.WriteAllText(Path.Combine(Host.ResourcesPath, "Substances", "Sand.asset"), "{\"type\": \"UnityEngine.ProceduralMaterial\", \"fields\": {\"isCachedDataAvailable\": true}}");
            try
            {
                var loader = window.GetComponentInChildren<SubstanceLoader>();
                var proxy = ScriptableObject.CreateInstance<SubstanceLibraryProxy>();
                proxy.sceneIdx = 2;
                proxy.substanceLibraryName = "Substances/City";
                loader.substanceLibraries = new[] { proxy };

                // Scene 2 has the library, so the call returns true and loading carries on over
                // the following steps.
                Assert.True(loader.LoadSceneSubstances(2));
                Assert.True(Host.RunUntil(() => relay.WarningParent.activeSelf, 100));
                // While loading, the warning panel shows text other than the raw key
                // STR_SUBSTANCE_LOADING.
                Assert.NotEqual("STR_SUBSTANCE_LOADING", relay.WarningLabel.text);
                Assert.True(Host.RunUntil(() => ready == 1, 100));
                // Two substances give progress of 0% and 50% before each is done, then 100% when
                // ready, and the warning is hidden again.
                Assert.Equal(new[] { "00%", "50%" }, shown);
                Assert.Equal("100%", percent.progressText.text);
                Assert.False(relay.WarningParent.activeSelf);
                // Rock, not cached at the start, is cached once it has been rebuilt.
                Assert.True(Resources.Load<ProceduralMaterial>("Substances/Rock").isCachedDataAvailable);

                // Scene 3 has no library, so the call returns false yet still raises ready,
                // bringing the count to 2 at once.
                Assert.False(loader.LoadSceneSubstances(3));
                Assert.Equal(2, ready);
            }
            finally
            {
                // Disabling the window and restoring the shipped path run even if an assertion
                // fails, so later tests read the shipped resources.
                window.SetActive(false);
                Host.ResourcesPath = shipped;
            }
        }
    }
}
