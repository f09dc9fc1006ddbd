/*
 * Base for backend addons: it takes a BackendAddonConfig, registers through Addon's constructor,
 * and leaves each subclass to build its AddonData through CreateAddonData.
 */
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Addons.Interfaces;

namespace GameLibrary.Core.Addons
{
    public abstract class BackendAddon : Addon, IBackendAddon
    {
        #region constructors

        protected BackendAddon(BackendAddonConfig _config)
            : base(_config)
        {
        }

        #endregion

        #region protected hooks

        public abstract AddonData CreateAddonData();

        #endregion

    }
}
