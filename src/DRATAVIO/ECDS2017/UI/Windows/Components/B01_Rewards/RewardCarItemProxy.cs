/*
 * Shows one reward card in one of three layouts: car blueprint, upgrade points or currency. Each
 * layout is chosen by activating exactly one of three GameObjects. SetItemType gives a preview
 * from an ItemType, with a blank quantity and no double marker. SetReward shows an actual
 * RewardItem with its quantity and double flag. Both store their state and then call
 * DoTranslateImpl directly, because translation isn't automatic on enable. DoTranslateImpl reads
 * the stored reward, item type and upgrade type. Tweaks data is fetched lazily by GrabTweaks, in
 * Awake and again before each blueprint lookup.
 */
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Rewards;
using DRATAVIO.ECDS2017.Gameplay.Rewards.Implementation;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.UI.Utils;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Utils;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Localization;
using GameLibrary.Gameplay.Rewards.Addons.Data;
using GameLibrary.Gameplay.Rewards.Addons.Data.Implementation;
using GameLibrary.Gameplay.Tweaks.Addons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.B01_Rewards
{
    public class RewardCarItemProxy : LocalizableMonoBehaviour
    {
        /// <summary>
        /// Maps a car class to the icon shown in the blueprint layout.
        /// </summary>
        public AvailableCarClasses AvailableCarClasses;

        [Header("Common")]
        public GameObject DoubleReward;
        public Animator   FxAnimator;

        [Header("Blueprint")]
        public GameObject BlueprintGO;
        public TMP_Text   BlueprintTitleLabel;
        public TMP_Text   CarNameLabel;
        public Image      CarIcon;
        public Image      CarImage;

        [Header("Upgrade")]
        public GameObject UpgradeGO;
        public Sprite     BrakeSprite;
        public Sprite     PowerSprite;
        public Sprite     HandlingSprite;

        public TMP_Text  UpgradeTitleLabel;
        public TMP_Text  UpgradeTypeLabel;
        public TMP_Text  UpgradeIconLabel;
        public Image     UpgradeImage;

        [Header("Currency")]
        public GameObject CurrencyGO;
        public TMP_Text   CurrencyTypeLabel;
        public TMP_Text   CurrencyQuantityLabel;
        public Image      CurrencyIcon;
        public Image      CurrencyImage;
        public Sprite     SoftCurrencyIcon;
        public Sprite     HardCurrencyIcon;
        public Sprite     SoftCurrencyImage;
        public Sprite     HardCurrencyImagen;

        private ECDS2017TweaksData m_tweaksData;

        /// <summary>
        /// These three fields are what DoTranslateImpl reads; they are written by SetReward,
        /// SetItemType and ShowUpgradeSneakPeek.
        /// </summary>
        private RewardItem m_rewardItem;
        private ItemType   m_itemType;
        private UpgradeType m_upgradeType;

        /// <summary>
        /// False, so labels update only when SetItemType or SetReward calls DoTranslateImpl.
        /// </summary>
        protected override bool AutoTranslateOnEnable
        {
            get { return false; }
        }

        protected override void DoTranslateImpl()
        {
            BlueprintTitleLabel.text = TranslationMgr.GetString("STR_CAR_BLUEPRINTS");
            UpgradeTitleLabel.text   = TranslationMgr.GetString("STR_UPGRADE_POINTS");

            if (m_rewardItem is RewardItemCurrency)
            {
                // "Hard" maps to the gold string and "Soft" to the coins string; any other name
                // leaves the label unchanged.
                switch ( (m_rewardItem as RewardItemCurrency).CurrencyName)
                {
                    case "Hard":
                        CurrencyTypeLabel.text = TranslationMgr.GetString("STR_GOLD");
                        break;
                    case "Soft":
                        CurrencyTypeLabel.text = TranslationMgr.GetString("STR_COINS");
                        break;
                }
            }

            if (m_itemType != ItemType.INVALID)
            {
                // Uses the tweaks mapping from item type to car id for the name.
                CarNameLabel.text = CarInfo.GetDisplayName(m_tweaksData.GetCarIdFromBlueprint(m_itemType));
            }

            // Runs after the item-type branch, so a blueprint reward's own car type wins when both
            // are set.
            if (m_rewardItem is RewardItemCarBlueprint)
            {
                CarNameLabel.text = CarInfo.GetDisplayName((m_rewardItem as RewardItemCarBlueprint).Type);
            }

            if (m_upgradeType != UpgradeType.INVALID)
            {
                UpgradeTypeLabel.text = TranslationMgr.GetString(
                    DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUpgrade.CarUpgradeRequirement.GetStatName(
                        m_upgradeType));
                // The icon text comes from the upgrade type, while the stat name is looked up
                // through the translation manager.
                UpgradeIconLabel.text = CarClass2Text.GetIconFromUpgradeType(m_upgradeType);
            }
        }

        private void Awake()
        {
            GrabTweaks();
        }

        private void GrabTweaks()
        {
            // Acts as a cache: once tweaks are found, later calls return at once, and only a null
            // result is retried.
            if (m_tweaksData != null)
            {
                return;
            }

            TweaksBackendAddon addon =
                Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as
                TweaksBackendAddon;

            if (addon != null)
            {
                m_tweaksData = addon.Data as ECDS2017TweaksData;
            }
        }

        public void SetItemType(ItemType _itemType, AvailableCars _carInfos)
        {
            m_itemType = _itemType;

            // Previews from an item type never show the double-reward marker.
            DoubleReward.SetActive(false);

            switch (_itemType)
            {
                case ItemType.HARD_CURRENCY:
                    // Previews pass an empty quantity, so the quantity label is blanked.
                    ShowCurrencySneakPeek(true, string.Empty);
                    break;

                case ItemType.SOFT_CURRENCY:
                    ShowCurrencySneakPeek(false, string.Empty);
                    break;

                case ItemType.UPGRADE_BRAKE:
                    ShowUpgradeSneakPeek(UpgradeType.BRAKE);
                    break;

                case ItemType.UPGRADE_CONTROL:
                    // UPGRADE_CONTROL is shown as the HANDLING upgrade.
                    ShowUpgradeSneakPeek(UpgradeType.HANDLING);
                    break;

                case ItemType.UPGRADE_POWER:
                    ShowUpgradeSneakPeek(UpgradeType.POWER);
                    break;

                case ItemType.INVALID:
                    // INVALID changes no layout, but DoTranslateImpl still runs below.
                    break;

                default:
                    // Every item type not listed above is treated as a car blueprint.
                    ShowBlueprintSneakPeek(_itemType, _carInfos);
                    break;
            }

            if (TranslationMgr != null)
            {
                // Translation is skipped when no translation manager is available.
                DoTranslateImpl();
            }
        }

        public void SetReward(RewardItem _rewardItem, bool _isDoubleReward, AvailableCars _carInfos)
        {
            // first, lets store this reward
            m_rewardItem = _rewardItem;

            DoubleReward.SetActive(_isDoubleReward);

            // what type is this reward?
            if (m_rewardItem is RewardItemCarBlueprint)
            {
                ShowBlueprintSneakPeek((m_rewardItem as RewardItemCarBlueprint).Type, _carInfos);
            }
            else if (m_rewardItem is RewardItemUpgradePoint)
            {
                ShowUpgradeSneakPeek((m_rewardItem as RewardItemUpgradePoint).Type);
            }
            else
            {
                // Anything that isn't a blueprint or an upgrade point is read as currency; "Hard"
                // picks the hard sprites and any other name picks the soft ones.
                RewardItemCurrency _currencyReward = m_rewardItem as RewardItemCurrency;
                ShowCurrencySneakPeek(_currencyReward.CurrencyName == "Hard",
                                      _currencyReward.Quantity.ToString());
            }

            if (TranslationMgr != null)
            {
                DoTranslateImpl();
            }
        }

        public void StartAnimation()
        {
            // UnityEngine.Random.Range with float arguments gives a value between 0 and 1
            // inclusive, so cards started together play at different speeds.
            FxAnimator.SetFloat("AnimationSpeed", UnityEngine.Random.Range(0, 1f));

            FxAnimator.enabled = true;
        }

        private void ShowBlueprintSneakPeek(ItemType _itemType, AvailableCars _carInfos)
        {
            // Makes sure the tweaks data is loaded before it is used for the item-to-car mapping
            // below.
            GrabTweaks();

            ShowBlueprintSneakPeek(m_tweaksData.GetCarIdFromBlueprint(_itemType), _carInfos);
        }

        private void ShowBlueprintSneakPeek(CarType _carType, AvailableCars _carInfos)
        {
            // set layout
            BlueprintGO.SetActive(true);
            UpgradeGO.SetActive(false);
            CurrencyGO.SetActive(false);

            // set icon and image
            CarIcon.sprite  = AvailableCarClasses.GetSprite4CarClassType(m_tweaksData.GetCarClassFromCarId(_carType));
            CarImage.sprite = _carInfos.GetSprite4CarType(_carType);
        }

        private void ShowUpgradeSneakPeek(UpgradeType _upgradeType)
        {
            // first store
            m_upgradeType = _upgradeType;

            // set layout
            BlueprintGO.SetActive(false);
            UpgradeGO.SetActive(true);
            CurrencyGO.SetActive(false);

            switch (_upgradeType)
            {
                case UpgradeType.POWER:
                    UpgradeImage.sprite = PowerSprite;
                    break;

                case UpgradeType.BRAKE:
                    UpgradeImage.sprite = BrakeSprite;
                    break;

                case UpgradeType.HANDLING:
                    UpgradeImage.sprite = HandlingSprite;
                    break;
                default:
                    // Any other upgrade type clears the image.
                    UpgradeImage.sprite = null;
                    break;
            }
        }

        private void ShowCurrencySneakPeek(bool _isHard, string _quantity)
        {
            // set layout
            BlueprintGO.SetActive(false);
            UpgradeGO.SetActive(false);
            CurrencyGO.SetActive(true);

            // set data
            CurrencyQuantityLabel.text = _quantity;

            // Both the small icon and the large image follow the same hard-or-soft choice.
            CurrencyIcon.sprite  = _isHard ? HardCurrencyIcon : SoftCurrencyIcon;
            CurrencyImage.sprite = _isHard ? HardCurrencyImagen : SoftCurrencyImage;
        }
    }
}
