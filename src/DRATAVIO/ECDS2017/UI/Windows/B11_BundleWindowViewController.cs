/*
 * Defines a configuration asset that records the access point a bundle popup was opened from, and
 * the starter-pack bundle popup itself. The popup fills its labels from the
 * StarterPackInAppPurchaseItem held by the buy button. A coroutine refreshes the countdown for the
 * time-limited Product once a second from the user's purchase data. On show it sends an analytics
 * event naming the access point. While visible it listens for the purchase config's expiry event
 * and backs out of the popup when its own Product expires; OnHide removes the listener and stops
 * the coroutine.
 */
using System;
using System.Collections;
using DRATAVIO.ECDS2017.Analytics.Data;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Revenue;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using GameLibrary.Core.App;
using GameLibrary.Core.Game.Requests;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Input;
using GameLibrary.Core.UI.Utils;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.Utils;
using GameLibrary.OnLine.Time.Utils;
using GameLibrary.Revenue.IAP.UI.Windows.Components;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/UI/Window Configuration/B11_Bundle")]
    public class B11_BundleWindowViewConfiguration : WindowConfiguration
    {
        /// <summary>
        /// OnShow also sends this same default when no configuration is given at all.
        /// </summary>
        public string AccessPoint = "unknown";
    }
    public class B11_BundleWindowViewController : PopupWindowViewController
    {
        public TMP_Text DiscountLabel;
        public TMP_Text StarterPackHeaderLabel;
        public TMP_Text StarterPackHeaderShadowLabel;
        public TMP_Text TimerLabel;
        public TMP_Text HardCurrencyLabel;
        public TMP_Text CarBlueprintHeaderLabel;
        public TMP_Text CarNameLabel;
        public TMP_Text BlueprintCountLabel;
        public TMP_Text SoftCurrencyLabel;
        public TMP_Text RealValueLabel;
        public Image CarImage;
        public Image CarClassIcon;
        /// <summary>
        /// Its Product must be a StarterPackInAppPurchaseItem, since DoTranslateImpl casts it
        /// directly.
        /// </summary>
        public BuyProductButton BuyButton;
        public AvailableCars AvailableCars;
        public AvailableCarClasses AvailableCarClasses;
        /// <summary>
        /// The timer and expiry checks use this field, while the labels read BuyButton.Product.
        /// </summary>
        public GameLibrary.Revenue.IAP.Addons.Data.TimeLimitedInAppPurchaseItem Product;

        //===== Private Members
        private GameLibrary.Revenue.IAP.Addons.Config.RevenueInAppBackendAddonConfig m_theCfg;
        private GameLibrary.Revenue.IAP.SaveGame.Data.RevenueInAppAddonUserData m_theData;

        /// <summary>
        /// Set by ComputePendingTime; it goes negative once the offer has ended.
        /// </summary>
        private TimeSpan m_time2Display;
        //++++++
        private bool CanBeClaim
        {
            // Compared against 0f, which is widened to double; zero remaining counts as not
            // claimable.
            get { return m_time2Display.TotalSeconds > 0f; }
        }

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            StarterPackInAppPurchaseItem _product = (StarterPackInAppPurchaseItem)BuyButton.Product;

            DiscountLabel.text = TranslationMgr.GetString("STR_DISCOUNT", _product.Discount);
            StarterPackHeaderLabel.text = StarterPackHeaderShadowLabel.text = TranslationMgr.GetString("STR_BUNDLE_1");
            HardCurrencyLabel.text = _product.HardCurrencyAmount.ToString();
            CarBlueprintHeaderLabel.text = TranslationMgr.GetString("STR_CAR_BLUEPRINTS");
            CarNameLabel.text = CarInfo.GetDisplayName(_product.Car4Blueprint);
            CarImage.sprite = AvailableCars.GetSprite4CarType(_product.Car4Blueprint);
            BlueprintCountLabel.text = _product.BlueprintQuantity.ToString();
            SoftCurrencyLabel.text = _product.SoftCurrencyAmount.ToString();
            // Undoes the discount to show the pre-discount price as price * 100 / (100 -
            // discount), with two decimals; e.g. a price of 4.99 at a discount of 50 gives 499 /
            // 50 = 9.98.
            RealValueLabel.text = TranslationMgr.GetString("STR_BUNDLE_REAL_VALUE", string.Format("{0:f2}", ((float)_product.StoreProduct.metadata.localizedPrice * 100f) / (100f - _product.Discount)));

            GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon _tweaks = Singleton<GameApp>.Instance.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon.ADDON_TOKEN) as GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon;

            // Without the tweaks add-on, the class icon keeps its previous sprite.
            if (_tweaks != null)
            {
                ECDS2017TweaksData _data = (ECDS2017TweaksData)_tweaks.Data;

                CarClassIcon.sprite = AvailableCarClasses.GetSprite4CarClassType(_data.GetCarClassFromCarId(_product.Car4Blueprint));
            }
        }

        protected internal override void StaticConfigure()
        {
            base.StaticConfigure();

            if (Singleton<GameApp>.IsInstanceValid)
            {
                GameApp _app = Singleton<GameApp>.Instance;

                // The user's purchase data, which ComputePendingTime reads on every call.
                m_theData = _app.UserMgr.GetCurrentUser.GetAddonData(GameLibrary.Revenue.IAP.Addons.RevenueInAppBackendAddon.ADDON_TOKEN) as GameLibrary.Revenue.IAP.SaveGame.Data.RevenueInAppAddonUserData;
                GameLibrary.Revenue.IAP.Addons.RevenueInAppBackendAddon _addon = _app.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(GameLibrary.Revenue.IAP.Addons.RevenueInAppBackendAddon.ADDON_TOKEN) as GameLibrary.Revenue.IAP.Addons.RevenueInAppBackendAddon;

                if (_addon != null)
                {
                    // Set only when the add-on exists; OnPreShow and OnHide skip the expiry
                    // listener otherwise.
                    m_theCfg = (GameLibrary.Revenue.IAP.Addons.Config.RevenueInAppBackendAddonConfig)_addon.AddonConfig;
                }
            }
        }

        protected override void DynamicConfigure()
        {
            base.DynamicConfigure();

            // Gives m_time2Display a current value, which the timer loop's first CanBeClaim check
            // reads.
            ComputePendingTime();
        }

        protected override void OnPreShow(bool _forward)
        {
            base.OnPreShow(_forward);

            // Started by name so that OnHide can stop it with the string overload of
            // StopCoroutine.
            StartCoroutine("UpdateTimer");

            if (m_theCfg != null)
            {
                // Added on every show and removed on every hide, so matched show/hide pairs keep a
                // single listener.
                m_theCfg.OnTimeLimitedProductExpiredEvent.AddListener(OnTimeLimitedProductExpiredEventHandler);
            }
        }

        protected override void OnShow()
        {
            base.OnShow();

            // The second argument tells whether a configuration was supplied; without one, the
            // access point is "unknown".
            ShowBundleAnalyticsAction _action = new ShowBundleAnalyticsAction(Product.ProductName, Configuration != null, (Configuration != null) ? ((B11_BundleWindowViewConfiguration)Configuration).AccessPoint : "unknown");
            _action.Send();
        }

        protected override void OnHide()
        {
            base.OnHide();

            if (m_theCfg != null)
            {
                m_theCfg.OnTimeLimitedProductExpiredEvent.RemoveListener(OnTimeLimitedProductExpiredEventHandler);
            }

            StopCoroutine("UpdateTimer");
        }

        private IEnumerator UpdateTimer()
        {
            // A single WaitForSeconds is reused for every tick.
            WaitForSeconds _helper = new WaitForSeconds(1f);

            // If the offer has already ended when the coroutine starts, the body never runs and
            // the label is not updated.
            while (CanBeClaim)
            {
                // Each while test reads the value computed before the preceding wait; e.g. 0.5 s
                // left passes the test, is recomputed to -0.5 s and formatted once more, and the
                // next test ends the loop.
                ComputePendingTime();
                TimerLabel.text = TimeUtils.GetDisplayTime(m_time2Display);
                yield return _helper;
            }
        }

        private void ComputePendingTime()
        {
            m_time2Display = m_theData.GetLimitedTimeOffer(Product) - DateTime.UtcNow;
        }

        private void OnTimeLimitedProductExpiredEventHandler(GameLibrary.Revenue.IAP.Addons.Data.TimeLimitedInAppPurchaseItem _product)
        {
            // The event can carry any time-limited product; only this popup's own Product closes
            // it.
            if (Product == _product)
            {
                GameLibrary.Core.UI.Addons.UIBackendAddon _addon = (GameLibrary.Core.UI.Addons.UIBackendAddon)Singleton<GameApp>.Instance.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(GameLibrary.Core.UI.Addons.UIBackendAddon.ADDON_TOKEN);

                GameLibrary.Core.UI.Windows.Controller.WindowManager _wm = _addon.WindowManager;

                // Backs out only when this window is the top popup, so an expiry while another
                // popup is on top leaves navigation unchanged.
                if (_wm.CurrentPopup == Window)
                {
                    _wm.Back(false, NavigationActionPriority.ExecuteIfReady);
                }
            }
        }
        //++++++
    }
}
