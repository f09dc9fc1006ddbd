/*
 * Holds the shared factory logic for the JSON readers and writers. It turns a parameter dictionary
 * into a stream, a context name and a pretty-print flag, and hands them to the subclass to build
 * the context. A "stream" parameter is used directly and left open for its owner. Otherwise a file
 * path is built from "folder" and "fileName", the subclass opens it, and the context closes it.
 * Deletion follows the same split between stream and file.
 */
using GameLibrary.Core.Data.Serialization.Implementation;
using GameLibrary.Core.Data.Serialization.Interfaces;
using System.Collections.Generic;
using System.IO;

namespace GameLibrary.Serializers.FileSystem.Data.Serialization.JsonStream
{

    #region CLASSES

    public abstract class SerializerImpl<T> : DataSerializerImpl<T> where T : IDataContext
    {
        #region CONSTANTS

        protected const string STREAM_TOKEN = "stream";
        protected const string FILENAME_TOKEN = "fileName";
        protected const string FILENAME_EXTENSION_TOKEN = "json";
        protected const string FOLDER_TOKEN = "folder";
        protected const string PRETTYPRINT_TOKEN = "PrettyPrint";

        #endregion

        #region CONSTRUCTOR

        public SerializerImpl()
        {
            SetCAPA(new JsonStreamDataSerializerCapa());
        }

        #endregion

        #region PROPERTIES

        public override bool CanResolveConflict { get { return false; } }

        protected override string GetBackendAddonToken { get { return string.Empty; } }

        #endregion

        #region METHODS

        protected abstract FileStream OpenFile(string fileName);

        protected abstract T CreateInstanceImpl(Stream stream, string context, int nestedChilds, bool closeStream, bool prettyPrint);

        protected override List<string> GetValidCreateContextParametersImpl()
        {
            // These are the only parameter names this backend accepts when creating a context.
            return new List<string> { STREAM_TOKEN, FILENAME_TOKEN, FOLDER_TOKEN, PRETTYPRINT_TOKEN };
        }

        protected override void SetParametersImpl()
        {
        }

        protected override T CreateContextImpl(Dictionary<string, object> parameters, int nestedChilds)
        {
            Stream stream;
            bool closeStream = true;
            object streamParam;
            // A supplied stream belongs to the caller, so the context is told not to close it.
            if (parameters.TryGetValue(STREAM_TOKEN, out streamParam))
            {
                stream = (Stream)streamParam;
                closeStream = false;
            }
            else
            {
                string fileName = GetFileName(parameters);
                stream = OpenFile(fileName);
            }


            // Pretty printing is on unless the parameters say otherwise; a value that is not a
            // bool throws on the cast.
            bool prettyPrint = true;
            object prettyPrintParam;
            if (parameters.TryGetValue(PRETTYPRINT_TOKEN, out prettyPrintParam))
            {
                prettyPrint = (bool)prettyPrintParam;
            }
            // The context name is always required here; a missing entry throws
            // KeyNotFoundException.
            return CreateInstanceImpl(stream, (string)parameters[CONTEXT_TOKEN], nestedChilds, closeStream, prettyPrint);
        }

        protected override bool DeleteContextImpl(Dictionary<string, object> parameters)
        {
            // A stream-backed context has no file to delete, so the caller's dictionary entry is
            // swapped for an empty MemoryStream. The old stream itself is not touched, and later
            // contexts built from the same dictionary see no data.
            if (parameters.ContainsKey(STREAM_TOKEN))
            {
                parameters[STREAM_TOKEN] = new System.IO.MemoryStream();
            }
            else
            {
                string fileName = GetFileName(parameters);
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            // Reports success whether or not anything was deleted.
            return true;
        }

        protected string GetFileName(Dictionary<string, object> parameters)
        {
            object fileNameParam;
            if (!parameters.TryGetValue(FILENAME_TOKEN, out fileNameParam))
            {
                // Without an explicit file name, the context name plus ".json" is used. Example:
                // context "Save1" and folder "saves" give "saves" joined to "Save1.json" with the
                // platform separator.
                fileNameParam = string.Format("{0}.{1}", (string)parameters[CONTEXT_TOKEN], FILENAME_EXTENSION_TOKEN);
            }

            object folderParam;
            if (!parameters.TryGetValue(FOLDER_TOKEN, out folderParam))
            {
                // The folder is required even when a file name is given.
                throw new System.InvalidOperationException("Please provide a [folder]");
            }

            return Path.Combine((string)folderParam, (string)fileNameParam);
        }

        #endregion

    }

    #endregion

}
