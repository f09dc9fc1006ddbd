/*
 * Tracks how long a time-limited in-app offer stays open for the current user, using the purchase
 * add-on's saved user data, which it reads when the component is enabled; the offer counts as
 * claimable only while that time is positive.
 */
using System;
using DRATAVIO.ECDS2017.Gameplay.Revenue;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.Revenue.IAP.Addons;
using GameLibrary.Revenue.IAP.SaveGame.Data;

namespace DRATAVIO.ECDS2017.UI.Components
{
    public class EntryPointStarterPack : EntryPointOffer
    {
        //====
        private GameLibrary.Revenue.IAP.SaveGame.Data.RevenueInAppAddonUserData m_theData;
        //++++
        protected override bool CanBeClaim
        {
            // A remaining time of exactly zero, or anything negative, makes the offer unclaimable.
            get { return PendingTime.TotalSeconds > 0d; }
        }

        protected override void OnEnable()
        {
            if (Singleton<GameLibrary.Core.App.GameApp>.IsInstanceValid)
            {
                GameLibrary.Core.SaveGame.Data.UserData _user = Singleton<GameLibrary.Core.App.GameApp>.Instance.UserMgr.GetCurrentUser;

                if (_user != null)
                {
                    // Stays null when the app or user is missing, or when the add-on data is of
                    // another type.
                    m_theData = _user.GetAddonData(RevenueInAppBackendAddon.ADDON_TOKEN) as GameLibrary.Revenue.IAP.SaveGame.Data.RevenueInAppAddonUserData;
                }
            }

            base.OnEnable();
        }

        protected override TimeSpan ComputePendingTime()
        {
            if (m_theData != null)
            {
                // Negative once the offer's end has passed, e.g. an end 90 seconds ago gives
                // -00:01:30.
                return m_theData.GetLimitedTimeOffer(Product) - DateTime.UtcNow;
            }

            // With no user data, MaxValue is returned, so a pending time taken from this value
            // stays positive.
            return TimeSpan.MaxValue;
        }
    }
}
