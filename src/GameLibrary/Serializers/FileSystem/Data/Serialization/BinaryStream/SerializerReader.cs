/*
 * Opens existing binary data files for reading. It records the modification time of the first file
 * opened by this instance as conflict data, and it reports a missing file as a no-data condition.
 */
using GameLibrary.Core.Data.Serialization.Implementation;
using System.Collections;
using System.IO;

namespace GameLibrary.Serializers.FileSystem.Data.Serialization.BinaryStream
{

    public sealed class SerializerReader : SerializerImpl<DataContextReader>
    {
        /// <summary>
        /// Per instance, so only the first file this reader opens sets the timestamp.
        /// </summary>
        private bool m_firstFile = true;

        public SerializerReader() : base()
        { }

        protected override FileStream OpenFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                if(m_firstFile)
                {
                    m_firstFile = false;
                    // Stored in UTC so it can be compared with other timestamps independent of
                    // time zone.
                    ConflictData.LastUpdated = new FileInfo(fileName).LastWriteTimeUtc;
                }


                // Shared read-write access lets other handles keep writing to the file while it is
                // being read.
                return File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }

            throw new GameLibrary.Core.Debug.NoDataException("[BinaryStreamSerializerReader] - OpenFile: File does not exists!");
        }

        public override IEnumerator Close()
        {
            // Nothing to finalize; the coroutine yields once and ends.
            yield return null;
        }

        protected override DataContextReader CreateInstanceImpl(Stream stream, int nestedChilds, bool closeStream)
        {
            return new ContextReader(stream, nestedChilds, closeStream);
        }
    }

}
