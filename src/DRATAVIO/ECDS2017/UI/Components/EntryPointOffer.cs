/*
 * Shows a time-limited store offer that counts down to its end. Subclasses supply CanBeClaim and
 * ComputePendingTime. On enable the base either starts a coroutine that refreshes the time label
 * once per second, or destroys the object if the offer can't be claimed. While enabled it also
 * listens to the revenue addon config for expired products and destroys itself when its own
 * Product expires. The listener is added in OnEnable and removed in OnDisable, so those two
 * methods must stay paired.
 */
using System;
using System.Collections;
using GameLibrary.Core.UI.Localization;
using GameLibrary.Core.Utils;
using GameLibrary.OnLine.Time.Utils;
using GameLibrary.Revenue.IAP.Addons;
using GameLibrary.Revenue.IAP.Addons.Config;
using GameLibrary.Revenue.IAP.Addons.Data;
using TMPro;
using UnityEngine;
using GameApp = GameLibrary.Core.App.GameApp;
using DateTime = GameLibrary.OnLine.Time.DataType.DateTime;

namespace DRATAVIO.ECDS2017.UI.Components
{
    public abstract class EntryPointOffer : LocalizableMonoBehaviour
    {
        #region Public Inspector Variables

        public TMP_Text TimeLabel;
        public TMP_Text OfferLabel;
        public TMP_Text DiscountLabel;

        public TimeLimitedInAppPurchaseItem Product;

        #endregion

        #region Protected Attributes

        /// <summary>
        /// Cached remaining time, refreshed on enable and on every UpdateTimer tick; PendingTime
        /// exposes it to subclasses.
        /// </summary>
        protected TimeSpan m_time2Display = TimeSpan.Zero;

        protected abstract bool CanBeClaim { get; }

        #endregion

        #region Private Attributes

        private RevenueInAppBackendAddonConfig m_AddonCfg;

        #endregion

        #region Protected Properties

        protected override bool AutoTranslateOnEnable
        {
            get { return true; }
        }

        protected TimeSpan PendingTime
        {
            get { return m_time2Display; }
        }

        #endregion

        #region Protected Implementation

        protected abstract TimeSpan ComputePendingTime();

        #endregion

        #region Базовый класс LocalizableBehaviour: переопределенные методы

        protected override void DoTranslateImpl()
        {
            OfferLabel.text = TranslationMgr.GetString("STR_BEST_OFFER");

            // Without a Product, DiscountLabel keeps whatever text it already had.
            if (Product != null)
                DiscountLabel.text = TranslationMgr.GetString("STR_DISCOUNT", Product.Discount);
        }

        #endregion

        #region MonoBehaviour implementation

        protected override void OnEnable()
        {
            base.OnEnable();

            // Refreshed before the claim check so PendingTime is current from the moment the
            // component is enabled.
            m_time2Display = ComputePendingTime();

            if (CanBeClaim)
            {
                var revenueAddon = (RevenueInAppBackendAddon)GameApp.Instance.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(RevenueInAppBackendAddon.ADDON_TOKEN);
                m_AddonCfg = (RevenueInAppBackendAddonConfig)revenueAddon.AddonConfig;
                m_AddonCfg.OnTimeLimitedProductExpiredEvent.AddListener(OnTimeLimitedProductExpiredEventHandler);
                // Started by name because StopCoroutine in OnDisable and in the expiry handler
                // stops it by the same string.
                StartCoroutine("UpdateTimer");
            }
            else
            {
                Destroy(gameObject);
            }
        }

        protected override void OnDisable()
        {
            if (CanBeClaim)
                StopCoroutine("UpdateTimer");

            // m_AddonCfg is only assigned on the claimable path, so this check covers an offer
            // that never subscribed.
            if (m_AddonCfg != null)
                m_AddonCfg.OnTimeLimitedProductExpiredEvent.RemoveListener(OnTimeLimitedProductExpiredEventHandler);

            base.OnDisable();
        }

        #endregion

        #region Implementation

        private IEnumerator UpdateTimer()
        {
            // One WaitForSeconds object is reused for every tick instead of allocating a new one
            // each second.
            var helper = new WaitForSeconds(1);

            // The loop ends by itself once CanBeClaim turns false, and the label keeps the last
            // time it wrote.
            while (CanBeClaim)
            {
                m_time2Display = ComputePendingTime();
                TimeLabel.text = TimeUtils.GetDisplayTime(m_time2Display);
                yield return helper;
            }
        }

        #endregion

        #region Event Consumers

        private void OnTimeLimitedProductExpiredEventHandler(TimeLimitedInAppPurchaseItem _product)
        {
            // Reference comparison, so expiry events for other products leave this offer running.
            if (_product == Product)
            {
                StopCoroutine("UpdateTimer");
                Destroy(gameObject);
            }
        }

        #endregion
    }
}
