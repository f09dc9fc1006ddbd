// Stand-in for the Unity engine: UnityEngine.SceneManagement. Scenes are loaded and unloaded by name or
// build index; a scene's content is the prefab Resources "Scenes/<name>" if one ships, else none: a single load destroys the objects not kept with
// DontDestroyOnLoad; an asynchronous load or unload reports progress and ends over the next frames.
// The build's scene names come from Host.BuildScenes; a scene not named there is "Scene<index>".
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
        internal Scene(string _name, int _buildIndex)
        {
            name = _name;
            buildIndex = _buildIndex;
        }

        public string name { get; private set; }
        public int buildIndex { get; private set; }
    }

    public static class SceneManager
    {
        private static readonly List<Scene> s_loaded = new List<Scene> { SceneOf(0) };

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
            return s_loaded[0];
        }

        /// <summary>
        /// The scene swap happens at once in this stub, and the old root objects are destroyed
        /// immediately, whereas Unity loads the scene only in the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (var go in Host.SceneObjects().Where(_go => _go.transform.parent == null && !_go.m_dontDestroyOnLoad))
                Object.DestroyImmediate(go);
            s_loaded.Clear();
            s_loaded.Add(SceneOf(sceneBuildIndex));
            AddContent(s_loaded[0]);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            int index = Host.BuildScenes.IndexOf(sceneName);
            return LoadSceneAsync(new Scene(sceneName, index), mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return LoadSceneAsync(SceneOf(sceneBuildIndex), mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Host.Progress(() => Unload(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return Host.Progress(() => Unload(SceneOf(sceneBuildIndex).name));
        }

        private static void Unload(string _name)
        {
            // Only root objects named after the scene, such as the copy that AddContent makes, are
            // destroyed in this stub, unlike Unity, which destroys every object belonging to the
            // unloaded scene.
            s_loaded.RemoveAll(_scene => _scene.name == _name);
            foreach (var go in Host.SceneObjects().Where(_go => _go.transform.parent == null && _go.name == _name))
                Object.Destroy(go);
        }

        private static void AddContent(Scene _scene)
        {
            var content = Resources.Load<GameObject>("Scenes/" + _scene.name);
            if (content != null)
                Object.Instantiate(content).name = _scene.name;
        }

        private static AsyncOperation LoadSceneAsync(Scene _scene, LoadSceneMode _mode)
        {
            return Host.Progress(() =>
            {
                if (_mode == LoadSceneMode.Single)
                    LoadScene(_scene.buildIndex);
                else
                {
                    s_loaded.Add(_scene);
                    AddContent(_scene);
                }
            });
        }

        private static Scene SceneOf(int _buildIndex)
        {
            return new Scene(_buildIndex < Host.BuildScenes.Count ? Host.BuildScenes[_buildIndex] : "Scene" + _buildIndex, _buildIndex);
        }

        internal static void Reset()
        {
            s_loaded.Clear();
            s_loaded.Add(SceneOf(0));
        }
    }
}
