/*
 * Covers the currency shop and the not-enough-currency popup. Real-money products fail unless
 * StandInStore.AnswerPaid is set, a video pack grants gold after its ad, and shortfalls recommend
 * packs and lead to the store tab for the missing currency. Amounts granted and spent are compared
 * with balances read just before each step, and the top bar is checked to follow the wallet.
 */
using System.Linq;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.UI.Components;
using DRATAVIO.ECDS2017.UI.Windows;
using GameLibrary.Core.UI.Windows.Database;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests.Shop
{
    public sealed class ShopTests : ScreenTest
    {
        /// <summary>
        /// A fresh configuration carries the ShowHard flag into B09 on each open.
        /// </summary>
        private void OpenShop(bool _hard)
        {
            var config = ScriptableObject.CreateInstance<CurrencyPopupWindowConfiguration>();
            config.ShowHard = _hard;
            Open(WindowId.B09_CurrencyShop, config);
            Assert.Equal(WindowId.B09_CurrencyShop, Popup);
        }

        [Fact]
        public void J27_A_shop_product_fails_unpaid_and_is_granted_paid_and_a_video_pack_after_its_video()
        {
            StartGame();
            uint hard = uint.Parse(Wallet.GetDisplayQuantityOfCurrency("Hard"));
            OpenShop(true);
            Tap("Hard001");
            // The store answers unpaid by default, so the first attempt fails and the balance
            // stays unchanged.
            Assert.Equal(WindowId.B17_PurchaseFail, Popup);
            Assert.Equal(hard.ToString(), Wallet.GetDisplayQuantityOfCurrency("Hard"));
            Tap("Ok");

            // Reset in finally so later tests get the unpaid answer again.
            StandInStore.AnswerPaid = true;
            try
            {
                OpenShop(true);
                Tap("Hard001");
            }
            finally
            {
                StandInStore.AnswerPaid = false;
            }
            Assert.Equal(WindowId.B16_PurchaseSuccess, Popup);
            // The amount granted by Hard001 comes from the shipped product data.
            Assert.Equal((hard + 550).ToString(), Wallet.GetDisplayQuantityOfCurrency("Hard"));
            // the success popup shows the pack without its purchase button
            var pack = Object.FindObjectsOfType<PurchasePackItem>().Single();
            Assert.False(pack.PurchaseButton.activeSelf);
            Tap("Ok");

            // the video pack grants its gold once the ad's video is over
            Tap("GoldVideo");
            // The 5 gold from the video pack is added on top of the earlier purchase.
            Assert.Equal((hard + 550 + 5).ToString(), Wallet.GetDisplayQuantityOfCurrency("Hard"));
        }

        [Fact]
        public void J28_A_shortfall_recommends_packs_that_buy_and_leads_to_the_store_tab()
        {
            StartGame();
            // a coin shortfall: two recommended packs, the store opens on the coin tab
            Assert.False(Wallet.HasOfCurrencyAtLeast("Soft", 500000, true));
            Frames();
            Assert.Equal(WindowId.B14_NotEnoughCurrency, Popup);
            Assert.Equal(2, Object.FindObjectsOfType<PurchasePackItem>().Count(p => p.isActiveAndEnabled));
            // a pack's button buys that pack: its coins cost more gold than held, the gold packs are real money
            Tap("BuySoft003");
            Assert.Equal(WindowId.B14_NotEnoughCurrency, Popup);
            Assert.Equal("$4.99", Object.FindObjectsOfType<TMPro.TMP_Text>().Single(t => t.name == "Price" && t.transform.parent.name == "BuyHard001").text);
            // The gold packs cost real money, and the unpaid store answer fails them.
            Tap("BuyHard001");
            Assert.Equal(WindowId.B17_PurchaseFail, Popup);
            Tap("Ok");
            // Raises the shortfall again because the failure path closed B14.
            Assert.False(Wallet.HasOfCurrencyAtLeast("Soft", 500000, true));
            Frames();
            Tap("GoStoreButton");
            Assert.Equal(WindowId.B09_CurrencyShop, Popup);
            // A coin shortfall opens the store on the coin tab.
            Assert.True(View<B09_CurrencyShopWindowViewController>().SoftParentGO.activeSelf);
            Assert.False(View<B09_CurrencyShopWindowViewController>().GoldParentGO.activeSelf);

            // a coin pack bought with gold: granted when gold suffices, else the gold shortfall and its tab
            Wallet.EarnOfCurrency("Hard", 10);
            uint hard = uint.Parse(Wallet.GetDisplayQuantityOfCurrency("Hard"));
            uint soft = uint.Parse(Wallet.GetDisplayQuantityOfCurrency("Soft"));
            Tap("Soft000");
            Assert.Equal(WindowId.B16_PurchaseSuccess, Popup);
            Assert.Equal((hard - 10).ToString(), Wallet.GetDisplayQuantityOfCurrency("Hard"));
            Assert.Equal((soft + 1000).ToString(), Wallet.GetDisplayQuantityOfCurrency("Soft"));
            Tap("Ok");

            // Spends what remains: starting from 40 gold, earning gives 50, the purchase leaves
            // 40, and this spends 40, leaving 0, so the next Soft000 tap hits the gold shortfall.
            Wallet.SpendOfCurrency("Hard", hard - 10);
            Tap("Soft000");
            Assert.Equal(WindowId.B14_NotEnoughCurrency, Popup);
            Tap("GoStoreButton");
            Assert.Equal(WindowId.B09_CurrencyShop, Popup);
            // A gold shortfall opens the store on the gold tab.
            Assert.True(View<B09_CurrencyShopWindowViewController>().GoldParentGO.activeSelf);
        }

        [Fact]
        public void J22_The_shop_top_bar_shows_the_wallet_as_it_changes()
        {
            StartGame();
            OpenShop(false);
            var hard = Object.FindObjectsOfType<TMPro.TMP_Text>().Single(t => t.name == "HardWallet");
            var soft = Object.FindObjectsOfType<TMPro.TMP_Text>().Single(t => t.name == "SoftWallet");
            Assert.Equal(Wallet.GetDisplayQuantityOfCurrency("Hard"), hard.text);
            Assert.Equal(Wallet.GetDisplayQuantityOfCurrency("Soft"), soft.text);

            Wallet.EarnOfCurrency("Soft", 1234);
            // Checked straight after earning, with no frames run, so the label must update as the
            // wallet changes.
            Assert.Equal(Wallet.GetDisplayQuantityOfCurrency("Soft"), soft.text);
            Wallet.EarnOfCurrency("Hard", 50);
            // The purchase runs through Tap's frames, and both labels must match the wallet
            // afterward.
            Tap("Soft001");
            Assert.Equal(Wallet.GetDisplayQuantityOfCurrency("Hard"), hard.text);
            Assert.Equal(Wallet.GetDisplayQuantityOfCurrency("Soft"), soft.text);
        }
    }
}
