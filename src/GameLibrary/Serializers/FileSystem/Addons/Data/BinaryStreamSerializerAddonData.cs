/*
 * Addon data type for the binary stream serializer, with no members of its own beyond the base
 * type.
 */
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Data.Attributes;

namespace GameLibrary.Serializers.FileSystem.Addons.Data
{
    [DataClass("Binary Stream Serializer Addon Data", 0, 0)]
    public sealed class BinaryStreamSerializerAddonData : SerializerAddonData
    {
    }
}
