/*
 * Addon data type for the dual serializer. It adds no members to SerializerAddonData and only
 * carries its DataClass name.
 */
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Data.Attributes;

namespace GameLibrary.Serializers.Dual.Addons.Data
{
    [DataClass("Dual Addon Data", 0, 0)]
    public sealed class DualAddonData : SerializerAddonData
    {
        public DualAddonData()
        {

        }
    }
} // GameLibrary.Serializers.Dual.Addons.Data
