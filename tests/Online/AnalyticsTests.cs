/*
 * Checks the analytics addons. An action sent in the shipped app shows up in the log with its
 * parameters. The session count grows with each new or loaded game and survives a restart.
 */
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.App;
using GameLibrary.OnLine.Analytics.Addons.Data;
using GameLibrary.OnLine.Analytics.Addons.Interfaces;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.Online
{
    public class AnalyticsTests : PlayerTest
    {
        private sealed class ZoneAction : AnalyticsAction
        {
            protected override string EventName { get { return "zone_unlocked"; } }

            protected override Dictionary<string, object> ComputeParams()
            {
                return new Dictionary<string, object> { { "zone_id", 3 }, { "zone_name", "DOCKS" } };
            }
        }

        [Fact]
        public void AnActionSentInTheStartedAppIsLoggedWithItsProperties()
        {
            RunUntilReady(StartShippedApp());

            var log = Frames.Log(() => new ZoneAction().Send());

            // The expected form is the event name followed by the parameters as key=value pairs in
            // braces.
            Assert.Contains("[Amplitude] zone_unlocked {zone_id=3, zone_name=DOCKS}", log);
        }

        [Fact]
        public void EachNewOrLoadedGameCountsASessionThatIsSaved()
        {
            // The same three configs are reused after the restart, so the loaded save meets the
            // same addons.
            AddonConfig[] configs = { Resources.Load<AddonConfig>("Addons/JsonStream"), Resources.Load<AddonConfig>("Addons/Amplitude"), Resources.Load<AddonConfig>("Addons/AmplitudeAnalytics") };
            var app = CreateApp(configs);
            RunUntilReady(app);
            app.RequestNewGame();
            var analytics = app.GetAddons<IAnalyticsAddon>().Single();
            Assert.Equal(1, analytics.GetUserData().TotalSessions);
            // Saving before the restart lets the count of 1 carry over; loading then adds the
            // second session.
            app.RequestSaveGame();

            Restart();
            app = CreateApp(configs);
            RunUntilReady(app);
            LoadGame(app);
            Assert.Equal(2, app.GetAddons<IAnalyticsAddon>().Single().GetUserData().TotalSessions);
        }
    }
}
