/*
 * Holds the UI backend addon's settings as a Unity asset made from the asset menu: window ids,
 * preload and unload choices, canvas prefab, locale options, window data and a flow chart path.
 * CreateAddon builds a UIBackendAddon around this asset, and GetAddonType names that same type.
 * The asset also carries an input manager state event, and its handler re-raises each given state
 * to every listener.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;

using GameLibrary.Core.UI.Windows.Database;

using GameLibrary.Core.UI.Windows.Controller.MemoryManagement;
using GameLibrary.Core.UI.Input.Controller;

namespace GameLibrary.Core.UI.Addons.Config
{
    [CreateAssetMenu(menuName = "Game Library/Addons/UI/Backend")]
    public sealed class UIBackendAddonConfig : BackendAddonConfig
    {
        #region Inspector

#pragma warning disable 0649

        public WindowId InitialWindow;
        public WindowId LoadingWindow;


        public WindowCategory PreLoadStrategy;
        public WindowCategory UnLoadStrategy;
        public float PreLoadDelay = -1.0f;
        public float UnLoadDelay = -1.0f;

        public GameObject CanvasPrefab;

        public SystemLanguage DefaultLanguage = SystemLanguage.English;
        public string LocaleDomain = string.Empty;
        public string LocalesFolder = "locales";

        /// <summary>
        /// Starts as an empty list rather than null, so an asset with no windows set up still has a
        /// list to read.
        /// </summary>
        public List<WindowData> WindowsData = new List<WindowData>();

        public string FlowChartPath;
        public string FlowChartFullPath;

        public bool StopAllCoroutines;
        public bool CancelAllInvokes;

        #pragma warning restore 0649

#endregion

#region OnInputManagerStateEvent

        /// <summary>
        /// UIBackendAddonProxy adds its handler to this event in StartImpl and removes it in
        /// OnDestroy.
        /// </summary>
        public InputManager.InputManagerStateEvent OnInputManagerStateEvent = new InputManager.InputManagerStateEvent();
        /// <summary>
        /// Handles the input manager state event.
        /// </summary>
        /// <param name="_state">New State.</param>
        public void OnInputManagerStateEventHandler(InputManager.State _state)
        {
            this.OnInputManagerStateEvent.Invoke(_state);
        }

#endregion

#region BackendAddonConfig

        public override Type GetAddonType { get { return typeof(UIBackendAddon); } }

        public override Addon CreateAddon()
        {
            // Hands this asset to the addon, which exposes it as AddonConfig; the proxy casts it
            // back to reach the event above.
            return new UIBackendAddon(this);
        }
#endregion
    }
}
