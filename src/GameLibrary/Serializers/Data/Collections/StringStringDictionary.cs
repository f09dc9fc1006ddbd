/*
 * Gives the engine a concrete, attribute-tagged data container dictionary from string keys to
 * string values, adding only the empty, copying and capacity constructors of the generic base.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Collections;
using System.Collections.Generic;

namespace GameLibrary.Serializers.Data.Collections
{
    [DataClass("STRING STRING DataContainer Dictionary")]
    public sealed class StringStringDictionary : DataContainerDictionary<string, string>
    {
        #region CONSTRUCTOR

        public StringStringDictionary() : base()
        { }

        public StringStringDictionary(IDictionary<string, string> dictionary) : base(dictionary)
        { }

        public StringStringDictionary(int capacity) : base(capacity)
        { }

        #endregion
    }
}
