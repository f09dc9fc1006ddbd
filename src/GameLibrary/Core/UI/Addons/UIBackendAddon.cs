/*
 * Acts as the UI backend addon: it creates and owns the translation, window and input managers and
 * releases them on deinitialization. InitializeImpl builds the TranslationManager, then the
 * WindowManager, then an InputManager bound to that WindowManager. It also hooks the app's
 * new-game and game-loaded events so that the locale in the addon's UIAddonData is loaded into the
 * TranslationManager. Other components find these managers by looking the addon up under
 * ADDON_TOKEN.
 */
using System.Collections;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons.Config;
using GameLibrary.Core.UI.Input.Controller;
using GameLibrary.Core.UI.Localization;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.Utils;

namespace GameLibrary.Core.UI.Addons
{
    public sealed class UIBackendAddon : BackendAddon
    {
        /// <summary>
        /// Token UI 
        /// </summary>
        public static string ADDON_TOKEN = "UI";
        
        public UIBackendAddon(UIBackendAddonConfig _config) : base(_config) { }

        #region Properties

        public InputManager InputManager { get; private set; }
        public WindowManager WindowManager { get; private set; }
        public TranslationManager TranslationMgr { get; private set; }
        
        #endregion
        
        #region Implementation
        
        public override AddonData CreateAddonData()
        {
            return new UIAddonData();
        }
        
        protected override IEnumerator InitializeImpl(GameApp _theApp)
        {
            // Yields one step before any setup, so the managers exist only after the coroutine has
            // been advanced past this point.
            yield return null;
            
            _theApp.OnGameNewEvent.AddListener(OnGameNewEventHandler);
            _theApp.OnGameLoadedEvent.AddListener(OnGameLoadedEventHandler);
            
            var curConfig = AddonConfig as UIBackendAddonConfig;
            
            // initialize translation manager
            if (null == TranslationMgr) 
                TranslationMgr = new TranslationManager(curConfig);
            
            // WindowManager config
            if (null == WindowManager)
                WindowManager = new WindowManager(_theApp);
            
            // InputManager config
            if (null == InputManager)
            {
                // Created after WindowManager because its constructor subscribes to that manager's
                // state-change event. The config's handler then receives every lock or unlock
                // state change.
                InputManager = new InputManager(WindowManager);
                InputManager.OnInputManagerStateEvent.AddListener(curConfig.OnInputManagerStateEventHandler);
            }
            
            // When InitialWindow is None, the WindowManager is still created but is not
            // initialized.
            if (curConfig.InitialWindow != WindowId.None)
                WindowManager.Initialize(curConfig);
            
            IsInitialized = true;
        }

        protected override void DeinitializedImpl()
        {
            if (null != InputManager)
            {
                var config = AddonConfig as UIBackendAddonConfig;
                // Removes the same config handler that was added at initialization, taken from the
                // current AddonConfig instance.
                InputManager.OnInputManagerStateEvent.RemoveListener(config.OnInputManagerStateEventHandler);
                InputManager = null;
            }

            if (null != WindowManager)
            {
                WindowManager = null;
            }

            if (null != TranslationMgr)
            {
                TranslationMgr = null;
            }
            
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var theApp = Singleton<GameApp>.Instance;
                theApp.OnGameNewEvent.RemoveListener(OnGameNewEventHandler);
                theApp.OnGameLoadedEvent.RemoveListener(OnGameLoadedEventHandler);
            }
        }

        #endregion

        #region Event Handlers
        
        /// <summary>
        /// Reads the locale from the addon's UIAddonData and loads it. A new game and a successful
        /// load both apply that locale, and a failed load leaves the current translation as it is.
        /// </summary>
        private void OnGameNewEventHandler()
        {
            var uiData = AddonData as UIAddonData;
            TranslationMgr.LoadLocale(uiData.Locale);
        }

        private void OnGameLoadedEventHandler(bool _success)
        {
            if (_success)
                OnGameNewEventHandler();
        }
        
        #endregion
    }
}
