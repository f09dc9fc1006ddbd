/*
 * Writes keyed values into a data context. BeginWrite and EndWrite take the name of a nested
 * section within its parent, and Flush and Close finish the output.
 */
using System;

namespace GameLibrary.Core.Data.Serialization.Interfaces
{
    public interface IDataContextWriter: IDataContext
    {
        void Flush();
        void BeginWrite(string nameInParent);
        void EndWrite(string nameInParent);
        void Close();
        
        /// <summary>
        /// The typed writers cover the same sixteen types, in the same order, as the Read methods
        /// of IDataContextReader. Each stores one value under a string key.
        /// </summary>
        void WriteByte(string key, byte value);
        void WriteBytes(string key, byte[] value);
        void WriteSByte(string key, sbyte value);
        void WriteShort(string key, short value);
        void WriteUShort(string key, ushort value);
        void WriteInt(string key, int value);
        void WriteUInt(string key, uint value);
        void WriteLong(string key, long value);
        void WriteULong(string key, ulong value);
        void WriteFloat(string key, float value);
        void WriteDouble(string key, double value);
        void WriteBool(string key, bool value);
        void WriteChar(string key, char value);
        void WriteString(string key, string value);
        void WriteDecimal(string key, decimal value);
        void WriteDateTime(string key, DateTime value);
    }
}
