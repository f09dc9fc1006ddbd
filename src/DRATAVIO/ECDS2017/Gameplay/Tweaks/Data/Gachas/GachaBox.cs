/*
 * Tuning for one gacha box: its id, its visual, its tiered reward lists, the price and timer for
 * opening it, and the item types shown as a preview.
 */
using System.Collections.Generic;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Gachas
{
    [DataClass("ECDS 2017 - Runtime - GachaBox", 0)]
    public sealed class GachaBox : DataContainer
    {
        #region ATTR
        [Data("id", 0, BoxGachaType.INVALID)]
        public BoxGachaType Id;

        [Data("visual_id", 0, VisualType.INVALID)]
        public VisualType VisualId;
        
        [Child("rewards", 0)]
        public List<GachaTierReward> TierReward;

        [Data("CurrencyType", 0, ItemType.INVALID)]
        public ItemType CurrencyType;

        /// <summary>
        /// Read from the data key "Amount" but exposed as Price. The value is in the currency named
        /// by CurrencyType.
        /// </summary>
        [Data("Amount", 0, 0)]
        public uint Price;
        
        [Data("Timer seconds", 0, 0)]
        public int TimerSeconds;

        [Child("reward preview", 0)]
        public List<ItemType> Types;
        #endregion
    }
}
