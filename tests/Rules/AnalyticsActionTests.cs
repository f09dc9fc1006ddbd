/*
 * Checks that each analytics action and fire-analytics component writes its named event to the
 * analytics log. The test starts a game and syncs the time, then takes the first world spawn point
 * that has a reward, together with its item. It puts that item in a Box, and creates each
 * component on its own GameObject with the fields its event needs. Inside Log it triggers every
 * action in turn. It then checks that the log has an entry for each event name, and that the
 * zone_changed line names CITY as the zone left.
 */
using System.Linq;
using DRATAVIO.ECDS2017.Analytics;
using DRATAVIO.ECDS2017.Analytics.Data;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Revenue;
using GameLibrary.Gameplay.Rewards;
using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Data.Implementation;
using GameLibrary.Gameplay.Rewards.SaveGame.Data;
using GameLibrary.Revenue.IAP.UI.Windows.Components;
using UnityEngine;
using Xunit;

namespace Tests.Rules
{
    /// <summary>
    /// Each game action and analytics component sends its event through the analytics addon (J30)
    /// </summary>
    public class AnalyticsActionTests : RulesTest
    {
        /// <summary>
        /// A box in the world, as the scene's box sends its pick-up
        /// </summary>
        private sealed class Box : RewardSpawnPoint
        {
            /// <summary>
            /// Sends the item-collected action for this spawn point when it is picked up.
            /// </summary>
            protected override void OnPickUp()
            {
                new ItemCollectedAnalyticsAction(this).Send();
            }
        }

        /// <summary>
        /// Creates a new GameObject named after T and adds a T to it; the Box is made the same way.
        /// </summary>
        private static T Button<T>() where T : MonoBehaviour
        {
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        [Fact]
        public void EachActionAndAnalyticsComponentIsLogged()
        {
            StartGame();
            SyncTime();
            var rewards = (RewardAddonUserData)App.UserMgr.GetCurrentUser.GetAddonData(RewardBackendAddon.ADDON_TOKEN);
            int point = rewards.WorldSpawnPointsWithRewards.First();
            var item = rewards.GetWorldRewardForSpawnPoint(point);
            var box = Button<Box>();
            box.SetRewardItem(point, item, null);
            var addon = App.GetAddon<RewardBackendAddon>(RewardBackendAddon.ADDON_TOKEN);

            var buy = Button<BuyProductButton>();
            buy.Product = ScriptableObject.CreateInstance<TweakableHardCurrencyInAppPurchaseItem>();
            buy.Product.ProductName = "hard_pack_1";
            var revenue = buy.gameObject.AddComponent<RevenueStartedFireAnalytics>();
            revenue.Attribution = "shop";
            var start = Button<GameStartFireAnalytics>();
            start.ZoneId = ZoneType.CITY;
            var zone = Button<SetZoneOnSlot>();
            zone.ZoneType = ZoneType.OFFROAD;
            var video = Button<WatchVideoFireAnalytics>();
            video.Location = "rewards";
            var claimed = Button<ItemClaimedFireAnalytics>();
            // The cast requires the chosen world reward to be a RewardItemMisteryBox; otherwise it
            // throws here.
            claimed.Reward = (RewardItemMisteryBox)item;

            var log = Log(() =>
            {
                new ItemCollectedAnalyticsAction(box).Send();
                // Moves the item from the world into the inventory and starts unlocking it. The
                // time-skip action below then takes the first unlocker slot that is not null.
                Assert.True(addon.AddReward2InventoryFromWorld(point, item) && addon.Start2UnlockFromInventory(item));
                new ItemActivatedAnalyticsAction(item).Send();
                new ItemTimeSkippedAnalyticsAction(rewards.RewardUnlockerSlots.First(_unlocker => _unlocker != null), "video").Send();
                claimed.OnClick();
                new CarCustomizationBoughtAnalyticsAction(CarType.SC01_MAXI5, "DARK_RED", PriceType.SOFT_CURRENCY, 1500).Send();
                new ConvertHard2SoftAnalyticsAction("PACK_001", "50").Send();
                new ShowBundleAnalyticsAction("STARTER_PACK", true, "garage").Send();
                revenue.OnClick();
                start.OnClick();
                // The start component set CITY just before, so the zone change is logged as coming
                // from CITY.
                zone.SetCurrentZone();
                video.OnClick();
                Button<ExitFreeRoamFireAnalytics>().OnClick();
            });
            foreach (var name in new[] { "item_collected", "item_activated", "item_time_skipped", "item_claimed", "customization_bought", "sc_bought", "bundle",
                "revenue_start", "game_start", "zone_changed", "incentivized_video", "exit_free_roam" })
                Assert.Contains("[Amplitude] " + name + " {", log);
            // Exactly one log line may mention zone_changed; Single throws otherwise.
            Assert.Contains("zone_from=CITY", log.Split('\n').Single(_line => _line.Contains("zone_changed")));
        }
    }
}
