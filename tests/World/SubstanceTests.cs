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
            RunUntilReady(StartShippedApp());
            var shipped = Host.ResourcesPath;
            Host.ResourcesPath = Path.Combine(Application.persistentDataPath, "Resources");
            Directory.CreateDirectory(Path.Combine(Host.ResourcesPath, "Substances"));
            File.WriteAllText(Path.Combine(Host.ResourcesPath, "Substances", "City.asset"),
                "{\"type\": \"DRATAVIO.ECDS2017.Gameplay.MaterialTools.SubstanceLibrary\", \"fields\": {\"substancesToLoad\": [{\"asset\": \"Substances/Rock\"}, {\"asset\": \"Substances/Sand\"}]}}");
            File.WriteAllText(Path.Combine(Host.ResourcesPath, "Substances", "Rock.asset"), "{\"type\": \"UnityEngine.ProceduralMaterial\", \"fields\": {\"processingFrames\": 3}}");
            File.WriteAllText(Path.Combine(Host.ResourcesPath, "Substances", "Sand.asset"), "{\"type\": \"UnityEngine.ProceduralMaterial\", \"fields\": {\"isCachedDataAvailable\": true}}");
            var progress = new List<float>();
            int ready = 0;
            var window = new GameObject("Loading");
            window.SetActive(false);
            var relay = window.AddComponent<SubstanceLoaderProxy>();
            relay.WarningParent = new GameObject("Warning");
            relay.WarningLabel = relay.WarningParent.AddComponent<TMPro.TextMeshProUGUI>();
            relay.OnSubstanceProcessEvent.AddListener(progress.Add);
            relay.OnSubstanceReadyEvent.AddListener(() => ++ready);
            var percent = window.AddComponent<DRATAVIOProgress>();
            percent.progressText = window.AddComponent<TMPro.TextMeshProUGUI>();
            relay.OnSubstanceProcessEvent.AddListener(percent.OnSubstanceProgressEventHandler);
            window.SetActive(true);
            try
            {
                var loader = new GameObject("Substances").AddComponent<SubstanceLoader>();
                var proxy = ScriptableObject.CreateInstance<SubstanceLibraryProxy>();
                proxy.sceneIdx = 2;
                proxy.substanceLibraryName = "Substances/City";
                loader.substanceLibraries = new[] { proxy };

                Assert.True(loader.LoadSceneSubstances(2));
                Assert.True(Host.RunUntil(() => relay.WarningParent.activeSelf, 100));
                Assert.NotEqual("STR_SUBSTANCE_LOADING", relay.WarningLabel.text);
                Assert.True(Host.RunUntil(() => ready == 1, 100));
                Assert.Equal(new[] { 0f, 0.5f }, progress);
                Assert.Equal("50%", percent.progressText.text);
                Assert.False(relay.WarningParent.activeSelf);
                Assert.True(Resources.Load<ProceduralMaterial>("Substances/Rock").isCachedDataAvailable);

                Assert.False(loader.LoadSceneSubstances(3));
                Assert.Equal(2, ready);
            }
            finally
            {
                window.SetActive(false);
                Host.ResourcesPath = shipped;
            }
        }
    }
}
