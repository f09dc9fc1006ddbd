using System;

namespace GameLibrary.Core.Data.Attributes
{
    /// <summary>
    /// Names a data container class in the serialized data
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DataClassAttribute : Attribute
    {
        public string Name { get; private set; }

        public DataClassAttribute(string _name)
        {
            Name = _name;
        }
    }
}
