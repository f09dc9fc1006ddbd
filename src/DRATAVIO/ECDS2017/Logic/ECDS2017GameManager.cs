/*
 * Game-wide manager that turns add-on and wallet events into popups, audio muting and the start of
 * a game. Initialize caches each add-on's config and subscribes to its events, and Terminate
 * unsubscribes through those cached references in roughly reverse order, so a null field means
 * there is nothing to remove. Game start waits on tweaks: once they are loaded, the app loads a
 * saved game if it can and otherwise starts a new one. Each new or successfully loaded game moves
 * the short-on-currency handler to the current user's wallet. All the dialogs reuse the one
 * DialogPopup window and depend on the translation and window managers supplied by the UI add-on.
 */
using DRATAVIO.ECDS2017.Analytics.Data;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.UI.Windows;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.Logic;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Localization;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.Utils;
using GameLibrary.Gameplay.Tweaks.Addons;
using GameLibrary.Gameplay.Tweaks.Addons.Config;
using GameLibrary.OnLine.Time.Addons;
using GameLibrary.OnLine.Time.Addons.Config;
using GameLibrary.Revenue.Ads.Addons.Config;
using GameLibrary.Revenue.Ads.Addons.Interfaces;
using GameLibrary.Revenue.Ads.Heyzap.Addons;
using GameLibrary.Revenue.Ads.Heyzap.SaveGame.Data;
using GameLibrary.Revenue.IAP.Addons;
using GameLibrary.Revenue.IAP.Addons.Config;
using GameLibrary.Revenue.IAP.Addons.Data;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DRATAVIO.ECDS2017.Logic
{
    /// <summary>
    /// Manage all the PopUp about application
    /// </summary>
    public class ECDS2017GameManager : GameManager
    {
        #region Fields
        /// <summary>
        /// These references are set in Initialize or when a game starts and cleared in Terminate,
        /// so each listener is removed only once.
        /// </summary>
        private TranslationManager                  m_theTranslationMgr      = null;
        private WindowManager                       m_windowMgr              = null;
        private RevenueInAppBackendAddonConfig      m_theInAppAddonCfg       = null;
        private ECDS2017Wallet                      m_theWallet              = null;
        private TimeManagerBackendAddonConfig       m_theTimeAddonCfg        = null;
        private RevenueAdsAddonConfig               m_theAdsAddonCfg         = null;
        private HeyzapAddonUserData                 m_heyzapAddonUserData    = null;
        /// <summary>
        /// Kept only while waiting for the tweaks-loaded event; null otherwise.
        /// </summary>
        private TweaksBackendAddonConfig            m_tweaksCfg             = null;
        #endregion
        #region Overrides
        public override void Initialize(GameApp _theApp) {
            // Subscribe game initialization (GameNew and GameLoaded) events
            _theApp.OnGameNewEvent.AddListener(OnGameNewEventHandler);
            // Subscribed before tweaks are handled below, so the game handlers are already
            // attached if a game starts during Initialize.
            _theApp.OnGameLoadedEvent.AddListener(OnGameLoadedEventHandler);

            // Get Addons we need
            // 1. Subscribe to Add-ons: UI
            var theUIBackendAddon = _theApp.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;

            // The popup methods below use both managers without checks, so they need this add-on
            // to be present.
            if (theUIBackendAddon != null) {
                m_theTranslationMgr = theUIBackendAddon.TranslationMgr;
                m_windowMgr = theUIBackendAddon.WindowManager;
            }

            // 2. Subscribe to Add-ons: In-App
            var theRevenueAddon = _theApp.GetAddon<IBackendAddon>(RevenueInAppBackendAddon.ADDON_TOKEN) as RevenueInAppBackendAddon;

            if (theRevenueAddon != null) {
                m_theInAppAddonCfg = (RevenueInAppBackendAddonConfig)theRevenueAddon.AddonConfig;

                m_theInAppAddonCfg.OnInAppPurchaseSuccessEvent.AddListener(OnInAppPurchaseEventHandler);
                m_theInAppAddonCfg.OnInAppPurchasePendingEvent.AddListener(OnInAppPurchasePendingEventHandler);
                m_theInAppAddonCfg.OnInAppPurchaseFailEvent.AddListener(OnInAppPurchaseFailEventHandler);
            }

            // 3. Subscribe to Add-ons: Time (for showing No-Internet message popup when needed)
            var theTimeManager = _theApp.GetAddon<IBackendAddon>(TimeManagerBackendAddon.ADDON_TOKEN) as TimeManagerBackendAddon;

            if (theTimeManager != null) {
                // Only the unreachable-time event is used, to show the no-internet dialog.
                m_theTimeAddonCfg = (TimeManagerBackendAddonConfig)theTimeManager.AddonConfig;
                m_theTimeAddonCfg.OnNoReachableOnlineTimeEvent.AddListener(OnNoReachableOnlineTimeEventHandler);
            }

            // 4. Subscribe to Add-ons: Ads
            var theAdsAddon = (HeyzapRevenueAdsAddon)_theApp.GetAddon<IRevenueAdsAddon>(HeyzapBackendAddon.ADDON_TOKEN);
            // Without the ads add-on, none of the ads events are subscribed and the config stays
            // null.
            if (theAdsAddon != null) {
                m_theAdsAddonCfg = (RevenueAdsAddonConfig)theAdsAddon.AddonConfig;

                // incentivized Ads scenarios to handle
                m_theAdsAddonCfg.OnIncentivizedAdNothing2ShowEvent.AddListener(OnIncentivizedAdNothing2ShowEventHandler);
                m_theAdsAddonCfg.OnIncentivizedAdAudioMuteRequestEvent.AddListener(OnIncentivizedAdAudioMuteRequestEventHandler);
                // interstitial Ads scenarios to handle
                m_theAdsAddonCfg.OnInterstitialAdNothing2ShowEvent.AddListener(OnInterstitialAdNothing2ShowEventHandler);
                m_theAdsAddonCfg.OnInterstitialAdAudioMuteRequestEvent.AddListener(OnInterstitialAdAudioMuteRequestEventHandler);
                // video Ads scenarios to handle
                m_theAdsAddonCfg.OnVideoAdAudioMuteRequestEvent.AddListener(OnVideoAdAudioMuteRequestEventHandler);
            }

            var theTweaksManager = (TweaksBackendAddon)_theApp.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN);
            if (theTweaksManager != null) {
                m_tweaksCfg = (TweaksBackendAddonConfig)theTweaksManager.AddonConfig;
                // Tweaks are already loaded, so the game starts now and the config is dropped,
                // leaving Terminate no tweaks listener to remove.
                if (theTweaksManager.Data != null) {
                    OnTweaksLoadedEventHandler();
                    m_tweaksCfg = null;
                }
                else {
                    // Otherwise the game waits for the load, and the config stays cached so
                    // Terminate can remove this listener.
                    m_tweaksCfg.OnTweaksLoadedEvent.AddListener(OnTweaksLoadedEventHandler);
                }
            }
        }

        public override void Terminate(GameApp _theApp) {
            // Non-null only when Initialize subscribed to the tweaks-loaded event.
            if (m_tweaksCfg != null) {
                m_tweaksCfg.OnTweaksLoadedEvent.RemoveListener(OnTweaksLoadedEventHandler);
                m_tweaksCfg = null;
            }

            // 4. Unsubscribe from Add-ons: Ads
            if (m_theAdsAddonCfg != null) {
                // video Ads scenarios to handle
                m_theAdsAddonCfg.OnVideoAdAudioMuteRequestEvent.RemoveListener(OnVideoAdAudioMuteRequestEventHandler);
                // interstitial Ads scenarios to handle
                m_theAdsAddonCfg.OnInterstitialAdAudioMuteRequestEvent.RemoveListener(OnInterstitialAdAudioMuteRequestEventHandler);
                m_theAdsAddonCfg.OnInterstitialAdNothing2ShowEvent.RemoveListener(OnInterstitialAdNothing2ShowEventHandler);
                // incentivized Ads scenarios to handle
                m_theAdsAddonCfg.OnIncentivizedAdAudioMuteRequestEvent.RemoveListener(OnIncentivizedAdAudioMuteRequestEventHandler);
                m_theAdsAddonCfg.OnIncentivizedAdNothing2ShowEvent.RemoveListener(OnIncentivizedAdNothing2ShowEventHandler);

                // Nulled so that a second Terminate call skips this block.
                m_theAdsAddonCfg = null;
            }

            // 3. Unsubscribe from Add-ons: Time
            if (m_theTimeAddonCfg != null) {
                m_theTimeAddonCfg.OnNoReachableOnlineTimeEvent.RemoveListener(OnNoReachableOnlineTimeEventHandler);
                m_theTimeAddonCfg = null;
            }

            // 2. Unsubscribe from Add-ons: In-App
            if (m_theInAppAddonCfg != null) {
                m_theInAppAddonCfg.OnInAppPurchaseFailEvent.RemoveListener(OnInAppPurchaseFailEventHandler);
                m_theInAppAddonCfg.OnInAppPurchasePendingEvent.RemoveListener(OnInAppPurchasePendingEventHandler);
                m_theInAppAddonCfg.OnInAppPurchaseSuccessEvent.RemoveListener(OnInAppPurchaseEventHandler);

                m_theInAppAddonCfg = null;
            }

            // Set by the new-game and loaded-game handlers, not by Initialize.
            if (m_theWallet != null) {
                m_theWallet.OnShortOnCurrencyEvent.RemoveListener(OnShortOnCurrencyEventHandler);
                m_theWallet = null;
            }

            // Unsubscribe game initialization (GameNew and GameLoaded) events
            _theApp.OnGameLoadedEvent.RemoveListener(OnGameLoadedEventHandler);
            _theApp.OnGameNewEvent.RemoveListener(OnGameNewEventHandler);

            // TERMINATION
            m_windowMgr = null;
        }

        internal override void OnHacked()
        {
            // A hack detection is answered only by sending an analytics action.
            HackerAnalyticsAction lAction = new HackerAnalyticsAction();
            lAction.Send();
        }

        #endregion

        #region Events from SaveData.UserCurrency
        private void OnShortOnCurrencyEventHandler(string _currencyName, uint _requiredAmount) {
            // Show "Out of Funds" popup!
            // NOT-ENOUGH-MONEY-TO-BUY
            var theCurrency = _currencyName == "Hard" ? PriceType.HARD_CURRENCY : _currencyName == "Soft" ? PriceType.SOFT_CURRENCY : PriceType.INVALID;
            if (theCurrency != PriceType.INVALID) {
                // A new configuration object is created for each request and handed to the window
                // manager.
                var _theConfig = ScriptableObject.CreateInstance<B14_NotEnoughCurrencyWindowConfiguration>();
                _theConfig.CurrencyType = theCurrency;
                // For example, a short "Soft" request for 500 opens B14 with SOFT_CURRENCY and
                // RequiredAmount 500.
                _theConfig.RequiredAmount = _requiredAmount;

                m_windowMgr.NavigateTo(WindowId.B14_NotEnoughCurrency, _theConfig, true, NavigationActionPriority.ExecuteIfReady);
            }
            // UPGRADE-POINTS
            else if (_currencyName == "Upgrade Point Brake" ||
                     _currencyName == "Upgrade Point Handling" ||
                     _currencyName == "Upgrade Point Power") {
                Show_B32_NotEnoughUpgradePoints();
            }
            // BLUEPRINT
            else {
                // Every name that remains is treated as a blueprint currency.
                Show_B31_NotEnoughBlueprints();
            }
        }

        private void OnGameNewEventHandler() {
            // The listener is removed from the previous wallet first, so switching users neither
            // leaves the old wallet subscribed nor attaches twice.
            if (m_theWallet != null) {
                m_theWallet.OnShortOnCurrencyEvent.RemoveListener(OnShortOnCurrencyEventHandler);
            }
            // The as cast gives null for a wallet of another type, and then no listener is
            // attached.
            m_theWallet = GameApp.Instance.UserMgr.GetCurrentUser.Wallet as ECDS2017Wallet;

            if (m_theWallet != null) {
                m_theWallet.OnShortOnCurrencyEvent.AddListener(OnShortOnCurrencyEventHandler);
            }
        }

        private void OnGameLoadedEventHandler(bool _success) {
            // A failed load leaves the earlier wallet binding in place.
            if (_success) {
                OnGameNewEventHandler();
            }
        }
        #endregion

        #region Events of Add-ons: In-App
        /// <summary>
        /// Fires at the end of In-App Purchase process when things are good.
        /// </summary>
        /// <param name="_item">In-App purchase item.</param>
        private void OnInAppPurchaseEventHandler(InAppPurchaseItem _item) {
            // Treatment for our Analytics
            if (m_heyzapAddonUserData == null) {
                // Looked up once and kept in the field for later purchases.
                m_heyzapAddonUserData = GameApp.Instance.UserMgr.GetCurrentUser.GetAddonData(HeyzapBackendAddon.ADDON_TOKEN) as HeyzapAddonUserData;
            }
            if (m_heyzapAddonUserData != null) {
                // The payer flag only ever changes from false to true, and the app data is saved
                // only on that first change.
                if (!m_heyzapAddonUserData.UserIsPayer.StoredValue) {
                    m_heyzapAddonUserData.UserIsPayer.StoredValue = true;// one-time modification!
                    GameApp.Instance.RequestSaveAppData();
                }
            }
            // NavigateTo to SUCCESSFUL PURCHASE popup.
            var _theConfig = ScriptableObject.CreateInstance<B16_PurchaseSuccessWindowConfiguration>();
            //Configure
            _theConfig.Item = _item;
            //Navigate
            m_windowMgr.NavigateTo(WindowId.B16_PurchaseSuccess, _theConfig, false, NavigationActionPriority.ExecuteWhenReady);
        }

        private void OnInAppPurchasePendingEventHandler(InAppPurchaseItem _item) {
        }
        /// <summary>
        /// Fires at the end of In-App Purchase process when things are not that great.
        /// </summary>
        /// <param name="_item">In-App purchase item.</param>
        /// <param name="_error">Purchasing reason failure</param>
        private void OnInAppPurchaseFailEventHandler(InAppPurchaseItem _item, PurchaseFailureReason _error) {
            // NavigateTo to FAILED PURCHASE popup.
            var _theConfig = ScriptableObject.CreateInstance<B17_PurchaseFailWindowConfiguration>();
            //Configure
            _theConfig.Item = _item;
            // The failure reason is passed to the fail window together with the item.
            _theConfig.Error = _error;
            //Navigate
            m_windowMgr.NavigateTo(WindowId.B17_PurchaseFail, _theConfig, false, NavigationActionPriority.ExecuteIfReady);
        }
        #endregion

        #region Events of Add-ons: Time
        private void OnNoReachableOnlineTimeEventHandler() {
            // NavigateTo to NO-INTERNET popup.
            Show_B28_NoInternet();
        }
        #endregion

        #region  Events of Add-ons: Ads (beyond game-screen unresponsiveness while the Ads-request is taking place)
        /// <summary>
        /// Incentivized and interstitial ads with nothing to show open the same no-video dialog,
        /// and the ad tag is not used.
        /// </summary>
        private void OnIncentivizedAdNothing2ShowEventHandler(string _adTag) {
            // NavigateTo to "NO-VIDEO-YET" popup.
            Show_B33_NoVideoAvailable();
        }

        /// <summary>
        /// Mute requests from all three kinds of ad go to SoundMute, which mutes or unmutes the
        /// whole audio manager.
        /// </summary>
        private void OnIncentivizedAdAudioMuteRequestEventHandler(bool _shouldMute, string _adTag) {
            SoundMute(_shouldMute);
        }

        private void OnInterstitialAdNothing2ShowEventHandler(string _adTag) {
            // NavigateTo to "NO-VIDEO-YET" popup.
            Show_B33_NoVideoAvailable();
        }

        private void OnInterstitialAdAudioMuteRequestEventHandler(bool _shouldMute, string _adTag) {
            SoundMute(_shouldMute);
        }

        private void OnVideoAdAudioMuteRequestEventHandler(bool _shouldMute, string _adTag) {
            SoundMute(_shouldMute);
        }
        #endregion


        #region Windows
        private void Show_B28_NoInternet() {
            // NavigateTo to NO-INTERNET-CONNECTIVITY popup.
            var _theConfig = ScriptableObject.CreateInstance<DialogPopupVariant1WindowViewConfiguration>();
            //Configure
            _theConfig.Title = m_theTranslationMgr.GetString("STR_NETWORK_ERROR_HEADER");
            _theConfig.Message = m_theTranslationMgr.GetString("STR_NETWORK_ERROR_BODY");
            _theConfig.ButtonText = m_theTranslationMgr.GetString("STR_OK_BUTTON");
            _theConfig.ShowWarningIcon = true;
            // Both the OK button and the close button simply close the dialog.
            _theConfig.OnButtonClickEvent.AddListener(OnClosePopupEventHandler);
            _theConfig.OnCloseButtonClickEvent.AddListener(OnClosePopupEventHandler);
            //Navigate
            m_windowMgr.NavigateTo(WindowId.DialogPopup, _theConfig, false, NavigationActionPriority.ExecuteIfReady);
        }

        private void Show_B31_NotEnoughBlueprints() {
            var _theConfig = ScriptableObject.CreateInstance<DialogPopupVariant1WindowViewConfiguration>();
            //Configure
            _theConfig.Title = m_theTranslationMgr.GetString("STR_NOT_ENOUGH_BLUEPRINT_HEADER");
            _theConfig.Message = m_theTranslationMgr.GetString("STR_NOT_ENOUGH_BLUEPRINT_BODY");
            _theConfig.ButtonText = m_theTranslationMgr.GetString("STR_GOTO_GACHA_BUTTON");
            // The main button closes the dialog and opens the rewards window.
            _theConfig.OnButtonClickEvent.AddListener(OnGoToGatchaEventHandler);
            _theConfig.OnCloseButtonClickEvent.AddListener(OnClosePopupEventHandler);
            //Navigate
            m_windowMgr.NavigateTo(WindowId.DialogPopup, _theConfig, false, NavigationActionPriority.ExecuteIfReady);
        }

        private void Show_B32_NotEnoughUpgradePoints() {
            var _theConfig = ScriptableObject.CreateInstance<DialogPopupVariant1WindowViewConfiguration>();
            //Configure
            _theConfig.Title = m_theTranslationMgr.GetString("STR_NOT_ENOUGH_UPGRADEPOINTS_HEADER");
            _theConfig.Message = m_theTranslationMgr.GetString("STR_NOT_ENOUGH_UPGRADEPOINTS_BODY");
            _theConfig.ButtonText = m_theTranslationMgr.GetString("STR_GOTO_ZONE_BUTTON");
            // The main button closes the dialog and opens zone selection.
            _theConfig.OnButtonClickEvent.AddListener(OnGotoZoneSelectionScreenEventHandler);
            _theConfig.OnCloseButtonClickEvent.AddListener(OnClosePopupEventHandler);
            //Navigate
            m_windowMgr.NavigateTo(WindowId.DialogPopup, _theConfig, false, NavigationActionPriority.ExecuteIfReady);
        }

        private void Show_B33_NoVideoAvailable() {
            // NavigateTo to "NO-VIDEO-YET" popup.
            var _theConfig = ScriptableObject.CreateInstance<DialogPopupVariant1WindowViewConfiguration>();
            //Configure
            _theConfig.Title = m_theTranslationMgr.GetString("STR_NO_VIDEOS_HEADER");
            _theConfig.Message = m_theTranslationMgr.GetString("STR_NO_VIDEOS_BODY");
            _theConfig.ButtonText = m_theTranslationMgr.GetString("STR_OK_BUTTON");
            _theConfig.ShowWarningIcon = true;
            _theConfig.OnButtonClickEvent.AddListener(OnClosePopupEventHandler);
            _theConfig.OnCloseButtonClickEvent.AddListener(OnClosePopupEventHandler);
            //Navigate
            m_windowMgr.NavigateTo(WindowId.DialogPopup, _theConfig, false, NavigationActionPriority.ExecuteIfReady);
        }
        #endregion

        #region Window_Primitive
        /// <summary>
        /// Every dialog variant uses WindowId.DialogPopup, so this single handler closes any of
        /// them.
        /// </summary>
        private void OnClosePopupEventHandler() {
            // Let's close the popup
            m_windowMgr.ClosePopup(WindowId.DialogPopup, NavigationActionPriority.ExecuteIfReady);
        }

        private void OnGoToGatchaEventHandler() {
            OnClosePopupEventHandler();
            m_windowMgr.NavigateTo(WindowId.B01_Rewards, null, false, NavigationActionPriority.ExecuteIfReady);
        }

        private void OnGotoZoneSelectionScreenEventHandler() {
            OnClosePopupEventHandler();
            m_windowMgr.NavigateTo(WindowId.A03_ModeSelectionZones, null, false, NavigationActionPriority.ExecuteIfReady);
        }
        #endregion

        /// <summary>
        /// Static because it touches only the audio manager singleton.
        /// </summary>
        private static void SoundMute(bool _shouldMute) {
            if (_shouldMute) {
                Singleton<Audio.ManagerAudio.ManagerAudio>.Instance.MuteAll();
            }
            else {
                Singleton<Audio.ManagerAudio.ManagerAudio>.Instance.UnMuteAll();
            }
        }

        /// <summary>
        /// Called directly from Initialize when tweaks were already loaded, or later by the
        /// tweaks-loaded event; it does nothing without a valid app.
        /// </summary>
        private void OnTweaksLoadedEventHandler() {
            if (GameApp.IsInstanceValid) {
                var theGameApp = GameApp.Instance;

                if (theGameApp.CanLoadGame) {
                    theGameApp.RequestLoadGame();
                }
                else {
                    theGameApp.RequestNewGame();
                }
            }
        }
    }
}
