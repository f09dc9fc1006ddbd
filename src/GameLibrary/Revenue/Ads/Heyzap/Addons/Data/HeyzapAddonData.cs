using Core = GameLibrary.Core;
using AddonsData = GameLibrary.Core.Addons.Data;

namespace GameLibrary.Revenue.Ads.Heyzap.Addons.Data
{
    /// <summary>
    /// Game application data settings.
    /// </summary>
    [GameLibrary.Core.Data.Attributes.DataClass("Heyzap Addon Data")]
    public class HeyzapAddonData
        : AddonsData.AddonData
    {
    }
}
