/*
 * Backend half of the Heyzap integration. It owns the single HeyzapManager, builds it from the
 * config's publisher id during initialization, and shares it through the HeyzapManager property.
 * The constructor also registers HeyzapAddonUserData with the pluggable user data, so each user
 * can carry the payer flag the manager reads. The ads addon has to initialize after this backend,
 * because it takes the manager from here and calls its Init. Deinitializing here only drops the
 * reference; calling Terminate on the manager is left to the ads addon.
 */
using System.Collections;

using Core = GameLibrary.Core;

using GameLibrary.Revenue.Ads.Heyzap.Addons.Config;
using GameLibrary.Revenue.Ads.Heyzap.Addons.Data;

using AddonsData = GameLibrary.Core.Addons.Data;

using GameLibrary.Revenue.Ads.Heyzap.Integration;

using GameLibrary.Revenue.Ads.Heyzap.SaveGame.Data;
using GameLibrary.Core.SaveGame.Data;

namespace GameLibrary.Revenue.Ads.Heyzap.Addons
{
    /// <summary>
    /// Heyzap backend addon.
    /// </summary>
    public sealed class HeyzapBackendAddon
        : Core.Addons.BackendAddon
    {
        /// <summary>
        /// The same key names this addon in the proxy's AddonName and finds the per-user addon data
        /// in the manager's payer lookup.
        /// </summary>
        public static string ADDON_TOKEN = "Heyzap";

        /// <summary>
        /// Heyzap manager.
        /// </summary>
        public GameLibrary.Revenue.Ads.Heyzap.Integration.HeyzapManager HeyzapManager
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HeyzapBackendAddon"/> class.
        /// </summary>
        public HeyzapBackendAddon(HeyzapBackendAddonConfig _config)
            : base(_config)
        {
            PlugableUserData.RegisterAddonUserData(typeof(HeyzapAddonUserData));
        }

        /// <summary>
        /// Create and return addon user data.
        /// </summary>
        public override AddonsData.AddonData CreateAddonData()
        {
            return new HeyzapAddonData();
        }

        /// <summary>
        /// Internaly initialize Heyzap.
        /// </summary>
        protected override IEnumerator InitializeImpl(Core.App.GameApp _instance)
        {

            // The manager only stores the id here; nothing reaches the SDK until the ads addon
            // calls Init.
            HeyzapManager = new HeyzapManager((AddonConfig as HeyzapBackendAddonConfig).PublisherId);

            if(HeyzapManager != null)
            {
                IsInitialized = true;
            }
            else
            {
                IsInitialized = false;
            }

            yield return null;
        }

        /// <summary>
        /// Deinitialize Heyzap addon.
        /// </summary>
        protected override void DeinitializedImpl()
        {
            if(HeyzapManager != null)
            {
                HeyzapManager = null;
            }
        }

    }
}
