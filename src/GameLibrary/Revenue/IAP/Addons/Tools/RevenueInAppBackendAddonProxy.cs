/*
 * Re-raises the IAP addon's config events through this object's own public UnityEvents, so scene
 * code can subscribe to the component instead of looking up the addon. Awake finds the addon by
 * ADDON_TOKEN through the GameApp singleton and adds one handler to each of the four config
 * events. OnDestroy removes the same four handlers. Each handler only invokes the matching local
 * event with the same arguments. If the singleton is not valid or no matching addon exists when
 * Awake runs, nothing is subscribed and the local events never fire.
 */
using UnityEngine;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.Revenue.IAP.Addons.Config;
using UnityEngine.Events;
using GameLibrary.Revenue.IAP.Addons.Data;
using UnityEngine.Purchasing;

namespace GameLibrary.Revenue.IAP.Addons.Tools
{
    public sealed class RevenueInAppBackendAddonProxy : MonoBehaviour
    {
        public RevenueInAppBackendAddonConfig.InAppRestoreEvent OnInAppRestoreEvent = new RevenueInAppBackendAddonConfig.InAppRestoreEvent();

        public RevenueInAppBackendAddonConfig.InAppPurchaseEvent OnInAppPurchaseEvent = new RevenueInAppBackendAddonConfig.InAppPurchaseEvent();

        /// <summary>
        /// Raised when the addon's ProcessPurchase cannot grant an item and returns Pending.
        /// </summary>
        public RevenueInAppBackendAddonConfig.InAppPurchaseEvent OnInAppPurchasePending = new RevenueInAppBackendAddonConfig.InAppPurchaseEvent();
        public RevenueInAppBackendAddonConfig.InAppPurchaseFailEvent OnInAppPurchaseFailEvent = new RevenueInAppBackendAddonConfig.InAppPurchaseFailEvent();

        /// <summary>
        /// Subscription happens once per object lifetime rather than per enable, so a disabled
        /// proxy keeps forwarding events.
        /// </summary>
        private void Awake()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                // The as-cast yields null when the token maps to another addon type, and then no
                // handlers are added.
                RevenueInAppBackendAddon _iapAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(RevenueInAppBackendAddon.ADDON_TOKEN) as RevenueInAppBackendAddon;
                if (_iapAddon != null)
                {
                    RevenueInAppBackendAddonConfig _iapConfig = _iapAddon.AddonConfig as RevenueInAppBackendAddonConfig;

                    _iapConfig.OnInAppRestoreEvent.AddListener(OnInAppRestoreEventHandler);
                    _iapConfig.OnInAppPurchaseSuccessEvent.AddListener(OnInAppPurchaseEventHandler);
                    _iapConfig.OnInAppPurchasePendingEvent.AddListener(OnInAppPurchasePendingHandler);
                    _iapConfig.OnInAppPurchaseFailEvent.AddListener(OnInAppPurchaseFailEventHandler);
                }
            }
        }
        /// <summary>
        /// Removal is needed because otherwise the config's events would keep pointing at this
        /// destroyed object's methods.
        /// </summary>
        private void OnDestroy()
        {
            // When the app singleton is already gone, for example during shutdown, the removal
            // step is skipped.
            if (Singleton<GameApp>.IsInstanceValid)
            {
                RevenueInAppBackendAddon _iapAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(RevenueInAppBackendAddon.ADDON_TOKEN) as RevenueInAppBackendAddon;
                if (_iapAddon != null)
                {
                    RevenueInAppBackendAddonConfig _iapConfig = _iapAddon.AddonConfig as RevenueInAppBackendAddonConfig;

                    _iapConfig.OnInAppPurchaseFailEvent.RemoveListener(OnInAppPurchaseFailEventHandler);
                    _iapConfig.OnInAppPurchasePendingEvent.RemoveListener(OnInAppPurchasePendingHandler);
                    _iapConfig.OnInAppPurchaseSuccessEvent.RemoveListener(OnInAppPurchaseEventHandler);
                    _iapConfig.OnInAppRestoreEvent.RemoveListener(OnInAppRestoreEventHandler);
                }
            }
        }

        #region Event Handlers
        private void OnInAppRestoreEventHandler()
        {
            this.OnInAppRestoreEvent.Invoke();
        }
        private void OnInAppPurchaseEventHandler(InAppPurchaseItem _item)
        {
            this.OnInAppPurchaseEvent.Invoke(_item);
        }
        private void OnInAppPurchasePendingHandler(InAppPurchaseItem _item)
        {
            this.OnInAppPurchasePending.Invoke(_item);
        }
        private void OnInAppPurchaseFailEventHandler(InAppPurchaseItem _item, PurchaseFailureReason _failureReason)
        {
            this.OnInAppPurchaseFailEvent.Invoke(_item, _failureReason);
        }
        #endregion
    }
} // GameLibrary.Revenue.IAP.Addons.Tools
