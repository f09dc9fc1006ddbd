// Stand-in for the Unity engine: what Unity's serializer does for the scripts. Serialized fields
// (public or [SerializeField]) of a new component or asset get their defaults (events, lists,
// arrays and [Serializable] classes are created), and Instantiate copies them into the clone,
// references inside the copied tree pointing at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type _type)
        {
            FieldInfo[] fields;
            if (s_fields.TryGetValue(_type, out fields))
                return fields;
            var list = new List<FieldInfo>();
            for (var t = _type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    // This stub accepts a field of any type, a Dictionary too, whereas Unity
                    // serializes only the types it supports and skips the others.
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                        list.Add(field);
                }
            }
            fields = list.ToArray();
            s_fields[_type] = fields;
            return fields;
        }

        internal static bool IsSerializableClass(Type _type)
        {
            // A [Serializable] class without a parameterless constructor does not count here, so
            // its fields stay null on new objects and the same instance is shared by copies; Unity
            // creates and copies such classes too.
            return _type.IsClass && !_type.IsAbstract && !typeof(Object).IsAssignableFrom(_type) && _type != typeof(string)
                && (_type.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEventBase).IsAssignableFrom(_type))
                && _type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        internal static void InitSerializedFields(object _target, int _depth = 0)
        {
            // Nesting stops after eight levels here (depth 0 to 7), while Unity's serializer
            // allows a depth of 10.
            if (_depth > 7)
                return;
            foreach (var field in SerializedFields(_target.GetType()))
            {
                if (field.GetValue(_target) != null)
                    continue;
                var type = field.FieldType;
                if (type.IsArray)
                {
                    field.SetValue(_target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(_target, Activator.CreateInstance(type));
                }
                else if (IsSerializableClass(type))
                {
                    var value = Activator.CreateInstance(type, true);
                    InitSerializedFields(value, _depth + 1);
                    field.SetValue(_target, value);
                }
            }
        }

        /// <summary>
        /// Copies a serialized value: engine objects are remapped into the clone or kept, serializable
        /// classes and collections are copied, anything else is kept as it is
        /// </summary>
        internal static object CopyValue(object _value, Dictionary<Object, Object> _map, int _depth = 0)
        {
            if (_value == null || _depth > 7)
                return _value;
            var obj = _value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return _map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            var type = _value.GetType();
            if (type.IsArray)
            {
                var source = (Array)_value;
                var copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; ++i)
                    copy.SetValue(CopyValue(source.GetValue(i), _map, _depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)_value)
                    copy.Add(CopyValue(item, _map, _depth + 1));
                return copy;
            }
            var unityEvent = _value as UnityEventBase;
            if (unityEvent != null)
            {
                // a new event with the persistent calls, their targets remapped; listeners stay behind
                var copy = (UnityEventBase)Activator.CreateInstance(type, true);
                foreach (var call in unityEvent.m_persistentCalls)
                    copy.m_persistentCalls.Add(new PersistentCall { m_target = (Object)CopyValue(call.m_target, _map), m_method = call.m_method, m_argument = CopyValue(call.m_argument, _map), m_dynamic = call.m_dynamic });
                return copy;
            }
            if (IsSerializableClass(type))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(_value, copy, _map, _depth + 1);
                return copy;
            }
            return _value;
        }

        internal static void CopyFields(object _source, object _target, Dictionary<Object, Object> _map, int _depth = 0)
        {
            foreach (var field in SerializedFields(_source.GetType()))
                field.SetValue(_target, CopyValue(field.GetValue(_source), _map, _depth));
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object _original, Transform _parent)
        {
            var scriptable = _original as ScriptableObject;
            if (scriptable != null)
            {
                var copy = ScriptableObject.Create(_original.GetType(), so => Serializer.CopyFields(_original, so, new Dictionary<Object, Object>()));
                copy.name = _original.name + "(Clone)";
                return copy;
            }

            var sourceGo = _original as GameObject ?? ((Component)_original).gameObject;
            var map = new Dictionary<Object, Object>();
            var cloneGo = CloneTree(sourceGo, map);
            cloneGo.name = sourceGo.name + "(Clone)";

            foreach (var pair in map.Where(p => p.Key is Component))
                Serializer.CopyFields(pair.Key, pair.Value, map);

            if (_parent != null)
                cloneGo.transform.SetParent(_parent, false);
            else
            {
                cloneGo.transform.localPosition = sourceGo.transform.localPosition;
                cloneGo.transform.localRotation = sourceGo.transform.localRotation;
            }

            if (cloneGo.activeInHierarchy)
                Host.OnActiveChanged(cloneGo, true);

            return map[_original];
        }

        private static GameObject CloneTree(GameObject _source, Dictionary<Object, Object> _map)
        {
            var clone = new GameObject(_source.name, false);
            clone.m_activeSelf = false;
            _map[_source] = clone;
            clone.tag = _source.tag;
            clone.layer = _source.layer;

            var sourceTransform = _source.transform;
            if (sourceTransform.GetType() != typeof(Transform))
                clone.AddComponent(sourceTransform.GetType());
            clone.transform.localPosition = sourceTransform.localPosition;
            clone.transform.localRotation = sourceTransform.localRotation;
            clone.transform.localScale = sourceTransform.localScale;
            _map[sourceTransform] = clone.transform;

            foreach (var component in _source.m_components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.m_gameObject = clone;
                var behaviour = component as Behaviour;
                if (behaviour != null)
                    ((Behaviour)copy).m_enabled = behaviour.m_enabled;
                clone.m_components.Add(copy);
                _map[component] = copy;
            }

            foreach (var child in sourceTransform.m_children)
            {
                var childClone = CloneTree(child.gameObject, _map);
                childClone.transform.SetParent(clone.transform, false);
            }

            clone.m_activeSelf = _source.m_activeSelf;
            return clone;
        }
    }
}
