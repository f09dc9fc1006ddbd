/*
 * Wraps a Guid and converts it to and from a 22-character text form; equality and hashing follow
 * the Guid.
 */
using System;

namespace GameLibrary.Core.Utils
{
    /// <summary>
    /// A Guid written as 22 URL-safe characters
    /// </summary>
    public struct ShortGuid : IEquatable<ShortGuid>
    {
        private readonly Guid m_guid;

        public ShortGuid(Guid _guid)
        {
            m_guid = _guid;
        }

        public static ShortGuid NewGuid()
        {
            return new ShortGuid(Guid.NewGuid());
        }

        public static ShortGuid Parse(string _value)
        {
            // Undoes ToString: the character swaps are reversed and the "==" padding is restored
            // before decoding.
            var base64 = _value.Replace('_', '/').Replace('-', '+') + "==";
            return new ShortGuid(new Guid(Convert.FromBase64String(base64)));
        }

        public override string ToString()
        {
            // A Guid's 16 bytes make 24 Base64 characters ending in "=="; those two are dropped,
            // and '/' and '+' are swapped for '_' and '-'.
            return Convert.ToBase64String(m_guid.ToByteArray()).Replace('/', '_').Replace('+', '-').Substring(0, 22);
        }

        public bool Equals(ShortGuid _other)
        {
            return m_guid == _other.m_guid;
        }

        public override bool Equals(object _other)
        {
            return _other is ShortGuid && Equals((ShortGuid)_other);
        }

        public override int GetHashCode()
        {
            return m_guid.GetHashCode();
        }
    }
}
