// Stand-in for the Unity engine: UnityEngine.Object, the root of every engine object. A destroyed
// object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextInstanceId;

        /// <summary>
        /// Ids count up from 1 here, whereas Unity gives objects created at runtime negative ids.
        /// </summary>
        private readonly int m_instanceId = System.Threading.Interlocked.Increment(ref s_nextInstanceId);
        private string m_name;
        internal bool m_destroyed;

        public virtual string name
        {
            // A destroyed object still reports its name here, while Unity throws when the name of
            // a destroyed object is read.
            get { return m_name; }
            set { m_name = value; }
        }

        public int GetInstanceID()
        {
            return m_instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            var obj = other as Object;
            if (other != null && obj == null)
                return false;
            return this == obj;
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        private static bool IsNull(Object _obj)
        {
            return ReferenceEquals(_obj, null) || _obj.m_destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        #region destroy

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                Host.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
                Host.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        #endregion

        #region instantiate

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = (T)Cloner.Instantiate(original, null);
            var go = clone as GameObject ?? (clone as Component)?.gameObject;
            if (go != null)
                go.transform.SetPositionAndRotation(position, rotation);
            return clone;
        }

        #endregion

        #region find

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (var component in go.m_components)
                {
                    if (type.IsInstanceOfType(component) && (!(component is Behaviour) || ((Behaviour)component).enabled))
                        found.Add(component);
                }
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        #endregion
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return Create(type, null);
        }

        /// <summary>
        /// Creates the object, lets the loader fill its serialized fields, then sends Awake and OnEnable
        /// </summary>
        internal static ScriptableObject Create(Type _type, Action<ScriptableObject> _fill)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(_type, true);
            // Unity leaves the name of a new ScriptableObject empty, while this stub uses the type
            // name.
            instance.name = _type.Name;
            Serializer.InitSerializedFields(instance);
            _fill?.Invoke(instance);
            Messages.Send(instance, "Awake");
            Messages.Send(instance, "OnEnable");
            return instance;
        }
    }
}
