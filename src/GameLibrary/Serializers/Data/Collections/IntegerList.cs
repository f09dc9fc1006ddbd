/*
 * Gives the engine a concrete, attribute-tagged data container list of integers, adding only the
 * three usual list constructors on top of the generic base.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Collections;
using System.Collections.Generic;

namespace GameLibrary.Serializers.Data.Collections
{
    [DataClass("INTEGER DataContainer List")]
    public sealed class IntegerList : DataContainerList<int>
    {
        #region CONSTRUCTOR

        public IntegerList() : base()
        { }

        public IntegerList(IEnumerable<int> collection) : base(collection)
        { }

        public IntegerList(int capacity) : base(capacity)
        { }

        #endregion
    }
}
