/*
 * Scene-side proxy for the UI backend addon that relays input manager state changes. On start it
 * subscribes to the event on the addon's config asset. Its handler then re-invokes the proxy's own
 * event with the same state, so scene objects can listen here. On destroy it unsubscribes before
 * the base teardown.
 */
using UnityEngine;
using UnityEngine.Events;

using GameLibrary.Core.Addons.Tools;
using GameLibrary.Core.Utils;
using GameLibrary.Core.App;

using GameLibrary.Core.UI.Addons.Config;
using GameLibrary.Core.UI.Input.Controller;

namespace GameLibrary.Core.UI.Addons.Tools
{
    public sealed class UIBackendAddonProxy : BackendAddonProxy<UIBackendAddon>
    {
        #region Protected

        protected override string AddonName { get { return UIBackendAddon.ADDON_TOKEN; } }

        protected override void StartImpl()
        {
            // Base setup runs first, and the addon reference is checked only after it.
            base.StartImpl();

            // With no addon there is no config to subscribe to, so this proxy never relays states.
            if (null != this.m_theBackendAddon)
                (this.m_theBackendAddon.AddonConfig as UIBackendAddonConfig).OnInputManagerStateEvent.AddListener(this.OnInputManagerStateEventHandler);
        }

        protected override void OnDestroy()
        {
            // Removal is skipped when the GameApp singleton is no longer valid or no addon was
            // obtained.
            if (Singleton<GameApp>.IsInstanceValid && null != this.m_theBackendAddon)
                (this.m_theBackendAddon.AddonConfig as UIBackendAddonConfig).OnInputManagerStateEvent.RemoveListener(this.OnInputManagerStateEventHandler);

            base.OnDestroy();
        }

#endregion

#region OnInputManagerStateEvent

        /// <summary>
        /// Each state from the config event is invoked on this event unchanged.
        /// </summary>
        public InputManager.InputManagerStateEvent OnInputManagerStateEvent = new InputManager.InputManagerStateEvent();
        /// <summary>
        /// Handles the input manager state event.
        /// </summary>
        /// <param name="_state">New State.</param>
        private void OnInputManagerStateEventHandler(InputManager.State _state)
        {
            this.OnInputManagerStateEvent.Invoke(_state);
        }

        #endregion
    }
}
