/*
 * Provides a scene-side proxy that locates the world streamer backend addon by its token. It
 * forwards viewer changes to that addon once found, and ignores them while no addon is resolved.
 */
using GameLibrary.Core.Addons.Tools;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.World.Streamer.Addons.Config;
using GameLibrary.World.Streamer.Implementation;
using UnityEngine;

namespace GameLibrary.World.Streamer.Addons.Tools
{
    #region CLASSES

    public sealed class WorldStreamerBackendAddonProxy : BackendAddonProxy<WorldStreamerBackendAddon>
    {
        #region CONSTRUCTOR

        public WorldStreamerBackendAddonProxy() : base()
        { }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// The base class uses this token to find the backend addon.
        /// </summary>
        protected override string AddonName { get { return WorldStreamerBackendAddon.ADDON_TOKEN; } }

        #endregion

        #region METHODS

        protected override void StartImpl()
        {
            // Runs the base start first, since that is where the backend addon reference gets
            // resolved.
            base.StartImpl();

            if (m_theBackendAddon != null)
            {
            }
        }

        protected override void OnDestroy()
        {
            if (GameApp.IsInstanceValid && m_theBackendAddon != null)
            {
            }

            // Called last so the base can release the addon reference after this class's own
            // checks.
            base.OnDestroy();
        }

        public void SetStreamerViewer(RunTimeStreamerViewer _viewer)
        {
            // Without a resolved addon the viewer is dropped without error, so calls made before
            // StartImpl have no effect.
            if (m_theBackendAddon != null)
            {
                m_theBackendAddon.SetStreamerViewer(_viewer);
            }
        }
        #endregion
    }

    #endregion

}
