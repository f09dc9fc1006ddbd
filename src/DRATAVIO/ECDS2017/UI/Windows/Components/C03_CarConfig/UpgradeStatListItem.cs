/*
 * One row of the car upgrade screen for a single stat: it shows the current level against the
 * maximum, the requirements and rewards of the next level, and buttons to buy that level. OnEnable
 * caches the tweak data, the wallet and the current car, subscribes to wallet currency changes and
 * builds the row; OnDisable tears the build down and unsubscribes. GrabUpgradeData is the one
 * rebuild path, called on enable, on relevant currency changes, after each purchase click and from
 * the public completed-upgrade handler. Each rebuild destroys last time's prefab copies and hides
 * the pooled cards, then either fills lock, requisite and reward items for the next level or shows
 * the max-level panel.
 */
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUpgrade;
using DRATAVIO.ECDS2017.SaveGame;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Localization;
using GameLibrary.Core.Utils;
using GameLibrary.Gameplay.Tweaks.Addons;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;
using DRATAVIO.ECDS2017.Analytics.Data;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.C03_CarConfig
{
    public class UpgradeStatListItem : LocalizableMonoBehaviour
    {
        /// <summary>
        /// A parameterless UnityEvent subclass, so it serializes and can be wired in the inspector.
        /// </summary>
        [Serializable]
        public class UpgradeCompletedEvent : UnityEvent { }

        /// <summary>
        /// Invoked after every purchase click, whether or not the purchase succeeded.
        /// </summary>
        public UpgradeCompletedEvent OnUpgradeCompletedEvent = new UpgradeCompletedEvent();

        /// <summary>
        /// Selects which stored level, maximum, icon and upgrade-point currency this row uses; any
        /// value other than POWER, BRAKE and HANDLING falls to level 0 and the ? icon.
        /// </summary>
        public UpgradeType UpgradeType;

        [Header("Header")]
        public TMP_Text HeaderTitleLabel;
        public TMP_Text HeaderIcon;
        public TMP_Text HeaderLevelLabel;
        public TMP_Text HeaderCurrentLevelLabel;

        [Header("Requisites")]
        public TMP_Text RequisitesHeader;
        public GameObject RequisitesPlaceHolder;
        public GameObject RequisitePrefab;
        /// <summary>
        /// Scene-placed requisite cards, reused in order before any prefab copies are made.
        /// </summary>
        public GameObject[] RequisitesChilds;

        [Header("Reward")]
        public TMP_Text RewardTitleLabel;
        public GameObject RankPlaceHolder;
        public GameObject LevelPlaceHolder;
        public GameObject RewardPrefab;

        [Header("Lock")]
        public GameObject ParentLock;
        /// <summary>
        /// Scene-placed lock cards; only indexes 0 and 1 are used, one for each lock placeholder.
        /// </summary>
        public GameObject[] ChildLocks;
        public TMP_Text LockTitleLabel;
        public GameObject LockByStat1PlaceHolder;
        public GameObject LockByStat2PlaceHolder;
        public GameObject LockByStatPrefab;
        public GameObject LockBySeparator;
        public TMP_Text LockByEmptyStatsLabel;

        [Header("Unlock")]
        public GameObject ParentUnlock;
        public TMP_Text UnlockTitleLabel;

        public Button SoftCurrencyPurchaseButton;
        public TMP_Text SoftCurrencyPurchasePriceLabel;

        public Button HardCurrencyPurchaseButton;
        public TMP_Text HardCurrencyPurchasePriceLabel;

        [Header("Max Level")]
        public GameObject ParentMaxLevel;
        public GameObject ParentNoMaxLevel;
        public TMP_Text MaxLevelLabel;

        private ECDS2017TweaksData m_tweaksData;
        private ECDS2017Wallet m_theWallet;
        private CarData m_currentCarData;
        private UpgradeLevel m_upgradeData;
        /// <summary>
        /// Objects instantiated by the last rebuild; Clear destroys them so that repeated rebuilds
        /// do not pile up copies.
        /// </summary>
        private readonly List<GameObject> m_runtimeObjs = new List<GameObject>();

        #region LocalizableMonoBehaviour implementation
        protected override bool AutoTranslateOnEnable
        {
            get
            {
                return true;
            }
        }

        protected override void DoTranslateImpl()
        {
            RewardTitleLabel.text = TranslationMgr.GetString("STR_REWARD");
            LockTitleLabel.text = TranslationMgr.GetString("STR_UPGRADE_LOCKED");
            UnlockTitleLabel.text = TranslationMgr.GetString("STR_UPGRADE_AVAILABLE");
            HeaderTitleLabel.text = TranslationMgr.GetString(CarUpgradeRequirement.GetStatName(UpgradeType));
            HeaderIcon.text = GetStatIcon();
            HeaderLevelLabel.text = TranslationMgr.GetString("STR_LEVEL");
            RequisitesHeader.text = TranslationMgr.GetString("STR_REQUISITES");
            LockByEmptyStatsLabel.text = TranslationMgr.GetString("STR_MISSING_REQUISITES");
        }
        #endregion

        #region UnityEngine.Monobehaviours
        protected override void OnEnable()
        {
            base.OnEnable();

            GameApp _gameApp = GameApp.Instance;

            TweaksBackendAddon _backendAddon = (TweaksBackendAddon)_gameApp.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN);
            m_tweaksData = (ECDS2017TweaksData)_backendAddon.Data;     

            // The car is read from the current slot only here, so a change of car reaches this row
            // only through a disable and re-enable.
            GameLibrary.Core.SaveGame.Data.UserData _currentUser = _gameApp.UserMgr.GetCurrentUser;
            m_theWallet = (ECDS2017Wallet)_currentUser.Wallet;
            // Paired with the RemoveListener in OnDisable, so a disabled row gets no currency
            // callbacks.
            m_theWallet.OnCurrencyChangeEvent.AddListener(OnCurrencyChangeEventHandler);
            ECDS2017Slot _theSlot = _currentUser.GetCurrentSlot<ECDS2017Slot>();
            m_currentCarData = _theSlot.CurrentCarData;

            GrabUpgradeData();
        }

        protected override void OnDisable()
        {
            // Built objects are destroyed first, while the references are still set; the wallet
            // null check covers a disable that happens before a wallet was cached.
            Clear();

            m_upgradeData = null;
            m_currentCarData = null;
            if (m_theWallet != null)
            {
                m_theWallet.OnCurrencyChangeEvent.RemoveListener(OnCurrencyChangeEventHandler);
                m_theWallet = null;
            }

            m_tweaksData = null;

            base.OnDisable();
        }
        #endregion

        /// <summary>
        /// Consume on the next-level data decides whether the purchase happens. On success the
        /// car's rank grows by that level's RankIncrement, the matching stored level rises by one
        /// and the game is saved. For example, a brake level of 2 becomes 3, and 3 is the level the
        /// analytics event reports.
        /// </summary>
        public void OnPurchaseUpgradeClickHandle()
        {
            if(m_upgradeData.Consume(m_theWallet, m_currentCarData))
            {
                m_currentCarData.CurrentRank += m_upgradeData.RankIncrement;

                int _current_level = 0;

                switch(UpgradeType)
                {
                    case UpgradeType.POWER:
                        {
                            // The prefix increment writes the new level back and returns it, so
                            // _current_level is the level just bought.
                            _current_level = ++(m_currentCarData.SpeedUpdadeLevel.StoredValue);
                        }
                        break;
                    case UpgradeType.BRAKE:
                        {
                            _current_level = ++m_currentCarData.BrakeUpgradeLevel.StoredValue;
                        }
                        break;
                    case UpgradeType.HANDLING:
                        {
                            _current_level = ++m_currentCarData.HandlingUpgradeLevel.StoredValue;
                        }
                        break;
                }

                GameApp.Instance.RequestSaveGame(null);

                // Analytics receives the new level together with the level data just consumed.
                CarUpgradeAnalyticsAction _analyticAction = new CarUpgradeAnalyticsAction(m_currentCarData, UpgradeType, _current_level, m_upgradeData);
                _analyticAction.Send();
            }

            // Fires even when Consume fails, and the row rebuilds in both cases so that labels and
            // counters follow the wallet.
            OnUpgradeCompletedEvent.Invoke();

            GrabUpgradeData();
        }

        #region Event Handler
        private void OnCurrencyChangeEventHandler(string _currencyName)
        {
            // Rebuilds only for currencies this row displays: both purchase currencies, this
            // stat's upgrade points and this car's blueprints. The literal names must match the
            // ones the wallet raises and the ones UpgradeRequirementStatListItem checks.
            if(_currencyName == "Hard" 
                || _currencyName == "Soft" 
                || (_currencyName == "Upgrade Point Brake" && UpgradeType == UpgradeType.BRAKE)
                || (_currencyName == "Upgrade Point Handling" && UpgradeType == UpgradeType.HANDLING)
                || (_currencyName == "Upgrade Point Power" && UpgradeType == UpgradeType.POWER)
                || _currencyName == ECDS2017Wallet.GetBlueprintCurrencyName(m_currentCarData.CarType))
            {
                GrabUpgradeData();
            }
        }

        /// <summary>
        /// Public refresh hook, so a row whose level locks depend on another stat can be wired to
        /// that row's completed event.
        /// </summary>
        public void OnUpgradeCompletedEventHandler()
        {
            GrabUpgradeData();
        }
        #endregion

        private void Clear()
        {
            foreach (GameObject go in m_runtimeObjs)
            {
                // Destroy takes effect at the end of the frame, so old copies still exist while
                // the new ones are created in the same rebuild.
                Destroy(go);
            }

            m_runtimeObjs.Clear();
        }

        private void GrabUpgradeData()
        {
            Clear();

            // Pooled cards are hidden on every rebuild; only the ones filled below are shown
            // again.
            foreach (GameObject go in RequisitesChilds)
            {
                go.SetActive(false);
            }

            foreach (GameObject go in ChildLocks)
            {
                go.SetActive(false);
            }

            // Upgrade types other than the three keep level 0.
            int _current_level = 0;
            switch (UpgradeType)
            {
                case UpgradeType.POWER:
                    {
                        _current_level = m_currentCarData.SpeedUpdadeLevel.StoredValue;
                    }
                    break;
                case UpgradeType.BRAKE:
                    {
                        _current_level = m_currentCarData.BrakeUpgradeLevel.StoredValue;
                    }
                    break;
                case UpgradeType.HANDLING:
                    {
                        _current_level = m_currentCarData.HandlingUpgradeLevel.StoredValue;
                    }
                    break;
            }

            HeaderCurrentLevelLabel.text = GetCurrentValue();

            // Levels count from 0 and GetCurrentValue adds 1 for display. With a max of 4, a
            // stored 3 builds the level 4 row, while a stored 4 reads 5/5 and shows the max-level
            // panel.
            if (_current_level < m_tweaksData.GetMaxCarStat(m_currentCarData.CarType, UpgradeType))
            {
                ParentNoMaxLevel.SetActive(true);
                ParentMaxLevel.SetActive(false);

                // Requisites are looked up for the next level, so a car at level 2 gets the data
                // for level 3.
                m_upgradeData = m_tweaksData.GetUpgradeRequisitesForStatAndLevel(m_currentCarData.CarType, UpgradeType, _current_level + 1);
                int _lockCounter = 0;
                bool _is_upgradeable = true;
                int _requireCounter = 0;

                foreach (Requirement requirement in m_upgradeData.Requirements)
                {
                    // Level requirements act as locks: any unmet one blocks the purchase, and they
                    // go to the lock cards rather than the requisite list.
                    if (requirement.RequirementType == CarUpgradeParameterType.NEEDED_BRAKE_LEVEL_AT
                        || requirement.RequirementType == CarUpgradeParameterType.NEEDED_CONTROL_LEVEL_AT
                        || requirement.RequirementType == CarUpgradeParameterType.NEEDED_POWER_LEVEL_AT)
                    {
                        if (!requirement.IsFullFilled(m_theWallet, m_currentCarData, false))
                        {
                            _is_upgradeable = false;
                        }

                        GameObject _go = null;
                        // The first two locks use the pooled lock card at the same index when it
                        // exists, otherwise a prefab copy under that lock's placeholder. A third
                        // or later lock gets no card but still counts and can still block the
                        // purchase.
                        if (_lockCounter == 0)
                        {
                            if (ChildLocks.Length > 0 && ChildLocks[0] != null)
                            {
                                _go = ChildLocks[0];
                            }
                            else
                            {
                                _go = Instantiate(LockByStatPrefab, LockByStat1PlaceHolder.transform);
                                m_runtimeObjs.Add(_go);
                            }
                        }
                        else if (_lockCounter == 1)
                        {
                            if (ChildLocks.Length > 1 && ChildLocks[1] != null)
                            {
                                _go = ChildLocks[1];
                            }
                            else
                            {
                                _go = Instantiate(LockByStatPrefab, LockByStat2PlaceHolder.transform);
                                m_runtimeObjs.Add(_go);
                            }
                        }
                        else
                        {
                            //LIMITED TO ONLY TWO STATS
                        }

                        if (_go != null)
                        {
                            LockByStatListItem _lockItem = _go.GetComponent<LockByStatListItem>();
                            _lockItem.SetRequirement(requirement, m_theWallet, m_currentCarData);
                            _go.SetActive(true);
                        }

                        _lockCounter++;
                    }
                    else if (requirement.RequirementType == CarUpgradeParameterType.HARD_CURRENCY)
                    {
                        // Hard and soft prices share one slot: each shows its own button and hides
                        // the other, so when both are present the later requirement wins.
                        HardCurrencyPurchaseButton.gameObject.SetActive(true);
                        HardCurrencyPurchasePriceLabel.text = requirement.Quantity.ToString();

                        SoftCurrencyPurchaseButton.gameObject.SetActive(false);
                    }
                    else if (requirement.RequirementType == CarUpgradeParameterType.SOFT_CURRENCY)
                    {
                        HardCurrencyPurchaseButton.gameObject.SetActive(false);

                        SoftCurrencyPurchaseButton.gameObject.SetActive(true);
                        SoftCurrencyPurchasePriceLabel.text = requirement.Quantity.ToString();
                    }
                    else
                    {
                        GameObject _go;
                        // Upgrade-point and blueprint requirements reuse pooled requisite cards in
                        // order, then overflow into prefab copies. _requireCounter advances only
                        // on reuse, so a null pool slot sends this requirement and every later one
                        // to a new copy.
                        if (RequisitesChilds.Length > _requireCounter && RequisitesChilds[_requireCounter] != null)
                        {
                            _go = RequisitesChilds[_requireCounter];
                            _requireCounter++;
                        }
                        else
                        {
                            _go = Instantiate(RequisitePrefab, RequisitesPlaceHolder.transform);
                            m_runtimeObjs.Add(_go);
                        }
                        UpgradeRequirementStatListItem _requirementItem = _go.GetComponent<UpgradeRequirementStatListItem>();
                        _requirementItem.SetRequirement(requirement, m_theWallet, m_currentCarData.CarType);
                        _go.SetActive(true);
                    }
                }

                // Two reward items are rebuilt each time: one for the stat itself and one for the
                // rank gain.
                GameObject _rewardLevelGO = Instantiate(RewardPrefab, LevelPlaceHolder.transform);
                m_runtimeObjs.Add(_rewardLevelGO);
                RewardStatListItem _rewardItem = _rewardLevelGO.GetComponent<RewardStatListItem>();
                _rewardItem.SetStat(UpgradeType);

                _rewardLevelGO = Instantiate(RewardPrefab, RankPlaceHolder.transform);
                m_runtimeObjs.Add(_rewardLevelGO);
                _rewardItem = _rewardLevelGO.GetComponent<RewardStatListItem>();
                _rewardItem.SetRank(m_upgradeData.RankIncrement);

                // Only level locks decide between the unlock and lock panels; shortfalls in
                // points, blueprints or currency show on their cards and are left to Consume at
                // purchase time.
                ParentUnlock.SetActive(_is_upgradeable);

                ParentLock.SetActive(!_is_upgradeable);

                // For example, one lock shows the first placeholder and the separator; no locks
                // hides both and shows the missing-requisites label instead.
                LockByStat1PlaceHolder.SetActive(_lockCounter > 0);
                LockByStat2PlaceHolder.SetActive(_lockCounter > 1);
                LockBySeparator.SetActive(_lockCounter > 0);
                LockByEmptyStatsLabel.gameObject.SetActive(_lockCounter == 0);

                // Buttons are made interactable again on every non-max rebuild.
                HardCurrencyPurchaseButton.interactable = true;
                SoftCurrencyPurchaseButton.interactable = true;
            }
            else
            {
                // At max level the unlock and lock panels are hidden, and m_upgradeData keeps
                // whatever it held before.
                ParentUnlock.SetActive(false);
                ParentLock.SetActive(false);
                ParentNoMaxLevel.SetActive(false);
                ParentMaxLevel.SetActive(true);

                MaxLevelLabel.text = TranslationMgr.GetString("STR_MAX_LEVEL");
            }
        }

        #region UI Helper
        /// <summary>
        /// Uses the same letters as the requirement cards, keyed by this row's UpgradeType.
        /// </summary>
        private string GetStatIcon()
        {
            switch (UpgradeType)
            {
                case UpgradeType.POWER:
                    {
                        return "G";
                    }
                case UpgradeType.BRAKE:
                    {
                        return "F";
                    }
                case UpgradeType.HANDLING:
                    {
                        return "H";
                    }
                default:
                    {
                        return "?";
                    }
            }
        }

        /// <summary>
        /// Shows levels counted from 1: a stored 0 with a max of 4 reads 1/5, and any type outside
        /// the three gives ?/?.
        /// </summary>
        private string GetCurrentValue()
        {
            int _max_level = m_tweaksData.GetMaxCarStat(m_currentCarData.CarType, UpgradeType);

            switch (UpgradeType)
            {
                case UpgradeType.POWER:
                    {
                        return string.Format("{0}/{1}", m_currentCarData.SpeedUpdadeLevel.StoredValue + 1, _max_level + 1);
                    }
                case UpgradeType.BRAKE:
                    {
                        return string.Format("{0}/{1}", m_currentCarData.BrakeUpgradeLevel.StoredValue + 1, _max_level + 1);
                    }
                case UpgradeType.HANDLING:
                    {
                        return string.Format("{0}/{1}", m_currentCarData.HandlingUpgradeLevel.StoredValue + 1, _max_level + 1);
                    }
            }

            return "?/?";
        }
        #endregion
    }
}
