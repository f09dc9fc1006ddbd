using System;

namespace GameLibrary.Core.Data.Attributes
{
    /// <summary>
    /// Marks a field holding a child data container, or a list or dictionary of values or containers,
    /// written under its name. Version as for DataAttribute; the flags and the description of the long
    /// form are the editor's: the serializer does not use them
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ChildAttribute : Attribute
    {
        public string Name { get; private set; }
        public uint Version { get; private set; }
        public string Description { get; private set; }

        public ChildAttribute(string name, uint version = 0, bool flagA = false, bool flagB = false, bool flagC = false, bool flagD = false, bool flagE = false, bool flagF = false, string description = "")
        {
            Name = name;
            Version = version;
            Description = description;
        }
    }
}
