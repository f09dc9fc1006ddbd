/*
 * Heyzap's ads user data: it adds no fields to RevenueAdsAddonUserData, only its own DataClass
 * label.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Revenue.Ads.SaveGame.Data;

namespace GameLibrary.Revenue.Ads.Heyzap.SaveGame.Data
{
    [DataClass("Heyzap USER")]
    public sealed class HeyzapAddonUserData : RevenueAdsAddonUserData
    {
    }
}
