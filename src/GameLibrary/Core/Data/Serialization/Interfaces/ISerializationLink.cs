/*
 * Transforms a byte array in either direction and returns whether it succeeded, with the result
 * passed back through the out parameter.
 */
namespace GameLibrary.Core.Data.Serialization.Interfaces
{
    public interface ISerializationLink
    {
        bool Deserialize(byte[] inData, out byte[] outData);
        bool Serialize(byte[] inData, out byte[] outData);
    }
}
