/*
 * Wraps a chained serialization payload in Base64 text. Serializing turns the input bytes into a
 * Base64 string stored with a length prefix, and deserializing reads that string back and decodes
 * it, so both methods depend on the same BinaryWriter string format.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Serialization.Chain;
using System;
using System.IO;

namespace GameLibrary.Serializers.Data.Chain
{
    [DataClass("SERIALIZATION LINK Base64")]
    public sealed class Base64SerializationLink : SerializationLink
    {
        #region CONSTRUCTOR

        public Base64SerializationLink() : base()
        { }

        #endregion

        #region PROPERTIES

        public override bool UseInBase64Enconde { get { return true; } }

        public override bool UseInCompression { get { return false; } }

        public override bool UseInCryptography { get { return false; } }

        #endregion

        #region METHODS

        public override void PrepareToSave()
        {
        }

        protected override bool DeserializeImp(byte[] inData, out byte[] outData)
        {
            var input = new MemoryStream(inData);
            // Expects the length-prefixed string that SerializeImp produces; other input does not
            // decode as Base64.
            outData = Convert.FromBase64String(new BinaryReader(input).ReadString());

            return true;
        }

        protected override bool SerializeImp(byte[] inData, out byte[] outData)
        {
            var output = new MemoryStream();
            // BinaryWriter.Write(string) puts the byte length in front of the text. For input
            // bytes {1,2,3} the text is "AQID", so the output is 5 bytes: one length byte and four
            // characters.
            new BinaryWriter(output).Write(Convert.ToBase64String(inData));
            output.Position = 0;
            output.Flush();

            outData = new BinaryReader(output).ReadBytes((int)output.Length);
            return true;
        }
        #endregion
    }
}
