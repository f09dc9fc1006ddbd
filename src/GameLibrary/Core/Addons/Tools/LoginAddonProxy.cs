/*
 * Scene component that relays events from the login addons to its own serialized UnityEvents, so
 * scene objects can listen on the proxy instead of on each addon's config. StartImpl subscribes
 * its handlers to the config events of each LoginAddon returned by GameApp.GetAddons. Each handler
 * re-invokes the matching proxy event with the same payload. OnDestroy removes those
 * subscriptions.
 */
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.Data;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace GameLibrary.Core.Addons.Tools
{
    /// <summary>
    /// This script is the base for listening to login events from the Login Addons
    /// It should be added to a gameObject
    /// </summary>
    public sealed class LoginAddonProxy : StartWhenGameAppIsReadyMonoBehaviour
    {
        public LoginAddonConfig.LoginEvent OnLoginEvent;
        public LoginAddonConfig.UpdatedUserDataEvent OnUpdatedUserDataEvent;
        public LoginAddonConfig.LogoutEvent OnLogoutEvent;


        #region private helper functions

        protected override void StartImpl()
        {
            GameApp app = GameApp.Instance;
            foreach (ILoginAddon loginAddon in app.GetAddons<ILoginAddon>())
            {
                // Only LoginAddon instances with a LoginAddonConfig are hooked, because the events
                // live on the config; other ILoginAddon implementations are skipped.
                if (loginAddon is LoginAddon addon && addon.AddonConfig is LoginAddonConfig cfg)
                {
                    cfg.OnLoginEvent.AddListener(OnLoginEventHandler);
                    cfg.OnUpdatedUserDataEvent.AddListener(OnUpdateUserDataEventHandler);
                    cfg.OnLogoutEvent.AddListener(OnLogoutEventHandler);
                }
            }
        }

        private void OnDestroy()
        {
            // Listeners are removed only while the GameApp instance is valid. The config events
            // belong to the config object, so a listener that is not removed would keep calling
            // into this destroyed proxy.
            if (GameApp.IsInstanceValid)
            {
                GameApp app = GameApp.Instance;
                foreach (ILoginAddon addon in app.GetAddons<ILoginAddon>())
                {
                    if (addon is LoginAddon loginAddon && loginAddon.AddonConfig is LoginAddonConfig cfg)
                    {
                        cfg.OnLogoutEvent.RemoveListener(OnLogoutEventHandler);
                        cfg.OnUpdatedUserDataEvent.RemoveListener(OnUpdateUserDataEventHandler);
                        cfg.OnLoginEvent.RemoveListener(OnLoginEventHandler);

                    }
                }
            }
        }

        private void OnLoginEventHandler(LoginAddonConfig.OnLoginEventData _data)
        {
            OnLoginEvent.Invoke(_data);
        }

        private void OnUpdateUserDataEventHandler(LoginAddonConfig.OnUpdatedUserEventData _data)
        {
            OnUpdatedUserDataEvent.Invoke(_data);
        }

        private void OnLogoutEventHandler(LoginAddonConfig.OnLogoutEventData _data)
        {
            OnLogoutEvent.Invoke(_data);
        }

        #endregion
    }
}
