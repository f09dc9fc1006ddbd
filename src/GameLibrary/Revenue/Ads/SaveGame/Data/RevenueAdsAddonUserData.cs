/*
 * Abstract base for the ads addon's per-user save data, holding one CryptedData<bool> flag that
 * marks the user as a payer.
 */
using GameLibrary.Core.Data.Attributes ;
using GameLibrary.Core.SaveGame.Data ;
using GameLibrary.Core.Utils ;
using UnityEngine ;

namespace GameLibrary.Revenue.Ads.SaveGame.Data
{
    [DataClass( "RevenueAds User" )]
    public abstract class RevenueAdsAddonUserData : AddonUserData
    {
        [Data( "User is Payer" )]
        public CryptedData<bool> UserIsPayer ;
    }
}
