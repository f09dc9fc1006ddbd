/*
 * Base for serializer backends: at initialization it gets a DataSerializerCapa from the subclass
 * and fills it from its SerializerBackendAddonConfig with the multi-context flag and a chain of
 * serialization links built from type names.
 */
using System.Collections;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.Data.Serialization;
using GameLibrary.Core.Data.Serialization.Interfaces;
using UnityEngine;

namespace GameLibrary.Core.Addons
{
    public abstract class SerializerBackendAddon : BackendAddon
    {
        #region constructors

        protected SerializerBackendAddon(SerializerBackendAddonConfig _config)
            : base(_config)
        {
        }

        #endregion

        #region public properties

        public DataSerializerCapa OverrideCAPA { get; private set; }

        public SerializerAddonData SerializerAddonData
        {
            // Null when AddonData is unset or of another type.
            get { return this.AddonData as SerializerAddonData; }
        }

        #endregion

        #region addon implementation

        protected override IEnumerator InitializeImpl(GameApp _theApp)
        {
            OverrideCAPA = CreateOverrideCapaImpl();

            yield return null;

            //Now we need to fill the CAPA with the chain
            SerializerBackendAddonConfig cfg = this.AddonConfig as SerializerBackendAddonConfig;

            OverrideCAPA.IsMultiContextEnabled = cfg.IsMultiContextEnabled;

            int chainDataLength = cfg.ChainData.Length;
            // Sized to the config so index i matches ChainData[i], and skipped entries stay null;
            // for example {"Ns.LinkA", "", "Invalid"} gives [LinkA instance, null, null].
            OverrideCAPA.ChainData = new ISerializationLink[chainDataLength];

            for (int i = 0; i < chainDataLength; ++i)
            {
                var fullTypeName = cfg.ChainData[i];

                if (string.IsNullOrEmpty(fullTypeName) || "Invalid" == fullTypeName) continue;

                // Requires a parameterless constructor; a type that is not an ISerializationLink
                // becomes null through the as cast, and a name that Type.GetType cannot resolve
                // makes CreateInstance throw.
                OverrideCAPA.ChainData[i] = System.Activator.CreateInstance(System.Type.GetType(fullTypeName)) as ISerializationLink;
            }
        }

        protected abstract DataSerializerCapa CreateOverrideCapaImpl();

        #endregion
    }
}
