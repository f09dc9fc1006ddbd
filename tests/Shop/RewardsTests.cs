/*
 * Exercises the rewards popup: empty slots on a new game, buying and opening gachas, and a
 * collected box that is unlocked with gold and claimed. StartRewards swaps in a rewards config
 * with its own spawner, gives the reward card prefab empty car data and waits for online time,
 * because the box timers depend on it. OpenRewards then opens B01 and gives its opener empty car
 * data. Assertions read both the rewards save data and the texts of the slot views, and the Gachas
 * property lets a test change what is offered next before a purchase.
 */
using System.Collections.Generic;
using System.Linq;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Rewards;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using GachaBox = DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Gachas.GachaBox;
using DRATAVIO.ECDS2017.UI.Windows;
using DRATAVIO.ECDS2017.UI.Windows.Components.B01_Rewards;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Config;
using GameLibrary.Gameplay.Rewards.Addons.Data;
using GameLibrary.Gameplay.Rewards.Addons.Data.Implementation;
using GameLibrary.Gameplay.Rewards.SaveGame.Data;
using GameLibrary.Gameplay.Tweaks.Addons;
using UnityEngine;
using Xunit;

namespace Tests.Shop
{
    public sealed class RewardsTests : ScreenTest
    {
        /// <summary>
        /// The game with the rewards addon on a spawner of its own (no world boxes) and the car data the reward cards show
        /// </summary>
        private RewardAddonUserData StartRewards()
        {
            // Passed to StartGame, where it replaces the shipped rewards config of the same type.
            var config = ScriptableObject.CreateInstance<RewardBackendAddonConfig>();
            config.SpawnManager = ScriptableObject.CreateInstance<ECDS2017RewardSpawner>();
            // Set on the prefab asset before the game starts, so the cards created from it carry
            // the empty car classes.
            var card = Resources.Load<GameObject>("UI/Rewards/RewardCarItem").GetComponent<RewardCarItemProxy>();
            card.AvailableCarClasses = ScriptableObject.CreateInstance<AvailableCarClasses>();
            StartGame(config);
            // the boxes' timers run on the online time
            var time = (GameLibrary.OnLine.Time.Addons.TimeManagerBackendAddon)m_app.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(GameLibrary.OnLine.Time.Addons.TimeManagerBackendAddon.ADDON_TOKEN);
            // Waits up to 20 seconds of real time for the time addon to receive the online time.
            Assert.True(Tests.Helpers.Frames.RunRealtime(() => time.HasReceivedTime, 20f), "no online time");
            return (RewardAddonUserData)m_app.UserMgr.GetCurrentUser.GetAddonData(RewardBackendAddon.ADDON_TOKEN);
        }

        private B01_RewardsWindowViewController OpenRewards()
        {
            Open(WindowId.B01_Rewards);
            Assert.Equal(WindowId.B01_Rewards, Popup);
            var view = View<B01_RewardsWindowViewController>();
            // Set after opening because the opener belongs to the live popup's view.
            view.RewardOpenerProxy.AvailableCars = ScriptableObject.CreateInstance<AvailableCars>();
            return view;
        }

        [Fact]
        public void J13_B01_on_a_new_game_lists_every_empty_slot()
        {
            var rewards = StartRewards();
            var view = OpenRewards();

            // An array of four nulls, so the new game must have exactly four inventory slots, all
            // empty.
            Assert.Equal(new RewardItem[4], rewards.RewardInventorySlots);
            // Likewise exactly three unlocker slots, all empty.
            Assert.Equal(new RewardUnlocker[3], rewards.RewardUnlockerSlots);
            var items = view.FreeRoamRewardItemList.ItemsParentPanel.GetComponentsInChildren<ECDS2017RewardItemProxy>();
            var unlockers = view.FreeRoamRewardUnlockerList.ItemsParentPanel.GetComponentsInChildren<ECDS2017RewardUnlockerProxy>();
            // One view per slot: the list shows empty slots rather than skipping them.
            Assert.Equal(4, items.Length);
            Assert.Equal(3, unlockers.Length);
            // an empty slot shows its empty label alone
            Assert.All(items, i => Assert.Equal(new[] { "Empty slot" }, Shown(i)));
            Assert.All(unlockers, u => Assert.Equal(new[] { "Drive to find crates" }, Shown(u)));
        }

        /// <summary>
        /// The texts a slot shows
        /// </summary>
        private static string[] Shown(Component _slot)
        {
            // GetComponentsInChildren without includeInactive skips inactive texts, so the result
            // is what the player sees, in hierarchy order.
            return _slot.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToArray();
        }

        [Fact]
        public void J25_A_gacha_bought_in_B01_is_opened_and_claimed()
        {
            var rewards = StartRewards();
            var gacha = rewards.GachaInventory.First();
            // Exactly the gacha's price is granted, so the purchase never depends on the starting
            // balance.
            Wallet.EarnOfCurrency("Hard", gacha.RequiredHardCurrency2Unlock);
            uint hard = uint.Parse(Wallet.GetDisplayQuantityOfCurrency("Hard"));
            var view = OpenRewards();
            Assert.Equal(gacha.RequiredHardCurrency2Unlock.ToString(), view.GachaPriceLabel.text);
            // The count includes inactive cards, so it can be compared after the preview is
            // rebuilt.
            int cards = view.GachaRewardListParent.GetComponentsInChildren<RewardCarItemProxy>(true).Length;
            Assert.True(cards > 0);

            // a special gacha previewing one reward is offered next
            var premium = Gachas.Single();
            // Single asserts that the tweaks offer exactly one gacha. The inserted special gacha
            // copies it but keeps only its first reward type, so the preview after the purchase
            // needs one card.
            Gachas.Insert(0, new GachaBox { Id = BoxGachaType.SPECIAL_GACHA_001, VisualId = premium.VisualId, TierReward = premium.TierReward, Types = premium.Types.Take(1).ToList() });

            Tap("GachaPurchaseButton");
            // The price is deducted from the balance read just before opening the popup.
            Assert.Equal((hard - gacha.RequiredHardCurrency2Unlock).ToString(), Wallet.GetDisplayQuantityOfCurrency("Hard"));
            Assert.True(view.RewardOpenerProxy.gameObject.activeSelf);
            Tap("TapToOpenGO");
            Tap("Continue");
            Assert.False(view.RewardOpenerProxy.gameObject.activeSelf);
            // The bought gacha leaves the inventory once its rewards are claimed.
            Assert.DoesNotContain(gacha, rewards.GachaInventory);
            // the next gacha's preview reuses the cards and hides those it does not need
            Assert.Equal(cards, view.GachaRewardListParent.GetComponentsInChildren<RewardCarItemProxy>(true).Length);
            Assert.Single(view.GachaRewardListParent.GetComponentsInChildren<RewardCarItemProxy>());
        }

        [Fact]
        public void J25_B01_opens_once_no_gacha_is_on_offer()
        {
            var rewards = StartRewards();
            Wallet.EarnOfCurrency("Hard", rewards.GachaInventory.Single().RequiredHardCurrency2Unlock);
            OpenRewards();
            // the last gacha on offer is bought
            Gachas.Clear();
            Tap("GachaPurchaseButton");
            Tap("TapToOpenGO");
            Tap("Continue");
            Assert.Empty(rewards.GachaInventory);
            Tap("Close");

            var view = OpenRewards();
            // Reopening the popup with no gacha on offer leaves the purchase button disabled.
            Assert.False(view.GachaPurchaseButton.interactable);
        }

        /// <summary>
        /// The gachas the tweaks offer
        /// </summary>
        private List<GachaBox> Gachas
        {
            get { return ((ECDS2017TweaksData)m_app.GetAddon<TweaksBackendAddon>(TweaksBackendAddon.ADDON_TOKEN).Data).GachaBoxes; }
        }

        [Fact]
        public void J24_A_collected_box_is_unlocked_paid_with_gold_and_claimed()
        {
            var rewards = StartRewards();
            // The box can be unlocked either by waiting 600 seconds or by paying hard currency,
            // and it holds 100 soft currency.
            var box = new RewardItemMisteryBox
            {
                UnLockedWith = RewardItem.UnlockType.TIME | RewardItem.UnlockType.HARD_CURRENCY,
                RequiredTime2UnlockInSeconds = 600,
                Rewards = new List<RewardItem> { new RewardItemSoftCurrency { Quantity = 100 } }
            };
            // Spawn point 999 first gets the box in the world, and the box is then moved from that
            // point into the inventory.
            Assert.True(rewards.AddWorldRewardForSpawnPoint(999, box));
            Assert.True(rewards.AddReward2InventoryFromWorld(999, box));
            Wallet.EarnOfCurrency("Hard", 100);
            uint hard = uint.Parse(Wallet.GetDisplayQuantityOfCurrency("Hard"));
            uint soft = uint.Parse(Wallet.GetDisplayQuantityOfCurrency("Soft"));
            var view = OpenRewards();
            // The free-roam button's counter reads "1" for the single collected box.
            Assert.Equal("1", view.ShowFreeRoamButton.GetComponent<RewardQueueCounter>().NotificationLabel.text);
            Assert.Equal(new[] { "Open now", "Unlock" }, Shown(view.FreeRoamRewardItemList.ItemsParentPanel.GetComponentsInChildren<ECDS2017RewardItemProxy>().Single(i => i.Item == box)));

            // Unlock moves the box into an unlocker slot, where it cannot be claimed until the
            // timer runs out or it is paid for.
            Tap("Unlock");
            var unlocker = rewards.RewardUnlockerSlots.Single(u => u != null);
            Assert.Same(box, unlocker.Reward);
            Assert.False(unlocker.CanBeClaim);
            // The price is read from the unlocker rather than fixed, so the test follows the
            // game's pricing.
            uint price = unlocker.RequiredHardCurrency2Unlock;
            var slot = view.FreeRoamRewardUnlockerList.ItemsParentPanel.GetComponentsInChildren<ECDS2017RewardUnlockerProxy>().Single(u => u.Item == unlocker);
            // While counting down, the slot shows its timer text, "Open now" and the price.
            Assert.Equal(new[] { slot.CountDownTimerLabel.text, "Open now", price.ToString() }, Shown(slot));
            Tap("PayHardCurrencyButton");
            Assert.True(unlocker.CanBeClaim);
            Assert.Equal(new[] { "Ready", "Claim rewards" }, Shown(slot));
            Assert.Equal((hard - price).ToString(), Wallet.GetDisplayQuantityOfCurrency("Hard"));

            Tap("ClaimReadyButton");
            Tap("TapToOpenGO");
            Tap("Continue");
            Assert.False(view.RewardOpenerProxy.gameObject.activeSelf);
            // Claiming grants the box's 100 soft currency.
            Assert.Equal((soft + 100).ToString(), Wallet.GetDisplayQuantityOfCurrency("Soft"));
            // After the claim every unlocker slot is empty again.
            Assert.All(rewards.RewardUnlockerSlots, u => Assert.Null(u));
        }
    }
}
