/*
 * Drives a confirmation popup for car customization from its configuration asset. Configuration
 * decides which action is offered: an owned color gets the apply button, and an unowned one gets
 * the purchase button labelled with the configured price. Each button handler forwards the click
 * to the matching configuration event and then closes the popup. The caller's listeners decide
 * what discard, apply or purchase actually does.
 */
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.UI.Windows;
using GameLibrary.Core.UI.Windows.ViewController;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class B22_CustomizationConfirmWindowViewController : PopupWindowViewController
    {
        public TMP_Text PaintLabel;
        public TMP_Text RightButtonLabel;
        public TMP_Text ApplyLabel;
        public Button ApplyButton;
        public TMP_Text ApplyButtonLabel;
        public Button PurchaseButton;
        public TMP_Text PurchaseButtonLabel;

        #region Configurable Soon to Be Deprecated

        public AvailableCarColors AvailableCarColors;
        public TMP_Text TitleLabel;
        public TMP_Text SubTitleLabel;

        #endregion



        protected override void DoTranslateImpl ()
        {
            base.DoTranslateImpl ();
            TitleLabel.text = TranslationMgr.GetString ("STR_APPLY_CHANGES");
            SubTitleLabel.text = TranslationMgr.GetString ("STR_LOSE_PROGRESS");
            PaintLabel.text = TranslationMgr.GetString ("STR_BUY_PAINT");
            RightButtonLabel.text = TranslationMgr.GetString ("STR_DISCARD_BUTTON");
            ApplyButtonLabel.text = TranslationMgr.GetString ("STR_OK_BUTTON");
            ApplyLabel.text = TranslationMgr.GetString ("STR_APPLY_CHANGES");
            // The price is shown exactly as given, without translation. It is read straight from
            // the configuration, so Configuration must already be this type when translation runs.
            PurchaseButtonLabel.text = (Configuration as B22_CustomizationConfirmWindowConfiguration).PaintPrice;
        }

        protected override void DynamicConfigure ()
        {
            base.DynamicConfigure ();
            if (Configuration != null) {
                var config = (B22_CustomizationConfirmWindowConfiguration)Configuration;
                // Exactly one of the two buttons is active: ColorIsOwned true shows Apply, and
                // false shows Purchase.
                ApplyButton.gameObject.SetActive (config.ColorIsOwned);
                PurchaseButton.gameObject.SetActive (!config.ColorIsOwned);
            }
        }

        public void OnDiscardClickEventHandler ()
        {
            // The event fires before ClosePopup, so listeners run while the popup is still open.
            // The popup closes even when no configuration is set.
            if (Configuration != null) {
                (Configuration as B22_CustomizationConfirmWindowConfiguration).OnDiscardClickEvent.Invoke ();
            }
            ClosePopup ();
        }

        public void OnApplyColorClickEventHandler ()
        {
            if (Configuration != null) {
                (Configuration as B22_CustomizationConfirmWindowConfiguration).OnApplyClickEvent.Invoke ();
            }
            ClosePopup ();
        }

        public void OnPurchaseColorClickEventHandler ()
        {
            if (Configuration != null) {
                (Configuration as B22_CustomizationConfirmWindowConfiguration).OnPurchaseClickEvent.Invoke ();
            }
            ClosePopup ();
        }
    }
}
