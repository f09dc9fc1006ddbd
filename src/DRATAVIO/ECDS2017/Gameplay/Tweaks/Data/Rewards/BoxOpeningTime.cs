/*
 * Per-box opening timers, stored as one CycleData entry for each cycle number.
 */
using System.Collections.Generic;
using System.Linq;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Rewards
{
    [DataClass("ECDS 2017 - Runtime - Box Opening Time", 0)]
    public sealed class BoxOpeningTime : DataContainer
    {
        #region ATTR
        [Data("Box Id", 0, BoxFreeRoamType.INVALID)]
        public BoxFreeRoamType Id;
        [Child("Cycles", 0)]
        public List<CycleData> Cycles;
        #endregion
        
        #region METHODS
        public int GetTimerForCycle(int _cycleIndex)
        {
            // Looks up the entry by its Cycle value, not by list position, and uses the first
            // match. With no match, including when the Cycles list is empty, the timer is 86400.
            CycleData _data = this.Cycles.FirstOrDefault(_item => _item.Cycle == _cycleIndex);
            if(_data == null)
            {
                return 86400;
            }

            return _data.Timer;
        }
        #endregion
    }
}
