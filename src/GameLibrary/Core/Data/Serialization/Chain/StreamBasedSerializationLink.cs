using System.IO;

namespace GameLibrary.Core.Data.Serialization.Chain
{
    /// <summary>
    /// A link whose work is done by a stream wrapped around a memory stream: written through on save,
    /// read through on load
    /// </summary>
    public abstract class StreamBasedSerializationLink : SerializationLink
    {
        protected abstract Stream GetStreamImpl(MemoryStream stream, bool toSerialize);

        protected override bool SerializeImp(byte[] inData, out byte[] outData)
        {
            var output = new MemoryStream();
            using (var stream = GetStreamImpl(output, true))
            {
                stream.Write(inData, 0, inData.Length);
            }
            outData = output.ToArray();
            return true;
        }

        protected override bool DeserializeImp(byte[] inData, out byte[] outData)
        {
            var output = new MemoryStream();
            using (var stream = GetStreamImpl(new MemoryStream(inData), false))
            {
                stream.CopyTo(output);
            }
            outData = output.ToArray();
            return true;
        }
    }
}
