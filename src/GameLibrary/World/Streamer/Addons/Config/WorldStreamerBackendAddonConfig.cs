/*
 * Provides the editor-creatable asset for the world streamer backend. It holds the stream position
 * setting and the update delay, and builds the addon from itself.
 */
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using GameLibrary.World.Streamer.Implementation;
using System;
using UnityEngine;

namespace GameLibrary.World.Streamer.Addons.Config
{

    #region CLASSES

    [CreateAssetMenu(menuName = "Game Library/Addons/World Streamer/Backend")]
    public sealed class WorldStreamerBackendAddonConfig : BackendAddonConfig
    {

        #region CONSTRUCTOR


        public WorldStreamerBackendAddonConfig() : base()
        { }

        #endregion

        #region PROPERTIES

        public override Type GetAddonType { get { return typeof(WorldStreamerBackendAddon); } }

        /// <summary>
        /// A fixed ring value reported to the addon framework for this backend.
        /// </summary>
        public override int Ring { get { return 3; } }

        public RunTimeStreamPosition StreamPosition;

        #endregion

        #region METHODS

        public override Addon CreateAddon()
        {
            // Passes this config in so the addon can read its settings.
            return new WorldStreamerBackendAddon(this);
        }
        #endregion

        #region RUN_TIME_ATTRIBUTES
        /// <summary>
        /// Defaults to half a second and can be set per asset in the editor.
        /// </summary>
        public float UpdateDelayInSeconds = 0.5f;
        #endregion
    }

    #endregion

}
