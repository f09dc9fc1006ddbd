/*
 * Scene component that binds to the backend addon registered under the Heyzap token. It supplies
 * that token as its AddonName and passes start and destroy through to the generic
 * BackendAddonProxy.
 */
using UnityEngine;

using Core = GameLibrary.Core;

namespace GameLibrary.Revenue.Ads.Heyzap.Addons.Tools
{
    using GameLibrary.Core.Utils;

    public sealed class HeyzapBackendAddonProxy
        : Core.Addons.Tools.BackendAddonProxy<HeyzapBackendAddon>
    {
        protected override string AddonName
        {
            get { return HeyzapBackendAddon.ADDON_TOKEN; }
        }

        protected override void StartImpl()
        {
            base.StartImpl();

            if (m_theBackendAddon != null)
            {
            }
        }

        protected override void OnDestroy()
        {
            if (Singleton<Core.App.GameApp>.IsInstanceValid && m_theBackendAddon != null)
            {
            }

            base.OnDestroy();
        }
    }
}
