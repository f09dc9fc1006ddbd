using System;

namespace GameLibrary.Core.Data.Attributes
{
    /// <summary>
    /// Names a data container class and gives the version its data is written with (the last argument:
    /// a member brought by a later version names it). Data written with a version older than MinVersion
    /// is not read back: the container keeps its defaults
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DataClassAttribute : Attribute
    {
        public string Name { get; private set; }
        public uint Version { get; private set; }
        public uint MinVersion { get; private set; }

        public DataClassAttribute(string name, uint minVersion = 0, uint version = 0)
        {
            Name = name;
            Version = version;
            MinVersion = minVersion;
        }
    }
}
