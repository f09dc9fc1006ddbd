/*
 * Plugs the JSON stream reader and writer into the data serializer factory. Registration happens
 * once base initialization has finished, and deinitialization unregisters the same two types. The
 * addon also supplies the JSON capability descriptor as its capability override.
 */
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.Data.Serialization;
using GameLibrary.Serializers.FileSystem.Addons.Config;
using GameLibrary.Serializers.FileSystem.Addons.Data;
using GameLibrary.Serializers.FileSystem.Data.Serialization.JsonStream;
using System.Collections;
using UnityEngine;

namespace GameLibrary.Serializers.FileSystem.Addons
{

    #region CLASSES

    [DisallowMultipleComponent]
    public sealed class JsonStreamSerializerBackendAddon : SerializerBackendAddon
    {

        #region CONSTANTS

        /// <summary>
        /// A static field rather than a constant, so the token can be reassigned at run time.
        /// </summary>
        public static string ADDON_TOKEN = "JsonStream";

        #endregion

        #region CONSTRUCTOR

        public JsonStreamSerializerBackendAddon(JsonStreamSerializerBackendAddonConfig _config) : base(_config)
        { }

        #endregion

        #region METHODS

        public override AddonData CreateAddonData()
        {
            return new JsonStreamSerializerAddonData();
        }

        protected override IEnumerator InitializeImpl(GameApp _theApp)
        {
            // Waits for the base coroutine to finish, so factory registration only happens on a
            // fully initialized base.
            yield return _theApp.StartCoroutine(base.InitializeImpl(_theApp));

            DataSerializerFactory.RegisterReader(typeof(SerializerReader));
            DataSerializerFactory.RegisterWriter(typeof(SerializerWriter));

            // Set last, after both types are registered, so nothing sees the addon as ready before
            // the serializers are available.
            IsInitialized = true;
        }

        protected override void DeinitializedImpl()
        {
            // Removes exactly the types that InitializeImpl registered.
            DataSerializerFactory.UnRegisterReader(typeof(SerializerReader));
            DataSerializerFactory.UnRegisterWriter(typeof(SerializerWriter));
        }

        protected override DataSerializerCapa CreateOverrideCapaImpl()
        {
            return new JsonStreamDataSerializerCapa();
        }

        #endregion

    }

    #endregion

}
