/*
 * An addon that sends named analytics events and exposes the user's analytics data through
 * GetUserData.
 */
using System.Collections.Generic;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.OnLine.Analytics.SaveGame.Data;

namespace GameLibrary.OnLine.Analytics.Addons.Interfaces
{
    public interface IAnalyticsAddon : IAddon
    {
        void SendEvent(string _eventName);
        /// <summary>
        /// This overload also sends a dictionary of named parameters with the event.
        /// </summary>
        void SendEvent(string _eventName, Dictionary<string, object> _params);
        
        AnalyticsAddonUserData GetUserData();
    }
}
