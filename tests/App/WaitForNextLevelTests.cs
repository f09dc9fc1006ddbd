/*
 * Loads a level by build index beside the running scene through WaitForNextLevel, checks its
 * progress and finish events, then unloads it.
 */
using System.Collections.Generic;
using GameLibrary.Core.App.Utils;
using Tests.Helpers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.App
{
    public class WaitForNextLevelTests : PlayerTest
    {
        [Fact]
        public void ALevelLoadsBesideTheFirstSceneReportingProgressAndUnloads()
        {
            var app = CreateApp();
            RunUntilReady(app);
            var loader = new GameObject("Garage Loader").AddComponent<WaitForNextLevel>();
            loader.LevelIndex = 2;
            var progress = new List<float>();
            bool finished = false;
            loader.OnLoadProgressEvent.AddListener(progress.Add);
            loader.OnLoadFinishedEvent.AddListener(() => finished = true);

            loader.LoadNextLevel();
            // Loading is asynchronous: right after the call the scene is not loaded yet.
            Assert.False(loader.IsSceneLoaded);
            Assert.True(Host.RunUntil(() => finished, 10));

            Assert.True(loader.IsSceneLoaded);
            Assert.Equal(2, SceneManager.sceneCount);
            Assert.Equal(2, SceneManager.GetSceneAt(1).buildIndex);
            // Progress is reported more than once, starting below 1 and ending at exactly 1.
            Assert.True(progress.Count > 1 && progress[0] < 1f && progress[progress.Count - 1] == 1f);

            loader.UnLoadNextLevel();
            Host.RunUntil(() => SceneManager.sceneCount == 1, 10);
            Assert.False(loader.IsSceneLoaded);
            // After unloading, only the first scene remains.
            Assert.Equal(1, SceneManager.sceneCount);
        }
    }
}
