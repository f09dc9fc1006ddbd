using System;
using System.Collections.Generic;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.Utils;
using GameLibrary.Revenue.IAP.Addons;
using GameLibrary.Revenue.IAP.Addons.Config;
using GameLibrary.Revenue.IAP.Addons.Data;
using UnityEngine.Purchasing;

namespace GameLibrary.Revenue.IAP.SaveGame.Data
{
    [DataClass("Revenue InApp USER", 1, 0)]
    public sealed class RevenueInAppAddonUserData : AddonUserData
    {
        // Use this to keep a list of non-consumable but repurchasable items
        [Child("End Times", 0)]
        private Dictionary<String, DateTime> m_endTimes;  // Product name          
        [Child("Past Purchases", 1)]
        private Dictionary<String, UInt32> m_pastPurchases;  // Product name - count

        public RevenueInAppAddonUserData()
        {
        }

        public string AddonType
        {
            get
            {
                return RevenueInAppBackendAddon.ADDON_TOKEN;
            }
        }        
        // Note: This is NOT for Limited Time Offers purchases, for that, use the AddLimitedTimeOffer method
        public void AddPurchase(InAppPurchaseItem _product)
        {            
            if (!m_pastPurchases.ContainsKey(_product.ProductName))
            {
                m_pastPurchases.Add(_product.ProductName, 1);
            }
            else
            {
                ++m_pastPurchases[_product.ProductName];
            }
        }
        public UInt32 GetPastPurchaseCount(InAppPurchaseItem _product)
        {
            UInt32 count = 0;
            m_pastPurchases.TryGetValue(_product.ProductName, out count);

            return count;
        }
        public bool AddLimitedTimeOffer(TimeLimitedInAppPurchaseItem _product)
        {
            if (!HasLimitedTimeOffer(_product))
            {
                m_endTimes.Add(_product.ProductName, DateTime.UtcNow.AddDays(_product.DurationInDays));
                return true;
            }

            return false;
        }
        public bool HasLimitedTimeOffer(TimeLimitedInAppPurchaseItem _product)
        {
            return m_endTimes.ContainsKey(_product.ProductName);
        }
        public DateTime GetLimitedTimeOffer(TimeLimitedInAppPurchaseItem _product)
        {
            if(HasLimitedTimeOffer(_product))
            {
                return m_endTimes[_product.ProductName];
            }

            return DateTime.UtcNow;
        }
        public bool ConsumeLimitedTimeOffer(TimeLimitedInAppPurchaseItem _product)
        {
            if(HasLimitedTimeOffer(_product))
            {
                m_endTimes[_product.ProductName] = DateTime.UtcNow;

                // This cannot be undone
                NotifyProductExpired(_product);

                return true;
            }

            return false;
        }
        public bool RemoveLimitedTimeOffer(TimeLimitedInAppPurchaseItem _product)
        {
            if (HasLimitedTimeOffer(_product))
            {
                m_endTimes.Remove(_product.ProductName);
                NotifyProductExpired(_product);
                return true;
            }

            return false;
        }
        private void NotifyProductExpired(TimeLimitedInAppPurchaseItem _product)
        {
            RevenueInAppBackendAddon _iapAddon = (RevenueInAppBackendAddon)Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(RevenueInAppBackendAddon.ADDON_TOKEN);
            RevenueInAppBackendAddonConfig _iapConfig = (RevenueInAppBackendAddonConfig)_iapAddon.AddonConfig;

            // Notify of expiration
            _iapConfig.OnTimeLimitedProductExpiredEvent.Invoke(_product);
        }
    }
}
