/*
 * Serialization chain link that encrypts with Rijndael. All of its behaviour comes from the
 * generic SymmetricAlgorithmSerializationLink base.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Serialization.Chain;
using System.Security.Cryptography;

namespace GameLibrary.Serializers.Data.Chain
{
    [DataClass("SERIALIZATION LINK RIJNDAEL", 0, 0)]
    public sealed class RIJNDAELSerializationLink : SymmetricAlgorithmSerializationLink<Rijndael>
    {
        public RIJNDAELSerializationLink()
        {
        }
    }
}
