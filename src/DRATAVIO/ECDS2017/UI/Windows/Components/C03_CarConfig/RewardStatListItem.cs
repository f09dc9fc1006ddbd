/*
 * Shows one upgrade reward as either a rank increase or a stat. SetRank hides the stat row, shows
 * the rank row and writes the increment, while SetStat records the stat type and retranslates.
 * Each translation pass rewrites the level and rank titles and the stat name.
 */
using UnityEngine;
using TMPro;

using GameLibrary.Core.UI.Localization;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.C03_CarConfig
{
    public class RewardStatListItem : LocalizableMonoBehaviour
    {
        [Header("Stat")]
        public GameObject StatGO;
        public TMP_Text StatIcon;
        public TMP_Text StatNameLabel;
        public TMP_Text StatLevelLabel;
        public TMP_Text StatLevelValueLabel;

        [Header("Rank")]
        public GameObject RankGO;
        public TMP_Text RankTitleLabel;
        public TMP_Text RankValueLabel;

        private UpgradeType m_type;

        protected override bool AutoTranslateOnEnable => true;

        #region Public Methods
        protected override void DoTranslateImpl()
        {
            StatLevelLabel.text     = TranslationMgr.GetString("STR_LEVEL");
            RankTitleLabel.text     = TranslationMgr.GetString("STR_RANK");

            // Depends on m_type, which is why SetStat retranslates after changing it.
            StatNameLabel.text      = GetStatName();
        }

        public void SetRank(int _increment)
        {
            StatGO.SetActive(false);
            RankGO.SetActive(true);
            // The increment is shown as a bare number; for example, 2 displays as "2".
            RankValueLabel.text = _increment.ToString();
        }

        public void SetStat(UpgradeType _type)
        {
            this.m_type = _type;

            // Translation is skipped when no manager exists, and the name then waits for the next
            // translation pass.
            if (TranslationMgr != null)
            {
                DoTranslateImpl();
            }
        }
        #endregion


        #region Private Methods
        private string GetStatName()
        {
            if (TranslationMgr != null) 
            {
                switch (m_type)
                {
                    case UpgradeType.POWER:
                        return TranslationMgr.GetString("STR_POWER");
                    case UpgradeType.BRAKE:
                        return TranslationMgr.GetString("STR_BRAKES");
                    case UpgradeType.HANDLING:
                        return TranslationMgr.GetString("STR_CONTROL");
                }
            }

            // Without a translation manager, or for any other type, the enum member name is shown.
            return System.Enum.GetName(typeof(UpgradeType), m_type);
        }
        #endregion
    }
}
