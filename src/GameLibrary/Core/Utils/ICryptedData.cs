/*
 * Holds the helpers that encrypted value types build on. A value is written as a type-code byte
 * plus its payload, then XOR-ed with a key stream of SHA-256 hashes seeded by the application
 * identifier, and read back the reverse way. Derived classes expose the value as StringValue and
 * can report tampering through RaiseOnHacked.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GameLibrary.Core.App;

namespace GameLibrary.Core.Utils
{
    /// <summary>
    /// Base of the tamper-evident values: the value is kept encrypted, with a hash of the encrypted bytes.
    /// The key stream comes from the application's identifier (Application.identifier), a setting of the
    /// game; RaiseOnHacked tells the game manager that a value was found changed
    /// </summary>
    [Serializable]
    public abstract class ICryptedData
    {
        public abstract string StringValue { get; set; }

        protected byte[] Encrypt(byte[] _data)
        {
            var stream = KeyStream(_data.Length);
            // Each byte is XOR-ed with the key byte at the same index, and the key stream is
            // exactly as long as the data.
            return _data.Select((_byte, _i) => (byte)(_byte ^ stream[_i])).ToArray();
        }

        protected byte[] Decrypt(byte[] _data)
        {
            // XOR-ing twice with the same stream restores the input, so decryption is the same
            // operation.
            return Encrypt(_data);
        }

        /// <summary>
        /// The value's type code, then the value
        /// </summary>
        protected byte[] ObjectToByteArray(object _value)
        {
            var output = new MemoryStream();
            var writer = new BinaryWriter(output);
            var code = Convert.GetTypeCode(_value);
            // The type code goes first so ByteArrayToObject knows how to read the rest; both
            // methods must keep the same cases in the same order.
            writer.Write((byte)code);
            switch (code)
            {
                case TypeCode.Boolean: writer.Write((bool)_value); break;
                case TypeCode.Char: writer.Write((char)_value); break;
                case TypeCode.Single: writer.Write((float)_value); break;
                case TypeCode.Double: writer.Write((double)_value); break;
                case TypeCode.Decimal: writer.Write((decimal)_value); break;
                case TypeCode.DateTime: writer.Write(((DateTime)_value).ToBinary()); break;
                case TypeCode.UInt64: writer.Write((ulong)_value); break;
                // Types not listed above, such as Int32 or Byte, are widened to an 8-byte long, so
                // an int takes 1 + 8 = 9 bytes. UInt64 has its own case because Convert.ToInt64
                // throws for values above long.MaxValue.
                default: writer.Write(Convert.ToInt64(_value)); break;
            }
            writer.Flush();
            return output.ToArray();
        }

        protected object ByteArrayToObject(byte[] _bytes)
        {
            var reader = new BinaryReader(new MemoryStream(_bytes));
            var code = (TypeCode)reader.ReadByte();
            switch (code)
            {
                case TypeCode.Boolean: return reader.ReadBoolean();
                case TypeCode.Char: return reader.ReadChar();
                case TypeCode.Single: return reader.ReadSingle();
                case TypeCode.Double: return reader.ReadDouble();
                case TypeCode.Decimal: return reader.ReadDecimal();
                case TypeCode.DateTime: return DateTime.FromBinary(reader.ReadInt64());
                case TypeCode.UInt64: return reader.ReadUInt64();
                // The long is converted back to the recorded type, so a stored Int32 comes back as
                // a boxed int.
                default: return Convert.ChangeType(reader.ReadInt64(), code);
            }
        }

        protected void RaiseOnHacked()
        {
            // IsInstanceValid looks the GameApp up first, so nothing is raised when none exists.
            if (GameApp.IsInstanceValid)
                GameApp.Instance.OnHacked();
        }

        private static byte[] KeyStream(int _length)
        {
            var seed = Encoding.UTF8.GetBytes(UnityEngine.Application.identifier);
            var stream = new byte[_length];
            using (var sha = SHA256.Create())
            {
                for (int block = 0; block * 32 < _length; ++block)
                {
                    // Block i hashes the seed followed by the four bytes of i. Each hash gives 32
                    // key bytes and the last block is copied only in part; for example, 40 bytes
                    // use all of block 0 and 8 bytes of block 1.
                    var hash = sha.ComputeHash(seed.Concat(BitConverter.GetBytes(block)).ToArray());
                    Array.Copy(hash, 0, stream, block * 32, Math.Min(32, _length - block * 32));
                }
            }
            return stream;
        }
    }
}
