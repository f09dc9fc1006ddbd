using System;

namespace GameLibrary.Core.Data.Serialization.Conflict
{
    /// <summary>
    /// One side of a save that two serializers keep: which serializer, with what capabilities, and when
    /// its data was last written
    /// </summary>
    public class ConflictData
    {
        public DateTime LastUpdated { get; set; }
        public string SerializerName { get; set; }
        public string DefaultContext { get; set; }
        public bool UseSerializer { get; set; }
        public DataSerializerCapa Capa { get; set; }
    }
}
