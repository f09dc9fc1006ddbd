/*
 * Capability set for the binary stream serializer. It passes false and true to the base
 * DataSerializerCapa constructor.
 */
using GameLibrary.Core.Data.Serialization;
using GameLibrary.Core.Utils;

namespace GameLibrary.Serializers.FileSystem.Data.Serialization.BinaryStream
{
    public sealed class BinaryStreamDataSerializerCapa : DataSerializerCapa
    {
        public BinaryStreamDataSerializerCapa() : base(false, true)
        {
        }
    }
}
