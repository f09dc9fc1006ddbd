/*
 * Reads and writes values on a Stream through BinaryReader and BinaryWriter. Keys and nesting
 * names are ignored, so values are stored only in call order, and a reader must make the same
 * typed calls in the same order as the writer did. Strings carry the BinaryWriter length prefix,
 * byte arrays an Int32 length, and DateTime values their Int64 ToBinary form. Closing releases the
 * stream only when the context was built with closeStream set to true.
 */
using GameLibrary.Core.Data.Serialization.Implementation;
using System.IO;
using UnityEngine;

namespace GameLibrary.Serializers.FileSystem.Data.Serialization.BinaryStream
{
    public class ContextReader : DataContextReader
    {
        #region Fields

        private readonly bool m_closeStream;
        private readonly Stream m_buffer;
        private readonly BinaryReader m_reader = null;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Throws InvalidOperationException if the stream cannot be read, so a context always has a
        /// reader.
        /// </summary>
        public ContextReader(Stream _buffer, int _nestedChilds, bool _closeStream) : base(_nestedChilds)
        {
            m_buffer = _buffer;
            m_closeStream = _closeStream;

            if (_buffer.CanRead)
            {
                m_reader = new BinaryReader(m_buffer);
            }
            else
            {
                throw new System.InvalidOperationException("[BinaryStreamDataContext] - Constructor: Can read from the buffer");
            }
        }

        #endregion Constructor

        #region IDataContext

        /// <summary>
        /// Reports no random access, even though Position can still be set directly on the stream.
        /// </summary>
        public override bool SupportRandomAccess { get => false; }

        /// <summary>
        /// Valid only when the stream is not empty. Length throws NotSupportedException on streams
        /// that cannot seek.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return m_buffer.Length > 0;
            }
        }

        public override bool CanBeClosed => true;

        public override long Position
        {
            get
            {
                return m_buffer.Position;
            }
            set
            {
                m_buffer.Position = value;
            }
        }

        #endregion IDataContext

        #region IDataContextImpl Overrides 

        /// <summary>
        /// The token is a length-prefixed string; the header and master versions are 4-byte
        /// unsigned integers. These reads must follow the same order as the writer's header calls.
        /// </summary>
        protected override string ReadHeaderTokenImpl()
        {
            return m_reader.ReadString();
        }

        protected override uint ReadHeaderVersionImpl()
        {
            return m_reader.ReadUInt32();
        }

        protected override uint ReadMasterVersionImpl()
        {
            return m_reader.ReadUInt32();
        }

        /// <summary>
        /// No markers are stored for nesting, so Begin and End have nothing to read.
        /// </summary>
        protected override void BeginReadImpl(string _nameInParent)
        {
        }

        protected override void EndReadImpl(string _nameInParent)
        {
        }

        /// <summary>
        /// When the flag is false, neither the reader nor the stream is closed, and the caller
        /// keeps ownership of the stream.
        /// </summary>
        protected override void CloseImp()
        {
            if (m_closeStream)
            {
                m_reader.Close();
                m_buffer.Close();
            }
        }

        protected override byte ReadByteImp(string _key)
        {
            return m_reader.ReadByte();
        }

        /// <summary>
        /// Reads the Int32 length written by WriteBytesImp, then that many bytes. For example,
        /// [1,2,3] takes 4 + 3 = 7 bytes. At end of stream ReadBytes can return fewer bytes than
        /// the length.
        /// </summary>
        protected override byte[] ReadBytesImp(string _key)
        {
            int length = m_reader.ReadInt32();
            return m_reader.ReadBytes(length);
        }

        protected override sbyte ReadSByteImp(string _key)
        {
            return m_reader.ReadSByte();
        }

        protected override short ReadShortImp(string _key)
        {
            return m_reader.ReadInt16();
        }

        protected override ushort ReadUShortImp(string _key)
        {
            return m_reader.ReadUInt16();
        }

        protected override int ReadIntImp(string _key)
        {
            return m_reader.ReadInt32();
        }

        protected override uint ReadUIntImp(string _key)
        {
            return m_reader.ReadUInt32();
        }

        protected override long ReadLongImp(string _key)
        {
            return m_reader.ReadInt64();
        }

        protected override ulong ReadULongImp(string _key)
        {
            return m_reader.ReadUInt64();
        }
        
        protected override float ReadFloatImp(string _key)
        {
            return m_reader.ReadSingle();
        }

        protected override double ReadDoubleImp(string _key)
        {
            return m_reader.ReadDouble();
        }

        protected override bool ReadBoolImp(string _key)
        {
            return m_reader.ReadBoolean();
        }

        protected override char ReadCharImp(string _key)
        {
            return m_reader.ReadChar();
        }

        protected override string ReadStringImp(string _key)
        {
            return m_reader.ReadString();
        }

        protected override decimal ReadDecimalImp(string _key)
        {
            return m_reader.ReadDecimal();
        }

        /// <summary>
        /// The Int64 from ToBinary is turned back into a DateTime, keeping its Kind.
        /// </summary>
        protected override System.DateTime ReadDateTimeImp(string _key)
        {
            return System.DateTime.FromBinary(m_reader.ReadInt64());
        }

        #endregion IDataContextImpl Overrides 
    }

    public class ContextWriter : DataContextWriter
    {

        #region Fields

        private readonly bool m_closeStream;
        private readonly Stream m_buffer;
        private readonly BinaryWriter m_writer = null;

        #endregion Fields

        #region Constructor
        /// <summary>
        /// Throws InvalidOperationException if the stream cannot be written to.
        /// </summary>
        public ContextWriter(Stream _buffer, int _nestedChilds, bool _closeStream) : base(_nestedChilds)
        {
            m_closeStream = _closeStream;
            m_buffer = _buffer;

            if (_buffer.CanWrite)
            {
                m_writer = new BinaryWriter(m_buffer);
            }
            else
            {
                throw new System.InvalidOperationException("[BinaryStreamDataContext] - Constructor: Can write to the buffer");
            }
        }

        #endregion Constructor

        #region IDataContext

        public override bool SupportRandomAccess { get => false; }

        /// <summary>
        /// A fresh, empty stream is reported invalid until some data reaches it.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return m_buffer.Length > 0;
            }
        }

        public override bool CanBeClosed => true;

        public override long Position
        {
            get
            {
                return m_buffer.Position;
            }
            set
            {
                m_buffer.Position = value;
            }
        }

        #endregion IDataContext

        #region IDataContextImpl Overrides 

        /// <summary>
        /// Pushes any buffered writer data to the stream. CloseImp does not flush when closeStream
        /// is false, so callers keeping the stream should call Flush first.
        /// </summary>
        public override void Flush()
        {
            m_writer.Flush();
        }

        /// <summary>
        /// The header is written as a string token followed by two UInt32 values, matching the
        /// reader's header reads.
        /// </summary>
        protected override void WriteHeaderTokenImpl(string _token)
        {
            m_writer.Write(_token);
        }

        protected override void WriteHeaderVersionImpl(uint _version)
        {
            m_writer.Write(_version);
        }

        protected override void WriteMasterVersionImpl(uint _masterVersion)
        {
            m_writer.Write(_masterVersion);
        }

        protected override void BeginWriteImpl(string _nameInParent)
        {
        }

        protected override void EndWriteImpl(string _nameInParent)
        {
        }

        /// <summary>
        /// Closing the BinaryWriter also closes the stream under it.
        /// </summary>
        protected override void CloseImp()
        {
            if (m_closeStream)
            {
                m_writer.Close();
                m_buffer.Close();
            }
        }

        protected override void WriteByteImp(string _key, byte _value)
        {
            m_writer.Write(_value);
        }

        /// <summary>
        /// Writes the length first so ReadBytesImp knows how many bytes follow.
        /// </summary>
        protected override void WriteBytesImp(string _key, byte[] _value)
        {
            m_writer.Write(_value.Length);
            m_writer.Write(_value);
        }

        protected override void WriteSByteImp(string _key, sbyte _value)
        {
            m_writer.Write(_value);
        }

        protected override void WriteShortImp(string _key, short _value)
        {
            m_writer.Write(_value);
        }

        protected override void WriteUShortImp(string _key, ushort _value)
        {
            m_writer.Write(_value);
        }

        protected override void WriteIntImp(string _key, int _value)
        {
            m_writer.Write(_value);
        }

        protected override void WriteUIntImp(string _key, uint _value)
        {
            m_writer.Write(_value);
        }

        protected override void WriteLongImp(string _key, long _value)
        {
            m_writer.Write(_value);
        }

        protected override void WriteULongImp(string _key, ulong _value)
        {
            m_writer.Write(_value);
        }

        protected override void WriteFloatImp(string _key, float _value)
        {
            m_writer.Write(_value);
        }

        protected override void WriteDoubleImp(string _key, double _value)
        {
            m_writer.Write(_value);
        }

        protected override void WriteBoolImp(string _key, bool _value)
        {
            m_writer.Write(_value);
        }

        /// <summary>
        /// The char is encoded with the writer's encoding, which the reader's ReadChar must match.
        /// </summary>
        protected override void WriteCharImp(string _key, char _value)
        {
            m_writer.Write(_value);
        }

        /// <summary>
        /// BinaryWriter adds a length prefix and throws ArgumentNullException for a null string.
        /// </summary>
        protected override void WriteStringImp(string _key, string _value)
        {
            m_writer.Write(_value);
        }

        protected override void WriteDecimalImp(string _key, decimal _value)
        {
            m_writer.Write(_value);
        }

        /// <summary>
        /// Stored as the Int64 from ToBinary, which ReadDateTimeImp reverses with FromBinary.
        /// </summary>
        protected override void WriteDateTimeImp(string _key, System.DateTime _value)
        {
            m_writer.Write(_value.ToBinary());
        }

        #endregion IDataContextImpl Overrides 
    }
}
