using System.Collections.Generic;

namespace GameLibrary.Core.Data.Collections
{
    /// <summary>
    /// A dictionary that a data container writes and reads as a child, pair by pair
    /// </summary>
    public class DataContainerDictionary<TK, TV> : Dictionary<TK, TV>
    {
        public DataContainerDictionary()
        {
        }

        public DataContainerDictionary(IDictionary<TK, TV> dictionary) : base(dictionary)
        {
        }

        public DataContainerDictionary(int capacity) : base(capacity)
        {
        }
    }
}
