/*
 * Serialization chain link that encrypts with RC2. All of its behaviour comes from the generic
 * SymmetricAlgorithmSerializationLink base.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Serialization.Chain;
using System.Security.Cryptography;

namespace GameLibrary.Serializers.Data.Chain
{
    [DataClass("SERIALIZATION LINL RC2", 0, 0)]
    public sealed class RC2SerializationLink : SymmetricAlgorithmSerializationLink<RC2>
    {
        public RC2SerializationLink()
        {
        }
    }
}
