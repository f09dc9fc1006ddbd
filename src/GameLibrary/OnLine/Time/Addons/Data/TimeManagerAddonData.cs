using System;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Data.Attributes;

namespace GameLibrary.OnLine.Time.Addons.Data
{
    [DataClass("Time Manager Addon Data")]
    public sealed class TimeManagerAddonData : AddonData
    {
        /// <summary>
        /// The last time a server gave; none yet is the time this data was made, so the first sync adds no
        /// played time from before it
        /// </summary>
        [Data("Last Server Time Stamp")]
        public DateTime LastServerTimeStamp = DateTime.UtcNow;
    }
}
