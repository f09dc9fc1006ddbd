using GameLibrary.Core.Data.Serialization.Interfaces;

namespace GameLibrary.Core.Data.Serialization
{
    /// <summary>
    /// What a serializer can do, and the chain of links its bytes pass through
    /// </summary>
    public class DataSerializerCapa
    {
        public ISerializationLink[] ChainData;
        public bool IsMultiContextEnabled;
    }
}
