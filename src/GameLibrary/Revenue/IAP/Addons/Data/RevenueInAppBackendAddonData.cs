/*
 * AddonData subclass with no members, tagged as the data class for the in-app backend addon.
 */
using GameLibrary.Core.Addons.Data ;
using GameLibrary.Core.Data.Attributes ;

namespace GameLibrary.Revenue.IAP.Addons.Data
{
    [ DataClass( "InApp Backend Addon Data" ) ]
    public sealed class RevenueInAppBackendAddonData : AddonData
    {
    }
}
