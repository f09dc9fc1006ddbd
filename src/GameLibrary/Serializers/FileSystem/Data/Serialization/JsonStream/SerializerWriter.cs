/*
 * Opens JSON files for writing directly at their final path. Existing content is discarded at
 * open, so the file is only complete once the context has closed and flushed its tree.
 */
using GameLibrary.Core.Data.Serialization.Implementation;
using System.Collections;
using System.IO;

namespace GameLibrary.Serializers.FileSystem.Data.Serialization.JsonStream
{

    public sealed class SerializerWriter : SerializerImpl<DataContextWriter>
    {
        public SerializerWriter() : base()
        { }

        protected override FileStream OpenFile(string fileName)
        {
            // Truncate and Create both leave the file empty before the context writes.
            return File.Open(fileName, File.Exists(fileName) ? FileMode.Truncate : FileMode.Create, FileAccess.Write);
        }

        public override IEnumerator Close()
        {
            yield return null;
        }

        protected override DataContextWriter CreateInstanceImpl(Stream stream, string context, int nestedChilds, bool closeStream, bool prettyPrint)
        {
            return new ContextWriter(stream, context, nestedChilds, closeStream, prettyPrint);
        }
    }

}
