/*
 * Drives the rewards popup, which has a gacha panel and a free-roam panel. When the window is
 * configured, it looks up the reward backend addon and subscribes to its unlock-start and
 * gacha-expired events. It then builds the gacha panel from the first entry of the current user's
 * gacha inventory. OnHide removes those subscriptions again. Buying a gacha spends the box's
 * currency, queues its reward as pending and hands the unlocker to the shared BoxOpenerProxy. The
 * proxy's continue event then rebuilds the gacha panel once the player has claimed. The free-roam
 * lists refresh whenever an unlock starts.
 */
using DRATAVIO.ECDS2017.Analytics;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.UI.Components;
using DRATAVIO.ECDS2017.UI.Windows.Components.B01_Rewards;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Config;
using GameLibrary.Gameplay.Rewards.Addons.Data;
using GameLibrary.Gameplay.Rewards.Addons.Data.Implementation;
using GameLibrary.Gameplay.Rewards.SaveGame.Data;
using GameLibrary.Gameplay.Rewards.UI.Windows.Components;
using GameLibrary.Gameplay.Tweaks.Addons;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class B01_RewardsWindowViewController : PopupWindowViewController
    {
        [Header("Common")]
        public BoxOpenerProxy                 RewardOpenerProxy;

        [Header("Gacha")]
        public Button                         ShowGachaButton;
        public TMP_Text                       ShowGachaButtonLabel;

        public TMP_Text                       GachaTitleLabel;
        public TMP_Text                       GachaDescription1Label;
        public TMP_Text                       GachaDescription2Label;
        public TMP_Text                       GachaRewardCandidatesLabel;
        public TMP_Text                       GachaOpenNowLabel;
        public GameObject                     GachaRewardItemPrefab;
        public GameObject                     GachaRewardListParent;
        /// <summary>
        /// Pre-placed reward slots in the gacha list. OnGachaExpiredEventHandler reuses them by
        /// index and appends new prefab instances to this array when a box has more car types than
        /// slots, so the array never shrinks.
        /// </summary>
        public GameObject[]                   GachaRewardChilds;
        public Button                         GachaPurchaseButton;
        public TMP_Text                       GachaPriceLabel;
        public PurchaseGachaFireAnalytics     GachaFireAnalytics;
        public MisteryBoxVisual               GachaBox;

        [Header("Free Roam")]
        public Button                         ShowFreeRoamButton;
        public TMP_Text                       ShowFreeRoamButtonLabel;

        public TMP_Text                       FreeRoamTitleLabel;
        public TMP_Text                       FreeRoamDescriptionLabel;
        public TMP_Text                       FreeRoamNoUnlocks;
        public TMP_Text                       FreeRoamNoItems;


        public RewardItemList                 FreeRoamRewardItemList;
        public RewardUnlockerList             FreeRoamRewardUnlockerList;

        [Header("FTUE")]
        public GameObject                     FTUE_Root;
        public TMP_Text                       FTUE_UpgradeLabel;

        /// <summary>
        /// Resolved in StaticConfigure. It stays null when no app instance exists or the addon is
        /// not a RewardBackendAddon, and in that case all event wiring in DynamicConfigure and
        /// OnHide is skipped.
        /// </summary>
        private RewardBackendAddon            m_theRewardAddon;

        private void Awake()
        {
            // Hides every pre-placed slot, so only the slots filled by OnGachaExpiredEventHandler
            // become visible.
            for (int i = 0, max = GachaRewardChilds.Length; i < max; ++i)
                GachaRewardChilds[i].SetActive(false);
        }

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            ShowGachaButtonLabel.text               = TranslationMgr.GetString("STR_GACHA_BUTTON");

            GachaTitleLabel.text                    = TranslationMgr.GetString("STR_GACHA_MENU_TITLE");
            GachaDescription1Label.text             = TranslationMgr.GetString("STR_GACHA_MENU_DESCRIPTION");
            GachaOpenNowLabel.text                  = TranslationMgr.GetString("STR_GACHA_OPEN_NOW");
            // Both numeric arguments are the constant 5, so this wording does not follow the
            // actual contents of the current box.
            GachaDescription2Label.text             = TranslationMgr.GetPluralString("STR_GACHA_OBTAIN_BLUEPRINT", "STR_GACHA_OBTAIN_BLUEPRINTS", 5, 5);
            GachaRewardCandidatesLabel.text         = TranslationMgr.GetString("STR_REWARDS_HEADER");

            ShowFreeRoamButtonLabel.text            = TranslationMgr.GetString("STR_FREE_ROAM_BUTTON");

            FreeRoamTitleLabel.text                 = TranslationMgr.GetString("STR_FREE_ROAM_MENU_TITLE");
            // The no-items label reuses the menu description text instead of having its own
            // string.
            FreeRoamDescriptionLabel.text           = FreeRoamNoItems.text = TranslationMgr.GetString("STR_FREE_ROAM_MENU_DESCRIPTION");
            FreeRoamNoUnlocks.text                  = TranslationMgr.GetString("STR_FREE_ROAM_EMPTY_DESCRIPTION");

            FTUE_UpgradeLabel.text                  = TranslationMgr.GetString("STR_UNLOCK_REWARDS");
        }

        internal protected override void StaticConfigure()
        {
            base.StaticConfigure();

            // Without a running app instance the addon reference stays null, which turns the later
            // addon-dependent steps into no-ops.
            if (!GameApp.IsInstanceValid)
                return;

            m_theRewardAddon = GameApp.Instance
                                      .GetAddon<IBackendAddon>(RewardBackendAddon.ADDON_TOKEN) as RewardBackendAddon;
        }

        protected override void DynamicConfigure()
        {
            base.DynamicConfigure();

            if (m_theRewardAddon != null)
            {
                var theRewardConfig = (RewardBackendAddonConfig)m_theRewardAddon.AddonConfig;
                // Each DynamicConfigure has to be paired with an OnHide, which removes these two
                // listeners; a UnityEvent keeps duplicate listeners otherwise.
                theRewardConfig.OnStartUnlockEvent.AddListener(OnStartUnlockEventHandler);
                theRewardConfig.OnGachaExpiredEvent.AddListener(OnGachaExpiredEventHandler);

                // Passing null makes GetCurrentGachaBox load the user's reward data itself.
                var theGachaBox = GetCurrentGachaBox(null);
                if (theGachaBox != null)
                {
                    GachaBox.SetSprites(theRewardConfig.SpawnManager.SelectSprite(theGachaBox.Reward));
                    GachaBox.StartSmallOpenAnimation();
                }

                // Called directly so the price, button state and candidate slots are filled when
                // the window opens, not only when a box expires.
                OnGachaExpiredEventHandler();
            }

            if (Configuration != null)
            {
                var cfg = (B01_RewardsWindowViewConfiguration)Configuration;

                // Simulates a click so the free-roam panel opens through the button's own assigned
                // handlers.
                if (cfg.RewardShowFreeRoam)
                    ShowFreeRoamButton.onClick.Invoke();
            }

            var theSlot = GameApp.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();

            // The first-time hint is visible exactly while the save slot's flag is set.
            FTUE_Root.SetActive(theSlot.FTUE_B01_Rewards);
        }

        protected override void OnHide()
        {
            if (m_theRewardAddon != null)
            {
                var theRewardConfig = (RewardBackendAddonConfig)m_theRewardAddon.AddonConfig;
                theRewardConfig.OnGachaExpiredEvent.RemoveListener(OnGachaExpiredEventHandler);
                theRewardConfig.OnStartUnlockEvent.RemoveListener(OnStartUnlockEventHandler);
            }

            base.OnHide();
        }

        public void OnPurchaseGacha()
        {
            // The same user data object is passed on, so the purchase acts on the instance that
            // was just read.
            var addonUserData = GameApp.Instance.UserMgr.GetCurrentUser.GetAddonData(RewardBackendAddon.ADDON_TOKEN) as RewardAddonUserData;
            var unlocker      = GetCurrentGachaBox(addonUserData);

            // Analytics fire on every tap, before the claimability check, so a tap on a box that
            // can't be claimed is still reported.
            GachaFireAnalytics.Reward = unlocker.Reward as RewardItemMisteryBox;
            GachaFireAnalytics.OnClick();


            if (!unlocker.CanBeClaim)
                return;

            var theWallet     = GameApp.Instance.UserMgr.GetCurrentUser.Wallet as ECDS2017Wallet;

            // Hard currency takes priority, and soft currency is used only when the box doesn't
            // accept hard. In both cases PurchaseGacha checks the balance before spending.
            if (unlocker.CanUseHardCurrency)
            {
                PurchaseGacha(theWallet, addonUserData, unlocker.RequiredHardCurrency2Unlock, unlocker, "Hard");
            }
            else if (unlocker.CanUseSoftCurrency)
            {
                PurchaseGacha(theWallet, addonUserData, unlocker.RequiredSoftCurrency2Unlock, unlocker, "Soft");
            }
        }

        private GachaUnlocker GetCurrentGachaBox(RewardAddonUserData _addonUserData)
        {
            if (_addonUserData == null)
                _addonUserData = (RewardAddonUserData)GameApp.Instance.UserMgr.GetCurrentUser.GetAddonData(RewardBackendAddon.ADDON_TOKEN);

            // Only the first inventory entry counts as the current gacha; an empty inventory
            // yields null.
            return _addonUserData.GachaInventory.FirstOrDefault();
        }

        /// <summary>
        /// Spends the amount from the named currency. Only if spending succeeds does it record the
        /// box reward as pending and open it in RewardOpenerProxy. A short balance or a failed
        /// spend leaves everything unchanged.
        /// </summary>
        private void PurchaseGacha(ECDS2017Wallet _wallet, RewardAddonUserData _addonUserData, uint _amount, GachaUnlocker _unlocker, string _currencyType)
        {
            // Has enough currency
            if (_wallet.HasOfCurrencyAtLeast(_currencyType, _amount, true))
            {
                // Remove from account
                if (_wallet.SpendOfCurrency(_currencyType, _amount))
                {
                    // Add the object
                    _addonUserData.AddPending2ClaimReward(_unlocker.Reward, false);

                    // Unlock
                    RewardOpenerProxy.OnContinueEvent.AddListener(OnContinueEventGachaHandler);
                    // This only shows the opener; the reward is claimed later, when the player
                    // taps continue in the opener.
                    RewardOpenerProxy.SetUnlocker(_unlocker);
                }
            }
        }

        private void OnContinueEventGachaHandler()
        {
            // One-shot subscription: removing it here means the next purchase again ends with
            // exactly one listener.
            RewardOpenerProxy.OnContinueEvent.RemoveListener(OnContinueEventGachaHandler);

            // Rebuilds the panel for whichever box is now first in the inventory after the claim.
            OnGachaExpiredEventHandler();
        }

        private void OnStartUnlockEventHandler()
        {
            // Both free-roam lists are refreshed because starting an unlock changes what each of
            // them shows.
            FreeRoamRewardItemList.Refresh();
            FreeRoamRewardUnlockerList.Refresh();
        }

        /// <summary>
        /// Rebuilds the gacha panel from the first inventory box: button state, price, and one
        /// visible slot per car type listed in the matching tweak entry.
        /// </summary>
        private void OnGachaExpiredEventHandler()
        {
            var addonUserData   = (RewardAddonUserData)GameApp.Instance.UserMgr.GetCurrentUser.GetAddonData(RewardBackendAddon.ADDON_TOKEN);
            var tweakAddon      = (TweaksBackendAddon)GameApp.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN);
            var tweakData       = (ECDS2017TweaksData)tweakAddon.Data;
            var gachaBox        = addonUserData.GachaInventory.FirstOrDefault();

            if (gachaBox != null)
            {
                // Tweak entries are matched to the box by comparing their numeric Id with the
                // box's UserIdData.
                var gachaData           = tweakData.GachaBoxes.FirstOrDefault(_item => (int)_item.Id == gachaBox.UserIdData);

                // Claimability sets the base button state. A box with neither currency option is
                // forced non-interactive, and its price label keeps whatever text it had before.
                GachaPurchaseButton.interactable = gachaBox.CanBeClaim;

                if (gachaBox.CanUseHardCurrency)
                    GachaPriceLabel.text = gachaBox.RequiredHardCurrency2Unlock.ToString();
                else if (gachaBox.CanUseSoftCurrency)
                    GachaPriceLabel.text = gachaBox.RequiredSoftCurrency2Unlock.ToString();
                else
                    GachaPurchaseButton.interactable = false;

                int i = 0;
                foreach (var type in gachaData.Types)
                {
                    GameObject go;

                    // Slots are reused while the index is inside the array; otherwise a prefab
                    // instance is created and appended. For example, 3 slots and 5 types reuse
                    // slots 0 to 2 and append two instances, giving an array length of 5.
                    if (i < GachaRewardChilds.Length && GachaRewardChilds[i] != null)
                    {
                        go = GachaRewardChilds[i];
                    }
                    else
                    {
                        go                          = Instantiate(GachaRewardItemPrefab);
                        go.transform.SetParent(GachaRewardListParent.transform, false);
                        GachaRewardChilds           = GachaRewardChilds.Concat(new[] { go }).ToArray();
                    }

                    var proxy = go.GetComponent<Components.B01_Rewards.RewardCarItemProxy>();
                    proxy.SetItemType(type, RewardOpenerProxy.AvailableCars);
                    go.SetActive(true);

                    ++i;
                }

                // Hides the slots past the last type. For example, with 5 slots and 2 types, slots
                // 2 to 4 are deactivated.
                for (; i < GachaRewardChilds.Length; ++i)
                    GachaRewardChilds[i].SetActive(false);
            }
            else
            {
                // Without a box, only the button is disabled; the slots keep the state left by the
                // last build.
                GachaPurchaseButton.interactable    = false;
            }
        }
    }
}
