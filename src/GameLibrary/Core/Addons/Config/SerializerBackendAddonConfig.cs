/*
 * Config for serializer backends: a multi-context flag and the ChainData type names that
 * SerializerBackendAddon turns into serialization links.
 */
using System;

namespace GameLibrary.Core.Addons.Config
{
    public abstract class SerializerBackendAddonConfig : BackendAddonConfig
    {
        public override string AddonName => this.GetType().Name.Replace("SerializerBackendAddonConfig", string.Empty);

        public bool IsMultiContextEnabled;

        public string[] ChainData;
    }
}
