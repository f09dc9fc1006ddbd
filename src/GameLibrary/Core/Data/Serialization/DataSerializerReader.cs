/*
 * Wraps a reading serializer built by the factory and exposes its conflict data and its contexts
 * by name. Closing first closes every open context and then the serializer itself.
 */
using System.Collections;
using System.Collections.Generic;
using GameLibrary.Core.Data.Serialization.Conflict;
using GameLibrary.Core.Data.Serialization.Implementation;
using GameLibrary.Core.Data.Serialization.Interfaces;

namespace GameLibrary.Core.Data.Serialization
{
    /// <summary>
    /// A serializer that reads, as the factory hands it out
    /// </summary>
    public sealed class DataSerializerReader
    {
        private readonly DataSerializerImpl<DataContextReader> m_impl;

        internal DataSerializerReader(DataSerializerImpl<DataContextReader> _impl)
        {
            m_impl = _impl;
        }

        public bool CanResolveConflict
        {
            get { return m_impl.CanResolveConflict; }
        }

        /// <summary>
        /// The choice between two saved copies, for a serializer that keeps two
        /// </summary>
        public IConflict Conflict
        {
            // Null when the serializer does not implement IConflict.
            get { return m_impl as IConflict; }
        }

        public ConflictData ConflictData
        {
            get { return m_impl.ConflictData; }
        }

        /// <summary>
        /// Creating a context under a name already in use replaces the earlier one in the
        /// serializer's lookup.
        /// </summary>
        public DataContextReader CreateContext(string name, Dictionary<string, object> parameters = null)
        {
            return m_impl.CreateContext(name, parameters);
        }

        public DataContextReader GetContext(string name)
        {
            return m_impl.GetContext(name);
        }

        public bool HasContext(string name)
        {
            return m_impl.HasContext(name);
        }

        /// <summary>
        /// As an iterator it does nothing until first stepped, as by a coroutine. The first step
        /// closes the contexts and then yields the serializer's own Close routine to whoever drives
        /// this one.
        /// </summary>
        public IEnumerator Close()
        {
            m_impl.CloseContexts();
            yield return m_impl.Close();
        }
    }
}
