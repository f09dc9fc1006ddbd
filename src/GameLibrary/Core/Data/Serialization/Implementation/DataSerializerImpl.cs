/*
 * Keeps a serializer's parameters, its capabilities and its open contexts by name, and leaves the
 * format's work to abstract methods. Each context gets the serializer's parameters merged with its
 * own, reduced to the keys the format accepts. When the capabilities hold links and the parameters
 * name a folder but no stream, the context works on a memory stream instead. A reader's stream
 * holds the file's bytes after they pass back through the links, and a writer's bytes go through
 * the links and into the file when it is closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.Data.Serialization.Chain;
using GameLibrary.Core.Data.Serialization.Conflict;
using GameLibrary.Core.Data.Serialization.Interfaces;

namespace GameLibrary.Core.Data.Serialization.Implementation
{
    /// <summary>
    /// The template behind every serializer: it keeps the parameters, the capabilities and the open
    /// contexts. When the capabilities hold a chain of links, a context named in a folder is written to
    /// memory and its bytes pass through the chain on their way to the file, and back on the way in.
    /// </summary>
    public abstract class DataSerializerImpl<T> where T : IDataContext
    {
        #region constants

        public const string CONTEXT_TOKEN = "context";
        /// <summary>
        /// Once a stream is among the parameters, the context is not chained, which is also how the
        /// chained path hands its memory stream to the format.
        /// </summary>
        private const string CHAIN_STREAM_TOKEN = "stream";
        private const string CHAIN_FOLDER_TOKEN = "folder";
        private const string CHAIN_FILENAME_TOKEN = "fileName";

        #endregion

        #region private members

        protected Dictionary<string, object> m_parameters = new Dictionary<string, object>();
        protected Addon m_backendAddon;
        /// <summary>
        /// Creating a context under a name already present replaces the entry without closing the
        /// old context.
        /// </summary>
        private readonly Dictionary<string, T> m_contexts = new Dictionary<string, T>();

        #endregion

        #region constructors

        protected DataSerializerImpl()
        {
            ConflictData = new ConflictData();
        }

        #endregion

        #region public properties

        public DataSerializerCapa CAPA { get; private set; }
        public ConflictData ConflictData { get; private set; }
        public abstract bool CanResolveConflict { get; }

        /// <summary>
        /// The name the serializer is registered under: the last part of its namespace
        /// </summary>
        public string SerializerName
        {
            get { return DataSerializerFactory.NameOf(GetType()); }
        }

        #endregion

        #region public methods

        public void SetCAPA(DataSerializerCapa _capa)
        {
            if (_capa != null)
                CAPA = _capa;
        }

        internal void SetParameters(Dictionary<string, object> _parameters)
        {
            // The caller's dictionary is copied, so later changes to it do not reach this
            // serializer, and null becomes an empty set.
            m_parameters = new Dictionary<string, object>(_parameters ?? new Dictionary<string, object>());

            var token = GetBackendAddonToken;
            // The addon is looked up only when the format names a token and the app instance is
            // valid; otherwise the field keeps its earlier value.
            if (!string.IsNullOrEmpty(token) && GameApp.IsInstanceValid)
                m_backendAddon = GameApp.Instance.GetAddon<IBackendAddon>(token) as Addon;

            SetParametersImpl();
        }

        public T CreateContext(string _name, Dictionary<string, object> _parameters = null)
        {
            var parameters = ParametersOf(_name, _parameters);

            // nestedChilds is the count held before this call: the third distinct name gets 2,
            // while re-creating an existing name passes the count that still includes the old
            // entry.
            var context = IsChained(parameters) ? CreateChainedContext(parameters) : CreateContextImpl(Valid(parameters), m_contexts.Count);
            m_contexts[_name] = context;
            return context;
        }

        public bool HasContext(string _name)
        {
            return m_contexts.ContainsKey(_name);
        }

        public T GetContext(string _name)
        {
            T context;
            m_contexts.TryGetValue(_name, out context);
            return context;
        }

        public bool DeleteContext(string _name, Dictionary<string, object> _parameters = null)
        {
            var parameters = ParametersOf(_name, _parameters);
            // The entry is dropped from the lookup without being closed before the format deletes
            // the stored data.
            m_contexts.Remove(_name);
            return DeleteContextImpl(Valid(parameters));
        }

        /// <summary>
        /// Closes the contexts left open, before the serializer itself is closed
        /// </summary>
        internal void CloseContexts()
        {
            foreach (var context in m_contexts.Values)
            {
                // Closing a chained writer here writes its file through OnClosed.
                if (context is IDataContextReader)
                    ((IDataContextReader)context).Close();
                else if (context is IDataContextWriter)
                    ((IDataContextWriter)context).Close();
            }
        }

        public abstract IEnumerator Close();

        #endregion

        #region chain

        private ISerializationLink[] Chain
        {
            // Null links are skipped and a new array is built on each read, so a context keeps the
            // links it captured when it was created.
            get { return CAPA == null || CAPA.ChainData == null ? new ISerializationLink[0] : CAPA.ChainData.Where(_link => _link != null).ToArray(); }
        }

        private bool IsChained(Dictionary<string, object> _parameters)
        {
            return Chain.Length > 0 && _parameters.ContainsKey(CHAIN_FOLDER_TOKEN) && !_parameters.ContainsKey(CHAIN_STREAM_TOKEN);
        }

        private T CreateChainedContext(Dictionary<string, object> _parameters)
        {
            object fileName;
            if (!_parameters.TryGetValue(CHAIN_FILENAME_TOKEN, out fileName))
                fileName = string.Format("{0}.{1}", _parameters[CONTEXT_TOKEN], SerializerName);
            var path = Path.Combine((string)_parameters[CHAIN_FOLDER_TOKEN], (string)fileName);
            var links = Chain;

            // Whether T is a reader type decides the direction; any other T is cast to
            // DataContextWriter below.
            if (typeof(DataContextReader).IsAssignableFrom(typeof(T)))
            {
                if (!File.Exists(path))
                    throw new Debug.NoDataException("[DataSerializer] - The chained file does not exist: " + path);
                ConflictData.LastUpdated = File.GetLastWriteTimeUtc(path);

                var bytes = File.ReadAllBytes(path);
                // Links run in reverse of the save order, so each undoes the one applied last.
                // With links [compress, encrypt], a save compresses then encrypts and a load
                // decrypts then decompresses.
                foreach (var link in links.Reverse())
                {
                    if (!link.Deserialize(bytes, out bytes))
                        throw new InvalidDataException("[DataSerializer] - A link could not read " + path);
                }
                _parameters[CHAIN_STREAM_TOKEN] = new MemoryStream(bytes);
                // The format must list the stream key among its valid parameters, or Valid filters
                // the buffer out before CreateContextImpl sees it.
                return CreateContextImpl(Valid(_parameters), m_contexts.Count);
            }

            var buffer = new MemoryStream();
            _parameters[CHAIN_STREAM_TOKEN] = buffer;
            var context = CreateContextImpl(Valid(_parameters), m_contexts.Count);
            ((DataContextWriter)(object)context).OnClosed = () =>
            {
                var bytes = buffer.ToArray();
                foreach (var link in links)
                {
                    // Links derived from SerializationLink are prepared before each save, which
                    // gives the symmetric cryptography link a fresh IV every time.
                    var prepared = link as SerializationLink;
                    if (prepared != null)
                        prepared.PrepareToSave();
                    if (!link.Serialize(bytes, out bytes))
                        throw new InvalidDataException("[DataSerializer] - A link could not write " + path);
                }
                // The bytes go to a file with a ".1" suffix first and are then copied over the
                // target, so the existing file is replaced only once all the bytes have been
                // written.
                var temporary = path + ".1";
                File.WriteAllBytes(temporary, bytes);
                File.Copy(temporary, path, true);
                File.Delete(temporary);
            };
            return context;
        }

        /// <summary>
        /// The serializer's parameters, with a context's own over them and the context's name
        /// </summary>
        private Dictionary<string, object> ParametersOf(string _name, Dictionary<string, object> _parameters)
        {
            // Serializer parameters {folder: "Saves"}, context parameters {fileName: "a.dat"} and
            // name "slot1" give {folder: "Saves", fileName: "a.dat", context: "slot1"}. The
            // context's values win on equal keys, and the name overrides any "context" key passed
            // in.
            var parameters = new Dictionary<string, object>(m_parameters);
            if (_parameters != null)
            {
                foreach (var parameter in _parameters)
                    parameters[parameter.Key] = parameter.Value;
            }
            parameters[CONTEXT_TOKEN] = _name;
            return parameters;
        }

        private Dictionary<string, object> Valid(Dictionary<string, object> _parameters)
        {
            var valid = GetValidCreateContextParametersImpl();
            // The context name always passes the filter, whatever keys the format lists.
            return _parameters.Where(_pair => _pair.Key == CONTEXT_TOKEN || valid.Contains(_pair.Key))
                              .ToDictionary(_pair => _pair.Key, _pair => _pair.Value);
        }

        #endregion

        #region implementation

        protected abstract string GetBackendAddonToken { get; }
        protected abstract List<string> GetValidCreateContextParametersImpl();
        protected abstract void SetParametersImpl();
        protected abstract T CreateContextImpl(Dictionary<string, object> parameters, int nestedChilds);
        protected abstract bool DeleteContextImpl(Dictionary<string, object> parameters);

        #endregion
    }
}
