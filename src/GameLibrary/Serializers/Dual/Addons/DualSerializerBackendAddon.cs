/*
 * Makes the dual reader and writer available through DataSerializerFactory while the addon is
 * initialized, and holds the names of the two serializers they forward to, taken from the config.
 * Initialization waits for the base coroutine to finish, then registers both types and only then
 * sets IsInitialized. Deinitialization unregisters the same two types. The override capa combines
 * the override capas of the two named serializers, fetched from the running app instance.
 */
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.Data.Serialization;
using GameLibrary.Serializers.Dual.Addons.Config;
using GameLibrary.Serializers.Dual.Addons.Data;
using GameLibrary.Serializers.Dual.Data.Serialization.Dual;
using System.Collections;
using UnityEngine;

namespace GameLibrary.Serializers.Dual.Addons
{
    [DisallowMultipleComponent]
    public sealed class DualSerializerBackendAddon : SerializerBackendAddon
    {
        #region CONSTS 

        /// <summary>
        /// Returned by SerializerImpl.GetBackendAddonToken, which links the dual reader and writer
        /// to this addon.
        /// </summary>
        public static string ADDON_TOKEN = "Dual";

        #endregion CONSTS 

        #region Fields

        /// <summary>
        /// Both names are copied from the config once, in the constructor.
        /// SerializerImpl.SetParametersImpl and SerializerWriter.CustomSetParametersImpl read them
        /// to pick the inner serializers, and an empty name leaves that side without one.
        /// </summary>
        public string SerializerAName;
        public string SerializerBName;

        #endregion

        public DualSerializerBackendAddon(DualSerializerBackendAddonConfig _config) : base(_config)
        {
            SerializerAName = _config.SerializerA;
            SerializerBName = _config.SerializerB;
        }

        public override AddonData CreateAddonData()
        {
            return new DualAddonData();
        }

        protected override IEnumerator InitializeImpl(GameApp _theApp)
        {
            // The base initialization completes before the factory registration, so the types are
            // not registered while the base setup is still pending.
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

        /// <summary>
        /// Returns null when no valid GameApp instance exists, so callers must handle a missing
        /// capa. Otherwise each side gets whatever the app returns for its serializer name.
        /// </summary>
        protected override DataSerializerCapa CreateOverrideCapaImpl()
        {
            if (GameApp.IsInstanceValid)
            {
                GameApp app = GameApp.Instance;
                return new DualDataSerializerCapa
                {
                    CapaA = app.GetOverrideCAPA(SerializerAName),
                    CapaB = app.GetOverrideCAPA(SerializerBName)
                };
            }

            return null;
        }
    }
}
