/*
 * Settings popup that shows and edits the app config: display units, locale, cloud save,
 * notifications and three audio volumes. StaticConfigure caches the app config and the UI add-on
 * data from the GameApp singleton. DynamicConfigure copies the stored values into the sliders and
 * picks the matching language entry, and DoTranslateImpl refreshes all text. The slider and button
 * handlers write straight into the cached config, and the volume handlers also push the value to
 * ManagerAudio; these edits live only in memory until OnHide requests a save. Showing the popup
 * asks the Heyzap add-on for a bottom banner and an interstitial, and hiding it asks every ads
 * add-on to hide and refresh its banner.
 */
using System;
using System.Linq;
using DRATAVIO.ECDS2017.Audio.ManagerAudio;
using DRATAVIO.ECDS2017.Config;
using GameLibrary.Core.App;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.UI;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Addons.Config;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.Utils;
using GameLibrary.Core.Utils.Timer;
using GameLibrary.Revenue.Ads.Addons.Interfaces;
using GameLibrary.Revenue.Ads.Heyzap.Addons;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class B07_ConfigurationWindowViewController : PopupWindowViewController
    {
        public TMP_Text PopupTitleLabel;

        [Header("Units")]
        public TMP_Text UnitsTitleLabel;
        public TMP_Text UnitsValueLabel;

        [Header("Languages")]
        public TMP_Text LanguageLabel;
        public Image LanguageImage;
        /// <summary>
        /// Gives the order that ChangeLocaleHandler cycles through; DynamicConfigure calls First on
        /// it, which throws if no entry's Language equals the stored locale.
        /// </summary>
        public LanguageDef[] Languages;

        [Header("Cloud")]
        public TMP_Text SaveOnCloudLabel;
        public Slider SaveOnCloudSlider;

        [Header("Notifications")]
        public TMP_Text EnableNotificationsLabel;
        public Slider EnableNotificationsSlider;

        [Header("Audio")]
        public TMP_Text AudioTitleLabel;
        public TMP_Text FxVolumeLabel;
        public Slider FxVolumeSlider;
        public TMP_Text MusicVolumeLabel;
        public Slider MusicVolumeSlider;
        public TMP_Text EngineVolumeLabel;
        public Slider EngineVolumeSlider;

        [Header("Rate Us!")]
        public TMP_Text RateUsButtonLabel;

        //=====

        [Serializable]
        public class LanguageDef
        {
            public SystemLanguage Language;
            public Sprite Sprite;
        }

        /// <summary>
        /// Cached in StaticConfigure; the handlers and DynamicConfigure use it without null checks.
        /// </summary>
        private ECDS2017AppConfig m_appCfg;
        private UIAddonData m_uiCfg;

        /// <summary>
        /// The Languages entry currently shown; ChangeLocaleHandler finds it by reference, not by
        /// its Language value.
        /// </summary>
        private LanguageDef m_currentLocale;

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            PopupTitleLabel.text = TranslationMgr.GetString("STR_SETTINGS_TITLE");

            UnitsTitleLabel.text = TranslationMgr.GetString("STR_UNITS");
            LanguageLabel.text = TranslationMgr.GetString("STR_LANGUAGE");
            SaveOnCloudLabel.text = TranslationMgr.GetString("STR_CLOUD");
            EnableNotificationsLabel.text = TranslationMgr.GetString("STR_NOTIFICATIONS");

            AudioTitleLabel.text = TranslationMgr.GetString("STR_AUDIO");
            FxVolumeLabel.text = TranslationMgr.GetString("STR_FX");
            MusicVolumeLabel.text = TranslationMgr.GetString("STR_MUSIC");
            EngineVolumeLabel.text = TranslationMgr.GetString("STR_ENGINE");

            RateUsButtonLabel.text = TranslationMgr.GetString("STR_RATE_US");

            // Runs after the texts so the units label is retranslated with the rest and the flag
            // follows m_currentLocale.
            UpdateUnitsUI();
            UpdateLocaleUI();
        }

        protected internal override void StaticConfigure()
        {
            base.StaticConfigure();

            if (Singleton<GameApp>.IsInstanceValid)
            {
                GameApp _app = Singleton<GameApp>.Instance;

                // A direct cast, so it throws if AppData is not an ECDS2017AppConfig; the UI data
                // uses as and becomes null on a mismatch instead.
                m_appCfg = (ECDS2017AppConfig)_app.AppData;
                m_uiCfg = _app.AppData.GetAddonData(UIBackendAddon.ADDON_TOKEN) as UIAddonData;
            }
        }

        protected override void DynamicConfigure()
        {
            base.DynamicConfigure();

            // These sliders work as on/off switches: 1 for true and 0 for false, matching the ==
            // 1f tests in the toggle handlers.
            SaveOnCloudSlider.value = (m_appCfg.SaveOnCloud) ? 1 : 0;
            EnableNotificationsSlider.value = (m_appCfg.EnabledNotifications) ? 1 : 0;

            //Audio
            FxVolumeSlider.value = m_appCfg.FxVolume;
            MusicVolumeSlider.value = m_appCfg.MusicVolume;
            EngineVolumeSlider.value = m_appCfg.CarFxVolume;

            // Without UI add-on data, m_currentLocale keeps whatever value it had before.
            if (m_uiCfg != null)
                m_currentLocale = Languages.First(_l => _l.Language == m_uiCfg.Locale);
        }

        protected override void OnPreShow(bool _forward)
        {
            base.OnPreShow(_forward);

            if (Singleton<GameApp>.IsInstanceValid)
            {
                // Only the Heyzap add-on is asked to show ads here, while OnHide hides banners on
                // every ads add-on.
                HeyzapRevenueAdsAddon _heyzap = Singleton<GameApp>.Instance.GetAddon<IRevenueAdsAddon>(HeyzapBackendAddon.ADDON_TOKEN) as HeyzapRevenueAdsAddon;

                if (_heyzap != null)
                {
                    _heyzap.RequestShowBottomBannerAd();
                    _heyzap.RequestShowInterstitialAd();
                }
            }
        }

        protected override void OnHide()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                // Persists the edits the handlers made to the in-memory config.
                Singleton<GameApp>.Instance.RequestSaveAppData();

                foreach (IRevenueAdsAddon _addon in Singleton<GameApp>.Instance.GetAddons<IRevenueAdsAddon>())
                {
                    _addon.RequestHideAndRefreshBannerAd();
                }
            }

            base.OnHide();
        }

        //==== input
        public void ToggleSaveOnCloudHandler(float _value)
        {
            // Any value other than exactly 1 counts as off, e.g. 0.5 leaves SaveOnCloud false.
            m_appCfg.SaveOnCloud = _value == 1f;
        }

        public void ToggleEnableNotificationsHandler(float _value)
        {
            m_appCfg.EnabledNotifications = _value == 1f;
        }

        public void ToggleFxVolumeHandler(float _value)
        {
            m_appCfg.FxVolume = _value;
            // Applied to ManagerAudio right away so the new level takes effect at once; the music
            // and engine handlers follow the same pattern.
            Singleton<ManagerAudio>.Instance.SetFxVolume(_value);
        }

        public void ToggleMusicVolumeHandler(float _value)
        {
            m_appCfg.MusicVolume = _value;
            Singleton<ManagerAudio>.Instance.SetMusicVolume(_value);
        }

        public void ToggleEngineVolumeHandler(float _value)
        {
            m_appCfg.CarFxVolume = _value;
            Singleton<ManagerAudio>.Instance.SetCarFxVolume(_value);
        }

        public void ChangeSpeedDisplayHandler()
        {
            ECDS2017AppConfig.DisplayUnits[] _values = (ECDS2017AppConfig.DisplayUnits[])Enum.GetValues(typeof(ECDS2017AppConfig.DisplayUnits));

            // Picks the enum value after the current one. If the current value is not found,
            // FindIndex gives -1, so the index becomes 0.
            int _index = Array.FindIndex(_values, _i => _i == m_appCfg.Units) + 1;

            // With N values, stepping from the last one gives index N, which wraps back to the
            // first.
            if (_index >= _values.Length)
                _index = 0;

            m_appCfg.Units = _values[_index];
            UpdateUnitsUI();

            // Reloads the locale that is already selected, without changing it.
            TranslationMgr.LoadLocale(m_uiCfg.Locale);
        }

        public void ChangeLocaleHandler()
        {
            // Uses the same wrap-around: with 3 languages and the third selected, index 3 wraps to
            // 0. A current entry not found in the array gives -1 + 1 = 0.
            int _index = Array.FindIndex(Languages, _i => ReferenceEquals(_i, m_currentLocale)) + 1;

            if (_index >= Languages.Length)
                _index = 0;

            m_currentLocale = Languages[_index];
            UpdateLocaleUI();

            // Stored in the UI add-on data before loading, so the saved locale and the loaded one
            // agree.
            m_uiCfg.Locale = m_currentLocale.Language;
            TranslationMgr.LoadLocale(m_uiCfg.Locale);
        }
        //++++

        //==== utils
        private void UpdateLocaleUI()
        {
            LanguageImage.sprite = m_currentLocale.Sprite;
        }

        private void UpdateUnitsUI()
        {
            // MpH gets the miles label, and every other units value falls back to the km/h label.
            UnitsValueLabel.text = TranslationMgr.GetString((m_appCfg.Units == ECDS2017AppConfig.DisplayUnits.MpH) ? "STR_M_H" : "STR_KM_H");
        }
        //++++
    }
}
