using System;

namespace GameLibrary.Core.Data.Attributes
{
    /// <summary>
    /// Marks a field of a data container as a value written under its name. Version is the class version
    /// that brought the field: data of an older version does not hold it, and the field keeps its default
    /// value. The flags, the extra value and the description of the long form are the editor's: the
    /// serializer does not use them
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DataAttribute : Attribute
    {
        public string Name { get; private set; }
        public uint Version { get; private set; }
        public object DefaultValue { get; private set; }
        public string Description { get; private set; }

        public DataAttribute(string name, uint version = 0, object defaultValue = null, bool flagA = false, object extra = null, bool flagB = false, bool flagC = false, string description = "")
        {
            Name = name;
            Version = version;
            DefaultValue = defaultValue;
            Description = description;
        }
    }
}
