/*
 * Serialization chain link that encrypts with AES. All of its behaviour comes from the generic
 * SymmetricAlgorithmSerializationLink base.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Serialization.Chain;
using System.Security.Cryptography;

namespace GameLibrary.Serializers.Data.Chain
{
    [DataClass("SERIALIZATION LINK AES", 0, 0)]
    public sealed class AESSerializationLink : SymmetricAlgorithmSerializationLink<Aes>
    {
        public AESSerializationLink()
        {
        }
    }
}
