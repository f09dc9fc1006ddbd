/*
 * A pause popup for the action phase. A configuration asset carries a flag that, when set, makes
 * the pause window go straight to the rewards window with free roam shown. While the window is up,
 * game time is paused through the time addon and car and general sound effects are muted. On hide,
 * both are undone in reverse order before the base hide runs. StaticConfigure resolves the time
 * addon once, and DynamicConfigure reads the configuration each time the window is configured.
 */
using DRATAVIO.ECDS2017.Audio.ManagerAudio;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Utils;
using GameLibrary.Core.App;
using GameLibrary.OnLine.Time.Addons;
using TMPro;
using UnityEngine;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    using GameLibrary.Core.UI.Addons;
    using GameLibrary.Core.UI.Windows.Controller;
    using GameLibrary.Core.UI.Windows.Database;
    using GameLibrary.Core.UI.Windows.ViewController;

    [CreateAssetMenu(menuName = "Studio/ECDS 2017/UI/Window Configuration/B04 Action Phase Pause")]
    public class B04_ActionPhasePauseWindowViewConfiguration : WindowConfiguration
    {
        /// <summary>
        /// Read only in DynamicConfigure; when true, opening the pause window also requests
        /// navigation to the rewards window.
        /// </summary>
        public bool AutoOpenRewards;
    }    

    public class B04_ActionPhasePauseWindowViewController : PopupWindowViewController
    {
        [Header("Localization")]
        public TMP_Text PauseTitleLabel;

        public TMP_Text RewardButtonLabel;
        public TMP_Text GarageButtonLabel;
        public TMP_Text ContinueButtonLabel;

        private TimeManagerBackendAddon m_timeAddon;

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            PauseTitleLabel.text = TranslationMgr.GetString("STR_PAUSE_HEADER");

            RewardButtonLabel.text   = TranslationMgr.GetString("STR_FREE_ROAM_BUTTON");
            GarageButtonLabel.text   = TranslationMgr.GetString("STR_RETURN_TO_GARAGE");
            ContinueButtonLabel.text = TranslationMgr.GetString("STR_BACK");
        }

        protected internal override void StaticConfigure()
        {
            base.StaticConfigure();

            // A direct cast, so an addon of another type throws, while a null lookup result passes
            // through; OnShow and OnHide null-check the field, so a missing addon just skips
            // pausing and resuming.
            m_timeAddon =
                (TimeManagerBackendAddon) GameApp.Instance.GetAddon<IBackendAddon>(
                    TimeManagerBackendAddon.ADDON_TOKEN);
        }

        protected override void DynamicConfigure()
        {
            base.DynamicConfigure();

            if (Configuration != null)
            {
                // Any non-null Configuration handed to this window must be the pause configuration
                // type, or this cast throws.
                var pauseCfg = (B04_ActionPhasePauseWindowViewConfiguration) Configuration;

                if (pauseCfg.AutoOpenRewards)
                {
                    UIBackendAddon ui = GameApp.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as
                                        UIBackendAddon;

                    if (ui != null)
                    {
                        // A fresh configuration is built for each navigation, with
                        // RewardShowFreeRoam set so that the rewards window opens in its free-roam
                        // state.
                        var conf = ScriptableObject.CreateInstance<B01_RewardsWindowViewConfiguration>();

                        conf.RewardShowFreeRoam = true;

                        ui.WindowManager.NavigateTo(WindowId.B01_Rewards, conf, false,
                                                    NavigationActionPriority.ExecuteIfReady);
                    }
                }
            }
        }

        protected override void OnShow()
        {
            base.OnShow();

            if (m_timeAddon != null)
            {
                // Pausing happens before the audio is muted; OnHide undoes the two steps in the
                // opposite order.
                m_timeAddon.PauseGame();
            }
            ManagerAudio audio = Singleton<ManagerAudio>.Instance;
            if (audio != null)
            {
                audio.MuteCarFx();
                audio.MuteFx();
            }
        }

        protected override void OnHide()
        {
            // Effects are unmuted before time resumes, reversing the order used in OnShow.
            ManagerAudio audio = Singleton<ManagerAudio>.Instance;
            if (audio != null)
            {
                audio.UnMuteCarFx();
                audio.UnMuteFx();
            }

            if (m_timeAddon != null)
            {
                m_timeAddon.ResumeGame(false);
            }

            // The base hide runs last, after sound and game time are restored.
            base.OnHide();
        }
    }
}
