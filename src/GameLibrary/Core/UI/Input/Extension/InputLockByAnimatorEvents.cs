/*
 * Provides public parameterless methods that add or remove this component's LockContext on the UI
 * addon's InputManager. While any context is registered, the InputManager ignores registered
 * input. Adding the same context twice keeps a single entry, so one unlock with that context
 * clears it.
 */
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Addons.Config;
using GameLibrary.Core.UI.Input.Controller;
using GameLibrary.Core.Utils;
using UnityEngine;

namespace GameLibrary.Core.UI.Input.Extension
{
    public class InputLockByAnimatorEvents : MonoBehaviour
    {
        // use this to choose a preset context (loading, animation, etc), to know who is locking the Input
        public InputManagerLockContext LockContext;

        public void LockInputManager()
        {
            var uiAddon = GetUIAddon();
            if (uiAddon != null)
            {
                uiAddon.InputManager.AddLockContext(LockContext);
            }
        }

        public void UnlockInputManager()
        {
            var uiAddon = GetUIAddon();
            if (uiAddon != null)
            {
                uiAddon.InputManager.RemoveLockContext(LockContext);
            }
        }

        /// <summary>
        /// Returns null when the GameApp singleton is not valid or the addon under ADDON_TOKEN is
        /// not a UIBackendAddon. In that case both lock methods do nothing.
        /// </summary>
        private UIBackendAddon GetUIAddon()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                return Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;    
            }

            return null;
        }
    }
}
