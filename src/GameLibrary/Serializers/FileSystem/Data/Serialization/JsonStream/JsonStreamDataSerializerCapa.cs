/*
 * Defines the capability descriptor used by the JSON serializers and their addon, built by passing
 * two fixed flags to its base.
 */
using GameLibrary.Core.Data.Serialization;

namespace GameLibrary.Serializers.FileSystem.Data.Serialization.JsonStream
{
    #region CLASSES

    public sealed class JsonStreamDataSerializerCapa : DataSerializerCapa
    {
        #region CONSTRUCTOR

        public JsonStreamDataSerializerCapa() : base(false, true)
        { }

        #endregion
    }

    #endregion

}
