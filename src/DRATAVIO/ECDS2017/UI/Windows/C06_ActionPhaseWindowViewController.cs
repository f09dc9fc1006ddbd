using System;
using System.Linq;
using DRATAVIO.ECDS2017.Gameplay;
using DRATAVIO.ECDS2017.Gameplay.RepositionPlayerTool;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Components;
using GameLibrary.Core.Utils;
using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Config;
using GameLibrary.Gameplay.Rewards.SaveGame.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class C06_ActionPhaseWindowViewController : GameLibrary.Core.UI.Windows.ViewController.NavigationWindowViewController
    {
        [SerializeField]
        public GameObject RewardNotificationGO = null;
        
        [SerializeField]
        public TMPro.TMP_Text RewardNotificationCountLabel = null;

        [SerializeField]
        public TMPro.TMP_Text SpeedUnitsLabel = null;
        
        [SerializeField]
		public RCC_DashboardInputs DashboardInputs = null;

        [SerializeField]
        [Header("Inventory Full")]
        public GameObject InventoryFullParent = null;

        [SerializeField]
        public TMPro.TMP_Text InventoryFullLabel = null;

        [SerializeField]
        [Header("Box Materials")]
        public Material[] BoxMaterials = null;

        private RCC_Camera m_RCCCamera = null;
        private AxesRepositionCarBehaviour m_reposition = null;
        private RCC_CarControllerV3 m_carController = null;

        private RewardBackendAddonConfig m_theRewardAddonConfig = null;
        private RewardAddonUserData m_theRewardUserData = null;

        private ECDS2017Slot m_theSlot = null;
        private RewardBackendAddon m_theRewardAddon = null;

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            switch (((Config.ECDS2017AppConfig)GameApp.Instance.AppData).Units)
            {
                case Config.ECDS2017AppConfig.DisplayUnits.KmH:
                    this.SpeedUnitsLabel.text = TranslationMgr.GetString("STR_KM_H");
                    break;
                case Config.ECDS2017AppConfig.DisplayUnits.MpH:
                    this.SpeedUnitsLabel.text = TranslationMgr.GetString("STR_M_H");
                    break;
                default:
                    this.SpeedUnitsLabel.text = "Unknown";
                    break;
            }

            this.InventoryFullLabel.text = TranslationMgr.GetString("STR_FULL_INVENTORY");
        }
        
        protected internal override void StaticConfigure()
		{
			base.StaticConfigure();

#if UNITY_ANDROID || UNITY_IOS
            if (GameApp.IsInstanceValid)
            {
                GameApp gameApp = GameApp.Instance;
                this.m_theRewardAddon = (RewardBackendAddon)gameApp.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>
                    (RewardBackendAddon.ADDON_TOKEN);
                if (this.m_theRewardAddon != null)
                {
                    this.m_theRewardAddonConfig = (RewardBackendAddonConfig)this.m_theRewardAddon.AddonConfig;
                }

                this.m_theRewardUserData = (GameApp.Instance.UserMgr.GetCurrentUser.GetAddonData(RewardBackendAddon.ADDON_TOKEN)
                    as RewardAddonUserData);

                this.m_theSlot = gameApp.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
            }
#endif
        }
        
        protected override void DynamicConfigure()
        {
		    base.DynamicConfigure();
			this.UpdateRewardCounter();

            // Shown with the loading's configuration: its level loader tells when the action scene is loaded
            A01_PreLoadWindowViewConfiguration loading = this.Configuration as A01_PreLoadWindowViewConfiguration;
            if (loading != null)
            {
                loading.NextLevelLoader.OnLoadFinishedEvent.AddListener(this.OnActionPhaseSceneLoaded);
            }
		}

        protected override void OnShow()
        {
            base.OnShow();

            if (this.m_theRewardAddonConfig != null)
            {
                this.m_theRewardAddonConfig.OnPickUpEvent.AddListener(this.OnPickUpEventHandler);
                this.m_theRewardAddonConfig.OnStartUnlockEvent.AddListener(this.OnStartUnlockEventHandler);
            }
        }

        protected override void OnHide()
        {
            if (this.m_theRewardAddonConfig != null)
            {
                this.m_theRewardAddonConfig.OnStartUnlockEvent.RemoveListener(this.OnStartUnlockEventHandler);
                this.m_theRewardAddonConfig.OnPickUpEvent.RemoveListener(this.OnPickUpEventHandler);
            }

            A01_PreLoadWindowViewConfiguration loading = this.Configuration as A01_PreLoadWindowViewConfiguration;
            if (loading != null)
            {
                loading.NextLevelLoader.OnLoadFinishedEvent.RemoveListener(this.OnActionPhaseSceneLoaded);
            }

            base.OnHide();
        }

        public void OnActionPhaseSceneLoaded()
        {
            if (this.DashboardInputs != null)
            {
                this.DashboardInputs.carController =
                    FindObjectsOfType(typeof(RCC_CarControllerV3)).FirstOrDefault()
                    as RCC_CarControllerV3;
            }

            UnityEngine.Object[] loaders = FindObjectsOfType(typeof(CarLoader));
            for (int i = 0, length = loaders.Length; i < length; ++i)
            {
                CarLoader theLoader = loaders[i] as CarLoader;


                if (theLoader != null)
                {
                    this.m_RCCCamera = theLoader.RCCCameraTarget;
                }

                if (this.m_RCCCamera != null)
                {
                    break;
                }
            }
        }

        public void ChangeCamera()
        {
            if(this.m_RCCCamera != null)
                this.m_RCCCamera.ChangeCamera();
        }


        public void RepairCar()
        {
            if(this.m_RCCCamera != null && this.m_carController == null)
            {
                this.m_carController = this.m_RCCCamera._playerCar.GetComponent<RCC_CarControllerV3>();
            }
            if (this.m_carController != null)
                this.m_carController.repairNow = true;
        }

        private void OnPickUpEventHandler()
        {
            if (this.m_theSlot != null && (this.m_theSlot.FTUE_B01_Rewards || this.m_theSlot.FTUE_C03_Upgrade))
            {
                this.m_theSlot.FTUE_Box_Counter++;
            }

            if (this.m_theSlot != null)
            {
                bool ftueFlagCleared = false;
                if (this.m_theSlot.FTUE_Box_Counter >= 1 && this.m_theSlot.FTUE_B01_Rewards)
                {
                    this.m_theSlot.FTUE_B01_Rewards = false;
                    ftueFlagCleared = true;
                }
                if (this.m_theSlot.FTUE_Box_Counter >= 1 && this.m_theSlot.FTUE_C03_Upgrade)
                {
                    this.m_theSlot.FTUE_C03_Upgrade = false;
                    ftueFlagCleared = true;
                }

                if (ftueFlagCleared)
                {
                    GameApp.Instance.RequestSaveGame();
                }
            }

            this.UpdateRewardCounter();
        }

        private void UpdateRewardCounter()
        {
            if (this.m_theRewardUserData != null)
            {
                int pendingRewards = this.m_theRewardUserData.PendingRewardCount;
                this.UpdateBoxMaterials(pendingRewards >= this.m_theRewardAddonConfig.AvailableQueueSlots ? 0 : 1);

                this.RewardNotificationCountLabel.text = pendingRewards.ToString();
                this.RewardNotificationGO.SetActive(pendingRewards > 0);
            }
        }
        
        private void OnStartUnlockEventHandler()
        {
            UpdateRewardCounter();
        }

        private void UpdateBoxMaterials(float _value)
        {
            this.InventoryFullParent.SetActive(_value < 1);

            foreach(Material boxMaterial in BoxMaterials)
            {
                boxMaterial.SetFloat("_Opacity", _value);
            }
        }
    }
}
