/*
 * Base class for the MonoBehaviour that drives one window's view. Initialize binds it to a Window
 * and subscribes its private handlers to that window's logic events. SetConfiguration stores a
 * configuration, runs DynamicConfigure and translates the configuration. Terminate optionally
 * stops coroutines and invokes, then unsubscribes. Each handler drops events for any other window
 * and forwards the rest to a protected virtual hook, so a subclass overrides only the hooks it
 * needs. The expected order is Initialize, then SetConfiguration, then Terminate with the same
 * window.
 */
using System;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Addons.Config;
using GameLibrary.Core.UI.Localization;
using GameLibrary.Core.UI.Windows.Animation.Model;
using GameLibrary.Core.UI.Windows.WindowModel;
using GameLibrary.Core.Utils;

namespace GameLibrary.Core.UI.Windows.ViewController
{
    public abstract class WindowViewController : LocalizableMonoBehaviour
    {
        public Window Window { get; private set; }
        
        public WindowConfiguration Configuration { get; private set; }

        /// <summary>
        /// Reports false to the base class. Translation instead happens through the explicit
        /// DoTranslateImpl call at the end of SetConfiguration, once a configuration exists.
        /// </summary>
        protected override bool AutoTranslateOnEnable
        {
            get { return false; }
        }

        #region <Client events>

        /// <summary>
        /// Window must be set before any event arrives, because every handler compares the incoming
        /// window against it.
        /// </summary>
        public void Initialize(Window _window)
        {
            Window = _window;
            SubscribeToWindowEvents(_window);
        }

        public void Terminate(Window _window)
        {
            // The singleton may already be gone, for example during shutdown. In that case the
            // addon lookup is skipped and only the unsubscribe and configuration reset run.
            if (Singleton<GameApp>.IsInstanceValid)
            {
                UIBackendAddon uiBackendAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
                if (uiBackendAddon != null)
                {
                    UIBackendAddonConfig config = (UIBackendAddonConfig) uiBackendAddon.AddonConfig;

                    // Both cleanup steps are opt-in through the UI backend addon config. With
                    // neither flag set, running coroutines and pending invokes outlive the
                    // termination.
                    if (config.StopAllCoroutines == true)
                    {
                        StopAllCoroutines();
                    }

                    if (config.CancelAllInvokes == true)
                    {
                        CancelInvoke();
                    }
                }
            }
            // Pass the same window given to Initialize, or the listeners added there stay
            // attached.
            UnsubscribeToWindowsEvents(_window);
            Configuration = null;
        }

        internal void SetConfiguration(WindowConfiguration _configuration)
        {
            Configuration = _configuration;

            // Errors in a subclass's DynamicConfigure are logged rather than thrown, so the
            // configuration is still translated below.
            try
            {
                DynamicConfigure();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }

            DoTranslateImpl();
        }

        protected override void DoTranslateImpl()
        {
            // Does nothing when no configuration is set, as is the case after Terminate.
            if (Configuration != null)
            {
                Configuration.DoTranslate(TranslationMgr);
            }
        }

        /// <summary>
        /// Internal and empty by default; a subclass overrides it for setup that does not depend on
        /// a configuration.
        /// </summary>
        protected internal virtual void StaticConfigure()
        {
        }

        /// <summary>
        /// Called from SetConfiguration after Configuration is assigned, so overrides can read it.
        /// </summary>
        protected virtual void DynamicConfigure()
        {
        }

        protected virtual void OnPreShow(bool _forward)
        {
        }

        protected virtual void OnPreHide(bool _forward)
        {
        }

        protected virtual void OnAnimationStart(GUIAnimationContext _guiAnimationContext)
        {
        }

        protected virtual void OnAnimationEnd(GUIAnimationContext _guiAnimationContext)
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        protected virtual void OnForeground()
        {
        }

        protected virtual void OnBackground()
        {
        }

        #endregion

        #region <Logic events>

        private void SubscribeToWindowEvents(Window _window)
        {
            _window.OnPreShowLogicEvent.AddListener(OnPreShowLogicEventHandler);
            _window.OnPreHideLogicEvent.AddListener(OnPreHideLogicEventHandler);
            _window.OnAnimationStartLogicEvent.AddListener(OnAnimationStartLogicEventHandler);
            _window.OnAnimationEndLogicEvent.AddListener(OnAnimationEndLogicEventHandler);
            _window.OnShowLogicEvent.AddListener(OnShowLogicEventHandler);
            _window.OnHideLogicEvent.AddListener(OnHideLogicEventHandler);
            _window.OnVisibilityChangedLogicEvent.AddListener(OnVisibilityChangedLogicEventHandler);
        }

        private void UnsubscribeToWindowsEvents(Window _window)
        {
            _window.OnVisibilityChangedLogicEvent.RemoveListener(OnVisibilityChangedLogicEventHandler);
            _window.OnHideLogicEvent.RemoveListener(OnHideLogicEventHandler);
            _window.OnShowLogicEvent.RemoveListener(OnShowLogicEventHandler);
            _window.OnAnimationEndLogicEvent.RemoveListener(OnAnimationEndLogicEventHandler);
            _window.OnAnimationStartLogicEvent.RemoveListener(OnAnimationStartLogicEventHandler);
            _window.OnPreHideLogicEvent.RemoveListener(OnPreHideLogicEventHandler);
            _window.OnPreShowLogicEvent.RemoveListener(OnPreShowLogicEventHandler);
        }

        private void OnPreShowLogicEventHandler(Window _window, bool _forward)
        {
            // The comparison restricts each hook to events about the window this controller was
            // initialized with.
            if (_window == Window)
            {
                OnPreShow(_forward);
            }
        }

        private void OnPreHideLogicEventHandler(Window _window, bool _forward)
        {
            if (_window == Window)
            {
                OnPreHide(_forward);
            }
        }

        private void OnAnimationStartLogicEventHandler(Window _window, GUIAnimationContext _guiAnimationContext)
        {
            if (_window == Window)
            {
                OnAnimationStart(_guiAnimationContext);
            }
        }

        private void OnAnimationEndLogicEventHandler(Window _window, GUIAnimationContext _guiAnimationContext)
        {
            if (_window == Window)
            {
                OnAnimationEnd(_guiAnimationContext);
            }
        }

        private void OnShowLogicEventHandler(Window _window)
        {
            if (_window == Window)
            {
                OnShow();
            }
        }

        private void OnHideLogicEventHandler(Window _window)
        {
            if (_window == Window)
            {
                OnHide();
            }
        }

        private void OnVisibilityChangedLogicEventHandler(Window _window, Window.WindowVisibility _visibility)
        {
            // Only Foreground and Background reach a hook; any other visibility value is ignored.
            switch (_visibility)
            {
                case Window.WindowVisibility.Foreground:
                    WindowOnForeground(_window);
                    break;
                case Window.WindowVisibility.Background:
                    WindowOnBackground(_window);
                    break;
                default:
                    break;
            }
        }

        private void WindowOnForeground(Window _window)
        {
            if (_window == Window)
            {
                OnForeground();
            }
        }

        private void WindowOnBackground(Window _window)
        {
            if (_window == Window)
            {
                OnBackground();
            }
        }

        #endregion
    }
}
