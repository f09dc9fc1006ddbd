/*
 * One reward tier of a gacha box: the tier id, a quantity, a maximum item probability and the
 * reward items the tier can hold. It mirrors FreeRoamTierReward, but uses the Gachas RewardItem
 * type.
 */
using System.Collections.Generic;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Gachas
{
    [DataClass("ECDS 2017 - Runtime - GachaTierReward", 0)]
    public sealed class GachaTierReward : DataContainer
    {
        #region ATTR
        [Data("tier_id", 0, TierType.INVALID)]
        public TierType TierId;

        [Data("quantity", 0, 0)]
        public int Quantity;

        [Data("Max Item Probability", 0, 0)]
        public int MaxItemProbability;

        [Child("reward items", 0)]
        public List<RewardItem> RewardItems;
        #endregion
    }
}
