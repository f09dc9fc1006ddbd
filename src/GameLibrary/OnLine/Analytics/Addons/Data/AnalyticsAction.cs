using System.Collections.Generic;
using GameLibrary.Core.App;
using GameLibrary.OnLine.Analytics.Addons.Interfaces;

namespace GameLibrary.OnLine.Analytics.Addons.Data
{
    /// <summary>
    /// A game event for the analytics: its name and its parameters, computed when it is sent
    /// </summary>
    public abstract class AnalyticsAction
    {
        protected AnalyticsAction()
        {
        }

        protected abstract string EventName { get; }

        protected abstract Dictionary<string, object> ComputeParams();

        /// <summary>
        /// Sends the event through every analytics addon of the app
        /// </summary>
        public void Send()
        {
            if (!GameApp.IsInstanceValid)
                return;
            var parameters = ComputeParams();
            foreach (var addon in GameApp.Instance.GetAddons<IAnalyticsAddon>())
                addon.SendEvent(EventName, parameters);
        }
    }
}
