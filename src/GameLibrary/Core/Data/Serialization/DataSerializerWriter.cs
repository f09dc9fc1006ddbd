/*
 * Wraps a writing serializer built by the factory. Closing it first closes every open context,
 * which for a chained context writes its file, and then closes the serializer.
 */
using System.Collections;
using System.Collections.Generic;
using GameLibrary.Core.Data.Serialization.Implementation;

namespace GameLibrary.Core.Data.Serialization
{
    /// <summary>
    /// A serializer that writes, as the factory hands it out
    /// </summary>
    public sealed class DataSerializerWriter
    {
        private readonly DataSerializerImpl<DataContextWriter> m_impl;

        internal DataSerializerWriter(DataSerializerImpl<DataContextWriter> _impl)
        {
            m_impl = _impl;
        }

        public bool CanResolveConflict
        {
            get { return m_impl.CanResolveConflict; }
        }

        public DataContextWriter CreateContext(string name, Dictionary<string, object> parameters = null)
        {
            return m_impl.CreateContext(name, parameters);
        }

        public DataContextWriter GetContext(string name)
        {
            return m_impl.GetContext(name);
        }

        public bool HasContext(string name)
        {
            return m_impl.HasContext(name);
        }

        /// <summary>
        /// Runs nothing until first stepped. The first step closes the contexts and then yields the
        /// serializer's Close routine.
        /// </summary>
        public IEnumerator Close()
        {
            m_impl.CloseContexts();
            yield return m_impl.Close();
        }
    }
}
