/*
 * Reads keyed values from a data context. BeginRead and EndRead take the name of a nested section
 * within its parent, and Close ends the reader.
 */
using System;

namespace GameLibrary.Core.Data.Serialization.Interfaces
{
    public interface IDataContextReader: IDataContext
    {
        void BeginRead(string nameInParent);
        void EndRead(string nameInParent);
        void Close();
        
        /// <summary>
        /// Each typed read finds its value by a string key. There is one method for each primitive
        /// type, plus byte arrays, strings, decimals and DateTime.
        /// </summary>
        byte ReadByte(string key);
        byte[] ReadBytes(string key);
        sbyte ReadSByte(string key);
        short ReadShort(string key);
        ushort ReadUShort(string key);
        int ReadInt(string key);
        uint ReadUInt(string key);
        long ReadLong(string key);
        ulong ReadULong(string key);
        float ReadFloat(string key);
        double ReadDouble(string key);
        bool ReadBool(string key);
        char ReadChar(string key);
        string ReadString(string key);
        decimal ReadDecimal(string key);
        DateTime ReadDateTime(string key);
    }
}
