/*
 * Makes the binary stream reader and writer available through DataSerializerFactory. Registration
 * happens after the base initialization coroutine completes, and IsInitialized is set only after
 * that. Deinitialization unregisters the same two types. Each request for an override capa returns
 * a new BinaryStreamDataSerializerCapa.
 */
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.Data.Serialization;
using GameLibrary.Serializers.FileSystem.Addons.Config;
using GameLibrary.Serializers.FileSystem.Addons.Data;
using GameLibrary.Serializers.FileSystem.Data.Serialization.BinaryStream;
using System.Collections;
using UnityEngine;

namespace GameLibrary.Serializers.FileSystem.Addons
{
    [DisallowMultipleComponent]
    public sealed class BinaryStreamSerializerBackendAddon : SerializerBackendAddon
    {
        #region CONSTS 

        /// <summary>
        /// The token that names this backend addon.
        /// </summary>
        public static string ADDON_TOKEN = "BinaryStream";

        #endregion CONSTS 

        public BinaryStreamSerializerBackendAddon(BinaryStreamSerializerBackendAddonConfig _config) : base(_config)
        {
        }

        public override AddonData CreateAddonData()
        {
            return new BinaryStreamSerializerAddonData();
        }

        protected override IEnumerator InitializeImpl(GameApp _theApp)
        {
            // The base initialization completes before the reader and writer types are registered
            // with the factory.
            yield return _theApp.StartCoroutine(base.InitializeImpl(_theApp));

            DataSerializerFactory.RegisterReader(typeof(SerializerReader));
            DataSerializerFactory.RegisterWriter(typeof(SerializerWriter));

            IsInitialized = true;
        }

        protected override void DeinitializedImpl()
        {
            DataSerializerFactory.UnRegisterReader(typeof(SerializerReader));
            DataSerializerFactory.UnRegisterWriter(typeof(SerializerWriter));
        }

        protected override DataSerializerCapa CreateOverrideCapaImpl()
        {
            return new BinaryStreamDataSerializerCapa();
        }
    }
}
