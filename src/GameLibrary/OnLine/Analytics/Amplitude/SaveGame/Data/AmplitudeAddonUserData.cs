/*
 * Amplitude's analytics user data: it adds no fields and keeps TotalSessions under its own
 * DataClass label.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.OnLine.Analytics.SaveGame.Data;

namespace GameLibrary.OnLine.Analytics.Amplitude.SaveGame.Data
{
    [DataClass("Amplitude USER")]
    public sealed class AmplitudeAddonUserData : AnalyticsAddonUserData
    {
    }
}
