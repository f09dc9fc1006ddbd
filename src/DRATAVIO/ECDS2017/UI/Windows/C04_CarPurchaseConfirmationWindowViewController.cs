/*
 * Confirmation popup shown after a car purchase: it labels the current car and its class icon,
 * then swaps a success message for a return-to-garage button. StaticConfigure caches the garage
 * camera manager, the tweak data and the current save slot, which DoTranslateImpl reads; while no
 * slot is cached it sets only the two fixed strings. DynamicConfigure puts the message back and
 * hides the button. OnShow then either reveals the button at once with the orbit camera, when the
 * configuration's FreeCamera flag is set, or starts the animated purchase camera and reveals the
 * button after a real-time delay.
 */
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.Utils;
using UnityEngine;

using DRATAVIO.ECDS2017.GarageCameraSystem;
using GameLibrary.Core.UI.Localization;
using UnityEngine.UI;
using TMPro;
using GameLibrary.Core.App;
using DRATAVIO.ECDS2017.SaveGame.Data;
using System.Collections.Generic;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class C04_CarPurchaseConfirmationWindowViewController : PopupWindowViewController
    {
        public AvailableCarClasses CarClasses;

        public Image carIcon;
        public TMP_Text carNameLabel;

        public TMP_Text CarPurchaseMessageLabel;
        public Button Return2GarageButton;
        public TMP_Text Return2GarageButtonLabel;

        /// <summary>
        /// Delay used only on the animated path; WaitForSecondsRealtime ignores Time.timeScale, so
        /// the button still appears while the game is paused.
        /// </summary>
        [Range(1, 10)]
        public float ButtonDelayInSeconds = 5;

        private GarageCameraManager m_cameraManager;

        private ECDS2017TweaksData m_tweakData;
        private ECDS2017Slot m_theSlot;

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();
            CarPurchaseMessageLabel.text = TranslationMgr.GetString("STR_PURCHASE_SUCCESS");
            Return2GarageButtonLabel.text = TranslationMgr.GetString("STR_RETURN_TO_GARAGE");

            if (m_theSlot == null)
                return;

            CarType carID = m_theSlot.CurrentCarData.CarType;
            carNameLabel.text = CarInfo.GetDisplayName(carID);
            carIcon.sprite = CarClasses.GetSprite4CarClassType(m_tweakData.GetCarClassFromCarId(carID));
        }

        protected internal override void StaticConfigure()
        {
            base.StaticConfigure();

            // Found before the GameApp check, so the camera manager is cached even when no app
            // instance exists.
            m_cameraManager = FindObjectOfType<GarageCameraManager>();

            if (!GameApp.IsInstanceValid)
                return;

            GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon _backendAddon = GameApp.Instance.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon.ADDON_TOKEN) as GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon;
            if (_backendAddon != null)
            {
                m_tweakData = (ECDS2017TweaksData)_backendAddon.Data;                
            }

            GameLibrary.Core.SaveGame.Data.UserData _currentUser = GameApp.Instance.UserMgr.GetCurrentUser;
            m_theSlot = _currentUser.GetCurrentSlot<ECDS2017Slot>();
        }

        protected override void DynamicConfigure()
        {
            base.DynamicConfigure();

            CarPurchaseMessageLabel.gameObject.SetActive(true);
            Return2GarageButton.gameObject.SetActive(false);
        }

        protected override void OnShow()
        {
            if (Configuration != null)
            {
                // Direct cast: a configuration of another type throws here instead of taking the
                // delayed path.
                C04_CarPurchaseConfirmationWindowConfiguration _config = (C04_CarPurchaseConfirmationWindowConfiguration)Configuration;

                if (_config.FreeCamera)
                {
                    ButtonShow();

                    m_cameraManager.ChangeToOrbitCamera();

                    return;
                }
            }

            // Reached with no configuration or with FreeCamera false; the success message stays up
            // until the coroutine calls ButtonShow.
            StartCoroutine(ButtonShowDelayCoroutine());

            m_cameraManager.ChangeToAnimatedPurchaseCamera();
        }

        private System.Collections.IEnumerator ButtonShowDelayCoroutine()
        {
            yield return new WaitForSecondsRealtime(ButtonDelayInSeconds);

            ButtonShow();
        }

        private void ButtonShow()
        {
            CarPurchaseMessageLabel.gameObject.SetActive(false);
            Return2GarageButton.gameObject.SetActive(true);
        }
    }
}
