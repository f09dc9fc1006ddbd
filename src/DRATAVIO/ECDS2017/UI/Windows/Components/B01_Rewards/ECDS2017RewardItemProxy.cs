/*
 * A free-roam reward slot that switches between an empty view and a filled view showing a mystery
 * box. The reward addon's spawner is cached while the component is enabled and dropped on disable.
 * When the spawner is missing, for example because no app instance is running, a filled slot still
 * shows but its box sprites are not updated.
 */
using DRATAVIO.ECDS2017.Gameplay.Rewards;
using DRATAVIO.ECDS2017.UI.Components;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Config;
using GameLibrary.Gameplay.Rewards.UI.Windows.Components;
using UnityEngine;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.B01_Rewards
{
    public class ECDS2017RewardItemProxy : RewardItemProxy
    {
        public GameObject                           EmptyParent;
        public TMPro.TMP_Text                       EmptyLabel;
        public GameObject                           HaveParent;
        public TMPro.TMP_Text                       OpenNowLabel;
        public MisteryBoxVisual                     MisteryBox;
        public TMPro.TMP_Text                       UnlockLabel;

        private ECDS2017RewardSpawner               m_spawnMgr;

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            EmptyLabel.text     = TranslationMgr.GetString("STR_FREE_ROAM_EMPTY_SLOT");
            OpenNowLabel.text   = TranslationMgr.GetString("STR_FREE_ROAM_OPEN_NOW");
            UnlockLabel.text    = TranslationMgr.GetString("STR_FREE_ROAM_UNLOCK");
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (GameApp.IsInstanceValid)
            {
                var theApp      = GameApp.Instance;
                var rewardAddon = theApp.GetAddon<IBackendAddon>(RewardBackendAddon.ADDON_TOKEN) as RewardBackendAddon;
                if (rewardAddon != null)
                {
                    var theConfig   = (RewardBackendAddonConfig)rewardAddon.AddonConfig;

                    // The cast assumes the configured spawn manager is this game's
                    // ECDS2017RewardSpawner.
                    m_spawnMgr      = (ECDS2017RewardSpawner)theConfig.SpawnManager;
                }
            }
        }

        protected override void OnDisable()
        {
            m_spawnMgr = null;

            base.OnDisable();
        }

        protected override void UpdateUIState()
        {
            base.UpdateUIState();

            // A null Item means the slot is empty; the two views are toggled as a pair so exactly
            // one of them is active.
            bool isEmpty = Item == null;

            EmptyParent.SetActive(isEmpty);
            HaveParent.SetActive(!isEmpty);

            if (!isEmpty && m_spawnMgr != null)
            {
                MisteryBox.SetSprites(m_spawnMgr.SelectSprite(Item));
            }
        }
    }
}
