using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Utils;

namespace GameLibrary.Core.Data
{
    /// <summary>
    /// The root of the game's data model: its [Data] fields and [Child] fields are what a serializer
    /// writes and reads. A new container takes the declared defaults of its [Data] fields and empty
    /// lists and dictionaries for its [Child] collections; then DefaultPostInitWithPropertiesCustom
    /// completes it, and does so again after its values are read back.
    /// </summary>
    public class DataContainer
    {
        #region members

        /// <summary>
        /// A field the serializer writes: a [Data] value or a [Child]
        /// </summary>
        internal sealed class Member
        {
            public FieldInfo Field;
            public string Name;
            public uint Version;
            public bool IsChild;
            public object DefaultValue;
        }

        private static readonly ConcurrentDictionary<Type, Member[]> s_members = new ConcurrentDictionary<Type, Member[]>();

        /// <summary>
        /// The members of a container class, those of its bases first, each class's in declaration order
        /// </summary>
        internal static Member[] MembersOf(Type _type)
        {
            return s_members.GetOrAdd(_type, _t =>
            {
                var hierarchy = new List<Type>();
                for (var t = _t; t != null && t != typeof(DataContainer); t = t.BaseType)
                    hierarchy.Insert(0, t);

                var members = new List<Member>();
                foreach (var type in hierarchy)
                {
                    var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                     .OrderBy(_field => _field.MetadataToken);
                    foreach (var field in fields)
                    {
                        var data = field.GetCustomAttribute<DataAttribute>();
                        var child = field.GetCustomAttribute<ChildAttribute>();
                        if (data != null)
                            members.Add(new Member { Field = field, Name = data.Name, Version = data.Version, DefaultValue = data.DefaultValue });
                        else if (child != null)
                            members.Add(new Member { Field = field, Name = child.Name, Version = child.Version, IsChild = true });
                    }
                }
                return members.ToArray();
            });
        }

        #endregion

        #region constructors

        public DataContainer()
        {
            foreach (var member in MembersOf(GetType()))
            {
                var type = member.Field.FieldType;
                if (member.DefaultValue != null)
                    member.Field.SetValue(this, ConvertDefault(member.DefaultValue, type));
                else if (member.Field.GetValue(this) == null && (typeof(ICryptedData).IsAssignableFrom(type) || IsCollection(type)))
                    member.Field.SetValue(this, Activator.CreateInstance(type));
            }

            DefaultPostInitWithPropertiesCustom();
        }

        #endregion

        #region hooks

        /// <summary>
        /// Completes a container once its values are set: on a new one, and again after a read
        /// </summary>
        protected virtual void DefaultPostInitWithPropertiesCustom()
        {
        }

        internal void PostRead()
        {
            DefaultPostInitWithPropertiesCustom();
        }

        #endregion

        #region helpers

        internal static bool IsCollection(Type _type)
        {
            return !_type.IsArray && (typeof(IList).IsAssignableFrom(_type) || typeof(IDictionary).IsAssignableFrom(_type));
        }

        private static object ConvertDefault(object _value, Type _type)
        {
            if (typeof(ICryptedData).IsAssignableFrom(_type))
            {
                var crypted = (ICryptedData)Activator.CreateInstance(_type);
                crypted.StringValue = Convert.ToString(_value, CultureInfo.InvariantCulture);
                return crypted;
            }
            if (_type.IsEnum)
                return Enum.ToObject(_type, _value);
            if (_type.IsInstanceOfType(_value))
                return _value;
            return Convert.ChangeType(_value, _type, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
