using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace GameLibrary.Core.App.Utils
{
    /// <summary>
    /// Loads a level, by its build index, beside the scenes already loaded, and unloads it; it tells the
    /// progress and the end of the load. The load runs on the GameApp, so it goes on whatever the scene
    /// holding this loader becomes
    /// </summary>
    public class WaitForNextLevel : MonoBehaviour
    {
        [Serializable]
        public class LoadProgressEvent : UnityEvent<float>
        {
        }

        #region Inspector

        public int LevelIndex;

        public LoadProgressEvent OnLoadProgressEvent;
        public UnityEvent OnLoadFinishedEvent;

        #endregion

        #region public properties

        public bool IsSceneLoaded { get; private set; }

        #endregion

        #region public methods

        public void LoadNextLevel()
        {
            GameApp.Instance.StartCoroutine(Load());
        }

        public void UnLoadNextLevel()
        {
            SceneManager.UnloadSceneAsync(LevelIndex);
            IsSceneLoaded = false;
        }

        #endregion

        #region implementation

        private IEnumerator Load()
        {
            var operation = SceneManager.LoadSceneAsync(LevelIndex, LoadSceneMode.Additive);
            while (!operation.isDone)
            {
                OnLoadProgressEvent.Invoke(operation.progress);
                yield return null;
            }

            IsSceneLoaded = true;
            OnLoadProgressEvent.Invoke(1f);
            OnLoadFinishedEvent.Invoke();
        }

        #endregion
    }
}
