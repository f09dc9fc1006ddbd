/*
 * Reads a context back from JSON. The constructor parses the whole stream into nested dictionaries
 * up front, and every typed read looks its key up in the dictionary on top of a stack. BeginRead
 * pushes a named child dictionary and EndRead pops it, so reads must follow the nesting the writer
 * produced. Example: with {"Player":{"Level":3}} and context "Player", {"Level":3} sits on top and
 * ReadIntImp("Level") returns 3.
 */
using GameLibrary.Core.Data.Serialization.Implementation;
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace GameLibrary.Serializers.FileSystem.Data.Serialization.JsonStream
{

    public class ContextReader : DataContextReader
    {
        #region PROPERTIES

        /// <summary>
        /// Values are fetched by key rather than by stream offset, so read order within a level
        /// does not matter. Position has no meaning here: it reports -1 and ignores sets.
        /// </summary>
        public override bool SupportRandomAccess { get { return true; } }

        /// <summary>
        /// Stays true while at least the root dictionary remains on the stack.
        /// </summary>
        public override bool IsValid { get { return m_reader.Count > 0; } }

        public override bool CanBeClosed { get { return true; } }

        public override long Position { get { return -1L; } set { } }

        #endregion

        #region METHODS

        /// <summary>
        /// These header keys must match the ones ContextWriter writes into the same context
        /// dictionary.
        /// </summary>
        protected override string ReadHeaderTokenImpl()
        {
            return ReadStringImp("ContextHeader");
        }

        protected override uint ReadHeaderVersionImpl()
        {
            return ReadUIntImp("ContextVersion");
        }

        protected override uint ReadMasterVersionImpl()
        {
            return ReadUIntImp("MasterVersion");
        }

        #endregion

        #region METHODS

        protected override void BeginReadImpl(string nameInParent)
        {
            // Throws if the child key is absent. The value is pushed as-is, and later reads expect
            // it to be a dictionary.
            m_reader.Push(ReadItem(nameInParent));
        }

        protected override void EndReadImpl(string nameInParent)
        {
            m_reader.Pop();
        }

        protected override void CloseImp()
        {
            // Closes the stream only when the serializer opened it; a caller-supplied stream stays
            // open.
            if (m_closeStream)
            {
                m_buffer.Close();
            }
        }

        #endregion

        #region READ_IMPLEMENTATIONS

        protected override byte ReadByteImp(string key)
        {
            return Convert.ToByte(ReadItem(key));
        }

        protected override byte[] ReadBytesImp(string key)
        {
            // Byte arrays are stored as text and converted back by the base class helper.
            return StringToByteArray(Convert.ToString(ReadItem(key)));
        }

        protected override sbyte ReadSByteImp(string key)
        {
            return Convert.ToSByte(ReadItem(key));
        }

        protected override short ReadShortImp(string key)
        {
            return Convert.ToInt16(ReadItem(key));
        }

        protected override ushort ReadUShortImp(string key)
        {
            return Convert.ToUInt16(ReadItem(key));
        }

        protected override int ReadIntImp(string key)
        {
            return Convert.ToInt32(ReadItem(key));
        }

        protected override uint ReadUIntImp(string key)
        {
            return Convert.ToUInt32(ReadItem(key));
        }

        protected override long ReadLongImp(string key)
        {
            return Convert.ToInt64(ReadItem(key));
        }

        protected override ulong ReadULongImp(string key)
        {
            return Convert.ToUInt64(ReadItem(key));
        }

        protected override float ReadFloatImp(string key)
        {
            return Convert.ToSingle(ReadItem(key));
        }

        protected override double ReadDoubleImp(string key)
        {
            return Convert.ToDouble(ReadItem(key));
        }

        protected override bool ReadBoolImp(string key)
        {
            return Convert.ToBoolean(ReadItem(key));
        }

        protected override char ReadCharImp(string key)
        {
            return Convert.ToChar(ReadItem(key));
        }

        protected override string ReadStringImp(string key)
        {
            return Convert.ToString(ReadItem(key));
        }

        protected override decimal ReadDecimalImp(string key)
        {
            return Convert.ToDecimal(ReadItem(key));
        }

        protected override DateTime ReadDateTimeImp(string key)
        {
            return Convert.ToDateTime(ReadItem(key));
        }

        private object ReadItem(string key)
        {
            // A missing key throws KeyNotFoundException. Numbers come back in whatever type the
            // JSON parser chose, which is why every typed read goes through Convert.
            return (m_reader.Peek() as Dictionary<string, object>)[key];
        }
        #endregion

        #region CONSTRUCTOR

        public ContextReader(Stream buffer, string context, int nestedChilds, bool closeStream, bool prettyPrint) : base(nestedChilds)
        {
            m_closeStream = closeStream;
            m_buffer = buffer;

            if (m_buffer.CanRead)
            {
                m_reader = new Stack();
                // Consumes the entire stream here; later reads work only on the parsed
                // dictionaries.
                m_readerHelper = new JsonReader(m_buffer).Deserialize<Dictionary<string, object>>();
                m_reader.Push(m_readerHelper);

                // Descends into the context's own dictionary so header and field reads resolve
                // inside it.
                BeginReadImpl(context);
            }
            else
            {
                throw new System.InvalidOperationException("[JsonStreamDataContext] - Constructor: Can read from the buffer");
            }
        }
        #endregion

        #region ATTRIBUTES

        private readonly Dictionary<string, object> m_readerHelper;
        private Stream m_buffer;
        private readonly bool m_closeStream;

        /// <summary>
        /// Stack of dictionaries; reads resolve against the one on top.
        /// </summary>
        private readonly Stack m_reader;
        #endregion
    }

}
