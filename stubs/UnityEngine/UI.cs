// Stand-in for the Unity engine's UI: RectTransform, Canvas, Camera, Screen, textures, the Animator
// (a state plays its clip over the clip's length, sending the clip's events to the object's
// behaviours; a state without a clip ends at once with TweenStarted / TweenEnded), Input driven by the host (keys, touches), the uGUI package (UnityEngine.UI) with
// pointer events (UnityEngine.EventSystems) and TextMeshPro's text (TMPro).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; } = Vector2.one;
        public Vector2 anchoredPosition { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 sizeDelta { get; set; }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float[] layerCullDistances = new float[32];

        /// <summary>
        /// The first enabled camera tagged MainCamera
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// The stand-in draws nothing: the target keeps its blank pixels
        /// </summary>
        public void Render()
        {
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>
    /// A blank texture: the stand-in draws nothing
    /// </summary>
    public class Texture2D : Texture
    {
        public Texture2D(int _width, int _height)
        {
            width = _width;
            height = _height;
        }

        /// <summary>
        /// Reads the active render texture's pixels, blank ones here
        /// </summary>
        public void ReadPixels(Rect _source, int _destX, int _destY)
        {
        }

        public void Apply()
        {
        }
    }

    /// <summary>
    /// A texture a camera renders into (blank: the stand-in draws nothing); the active one is what ReadPixels reads
    /// </summary>
    public class RenderTexture : Texture
    {
        public RenderTexture(int _width, int _height, int _depth)
        {
            width = _width;
            height = _height;
        }

        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
    }

    /// <summary>
    /// An animation event: the message sent to the object's behaviours when the clip reaches its time
    /// </summary>
    [System.Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>
    /// A clip as the animator plays it: its length and its events (the stand-in animates no property)
    /// </summary>
    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    /// <summary>
    /// An animator controller: its states with their clips, the one it starts in, and the transitions a trigger takes
    /// </summary>
    public class RuntimeAnimatorController : ScriptableObject
    {
        [System.Serializable]
        public class Transition
        {
            public string From;
            public string Trigger;
            public string To;
        }

        [System.Serializable]
        public class State
        {
            public string Name;
            public AnimationClip Motion;
        }

        public string DefaultState;
        public Transition[] Transitions;
        public State[] States;
    }

    public enum AnimatorUpdateMode
    {
        Normal,
        AnimatePhysics,
        UnscaledTime
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_state;

        internal AnimatorStateInfo(string _state)
        {
            m_state = _state;
        }

        public bool IsName(string name)
        {
            return m_state == name;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        public float speed { get; set; } = 1f;

        private string m_state;

        public string CurrentState
        {
            get { return m_state ?? (runtimeAnimatorController != null ? runtimeAnimatorController.DefaultState : null); }
            private set { m_state = value; }
        }

        /// <summary>
        /// Transitions take no time: the animator is never between two states
        /// </summary>
        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(CurrentState);
        }

        public AnimatorUpdateMode updateMode;

        /// <summary>
        /// Counts the states played: a clip stops sending its events once another state is played
        /// </summary>
        private int m_played;

        /// <summary>
        /// Plays the state's clip from its start, sending its events as the animator's time reaches them. A state
        /// without a clip ends at once: its start and end events (TweenStarted, TweenEnded) are sent now
        /// </summary>
        public void Play(string stateName)
        {
            CurrentState = stateName;
            ++m_played;
            if (speed == 0f || !isActiveAndEnabled)
                return;
            var state = runtimeAnimatorController != null && runtimeAnimatorController.States != null
                ? System.Array.Find(runtimeAnimatorController.States, s => s.Name == stateName) : null;
            if (state != null && state.Motion != null)
            {
                Scheduler.StartDetached(PlayClip(state.Motion, m_played));
                return;
            }
            SendEvent("TweenStarted");
            SendEvent("TweenEnded");
        }

        /// <summary>
        /// An animation event: its message goes to each of the object's behaviours
        /// </summary>
        private void SendEvent(string _functionName)
        {
            foreach (var mono in GetComponents<MonoBehaviour>())
                Messages.Send(mono, _functionName);
        }

        private System.Collections.IEnumerator PlayClip(AnimationClip _clip, int _play)
        {
            float elapsed = 0f;
            int next = 0;
            var events = _clip.events.OrderBy(e => e.time).ToList();
            while (this != null && _play == m_played && next < events.Count)
            {
                if (events[next].time <= elapsed)
                {
                    SendEvent(events[next++].functionName);
                    continue;
                }
                yield return null;
                if (this != null && isActiveAndEnabled)
                    elapsed += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            }
        }

        /// <summary>
        /// Jumps to a point of the state: no events
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            CurrentState = stateName;
            ++m_played;
        }

        /// <summary>
        /// A looping blend: it never ends
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            CurrentState = stateName;
            ++m_played;
        }

        public void Update(float deltaTime)
        {
        }

        private readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();

        /// <summary>
        /// Takes the controller's transition for the trigger out of the current state, if there is one
        /// </summary>
        public void SetTrigger(string name)
        {
            if (runtimeAnimatorController == null || runtimeAnimatorController.Transitions == null)
                return;
            foreach (var transition in runtimeAnimatorController.Transitions)
            {
                if (transition.Trigger == name && transition.From == CurrentState)
                {
                    Play(transition.To);
                    return;
                }
            }
        }

        public void SetBool(string name, bool value) { m_parameters[name] = value; }
        public bool GetBool(string name) { object v; return m_parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetFloat(string name, float value) { m_parameters[name] = value; }
        public float GetFloat(string name) { object v; return m_parameters.TryGetValue(name, out v) ? (float)v : 0f; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }

        public void StopPlayback()
        {
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        E = 101,
        R = 114
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Input as the host or a test drives it: PressKey makes GetKeyDown true during the next frame,
    /// Touches are the fingers on the screen
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();

        public static readonly List<Touch> Touches = new List<Touch>();

        public static int touchCount
        {
            get { return Touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return Touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_down.Contains(key);
        }

        /// <summary>
        /// True on the frame after the one the key went down: a pressed key is released a frame later
        /// </summary>
        public static bool GetKeyUp(KeyCode key)
        {
            return s_up.Contains(key);
        }

        public static void PressKey(KeyCode _key)
        {
            s_pressed.Add(_key);
        }

        internal static void NextFrame()
        {
            s_up.Clear();
            s_up.UnionWith(s_down);
            s_down.Clear();
            s_down.UnionWith(s_pressed);
            s_pressed.Clear();
        }

        internal static void Reset()
        {
            s_pressed.Clear();
            s_down.Clear();
            s_up.Clear();
            Touches.Clear();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// Interactable, enabled and on an active object: what the pointer can act on
        /// </summary>
        public bool IsInteractable()
        {
            return m_Interactable && isActiveAndEnabled;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// As the event system does, an exception thrown by a handler is logged and the frame goes on
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsInteractable())
                return;
            try
            {
                onClick.Invoke();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e is System.Reflection.TargetInvocationException ? e.InnerException : e);
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
                isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [System.Serializable]
        public class SliderEvent : UnityEngine.Events.UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged;

        private float m_value;

        public float value
        {
            get { return m_value; }
            set
            {
                if (m_value == value)
                    return;
                m_value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }
        }

        public int value { get; set; }
        public List<OptionData> options { get; set; } = new List<OptionData>();

        public void RefreshShownValue()
        {
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool horizontal = true;
    }

    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        [UnityEngine.SerializeField]
        private string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

namespace UnityEngine
{
    /// <summary>
    /// A cube texture (art: a blank placeholder)
    /// </summary>
    public class Cubemap : Texture
    {
    }
}
