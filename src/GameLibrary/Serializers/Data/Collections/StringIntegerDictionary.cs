/*
 * Gives the engine a concrete, attribute-tagged data container dictionary from string keys to
 * integer values, adding only the empty, copying and capacity constructors of the generic base.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Collections;
using System.Collections.Generic;

namespace GameLibrary.Serializers.Data.Collections
{
    [DataClass("STRING INTEGER DataContainer Dictionary")]
    public sealed class StringIntegerDictionary : DataContainerDictionary<string, int>
    {
        #region CONSTRUCTOR

        public StringIntegerDictionary() : base()
        { }

        public StringIntegerDictionary(IDictionary<string, int> dictionary) : base(dictionary)
        { }

        public StringIntegerDictionary(int capacity) : base(capacity)
        { }

        #endregion
    }
}
