using System;
using System.Collections;
using System.Linq;

using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.Utils;
using GameLibrary.Revenue.IAP.Addons.Config;
using GameLibrary.Revenue.IAP.Addons.Data;
using GameLibrary.Revenue.IAP.SaveGame.Data;

using UnityEngine;
using UnityEngine.Purchasing;

namespace GameLibrary.Revenue.IAP.Addons
{
    public sealed class RevenueInAppBackendAddon : BackendAddon, IStoreListener
    {
        public static string ADDON_TOKEN = "RevenueInApp";

        // Unity IAP objects
        private IStoreController m_storeController;
        private IExtensionProvider m_storeExtensionProvider;

        public RevenueInAppBackendAddon(RevenueInAppBackendAddonConfig _config)
            : base(_config)
        {
            PlugableUserData.RegisterAddonUserData(typeof(RevenueInAppAddonUserData));
        }

        public override AddonData CreateAddonData()
        {
            return new RevenueInAppBackendAddonData();
        }
        protected override IEnumerator InitializeImpl(GameApp _theApp)
        {
            yield return null;
            RevenueInAppBackendAddonConfig cfg = this.AddonConfig as RevenueInAppBackendAddonConfig;
            // Create a builder, first pass in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            InAppPurchaseItem[] products = cfg.InAppPurchaseCatalog.Products.Where(
                    _items => _items.PurchaseWithRealMoney && !String.IsNullOrEmpty(_items.ProductName)).ToArray();

            // Add all products we need
            foreach (InAppPurchaseItem _product in products)
            {
                builder.AddProduct(_product.ProductName, _product.ProductType);
            }

            // We need to notify when a new game has started
            if (_theApp != null)
            {
                _theApp.OnGameNewEvent.AddListener(OnGameNewEventHandler);
                _theApp.OnGameLoadedEvent.AddListener(OnGameLoadedEventHandler);
            }
            
            // done
            IsInitialized = true;

            // FInally Kick-off the initialization process
            // Kick-off the remainder of the set-up with an asynchrounous call, passing the configuration and this IStoreListener.
            UnityPurchasing.Initialize(this, builder);
        }
        protected override void DeinitializedImpl()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                GameApp _theApp = Singleton<GameApp>.Instance;
                // Out theApp variable is a valid entity, so we need to de-register the save/load
                if (_theApp != null)
                {
                    _theApp.OnGameLoadedEvent.RemoveListener(OnGameLoadedEventHandler);
                    _theApp.OnGameNewEvent.RemoveListener(OnGameNewEventHandler);
                }
            }
        }
  
        #region Store utility methods
        public void BuyProductID(InAppPurchaseItem _item)
        {
            // Once purchasing module is nitialized, proceed
            if (this.IsInitialized)
            {
                if (_item.PurchaseWithRealMoney)
                {
                    // Are we operating with checked stores?
                    if (m_storeController != null)
                    {
                        // Fetch the currency Product reference from Unity Purchasing
                        Product product = m_storeController.products.WithID(_item.ProductName);

                        // If the look up found a product fot this device's store and that product is ready to be sold...
                        if (product != null && product.availableToPurchase)
                        {
                            m_storeController.InitiatePurchase(product);
                        }
                        else
                        {
                            //buying product is not found
                        }
                    }
                    else
                    {
                        //controller isnt connected to google/apple
                    }
                }
                else
                {
                    // We bypass the real money transaction, because this is a Default (not regarding ForRealMoney variable) product
                    RevenueInAppBackendAddonConfig cfg = (RevenueInAppBackendAddonConfig)this.AddonConfig;

                    if (_item.GivePurchase())
                    {
                        if (_item.ShowNotifications)
                        {
                            cfg.OnInAppPurchaseSuccessEvent.Invoke(_item);
                        }
                    }
                    else
                    {
                        if(_item.ShowNotifications)
                        {
                            cfg.OnInAppPurchaseFailEvent.Invoke(_item, PurchaseFailureReason.PurchasingUnavailable);
                        }
                    }
                }
            }
            else
            {
                //IAP isnt initialized
            }
        }
        public void RestorePurchases()
        {
            
            // If Purchasing has not yet been set up ...
            if (!IsInitialized)
            {
                //Not initialized
                return;                 // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            }

            // If we are running on an Apple device ... (need for the Apple Signature)
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                // Fetch the Apple store-specific subsystem.
                IAppleExtensions apple = m_storeExtensionProvider.GetExtension<IAppleExtensions>();

                // Begin the asynchronous process of restoring purchases.
                apple.RestoreTransactions((result) => {
                    
                });
            }
            else
            {
                // We are not running on an Apple device.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }
        #endregion

        #region Interface IStoreListener implementation
        /// <summary>
        /// Called when Unity IAP is ready to make purchases.
        /// </summary>
        public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions)
        {
            RevenueInAppBackendAddonConfig cfg = this.AddonConfig as RevenueInAppBackendAddonConfig;
            // With the connection to game devices established, update our local references with current references
            m_storeController = _controller;

            Product[] iapStoreProduct = m_storeController.products.all;

            foreach (Product product in iapStoreProduct)
            {
                InAppPurchaseItem itemProduct =
                    cfg.InAppPurchaseCatalog.Products.FirstOrDefault(_item => _item.ProductName == product.definition.id);

                itemProduct.StoreProduct = product;
            }

            m_storeExtensionProvider = _extensions;

            // Mark IAP Restaurator as initialized
            IsInitialized = true;
        }
        /// <summary>
        /// Called when Unity IAP encounters an unrecoverable initialization error. Initialization will not proceed.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason _error)
        {
            // Indicate we don't have store purchase
            IsInitialized = true;
        }
        // If we've successfully purchased. 
        // The purchase is already validated using Unity's Standard purchase unit lib.        
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _args)
        {
            RevenueInAppAddonUserData iapUserData =
                (RevenueInAppAddonUserData)Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetAddonData(ADDON_TOKEN);

            RevenueInAppBackendAddonConfig cfg = this.AddonConfig as RevenueInAppBackendAddonConfig;

            // * Check here...
            foreach (InAppPurchaseItem _inApp in cfg.InAppPurchaseCatalog.Products)
            {
                if (_args.purchasedProduct.definition.id == _inApp.ProductName)
                {
                    // Checks for an already purchased non-consumable product type
                    if (_inApp.ProductType == ProductType.NonConsumable && iapUserData.GetPastPurchaseCount(_inApp) > 0)
                    {
                        TimeLimitedInAppPurchaseItem _limitedItem = _inApp as TimeLimitedInAppPurchaseItem;                        
                        if (_limitedItem != null && iapUserData.HasLimitedTimeOffer(_limitedItem))
                        {
                            iapUserData.ConsumeLimitedTimeOffer(_limitedItem);
                        }

                        continue;                                       
                    }

                    if (_inApp.GivePurchase())
                    {
                        // This is one way to assure that, not repeated items  are not marked as past purchases .... other may be to use private variables in the event handler
                        // to store the past purchase until the save game process was done.

                        // Update our local per-user custom data
                        iapUserData.AddPurchase(_inApp);

                        // make event for InApp Grant
                        cfg.OnInAppPurchaseSuccessEvent.Invoke(_inApp);
                        
                        // This is a good place to report the Analytics data.  We are processing the purchase here.

                        foreach (OnLine.Analytics.Addons.Interfaces.IAnalyticsAddon _analyticsAddon in Singleton<GameApp>.Instance.GetAddons<OnLine.Analytics.Addons.Interfaces.IAnalyticsAddon>())
                        {
                            OnLine.Analytics.Addons.AnalyticsAddon.RevenueConfirmedFireAnalytics(
                                _inApp.ProductName);
                        }
                    }
                    else
                    {
                        cfg.OnInAppPurchasePendingEvent.Invoke(_inApp);


                        return PurchaseProcessingResult.Pending;
                    }

                    return PurchaseProcessingResult.Complete;
                }
            }

            // If we did not found this product, we are returning Pending because we still cant be sure IAP user data has been initialized properly.
            return PurchaseProcessingResult.Pending;
        }
        /// <summary>
        /// Called when a purchase failes... for many possible reasons.
        /// </summary>
        public void OnPurchaseFailed(Product _product, PurchaseFailureReason _failureReason)
        {
            RevenueInAppBackendAddonConfig cfg = this.AddonConfig as RevenueInAppBackendAddonConfig;

            // * Check here...
            foreach (InAppPurchaseItem product in cfg.InAppPurchaseCatalog.Products)
            {
                if (_product.definition.id == product.ProductName)
                {      
                    cfg.OnInAppPurchaseFailEvent.Invoke(product, _failureReason);

                    // We found a product, we are calling for the listeners ans we are done
                    return;
                }
            }
        }
        #endregion

        #region Time Limited Products related callbacks
        private void OnGameNewEventHandler()
        {
            SetUpTimeLimitedOffers();
        }
        private void OnGameLoadedEventHandler(bool success)
        {
            if (success)
            {
                SetUpTimeLimitedOffers();                
            }
        }
        #endregion
        // Asure all time limited offers are properly set
        private void SetUpTimeLimitedOffers()
        {
            RevenueInAppBackendAddonConfig cfg = this.AddonConfig as RevenueInAppBackendAddonConfig;
            InAppPurchaseItem[] products = cfg.InAppPurchaseCatalog.Products.Where(
                    _items => _items is TimeLimitedInAppPurchaseItem && !String.IsNullOrEmpty(_items.ProductName)).ToArray();

            RevenueInAppAddonUserData iapUserData = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetAddonData(ADDON_TOKEN) as RevenueInAppAddonUserData;
            bool bDataSetUp = false;
            // Add all products we need
            foreach (InAppPurchaseItem product in products)
            {
                if(iapUserData.AddLimitedTimeOffer(product as TimeLimitedInAppPurchaseItem))
                {
                    bDataSetUp = true;
                }
            }

            // Request data persistence ONLY if the user data was changed due to the method execution
            if(bDataSetUp)
            {
                Singleton<GameApp>.Instance.RequestSaveGame(null);
            }
        }
    }
} // GameLibrary.Revenue.IAP.Addons
