/*
 * A spawn group within a cluster: its id, a quantity, a cooldown in seconds, a maximum box
 * probability, the boxes it can offer and its spawn points.
 */
using System.Collections.Generic;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Rewards
{
    [DataClass("ECDS 2017 - Runtime - Group", 0)]
    public sealed class Group : DataContainer
    {
        #region ATTR
        [Data("id", 0, GroupType.INVALID)]
        public GroupType Id;

        [Data("quantity", 0, 0)]
        public int Quantity;

        [Data("cooldown_seconds", 0, 0)]
        public int CooldownSeconds;

        [Data("Max Box Probability", 0, 0)]
        public int MaxBoxProbability;

        [Child("box probabilities", 0)]
        public List<FreeRoamBox> Boxes;

        /// <summary>
        /// Spawn points are kept as plain int values under a Child attribute, not as containers.
        /// </summary>
        [Child("spawn points", 0)]
        public List<int> SpawnPoints;
        #endregion
    }
}
