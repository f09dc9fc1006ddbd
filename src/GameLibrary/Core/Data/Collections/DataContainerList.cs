using System.Collections.Generic;

namespace GameLibrary.Core.Data.Collections
{
    /// <summary>
    /// A list that a data container writes and reads as a child, item by item
    /// </summary>
    public class DataContainerList<T> : List<T>
    {
        public DataContainerList()
        {
        }

        public DataContainerList(IEnumerable<T> collection) : base(collection)
        {
        }

        public DataContainerList(int capacity) : base(capacity)
        {
        }
    }
}
