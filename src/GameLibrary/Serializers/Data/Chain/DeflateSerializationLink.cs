/*
 * Serialization chain link that compresses with raw Deflate. Its flags mark it for compression
 * only, not for base64 or cryptography. PrepareToSave is empty because the link keeps no state.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Serialization.Chain;
using System.IO;
using System.IO.Compression;

namespace GameLibrary.Serializers.Data.Chain
{
    [DataClass("SERIALIZATION LINK Deflate", 0, 0)]
    public sealed class DeflateSerializationLink : StreamBasedSerializationLink
    {
        public DeflateSerializationLink()
        {
        }
        
        public override bool UseInBase64Enconde
        {
            get
            {
                return false;
            }
        }
        public override bool UseInCompression
        {
            get
            {
                return true;
            }
        }
        public override bool UseInCryptography
        {
            get
            {
                return false;
            }
        }

        public override void PrepareToSave()
        {            
        }
        protected override Stream GetStreamImpl(MemoryStream stream, bool toSerialize)
        {
            // DeflateStream is built without leaveOpen, so disposing it also disposes the wrapped
            // MemoryStream. The toSerialize flag picks Compress for writing and Decompress for
            // reading.
            return new DeflateStream(stream, toSerialize ? CompressionMode.Compress : CompressionMode.Decompress);
        }
    }
}
