/*
 * Base for popup windows whose background RawImage can show a captured effect texture. Initialize
 * sets up the window, then either shows the texture or makes the background transparent.
 * ClosePopup asks the UI addon's window manager to close this popup by its window id.
 */
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.WindowModel;
using GameLibrary.Core.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace GameLibrary.Core.UI.Windows.ViewController
{
    public abstract class PopupWindowViewController : WindowViewController
    {
        /// <summary>
        /// When unassigned, Initialize leaves the background untouched.
        /// </summary>
        [SerializeField] private RawImage backgroundEffectImage;

        public void Initialize(Window _window, Texture2D _effect)
        {
            Initialize(_window);

            if (backgroundEffectImage == null) return;

            if (_effect != null)
            {
                SetBackground(_effect);
            }
            else
            {
                backgroundEffectImage.color = new Color(1,1,1,0);
            }
        }

        /// <summary>
        /// Destroys a texture passed in by the caller; the popup does not keep it, so the caller
        /// decides when it is freed.
        /// </summary>
        internal void DestroyRenderedEffect(Texture2D _renderedEffect)
        {
            Destroy(_renderedEffect);
        }

        /// <summary>
        /// Close the popup
        /// </summary>
        protected void ClosePopup()
        {
            var theUIAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;

            if (theUIAddon != null)
            {
                // Passes ExecuteIfReady as the navigation priority; when the UI addon is missing,
                // the call is skipped.
                theUIAddon.WindowManager.ClosePopup(Window.WindowId, NavigationActionPriority.ExecuteIfReady);
            }
        }

        private void SetBackground(Texture2D _texture)
        {
            if (backgroundEffectImage != null)
            {
                backgroundEffectImage.enabled = true;
                backgroundEffectImage.color = new Color(1,1,1,1);
                backgroundEffectImage.texture = _texture;
                backgroundEffectImage.color = Color.white;
            }
        }
    }
}
