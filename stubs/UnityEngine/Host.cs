// Stand-in for the Unity engine: the player loop. Host is the stand-in's own API, through which a
// program or a test does Unity's part: it runs frames (Start, FixedUpdate, Update, coroutines,
// LateUpdate, end of frame, destroys), advances Time and shuts the player down on quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static float s_fixedAccumulator;

        /// <summary>
        /// Folder holding what the game ships in its Resources folders
        /// </summary>
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// The scenes of the build, by build index
        /// </summary>
        public static readonly List<string> BuildScenes = new List<string>();

        /// <summary>
        /// True once Application.Quit was called; the program doing Unity's part stops running frames
        /// </summary>
        public static bool QuitRequested { get; private set; }

        #region frames

        /// <summary>
        /// Runs one frame that lasted _deltaTime real seconds
        /// </summary>
        public static void Step(float _deltaTime)
        {
            Time.Advance(_deltaTime);
            Input.NextFrame();

            foreach (var mono in Behaviours())
            {
                if (!mono.m_started && mono.m_awoken && mono.enabled && mono.gameObject.activeInHierarchy)
                {
                    mono.m_started = true;
                    Messages.Send(mono, "Start");
                }
            }

            s_fixedAccumulator += Time.deltaTime;
            // Unity caps a frame's deltaTime at Time.maximumDeltaTime, which also bounds the
            // FixedUpdate passes in one frame; here there is no cap, so a 1-second step at
            // timeScale 1 with the default fixedDeltaTime of 0.02 runs about 50 passes.
            while (s_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                // In Unity, Time.time and Time.deltaTime read inside FixedUpdate return fixedTime
                // and fixedDeltaTime; this loop leaves both at the frame's values.
                SendToAll("FixedUpdate");
                Scheduler.Resume(Scheduler.Phase.FixedUpdate);
                Physics.Simulate();
            }

            SendToAll("Update");
            Scheduler.Resume(Scheduler.Phase.Update);
            SendToAll("LateUpdate");
            // Unity calls OnGUI at least twice a frame, for layout and repaint, and again for
            // input events; here it gets one call per frame.
            SendToAll("OnGUI");
            GUI.EndFrame();
            Scheduler.Resume(Scheduler.Phase.EndOfFrame);

            ProcessDestroys();
        }

        /// <summary>
        /// Runs frames of _deltaTime seconds until _until is true or _maxFrames were run; true when _until was met
        /// </summary>
        public static bool RunUntil(Func<bool> _until, int _maxFrames = 10000, float _deltaTime = 1f / 30f)
        {
            for (int i = 0; i < _maxFrames; ++i)
            {
                if (_until())
                    return true;
                Step(_deltaTime);
            }
            return _until();
        }

        /// <summary>
        /// Ends the player: OnApplicationQuit to every behaviour, then every object is destroyed
        /// </summary>
        public static void Shutdown()
        {
            SendToAll("OnApplicationQuit");
            foreach (var go in s_objects.ToList())
            {
                if (!go.m_destroyed && go.transform.parent == null)
                    DestroyNow(go);
            }
            s_pendingDestroy.Clear();
        }

        /// <summary>
        /// Shuts down, then starts a fresh player: an empty scene, time at zero, no loaded resources
        /// </summary>
        public static void Reset()
        {
            Shutdown();
            s_objects.Clear();
            s_fixedAccumulator = 0f;
            QuitRequested = false;
            Scheduler.Clear();
            Physics.Reset();
            SceneManagement.SceneManager.Reset();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.UnloadAll();
            Input.Reset();
        }

        /// <summary>
        /// An operation whose progress goes up over the next frames; its work is done on the last one
        /// </summary>
        internal static AsyncOperation Progress(Action _work, int _frames = 3)
        {
            var operation = new AsyncOperation();
            Scheduler.StartDetached(ProgressOf(operation, _work, _frames));
            return operation;
        }

        private static System.Collections.IEnumerator ProgressOf(AsyncOperation _operation, Action _work, int _frames)
        {
            for (int i = 1; i < _frames; ++i)
            {
                _operation.progress = (float)i / _frames;
                yield return null;
            }
            _work();
            _operation.progress = 1f;
            _operation.isDone = true;
        }

        internal static void RequestQuit()
        {
            QuitRequested = true;
        }

        #endregion

        #region scene

        internal static void Register(GameObject _go)
        {
            s_objects.Add(_go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return s_objects.Where(go => !go.m_destroyed).ToList();
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in s_objects.ToList())
            {
                if (go.m_destroyed || !go.activeInHierarchy)
                    continue;
                list.AddRange(go.m_components.OfType<MonoBehaviour>());
            }
            return list;
        }

        private static void SendToAll(string _message)
        {
            foreach (var mono in Behaviours())
            {
                if (!mono.m_destroyed && mono.m_started && mono.enabled && mono.gameObject.activeInHierarchy)
                    Messages.Send(mono, _message);
            }
        }

        /// <summary>
        /// A component added to an active object: Awake, then OnEnable when enabled
        /// </summary>
        internal static void Activate(Component _component)
        {
            var mono = _component as MonoBehaviour;
            if (mono == null || mono.m_destroyed)
                return;
            if (!mono.m_awoken)
            {
                mono.m_awoken = true;
                Messages.Send(mono, "Awake");
            }
            if (mono.enabled && !mono.m_destroyed && mono.gameObject.activeInHierarchy)
                Messages.Send(mono, "OnEnable");
        }

        /// <summary>
        /// The object's activeInHierarchy changed: its behaviours and those of its active children
        /// get Awake / OnEnable, or OnDisable with their coroutines stopped
        /// </summary>
        internal static void OnActiveChanged(GameObject _go, bool _nowActive)
        {
            foreach (var component in _go.m_components.ToList())
            {
                var mono = component as MonoBehaviour;
                if (mono == null)
                    continue;
                if (_nowActive)
                {
                    Activate(mono);
                }
                else
                {
                    if (mono.m_awoken && mono.enabled)
                        Messages.Send(mono, "OnDisable");
                    Scheduler.Stop(mono, c => true);
                }
            }
            foreach (var child in _go.transform.m_children.ToList())
            {
                if (child.gameObject.m_activeSelf)
                    OnActiveChanged(child.gameObject, _nowActive);
            }
        }

        #endregion

        #region destroy

        internal static void ScheduleDestroy(Object _obj, float _delay)
        {
            s_pendingDestroy.Add(new KeyValuePair<Object, float>(_obj, Time.time + _delay));
        }

        private static void ProcessDestroys()
        {
            var due = s_pendingDestroy.Where(p => p.Value <= Time.time).ToList();
            foreach (var pending in due)
            {
                s_pendingDestroy.Remove(pending);
                if (!pending.Key.m_destroyed)
                    DestroyNow(pending.Key);
            }
        }

        internal static void DestroyNow(Object _obj)
        {
            var go = _obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                    OnActiveChanged(go, false);
                DestroyTree(go);
                if (go.transform.parent != null)
                    go.transform.parent.m_children.Remove(go.transform);
                return;
            }

            var component = _obj as Component;
            if (component != null)
            {
                var mono = component as MonoBehaviour;
                if (mono != null)
                {
                    if (mono.m_awoken && mono.enabled && mono.gameObject.activeInHierarchy)
                        Messages.Send(mono, "OnDisable");
                    Scheduler.Stop(mono, c => true);
                    if (mono.m_awoken)
                        Messages.Send(mono, "OnDestroy");
                }
                component.gameObject.m_components.Remove(component);
                component.m_destroyed = true;
                return;
            }

            if (_obj is ScriptableObject)
            {
                Messages.Send(_obj, "OnDisable");
                Messages.Send(_obj, "OnDestroy");
            }
            _obj.m_destroyed = true;
        }

        private static void DestroyTree(GameObject _go)
        {
            foreach (var component in _go.m_components.ToList())
            {
                var mono = component as MonoBehaviour;
                if (mono != null)
                {
                    Scheduler.Stop(mono, c => true);
                    if (mono.m_awoken)
                        Messages.Send(mono, "OnDestroy");
                }
            }
            foreach (var child in _go.transform.m_children.ToList())
                DestroyTree(child.gameObject);
            foreach (var component in _go.m_components)
                component.m_destroyed = true;
            _go.m_destroyed = true;
            s_objects.Remove(_go);
        }

        #endregion

        #region types

        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        /// <summary>
        /// Finds a type by its full name in every loaded assembly
        /// </summary>
        public static Type FindType(string _fullName)
        {
            Type type;
            if (s_types.TryGetValue(_fullName, out type))
                return type;
            // the scripts are in Unity's script assembly, loaded here on the first need
            type = Type.GetType(_fullName) ?? Type.GetType(_fullName + ", Assembly-CSharp") ?? AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(_fullName))
                .FirstOrDefault(t => t != null);
            s_types[_fullName] = type;
            return type;
        }

        #endregion
    }

    /// <summary>
    /// Unity messages: methods found by name on the object's class or its bases, whatever their access
    /// </summary>
    internal static class Messages
    {
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static MethodInfo Find(Type _type, string _name, int _paramCount)
        {
            var key = new KeyValuePair<Type, string>(_type, _name + "/" + _paramCount);
            MethodInfo method;
            if (s_cache.TryGetValue(key, out method))
                return method;
            for (var t = _type; t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == _name && m.GetParameters().Length == _paramCount && !m.IsAbstract);
            }
            s_cache[key] = method;
            return method;
        }

        internal static void Send(object _target, string _name, params object[] _args)
        {
            var method = Find(_target.GetType(), _name, _args.Length);
            if (method == null)
                return;
            try
            {
                var result = method.Invoke(_target, _args.Length == 0 ? null : _args);
                var routine = result as System.Collections.IEnumerator;
                var mono = _target as MonoBehaviour;
                if (routine != null && mono != null)
                    Scheduler.Start(mono, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float _realDelta)
        {
            frameCount++;
            unscaledDeltaTime = _realDelta;
            unscaledTime += _realDelta;
            // Unity's realtimeSinceStartup reads the wall clock; here it only moves by the deltas
            // passed to Host.Step, so it stands still between frames whatever time really passes.
            realtimeSinceStartup += _realDelta;
            deltaTime = _realDelta * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// Unity derives persistentDataPath from the platform and the company and product names;
        /// here it is one fixed folder under the system temp directory unless code assigns another.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>
        /// Unity reads identifier from the player settings; here it is a fixed string that code may
        /// overwrite.
        /// </summary>
        public static string identifier = "com.standin.game";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The player's platform; a test may play another one</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        public static void Quit()
        {
            // Unlike Unity, Quit writes a log line and only sets QuitRequested: nothing stops by
            // itself, and OnApplicationQuit is sent only when the caller runs Host.Shutdown.
            Debug.Log("Application.Quit");
            Host.RequestQuit();
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            // Unity's isDebugBuild is true only in the editor and in development builds; this stub
            // always reports true.
            get { return true; }
        }

        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            // Warnings and errors are plain lines on standard output with a text prefix, not
            // separate log types as in Unity's console, and no stack trace is added.
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + message);
        }

        /// <summary>
        /// Nothing is drawn
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void LogException(Exception exception)
        {
            Console.Out.WriteLine("Exception: " + exception);
        }
    }
}
