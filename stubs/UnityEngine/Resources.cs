// Stand-in for the Unity engine: Resources.Load of what the game ships in src/Resources/.
// A ".asset" file is a ScriptableObject and a ".prefab" file a GameObject tree, each written as
// plain JSON: {"type": full class name, "fields": {...}} for an asset, {"name", "active", "tag", "layer" (its name),
// "components": [{"type", "enabled", "fields"}], "children": [...]} for a prefab. A field that
// references another asset is written {"asset": "path under Resources"} (two assets may reference
// each other, as a ScriptableObject and a prefab often do). Any other file is a
// TextAsset (text and bytes), but a ".mat" file: a blank Material, and a ".anim" file: an AnimationClip
// written as its fields ({"length": seconds, "events": [{"time", "functionName"}]}).
// Inside a prefab, a field may reference the prefab's own objects: {"ref": "Child/Grandchild"}
// ("" is the root) is that GameObject, or its component of the field's type, or the one named by
// "component": "Full.Type.Name" (in an array too). A UnityEvent field (a Button's "onClick"...) may list persistent
// calls, run before the listeners when the event is invoked, as Unity's are:
// [{"target": {"ref": ..., "component": ...} or {"asset": ..., "component": ...}, "method": "Name", "argument": value}]
// (the method takes no parameter, or one: the argument converted to its type, or with "dynamic": true
// the value the event is invoked with).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        internal TextAsset(byte[] _bytes)
        {
            m_bytes = _bytes;
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes); }
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        /// <summary>
        /// What resolves once the file being read is complete: references to a prefab's own objects, persistent calls
        /// </summary>
        private static List<Action<GameObject>> s_fixups = new List<Action<GameObject>>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (!s_loaded.TryGetValue(path, out asset))
            {
                asset = Read(path);
                if (asset != null)
                    s_loaded[path] = asset;
            }
            if (asset != null && !systemTypeInstance.IsInstanceOfType(asset))
            {
                var go = asset as GameObject;
                if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
                    return go.GetComponent(systemTypeInstance);
                return null;
            }
            return asset;
        }

        internal static void UnloadAll()
        {
            s_loaded.Clear();
        }

        private static Object Read(string _path)
        {
            var full = Path.Combine(Host.ResourcesPath, _path);
            var folder = Path.GetDirectoryName(full);
            if (!Directory.Exists(folder))
                return null;
            var file = Directory.GetFiles(folder, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null)
                return null;

            Object asset;
            var extension = Path.GetExtension(file);
            if (extension == ".asset" || extension == ".prefab")
            {
                using (var json = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    var fixups = s_fixups;
                    s_fixups = new List<Action<GameObject>>();
                    if (extension == ".asset")
                        asset = ReadAsset(json.RootElement, _path);
                    else
                        asset = ReadPrefab(json.RootElement, null);
                    foreach (var fixup in s_fixups)
                        fixup(asset as GameObject);
                    s_fixups = fixups;
                }
            }
            else if (extension == ".anim")
            {
                asset = new AnimationClip();
                using (var json = JsonDocument.Parse(File.ReadAllText(file)))
                    SetMembers(asset, json.RootElement);
            }
            else if (extension == ".mat")
            {
                asset = new Material();
            }
            else
            {
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            asset.name = Path.GetFileName(_path);
            return asset;
        }

        private static Object ReadAsset(JsonElement _json, string _path)
        {
            var type = TypeOf(_json);
            if (!typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // an engine asset (a material, a substance)
                var engineAsset = (Object)Activator.CreateInstance(type);
                SetFields(engineAsset, _json);
                return engineAsset;
            }
            // loaded before its fields are read: what they reference may reference it again (a product and its view)
            return ScriptableObject.Create(type, so => { s_loaded[_path] = so; SetFields(so, _json); });
        }

        private static GameObject ReadPrefab(JsonElement _json, GameObject _parent)
        {
            JsonElement value;
            var go = new GameObject(_json.TryGetProperty("name", out value) ? value.GetString() : "GameObject", true);
            if (_json.TryGetProperty("active", out value))
                go.m_activeSelf = value.GetBoolean();
            if (_json.TryGetProperty("tag", out value))
                go.tag = value.GetString();
            if (_json.TryGetProperty("layer", out value))
                go.layer = LayerMask.NameToLayer(value.GetString());
            if (_parent != null)
                go.transform.SetParent(_parent.transform, false);

            if (_json.TryGetProperty("components", out value))
            {
                foreach (var componentJson in value.EnumerateArray())
                {
                    var component = go.AddComponent(TypeOf(componentJson));
                    JsonElement enabled;
                    if (component is Behaviour && componentJson.TryGetProperty("enabled", out enabled))
                        ((Behaviour)component).m_enabled = enabled.GetBoolean();
                    SetFields(component, componentJson);
                }
            }
            if (_json.TryGetProperty("children", out value))
            {
                foreach (var childJson in value.EnumerateArray())
                    ReadPrefab(childJson, go);
            }
            return go;
        }

        private static Type TypeOf(JsonElement _json, string _property = "type")
        {
            var name = _json.GetProperty(_property).GetString();
            var type = Host.FindType(name);
            if (type == null)
                throw new InvalidOperationException("Unknown type in a resource: " + name);
            return type;
        }

        private static void SetFields(object _target, JsonElement _json)
        {
            JsonElement fields;
            if (!_json.TryGetProperty("fields", out fields))
                return;
            SetMembers(_target, fields);
        }

        private static void SetMembers(object _target, JsonElement _fields)
        {
            var serialized = Serializer.SerializedFields(_target.GetType());
            foreach (var property in _fields.EnumerateObject())
            {
                var field = serialized.FirstOrDefault(f => f.Name == property.Name)
                    ?? _target.GetType().GetField(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field == null)
                    throw new InvalidOperationException("No field " + property.Name + " on " + _target.GetType().FullName);
                if (property.Value.ValueKind == JsonValueKind.Object && property.Value.TryGetProperty("ref", out _))
                {
                    var json = property.Value.Clone();
                    s_fixups.Add(root => field.SetValue(_target, Resolve(root, json, field.FieldType)));
                }
                else if (field.FieldType.IsArray && property.Value.EnumerateArray().Any(v => v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out _)))
                {
                    // an array of the prefab's own objects
                    var json = property.Value.Clone();
                    var type = field.FieldType.GetElementType();
                    s_fixups.Add(root =>
                    {
                        var array = Array.CreateInstance(type, json.GetArrayLength());
                        int i = 0;
                        foreach (var item in json.EnumerateArray())
                            array.SetValue(Resolve(root, item, type), i++);
                        field.SetValue(_target, array);
                    });
                }
                else
                {
                    field.SetValue(_target, Convert(property.Value, field.FieldType));
                }
            }
        }

        /// <summary>
        /// A reference inside the prefab: the object at the path, or its component
        /// </summary>
        private static Object Resolve(GameObject _root, JsonElement _json, Type _type)
        {
            var go = _root;
            foreach (var name in _json.GetProperty("ref").GetString().Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var child = go.transform.m_children.FirstOrDefault(c => c.name == name);
                if (child == null)
                    throw new InvalidOperationException("No object " + _json.GetProperty("ref").GetString() + " in prefab " + _root.name);
                go = child.gameObject;
            }
            if (_json.TryGetProperty("component", out _))
                return go.GetComponent(TypeOf(_json, "component"));
            return _type == typeof(GameObject) || _type == typeof(Object) ? (Object)go : go.GetComponent(_type);
        }

        private static Events.UnityEventBase ReadPersistentCalls(JsonElement _json, Type _type)
        {
            var unityEvent = (Events.UnityEventBase)Activator.CreateInstance(_type, true);
            foreach (var callJson in _json.EnumerateArray())
            {
                var json = callJson.Clone();
                var call = new Events.PersistentCall();
                unityEvent.m_persistentCalls.Add(call);
                s_fixups.Add(root =>
                {
                    var target = json.GetProperty("target");
                    call.m_target = target.TryGetProperty("ref", out _) ? Resolve(root, target, typeof(Object))
                        : Load(target.GetProperty("asset").GetString(), target.TryGetProperty("component", out _) ? TypeOf(target, "component") : typeof(Object));
                    JsonElement argument;
                    call.m_dynamic = json.TryGetProperty("dynamic", out argument);
                    bool hasArgument = json.TryGetProperty("argument", out argument) || call.m_dynamic;
                    var name = json.GetProperty("method").GetString();
                    call.m_method = Messages.Find(call.m_target.GetType(), name, hasArgument ? 1 : 0);
                    if (call.m_method == null)
                        throw new InvalidOperationException("No method " + name + " on " + call.m_target.GetType().FullName);
                    if (hasArgument && !call.m_dynamic)
                        call.m_argument = Convert(argument, call.m_method.GetParameters()[0].ParameterType);
                });
            }
            return unityEvent;
        }

        private static object Convert(JsonElement _value, Type _type)
        {
            if (_value.ValueKind == JsonValueKind.Null)
                return null;
            if (_type == typeof(string))
                return _value.GetString();
            if (_type.IsEnum)
                return _value.ValueKind == JsonValueKind.String ? Enum.Parse(_type, _value.GetString()) : Enum.ToObject(_type, _value.GetInt64());
            if (_type.IsPrimitive || _type == typeof(decimal))
                return JsonSerializer.Deserialize(_value.GetRawText(), _type);
            if (typeof(Object).IsAssignableFrom(_type))
                return Load(_value.GetProperty("asset").GetString(), _type);
            if (typeof(Events.UnityEventBase).IsAssignableFrom(_type))
                return ReadPersistentCalls(_value, _type);
            if (_type.IsArray)
            {
                var items = _value.EnumerateArray().Select(v => Convert(v, _type.GetElementType())).ToArray();
                var array = Array.CreateInstance(_type.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            if (_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(_type);
                foreach (var item in _value.EnumerateArray())
                    list.Add(Convert(item, _type.GetGenericArguments()[0]));
                return list;
            }
            // as Unity's serializer, no constructor runs when the class has no parameterless one
            var instance = _type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(_type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(_type);
            Serializer.InitSerializedFields(instance);
            SetMembers(instance, _value);
            return instance;
        }
    }
}
