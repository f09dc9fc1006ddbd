// Stand-in for what the partial copy of SharpZipLib in src/SharpZipLib lacks (namespace SharpZipLib.Zip,
// apart from the served package's ICSharpCode.SharpZipLib): the tagged-data interface and the
// little-endian helper stream that NTTaggedData calls. Compiled into the game assembly beside the copy.
using System;
using System.IO;

namespace SharpZipLib.Zip
{
    /// <summary>
    /// Extra data of a zip entry, under its tag
    /// </summary>
    public interface ITaggedData
    {
        short TagID { get; }
        void SetData(byte[] data, int offset, int count);
        byte[] GetData();
    }

    /// <summary>
    /// A stream over another that reads and writes little-endian integers
    /// </summary>
    internal class ZipHelperStream : Stream
    {
        private readonly Stream m_stream;

        public ZipHelperStream(Stream stream)
        {
            m_stream = stream;
            IsStreamOwner = true;
        }

        public bool IsStreamOwner { get; set; }

        public int ReadLEShort()
        {
            return ReadByteOrThrow() | (ReadByteOrThrow() << 8);
        }

        public int ReadLEInt()
        {
            return ReadLEShort() | (ReadLEShort() << 16);
        }

        public long ReadLELong()
        {
            return (uint)ReadLEInt() | ((long)ReadLEInt() << 32);
        }

        public void WriteLEShort(int value)
        {
            m_stream.WriteByte((byte)value);
            m_stream.WriteByte((byte)(value >> 8));
        }

        public void WriteLEInt(int value)
        {
            WriteLEShort(value);
            WriteLEShort(value >> 16);
        }

        public void WriteLELong(long value)
        {
            WriteLEInt((int)value);
            WriteLEInt((int)(value >> 32));
        }

        private int ReadByteOrThrow()
        {
            int value = m_stream.ReadByte();
            if (value < 0)
                throw new EndOfStreamException();
            return value;
        }

        public override bool CanRead { get { return m_stream.CanRead; } }
        public override bool CanSeek { get { return m_stream.CanSeek; } }
        public override bool CanWrite { get { return m_stream.CanWrite; } }
        public override long Length { get { return m_stream.Length; } }
        public override long Position { get { return m_stream.Position; } set { m_stream.Position = value; } }
        public override void Flush() { m_stream.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { return m_stream.Read(buffer, offset, count); }
        public override long Seek(long offset, SeekOrigin origin) { return m_stream.Seek(offset, origin); }
        public override void SetLength(long value) { m_stream.SetLength(value); }
        public override void Write(byte[] buffer, int offset, int count) { m_stream.Write(buffer, offset, count); }

        protected override void Dispose(bool disposing)
        {
            if (disposing && IsStreamOwner)
                m_stream.Dispose();
            base.Dispose(disposing);
        }
    }
}
