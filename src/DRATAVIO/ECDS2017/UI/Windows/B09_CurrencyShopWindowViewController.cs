/*
 * Currency store popup with gold and soft-currency tabs; each tab shows its own store parent
 * object. The starting tab comes from CurrencyPopupWindowConfiguration.ShowHard when a
 * configuration is supplied, and the two click handlers switch tabs through the same UpdateUI.
 */
using GameLibrary.Core.UI.Windows.ViewController;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class B09_CurrencyShopWindowViewController : PopupWindowViewController
    {
        public TMP_Text TitleLabel;
        public TMP_Text GoldSubTitleLabel;
        public TMP_Text SoftSubTitleLabel;
        public TMP_Text GoldVideoLabel;
        public TMP_Text GoldVideoButtonLabel;
        public TMP_Text SoftVideoLabel;
        public TMP_Text SoftVideoButtonLabel;
        [Header("StoreParents")]
        public GameObject GoldParentGO;
        public GameObject SoftParentGO;
        [Header("Tabs")]
        public Button GoldCurrencyButton;
        public TMP_Text GoldCurrencyButtonLabel;
        public Button SoftCurrencyButton;
        public TMP_Text SoftCurrencyButtonLabel;

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            TitleLabel.text = TranslationMgr.GetString("STR_STORE");
            GoldSubTitleLabel.text = TranslationMgr.GetString("STR_HC_STORE_NAME");
            SoftSubTitleLabel.text = TranslationMgr.GetString("STR_SC_STORE_NAME");
            GoldVideoLabel.text = TranslationMgr.GetString("STR_HC_REWARD_VIDEO");
            GoldVideoButtonLabel.text = TranslationMgr.GetString("STR_HC_REWARD_BUTTON_VIDEO");
            SoftVideoLabel.text = TranslationMgr.GetString("STR_SC_REWARD_VIDEO");
            SoftVideoButtonLabel.text = TranslationMgr.GetString("STR_SC_REWARD_BUTTON_VIDEO");
            GoldCurrencyButtonLabel.text = TranslationMgr.GetString("STR_GOLD");
            SoftCurrencyButtonLabel.text = TranslationMgr.GetString("STR_COINS");
        }

        protected override void DynamicConfigure()
        {
            base.DynamicConfigure();

            // Without a configuration, the tab state is left as it was.
            if (Configuration != null)
            {
                // A direct cast, so a configuration of another type throws here.
                CurrencyPopupWindowConfiguration _cfg = (CurrencyPopupWindowConfiguration)Configuration;

                UpdateUI(_cfg.ShowHard);
            }
        }

        public void OnShowGoldClickEventHandler()
        {
            UpdateUI(true);
        }

        public void OnShowSoftClickEventHandler()
        {
            UpdateUI(false);
        }

        private void UpdateUI(bool _showGold)
        {
            // The button of the visible tab is disabled so only the other tab can be clicked; e.g.
            // showing gold makes the gold button non-interactable and the soft button clickable,
            // and activates only GoldParentGO.
            GoldCurrencyButton.interactable = !_showGold;
            SoftCurrencyButton.interactable = _showGold;

            GoldParentGO.SetActive(_showGold);
            SoftParentGO.SetActive(!_showGold);
        }
    }
}
