// Stand-in for the Unity engine: SceneManagement. The game's scenes are not written: a scene is its
// name in the build list (Host.BuildScenes) plus, when the game ships a prefab "Scenes/<name>" in its
// Resources, that prefab's instance as its root. Async loads and unloads finish on the next frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        internal GameObject m_root;

        public bool isLoaded
        {
            get { var self = name; return SceneManager.s_loaded.Any(s => s.name == self); }
        }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The build settings' scene list; a scene not in it has build index -1
        /// </summary>
        public static readonly List<string> BuildScenes = new List<string>();

        internal static readonly List<Scene> s_loaded = new List<Scene>();

        public static int sceneCount
        {
            get { return s_loaded.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return s_loaded[index];
        }

        public static Scene GetActiveScene()
        {
            return s_loaded.Count > 0 ? s_loaded[0] : new Scene { name = "", buildIndex = -1 };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex < BuildScenes.Count ? BuildScenes[sceneBuildIndex] : "Scene" + sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var scene in s_loaded.ToList())
                    Unload(scene.name);
            }
            var root = Resources.Load<GameObject>("Scenes/" + sceneName);
            s_loaded.Add(new Scene { name = sceneName, buildIndex = BuildScenes.IndexOf(sceneName), m_root = root != null ? Object.Instantiate(root) : null });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return NextFrame(() => LoadScene(sceneName, mode));
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return NextFrame(() => Unload(sceneName));
        }

        private static void Unload(string _name)
        {
            foreach (var scene in s_loaded.Where(s => s.name == _name).ToList())
            {
                s_loaded.Remove(scene);
                if (scene.m_root != null)
                    Object.Destroy(scene.m_root);
            }
        }

        private static AsyncOperation NextFrame(System.Action _action)
        {
            var operation = new AsyncOperation();
            var runner = new GameObject("SceneOperation").AddComponent<Runner>();
            runner.StartCoroutine(Run(runner, operation, _action));
            return operation;
        }

        private static IEnumerator Run(Runner _runner, AsyncOperation _operation, System.Action _action)
        {
            yield return null;
            _action();
            _operation.progress = 1f;
            _operation.isDone = true;
            Object.Destroy(_runner.gameObject);
        }

        internal static void Reset()
        {
            s_loaded.Clear();
        }

        private class Runner : MonoBehaviour
        {
        }
    }
}
