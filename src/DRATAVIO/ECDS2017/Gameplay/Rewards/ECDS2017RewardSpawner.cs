/*
 * Picks spawn prefabs and layered sprites for reward boxes by their visual type, and fills the
 * user's reward data with new world rewards and gacha boxes built from the tweaks data held by the
 * backend tweaks addon. CheckAndCreateReward walks every reward cluster and group, counts the
 * group's spawn points that already hold a reward, and fills each missing one with a free point, a
 * weighted-random box and a mystery box built from that box's tiers. Groups outside the initial
 * cluster then go on cooldown under a "cluster/group" key. CheckAndCreateGacha adds each gacha box
 * whose id is not yet in the inventory, and both paths share the DecideRewardItem overloads. Every
 * weighted roll takes the first entry whose Probability is at least the roll, so Probability acts
 * as a cumulative threshold in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
//
using UnityEngine;
//
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.Core.Addons.Interfaces;
//
using GameLibrary.Gameplay.Tweaks.Addons;
//
using GameLibrary.Gameplay.Rewards;
using GameLibrary.Gameplay.Rewards.Addons.Data;
using GameLibrary.Gameplay.Rewards.SaveGame.Data;
using GameLibrary.Gameplay.Rewards.Addons.Data.Implementation;
//
using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Rewards.Implementation;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Gachas;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Rewards;
//
using RewardItem = GameLibrary.Gameplay.Rewards.Addons.Data.RewardItem;
using FreeRoamRewardItem = DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Rewards.RewardItem;
using GachaRewardItem = DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Gachas.RewardItem;

namespace DRATAVIO.ECDS2017.Gameplay.Rewards
{
    /// <summary>
    /// Each colour has a base sprite and an array of top sprites that SelectSprite layers; only
    /// orange, blue, green and purple also have a spawn-point prefab.
    /// </summary>
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Rewards Spawner")]
    public sealed class ECDS2017RewardSpawner : RewardSpawner
    {
        public GameObject OrangeBoxSpawnPointPrefab;
        public Sprite OrangeBoxBaseSprite;
        public Sprite[] OrangeBoxTopSprite;

        public GameObject BlueBoxSpawnPointPrefab;
        public Sprite BlueBoxBaseSprite;
        public Sprite[] BlueBoxTopSprite;

        public GameObject GreenBoxSpawnPointPrefab;
        public Sprite GreenBoxBaseSprite;
        public Sprite[] GreenBoxTopSprite;

        public GameObject PurpleBoxSpawnPointPrefab;
        public Sprite PurpleBoxBaseSprite;
        public Sprite[] PurpleBoxTopSprite;

        public Sprite CopperBoxBaseSprite;
        public Sprite[] CopperBoxTopSprite;

        /// <summary>
        /// Used only to find the car picture shown on a blue box; when it is unset, blue boxes show
        /// no car.
        /// </summary>
        public AvailableCars AvailableCars;


        #region RewardSpawner Override

        public override GameObject SelectPrefab(RewardItem _rewardItem)
        {
            // VisualRepresentation is stored as an int and cast back here; COPPER_BOX and any
            // unlisted value fall through to null, so a copper box has sprites but no prefab.
            switch ((VisualType)_rewardItem.VisualRepresentation)
            {
                case VisualType.ORANGE_BOX: return OrangeBoxSpawnPointPrefab;
                case VisualType.BLUE_BOX: return BlueBoxSpawnPointPrefab;
                case VisualType.GREEN_BOX: return GreenBoxSpawnPointPrefab;
                case VisualType.PURPLE_BOX: return PurpleBoxSpawnPointPrefab;
            }

            return null;
        }

        /// <summary>
        /// The result is the base sprite at index 0, a middle slot at index 1 and then the top
        /// sprites, e.g. a blue box with a known car and 3 top sprites gives [base, car, top0,
        /// top1, top2]; an unlisted visual type gives an empty array.
        /// </summary>
        public override Sprite[] SelectSprite(RewardItem _rewardItem)
        {
            var spriteList = new List<Sprite>();

            switch ((VisualType)_rewardItem.VisualRepresentation)
            {
                case VisualType.ORANGE_BOX:
                    spriteList.Add(OrangeBoxBaseSprite);
                    spriteList.Add(null);
                    spriteList.AddRange(OrangeBoxTopSprite);
                    break;
                case VisualType.BLUE_BOX:
                    {
                        spriteList.Add(BlueBoxBaseSprite);

                        // Only the first car blueprint among the box's rewards chooses the
                        // picture.
                        var blueprint = (_rewardItem as RewardItemMisteryBox).Rewards.FirstOrDefault((_item) => _item is RewardItemCarBlueprint);

                        if (blueprint != null)
                        {
                            var sprite = GetSpriteForCarBlueprint((blueprint as RewardItemCarBlueprint).Type);

                            if (sprite != null)
                            {
                                spriteList.Add(sprite);
                            }
                        }

                        // no car sprite: slot 1 stays empty, as in the other boxes
                        if (spriteList.Count == 1)
                        {
                            spriteList.Add(null);
                        }

                        spriteList.AddRange(BlueBoxTopSprite);
                    }
                    break;
                case VisualType.GREEN_BOX:
                    spriteList.Add(GreenBoxBaseSprite);
                    spriteList.Add(null);
                    spriteList.AddRange(GreenBoxTopSprite);
                    break;
                case VisualType.PURPLE_BOX:
                    spriteList.Add(PurpleBoxBaseSprite);
                    spriteList.Add(null);
                    spriteList.AddRange(PurpleBoxTopSprite);
                    break;
                case VisualType.COPPER_BOX:
                    spriteList.Add(CopperBoxBaseSprite);
                    spriteList.Add(null);
                    spriteList.AddRange(CopperBoxTopSprite);
                    break;
                default: spriteList.Clear(); break;
            }

            return spriteList.ToArray();
        }

        /// <summary>
        /// Returns the ids of the gacha boxes added by this call, or an empty array when the tweaks
        /// addon is missing; repeated calls add nothing for boxes already in the inventory.
        /// </summary>
        public override int[] CheckAndCreateGacha(RewardAddonUserData _userAddonData, DateTime _currentTime)
        {
            var spawnedItems = new List<int>();

            var addon = GameApp.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;

            if (addon == null)
            {
                return spawnedItems.ToArray();
            }

            var tweaks = addon.Data as ECDS2017TweaksData;
            var currentGachas = _userAddonData.GachaInventory;
            var rewardGachas = tweaks.GachaBoxes;

            foreach (var box in rewardGachas)
            {
                var id = (int)box.Id;
                // A box counts as owned when an inventory entry's UserIdData equals the box id.
                var foundGacha = currentGachas.FirstOrDefault((_item) => _item.UserIdData == id);

                if (foundGacha != null)
                {
                    continue;
                }

                var rewardItem = DecideRewardItem(tweaks, box);

                _userAddonData.AddGachaToInventory(id, rewardItem, _currentTime);

                spawnedItems.Add(id);
            }

            return spawnedItems.ToArray();
        }

        /// <summary>
        /// Clusters and groups are searched in tweaks order, so a spawn point listed in several
        /// groups resolves to the first one found; a missing addon, missing tweaks or an unknown
        /// point gives false with both outputs INVALID.
        /// </summary>
        public static bool FindClusterAndGroup4SpawnPoint(int _spawnPointId, out ClusterType _clusterId, out GroupType _groupId)
        {
            var addon = GameApp.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;

            if (addon != null)
            {
                var tweaks = addon.Data as ECDS2017TweaksData;

                if (tweaks != null)
                {
                    var clusters = tweaks.RewardClusters;

                    foreach (var freeRoamCluster in clusters)
                    {
                        foreach (var group in freeRoamCluster.Groups)
                        {
                            if (group.SpawnPoints.Contains(_spawnPointId))
                            {
                                _clusterId = freeRoamCluster.Id;
                                _groupId = group.Id;

                                return true;
                            }
                        }
                    }
                }
            }

            //Fail
            _clusterId = ClusterType.INVALID;
            _groupId = GroupType.INVALID;

            return false;
        }

        /// <summary>
        /// Returns the spawn point ids that received a new reward in this call; a missing tweaks
        /// addon gives an empty array.
        /// </summary>
        public override int[] CheckAndCreateReward(RewardAddonUserData _userAddonData)
        {
            var spawnedItems = new List<int>();

            var addon = GameApp.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;

            if (addon == null)
            {
                return spawnedItems.ToArray();
            }

            var tweaks = (ECDS2017TweaksData)addon.Data;
            var currentWorld = _userAddonData.WorldSpawnPointsWithRewards;
            var rewardClusters = tweaks.RewardClusters;

            foreach (var cluster in rewardClusters)
            {
                // The initial cluster spawns once per user: the flag is set before its groups run,
                // so it is skipped on later calls even if nothing spawned.
                if (cluster.Id == ClusterType.CLUSTER_INITIAL)
                {
                    if (_userAddonData.FirstSpawnIsDone == true)
                    {
                        continue;
                    }
                    else
                    {
                        _userAddonData.FirstSpawnIsDone = true;
                    }
                }

                foreach (var group in cluster.Groups)
                {
                    // Initial-cluster groups ignore cooldowns; other groups are skipped while
                    // their cooldown is above zero.
                    if ((cluster.Id != ClusterType.CLUSTER_INITIAL) && _userAddonData.GetCooldown(GetCooldownKey(cluster.Id, group.Id)) > 0)
                    {
                        continue;
                    }

                    // Only points of this group that already hold a world reward count, e.g.
                    // Quantity 3 with 1 occupied point gives 2 attempts, and a zero or negative
                    // result makes no attempt.
                    var alreadySpawnedPoints = currentWorld.Intersect(group.SpawnPoints).ToList();
                    var toBeSpawned = group.Quantity - alreadySpawnedPoints.Count();

                    var hasSpawned = false;


                    for (int box = 0; box < toBeSpawned; ++box)
                    {
                        // An attempt that finds no free point or draws no box is skipped, not
                        // retried, so a group can end with fewer than Quantity rewards.
                        var spawnPointId = DecideSpawnPoint(group, alreadySpawnedPoints.ToArray());

                        if (spawnPointId == -1)
                        {
                            continue;
                        }

                        // Returns null when the roll is above every box's Probability.
                        var freeRoamBox = DecideBox2Spawn(group);

                        if (freeRoamBox != null)
                        {
                            var rewardItem = DecideRewardItem(tweaks, freeRoamBox);

                            if (_userAddonData.AddWorldRewardForSpawnPoint(spawnPointId, rewardItem))
                            {
                                spawnedItems.Add(spawnPointId);

                                rewardItem.SpawnPointId = spawnPointId;

                                hasSpawned = true;

                                // Adding the point here keeps the next attempt in this loop from
                                // picking it again.
                                alreadySpawnedPoints.Add(spawnPointId);
                            }
                            else
                            {
                                //not added to world?
                            }
                        }
                    }

                    //Add Cooldown to all boxes from the same groupId
                    if (hasSpawned && (cluster.Id != ClusterType.CLUSTER_INITIAL))
                    {
                        _userAddonData.SetCooldown(GetCooldownKey(cluster.Id, group.Id), group.CooldownSeconds);
                    }
                }
            }

            return spawnedItems.ToArray();
        }

        /// <summary>
        /// Enum values format as their names, giving keys such as "CLUSTER_INITIAL/...";
        /// GetCooldown and SetCooldown use this same key for a group.
        /// </summary>
        private static string GetCooldownKey(ClusterType _clusterId, GroupType _groupId)
        {
            return string.Format("{0}/{1}", _clusterId, _groupId);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns null when AvailableCars is unset, the car is not listed, or it has no sprite;
        /// the blue box then keeps an empty middle slot.
        /// </summary>
        private Sprite GetSpriteForCarBlueprint(CarType _carId)
        {
            Sprite result = null;

            if (AvailableCars != null)
            {
                var info = AvailableCars.Cars.FirstOrDefault((_item) => _item.CarType == _carId);

                if (info == null)
                {
                    //Can't find the car! (AvailableCars 2 Small?)
                }
                else
                {
                    if (info.CarSprite != null)
                    {
                        result = info.CarSprite;
                    }
                    else
                    {
                        //No sprite
                    }
                }
            }
            else
            {
                //no AvailableCars for sprites
            }

            return result;
        }

        /// <summary>
        /// The integer Random.Range excludes its upper bound, so the +1 makes MaxBoxProbability
        /// reachable, e.g. a max of 100 rolls 0..100, and boxes at 60 and 100 take rolls 0..60 and
        /// 61..100.
        /// </summary>
        private static FreeRoamBox DecideBox2Spawn(Group _group)
        {
            var randomNumber = UnityEngine.Random.Range(0, _group.MaxBoxProbability + 1);

            return _group.Boxes.FirstOrDefault((_item) => randomNumber <= _item.Probability);
        }

        /// <summary>
        /// Returns a uniformly random point of the group that is not in _currentPoints, or -1 when
        /// none is free.
        /// </summary>
        private static int DecideSpawnPoint(Group _group, int[] _currentPoints)
        {
            //No more points available?
            if (_group.SpawnPoints.Count() < _currentPoints.Length)
            {
                return -1;
            }

            //Only not used points
            var freeItems = _group.SpawnPoints.Where((_item) => (_currentPoints.Contains(_item) == false)).ToArray();

            if (freeItems.Length <= 0)
            {
                return -1;
            }

            // The integer Random.Range excludes its upper bound, so the index is always within
            // freeItems.
            var pickedIndex = UnityEngine.Random.Range(0, freeItems.Length);

            return freeItems[pickedIndex];
        }

        /// <summary>
        /// Each tier is rolled Quantity times, one reward per roll, so the same entry can appear
        /// more than once; any item type other than the two currencies and three upgrades is
        /// treated as a blueprint and mapped to a car through the tweaks data.
        /// </summary>
        private RewardItem DecideRewardItem(ECDS2017TweaksData _data, FreeRoamBox _box)
        {
            var items = new List<RewardItem>();

            foreach (var tier in _box.TierReward)
            {
                for (int i = 0; i < tier.Quantity; ++i)
                {
                    var rewardItem = ChooseReward(tier);

                    switch (rewardItem.Type)
                    {
                        case ItemType.SOFT_CURRENCY: items.Add(new RewardItemSoftCurrency() { Quantity = (uint)rewardItem.Quantity }); break;
                        case ItemType.HARD_CURRENCY: items.Add(new RewardItemHardCurrency() { Quantity = (uint)rewardItem.Quantity }); break;
                        case ItemType.UPGRADE_POWER:
                        case ItemType.UPGRADE_CONTROL:
                        case ItemType.UPGRADE_BRAKE:
                            items.Add(new RewardItemUpgradePoint()
                            {
                                Quantity = (uint)rewardItem.Quantity,
                                Type = GetUpgradeTypeFromItemType(rewardItem.Type)
                            });
                            break;
                        default:
                            items.Add(new RewardItemCarBlueprint()
                            {
                                Quantity = (uint)rewardItem.Quantity,
                                Type = GetCarIdFromBlueprint(_data, rewardItem.Type)
                            });
                            break;
                    }
                }
            }

            // A timer above zero also allows unlocking by time or by a video that skips the timer.
            var requiredTime2Unlock = GetUnlockTime4Box(_data, _box.Id);

            return new RewardItemMisteryBox()
            {
                AnalyticsId = (int)_box.Id,
                VisualRepresentation = (int)_box.VisualId,
                RequiredTime2UnlockInSeconds = requiredTime2Unlock,
                UnLockedWith = GetUnlockWith(requiredTime2Unlock > 0),
                Rewards = items
            };
        }

        /// <summary>
        /// Built like the free-roam box, but the timer comes straight from the gacha box and the
        /// box is bought with its one currency at its Price.
        /// </summary>
        private RewardItem DecideRewardItem(ECDS2017TweaksData _data, GachaBox _box)
        {
            var items = new List<RewardItem>();

            foreach (var tier in _box.TierReward)
            {
                for (int i = 0; i < tier.Quantity; ++i)
                {
                    var rewardItem = ChooseReward(tier);

                    switch (rewardItem.Type)
                    {
                        case ItemType.SOFT_CURRENCY: items.Add(new RewardItemSoftCurrency() { Quantity = (uint)rewardItem.Quantity }); break;
                        case ItemType.HARD_CURRENCY: items.Add(new RewardItemHardCurrency() { Quantity = (uint)rewardItem.Quantity }); break;
                        case ItemType.UPGRADE_POWER:
                        case ItemType.UPGRADE_CONTROL:
                        case ItemType.UPGRADE_BRAKE:
                            items.Add(new RewardItemUpgradePoint()
                            {
                                Quantity = (uint)rewardItem.Quantity,
                                Type = GetUpgradeTypeFromItemType(rewardItem.Type)
                            });
                            break;
                        default:
                            items.Add(new RewardItemCarBlueprint()
                            {
                                Quantity = (uint)rewardItem.Quantity,
                                Type = GetCarIdFromBlueprint(_data, rewardItem.Type)
                            });
                            break;
                    }
                }
            }

            var reward = new RewardItemMisteryBox()
            {
                AnalyticsId = (int)_box.Id,
                VisualRepresentation = (int)_box.VisualId,
                RequiredTime2UnlockInSeconds = _box.TimerSeconds,
                UnLockedWith = GetGachaUnlockWith(_box.CurrencyType),
                Rewards = items
            };

            // The currency not used for this box gets uint.MaxValue as its required amount;
            // GetGachaUnlockWith always returns one of these two flags, so one branch always runs.
            if ((reward.UnLockedWith & RewardItem.UnlockType.SOFT_CURRENCY) != 0)
            {
                reward.RequiredSoftCurrency2Unlock = _box.Price;
                reward.RequiredHardCurrency2Unlock = uint.MaxValue;
            }
            else if ((reward.UnLockedWith & RewardItem.UnlockType.HARD_CURRENCY) != 0)
            {
                reward.RequiredSoftCurrency2Unlock = uint.MaxValue;
                reward.RequiredHardCurrency2Unlock = _box.Price;
            }

            return reward;
        }

        /// <summary>
        /// Same inclusive weighted roll as DecideBox2Spawn, applied to a tier's items; null when
        /// the roll is above every item's Probability.
        /// </summary>
        private static FreeRoamRewardItem ChooseReward(FreeRoamTierReward _tier)
        {
            var randomNumber = UnityEngine.Random.Range(0, _tier.MaxItemProbability + 1);

            return _tier.RewardItems.FirstOrDefault((_item) => randomNumber <= _item.Probability);
        }

        private static GachaRewardItem ChooseReward(GachaTierReward _tier)
        {
            var randomNumber = UnityEngine.Random.Range(0, _tier.MaxItemProbability + 1);

            return _tier.RewardItems.FirstOrDefault((_item) => randomNumber <= _item.Probability);
        }

        private static int GetUnlockTime4Box(ECDS2017TweaksData _data, BoxFreeRoamType _boxId)
        {
            // The timer is always read for cycle 1.
            return _data.GetTimerForBoxAndCycle(_boxId, 1);
        }

        private static RewardItem.UnlockType GetUnlockWith(bool _useTime)
        {
            // Hard currency and the video double-reward option are always offered.
            RewardItem.UnlockType options = RewardItem.UnlockType.HARD_CURRENCY | RewardItem.UnlockType.VIDEO_DOUBLE_MULTIPLIER;

            if (_useTime)
            {
                options |= RewardItem.UnlockType.TIME | RewardItem.UnlockType.VIDEO_SKIP_TIME;
            }

            return options;
        }

        private static RewardItem.UnlockType GetGachaUnlockWith(ItemType _currencyType)
        {
            // Any currency type other than SOFT_CURRENCY, not just HARD_CURRENCY, gives a
            // hard-currency unlock.
            return (_currencyType == ItemType.SOFT_CURRENCY) ? RewardItem.UnlockType.SOFT_CURRENCY : RewardItem.UnlockType.HARD_CURRENCY;
        }

        private static UpgradeType GetUpgradeTypeFromItemType(ItemType _upgradeType)
        {
            switch (_upgradeType)
            {
                case ItemType.UPGRADE_POWER:
                    return UpgradeType.POWER;

                case ItemType.UPGRADE_CONTROL:
                    // The control upgrade is credited as HANDLING.
                    return UpgradeType.HANDLING;

                case ItemType.UPGRADE_BRAKE:
                    return UpgradeType.BRAKE;

                default:
                    return UpgradeType.INVALID;
            }
        }

        private static CarType GetCarIdFromBlueprint(ECDS2017TweaksData _data, ItemType _blueprintId)
        {
            return _data.GetCarIdFromBlueprint(_blueprintId);
        }

        #endregion
    }
}
