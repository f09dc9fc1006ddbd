/*
 * Runs the shipped app through RulesTest.StartGame and checks the game it makes, the tweaks it
 * loads and the save it keeps. Each test starts the game, sometimes after changing the cloned
 * addon configs, and then reads the slot, the wallet or the tweaks. Some tests instead fire addon
 * events and read back, with PopupShown, the window the game manager opened. A save round trip
 * calls App.RequestSaveGame and then Restart before StartGame runs again, so the second start
 * finds Users.json in Application.persistentDataPath.
 */
using System;
using System.IO;
using System.Linq;
using DRATAVIO.ECDS2017.Audio.ManagerAudio;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Gameplay.Tweaks.Addons.Config;
using GameLibrary.OnLine.Time.Addons.Config;
using GameLibrary.Revenue.Ads.Addons.Config;
using GameLibrary.Revenue.IAP.Addons.Config;
using GameLibrary.Revenue.IAP.Addons.Data;
using GameLibrary.Core.UI.Windows.Database;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests.Rules
{
    /// <summary>
    /// The game manager, the tweaks and the save reconciled with them (J02, J04, J05, J06)
    /// </summary>
    public class GameTests : RulesTest
    {
        [Fact]
        public void TheStartMakesANewGameWithEveryCarAndZoneAndARestartLoadsIt()
        {
            StartGame();
            // INVALID short-circuits the && so GetCarData is never asked for it, and every other
            // car must be owned exactly when it is SC01_MAXI5; the zones below follow the same
            // pattern with CITY.
            foreach (CarType car in Enum.GetValues(typeof(CarType)))
                Assert.Equal(car == CarType.SC01_MAXI5, car != CarType.INVALID && Slot.GetCarData(car).Owned.StoredValue);
            foreach (ZoneType zone in Enum.GetValues(typeof(ZoneType)))
                Assert.Equal(zone == ZoneType.CITY, zone != ZoneType.INVALID && Slot.GetZoneData(zone).Owned.StoredValue);
            Assert.Equal(CarType.SC01_MAXI5, Slot.SelectedCarType);
            // The new game's opening balances, read through the wallet's display strings.
            Assert.Equal(new[] { 50, 1000 }, new[] { Amount("Hard"), Amount("Soft") });
            // Earning 5 and saving gives the restart a change to bring back: 1000 + 5 = 1005 after
            // the second StartGame.
            Wallet.EarnOfCurrency("Soft", 5);
            App.RequestSaveGame();

            Restart();
            StartGame();
            Assert.Equal(1005, Amount("Soft"));
            Assert.True(Slot.GetCarData(CarType.SC01_MAXI5).Owned.StoredValue);
        }

        [Fact]
        public void TheTweaksLoadFromAPasswordZip()
        {
            // A fresh name per run keeps this file from clashing with another run's file or one
            // left over from an earlier run.
            var name = "RulesTweaks" + Guid.NewGuid().ToString("N");
            // The file lies under Host.ResourcesPath with a .bytes extension, so
            // Resources.Load<TextAsset>(name) below finds it by its bare name.
            var zip = Path.Combine(Host.ResourcesPath, name + ".bytes");
            using (var stream = new ZipOutputStream(File.Create(zip)))
            {
                // The zip holds one entry, "data", with the shipped tweaks bytes; the password
                // must equal CompressionPassword set in the callback, or the tweaks addon cannot
                // read it.
                stream.Password = "balance";
                stream.PutNextEntry(new ZipEntry("data"));
                var bytes = Resources.Load<TextAsset>("Tweaks/ECDS2017Tweaks").bytes;
                stream.Write(bytes, 0, bytes.Length);
            }
            try
            {
                // The callback edits the cloned configs before the app runs, so the tweaks addon
                // reads the zip instead of the plain table.
                StartGame(_configs =>
                {
                    var tweaks = _configs.OfType<TweaksBackendAddonConfig>().Single();
                    tweaks.IsCompressed = true;
                    tweaks.CompressionPassword = "balance";
                    tweaks.TweaksData = Resources.Load<TextAsset>(name);
                });
                // Both values are read from the shipped tables, so they show the unzipped data
                // arrived whole.
                Assert.Equal(12, Tweaks.CarUnlockRequirements.Count);
                Assert.Equal(140, Slot.GetCarData(CarType.SC04_SUPERWASP).CurrentRank);
            }
            finally
            {
                // The finally block deletes the zip even when an assertion above throws.
                File.Delete(zip);
            }
        }

        /// <summary>
        /// What the rules read from the shipped tables: every car, stat and box they ask about is there,
        /// and every list the spawner draws from is cumulative up to its maximum
        /// </summary>
        [Fact]
        public void TheShippedTablesHoldWhatTheRulesRead()
        {
            StartGame();
            foreach (CarType car in Enum.GetValues(typeof(CarType)))
            {
                // INVALID has no row in the tables, so it is skipped.
                if (car == CarType.INVALID)
                    continue;
                Assert.NotNull(Tweaks.GetCarUnlockRequirement(car));
                Assert.NotEqual(ItemType.INVALID, Tweaks.GetBlueprintFromCarId(car));
                Assert.NotEqual(CarClassType.INVALID, Tweaks.GetCarClassFromCarId(car));
                // entry L is level L's setting (0..1 for the car's upgrader) and the cost of reaching it
                foreach (var stat in new[] { UpgradeType.POWER, UpgradeType.HANDLING, UpgradeType.BRAKE })
                {
                    int max = Tweaks.GetMaxCarStat(car, stat);
                    // The nested conditional picks the factor getter matching the stat, and at the
                    // stat's top level that factor must be exactly 1.
                    Assert.Equal(1f, stat == UpgradeType.POWER ? Tweaks.GetPowerFactor(car, max) : stat == UpgradeType.BRAKE ? Tweaks.GetBrakeFactor(car, max) : Tweaks.GetHandlingFactor(car, max));
                    // Levels 1 through max each need a non-empty requirement list; level 0 is not
                    // checked.
                    Assert.All(Enumerable.Range(1, max), _level => Assert.NotEmpty(Tweaks.GetUpgradeRequisitesForStatAndLevel(car, stat, _level).Requirements));
                }
            }
            var groups = Tweaks.RewardClusters.SelectMany(_cluster => _cluster.Groups).ToList();
            // Spawn points must be unique across all groups: for groups of 3 and 2 points the sum
            // is 5, and one shared point would make the distinct count 4.
            Assert.Equal(groups.Sum(_group => _group.SpawnPoints.Count), groups.SelectMany(_group => _group.SpawnPoints).Distinct().Count());
            foreach (var group in groups)
            {
                AssertCumulative(group.Boxes.Select(_box => _box.Probability), group.MaxBoxProbability);
                foreach (var box in group.Boxes)
                {
                    // Only the first cycle's timer is checked here.
                    Assert.NotEqual(86400, Tweaks.GetTimerForBoxAndCycle(box.Id, 1));
                    foreach (var tier in box.TierReward)
                        AssertCumulative(tier.RewardItems.Select(_item => _item.Probability), tier.MaxItemProbability);
                }
            }
            foreach (var tier in Tweaks.GachaBoxes.SelectMany(_gacha => _gacha.TierReward))
                AssertCumulative(tier.RewardItems.Select(_item => _item.Probability), tier.MaxItemProbability);
        }

        /// <summary>
        /// Passes when the running totals rise strictly and end on _max: 30,70,100 with max 100
        /// passes, while 30,30,100 or 30,70,90 fail. The message lists the values. An empty list
        /// makes Last() throw InvalidOperationException.
        /// </summary>
        private static void AssertCumulative(System.Collections.Generic.IEnumerable<int> _probabilities, int _max)
        {
            var list = _probabilities.ToList();
            Assert.True(list.Zip(list.Skip(1), (_a, _b) => _a < _b).All(_up => _up) && list.Last() == _max, string.Join(",", list) + " up to " + _max);
        }

        [Fact]
        public void TheGameManagerOpensTheWindowsOfShortCurrencyPurchasesNoInternetAndNoVideoAndMutes()
        {
            StartGame();
            // The true argument makes a shortfall open a window; the start holds 50 Hard, so
            // asking for 1000 opens B14.
            Wallet.HasOfCurrencyAtLeast("Hard", 1000, true);
            Assert.Equal(WindowId.B14_NotEnoughCurrency, PopupShown());
            // A blueprint or upgrade point shortfall opens the generic DialogPopup instead of B14.
            Wallet.HasOfCurrencyAtLeast(ECDS2017Wallet.GetBlueprintCurrencyName(CarType.SC02_SUPERLIGHT), 1, true);
            Assert.Equal(WindowId.DialogPopup, PopupShown());
            Wallet.HasOfCurrencyAtLeast(ECDS2017Wallet.UPGRADE_POINT_POWER_CURRENCY_TOKEN, 1, true);
            Assert.Equal(WindowId.DialogPopup, PopupShown());

            var inApp = App.AddonConfigs.OfType<RevenueInAppBackendAddonConfig>().Single();
            // A bare purchase item is enough for both events; the popup depends only on whether
            // the purchase failed or succeeded.
            var item = ScriptableObject.CreateInstance<DRATAVIO.ECDS2017.Gameplay.Revenue.TweakableCarPaintInAppPurchaseItem>();
            inApp.OnInAppPurchaseFailEvent.Invoke(item, PurchaseFailureReason.UserCancelled);
            Assert.Equal(WindowId.B17_PurchaseFail, PopupShown());
            inApp.OnInAppPurchaseSuccessEvent.Invoke(item);
            Assert.Equal(WindowId.B16_PurchaseSuccess, PopupShown());

            // PopupShown closes each popup it reads, so every check sees only the window opened by
            // the event just before it.
            App.AddonConfigs.OfType<TimeManagerBackendAddonConfig>().Single().OnNoReachableOnlineTimeEvent.Invoke();
            Assert.Equal(WindowId.DialogPopup, PopupShown());
            var ads = App.AddonConfigs.OfType<RevenueAdsAddonConfig>().Single();
            ads.OnIncentivizedAdNothing2ShowEvent.Invoke("rewarded");
            Assert.Equal(WindowId.DialogPopup, PopupShown());

            var audio = ManagerAudio.Instance;
            float volume;
            // Muting for a video drives the mixer's Vol_MUSIC to -100, and unmuting brings it back
            // above that.
            ads.OnVideoAdAudioMuteRequestEvent.Invoke(true, "video");
            Assert.True(audio.masterAudioMixer.GetFloat("Vol_MUSIC", out volume) && volume == -100f);
            ads.OnVideoAdAudioMuteRequestEvent.Invoke(false, "video");
            Assert.True(audio.masterAudioMixer.GetFloat("Vol_MUSIC", out volume) && volume > -100f);
        }

        [Fact]
        public void TheUserLoaderGivesEachCarItsStockColourAndSavesIt()
        {
            int ready = 0;
            // The listener is added inside the configure callback, before the app runs, so it
            // cannot miss the event; the count of 1 below means it was raised exactly once.
            StartGame(_configs => Loader.OnUserDataReadyEvent.AddListener(() => ready++));
            var car = Slot.GetCarData(CarType.SC05_SUPERTURISMO);
            Assert.Equal(8, car.OwnedColors.Count);
            // Of the 8 colours exactly one is owned, the one the loader gave as stock.
            Assert.Equal(new[] { true }, car.OwnedColors.Where(_owned => _owned.StoredValue).Select(_owned => _owned.StoredValue));
            // RED comes from the StockColor that StartGame gives every CarInfo.
            Assert.Equal(CarColorType.RED, car.SelectedCarColor);
            Assert.Equal(1, ready);
            // The loader also writes the choice to disk, not only to memory.
            Assert.Contains("\"Selected Color\": \"RED\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "Users.json")));
        }

        [Fact]
        public void AnEditedSavedValueIsReportedAsAHackerAndStillReadAsSaved()
        {
            StartGame();
            // Saving before Restart makes sure Users.json exists to be edited.
            App.RequestSaveGame();
            Restart();
            var path = Path.Combine(Application.persistentDataPath, "Users.json");
            var text = File.ReadAllText(path);
            // The soft balance of 1000 appears in the file as a stored value; Replace changes
            // every occurrence of that exact text to 999999.
            Assert.Contains("\"m_storedValue\": 1000,", text);
            File.WriteAllText(path, text.Replace("\"m_storedValue\": 1000,", "\"m_storedValue\": 999999,"));

            StartGame();
            int soft = 0;
            // Reading the balance runs inside Log, so the hacker event it raises is caught while
            // the value still reads as the saved 1000.
            var log = Log(() => soft = Amount("Soft"));
            Assert.Equal(1000, soft);
            Assert.Contains("[Amplitude] hacker", log);
        }
    }
}
