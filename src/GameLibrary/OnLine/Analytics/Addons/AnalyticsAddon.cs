/*
 * Analytics addons share this base: it sends named events and counts sessions in each addon's user
 * data. InitializeImpl resumes once, then looks up its backend and subscribes to the app's
 * new-game and game-loaded events. The addon is marked initialized only when that backend was
 * found and is itself initialized. DeinitializedImpl removes both listeners and drops the backend,
 * so the two must stay paired. A new game or a successful load adds one to TotalSessions. The
 * static helper sends one event to every analytics addon registered on the app.
 */
using System.Collections;
using System.Collections.Generic;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.OnLine.Analytics.Addons.Config;
using GameLibrary.OnLine.Analytics.Addons.Interfaces;
using GameLibrary.OnLine.Analytics.SaveGame.Data;

namespace GameLibrary.OnLine.Analytics.Addons
{
    /// <summary>
    /// Base of the analytics addons: finds its backend and counts the user's sessions (each new or loaded game)
    /// </summary>
    public abstract class AnalyticsAddon : Addon, IAnalyticsAddon
    {
        public const string REVENUE_CONFIRMED_EVENT = "revenue_confirmed";

        protected BackendAddon m_backend;

        protected AnalyticsAddon(AnalyticsAddonConfig _config) : base(_config) { }

        public abstract void SendEvent(string _eventName);
        public abstract void SendEvent(string _eventName, Dictionary<string, object> _params);
        public abstract AnalyticsAddonUserData GetUserData();

        /// <summary>
        /// Reports a real-money purchase the store confirmed, through every analytics addon
        /// </summary>
        public static void RevenueConfirmedFireAnalytics(string _productName)
        {
            if (!GameApp.IsInstanceValid)
                return;
            // One dictionary instance is handed to every addon in turn, so each addon sees the
            // same parameters object.
            var parameters = new Dictionary<string, object> { { "product", _productName } };
            foreach (var addon in GameApp.Instance.GetAddons<IAnalyticsAddon>())
                addon.SendEvent(REVENUE_CONFIRMED_EVENT, parameters);
        }

        #region addon implementation

        protected override IEnumerator InitializeImpl(GameApp _theApp)
        {
            yield return null;
            m_backend = GetBackEndAddon() as BackendAddon;
            _theApp.OnGameNewEvent.AddListener(OnGameNewEventHandler);
            _theApp.OnGameLoadedEvent.AddListener(OnGameLoadedEventHandler);
            // The listeners stay subscribed even when this evaluates to false, so sessions are
            // still counted without a backend.
            IsInitialized = m_backend != null && m_backend.IsInitialized;
        }

        protected override void DeinitializedImpl()
        {
            // Skipped when the app instance is no longer valid, so shutdown does not reach into
            // it.
            if (GameApp.IsInstanceValid)
            {
                GameApp.Instance.OnGameLoadedEvent.RemoveListener(OnGameLoadedEventHandler);
                GameApp.Instance.OnGameNewEvent.RemoveListener(OnGameNewEventHandler);
            }
            m_backend = null;
        }

        #endregion

        #region event handlers

        private void OnGameNewEventHandler()
        {
            var data = GetUserData();
            // Subclasses may return null user data; then the session is simply not counted.
            if (data != null)
                data.TotalSessions += 1;
        }

        private void OnGameLoadedEventHandler(bool _success)
        {
            // A failed load counts no session; a successful one counts exactly like a new game.
            if (_success)
                OnGameNewEventHandler();
        }

        #endregion
    }
}
