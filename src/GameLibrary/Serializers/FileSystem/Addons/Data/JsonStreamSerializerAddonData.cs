/*
 * Provides an empty, attribute-tagged addon data record that the JSON serializer backend hands out
 * as its per-addon data.
 */
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Data.Attributes;

namespace GameLibrary.Serializers.FileSystem.Addons.Data
{

    #region CLASSES

    [DataClass("JSon Serializer Addon Data")]
    public sealed class JsonStreamSerializerAddonData : SerializerAddonData
    {
        #region CONSTRUCTOR

        public JsonStreamSerializerAddonData() : base()
        { }

        #endregion
    }

    #endregion

}
