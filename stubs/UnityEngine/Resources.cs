// Stand-in for the Unity engine: Resources.Load of what the game ships in src/Resources/.
// A ".asset" file is a ScriptableObject and a ".prefab" file a GameObject tree, each written as
// plain JSON: {"type": full class name, "fields": {...}} for an asset, {"name", "active",
// "components": [{"type", "enabled", "fields"}], "children": [...]} for a prefab. A field that
// references another asset is written {"asset": "path under Resources"}. Any other file is a
// TextAsset (text and bytes).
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
                    if (extension == ".asset")
                        asset = ReadAsset(json.RootElement);
                    else
                        asset = ReadPrefab(json.RootElement, null);
                }
            }
            else
            {
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            asset.name = Path.GetFileName(_path);
            return asset;
        }

        private static Object ReadAsset(JsonElement _json)
        {
            var type = TypeOf(_json);
            if (!typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // an engine asset (a material, a substance)
                var engineAsset = (Object)Activator.CreateInstance(type);
                SetFields(engineAsset, _json);
                return engineAsset;
            }
            return ScriptableObject.Create(type, so => SetFields(so, _json));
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
                go.layer = value.GetInt32();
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

        private static Type TypeOf(JsonElement _json)
        {
            var name = _json.GetProperty("type").GetString();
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
                field.SetValue(_target, Convert(property.Value, field.FieldType));
            }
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
            var instance = Activator.CreateInstance(_type, true);
            Serializer.InitSerializedFields(instance);
            SetMembers(instance, _value);
            return instance;
        }
    }
}
