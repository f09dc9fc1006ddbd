using System;

namespace GameLibrary.Core.Data.Attributes
{
    /// <summary>
    /// Marks a field of a data container as serialized data, under its name
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DataAttribute : Attribute
    {
        public string Name { get; private set; }

        public DataAttribute(string name)
        {
            Name = name;
        }
    }
}
