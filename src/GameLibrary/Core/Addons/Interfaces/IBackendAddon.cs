/*
 * Extends the addon lifecycle with a factory that creates the addon's AddonData.
 */
using GameLibrary.Core.Addons.Data;

namespace GameLibrary.Core.Addons.Interfaces
{
    public interface IBackendAddon : IAddon
    {
        AddonData CreateAddonData();
    }
}
