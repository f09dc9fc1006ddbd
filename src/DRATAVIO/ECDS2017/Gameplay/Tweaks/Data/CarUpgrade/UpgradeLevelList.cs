/*
 * Typed list of UpgradeLevel entries for one upgrade type, which CarUpgradeRequirement indexes by
 * level. The three constructors only forward to DataContainerList: empty, filled from a sequence,
 * or with a starting capacity.
 */
using System.Collections.Generic;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Collections;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUpgrade
{
    [DataClass("ECDS 2017 - Runtime - Car Upgrade Level List", 0)]
    public sealed class UpgradeLevelList : DataContainerList<UpgradeLevel>
    {
        #region CONSTRUCTORS
        public UpgradeLevelList()
        {
        }
        public UpgradeLevelList(IEnumerable<UpgradeLevel> _collection)
            : base(_collection)
        {
        }
        public UpgradeLevelList(int _capacity)
            : base(_capacity)
        {
        }
        #endregion
    }
}
