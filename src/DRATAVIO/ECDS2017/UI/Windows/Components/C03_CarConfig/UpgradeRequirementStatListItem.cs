/*
 * Card showing one upgrade requirement as a have/need counter, either as an upgrade-point card
 * with a stat sprite or as a blueprint card with the car and its class icon. SetRequirement stores
 * the requirement, wallet and car, RefreshUI picks the card and the currency name and fills the
 * counter, and DoTranslateImpl then sets the localized titles and names. The wallet check on that
 * currency decides the filled or unfilled marks and whether the artwork is drawn in black and
 * white. Translation also runs on enable, but the requirement-dependent labels wait until a
 * requirement is set.
 */
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUpgrade;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.UI.Localization;
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.C03_CarConfig
{
    public class UpgradeRequirementStatListItem : LocalizableMonoBehaviour
    {
        [Header("Card Upgrade")]
        public GameObject UpgradeCardGO;
        public TMP_Text UpgradeTitleLabel;
        public TMP_Text UpgradeNameLabel;
        public TMP_Text UpgradeIcon;
        public Sprite BrakeSprite;
        public Sprite ControlSprite;
        public Sprite PowerSprite;
        public Image UpgradeBackground;
        public Image UpgradeSprite;

        [Header("Card Blueprint")]
        public AvailableCars AvailableCars;
        public AvailableCarClasses CarClasses;
        public GameObject BlueprintCardGO;
        public TMP_Text BlueprintTitleLabel;
        public TMP_Text BlueprintCarNameLabel;
        public Image BlueprintBackground;
        public Image BlueprintCarSprite;
        public Image BlueprintCarTypeIcon;

        [Header("Counter")]
        public TMP_Text CounterLabel;
        public Image NotFullFilledImage;
        public Image FullFilledImage;

        public Material BlackAndWhiteMaterial;

        /// <summary>
        /// Set only by SetRequirement; null until then.
        /// </summary>
        private Requirement m_requirement;
        private ECDS2017Wallet m_theWallet;
        private CarType m_carId;

        /// <summary>
        /// Titles are translated on enable even before SetRequirement, because DoTranslateImpl
        /// skips the per-requirement part while m_requirement is null.
        /// </summary>
        protected override bool AutoTranslateOnEnable
        {
            get
            {
                return true;
            }
        }

        protected override void DoTranslateImpl()
        {
            UpgradeTitleLabel.text = TranslationMgr.GetString("STR_UPGRADE_POINTS");
            BlueprintTitleLabel.text = TranslationMgr.GetString("STR_CAR_BLUEPRINTS");

            if (m_requirement != null)
            {
                // display car blue print
                if (m_requirement.RequirementType == CarUpgradeParameterType.BLUEPRINT)
                {
                    BlueprintCarNameLabel.text = CarInfo.GetDisplayName(m_carId);
                }

                switch (m_requirement.RequirementType)
                {
                    case CarUpgradeParameterType.NEED_POWER_UPGRADE_POINT:
                        {
                            UpgradeNameLabel.text = TranslationMgr.GetString("STR_POWER");
                        }
                        break;
                    case CarUpgradeParameterType.NEED_BRAKE_UPGRADE_POINT:
                        {
                            UpgradeNameLabel.text = TranslationMgr.GetString("STR_BRAKES");
                        }
                        break;
                    case CarUpgradeParameterType.NEED_CONTROL_UPGRADE_POINT:
                        {
                            UpgradeNameLabel.text = TranslationMgr.GetString("STR_CONTROL");
                        }
                        break;
                    default:
                        {
                            // Types without a string key show the raw enum member name, e.g.
                            // BLUEPRINT, which lands on the upgrade card that ShowBlueprint has
                            // already hidden.
                            UpgradeNameLabel.text = Enum.GetName(typeof(CarUpgradeParameterType), m_requirement.RequirementType);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Called by the stat row for each requisite. RefreshUI runs first and reads both
        /// m_requirement and the wallet, so neither may be null. The direct translate call covers
        /// an item that was enabled before its requirement arrived.
        /// </summary>
        public void SetRequirement(Requirement _requirement, ECDS2017Wallet _theWallet, CarType _carId)
        {
            m_requirement = _requirement;
            m_theWallet = _theWallet;
            m_carId = _carId;

            RefreshUI();

            if (TranslationMgr != null)
            {
                DoTranslateImpl();
            }
        }

        private void RefreshUI()
        {
            // Currency, level and unlisted types choose no card here, so both cards keep whatever
            // visibility they had before.
            string _currencyType = string.Empty;

            switch (m_requirement.RequirementType)
            {
                case CarUpgradeParameterType.BLUEPRINT:
                    {
                        _currencyType = ECDS2017Wallet.GetBlueprintCurrencyName(m_carId);
                        ShowBlueprint();
                    }
                    break;
                case CarUpgradeParameterType.NEED_BRAKE_UPGRADE_POINT:
                    {
                        // These currency names must match the wallet's names and the strings
                        // UpgradeStatListItem listens for.
                        _currencyType = "Upgrade Point Brake";
                        ShowUpgrade();
                    }
                    break;

                case CarUpgradeParameterType.NEED_CONTROL_UPGRADE_POINT:
                    {
                        _currencyType = "Upgrade Point Handling";
                        ShowUpgrade();
                    }
                    break;

                case CarUpgradeParameterType.NEED_POWER_UPGRADE_POINT:
                    {
                        _currencyType = "Upgrade Point Power";
                        ShowUpgrade();
                    }
                    break;
                case CarUpgradeParameterType.HARD_CURRENCY:
                case CarUpgradeParameterType.SOFT_CURRENCY:
                case CarUpgradeParameterType.NEEDED_BRAKE_LEVEL_AT:
                case CarUpgradeParameterType.NEEDED_CONTROL_LEVEL_AT:
                case CarUpgradeParameterType.NEEDED_POWER_LEVEL_AT:
                default:
                    break;
            }

            // UPDATE COUNTER!
            CounterLabel.text = string.Format("{0}/{1}", m_theWallet.GetDisplayQuantityOfCurrency(_currencyType), m_requirement.Quantity);

            // Example: holding 3 of a required 5 shows 3/5 and leaves _isFullFilled false, which
            // shows the not-filled mark and greys the artwork; holding 5 or more turns the full
            // mark on.
            bool _isFullFilled = m_theWallet.HasOfCurrencyAtLeast(_currencyType, (uint)m_requirement.Quantity);
            NotFullFilledImage.gameObject.SetActive(!_isFullFilled);
            FullFilledImage.gameObject.SetActive(_isFullFilled);

            //REMOVE ICON COLOR BY USING NO SHADER
            UpgradeBackground.material = _isFullFilled ? null : BlackAndWhiteMaterial;
            // Both cards' artwork is set whichever card is visible; a null material returns the
            // Image to Unity's default UI material, which restores colour.
            BlueprintBackground.material = BlueprintCarSprite.material = _isFullFilled ? null : BlackAndWhiteMaterial;
        }

        private void ShowBlueprint()
        {
            UpgradeCardGO.SetActive(false);
            BlueprintCardGO.SetActive(true);

            // Blueprint cards use the car's own sprite plus its class icon from the tweak data.
            BlueprintCarSprite.sprite = AvailableCars.GetSprite4CarType(m_carId);

            //// try get the injected icon class
            var _backendAddon = GameLibrary.Core.Utils.Singleton<GameLibrary.Core.App.GameApp>.Instance
                    .GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon.ADDON_TOKEN) as GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon;
            // Without the tweaks addon the class icon keeps its previous sprite.
            if (_backendAddon != null)
            {
                ECDS2017TweaksData _data = (ECDS2017TweaksData)_backendAddon.Data;
                CarClassType _car_class = _data.GetCarClassFromCarId(m_carId);
                BlueprintCarTypeIcon.sprite = CarClasses.GetSprite4CarClassType(_car_class);
            }
        }

        /// <summary>
        /// Shows the upgrade card. UpgradeIcon is a text field, so its icon is the single character
        /// from GetStatIcon. Types other than the three point types leave UpgradeSprite unchanged.
        /// </summary>
        private void ShowUpgrade()
        {
            UpgradeCardGO.SetActive(true);
            BlueprintCardGO.SetActive(false);

            //// GET ICON
            UpgradeIcon.text = GetStatIcon();

            switch (m_requirement.RequirementType)
            {
                case CarUpgradeParameterType.NEED_BRAKE_UPGRADE_POINT:
                    {
                        UpgradeSprite.sprite = BrakeSprite;
                    }
                    break;
                case CarUpgradeParameterType.NEED_CONTROL_UPGRADE_POINT:
                    {
                        UpgradeSprite.sprite = ControlSprite;
                    }
                    break;
                case CarUpgradeParameterType.NEED_POWER_UPGRADE_POINT:
                    {
                        UpgradeSprite.sprite = PowerSprite;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns G, F and H for power, brake and control points, and ? otherwise; these are the
        /// same letters UpgradeStatListItem uses for its header icon.
        /// </summary>
        private string GetStatIcon()
        {
            switch (m_requirement.RequirementType)
            {
                case CarUpgradeParameterType.NEED_POWER_UPGRADE_POINT:
                    {
                        return "G";
                    }
                case CarUpgradeParameterType.NEED_BRAKE_UPGRADE_POINT:
                    {
                        return "F";
                    }
                case CarUpgradeParameterType.NEED_CONTROL_UPGRADE_POINT:
                    {
                        return "H";
                    }
                default:
                    {
                        return "?";
                    }
            }
        }
    }
}
