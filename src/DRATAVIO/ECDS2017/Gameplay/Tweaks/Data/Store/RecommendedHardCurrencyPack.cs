/*
 * Maps a range of required hard currency to two recommended packs.
 */
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Store
{
    [DataClass("ECDS 2017 - Runtime - Recommended Hard Currency Pack", 0)]
    public sealed class RecommendedHardCurrencyPack : DataContainer
    {
        [Data("Min Amount", 0, 0)]
        public uint MinAmount;

        [Data("Max Amount", 0, 0)]
        public uint MaxAmount;

        [Data("Pack 1", 0, 0)]
        public PackHardCurrencyType Pack1;

        [Data("Pack 2", 0, 0)]
        public PackHardCurrencyType Pack2;
        
        public bool IsRecommended(uint _requiredAmount)
        {
            // The range is half-open: with MinAmount 100 and MaxAmount 500, 100 and 499 match but
            // 500 does not. Equal bounds never match.
            return (_requiredAmount >= this.MinAmount && _requiredAmount < this.MaxAmount);
        }
    }
}
