/*
 * Drives the rewards addon from the world to the claim: boxes spawned on spawn points by cluster,
 * picked into the inventory, unlocked in timed slots, and claimed plainly, doubled, or early for
 * Hard; gachas are tested too. Rewards reads the current user's reward data and Addon is the
 * backend addon that moves boxes between those collections; PickUpAndUnlock runs a box through
 * both steps. Time moves only through SyncTime, which shifts the loopback clock and asks for the
 * online time, so every timer moves by an exact number of seconds.
 */
using System.Linq;
using DRATAVIO.ECDS2017.Analytics;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Rewards.Implementation;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Gameplay.Rewards;
using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Config;
using GameLibrary.Gameplay.Rewards.Addons.Data;
using GameLibrary.Gameplay.Rewards.Addons.Data.Implementation;
using GameLibrary.Gameplay.Rewards.SaveGame.Data;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.Rules
{
    /// <summary>
    /// Boxes placed in the world, picked up, unlocked on the online time and claimed; gachas (J23-J25)
    /// </summary>
    public class RewardTests : RulesTest
    {
        /// <summary>
        /// A cast, so it throws InvalidCastException if the user's reward data is of another type.
        /// </summary>
        private RewardAddonUserData Rewards { get { return (RewardAddonUserData)App.UserMgr.GetCurrentUser.GetAddonData(RewardBackendAddon.ADDON_TOKEN); } }
        private RewardBackendAddon Addon { get { return App.GetAddon<RewardBackendAddon>(RewardBackendAddon.ADDON_TOKEN); } }

        /// <summary>
        /// What the box holds of the currency, times two when doubled
        /// </summary>
        private static int Holds<T>(RewardItem _box, bool _double = false) where T : RewardItemFixQuantity
        {
            // Sums the quantities of all rewards of type T in the box: soft items of 20 and 30
            // give 50, or 100 when doubled.
            return ((RewardItemMisteryBox)_box).Rewards.OfType<T>().Sum(_item => (int)_item.Quantity) * (_double ? 2 : 1);
        }

        /// <summary>
        /// Picks up the box at the first spawn point in [_from, _to) and starts unlocking it
        /// </summary>
        private RewardUnlocker PickUpAndUnlock(int _from, int _to)
        {
            // First throws if no box lies in the range; the tests use [0,10), [10,20) and [20,30),
            // the three ranges counted on spawn.
            int point = Rewards.WorldSpawnPointsWithRewards.First(_point => _point >= _from && _point < _to);
            var box = Rewards.GetWorldRewardForSpawnPoint(point);
            Assert.True(Addon.AddReward2InventoryFromWorld(point, box));
            Assert.True(Addon.Start2UnlockFromInventory(box));
            // The unlocker is found by reference to the picked box; empty slots are null and
            // skipped.
            return Rewards.RewardUnlockerSlots.First(_unlocker => _unlocker != null && _unlocker.Reward == box);
        }

        [Fact]
        public void BoxesAppearByClusterAndCooldownAndArePickedUpIntoTheInventoryWhileItHasRoom()
        {
            StartGame();
            // the first cluster once, then two boxes in each city group, which then cools down
            var world = Rewards.WorldSpawnPointsWithRewards;
            // Two boxes are spawned in each range of spawn point ids.
            Assert.Equal(new[] { 2, 2, 2 }, new[] { world.Count(_p => _p < 10), world.Count(_p => _p >= 10 && _p < 20), world.Count(_p => _p >= 20) });
            Assert.True(Rewards.FirstSpawnIsDone);
            // The ranges allow a few seconds of elapsed time since the cooldowns of 600 and 1800
            // seconds began.
            Assert.InRange(Rewards.GetCooldown("CLUSTER_001/GROUP_002"), 590, 600);
            Assert.InRange(Rewards.GetCooldown("CLUSTER_001/GROUP_003"), 1790, 1800);
            Assert.All(world.Select(Rewards.GetWorldRewardForSpawnPoint), _box => Assert.Equal(3, ((RewardItemMisteryBox)_box).Quantity));

            // ToList runs the pickups in order; the fifth one fails because the inventory holds
            // four boxes.
            var picked = world.Take(5).Select(_point => Addon.AddReward2InventoryFromWorld(_point, Rewards.GetWorldRewardForSpawnPoint(_point))).ToList();
            Assert.Equal(new[] { true, true, true, true, false }, picked);
            Assert.Equal(4, Rewards.PendingRewardCount);
            // nothing comes back while the groups cool down, nor from the first cluster
            Assert.Equal(2, Rewards.WorldSpawnPointsWithRewards.Length);
            // three boxes unlock at a time
            SyncTime();
            // The online time is synced before any unlock starts; inventory slots 0 to 3 are
            // tried, the fourth fails with three unlockers busy, and the pending count drops from
            // 4 to 1.
            Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(0, 4).Select(_slot => Addon.Start2UnlockFromInventory(_slot)));
            Assert.Equal(1, Rewards.PendingRewardCount);

            // After a save and restart the one pending box, the three running unlockers and the
            // two remaining world boxes are all still there.
            App.RequestSaveGame();
            Restart();
            StartGame();
            Assert.Equal(1, Rewards.PendingRewardCount);
            Assert.Equal(3, Rewards.RewardUnlockerSlots.Count(_unlocker => _unlocker != null));
            Assert.Equal(2, Rewards.WorldSpawnPointsWithRewards.Length);
        }

        [Fact]
        public void ABoxUnlocksOnTheOnlineTimeAndIsClaimedDoubledAfterAVideo()
        {
            StartGame();
            SyncTime();
            var unlocker = PickUpAndUnlock(0, 10);
            // BOX_000's first cycle takes 120 seconds.
            Assert.Equal(120, Tweaks.GetTimerForBoxAndCycle(BoxFreeRoamType.BOX_000, 1));

            // At 119 seconds the box is neither claimable nor claimed; 2 more seconds make 121,
            // past the 120 needed.
            SyncTime(119);
            Assert.False(unlocker.CanBeClaim);
            Assert.False(Rewards.ClaimRewardFromUnlocker(unlocker));
            SyncTime(2);
            Assert.True(unlocker.CanBeClaim);

            // True asks for a doubled claim; three frames let the video finish and its result land
            // on the unlocker.
            Assert.True(unlocker.WatchVideo(true));
            Host.RunUntil(() => false, 3);
            Assert.True(unlocker.ShouldGiveDoubleQuantity);
            // Balances and the doubled box contents are read before the claim, so each balance
            // must grow by exactly the doubled amount.
            int soft = Amount("Soft"), hard = Amount("Hard"), points = Amount(ECDS2017Wallet.UPGRADE_POINT_POWER_CURRENCY_TOKEN) + Amount(ECDS2017Wallet.UPGRADE_POINT_HANDLING_CURRENCY_TOKEN) + Amount(ECDS2017Wallet.UPGRADE_POINT_BRAKE_CURRENCY_TOKEN);
            int soft2 = Holds<RewardItemSoftCurrency>(unlocker.Reward, true), hard2 = Holds<RewardItemHardCurrency>(unlocker.Reward, true), points2 = Holds<RewardItemUpgradePoint>(unlocker.Reward, true);
            Assert.True(Rewards.ClaimRewardFromUnlocker(unlocker));
            Assert.Equal(new[] { soft + soft2, hard + hard2, points + points2 }, new[] { Amount("Soft"), Amount("Hard"), Amount(ECDS2017Wallet.UPGRADE_POINT_POWER_CURRENCY_TOKEN) + Amount(ECDS2017Wallet.UPGRADE_POINT_HANDLING_CURRENCY_TOKEN) + Amount(ECDS2017Wallet.UPGRADE_POINT_BRAKE_CURRENCY_TOKEN) });
            // Two points after doubling means the box held a single upgrade point.
            Assert.Equal(2, points2);
            Assert.DoesNotContain(unlocker, Rewards.RewardUnlockerSlots);
        }

        /// <summary>
        /// The Hard price to open now follows the time left, a video takes its skip off the timer
        /// </summary>
        [Fact]
        public void ABoxOpensNowForHardPricedOnTheTimeLeftOrAVideoSkipsPartOfIt()
        {
            StartGame();
            SyncTime();
            // A box from the [20,30) range, whose first cycle timer is longer than 1800 seconds.
            var unlocker = PickUpAndUnlock(20, 30);
            int timer = unlocker.Reward.RequiredTime2UnlockInSeconds;
            Assert.Equal(Tweaks.GetTimerForBoxAndCycle((BoxFreeRoamType)unlocker.Reward.AnalyticsId, 1), timer);
            Assert.True(timer > 1800);
            // Advancing by timer minus 1800 leaves exactly 1800 seconds, which is priced at 5
            // Hard.
            SyncTime(timer - 1800);
            Assert.Equal(5u, unlocker.RequiredHardCurrency2Unlock);

            // False means the video skips time instead of doubling; 1800 left before and 1500
            // after means 300 seconds were skipped.
            Assert.True(unlocker.WatchVideo(false));
            Host.RunUntil(() => false, 3);
            Assert.Equal(1500, (int)unlocker.RealPendingTime.TotalSeconds);
            // After 1499 more seconds one second is left: still not claimable, and the price falls
            // to 1 Hard.
            SyncTime(1499);
            Assert.False(unlocker.CanBeClaim);
            Assert.Equal(1u, unlocker.RequiredHardCurrency2Unlock);

            // Paying 1 Hard from the starting 50 leaves 49 and makes the box claimable at once.
            Assert.True(unlocker.PayWithHardCurrency());
            Assert.Equal(49, Amount("Hard"));
            Assert.True(Rewards.ClaimRewardFromUnlocker(unlocker));
        }

        /// <summary>
        /// Without the tweaks a video skips all the time left
        /// </summary>
        [Fact]
        public void WithoutTweaksAVideoSkipsAllTheTimeLeft()
        {
            // Only these three addon configs are loaded, with no tweaks addon.
            var app = CreateApp(Resources.Load<GameLibrary.Core.Addons.Config.AddonConfig>("Addons/JsonStream"), Resources.Load<GameLibrary.Core.Addons.Config.AddonConfig>("Addons/Heyzap"), Resources.Load<GameLibrary.Core.Addons.Config.AddonConfig>("Addons/HeyzapRevenueAds"));
            RunUntilReady(app);
            app.RequestNewGame();
            // A hand-built unlocker with a 600 second soft currency reward that a skip video may
            // unlock.
            var unlocker = new RewardUnlocker();
            unlocker.SetRewardAndStartUnlock(new RewardItemRangeSoftCurrency { UnLockedWith = RewardItem.UnlockType.VIDEO_SKIP_TIME, RequiredTime2UnlockInSeconds = 600 }, System.DateTime.UtcNow);

            // With no tweaks to set the skip, one video alone makes the 600 second box claimable.
            Assert.True(unlocker.WatchVideo(false));
            Host.RunUntil(() => false, 3);
            Assert.True(unlocker.CanBeClaim);
        }

        /// <summary>
        /// A range reward gives its quantity times a multiplier from the min to the max, both drawn
        /// </summary>
        [Fact]
        public void ARangeRewardDrawsItsMultiplierUpToTheMax()
        {
            StartGame();
            // Forty unpadded claims of 50 with a 1..2 multiplier must give gains of exactly 50 and
            // 100, so the multiplier is a whole number and the max is reachable.
            var item = new RewardItemRangeSoftCurrency { Quantity = 50, MinMultiplier = 1, MaxMultiplier = 2 };
            var gains = new System.Collections.Generic.HashSet<int>();
            for (int i = 0; i < 40; ++i)
            {
                int soft = Amount("Soft");
                Assert.True(item.Claim(false));
                gains.Add(Amount("Soft") - soft);
            }
            Assert.Equal(new[] { 50, 100 }, gains.OrderBy(_gain => _gain));
        }

        /// <summary>
        /// A level's spawn point group may register while the rewards addon still initializes: it gets its boxes
        /// </summary>
        [Fact]
        public void ASpawnPointGroupRegisteredBeforeTheAddonInitializesGetsItsBoxes()
        {
            SpawnPointGroup group = null;
            StartGame(_configs =>
            {
                // One frame lets the addon start without finishing its initialization, which the
                // next line checks.
                Host.RunUntil(() => false, 1);
                Assert.False(Addon.IsInitialized);
                // The group, with spawn point ids 0 to 29, is created while the addon is still
                // initializing.
                group = new GameObject("SpawnPointGroup").AddComponent<SpawnPointGroup>();
                group.SpawnPoints = Enumerable.Range(0, 30).Select(_id =>
                {
                    var point = ScriptableObject.CreateInstance<SpawnPoint>();
                    point.Id = _id;
                    return point;
                }).ToArray();
            });
            // Every world box ends up as a RewardSpawnPoint under the group, so the group was
            // served after initialization finished.
            Assert.Equal(Rewards.WorldSpawnPointsWithRewards.Length, group.GetComponentsInChildren<RewardSpawnPoint>().Length);
        }

        [Fact]
        public void AGachaIsBoughtWithHardAndClaimedThenANewOneIsOffered()
        {
            StartGame();
            // The new game offers one gacha, the premium regular one, claimable for 50 Hard.
            var gacha = Rewards.GachaInventory.Single();
            Assert.Equal((int)BoxGachaType.PREMIUM_REGULAR, gacha.UserIdData);
            Assert.True(gacha.CanBeClaim && gacha.CanUseHardCurrency);
            Assert.Equal(50u, gacha.RequiredHardCurrency2Unlock);

            // The analytics component is built by hand with the price text "50" and the gacha's
            // box; clicking it logs the purchase.
            var fire = new GameObject("Buy").AddComponent<PurchaseGachaFireAnalytics>();
            fire.Currency = PriceType.HARD_CURRENCY;
            fire.CurrencyAmount = fire.gameObject.AddComponent<TextMeshProUGUI>();
            fire.CurrencyAmount.text = "50";
            fire.Reward = (RewardItemMisteryBox)gacha.Reward;
            var log = Log(fire.OnClick);
            Assert.Contains("[Amplitude] gacha_bought", log);

            // as the rewards window buys it
            int soft = Amount("Soft") + Holds<RewardItemSoftCurrency>(gacha.Reward), hard = Holds<RewardItemHardCurrency>(gacha.Reward);
            Assert.Equal(3, ((RewardItemMisteryBox)gacha.Reward).Quantity);
            // The spend comes first and the claim second, in the same order the rewards window
            // uses.
            Assert.True(Wallet.SpendOfCurrency("Hard", gacha.RequiredHardCurrency2Unlock));
            Assert.True(Rewards.ClaimGachaFromUnlocker(gacha));
            Assert.Equal(new[] { soft, hard }, new[] { Amount("Soft"), Amount("Hard") });
            // Claiming replaces the offered gacha with a new one.
            Assert.NotSame(gacha, Rewards.GachaInventory.Single());
        }

        /// <summary>
        /// What a box item is: its currency, its upgrade or its blueprint's car
        /// </summary>
        private static string Kind(RewardItem _item)
        {
            var blueprint = _item as RewardItemCarBlueprint;
            var points = _item as RewardItemUpgradePoint;
            // Blueprints are keyed by their car, upgrade points by their stat and everything else
            // by its class name, so that distinct kinds can be counted against the distinct item
            // types in the tables.
            return blueprint != null ? blueprint.Type.ToString() : points != null ? points.Type.ToString() : _item.GetType().Name;
        }

        /// <summary>
        /// The tables hold running totals: the gacha's first tier gives Soft seven times in ten, and every item of
        /// every box and gacha list is drawn, the last ones too (the stand-in's Random takes no seed and the game
        /// sets none: bounds far outside chance)
        /// </summary>
        [Fact]
        public void BoxAndGachaContentsFollowTheirOddsAndEveryItemIsDrawn()
        {
            StartGame();
            // The spawner is taken from the rewards config and called directly, outside the addon.
            var spawner = App.AddonConfigs.OfType<RewardBackendAddonConfig>().Single().SpawnManager;
            int softFirst = 0;
            var boxes = new System.Collections.Generic.HashSet<string>();
            var gachas = new System.Collections.Generic.HashSet<string>();
            for (int i = 0; i < 1000; ++i)
            {
                // Fresh user data on each pass makes every draw start empty, so each gacha and
                // world spawn is a new draw.
                var offered = new RewardAddonUserData();
                spawner.CheckAndCreateGacha(offered, System.DateTime.UtcNow);
                var gacha = ((RewardItemMisteryBox)offered.GachaInventory.Single().Reward).Rewards;
                // Counts how often the first item of the gacha is Soft.
                if (gacha[0] is RewardItemSoftCurrency)
                    softFirst++;
                gachas.UnionWith(gacha.Select(Kind));
                spawner.CheckAndCreateReward(offered);
                boxes.UnionWith(offered.WorldSpawnPointsWithRewards.SelectMany(_point => ((RewardItemMisteryBox)offered.GetWorldRewardForSpawnPoint(_point)).Rewards).Select(Kind));
            }
            // Of 1000 draws, about seven in ten should be Soft; 600 to 800 leaves wide room for
            // chance.
            Assert.InRange(softFirst, 600, 800);
            var boxItems = Tweaks.RewardClusters.SelectMany(_cluster => _cluster.Groups).SelectMany(_group => _group.Boxes).SelectMany(_box => _box.TierReward).SelectMany(_tier => _tier.RewardItems);
            // Every distinct item type in the box tables must have been drawn at least once; BRAKE
            // is also named on its own.
            Assert.Equal(boxItems.Select(_item => _item.Type).Distinct().Count(), boxes.Count);
            Assert.Contains(UpgradeType.BRAKE.ToString(), boxes);
            Assert.Equal(Tweaks.GachaBoxes.SelectMany(_gacha => _gacha.TierReward).SelectMany(_tier => _tier.RewardItems).Select(_item => _item.Type).Distinct().Count(), gachas.Count);
        }
    }
}
