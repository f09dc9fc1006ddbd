/*
 * A reward cluster: its id and the groups it contains, each group with its own boxes, cooldown and
 * spawn points.
 */
using System.Collections.Generic;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Rewards
{
    [DataClass("ECDS 2017 - Runtime - Cluster", 0)]
    public sealed class Cluster : DataContainer
    {
        [Data("id", 0, ClusterType.INVALID)]
        public ClusterType Id;

        [Child("groups", 0)]
        public List<Group> Groups;
    }
}
