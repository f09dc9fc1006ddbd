using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.SaveGame.Data;

namespace GameLibrary.OnLine.Analytics.SaveGame.Data
{
    [DataClass("Analytics USER")]
    public class AnalyticsAddonUserData : AddonUserData
    {
        /// <summary>The games this user started or loaded</summary>
        [Data("Total Sessions")]
        public double TotalSessions = 0;
    }
}
