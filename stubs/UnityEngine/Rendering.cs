// Stand-in for the Unity engine: rendering. Nothing is drawn: renderers, materials, particle systems,
// shader globals and substances keep what the scripts set; the device reports fixed specs; editor
// gizmos and IMGUI draw nothing; AnimationCurve evaluates its keys linearly.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_floats = new Dictionary<string, float>(source.m_floats);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
        }

        public void SetColor(string name, Color value) { m_colors[name] = value; }
        public Color GetColor(string name) { Color c; return m_colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f); }
        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public void SetTexture(string name, Texture value) { m_textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return m_textures.TryGetValue(name, out t) ? t : null; }
        public float GetFloat(string name) { float f; return m_floats.TryGetValue(name, out f) ? f : 0f; }
    }

    public static class Shader
    {
        private static readonly Dictionary<string, object> s_globals = new Dictionary<string, object>();

        public static void SetGlobalFloat(string name, float value) { s_globals[name] = value; }
        public static void SetGlobalColor(string name, Color value) { s_globals[name] = value; }
        public static float GetGlobalFloat(string name) { object v; return s_globals.TryGetValue(name, out v) ? (float)v : 0f; }
        public static Color GetGlobalColor(string name) { object v; return s_globals.TryGetValue(name, out v) ? (Color)v : new Color(0f, 0f, 0f, 0f); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        /// <summary>
        /// As in Unity, reading gives this renderer its own copy of the shared material
        /// </summary>
        public Material material
        {
            get
            {
                if (sharedMaterial != null && !m_ownMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    m_ownMaterial = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; m_ownMaterial = false; }
        }

        private bool m_ownMaterial;

        /// <summary>
        /// No camera culls: an enabled renderer on an active object is seen
        /// </summary>
        public bool isVisible
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float _value) { return new MinMaxCurve { constant = _value }; }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public static implicit operator MinMaxGradient(Color _value) { return new MinMaxGradient { color = _value }; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float startSize { get; set; }
        }

        /// <summary>
        /// Unity's module is a view on its system: setting a property through a copy sets the system
        /// </summary>
        public struct MainModule
        {
            internal ParticleSystem m_system;

            public MinMaxCurve startSize { get { return m_system.m_startSize; } set { m_system.m_startSize = value; } }
            public MinMaxCurve startSpeed { get { return m_system.m_startSpeed; } set { m_system.m_startSpeed = value; } }
            public MinMaxGradient startColor { get { return m_system.m_startColor; } set { m_system.m_startColor = value; } }
            public bool loop { get { return m_system.m_loop; } set { m_system.m_loop = value; } }
            public int maxParticles { get { return m_system.m_maxParticles; } set { m_system.m_maxParticles = value; } }
        }

        [SerializeField] internal MinMaxCurve m_startSize;
        [SerializeField] internal MinMaxCurve m_startSpeed;
        [SerializeField] internal MinMaxGradient m_startColor;
        [SerializeField] internal bool m_loop;
        [SerializeField] internal int m_maxParticles = 1000;

        public MainModule main
        {
            get { return new MainModule { m_system = this }; }
        }

        public bool isPlaying { get; private set; }

        private Particle[] m_particles = new Particle[0];

        /// <summary>
        /// The particles alive, as last set: nothing is simulated
        /// </summary>
        public int GetParticles(Particle[] particles)
        {
            int count = System.Math.Min(particles.Length, m_particles.Length);
            System.Array.Copy(m_particles, particles, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_particles = new Particle[size];
            System.Array.Copy(particles, m_particles, size);
        }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public enum ProceduralProcessorUsage
    {
        One,
        Half,
        All
    }

    /// <summary>
    /// A substance: rebuilding takes processingFrames frames of the player, then its cache is there
    /// </summary>
    public class ProceduralMaterial : Material
    {
        public static ProceduralProcessorUsage substanceProcessorUsage;

        public bool isCachedDataAvailable;
        public int processingFrames = 1;
        private int m_readyFrame = -1;

        public bool isProcessing
        {
            get
            {
                if (m_readyFrame >= 0 && Time.frameCount >= m_readyFrame)
                {
                    m_readyFrame = -1;
                    isCachedDataAvailable = true;
                }
                return m_readyFrame >= 0;
            }
        }

        public void RebuildTextures()
        {
            m_readyFrame = Time.frameCount + processingFrames;
        }

        public Texture[] GetGeneratedTextures()
        {
            return new Texture[] { null };
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The device's RAM in MB; a test sets it to play a smaller device
        /// </summary>
        public static int systemMemorySize = 2048;
    }

    public static class Handheld
    {
        /// <summary>
        /// How many times the device was asked to vibrate
        /// </summary>
        public static int vibrations;

        public static void Vibrate()
        {
            ++vibrations;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class GUI
    {
        private static readonly List<string> s_clicks = new List<string>();

        /// <summary>
        /// The player clicks the IMGUI button of that text: its Button call in the next frame answers true;
        /// a click on a button not drawn in that frame is dropped
        /// </summary>
        public static void Click(string _text) { s_clicks.Add(_text); }

        public static bool Button(Rect position, string text) { return s_clicks.Remove(text); }

        internal static void EndFrame() { s_clicks.Clear(); }

        public static void Label(Rect position, string text) { }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0f;
            for (int i = 1; i < keys.Length; ++i)
            {
                if (time < keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
            }
            return keys[keys.Length - 1].value;
        }
    }
}
