/*
 * Asset-menu configuration that holds the Heyzap publisher id and a demographic flag. It is also
 * the factory the add-on system calls to build a HeyzapBackendAddon from this object, and that
 * backend later reads PublisherId from it when it creates its manager.
 */
using UnityEngine;  // CreateAssetMenu

using Core = GameLibrary.Core;
using AddonsConfig = GameLibrary.Core.Addons.Config;

using HeyzapAddons  = GameLibrary.Revenue.Ads.Heyzap.Addons;

namespace GameLibrary.Revenue.Ads.Heyzap.Addons.Config
{
    [CreateAssetMenu(menuName = "Game Library/Addons/Revenue/Heyzap/Backend")]
    public sealed class HeyzapBackendAddonConfig
    : AddonsConfig.BackendAddonConfig
    {
        public bool UseDemographic = false;

        /// <summary>
        /// Assets saved with the field name PublisherID still load their value into PublisherId.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("PublisherID")]
        public string PublisherId = "0";

        /// <summary>
        /// Gets game app data type this object can create.
        /// </summary>
        public override System.Type GetAddonType
        {
            get { return typeof(HeyzapAddons.HeyzapBackendAddon); }
        }

        /// <summary>
        /// Create addon object.
        /// </summary>
        public override Core.Addons.Addon CreateAddon()
        {
            return new HeyzapAddons.HeyzapBackendAddon(this);
        }
    }
}
