/*
 * Base for contexts that read one block of saved data. Each public read forwards to an abstract
 * method of the same name with an Imp suffix, which a format implements. The header check reads
 * the token and two version numbers in the order DataContextWriter.WriteMasterHeader wrote them,
 * and accepts data no newer than this build. Close is guarded, so CloseImp runs at most once
 * whether Close is called directly or by the serializer when it closes its remaining contexts.
 */
using System;
using GameLibrary.Core.Data.Serialization.Interfaces;

namespace GameLibrary.Core.Data.Serialization.Implementation
{
    /// <summary>
    /// The template behind every context a serializer reads from: the public reads hand on to the
    /// format's implementation
    /// </summary>
    public abstract class DataContextReader : IDataContextReader
    {
        #region private members

        /// <summary>
        /// The number of contexts the serializer already held when it created this one, as passed
        /// by DataSerializerImpl.CreateContext.
        /// </summary>
        protected readonly int m_nestedChilds;
        private bool m_closed;

        #endregion

        #region constructors

        protected DataContextReader()
            : this(0)
        {
        }

        protected DataContextReader(int nestedChilds)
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

        /// <summary>
        /// Reads the header the writer puts ahead of the data; false when it is not data of this format
        /// or of a newer master version
        /// </summary>
        public virtual bool ReadMasterHeader()
        {
            // The checks short-circuit, so a version is read only after everything before it has
            // passed. With both current versions at 1, stored versions of 0 or 1 pass and 2 fails.
            return ReadHeaderTokenImpl() == DataContextWriter.HEADER_TOKEN
                && ReadHeaderVersionImpl() <= DataContextWriter.HEADER_VERSION
                && ReadMasterVersionImpl() <= DataContextWriter.MASTER_VERSION;
        }

        public void BeginRead(string nameInParent)
        {
            BeginReadImpl(nameInParent);
        }

        public void EndRead(string nameInParent)
        {
            EndReadImpl(nameInParent);
        }

        public void Close()
        {
            // The flag is set before CloseImp, so even if CloseImp throws, later calls return here
            // without running it again.
            if (m_closed)
                return;
            m_closed = true;
            CloseImp();
        }

        public byte ReadByte(string key)
        {
            return ReadByteImp(key);
        }

        public byte[] ReadBytes(string key)
        {
            return ReadBytesImp(key);
        }

        public sbyte ReadSByte(string key)
        {
            return ReadSByteImp(key);
        }

        public short ReadShort(string key)
        {
            return ReadShortImp(key);
        }

        public ushort ReadUShort(string key)
        {
            return ReadUShortImp(key);
        }

        public int ReadInt(string key)
        {
            return ReadIntImp(key);
        }

        public uint ReadUInt(string key)
        {
            return ReadUIntImp(key);
        }

        public long ReadLong(string key)
        {
            return ReadLongImp(key);
        }

        public ulong ReadULong(string key)
        {
            return ReadULongImp(key);
        }

        public float ReadFloat(string key)
        {
            return ReadFloatImp(key);
        }

        public double ReadDouble(string key)
        {
            return ReadDoubleImp(key);
        }

        public bool ReadBool(string key)
        {
            return ReadBoolImp(key);
        }

        public char ReadChar(string key)
        {
            return ReadCharImp(key);
        }

        public string ReadString(string key)
        {
            return ReadStringImp(key);
        }

        public decimal ReadDecimal(string key)
        {
            return ReadDecimalImp(key);
        }

        public DateTime ReadDateTime(string key)
        {
            return ReadDateTimeImp(key);
        }

        #endregion

        #region implementation

        /// <summary>
        /// These three must read back the values the writer's header methods wrote, in the same
        /// order.
        /// </summary>
        protected abstract string ReadHeaderTokenImpl();
        protected abstract uint ReadHeaderVersionImpl();
        protected abstract uint ReadMasterVersionImpl();
        protected abstract void BeginReadImpl(string nameInParent);
        protected abstract void EndReadImpl(string nameInParent);
        protected abstract void CloseImp();

        /// <summary>
        /// The base class adds no checks of its own on a key or a value; each read hands the key
        /// straight to the format.
        /// </summary>
        protected abstract byte ReadByteImp(string key);
        protected abstract byte[] ReadBytesImp(string key);
        protected abstract sbyte ReadSByteImp(string key);
        protected abstract short ReadShortImp(string key);
        protected abstract ushort ReadUShortImp(string key);
        protected abstract int ReadIntImp(string key);
        protected abstract uint ReadUIntImp(string key);
        protected abstract long ReadLongImp(string key);
        protected abstract ulong ReadULongImp(string key);
        protected abstract float ReadFloatImp(string key);
        protected abstract double ReadDoubleImp(string key);
        protected abstract bool ReadBoolImp(string key);
        protected abstract char ReadCharImp(string key);
        protected abstract string ReadStringImp(string key);
        protected abstract decimal ReadDecimalImp(string key);
        protected abstract DateTime ReadDateTimeImp(string key);

        /// <summary>
        /// Decodes the base64 text that DataContextWriter.ByteArrayToString produces, for formats
        /// that keep bytes as text. "AQID" gives {1, 2, 3}, and text that is not valid base64
        /// throws FormatException.
        /// </summary>
        protected static byte[] StringToByteArray(string _text)
        {
            return Convert.FromBase64String(_text);
        }

        #endregion
    }
}
