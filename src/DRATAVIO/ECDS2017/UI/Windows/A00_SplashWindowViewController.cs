/*
 * Runs the splash screen, which waits first for the app and then for the player's data before it
 * moves on. OnPreShow subscribes to the GameApp ready event and to the userLoader's data-ready
 * event, and it puts up a loading overlay with no configuration. When the app is ready, the
 * userLoader component is enabled. When user data is ready, the controller hands GarageLevelLoader
 * to the shared loading configuration, shows the loading window with it and navigates to
 * NextWindow. OnHide hides the overlay and removes both listeners.
 */
using DRATAVIO.ECDS2017.Gameplay;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    using GameLibrary.Core.Addons.Interfaces;
    using GameLibrary.Core.App;
    using GameLibrary.Core.App.Utils;
    using GameLibrary.Core.UI.Addons;
    using GameLibrary.Core.UI.Windows.Controller;
    using GameLibrary.Core.UI.Windows.Database;
    using GameLibrary.Core.UI.Windows.ViewController;
    using GameLibrary.Core.Utils;

	/// <summary>
	/// Class <c>A00_SplashWindowViewController</c> handles the Splash screen windows and it functionality
	/// </summary>
	public class A00_SplashWindowViewController : NavigationWindowViewController
	{
	    #region Fields

	    /// <summary>
	    /// The id of the next window to show.
	    /// </summary>
	    public WindowId NextWindow;

	    /// <summary>
	    /// The user loader.
	    /// </summary>
	    public UserLoader userLoader;

        /// <summary>
        /// The load garage configuration.
        /// </summary>
        public A01_PreLoadWindowViewConfiguration LoadGarageConfiguration;

        /// <summary>
        /// The garage level waiting loader.
        /// </summary>
        public WaitForNextLevel GarageLevelLoader;

        /// <summary>
        /// The window manager.
        /// </summary>
        private WindowManager m_windowMgr;

	    #endregion

	    #region Public Methods

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();
            
            // The returned strings are discarded; these are the same keys that the loading screen
            // controller reads for its labels and tips.
            TranslationMgr.GetString("STR_BETA_HEADER");
            TranslationMgr.GetString("STR_BETA_BODY");
            TranslationMgr.GetString("STR_LOADING");
            TranslationMgr.GetString("STR_LOADING_LEGAL");
            TranslationMgr.GetString("STR_TAP_TO_CONTINUE");
            TranslationMgr.GetString("STR_LOADING_TIP_1");
            TranslationMgr.GetString("STR_LOADING_TIP_2");
            TranslationMgr.GetString("STR_LOADING_TIP_3");
            TranslationMgr.GetString("STR_LOADING_TIP_4");
            TranslationMgr.GetString("STR_LOADING_TIP_5");
            TranslationMgr.GetString("STR_LOADING_TIP_6");
            TranslationMgr.GetString("STR_LOADING_TIP_7");
            TranslationMgr.GetString("STR_LOADING_TIP_8");
        }

        /// <summary>
        /// This OnPreShow is meant to be changed to fit specific.
        /// </summary>
        /// <param name="_forward">If set to <c>true</c> the window is being shown forward.</param>
        protected override void OnPreShow(bool _forward)
		{
			base.OnPreShow(_forward);

			// Without a valid GameApp no listeners are added and m_windowMgr stays null, so OnHide
			// then skips HideLoading.
			if (Singleton<GameApp>.IsInstanceValid)
			{
                var app = Singleton<GameApp>.Instance;

                app.OnAppReadyEvent.AddListener(OnAppReadyEventHandler);

                this.userLoader.OnUserDataReadyEvent.AddListener(this.OnUserLoaderReadyEventHandler);

                var uiAddon = app.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
				if (uiAddon != null)
				{
					m_windowMgr = uiAddon.WindowManager;
					// The overlay is shown without a configuration; LoadGarageConfiguration is
					// only passed once user data is ready.
					m_windowMgr.ShowLoading(null);
				}
			}
		}

		/// <summary>
		/// This OnHide is meant to be changed to fit specific.
		/// </summary>
		protected override void OnHide()
		{
			if (m_windowMgr != null)
			{
				m_windowMgr.HideLoading();
			}

			if (Singleton<GameApp>.IsInstanceValid)
			{
				this.userLoader.OnUserDataReadyEvent.RemoveListener(this.OnUserLoaderReadyEventHandler);

                Singleton<GameApp>.Instance.OnAppReadyEvent.RemoveListener(OnAppReadyEventHandler);
			}

			base.OnHide();
		}

	    #endregion

	    #region Event Handlers

        private void OnAppReadyEventHandler()
        {
            // The userLoader is only enabled once the app is ready, which ties its data-ready
            // event, and so the navigation below, to that point.
            this.userLoader.enabled = true;
        }

		private void OnUserLoaderReadyEventHandler()
		{
			// With NextWindow left as None, nothing navigates and the loading overlay
			// from OnPreShow stays up.
			if (this.NextWindow != WindowId.None)
			{
				var app = Singleton<GameApp>.Instance;

				var uiAddon = app.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
                // The configuration is a shared asset; setting NextLevelLoader before ShowLoading
                // lets the loading screen's substance preload call LoadNextLevel on
                // GarageLevelLoader.
                this.LoadGarageConfiguration.NextLevelLoader = this.GarageLevelLoader;

                uiAddon.WindowManager.ShowLoading(this.LoadGarageConfiguration);
				// Navigation is requested only after the loading window has been shown with the
				// garage configuration.
				uiAddon.WindowManager.NavigateTo(this.NextWindow, null, false, NavigationActionPriority.ExecuteIfReady);
			}
		}

	    #endregion
	}
}
