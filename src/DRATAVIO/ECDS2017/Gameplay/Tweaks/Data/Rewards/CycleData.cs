/*
 * One cycle number paired with its timer. BoxOpeningTime finds entries by Cycle and returns their
 * Timer.
 */
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Rewards
{
    [DataClass("ECDS 2017 - Runtime - Cycle Data", 0)]
    public sealed class CycleData : DataContainer
    {
        #region ATTR
        [Data("Cycle", 0, 0)]
        public int Cycle;
        [Data("Timer", 0, 0)]
        public int Timer;
        #endregion
    }
}
