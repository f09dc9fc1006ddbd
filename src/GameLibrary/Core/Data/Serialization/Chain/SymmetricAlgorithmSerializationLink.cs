/*
 * Encrypts a link's bytes on save and decrypts them on load with an algorithm of type T, built
 * through T's public static parameterless Create method. The key is read from the settings asset
 * on first use and then cached in this instance. Each save writes the IV prepared by PrepareToSave
 * and then the ciphertext, and each load takes the IV back off the front of its input.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using UnityEngine;

namespace GameLibrary.Core.Data.Serialization.Chain
{
    /// <summary>
    /// A cryptography link over the symmetric algorithm T. Its key is a setting that ships with the game
    /// (Resources/Settings/SerializationKeys: a line "LinkClassName base64key" each); a new IV is made for
    /// each save and written ahead of the encrypted bytes
    /// </summary>
    public abstract class SymmetricAlgorithmSerializationLink<T> : SerializationLink where T : SymmetricAlgorithm
    {
        public const string KEYS_SETTINGS = "Settings/SerializationKeys";

        private byte[] m_iv;
        private byte[] m_key;

        public override bool UseInBase64Enconde { get { return false; } }
        public override bool UseInCompression { get { return false; } }
        public override bool UseInCryptography { get { return true; } }

        /// <summary>
        /// The algorithm instance is used only to generate an IV of its block size, which
        /// SerializeImp then uses. The chained serializer calls this before each Serialize.
        /// </summary>
        public override void PrepareToSave()
        {
            using (var algorithm = CreateAlgorithm())
            {
                algorithm.GenerateIV();
                m_iv = algorithm.IV;
            }
        }

        protected override bool SerializeImp(byte[] inData, out byte[] outData)
        {
            if (m_iv == null)
                PrepareToSave();

            using (var algorithm = CreateAlgorithm())
            using (var encryptor = algorithm.CreateEncryptor(algorithm.Key, m_iv))
            {
                var encrypted = encryptor.TransformFinalBlock(inData, 0, inData.Length);
                // With AES (16-byte blocks, default PKCS7 padding), 100 input bytes give 112
                // encrypted bytes, so 128 bytes come out.
                outData = m_iv.Concat(encrypted).ToArray();
            }
            return true;
        }

        protected override bool DeserializeImp(byte[] inData, out byte[] outData)
        {
            using (var algorithm = CreateAlgorithm())
            {
                // BlockSize is in bits, so a block size of 128 takes back the 16 leading bytes
                // that SerializeImp wrote as the IV.
                int ivLength = algorithm.BlockSize / 8;
                var iv = inData.Take(ivLength).ToArray();
                using (var decryptor = algorithm.CreateDecryptor(algorithm.Key, iv))
                {
                    outData = decryptor.TransformFinalBlock(inData, ivLength, inData.Length - ivLength);
                }
            }
            return true;
        }

        private T CreateAlgorithm()
        {
            // the abstract algorithm classes create their default implementation
            var create = typeof(T).GetMethod("Create", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
            var algorithm = (T)create.Invoke(null, null);
            algorithm.Key = m_key ?? (m_key = ReadKey());
            return algorithm;
        }

        private byte[] ReadKey()
        {
            var settings = Resources.Load<TextAsset>(KEYS_SETTINGS);
            // Trimming each line also drops a trailing carriage return. Only a line that splits on
            // single spaces into exactly two parts, the first being the concrete class's name as
            // in "MyAesLink <base64>", matches.
            var line = settings == null ? null : settings.text.Split('\n')
                .Select(_line => _line.Trim().Split(' '))
                .FirstOrDefault(_parts => _parts.Length == 2 && _parts[0] == GetType().Name);
            if (line == null)
                throw new InvalidOperationException("No key for " + GetType().Name + " in the settings " + KEYS_SETTINGS);
            return Convert.FromBase64String(line[1]);
        }
    }
}
