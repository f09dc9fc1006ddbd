using GameLibrary.Core.Data.Serialization.Interfaces;

namespace GameLibrary.Core.Data.Serialization.Chain
{
    /// <summary>
    /// One step of the chain a serializer's bytes pass through: compression, cryptography or text encoding
    /// </summary>
    public abstract class SerializationLink : DataContainer, ISerializationLink
    {
        protected SerializationLink()
        {
        }

        public abstract bool UseInBase64Enconde { get; }
        public abstract bool UseInCompression { get; }
        public abstract bool UseInCryptography { get; }

        /// <summary>
        /// Called before each save, ahead of Serialize
        /// </summary>
        public abstract void PrepareToSave();

        public bool Serialize(byte[] inData, out byte[] outData)
        {
            return SerializeImp(inData, out outData);
        }

        public bool Deserialize(byte[] inData, out byte[] outData)
        {
            return DeserializeImp(inData, out outData);
        }

        protected abstract bool SerializeImp(byte[] inData, out byte[] outData);
        protected abstract bool DeserializeImp(byte[] inData, out byte[] outData);
    }
}
