using GameLibrary.Core.Data.Serialization.Implementation;
using System.Collections;
using System.IO;

namespace GameLibrary.Serializers.FileSystem.Data.Serialization.BinaryStream
{

    public sealed class SerializerWriter : SerializerImpl<DataContextWriter>
    {
        /// <summary>
        /// Holds the last file opened; only that file is moved into place on Close. It stays null
        /// for stream-backed contexts.
        /// </summary>
        private string m_fileName = null;

        public SerializerWriter() : base()
        { }

        private string TmpFileName { get { return string.Format("{0}.1", m_fileName); } }

        protected override FileStream OpenFile(string _fileName)
        {
            m_fileName = _fileName;
            _fileName = TmpFileName;

            // Any earlier leftover temporary file is truncated rather than appended to.
            return File.Open(_fileName, File.Exists(_fileName) ? FileMode.Truncate : FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
        }

        public override IEnumerator Close()
        {
            // a context written to a given stream has no file to move into place
            if (m_fileName != null && File.Exists(m_fileName))
            {
                // Replaces the existing target with the temporary file, keeping no backup because
                // the backup path is null.
                File.Replace(TmpFileName, m_fileName, null);
            }
            else if (m_fileName != null)
            {
                // With no existing target, the temporary file is simply renamed.
                File.Move(TmpFileName, m_fileName);
            }
            yield return null;
        }

        protected override DataContextWriter CreateInstanceImpl(Stream _stream, int _nestedChilds, bool _closeStream)
        {
            return new ContextWriter(_stream, _nestedChilds, _closeStream);
        }
    }

}
