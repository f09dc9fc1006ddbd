/*
 * Builds a context as an in-memory tree of dictionaries and writes it to the stream as JSON only
 * when the context closes. Each typed write adds a key to the dictionary on top of a stack.
 * BeginWrite adds a child dictionary under its name and pushes it, and EndWrite pops it. Example:
 * context "Player" plus WriteIntImp("Level", 3) gives {"Player":{"Level":3}}, which ContextReader
 * walks back the same way.
 */
using GameLibrary.Core.Data.Serialization.Implementation;
using JsonFx.Json;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace GameLibrary.Serializers.FileSystem.Data.Serialization.JsonStream
{

    public class ContextWriter : DataContextWriter
    {
        #region PROPERTIES

        /// <summary>
        /// Values are addressed by key, so there is no stream position: Position reports -1 and
        /// ignores sets.
        /// </summary>
        public override bool SupportRandomAccess { get { return true; } }

        /// <summary>
        /// Reflects the stream's length, which only grows once CloseImp serializes the tree.
        /// </summary>
        public override bool IsValid { get { return m_buffer.Length > 0; } }

        public override bool CanBeClosed { get { return true; } }

        public override long Position { get { return -1L; } set { } }

        #endregion

        #region WRITE_HEADER

        protected override void WriteHeaderTokenImpl(string token)
        {
            // ContextReader reads these header key names back, so they must not change on one side
            // only.
            WriteStringImp("ContextHeader", token);
        }

        protected override void WriteHeaderVersionImpl(uint version)
        {
            WriteUIntImp("ContextVersion", version);
        }

        protected override void WriteMasterVersionImpl(uint masterVersion)
        {
            WriteUIntImp("MasterVersion", masterVersion);
        }

        #endregion

        #region METHODS

        protected override void BeginWriteImpl(string nameInParent)
        {
            var current = new Dictionary<string, object>();
            // The child is attached to its parent before it is pushed, so everything written into
            // it later appears in the final tree.
            AddItem(nameInParent, current);
            m_writer.Push(current);
        }

        protected override void EndWriteImpl(string nameInParent)
        {
            m_writer.Pop();
        }

        protected override void CloseImp()
        {
            // Serializes the whole tree from the root; nothing reaches the stream before this
            // point.
            var writer = new JsonWriter(m_buffer);
            writer.Settings.PrettyPrint = m_prettyPrint;
            writer.Write(m_writerHelper);
            // Flushes the text writer's buffered output into the stream before the stream itself
            // is flushed.
            writer.TextWriter.Flush();
            m_buffer.Flush();
            // Only streams the serializer opened are closed; caller-supplied ones stay open.
            if (m_closeStream)
            {
                m_buffer.Close();
            }
        }

        #endregion

        #region WRITE_IMPLEMENTATIONS

        protected override void WriteByteImp(string key, byte value) { AddItem(key, value); }

        /// <summary>
        /// Byte arrays are turned into text by the base class helper so they fit in JSON.
        /// </summary>
        protected override void WriteBytesImp(string key, byte[] value) { AddItem(key, ByteArrayToString(value)); }

        protected override void WriteSByteImp(string key, sbyte value) { AddItem(key, value); }

        protected override void WriteShortImp(string key, short value) { AddItem(key, value); }

        protected override void WriteUShortImp(string key, ushort value) { AddItem(key, value); }

        protected override void WriteIntImp(string key, int value) { AddItem(key, value); }

        protected override void WriteUIntImp(string key, uint value) { AddItem(key, value); }

        protected override void WriteLongImp(string key, long value) { AddItem(key, value); }

        protected override void WriteULongImp(string key, ulong value) { AddItem(key, value); }

        protected override void WriteFloatImp(string key, float value) { AddItem(key, value); }

        protected override void WriteDoubleImp(string key, double value) { AddItem(key, value); }

        protected override void WriteBoolImp(string key, bool value) { AddItem(key, value); }

        protected override void WriteCharImp(string key, char value) { AddItem(key, value); }

        protected override void WriteStringImp(string key, string value) { AddItem(key, value); }

        protected override void WriteDecimalImp(string key, decimal value) { AddItem(key, value); }

        protected override void WriteDateTimeImp(string key, System.DateTime value) { AddItem(key, value); }

        private void AddItem(string key, object value)
        {
            var current = m_writer.Peek() as Dictionary<string, object>;
            // Dictionary.Add throws on a repeated key, so each key, header keys included, can be
            // written once per level.
            current.Add(key, value);
        }
        #endregion

        #region CONSTRUCTOR

        public ContextWriter(Stream buffer, string context, int nestedChilds, bool closeStream, bool prettyPrint) : base(nestedChilds)
        {
            m_buffer = buffer;
            m_closeStream = closeStream;
            m_prettyPrint = prettyPrint;
            if (m_buffer.CanWrite)
            {
                m_writer = new Stack();
                // The root holds only the context's entry, hence a capacity of one.
                m_writerHelper = new Dictionary<string, object>(1);
                m_writer.Push(m_writerHelper);

                // Opens the context's own dictionary so header and field writes land inside it.
                BeginWriteImpl(context);
            }
            else
            {
                throw new System.InvalidOperationException("[JsonStreamDataContext] - Constructor: Can write to the buffer");
            }
        }
        #endregion

        #region ATTRIBUTES

        private readonly Dictionary<string, object> m_writerHelper;
        private Stream m_buffer;
        private readonly bool m_closeStream;
        private readonly bool m_prettyPrint;

        private readonly Stack m_writer;
        #endregion

        #region METHODS

        /// <summary>
        /// Writes stay in the tree until CloseImp, so there is nothing to flush here.
        /// </summary>
        public override void Flush()
        {
        }
        #endregion
    }

}
