/*
 * Gives the engine a concrete, attribute-tagged data container list of strings, adding only the
 * three usual list constructors on top of the generic base.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Collections;
using System.Collections.Generic;

namespace GameLibrary.Serializers.Data.Collections
{
    [DataClass("STRING DataContainer List")]
    public sealed class StringList : DataContainerList<string>
    {
        #region CONSTRUCTOR

        public StringList() : base()
        { }

        public StringList(IEnumerable<string> collection) : base(collection)
        { }

        public StringList(int capacity) : base(capacity)
        { }

        #endregion
    }
}
