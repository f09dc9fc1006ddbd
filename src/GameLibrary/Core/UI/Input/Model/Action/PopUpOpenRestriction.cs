/*
 * Restriction that passes only when the UI addon's WindowManager has no current popup.
 */
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Input.Controller;
using GameLibrary.Core.Utils;

namespace GameLibrary.Core.UI.Input.Model.Action
{
    public class PopUpOpenRestriction : InputRestriction
    {
        public override bool CheckRestriction()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var uiAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
                return uiAddon.WindowManager.CurrentPopup == null;
            }
            // Without a valid GameApp the restriction fails, so the input is blocked.
            return false;
        }
    }
}
