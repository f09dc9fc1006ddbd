/*
 * Shows one upgrade requirement as a row: a one-character stat icon, a localized stat name, the
 * required level over the stat's maximum, and whether the requirement is met for the given wallet
 * and car. SetRequirement stores all three inputs, refreshes the row, and translates it when a
 * translation manager exists. Only the power, brake and control requirement types get their own
 * icon, name and maximum. Other types fall back to "?", the enum name and a maximum of 1.
 */
using UnityEngine;
using TMPro;

using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Gameplay.Tweaks.Addons;
using GameLibrary.Core.UI.Localization;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUpgrade;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.C03_CarConfig
{
    public class LockByStatListItem : LocalizableMonoBehaviour
    {

        public TMP_Text StatIcon;
        public TMP_Text StatNameLabel;
        public TMP_Text LevelLabel;
        public TMP_Text CurrentLevelLabel;
        public GameObject IsFullFilledGO;

        private Requirement m_requirement;
        private ECDS2017Wallet m_theWallet;
        private CarData m_carData;

        protected override bool AutoTranslateOnEnable => true;

        #region Public Methods
        protected override void DoTranslateImpl()
        {
            LevelLabel.text         = TranslationMgr.GetString("STR_LEVEL");

            // Auto-translation on enable can run before SetRequirement, so the stat name waits
            // until a requirement exists.
            if (m_requirement != null)
            {
                this.StatNameLabel.text = GetStatName();
            }
        }

        public void SetRequirement(Requirement _requirement, ECDS2017Wallet _theWallet, CarData _carData)
        {
            this.m_requirement  = _requirement;
            this.m_theWallet    = _theWallet;
            this.m_carData      = _carData;

            // RefreshUI reads all three fields, so they are stored first.
            this.RefreshUI();

            if (TranslationMgr != null)
            {
                DoTranslateImpl();
            }
        }
        #endregion


        private void RefreshUI()
        {
            StatIcon.text           = GetStatIcon();
            CurrentLevelLabel.text  = GetValue();
            // The met flag comes from the requirement's own check against the wallet and the car.
            IsFullFilledGO.SetActive(m_requirement.IsFullFilled(m_theWallet, m_carData, false));
        }

        #region Private Methods
        private string GetStatName()
        {
            switch (m_requirement.RequirementType)
            {
                case CarUpgradeParameterType.NEEDED_POWER_LEVEL_AT:
                    // Without a translation manager the key itself is shown.
                    return (TranslationMgr != null) ? TranslationMgr.GetString("STR_POWER") : "STR_POWER";
                case CarUpgradeParameterType.NEEDED_BRAKE_LEVEL_AT:
                    return (TranslationMgr != null) ? TranslationMgr.GetString("STR_BRAKES") : "STR_BRAKES";
                case CarUpgradeParameterType.NEEDED_CONTROL_LEVEL_AT:
                    return (TranslationMgr != null) ? TranslationMgr.GetString("STR_CONTROL") : "STR_CONTROL";
            }

            // Requirement types not listed fall back to the enum member name.
            return System.Enum.GetName(typeof(CarUpgradeParameterType), m_requirement.RequirementType);
        }

        private string GetStatIcon()
        {
            switch (m_requirement.RequirementType)
            {
                case CarUpgradeParameterType.NEEDED_POWER_LEVEL_AT:
                    return "G";
                case CarUpgradeParameterType.NEEDED_BRAKE_LEVEL_AT:
                    return "F";
                case CarUpgradeParameterType.NEEDED_CONTROL_LEVEL_AT:
                    return "H";
            }
            // Types outside the three stats show "?".
            return "?";
        }


        private string GetValue()
        {
            var tweakAddon = GameApp.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
            // Starts at 1 and adds the tweak maximum for the matching stat. For example, quantity
            // 3 with a tweak maximum of 5 gives "3/6". If the tweaks addon is missing or the type
            // is not one of the three, the label reads "3/1".
            int maxStat = 1;

            if (tweakAddon != null)
            {
                var tweakData = (ECDS2017TweaksData)tweakAddon.Data;
                switch (m_requirement.RequirementType)
                {
                    case CarUpgradeParameterType.NEEDED_POWER_LEVEL_AT:
                        maxStat += tweakData.GetMaxCarStat(m_carData.CarType, UpgradeType.POWER);
                        break;
                    case CarUpgradeParameterType.NEEDED_BRAKE_LEVEL_AT:
                        maxStat += tweakData.GetMaxCarStat(m_carData.CarType, UpgradeType.BRAKE);
                        break;
                    case CarUpgradeParameterType.NEEDED_CONTROL_LEVEL_AT:
                        maxStat += tweakData.GetMaxCarStat(m_carData.CarType, UpgradeType.HANDLING);
                        break;
                }
            }

            return $"{m_requirement.Quantity}/{maxStat}";
        }
        #endregion
    }
}
