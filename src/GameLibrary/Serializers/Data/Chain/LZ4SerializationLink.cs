/*
 * Serialization chain link that compresses with LZ4. Its flags mark it for compression only, not
 * for base64 or cryptography. PrepareToSave is empty because the link keeps no state.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Serialization.Chain;
using LZ4;
using System.IO;
using System.IO.Compression;

namespace GameLibrary.Serializers.Data.Chain
{
    [DataClass("SERIALIZATION LINK LZ4", 0, 0)]
    public sealed class LZ4SerializationLink : StreamBasedSerializationLink
    {
        public LZ4SerializationLink()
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
            // Compress is used when serializing and Decompress when reading. The remaining
            // constructor arguments are false and 1024 * 1024, which is 1,048,576.
            return new LZ4Stream(stream, toSerialize ? LZ4StreamMode.Compress : LZ4StreamMode.Decompress, false, 1024 * 1024);            
        }
    }
}
