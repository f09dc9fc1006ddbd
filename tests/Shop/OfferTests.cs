/*
 * Follows the starter pack as a limited-time offer. A hand-built entry point shows its countdown,
 * the bundle popup shows the same time, an unpaid store answer fails, and a paid answer grants the
 * gold, ends the offer and removes the entry point.
 */
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Revenue;
using DRATAVIO.ECDS2017.UI.Components;
using DRATAVIO.ECDS2017.UI.Windows;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Revenue.IAP.Addons;
using GameLibrary.Revenue.IAP.SaveGame.Data;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests.Shop
{
    public sealed class OfferTests : ScreenTest
    {
        [Fact]
        public void J28_The_starter_pack_counts_down_and_is_granted_once_paid()
        {
            // The empty car lists are set on the loaded prefab before the game starts, so the
            // bundle window created from it carries them.
            var b11 = Resources.Load<GameObject>("UI/Windows/B11_Bundle").GetComponent<B11_BundleWindowViewController>();
            b11.AvailableCars = ScriptableObject.CreateInstance<AvailableCars>();
            b11.AvailableCarClasses = ScriptableObject.CreateInstance<AvailableCarClasses>();
            StartGame();
            var pack = Resources.Load<StarterPackInAppPurchaseItem>("Addons/IAP/StarterPack");
            var offers = (RevenueInAppAddonUserData)m_app.UserMgr.GetCurrentUser.GetAddonData(RevenueInAppBackendAddon.ADDON_TOKEN);
            // A new game must already hold the offer, or the countdown below has nothing to show.
            Assert.True(offers.HasLimitedTimeOffer(pack));

            // the entry point shows the time left
            var entry = new GameObject("EntryPoint");
            // Inactive until its labels and product are set, so its enable callbacks see a
            // complete component.
            entry.SetActive(false);
            var point = entry.AddComponent<EntryPointStarterPack>();
            point.TimeLabel = new GameObject("Time").AddComponent<TextMeshProUGUI>();
            point.OfferLabel = new GameObject("Offer").AddComponent<TextMeshProUGUI>();
            point.DiscountLabel = new GameObject("Discount").AddComponent<TextMeshProUGUI>();
            point.Product = pack;
            entry.SetActive(true);
            Frames();
            // An exact countdown string, so the offer has to have been freshly started by this new
            // game.
            Assert.Equal("71:59:59", point.TimeLabel.text);

            Open(WindowId.B11_Bundle);
            Assert.Equal(WindowId.B11_Bundle, Popup);
            Assert.Equal(point.TimeLabel.text, View<B11_BundleWindowViewController>().TimerLabel.text);
            // Log captures the output produced during the tap; the analytics line must carry the
            // pack's purchase id and the bundle attribution.
            Assert.Contains("[Amplitude] revenue_start {purchase_id=starter_pack, attribution=bundle}", Tests.Helpers.Frames.Log(() => Tap("BuyButton")));
            // With StandInStore.AnswerPaid left false, the store's answer leads to the failure
            // popup.
            Assert.Equal(WindowId.B17_PurchaseFail, Popup);
            Tap("Ok");

            uint hard = uint.Parse(Wallet.GetDisplayQuantityOfCurrency("Hard"));
            // The static flag is reset in finally so a failing tap cannot leave later tests with a
            // paying store.
            StandInStore.AnswerPaid = true;
            try
            {
                Tap("BuyButton");
            }
            finally
            {
                StandInStore.AnswerPaid = false;
            }
            Assert.Equal(WindowId.B16_PurchaseSuccess, Popup);
            // The hard-currency grant expected from the pack comes from the shipped product data.
            Assert.Equal((hard + 90).ToString(), Wallet.GetDisplayQuantityOfCurrency("Hard"));
            // the offer ends: its entry point goes
            Assert.True(offers.GetLimitedTimeOffer(pack) <= System.DateTime.UtcNow);
            // Unity's overloaded == reports a destroyed component as null, so this shows the entry
            // point was destroyed; Assert.Null would not see that.
            Assert.True(point == null);
        }
    }
}
