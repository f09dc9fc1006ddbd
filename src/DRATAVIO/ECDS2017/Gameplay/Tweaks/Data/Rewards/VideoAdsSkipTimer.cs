/*
 * Two second counts for reward timers: a pending time and the number of seconds that viewing an ad
 * skips.
 */
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Rewards
{
    [DataClass("ECDS 2017 - Runtime - Ads Skip Timers", 0)]
    public sealed class VideoAdsSkipTimer : DataContainer
    {
        #region ATTR
        [Data("Pending Seconds", 0, 0)]
        public int PendingSeconds;
        [Data("View Ad will Skip Seconds", 0, 0)]
        public int ViewAdWillSkipSeconds;
        #endregion
    }
}
