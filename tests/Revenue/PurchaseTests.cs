/*
 * Tests the in-app purchase addon with a catalog built in code: a hard-currency pack, consumable
 * or not, and a time-limited starter pack. StartStore wires the store config's success, pending,
 * fail and expiry events into m_events. It then starts an app with the save-data, store and
 * analytics configs, with WalletUser as the user data class, and starts a new game or loads the
 * saved one. StandInStore.AnswerPaid decides whether the store pays or declines, and the explicit
 * IDisposable.Dispose sets it back to false after every test before calling Dispose. Hard and
 * Count read the current user's wallet and past-purchase count.
 */
using System;
using System.Collections.Generic;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.App;
using GameLibrary.OnLine.Analytics.Amplitude.Addons.Config;
using GameLibrary.Revenue.IAP.Addons;
using GameLibrary.Revenue.IAP.Addons.Config;
using GameLibrary.Revenue.IAP.Addons.Data;
using GameLibrary.Revenue.IAP.SaveGame.Data;
using Tests.Helpers;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests.Revenue
{
    /// <summary>
    /// A time-limited starter pack as the game makes them: Hard currency, non-consumable
    /// </summary>
    public sealed class TestStarterPack : TimeLimitedInAppPurchaseItem
    {
        /// <summary>
        /// Lasts three days at a 50% discount and is bought with real money. Granting it earns 500
        /// Hard in the current user's wallet and returns whether that succeeded.
        /// </summary>
        public override int DurationInDays { get { return 3; } }
        public override int Discount { get { return 50; } }
        public override bool PurchaseWithRealMoney { get { return true; } }
        public override string QuantityDisplay { get { return "500"; } }

        public override bool GivePurchaseImpl()
        {
            return GameApp.Instance.UserMgr.GetCurrentUser.Wallet.EarnOfCurrency("Hard", 500);
        }
    }

    public class PurchaseTests : PlayerTest, IDisposable
    {
        private RevenueInAppBackendAddonConfig m_config;
        private readonly List<string> m_events = new List<string>();

        /// <summary>
        /// xUnit disposes the test class after each test, so a paid answer never carries into the
        /// next test.
        /// </summary>
        void IDisposable.Dispose()
        {
            StandInStore.AnswerPaid = false;
            Dispose();
        }

        /// <summary>
        /// Creates any item type as a ScriptableObject instance and sets its store name and product
        /// type.
        /// </summary>
        private static T Item<T>(string _name, ProductType _type) where T : InAppPurchaseItem
        {
            var item = ScriptableObject.CreateInstance<T>();
            item.ProductName = _name;
            item.ProductType = _type;
            return item;
        }

        /// <summary>
        /// The pack gives 100 Hard; a new user holds 50 Hard, so one grant shows as "150".
        /// </summary>
        private static HardCurrencyInAppPurchaseItem HardPack(ProductType _type = ProductType.Consumable)
        {
            var item = Item<HardCurrencyInAppPurchaseItem>("hard000", _type);
            item.Quantity = 100;
            return item;
        }

        /// <summary>
        /// An app with the store addon selling _items and the analytics, a new game started
        /// </summary>
        private RevenueInAppBackendAddon StartStore(bool _newGame, params InAppPurchaseItem[] _items)
        {
            var catalog = ScriptableObject.CreateInstance<InAppPurchaseCatalog>();
            catalog.Products = new List<InAppPurchaseItem>(_items);
            m_config = ScriptableObject.CreateInstance<RevenueInAppBackendAddonConfig>();
            m_config.InAppPurchaseCatalog = catalog;
            m_config.OnInAppPurchaseSuccessEvent.AddListener(_item => m_events.Add("success " + _item.ProductName));
            m_config.OnInAppPurchasePendingEvent.AddListener(_item => m_events.Add("pending " + _item.ProductName));
            m_config.OnInAppPurchaseFailEvent.AddListener((_item, _reason) => m_events.Add("fail " + _item.ProductName + " " + _reason));
            m_config.OnTimeLimitedProductExpiredEvent.AddListener(_item => m_events.Add("expired " + _item.ProductName));

            var app = CreateApp(Resources.Load<AddonConfig>("Addons/JsonStream"), m_config,
                Resources.Load<AmplitudeBackendAddonConfig>("Addons/Amplitude"), Resources.Load<AmplitudeAnalyticsAddonConfig>("Addons/AmplitudeAnalytics"));
            // Set before the app becomes ready, so the users it creates or loads are WalletUser
            // instances.
            app.UserDataClassName = typeof(WalletUser).AssemblyQualifiedName;
            RunUntilReady(app);
            if (_newGame)
                app.RequestNewGame();
            else
                LoadGame(app);
            return app.GetAddon<RevenueInAppBackendAddon>(RevenueInAppBackendAddon.ADDON_TOKEN);
        }

        private static string Hard()
        {
            return GameApp.Instance.UserMgr.GetCurrentUser.Wallet.GetDisplayQuantityOfCurrency("Hard");
        }

        private static uint Count(InAppPurchaseItem _item)
        {
            return ((RevenueInAppAddonUserData)GameApp.Instance.UserMgr.GetCurrentUser.GetAddonData(RevenueInAppBackendAddon.ADDON_TOKEN)).GetPastPurchaseCount(_item);
        }

        [Fact]
        public void APurchaseFailsUnpaidAndGrantsNothing()
        {
            var pack = HardPack();
            var store = StartStore(true, pack);

            // The declining store raises fail with reason PaymentDeclined, and the wallet stays at
            // 50 and the count at 0.
            Assert.Equal("$0.99", pack.PriceDisplay);
            store.BuyProductID(pack);

            Assert.Equal(new[] { "fail hard000 PaymentDeclined" }, m_events);
            Assert.Equal("50", Hard());
            Assert.Equal(0u, Count(pack));
        }

        [Fact]
        public void APaidPurchaseGrantsItsItemCountsItAndReportsTheRevenue()
        {
            StandInStore.AnswerPaid = true;
            var pack = HardPack();
            var store = StartStore(true, pack);

            // Frames.Log captures the log written during the purchase, where the analytics
            // revenue_confirmed line must appear.
            var log = Frames.Log(() => store.BuyProductID(pack));

            Assert.Equal(new[] { "success hard000" }, m_events);
            Assert.Equal("150", Hard());
            Assert.Equal(1u, Count(pack));
            Assert.Contains("[Amplitude] revenue_confirmed {product=hard000}", log);
        }

        /// <summary>
        /// The purchase count is saved with the user (at the game's next save): a non-consumable bought before a
        /// restart is not granted again
        /// </summary>
        [Fact]
        public void ANonConsumableIsGrantedOnceAcrossRestarts()
        {
            StandInStore.AnswerPaid = true;
            // The pack in the first run's catalog is a different object from the one in the
            // second. Count still finds the purchase, so it is not tied to the object instance.
            var store = StartStore(true, HardPack(ProductType.NonConsumable));
            store.BuyProductID(m_config.InAppPurchaseCatalog.Products[0]);
            Assert.Equal("150", Hard());
            // The save stores the purchase count with the user before the restart.
            GameApp.Instance.RequestSaveGame();

            Restart();
            m_events.Clear();
            var pack = HardPack(ProductType.NonConsumable);
            store = StartStore(false, pack);
            Assert.Equal(1u, Count(pack));

            // Buying the owned non-consumable again raises no event and leaves Hard at 150.
            store.BuyProductID(pack);
            Assert.Empty(m_events);
            Assert.Equal("150", Hard());
        }

        /// <summary>
        /// On an Apple device the store hands its owned products again: to a user who has them nothing more,
        /// to a new user the item
        /// </summary>
        [Fact]
        public void RestoringHandsOwnedProductsOnlyToAUserWithoutThem()
        {
            StandInStore.AnswerPaid = true;
            // The platform is set to an Apple device for restoring; the finally block sets it back
            // to Linux.
            Application.platform = RuntimePlatform.IPhonePlayer;
            try
            {
                var pack = HardPack(ProductType.NonConsumable);
                var store = StartStore(true, pack);
                store.BuyProductID(pack);
                // Restoring right after the purchase gives nothing more, so Hard stays 150.
                store.RestorePurchases();
                Assert.Equal("150", Hard());

                // A new game gives a new user with 50 Hard. Restoring hands it the pack, so Hard
                // is 150 again, the count is 1 and a second success event is raised.
                GameApp.Instance.RequestNewGame();
                store.RestorePurchases();
                Assert.Equal("150", Hard());
                Assert.Equal(1u, Count(pack));
                Assert.Equal(new[] { "success hard000", "success hard000" }, m_events);
            }
            finally
            {
                Application.platform = RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// A new game opens the offer for its duration; once bought, the store handing it again expires it
        /// </summary>
        [Fact]
        public void ATimeLimitedOfferOpensOnANewGameAndExpiresOnceOwned()
        {
            StandInStore.AnswerPaid = true;
            var offer = Item<TestStarterPack>("starter_pack", ProductType.NonConsumable);
            var store = StartStore(true, offer);
            var data = (RevenueInAppAddonUserData)GameApp.Instance.UserMgr.GetCurrentUser.GetAddonData(RevenueInAppBackendAddon.ADDON_TOKEN);
            // The offer's end must be three days from now, within a minute.
            Assert.True(Math.Abs((data.GetLimitedTimeOffer(offer) - DateTime.UtcNow.AddDays(3)).TotalMinutes) < 1);

            // The first purchase adds 500 Hard to 50, giving 550. The second, with the offer
            // already owned, raises expired instead of success and moves the offer's end to now or
            // earlier.
            store.BuyProductID(offer);
            store.BuyProductID(offer);

            Assert.Equal(new[] { "success starter_pack", "expired starter_pack" }, m_events);
            Assert.Equal("550", Hard());
            Assert.True(data.GetLimitedTimeOffer(offer) <= DateTime.UtcNow);
        }
    }
}
