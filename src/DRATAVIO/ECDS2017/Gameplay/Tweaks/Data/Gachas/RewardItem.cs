/*
 * One possible reward item in a gacha tier, with its probability and quantity. Unlike the
 * RewardItem in the Rewards namespace, it also carries a time in seconds.
 */
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Gachas
{
    [DataClass("ECDS 2017 - Runtime - Gacha RewardItem", 0)]
    public sealed class RewardItem : DataContainer
    {
        [Data("item_type", 0, ItemType.INVALID)]
        public ItemType Type;

        [Data("probability", 0, 0)]
        public int Probability;

        [Data("quantity", 0, 0)]
        public int Quantity;

        [Data("time", 0, 0)]
        public int TimeSeconds;
    }
}
