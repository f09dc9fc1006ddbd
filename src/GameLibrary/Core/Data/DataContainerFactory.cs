/*
 * Turns a data container tree into keyed values in a serializer context and back again. Serialize
 * opens or creates the named context, writes the master header, hands the root to WriteValue and
 * flushes; Deserialize checks the context and header before ReadContainer rebuilds the tree.
 * WriteValue and ReadValue test the declared type in the same order (container, ICryptedData,
 * dictionary, list except byte[], then primitive), so both sides visit the same keys in the same
 * order. Members newer than a class's version are skipped on both sides. Member lists and resolved
 * class names are cached in static concurrent dictionaries shared by every call.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Serialization;
using GameLibrary.Core.Data.Serialization.Interfaces;
using GameLibrary.Core.Utils;

namespace GameLibrary.Core.Data
{
    /// <summary>
    /// Writes a tree of data containers into a serializer's context, and reads it back, field by field.
    /// Each container is a scope holding its class and version, then its members in order; lists and
    /// dictionaries are scopes holding their count and items; a tamper-evident value keeps its encrypted
    /// bytes, its hash and its plain copy, so a change made to the stored data is seen when it is read.
    /// </summary>
    public static class DataContainerFactory
    {
        #region constants

        /// <summary>
        /// Written at the head of every container scope and read back first, in the same order.
        /// </summary>
        private const string CLASS_KEY = "@Class";
        private const string VERSION_KEY = "@Version";
        /// <summary>
        /// Heads every list and dictionary scope; the items follow as Item0, Item1… or as
        /// Key0/Value0, Key1/Value1….
        /// </summary>
        private const string COUNT_KEY = "Count";

        #endregion

        #region public methods

        /// <summary>
        /// Returns true whenever it returns; a failure ends in an exception instead, such as
        /// NotSupportedException from WritePrimitive or ItemTypes. typeof(T) is only the declared
        /// type: WriteContainer records the runtime class.
        /// </summary>
        public static bool Serialize<T>(DataSerializerWriter _writer, string _context, string _rootName, T _data) where T : DataContainer
        {
            var context = _writer.HasContext(_context) ? _writer.GetContext(_context) : _writer.CreateContext(_context);
            // The header goes first so that Deserialize's ReadMasterHeader can check it before any
            // value is read.
            context.WriteMasterHeader();
            WriteValue(context, _rootName, typeof(T), _data);
            context.Flush();
            return true;
        }

        /// <summary>
        /// Reads the root container into _data; false when the context holds no data of this format
        /// </summary>
        public static bool Deserialize<T>(DataSerializerReader _reader, string _context, string _rootName, ref T _data) where T : DataContainer
        {
            var context = _reader.HasContext(_context) ? _reader.GetContext(_context) : _reader.CreateContext(_context);
            // A missing, invalid or unrecognised context gives false and leaves _data untouched.
            if (context == null || !context.IsValid || !context.ReadMasterHeader())
                return false;

            // Null when a null root was stored, or when the stored class is a container but not a
            // T; both give false and leave _data as it was.
            var read = ReadContainer(context, _rootName, typeof(T), _data) as T;
            if (read == null)
                return false;
            // _data may now be a different instance, since ReadContainer reuses the passed one
            // only when its class matches the stored one.
            _data = read;
            return true;
        }

        #endregion

        #region write

        private static void WriteContainer(IDataContextWriter _writer, string _name, DataContainer _container)
        {
            _writer.BeginWrite(_name);
            // A null container becomes an empty class name and version 0 with no members;
            // ReadContainer turns the empty name back into null.
            if (_container == null)
            {
                _writer.WriteString(CLASS_KEY, string.Empty);
                _writer.WriteUInt(VERSION_KEY, 0);
            }
            else
            {
                var type = _container.GetType();
                // Taken only from the class itself, not its bases, and 0 when the attribute is
                // absent.
                var version = VersionOf(type);
                _writer.WriteString(CLASS_KEY, type.FullName);
                _writer.WriteUInt(VERSION_KEY, version);
                // With a class version of 2, members of version 0, 1 and 2 are written and one of
                // version 3 is not; ReadContainer skips the same members for stored version 2.
                foreach (var member in DataContainer.MembersOf(type).Where(_member => _member.Version <= version))
                    WriteValue(_writer, member.Name, member.Field.FieldType, member.Field.GetValue(_container));
            }
            _writer.EndWrite(_name);
        }

        private static void WriteValue(IDataContextWriter _writer, string _key, Type _type, object _value)
        {
            // Containers are tested first, so a container class that also implements IList is
            // still written member by member. The other branches go by the declared field type,
            // not the runtime one.
            if (typeof(DataContainer).IsAssignableFrom(_type))
            {
                WriteContainer(_writer, _key, (DataContainer)_value);
            }
            else if (typeof(ICryptedData).IsAssignableFrom(_type))
            {
                _writer.BeginWrite(_key);
                // A null value is written as a fresh default instance, so it reads back as that
                // instance rather than null.
                var crypted = _value ?? Activator.CreateInstance(_type);
                foreach (var field in CryptedFields(_type))
                    WriteValue(_writer, field.Name, field.FieldType, field.GetValue(crypted));
                _writer.EndWrite(_key);
            }
            else if (typeof(IDictionary).IsAssignableFrom(_type))
            {
                // A null dictionary is written with Count 0 and reads back as an empty instance of
                // the declared type.
                var dictionary = (IDictionary)_value ?? new Hashtable();
                // Throws NotSupportedException for a dictionary type that does not derive from
                // Dictionary<,>, such as Hashtable.
                var types = ItemTypes(_type);
                _writer.BeginWrite(_key);
                _writer.WriteInt(COUNT_KEY, dictionary.Count);
                int i = 0;
                // Pairs go in enumeration order; the shared index i keeps each KeyN beside its
                // ValueN.
                foreach (DictionaryEntry entry in dictionary)
                {
                    WriteValue(_writer, "Key" + i, types[0], entry.Key);
                    WriteValue(_writer, "Value" + i, types[1], entry.Value);
                    ++i;
                }
                _writer.EndWrite(_key);
            }
            else if (typeof(IList).IsAssignableFrom(_type) && _type != typeof(byte[]))
            {
                // byte[] is left out of this branch so that it reaches WriteBytes as one value. A
                // null list is written with Count 0.
                var list = (IList)_value ?? new object[0];
                var itemType = ItemTypes(_type)[0];
                _writer.BeginWrite(_key);
                _writer.WriteInt(COUNT_KEY, list.Count);
                for (int i = 0; i < list.Count; ++i)
                    WriteValue(_writer, "Item" + i, itemType, list[i]);
                _writer.EndWrite(_key);
            }
            else
            {
                WritePrimitive(_writer, _key, _type, _value);
            }
        }

        private static void WritePrimitive(IDataContextWriter _writer, string _key, Type _type, object _value)
        {
            if (_type.IsEnum)
            {
                // Written by name: renaming an enum member makes older data fail in Enum.Parse
                // when read.
                _writer.WriteString(_key, _value.ToString());
                return;
            }
            if (_type == typeof(byte[]))
            {
                _writer.WriteBytes(_key, (byte[])_value ?? new byte[0]);
                return;
            }
            switch (Type.GetTypeCode(_type))
            {
                case TypeCode.Byte: _writer.WriteByte(_key, (byte)_value); break;
                case TypeCode.SByte: _writer.WriteSByte(_key, (sbyte)_value); break;
                case TypeCode.Int16: _writer.WriteShort(_key, (short)_value); break;
                case TypeCode.UInt16: _writer.WriteUShort(_key, (ushort)_value); break;
                case TypeCode.Int32: _writer.WriteInt(_key, (int)_value); break;
                case TypeCode.UInt32: _writer.WriteUInt(_key, (uint)_value); break;
                case TypeCode.Int64: _writer.WriteLong(_key, (long)_value); break;
                case TypeCode.UInt64: _writer.WriteULong(_key, (ulong)_value); break;
                case TypeCode.Single: _writer.WriteFloat(_key, (float)_value); break;
                case TypeCode.Double: _writer.WriteDouble(_key, (double)_value); break;
                case TypeCode.Boolean: _writer.WriteBool(_key, (bool)_value); break;
                case TypeCode.Char: _writer.WriteChar(_key, (char)_value); break;
                // A null string is written as empty and reads back as empty, not null.
                case TypeCode.String: _writer.WriteString(_key, (string)_value ?? string.Empty); break;
                case TypeCode.Decimal: _writer.WriteDecimal(_key, (decimal)_value); break;
                case TypeCode.DateTime: _writer.WriteDateTime(_key, (DateTime)_value); break;
                // Structs, object-typed fields and other types land here, and the exception stops
                // the write after earlier values were already written.
                default: throw new NotSupportedException("[DataContainerFactory] - A " + _type.FullName + " cannot be written: " + _key);
            }
        }

        #endregion

        #region read

        private static DataContainer ReadContainer(IDataContextReader _reader, string _name, Type _declared, DataContainer _existing)
        {
            _reader.BeginRead(_name);
            var className = _reader.ReadString(CLASS_KEY);
            var version = _reader.ReadUInt(VERSION_KEY);
            if (string.IsNullOrEmpty(className))
            {
                _reader.EndRead(_name);
                return null;
            }

            // An unknown class name falls back to the declared type, so the stored members are
            // read into that type under their names.
            var type = FindType(className) ?? _declared;
            // The passed instance is reused only on an exact class match; otherwise a new one is
            // built (true allows a non-public parameterless constructor), whose constructor
            // already set the defaults that skipped members keep.
            var container = _existing != null && _existing.GetType() == type ? _existing : (DataContainer)Activator.CreateInstance(type, true);
            foreach (var member in DataContainer.MembersOf(type))
            {
                // a member newer than the data was not written: it keeps its default
                if (member.Version > version)
                    continue;
                // Nested containers get no existing instance, so they are always built anew.
                member.Field.SetValue(container, ReadValue(_reader, member.Name, member.Field.FieldType));
            }
            _reader.EndRead(_name);

            var attribute = type.GetCustomAttribute<DataClassAttribute>(false);
            // The members were still read, keeping the reader in step, but the result is dropped:
            // with MinVersion 2 and stored version 1, a fresh default instance is returned, and
            // Deserialize then puts it in _data.
            if (attribute != null && version < attribute.MinVersion)
                return (DataContainer)Activator.CreateInstance(type, true);

            // Runs the completion hook again, now over the values read back.
            container.PostRead();
            return container;
        }

        private static object ReadValue(IDataContextReader _reader, string _key, Type _type)
        {
            if (typeof(DataContainer).IsAssignableFrom(_type))
                return ReadContainer(_reader, _key, _type, null);

            if (typeof(ICryptedData).IsAssignableFrom(_type))
            {
                var crypted = Activator.CreateInstance(_type);
                _reader.BeginRead(_key);
                foreach (var field in CryptedFields(_type))
                    field.SetValue(crypted, ReadValue(_reader, field.Name, field.FieldType));
                _reader.EndRead(_key);
                return crypted;
            }

            if (typeof(IDictionary).IsAssignableFrom(_type))
            {
                // A later pair with an equal key overwrites the earlier one through the indexer.
                var dictionary = (IDictionary)Activator.CreateInstance(_type);
                var types = ItemTypes(_type);
                _reader.BeginRead(_key);
                // A count of zero or below reads no pairs.
                int count = _reader.ReadInt(COUNT_KEY);
                for (int i = 0; i < count; ++i)
                {
                    var key = ReadValue(_reader, "Key" + i, types[0]);
                    dictionary[key] = ReadValue(_reader, "Value" + i, types[1]);
                }
                _reader.EndRead(_key);
                return dictionary;
            }

            if (typeof(IList).IsAssignableFrom(_type) && _type != typeof(byte[]))
            {
                var itemType = ItemTypes(_type)[0];
                _reader.BeginRead(_key);
                int count = _reader.ReadInt(COUNT_KEY);
                // Items are gathered first so that one loop serves arrays, built at the exact
                // count, and lists, filled through Add on a new instance.
                var items = new ArrayList();
                for (int i = 0; i < count; ++i)
                    items.Add(ReadValue(_reader, "Item" + i, itemType));
                _reader.EndRead(_key);

                if (_type.IsArray)
                {
                    var array = Array.CreateInstance(itemType, count);
                    items.CopyTo(array);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(_type);
                foreach (var item in items)
                    list.Add(item);
                return list;
            }

            return ReadPrimitive(_reader, _key, _type);
        }

        private static object ReadPrimitive(IDataContextReader _reader, string _key, Type _type)
        {
            if (_type.IsEnum)
                return Enum.Parse(_type, _reader.ReadString(_key));
            if (_type == typeof(byte[]))
                return _reader.ReadBytes(_key);
            switch (Type.GetTypeCode(_type))
            {
                case TypeCode.Byte: return _reader.ReadByte(_key);
                case TypeCode.SByte: return _reader.ReadSByte(_key);
                case TypeCode.Int16: return _reader.ReadShort(_key);
                case TypeCode.UInt16: return _reader.ReadUShort(_key);
                case TypeCode.Int32: return _reader.ReadInt(_key);
                case TypeCode.UInt32: return _reader.ReadUInt(_key);
                case TypeCode.Int64: return _reader.ReadLong(_key);
                case TypeCode.UInt64: return _reader.ReadULong(_key);
                case TypeCode.Single: return _reader.ReadFloat(_key);
                case TypeCode.Double: return _reader.ReadDouble(_key);
                case TypeCode.Boolean: return _reader.ReadBool(_key);
                case TypeCode.Char: return _reader.ReadChar(_key);
                case TypeCode.String: return _reader.ReadString(_key);
                case TypeCode.Decimal: return _reader.ReadDecimal(_key);
                case TypeCode.DateTime: return _reader.ReadDateTime(_key);
                default: throw new NotSupportedException("[DataContainerFactory] - A " + _type.FullName + " cannot be read: " + _key);
            }
        }

        #endregion

        #region helpers

        private static readonly ConcurrentDictionary<string, Type> s_types = new ConcurrentDictionary<string, Type>();

        private static Type FindType(string _fullName)
        {
            // Type.GetType with a bare full name searches only a few assemblies, hence the scan of
            // every loaded one. The result is cached even when null, so a class not found once
            // stays unfound for the process.
            return s_types.GetOrAdd(_fullName, _name => Type.GetType(_name) ?? AppDomain.CurrentDomain.GetAssemblies()
                .Select(_assembly => _assembly.GetType(_name))
                .FirstOrDefault(_type => _type != null));
        }

        private static uint VersionOf(Type _type)
        {
            var attribute = _type.GetCustomAttribute<DataClassAttribute>(false);
            return attribute == null ? 0u : attribute.Version;
        }

        /// <summary>
        /// The key and value types of a dictionary, or the item type of a list or an array
        /// </summary>
        private static Type[] ItemTypes(Type _type)
        {
            if (_type.IsArray)
                return new[] { _type.GetElementType() };
            for (var t = _type; t != null; t = t.BaseType)
            {
                // Walking the base types lets DataContainerList<int> resolve through List<int> to
                // {int}, and DataContainerDictionary<string, int> to {string, int}.
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(List<>)))
                    return t.GetGenericArguments();
            }
            throw new NotSupportedException("[DataContainerFactory] - A " + _type.FullName + " is neither a List nor a Dictionary");
        }

        /// <summary>
        /// What a tamper-evident value keeps: its own fields, whatever their access
        /// </summary>
        private static FieldInfo[] CryptedFields(Type _type)
        {
            // Sorted by metadata token so that write and read visit the fields in the same order.
            // Without DeclaredOnly, inherited public and protected fields are included, but
            // private fields of base classes are not.
            return _type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .OrderBy(_field => _field.MetadataToken)
                        .ToArray();
        }

        #endregion
    }
}
