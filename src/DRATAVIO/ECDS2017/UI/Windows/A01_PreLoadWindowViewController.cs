/*
 * Drives the loading screen: random background textures, tips that rotate on a timer, localized
 * labels and, when the configuration asks for it, a substance texture preload that triggers the
 * next level load. DoTranslateImpl builds the tip list that the tip coroutine reads, so
 * translation must have run before OnShow starts that coroutine. DynamicConfigure starts the
 * preload and OnShow starts the tip loop, both as coroutines on the GameApp singleton. OnHide
 * stops the substance loader, drops its listeners and clears m_updateTips so the tip loop ends at
 * its next check.
 */
using DRATAVIO.ECDS2017.Gameplay.MaterialTools;
using DRATAVIO.ECDS2017.Gameplay.SubstancesTweaks;
using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.UI.Utils;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    using System.Collections;
    using GameLibrary.Core.App;
    using GameLibrary.Core.App.Utils;
    using GameLibrary.Core.UI.Windows.ViewController;
    using GameLibrary.Core.Utils;
    using GameLibrary.Core.Utils.CustomYields;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// This class allows the user to preload substance game at the same time with the initial load screen.
    /// </summary>
    public class A01_PreLoadWindowViewController : LoadingWindowViewController
    {
        /// <summary>
        /// The loading screens raw image
        /// </summary>
        [Header("Loading Screens")]
        public RawImage LoadingScreen;
        /// <summary>
        /// The loading screen textures
        /// </summary>
        public Texture2D[] Screens;

        /// <summary>
        /// The loading label
        /// </summary>
        public TMPro.TMP_Text LoadingLabel;

        /// <summary>
        /// The tip which will be shown while loading.
        /// </summary>
        [Header("Tips")]
        public TMPro.TMP_Text TipText;
        /// <summary>
        /// The time in seconds that our next tip will keep showing
        /// </summary>
        public float timeForNextTip = 5f;
        /// <summary>
        /// The tips that are shown under certain screen.
        /// </summary>
        public int tipsPerScreen = 3;

        /// <summary>
        /// The beta version labels.
        /// </summary>
        [Header("BETA")]
        public TMPro.TMP_Text BetaVersionLabel;
        /// <summary>
        /// Text for the beta warning body, set from STR_BETA_BODY.
        /// </summary>
        public TMPro.TMP_Text BetaWarningLabel;
        
        /// <summary>
        /// The substance texture loader.
        /// </summary>
        [Header("Substances and Scene")]
        public SubstanceLoader SubstanceLoader;
        /// <summary>
        /// The level loader.
        /// </summary>
        public WaitForNextLevel NextLevelLoader;

        /// <summary>
        /// The tips to be shown.
        /// </summary>
        private string[] m_tips;

        /// <summary>
        /// If set to <c>true</c> updates the tips.
        /// </summary>
        private bool m_updateTips;

        /// <summary>
        /// The running tip loop, stopped before another starts.
        /// </summary>
        private Coroutine m_tipsRoutine;

        /// <summary>
        /// Fills m_tips with the eight loading tip strings in the current language, replacing any
        /// earlier list, and sets the loading and beta labels.
        /// </summary>
        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            // Set the game tips
            this.m_tips = new[]
              {
                  TranslationMgr.GetString("STR_LOADING_TIP_1"), TranslationMgr.GetString("STR_LOADING_TIP_2"),
                  TranslationMgr.GetString("STR_LOADING_TIP_3"), TranslationMgr.GetString("STR_LOADING_TIP_4"),
                  TranslationMgr.GetString("STR_LOADING_TIP_5"), TranslationMgr.GetString("STR_LOADING_TIP_6"),
                  TranslationMgr.GetString("STR_LOADING_TIP_7"), TranslationMgr.GetString("STR_LOADING_TIP_8")
              };


            this.LoadingLabel.text = TranslationMgr.GetString("STR_LOADING");
            this.BetaVersionLabel.text = TranslationMgr.GetString("STR_BETA_HEADER");
            this.BetaWarningLabel.text = TranslationMgr.GetString("STR_BETA_BODY");
        }

        protected override void DynamicConfigure()
        {
            base.DynamicConfigure();
            if (Configuration == null)
            {
                return;
            }

            // This is a direct cast, so any configuration that is not an
            // A01_PreLoadWindowViewConfiguration throws here instead of being skipped.
            A01_PreLoadWindowViewConfiguration loadConfig = (A01_PreLoadWindowViewConfiguration)this.Configuration;

            if (!loadConfig.LoadSubstances4Level)
            {
                return;
            }

            // Started on the GameApp instead of this window, so the coroutine is bound to the app
            // object's lifetime and not to this window's activation.
            Singleton<GameApp>.Instance.StartCoroutine(this.LoadSubstanceIfNeeded(loadConfig));
        }

        /// <summary>
        /// This OnShow is meant to be changed to fit specific.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();

            // Start tips animation
            this.m_updateTips = true;
            if (this.m_tipsRoutine != null)
            {
                Singleton<GameApp>.Instance.StopCoroutine(this.m_tipsRoutine);
            }
            this.m_tipsRoutine = Singleton<GameApp>.Instance.StartCoroutine(this.UpdateTips());
        }

		/// <summary>
		/// This OnHide is meant to be changed to fit specific.
		/// </summary>
		protected override void OnHide()
        {
            base.OnHide();

            // Stopping the loader and removing all listeners means a substance load cut short by
            // hiding never reaches the LoadNextLevel callback.
            this.SubstanceLoader.StopRunning();

            SubstanceLoader.OnSubstanceReadyEvent.RemoveAllListeners();

            // Stop tips animation
            this.m_updateTips = false;
        }

        /// <summary>
        /// The listener removes itself the first time it runs, so LoadNextLevel is called at most
        /// once per preload. The variable is declared as null first so that the lambda can refer to
        /// itself.
        /// </summary>
        private IEnumerator LoadSubstanceIfNeeded(A01_PreLoadWindowViewConfiguration _cfg)
        {
            // Suscribe to load event
            UnityEngine.Events.UnityAction onSubstanceReady = null;
            onSubstanceReady = () =>
                {
                    // Unsuscribe from event
                    SubstanceLoader.OnSubstanceReadyEvent.RemoveListener(onSubstanceReady);

                    // When the substance load is done also signal the level end load
                    _cfg.NextLevelLoader.LoadNextLevel();
                };
            SubstanceLoader.OnSubstanceReadyEvent.AddListener(onSubstanceReady);


            // Waits one frame after subscribing before LoadSceneSubstances is called with the
            // target level's index.
            yield return null; // To ensure both waiting process are running

            // Load substance
            this.SubstanceLoader.LoadSceneSubstances(_cfg.NextLevelLoader.LevelIndex);
        }

        /// <summary>
        /// Updates the screen tips at certain pace.
        /// </summary>
        /// <returns>The coroutine's IEnumerator</returns>
        private IEnumerator UpdateTips()
        {
            // Changes the background at once, then changes one tip per pass. With tipsPerScreen 3
            // and timeForNextTip 5, tips change at 0, 5, 10 s and so on, and the background
            // changes again together with every third tip, at 10, 25 and 40 s. The flag is only
            // checked after each wait, so clearing it ends the loop without another change.
            int tipsChanged = 0;
            this.ChangeScreen();
            while (this.m_updateTips)
            {
                this.ChangeTip();

                tipsChanged++;

                if (tipsChanged >= this.tipsPerScreen)
                {
                    tipsChanged = 0;
                    this.ChangeScreen();
                }

                // Delay
                yield return new Wait4SecondsRealtime(this.timeForNextTip);
            }
        }

        /// <summary>
        /// Changes the screen tip for an ramdom one.
        /// </summary>
        private void ChangeTip()
        {
            // Random.Range with integers excludes the upper bound, so any index of a non-empty
            // m_tips can be picked, including the tip already shown.
            this.TipText.text = this.m_tips[UnityEngine.Random.Range(0, this.m_tips.Length)];
        }

        /// <summary>
        /// Changes the screen splash for an ramdom one.
        /// </summary>
        private void ChangeScreen()
        {
            // Uses the same picking rule as ChangeTip; Screens needs at least one texture.
            this.LoadingScreen.texture = this.Screens[UnityEngine.Random.Range(0, this.Screens.Length)];
        }
    }
}
