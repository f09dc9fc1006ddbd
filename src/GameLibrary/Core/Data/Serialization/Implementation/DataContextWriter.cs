/*
 * Base for contexts that write one block of save data. Each public write forwards to an abstract
 * method with an Imp suffix, which a format implements. WriteMasterHeader puts a fixed token and
 * two version numbers ahead of the data, and DataContextReader.ReadMasterHeader checks them in the
 * same order. Close runs the format's CloseImp once and then the OnClosed callback, which
 * DataSerializerImpl sets on chained contexts to pass the finished bytes through its links and
 * into the file.
 */
using System;
using GameLibrary.Core.Data.Serialization.Interfaces;

namespace GameLibrary.Core.Data.Serialization.Implementation
{
    /// <summary>
    /// The template behind every context a serializer writes to: the public writes hand on to the
    /// format's implementation
    /// </summary>
    public abstract class DataContextWriter : IDataContextWriter
    {
        #region constants

        /// <summary>
        /// The reader compares its stored token with this string exactly, so changing it makes
        /// every earlier save fail the header check.
        /// </summary>
        internal const string HEADER_TOKEN = "GameLibrary Data";
        /// <summary>
        /// Readers reject data whose stored version is greater than their own. Raising either
        /// number makes new saves unreadable by builds still at the lower value, while older saves
        /// stay readable.
        /// </summary>
        internal const uint HEADER_VERSION = 1;
        internal const uint MASTER_VERSION = 1;

        #endregion

        #region private members

        /// <summary>
        /// The number of contexts the serializer held before this one was created, passed in by
        /// DataSerializerImpl.CreateContext.
        /// </summary>
        protected readonly int m_nestedChilds;
        private bool m_closed;

        /// <summary>
        /// Run once the context is closed: the serializer passes the written bytes through its chain
        /// </summary>
        internal Action OnClosed;

        #endregion

        #region constructors

        protected DataContextWriter()
            : this(0)
        {
        }

        protected DataContextWriter(int nestedChilds)
        {
            m_nestedChilds = nestedChilds;
        }

        #endregion

        #region IDataContext

        public abstract bool SupportRandomAccess { get; }
        public abstract bool IsValid { get; }
        public abstract bool CanBeClosed { get; }
        public abstract long Position { get; set; }

        #endregion

        #region public methods

        public abstract void Flush();

        /// <summary>
        /// Writes the header ahead of the data: the format's token, its version and the master version
        /// </summary>
        public virtual void WriteMasterHeader()
        {
            // ReadMasterHeader reads these back in this order: token, header version, master
            // version. Changing the order here alone breaks every read.
            WriteHeaderTokenImpl(HEADER_TOKEN);
            WriteHeaderVersionImpl(HEADER_VERSION);
            WriteMasterVersionImpl(MASTER_VERSION);
        }

        public void BeginWrite(string nameInParent)
        {
            BeginWriteImpl(nameInParent);
        }

        public void EndWrite(string nameInParent)
        {
            EndWriteImpl(nameInParent);
        }

        public void Close()
        {
            // The flag is set before CloseImp, so a repeated call, including the serializer's
            // CloseContexts after a direct Close, returns here. OnClosed therefore never writes
            // the chained file twice.
            if (m_closed)
                return;
            m_closed = true;
            // CloseImp runs first so the format has written its last bytes before OnClosed takes
            // them from the buffer.
            CloseImp();
            if (OnClosed != null)
                OnClosed();
        }

        public void WriteByte(string key, byte value)
        {
            WriteByteImp(key, value);
        }

        public void WriteBytes(string key, byte[] value)
        {
            WriteBytesImp(key, value);
        }

        public void WriteSByte(string key, sbyte value)
        {
            WriteSByteImp(key, value);
        }

        public void WriteShort(string key, short value)
        {
            WriteShortImp(key, value);
        }

        public void WriteUShort(string key, ushort value)
        {
            WriteUShortImp(key, value);
        }

        public void WriteInt(string key, int value)
        {
            WriteIntImp(key, value);
        }

        public void WriteUInt(string key, uint value)
        {
            WriteUIntImp(key, value);
        }

        public void WriteLong(string key, long value)
        {
            WriteLongImp(key, value);
        }

        public void WriteULong(string key, ulong value)
        {
            WriteULongImp(key, value);
        }

        public void WriteFloat(string key, float value)
        {
            WriteFloatImp(key, value);
        }

        public void WriteDouble(string key, double value)
        {
            WriteDoubleImp(key, value);
        }

        public void WriteBool(string key, bool value)
        {
            WriteBoolImp(key, value);
        }

        public void WriteChar(string key, char value)
        {
            WriteCharImp(key, value);
        }

        public void WriteString(string key, string value)
        {
            WriteStringImp(key, value);
        }

        public void WriteDecimal(string key, decimal value)
        {
            WriteDecimalImp(key, value);
        }

        public void WriteDateTime(string key, DateTime value)
        {
            WriteDateTimeImp(key, value);
        }

        #endregion

        #region implementation

        /// <summary>
        /// These three write the values that the reader's ReadHeaderTokenImpl,
        /// ReadHeaderVersionImpl and ReadMasterVersionImpl must read back.
        /// </summary>
        protected abstract void WriteHeaderTokenImpl(string token);
        protected abstract void WriteHeaderVersionImpl(uint version);
        protected abstract void WriteMasterVersionImpl(uint masterVersion);
        protected abstract void BeginWriteImpl(string nameInParent);
        protected abstract void EndWriteImpl(string nameInParent);
        protected abstract void CloseImp();

        /// <summary>
        /// The base class adds no checks on keys or values; each write hands them to the format as
        /// given.
        /// </summary>
        protected abstract void WriteByteImp(string key, byte value);
        protected abstract void WriteBytesImp(string key, byte[] value);
        protected abstract void WriteSByteImp(string key, sbyte value);
        protected abstract void WriteShortImp(string key, short value);
        protected abstract void WriteUShortImp(string key, ushort value);
        protected abstract void WriteIntImp(string key, int value);
        protected abstract void WriteUIntImp(string key, uint value);
        protected abstract void WriteLongImp(string key, long value);
        protected abstract void WriteULongImp(string key, ulong value);
        protected abstract void WriteFloatImp(string key, float value);
        protected abstract void WriteDoubleImp(string key, double value);
        protected abstract void WriteBoolImp(string key, bool value);
        protected abstract void WriteCharImp(string key, char value);
        protected abstract void WriteStringImp(string key, string value);
        protected abstract void WriteDecimalImp(string key, decimal value);
        protected abstract void WriteDateTimeImp(string key, DateTime value);

        /// <summary>
        /// Encodes bytes as base64 text for formats that keep them as strings. {1, 2, 3} gives
        /// "AQID", every 3 bytes become 4 characters, and a null array throws
        /// ArgumentNullException.
        /// </summary>
        protected static string ByteArrayToString(byte[] _bytes)
        {
            return Convert.ToBase64String(_bytes);
        }

        #endregion
    }
}
