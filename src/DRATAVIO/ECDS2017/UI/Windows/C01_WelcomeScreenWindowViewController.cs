/*
 * Welcome screen with a tap-to-continue label. Each time it is about to show, it starts a
 * coroutine that switches the garage camera manager to its selection camera.
 */
using System.Collections;
using DRATAVIO.ECDS2017.GarageCameraSystem;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.Utils.CustomYields;
using TMPro;
using UnityEngine;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class C01_WelcomeScreenWindowViewController : NavigationWindowViewController
    {
        public TMP_Text TapToStartLabel;

        protected override void DoTranslateImpl ()
        {
            base.DoTranslateImpl ();
            TapToStartLabel.text = TranslationMgr.GetString ("STR_TAP_TO_CONTINUE");
        }

        protected override void OnPreShow (bool _forward)
        {
            base.OnPreShow (_forward);
            StartCoroutine (SwapCamera ());
        }

        private static IEnumerator SwapCamera ()
        {
            // The camera manager may not exist yet, so the search repeats every 0.5 seconds until
            // one is found. The coroutine ends right after switching the camera.
            while (true) {
                var cameraManager = FindObjectOfType<GarageCameraManager> ();
                if (cameraManager != null) {
                    cameraManager.ChangeToSelectionCamera ();
                    yield break;
                }
                yield return new Wait4SecondsRealtime (0.5f);
            }
        }
    }
}
