// Stand-in for the Unity engine: GameObject, with its components, its place in the hierarchy and
// its active state (SetActive sends OnEnable / OnDisable, and Awake the first time).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal bool m_dontDestroyOnLoad;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
            : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components)
            : this(name, false)
        {
            foreach (var type in components)
                AddComponent(type);
        }

        internal GameObject(string _name, bool _isAsset)
        {
            this.name = _name;
            m_isAsset = _isAsset;
            var t = new Transform();
            t.m_gameObject = this;
            m_components.Add(t);
            if (!_isAsset)
                Host.Register(this);
        }

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public Transform transform
        {
            get { return (Transform)m_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf || m_isAsset || m_destroyed)
                    return false;
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string _tag)
        {
            // Unity's CompareTag reports an error for a tag that is not defined in the tag
            // manager; here any string is simply compared, and an unknown tag gives false.
            return tag == _tag;
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;

            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            if (wasActive != activeInHierarchy)
                Host.OnActiveChanged(this, !wasActive);
        }

        #region components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component;
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                // a RectTransform takes the place of the plain transform
                component = (Component)Activator.CreateInstance(componentType, true);
                component.m_gameObject = this;
                transform.CopyTo((Transform)component);
                m_components[0] = component;
                return component;
            }

            component = (Component)Activator.CreateInstance(componentType, true);
            component.m_gameObject = this;
            Serializer.InitSerializedFields(component);
            m_components.Add(component);
            if (activeInHierarchy)
                Host.Activate(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject _go, bool _includeInactive, List<T> _found)
        {
            if (!_includeInactive && !_go.activeInHierarchy && !_go.m_isAsset)
                return;
            if (_go.m_isAsset && !_includeInactive && !_go.m_activeSelf)
                return;
            _found.AddRange(_go.GetComponents<T>());
            foreach (var child in _go.transform.m_children)
                CollectInChildren(child.gameObject, _includeInactive, _found);
        }

        public T GetComponentInParent<T>()
        {
            // Unity's GetComponentInParent<T>() only returns components on active GameObjects
            // unless includeInactive is passed; this loop checks every ancestor whatever its
            // active state.
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        #endregion

        public static GameObject Find(string name)
        {
            // Unity's Find also takes a path such as "Parent/Child"; here the whole string is
            // compared to each name, so a path finds an object only if one is literally named that
            // way.
            return Host.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }
    }
}
