using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using UnityEngine;

namespace GameLibrary.Core.Addons.Tools
{
    /// <summary>
    /// This script is the base for custom Backend Addon Proxy and should be extended.
    /// Any class extending from this, should be add to its gameObject
    /// </summary>
    public abstract class BackendAddonProxy<T> : StartWhenGameAppIsReadyMonoBehaviour where T : BackendAddon
    {
        #region private members

        protected T m_theBackendAddon;

        #endregion

        #region private helper functions

        protected override void StartImpl()
        {
            m_theBackendAddon = GetBackendAddon();
        }


        /// <summary>
        /// Gets the backend addon specific script given the name of the addon defined in the addon config
        /// </summary>
        /// <returns></returns>
        private T GetBackendAddon()
        {
            return GameApp.Instance.GetAddon<IBackendAddon>(AddonName) as T;
        }

        /// <summary>
        /// Releases the reference to the backend addon
        /// </summary>
        protected virtual void OnDestroy()
        {
            m_theBackendAddon = null;
        }

        protected abstract string AddonName { get; }

        #endregion
    }
}
