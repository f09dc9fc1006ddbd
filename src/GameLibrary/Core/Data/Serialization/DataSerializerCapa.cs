using GameLibrary.Core.Data.Serialization.Interfaces;

namespace GameLibrary.Core.Data.Serialization
{
    /// <summary>
    /// What a serializer can do, and the chain of links its bytes pass through on their way to and
    /// from the storage
    /// </summary>
    public class DataSerializerCapa
    {
        public DataSerializerCapa(bool _supportRandomAccess, bool _isMultiContextEnabled)
        {
            SupportRandomAccess = _supportRandomAccess;
            IsMultiContextEnabled = _isMultiContextEnabled;
            ChainData = new ISerializationLink[0];
        }

        public bool SupportRandomAccess { get; private set; }
        public bool IsMultiContextEnabled { get; set; }
        public ISerializationLink[] ChainData { get; set; }
    }
}
