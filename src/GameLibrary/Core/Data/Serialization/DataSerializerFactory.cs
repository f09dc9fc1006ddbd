/*
 * Keeps one registry of reader types and one of writer types, each keyed by the last segment of
 * the type's namespace, so a second type from a namespace with the same last segment replaces the
 * first. Creation looks the name up under the registry's lock, instantiates the type through its
 * parameterless constructor, and sets its capabilities and then its parameters. It then wraps the
 * result in a reader or writer facade.
 */
using System;
using System.Collections.Generic;
using GameLibrary.Core.Data.Serialization.Implementation;

namespace GameLibrary.Core.Data.Serialization
{
    /// <summary>
    /// The serializers the addons register, by name: the last part of the serializer's namespace
    /// (JsonStream, BinaryStream, Dual)
    /// </summary>
    public static class DataSerializerFactory
    {
        private static readonly Dictionary<string, Type> s_readers = new Dictionary<string, Type>();
        private static readonly Dictionary<string, Type> s_writers = new Dictionary<string, Type>();

        public static void RegisterReader(Type _type)
        {
            lock (s_readers)
                s_readers[NameOf(_type)] = _type;
        }

        public static void RegisterWriter(Type _type)
        {
            lock (s_writers)
                s_writers[NameOf(_type)] = _type;
        }

        public static void UnRegisterReader(Type _type)
        {
            lock (s_readers)
                s_readers.Remove(NameOf(_type));
        }

        public static void UnRegisterWriter(Type _type)
        {
            lock (s_writers)
                s_writers.Remove(NameOf(_type));
        }

        public static DataSerializerReader CreateReader(string _serializerName, Dictionary<string, object> _parameters, DataSerializerCapa _capa = null)
        {
            return new DataSerializerReader(Create<DataContextReader>(s_readers, _serializerName, _parameters, _capa));
        }

        public static DataSerializerWriter CreateWriter(string _serializerName, Dictionary<string, object> _parameters, DataSerializerCapa _capa = null)
        {
            return new DataSerializerWriter(Create<DataContextWriter>(s_writers, _serializerName, _parameters, _capa));
        }

        internal static string NameOf(Type _type)
        {
            var ns = _type.Namespace ?? string.Empty;
            // For "Game.Saves.JsonStream" this returns "JsonStream". With no dot, LastIndexOf
            // gives -1 and the whole namespace is kept, and a null namespace gives "".
            return ns.Substring(ns.LastIndexOf('.') + 1);
        }

        private static DataSerializerImpl<T> Create<T>(Dictionary<string, Type> _registry, string _name, Dictionary<string, object> _parameters, DataSerializerCapa _capa) where T : Interfaces.IDataContext
        {
            Type type;
            lock (_registry)
            {
                // A null name is looked up as "", which only a type with no namespace is
                // registered under.
                if (!_registry.TryGetValue(_name ?? string.Empty, out type))
                    throw new InvalidOperationException("[DataSerializerFactory] - No serializer registered as " + _name);
            }
            // The cast throws when the registered type is not a serializer of the requested
            // context kind. Capabilities are set before parameters, so SetParametersImpl can
            // already see them.
            var serializer = (DataSerializerImpl<T>)Activator.CreateInstance(type);
            serializer.SetCAPA(_capa);
            serializer.SetParameters(_parameters);
            return serializer;
        }
    }
}
