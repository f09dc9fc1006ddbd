/*
 * Keeps a struct value as encrypted bytes plus an MD5 of those bytes, alongside a plain copy, and
 * calls RaiseOnHacked when the three disagree. ProcessNewData refreshes all three together; the
 * getter and setter recheck them before reading or replacing the value.
 */
using GameLibrary.Core.Enums;
using System;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;

namespace GameLibrary.Core.Utils
{
    [Serializable]
    public class CryptedData<T> : ICryptedData where T : struct
    {
        byte[] Data;
        T m_storedValue;
        byte[] Hash;

        #region Contructors

        public CryptedData() : this(default(T))
        { }

        public CryptedData(T data)
        {
            ProcessNewData(data);
        }        

        #endregion

        #region Public Properties

        public T StoredValue
        {
            get
            {
                if (Data == null) return default(T);

                var bytes = Decrypt(Data);

                // A mismatch is reported, but the decrypted value is still returned.
                if (!bytes.SequenceEqual((ObjectToByteArray(m_storedValue)))
                    || HashModifed())
                {
                    RaiseOnHacked();
                }

                return (T)ByteArrayToObject(bytes);
            }
            set { 
                // Since && binds tighter than ||, the hash test runs whether or not Data is null;
                // the check happens before the new value overwrites the old state.
                if (Data != null
                    && !m_storedValue.Equals((T)ByteArrayToObject(Decrypt(Data)))
                    || HashModifed()
                ){
                    RaiseOnHacked();
                }

                ProcessNewData(value);
            }
        }

        public override string StringValue
        {
            get
            {
                return StoredValue.ToString();
            }
            set
            {
                // Parsed with Convert.ChangeType, so text that cannot be converted to T throws
                // before anything is stored.
                StoredValue = (T)Convert.ChangeType(value, typeof(T));
            }
        }

        #endregion

        #region Public Methods

        public static bool operator == (CryptedData<T> v1, T v2)
        {
            // A null wrapper never equals a value: == gives false and != gives true.
            return (object)v1 != null && v1.StoredValue.Equals(v2);
        }

        public static bool operator !=(CryptedData<T> v1, T v2)
        {
            return (object)v1 == null || !v1.StoredValue.Equals(v2);
        }

        public override string ToString()
        {
            return StoredValue.ToString();
        }

        public override bool Equals(object obj)
        {
            // A boxed T compares with the stored value; any other object equals only this wrapper itself.
            return obj is T ? StoredValue.Equals((T)obj) : ReferenceEquals(this, obj);
        }

        /// <summary>
        /// Hides object.GetType, so only calls made through a CryptedData&lt;T&gt; reference return
        /// typeof(T).
        /// </summary>
        public new Type GetType()
        {
            return typeof(T);
        }

        public override int GetHashCode()
        {
            return StoredValue.GetHashCode();
        }

        #endregion

        #region Private Methods

        private byte[] MD5(byte[] originalBytes)
        {
            return new MD5CryptoServiceProvider().ComputeHash(originalBytes);
        }

        private bool HashModifed()
        {
            return !Hash.SequenceEqual(MD5(Data));
        }

        private void ProcessNewData(T data)
        {
            Data = Encrypt(ObjectToByteArray(data));

            Hash = MD5(Data);

            m_storedValue = data;
        }

        #endregion
    }
}
