/*
 * Builds a serializer that writes every value to up to two inner serializers, A and B, and reads
 * from whichever one a caller picks. ContextWriter passes each call to context A and then to
 * context B, skipping a side that is null. ContextReader passes every call to a single inner
 * context. SerializerImpl fills a ConflictData for each side from the addon's serializer names,
 * the capa and the activation parameters. SerializerWriter creates both inner writers while
 * parameters are being set. SerializerReader creates its inner reader only when ChooseA or ChooseB
 * is called, so it yields no contexts before that.
 */
using GameLibrary.Core.Data.Serialization;
using GameLibrary.Core.Data.Serialization.Conflict;
using GameLibrary.Core.Data.Serialization.Implementation;
using GameLibrary.Core.Data.Serialization.Interfaces;
using GameLibrary.Serializers.Dual.Addons;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GameLibrary.Serializers.Dual.Data.Serialization.Dual
{
    /// <summary>
    /// Wraps one inner reader context. It passes each read to the inner context's public method,
    /// not its Impl, so the inner context still runs its own base-class handling for keys and
    /// nesting.
    /// </summary>
    public class ContextReader : DataContextReader
    {
        DataContextReader m_innerContext = null;

        public ContextReader(DataContextReader innerContext) : base()
        {
            m_innerContext = innerContext;
        }

        /// <summary>
        /// Reports random access regardless of what the inner context supports.
        /// </summary>
        public override bool SupportRandomAccess => true;

        public override bool IsValid => m_innerContext.IsValid;

        public override bool CanBeClosed => m_innerContext.CanBeClosed;

        public override long Position
        {
            get => m_innerContext.Position;
            set => m_innerContext.Position = value;
        }

        public override bool ReadMasterHeader()
        {
            return m_innerContext.ReadMasterHeader();
        }

        /// <summary>
        /// The wrapper has no header of its own: the token is empty and both versions are 0. Real
        /// header data is read only through ReadMasterHeader on the inner context.
        /// </summary>
        protected override string ReadHeaderTokenImpl()
        {
            return string.Empty;
        }

        protected override uint ReadHeaderVersionImpl()
        {
            return 0;
        }

        protected override uint ReadMasterVersionImpl()
        {
            return 0;
        }

        protected override void BeginReadImpl(string nameInParent)
        {
            m_innerContext.BeginRead(nameInParent);
        }

        protected override void EndReadImpl(string nameInParent)
        {
            m_innerContext.EndRead(nameInParent);
        }

        /// <summary>
        /// Does not close the inner context; SerializerReader.Close closes the inner serializer
        /// instead.
        /// </summary>
        protected override void CloseImp()
        {
        }

        /// <summary>
        /// Each typed read below passes the key unchanged to the matching read on the inner context
        /// and returns its result.
        /// </summary>
        protected override byte ReadByteImp(string key)
        {
            return m_innerContext.ReadByte(key);
        }

        protected override byte[] ReadBytesImp(string key)
        {
            return m_innerContext.ReadBytes(key);
        }

        protected override sbyte ReadSByteImp(string key)
        {
            return m_innerContext.ReadSByte(key);
        }

        protected override short ReadShortImp(string key)
        {
            return m_innerContext.ReadShort(key);
        }

        protected override ushort ReadUShortImp(string key)
        {
            return m_innerContext.ReadUShort(key);
        }

        protected override int ReadIntImp(string key)
        {
            return m_innerContext.ReadInt(key);
        }

        protected override uint ReadUIntImp(string key)
        {
            return m_innerContext.ReadUInt(key);
        }

        protected override long ReadLongImp(string key)
        {
            return m_innerContext.ReadLong(key);
        }

        protected override ulong ReadULongImp(string key)
        {
            return m_innerContext.ReadULong(key);
        }

        protected override float ReadFloatImp(string key)
        {
            return m_innerContext.ReadFloat(key);
        }

        protected override double ReadDoubleImp(string key)
        {
            return m_innerContext.ReadDouble(key);
        }

        protected override bool ReadBoolImp(string key)
        {
            return m_innerContext.ReadBool(key);
        }

        protected override char ReadCharImp(string key)
        {
            return m_innerContext.ReadChar(key);
        }

        protected override string ReadStringImp(string key)
        {
            return m_innerContext.ReadString(key);
        }

        protected override decimal ReadDecimalImp(string key)
        {
            return m_innerContext.ReadDecimal(key);
        }

        protected override System.DateTime ReadDateTimeImp(string key)
        {
            return m_innerContext.ReadDateTime(key);
        }
    }

    /// <summary>
    /// Either inner context may be null, and a null side is skipped in every call. With the
    /// one-argument constructor only A receives data.
    /// </summary>
    public class ContextWriter : DataContextWriter
    {
        DataContextWriter m_innerContextA = null;
        DataContextWriter m_innerContextB = null;

        public ContextWriter(DataContextWriter innerContext) : this(innerContext, null)
        {
        }

        public ContextWriter(DataContextWriter innerContextA, DataContextWriter innerContextB) : base()
        {
            m_innerContextA = innerContextA;
            m_innerContextB = innerContextB;
        }

        public override bool SupportRandomAccess => true;

        /// <summary>
        /// A missing side counts as valid, so a writer with both sides null is still valid.
        /// </summary>
        public override bool IsValid => (m_innerContextA == null || m_innerContextA.IsValid)
                && (m_innerContextB == null || m_innerContextB.IsValid);

        /// <summary>
        /// Same null rule as IsValid: a missing side never blocks closing.
        /// </summary>
        public override bool CanBeClosed => (m_innerContextA == null || m_innerContextA.CanBeClosed) 
                && (m_innerContextB == null || m_innerContextB.CanBeClosed);

        /// <summary>
        /// Returns -1 and ignores sets, so callers cannot read or seek a position through this
        /// wrapper.
        /// </summary>
        public override long Position
        {
            get =>-1;
            set {}
        }

        /// <summary>
        /// Does nothing, so inner contexts are not flushed through this wrapper.
        /// </summary>
        public override void Flush()
        {
        }

        /// <summary>
        /// Writes the master header to A and then to B, so each inner output starts with its own
        /// header.
        /// </summary>
        public override void WriteMasterHeader()
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteMasterHeader();
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteMasterHeader();
            }
        }

        /// <summary>
        /// The token and version Impls write nothing; header content reaches the inner outputs only
        /// through WriteMasterHeader.
        /// </summary>
        protected override void WriteHeaderTokenImpl(string token)
        {
        }

        protected override void WriteHeaderVersionImpl(uint version)
        {
        }

        protected override void WriteMasterVersionImpl(uint masterVersion)
        {
        }

        /// <summary>
        /// Begin and End are passed to A and then to B with the same name, so both inner outputs
        /// stay at the same nesting level.
        /// </summary>
        protected override void BeginWriteImpl(string nameInParent)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.BeginWrite(nameInParent);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.BeginWrite(nameInParent);
            }
        }

        protected override void EndWriteImpl(string nameInParent)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.EndWrite(nameInParent);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.EndWrite(nameInParent);
            }
        }

        /// <summary>
        /// Does not close the inner contexts; SerializerWriter.Close closes the inner serializers.
        /// </summary>
        protected override void CloseImp()
        {
        }

        /// <summary>
        /// Every write below uses the same pattern: A first, then B, with the same key and value.
        /// If the call on A throws, B is not written for that value.
        /// </summary>
        protected override void WriteByteImp(string key, byte value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteByte(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteByte(key, value);
            }
        }

        /// <summary>
        /// Both sides receive the same array reference.
        /// </summary>
        protected override void WriteBytesImp(string key, byte[] value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteBytes(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteBytes(key, value);
            }
        }

        protected override void WriteSByteImp(string key, sbyte value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteSByte(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteSByte(key, value);
            }
        }

        protected override void WriteShortImp(string key, short value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteShort(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteShort(key, value);
            }
        }

        protected override void WriteUShortImp(string key, ushort value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteUShort(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteUShort(key, value);
            }
        }

        protected override void WriteIntImp(string key, int value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteInt(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteInt(key, value);
            }
        }

        protected override void WriteUIntImp(string key, uint value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteUInt(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteUInt(key, value);
            }
        }

        protected override void WriteLongImp(string key, long value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteLong(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteLong(key, value);
            }
        }

        protected override void WriteULongImp(string key, ulong value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteULong(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteULong(key, value);
            }
        }

        protected override void WriteFloatImp(string key, float value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteFloat(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteFloat(key, value);
            }
        }

        protected override void WriteDoubleImp(string key, double value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteDouble(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteDouble(key, value);
            }
        }

        protected override void WriteBoolImp(string key, bool value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteBool(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteBool(key, value);
            }
        }

        protected override void WriteCharImp(string key, char value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteChar(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteChar(key, value);
            }
        }

        protected override void WriteStringImp(string key, string value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteString(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteString(key, value);
            }
        }

        protected override void WriteDecimalImp(string key, decimal value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteDecimal(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteDecimal(key, value);
            }
        }

        protected override void WriteDateTimeImp(string key, System.DateTime value)
        {
            if (m_innerContextA != null)
            {
                m_innerContextA.WriteDateTime(key, value);
            }

            if (m_innerContextB != null)
            {
                m_innerContextB.WriteDateTime(key, value);
            }
        }
    }

    /// <summary>
    /// Holds the capas of the two inner serializers. The backend addon fills them when it builds an
    /// override capa. SetParametersImpl and SerializerWriter.CustomSetParametersImpl read them and
    /// hand them on to the factory.
    /// </summary>
    public sealed class DualDataSerializerCapa : DataSerializerCapa
    {
        public DataSerializerCapa CapaA;
        public DataSerializerCapa CapaB;

        public DualDataSerializerCapa() : base(false, false)
        {
        }
    }

    /// <summary>
    /// Holds the state shared by the dual reader and writer. Derived classes supply only
    /// CustomSetParametersImpl, which runs at the end of SetParametersImpl, and CreateInstanceImpl,
    /// which builds the context for a given name.
    /// </summary>
    public abstract class SerializerImpl<T> : DataSerializerImpl<T> where T : IDataContext
    {
        #region Consts

        /// <summary>
        /// Parameter keys that switch a side on or off. A missing key means the side is used. A key
        /// that is present must hold a bool, because the value is cast directly.
        /// </summary>
        public const string SERIALIZERA_TOKEN = "ActivateSerializerA";
        public const string SERIALIZERB_TOKEN = "ActivateSerializerB";
        protected const string DATA_TOKEN = "Data";

        #endregion Consts

        #region Fields

        /// <summary>
        /// Created on the first CreateContextImpl call; its presence marks that the default context
        /// names are already recorded. SerializerReader.Close rewinds and flushes it.
        /// </summary>
        protected MemoryStream m_stream;

        #endregion Fields

        #region Abstract Methods

        protected abstract void CustomSetParametersImpl();

        protected abstract T CreateInstanceImpl(string context);

        #endregion Abstract Methods

        public SerializerImpl() : base()
        {
            // Starts with an empty dual capa, so CapaA and CapaB are null at this point.
            SetCAPA(new DualDataSerializerCapa());
        }

        public override bool CanResolveConflict => true;

        public ConflictData ConflictDataA
        {
            get;
            protected set;
        }

        public ConflictData ConflictDataB
        {
            get;
            protected set;
        }

        protected override string GetBackendAddonToken => DualSerializerBackendAddon.ADDON_TOKEN;

        #region DataSerializer Overrides 

        /// <summary>
        /// Builds one ConflictData per side from the activation parameter, the addon's serializer
        /// name and the capa. For example, parameters holding only ActivateSerializerB = false give
        /// A UseSerializer true and B UseSerializer false. Both must be set before
        /// CustomSetParametersImpl runs, because the writer's version reads the addon and capa, and
        /// its later context creation reads UseSerializer.
        /// </summary>
        protected override void SetParametersImpl()
        {
            DualDataSerializerCapa capa = CAPA as DualDataSerializerCapa;

            ConflictDataA = new ConflictData()
            {
                UseSerializer = !m_parameters.ContainsKey(SERIALIZERA_TOKEN) ? true : (bool)m_parameters[SERIALIZERA_TOKEN],
                SerializerName = (m_backendAddon as DualSerializerBackendAddon).SerializerAName,
                Capa = capa.CapaA
            };

            ConflictDataB = new ConflictData()
            {
                UseSerializer = !m_parameters.ContainsKey(SERIALIZERB_TOKEN) ? true : (bool)m_parameters[SERIALIZERB_TOKEN],
                SerializerName = (m_backendAddon as DualSerializerBackendAddon).SerializerBName,
                Capa = capa.CapaB
            };

            // Called last so derived classes see both ConflictData objects already filled.
            CustomSetParametersImpl();
        }

        protected override List<string> GetValidCreateContextParametersImpl()
        {
            return new List<string>();
        }

        /// <summary>
        /// The parameters must contain CONTEXT_TOKEN; if the value is not a string, the name
        /// becomes null. Only the first call records the default context: if the first context is
        /// "Save1", both DefaultContext values become "Save1", and a later "Save2" does not change
        /// them.
        /// </summary>
        protected override T CreateContextImpl(Dictionary<string, object> parameters, int nestedChilds)
        {
            if (m_stream == null)
            {
                m_stream = new MemoryStream();
                ConflictDataA.DefaultContext = ConflictDataB.DefaultContext = parameters[CONTEXT_TOKEN] as string;
            }

            return CreateInstanceImpl(parameters[CONTEXT_TOKEN] as string);
        }

        /// <summary>
        /// Reports success without removing anything from either inner serializer.
        /// </summary>
        protected override bool DeleteContextImpl(Dictionary<string, object> parameters)
        {
            return true;
        }

        #endregion DataSerializer Overrides 
    }

    /// <summary>
    /// Reads from one inner serializer, picked through IConflict by calling ChooseA or ChooseB.
    /// Until one of them is called, CreateInstanceImpl returns null.
    /// </summary>
    public sealed class SerializerReader : SerializerImpl<DataContextReader>, IConflict
    {
        private Core.Data.Serialization.DataSerializerReader m_innerSerializer = null;

        public SerializerReader() : base()
        {
        }

        /// <summary>
        /// Creates the inner reader from side A's name, the current parameters and capa A. Calling
        /// either choice again replaces the reader. An empty name keeps the previous reader.
        /// </summary>
        public void ChooseA()
        {
            InitializeSerializer(ConflictDataA);
        }

        public void ChooseB()
        {
            InitializeSerializer(ConflictDataB);
        }

        /// <summary>
        /// Closes the inner serializer when one exists, then rewinds the shared memory stream to
        /// the start and flushes it.
        /// </summary>
        public override IEnumerator Close()
        {
            bool canClose = false;

            if (m_innerSerializer != null)
            {
                yield return m_innerSerializer.Close();
            }

            m_stream.Seek(0, SeekOrigin.Begin);
            yield return new WaitUntil(() => !canClose);
            m_stream.Flush();
        }

        protected override void CustomSetParametersImpl()
        {
        }

        /// <summary>
        /// Reuses the inner context with this name if the inner serializer already has one;
        /// otherwise it creates one with the same parameters. The result is wrapped so callers
        /// always get a ContextReader.
        /// </summary>
        protected override DataContextReader CreateInstanceImpl(string context)
        {
            if (m_innerSerializer != null)
            {
                return new ContextReader(m_innerSerializer.HasContext(context) ? 
                    m_innerSerializer.GetContext(context) : m_innerSerializer.CreateContext(context, m_parameters));
            }
            
            return null;
        }

        /// <summary>
        /// Calls the factory only for a non-empty name; exceptions from the factory are not caught
        /// here.
        /// </summary>
        private void InitializeSerializer(ConflictData conflictData)
        {
            if (!string.IsNullOrEmpty(conflictData.SerializerName))
            {
                m_innerSerializer = Core.Data.Serialization.DataSerializerFactory.CreateReader(conflictData.SerializerName, m_parameters,conflictData.Capa);
            }
        }

        /// <summary>
        /// Explicit interface members that expose the protected-set ConflictData properties through
        /// IConflict.
        /// </summary>
        ConflictData IConflict.ConflictDataA => ConflictDataA;

        ConflictData IConflict.ConflictDataB => ConflictDataB;
    }

    /// <summary>
    /// Writes the same data through up to two inner writers, one per side.
    /// </summary>
    public sealed class SerializerWriter : SerializerImpl<DataContextWriter>
    {
        private Core.Data.Serialization.DataSerializerWriter m_innerSerializerA = null;
        private Core.Data.Serialization.DataSerializerWriter m_innerSerializerB = null;

        public SerializerWriter() : base()
        {
        }

        public override bool CanResolveConflict => true;

        /// <summary>
        /// Closes A and then B, but only for a side whose writer exists and whose UseSerializer is
        /// true.
        /// </summary>
        public override IEnumerator Close()
        {
            if (m_innerSerializerA != null && ConflictDataA.UseSerializer)
            {
                yield return m_innerSerializerA.Close();
            }

            if (m_innerSerializerB != null && ConflictDataB.UseSerializer)
            {
                yield return m_innerSerializerB.Close();
            }
        }
        
        /// <summary>
        /// Creates both inner writers during SetParametersImpl, whatever UseSerializer says. A side
        /// whose name is empty, or whose creation fails, stays null.
        /// </summary>
        protected override void CustomSetParametersImpl()
        {
            m_innerSerializerA = CreateDataSerializerWriter((m_backendAddon as DualSerializerBackendAddon).SerializerAName, (CAPA as DualDataSerializerCapa).CapaA);
            m_innerSerializerB = CreateDataSerializerWriter((m_backendAddon as DualSerializerBackendAddon).SerializerBName, (CAPA as DualDataSerializerCapa).CapaB);
        }

        /// <summary>
        /// For example, with A enabled and B disabled, contextB is null and the result writes only
        /// to A. If both sides are null, the wrapper accepts writes and stores nothing.
        /// </summary>
        protected override DataContextWriter CreateInstanceImpl(string context)
        {
            DataContextWriter contextA = m_innerSerializerA != null ? GetDataContext(ConflictDataA.UseSerializer, m_innerSerializerA, context) : null;
            DataContextWriter contextB = m_innerSerializerB != null ? GetDataContext(ConflictDataB.UseSerializer, m_innerSerializerB, context) : null;

            return new ContextWriter(contextA, contextB);
        }

        /// <summary>
        /// A factory failure is logged and turned into null, so that side is skipped and the other
        /// side is still written.
        /// </summary>
        private Core.Data.Serialization.DataSerializerWriter CreateDataSerializerWriter(string serializerName, DataSerializerCapa capa)
        {
            if (!string.IsNullOrEmpty(serializerName))
            {
                try
                {
                    return Core.Data.Serialization.DataSerializerFactory.CreateWriter(serializerName, m_parameters, capa);
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError("[DualSerializer] The " + serializerName + " copy is not written: " + e.Message);
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when the side is disabled. Otherwise it reuses an existing context with
        /// this name or creates one with the current parameters.
        /// </summary>
        private DataContextWriter GetDataContext(bool useSerializer, Core.Data.Serialization.DataSerializerWriter serializer, string context)
        {
            return useSerializer ? serializer.HasContext(context) ? 
                        serializer.GetContext(context) : serializer.CreateContext(context, m_parameters) : null;
        }
    }
}
