/*
 * A box that can appear in a free-roam group, listed under a Group's box probabilities. It holds
 * its id, a probability value, a visual id and its tiered rewards.
 */
using System.Collections.Generic;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Rewards
{
    [DataClass("ECDS 2017 - Runtime - FreeRoamBox", 0)]
    public sealed class FreeRoamBox : DataContainer
    {
        #region ATTR
        [Data("id", 0, BoxFreeRoamType.INVALID)]
        public BoxFreeRoamType Id;

        [Data("probability", 0, 0)]
        public int Probability;

        [Data("visual_id", 0, VisualType.INVALID)]
        public VisualType VisualId;
        
        [Child("rewards", 0)]
        public List<FreeRoamTierReward> TierReward;
        #endregion
    }
}
