/*
 * Drives the car configuration screen, which has an upgrade mode and a paint workshop mode that
 * share one window and switch the garage camera between them. StaticConfigure caches app services,
 * and DynamicConfigure loads the current car from the save slot and seeds the color state. Two
 * colors are tracked: the one saved on the car and the one being previewed from the color list.
 * While they differ, going back, going next or returning to upgrade mode opens the confirm popup
 * instead. The popup's discard, apply and purchase buttons are wired in OnPreShow and unwired in
 * OnHide.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using DRATAVIO.ECDS2017.GarageCameraSystem;

using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Revenue.Ads.Addons.Interfaces;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Revenue;
using GameLibrary.Revenue.Ads.Heyzap.Addons;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class C03_CarConfigWindowViewController : NavigationWindowViewController
    {
        [Header("Upgrade")]
        public GameObject UpgradeRootGO;

        public Image CarClassIcon;
        public TMP_Text CarNameLabel;
        public TMP_Text RankTitleLabel;
        public TMP_Text CarRankLabel;
        public Button UpgradeButton;
        public TMP_Text UpgradeButtonLabel;

        public AvailableCarClasses CarClasses;

        [Header("Workshop")]
        public GameObject WorkshopRootGO;

        public TMP_Text WorkshopTitleLabel;

        public Button WorkshopButton;
        public TMP_Text WorkshopButtonLabel;

        public GameObject BuyPaintGameObject;
        public Button ApplyPaintButton;
        public TMP_Text ApplyPaintLabel;
        public TMP_Text BuyPaintLabel;
        public TMP_Text BuyPaintPriceLabel;

        public AvailableCarColors AvailableCarColors;
        public Components.C03_CarConfig.CarColorList CarColorList;

        public B22_CustomizationConfirmWindowConfiguration CustomizationConfirmConfiguration;


        [Header("Common")]
        public GameObject UpgradeRoot;
        public GameObject CustomizationRoot;

        public TMP_Text NextButtonLabel;
        public TMP_Text RewardButtonLabel;

        [Header("FTUE")]
        public GameObject FTUE_Root;
        public TMP_Text   FTUE_UpgradeLabel;

        private GarageCameraManager   m_cameraManager;
        private WindowManager         m_windowMgr;
        private ECDS2017TweaksData    m_tweakData;
        private ECDS2017Slot          m_theSlot;
        private HeyzapRevenueAdsAddon m_theAdsAddon;

        private CarData     m_carData;
        /// <summary>
        /// m_currentCarColor mirrors the color saved on the car, while m_selectedCarColor is the
        /// one picked in the list and may not be bought yet.
        /// </summary>
        private CarColorType m_currentCarColor;
        private CarColorType m_selectedCarColor;

        private bool IsCurrentColor => m_selectedCarColor == m_currentCarColor;
        /// <summary>
        /// True when CanPurchaseColor says the selected color cannot be bought; the buy panel and
        /// the popup treat that as owned.
        /// </summary>
        private bool IsSelectedColorOwned => !m_carData.CanPurchaseColor(m_selectedCarColor);

        #region MonoBehaviour Overrides

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            WorkshopTitleLabel.text = TranslationMgr.GetString("STR_WORKSHOP_BUTTON");
            ApplyPaintLabel.text = TranslationMgr.GetString("STR_APPLY_CHANGES");
            RankTitleLabel.text = TranslationMgr.GetString("STR_RANK");
            BuyPaintLabel.text = TranslationMgr.GetString("STR_BUY_PAINT");
            RewardButtonLabel.text = TranslationMgr.GetString("STR_REWARDS_BUTTON");
            UpgradeButtonLabel.text = TranslationMgr.GetString("STR_UPGRADE_BUTTON");
            WorkshopButtonLabel.text = TranslationMgr.GetString("STR_WORKSHOP_BUTTON");
            NextButtonLabel.text = TranslationMgr.GetString("STR_NEXT_BUTTON");
            FTUE_UpgradeLabel.text = TranslationMgr.GetString("STR_UNLOCK_UPGRADES");

            // Reads m_carData and m_tweakData, so it relies on both configure steps having set
            // them; the car name and class icon are refreshed here along with the translated
            // labels.
            CarNameLabel.text = CarInfo.GetDisplayName(m_carData.CarType);
            CarClassIcon.sprite = CarClasses.GetSprite4CarClassType(m_tweakData.GetCarClassFromCarId(m_carData.CarType));
        }

        protected internal override void StaticConfigure()
        {
            base.StaticConfigure();

            // Looked up before the app check, so the camera manager is found even when no valid
            // GameApp exists.
            this.m_cameraManager = FindObjectOfType<GarageCameraManager>();

            // Without a valid app singleton the method stops here, and the window manager, tweaks,
            // slot and ads fields stay null.
            if (!Singleton<GameApp>.IsInstanceValid)
            {
                return;
            }

            var gameApp = Singleton<GameApp>.Instance;

            var uiAddon = (GameLibrary.Core.UI.Addons.UIBackendAddon)Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(GameLibrary.Core.UI.Addons.UIBackendAddon.ADDON_TOKEN);
            this.m_windowMgr = uiAddon.WindowManager;

            var tweaksAddon = (GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon)gameApp.GetAddon<IBackendAddon>(GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon.ADDON_TOKEN);
            this.m_tweakData = (ECDS2017TweaksData)tweaksAddon.Data;

            this.m_theSlot = gameApp.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();

            // The ads addon may be absent; OnPreShow checks for null before requesting an ad.
            this.m_theAdsAddon = (HeyzapRevenueAdsAddon)Singleton<GameApp>.Instance.GetAddon<IRevenueAdsAddon>(HeyzapBackendAddon.ADDON_TOKEN);
        }

        protected override void DynamicConfigure()
        {
            base.DynamicConfigure();

            // Each configure starts in upgrade mode with the customization root hidden, and the
            // FTUE hint follows the slot's FTUE_C03_Upgrade flag.
            UpgradeRoot.SetActive(true);
            CustomizationRoot.SetActive(false);
            FTUE_Root.SetActive(m_theSlot.FTUE_C03_Upgrade);

            // m_carData must be set before UpdateCarRank and the color handler, because both read
            // it.
            m_carData = m_theSlot.CurrentCarData;
            m_currentCarColor = m_carData.SelectedCarColor;

            UpdateCarRank();
            // Seeds the selected color with the saved one, so IsCurrentColor starts true and the
            // apply button starts hidden.
            OnCarColorChangeEventHandle(m_currentCarColor);
        }

        protected override void OnPreShow(bool _forward)
        {
            base.OnPreShow(_forward);

            // Forces upgrade mode and its camera each time the window is shown.
            Change2UpgradeCamera();

            // Listeners are added on every show and removed in OnHide, so handlers do not pile up
            // across repeated shows.
            CustomizationConfirmConfiguration.OnDiscardClickEvent.AddListener(OnDiscardClickEventHandler);
            CustomizationConfirmConfiguration.OnApplyClickEvent.AddListener(OnApplyColorChangeClick);
            CustomizationConfirmConfiguration.OnPurchaseClickEvent.AddListener(OnPurchaseColorClick);

            if (this.m_theAdsAddon != null)
            {
                // An interstitial is requested on each show when the ads addon was found.
                this.m_theAdsAddon.RequestShowInterstitialAd();
            }
        }

        protected override void OnHide()
        {
            CustomizationConfirmConfiguration.OnApplyClickEvent.RemoveListener(OnApplyColorChangeClick);
            CustomizationConfirmConfiguration.OnPurchaseClickEvent.RemoveListener(OnPurchaseColorClick);
            CustomizationConfirmConfiguration.OnDiscardClickEvent.RemoveListener(OnDiscardClickEventHandler);

            base.OnHide();
        }
        #endregion


        public void UpdateCarRank()
        {
            // Shows the rank as current over the tweak maximum; for example, rank 3 with a maximum
            // of 10 gives "3/10".
            CarRankLabel.text = $"{m_carData.CurrentRank}/{m_tweakData.GetMaxCarRank(m_carData.CarType)}";
        }

        #region Event Handlers

        public void OnTopBackBackClickEventHandler()
        {
            // An unsaved preview blocks going back, and the confirm popup opens instead.
            if (!IsCurrentColor)
            {
                ShowConfirmPopup();
                return;
            }

            // Pops this window, then navigates to the garage.
            m_windowMgr.Back();
            m_windowMgr.NavigateTo(WindowId.C02_Garage);
        }

        public void OnNextClickEventHandler()
        {
            // The same pending-preview check guards moving on to mode selection.
            if (!IsCurrentColor)
            {
                ShowConfirmPopup();
                return;
            }

            m_windowMgr.NavigateTo(WindowId.A03_ModeSelectionZones);
        }

        public void OnPurchaseColorClick()
        {
            // Looks up the purchase item of the selected color and casts it to the paint purchase
            // type.
            var paintJob = AvailableCarColors.GetCarColor4CarColor(m_selectedCarColor).PurchaseItem as TweakableCarPaintInAppPurchaseItem;
            // Only a successful purchase sends analytics with the soft-currency price, applies the
            // color and refreshes the list so its lock markers update.
            if (paintJob.GivePurchase())
            {
                new Analytics.Data.CarCustomizationBoughtAnalyticsAction(m_carData.CarType, paintJob.ProductName, PriceType.SOFT_CURRENCY, paintJob.Price).Send();

                OnApplyColorChangeClick();
                CarColorList.Refresh();
            }
        }

        public void OnApplyColorChangeClick()
        {
            // Writes the preview into the saved car data and the local mirror in one chain, then
            // saves the game.
            m_currentCarColor = m_theSlot.CurrentCarData.SelectedCarColor = m_selectedCarColor;
            GameApp.Instance.RequestSaveGame();
            // Rerunning the handler with the now-current color hides the apply button and, for an
            // owned color, the buy panel.
            OnCarColorChangeEventHandle(m_selectedCarColor);
        }

        public void OnCarColorChangeEventHandle(CarColorType _color)
        {
            // For example, picking an unowned color shows the buy panel with its soft-currency
            // price and hides apply. An owned color other than the saved one shows apply only, and
            // the saved color hides both.
            m_selectedCarColor = _color;
            BuyPaintPriceLabel.text = m_tweakData.GetCarPaintCustomization(m_selectedCarColor).SoftCurrenctPrice.ToString();
            ApplyPaintButton.gameObject.SetActive(IsSelectedColorOwned && !IsCurrentColor);
            BuyPaintGameObject.SetActive(!IsSelectedColorOwned);
        }
        #endregion

        #region Camera Stuff
        public void Change2UpgradeCamera()
        {
            // Returning to upgrade mode with a pending preview opens the confirm popup and leaves
            // workshop mode shown.
            if (!IsCurrentColor)
            {
                ShowConfirmPopup();
                return;
            }

            // The active mode's button is made non-interactable and the other mode's button
            // interactable.
            UpgradeRootGO.SetActive(true);
            UpgradeButton.interactable = false;
            WorkshopRootGO.SetActive(false);
            WorkshopButton.interactable = true;

            m_cameraManager.ChangeToUpgradeCamera();
        }

        public void Change2CustomizationCamera()
        {
            // Entering the workshop has no pending-color check, because a preview is only made
            // there.
            UpgradeRootGO.SetActive(false);
            UpgradeButton.interactable = true;
            WorkshopRootGO.SetActive(true);
            WorkshopButton.interactable = false;

            m_cameraManager.ChangeToPaintJobCamera();
        }
        #endregion


        private void ShowConfirmPopup()
        {
            // Ownership and price are copied onto the shared configuration before navigating, so
            // the popup reflects the current preview.
            CustomizationConfirmConfiguration.ColorIsOwned = IsSelectedColorOwned;
            CustomizationConfirmConfiguration.PaintPrice = m_tweakData.GetCarPaintCustomization(m_selectedCarColor).SoftCurrenctPrice.ToString();
            m_windowMgr.NavigateTo(WindowId.B22_CustomizationConfirm, CustomizationConfirmConfiguration);
        }

        private void OnDiscardClickEventHandler()
        {
            // Reselects the saved color in the list, which then raises its color change event with
            // that color.
            CarColorList.ResetSelection();
        }
    }
}
