/*
 * Tests the online time addon against servers on the loopback address: an NTP responder and a
 * small HTTP server whose Date header gives the time. Config builds a time config with the given
 * server list, a 2-second timeout, no check delay and no auto tick. Sync attaches a listener to
 * the config's time-received event, asks for the server time, waits until an answer arrives, then
 * returns that answer's from-server flag and time. The tests cover server order and falling back
 * to the local clock, played time between syncs, nested pauses, and the reachability events raised
 * with the internet off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Core.App;
using GameLibrary.OnLine.Time.Addons;
using GameLibrary.OnLine.Time.Addons.Config;
using GameLibrary.OnLine.Time.SaveGame.Data;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.Online
{
    public class TimeTests : PlayerTest
    {
        /// <summary>
        /// Two fixed UTC instants years away from the current date, so an answer matching one of
        /// them can only have come from the server set to it.
        /// </summary>
        private static readonly DateTime T1 = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        private static readonly DateTime T2 = new DateTime(2031, 6, 7, 8, 9, 10, DateTimeKind.Utc);

        private static TimeManagerBackendAddon Addon(GameApp _app)
        {
            return _app.GetAddon<TimeManagerBackendAddon>(TimeManagerBackendAddon.ADDON_TOKEN);
        }

        /// <summary>
        /// Tests that call Sync themselves pass false for auto sync. Only the reachability test
        /// turns it on, with a 1-second interval.
        /// </summary>
        private static TimeManagerBackendAddonConfig Config(bool _autoSync, params ServerCFG[] _servers)
        {
            var config = ScriptableObject.CreateInstance<TimeManagerBackendAddonConfig>();
            config.ServerList = _servers.ToList();
            config.TimeoutInSeconds = 2f;
            config.CheckDelayInSeconds = 0f;
            config.AutoSyncTime = _autoSync;
            config.AutoSyncIntervalInSeconds = 1;
            config.AutoTickTime = false;
            return config;
        }

        private static ServerCFG Ntp()
        {
            // The NTP entry is reached through its fixed IP bytes. The HTTP entry carries the same
            // bytes, but its URL points at the loopback HTTP server.
            return new ServerCFG { ServerType = ServerCFG.ServerDataType.NTPFixedIP, URL = "127.0.0.1", IpData = new byte[] { 127, 0, 0, 1 } };
        }

        private static ServerCFG Http(LoopbackHttp _server)
        {
            return new ServerCFG { ServerType = ServerCFG.ServerDataType.HTTP, URL = _server.Url("/"), IpData = new byte[] { 127, 0, 0, 1 } };
        }

        private static void AssertClose(DateTime _expected, DateTime _actual)
        {
            // Allows under 2 seconds of difference, which absorbs the round trip and the frames
            // run while waiting. The message prints both times in the round-trip "o" format.
            Assert.True(Math.Abs((_expected - _actual).TotalSeconds) < 2, "expected " + _expected.ToString("o") + ", got " + _actual.ToString("o"));
        }

        /// <summary>
        /// Asks the servers for the time; what the sync gave: from a server, and the time
        /// </summary>
        private static KeyValuePair<bool, DateTime> Sync(TimeManagerBackendAddon _addon)
        {
            var received = new List<KeyValuePair<bool, DateTime>>();
            // The listener records every answer but only the first is returned. It is removed
            // afterwards, so later syncs in the same test do not append to this list.
            UnityEngine.Events.UnityAction<bool, DateTime> listener = (_fromServer, _time) => received.Add(new KeyValuePair<bool, DateTime>(_fromServer, _time));
            var config = (TimeManagerBackendAddonConfig)_addon.AddonConfig;
            config.OnTimeReceivedEvent.AddListener(listener);
            Assert.True(_addon.RequestServerTime());
            // Waits until the listener holds an answer; the message is shown if the wait gives up
            // first.
            Assert.True(Frames.RunRealtime(() => received.Count > 0), "the sync did not end");
            config.OnTimeReceivedEvent.RemoveListener(listener);
            return received[0];
        }

        [Fact]
        public void TheStartedAppTakesItsTimeFromTheLoopbackNtpServer()
        {
            // The responder is created before the app starts and disposed at the end of the block.
            using (new NtpResponder(T1))
            {
                var app = StartShippedApp();
                RunUntilReady(app);
                var addon = Addon(app);

                // The shipped app syncs on its own after starting; the test only waits for
                // HasReceivedTime.
                Assert.True(Frames.RunRealtime(() => addon.HasReceivedTime), "no time was received");
                AssertClose(T1, addon.LastReceivedServerTime);
            }
        }

        /// <summary>
        /// The servers are asked in order, the first answer wins, the local clock answers last (not from a
        /// server); an NTP and an HTTP server giving the same instant give the same time, whatever the local
        /// time zone
        /// </summary>
        [Fact]
        public void ServersAreAskedInOrderWithTheLocalClockLastAndBothKindsGiveUtc()
        {
            // TZ is set to a zone nine hours ahead of UTC and the cached zone data cleared so the
            // process uses it. If either server's time were read as local, the answer would be
            // hours off and AssertClose would fail.
            var zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            try
            {
                using (var http = new LoopbackHttp { DateHeader = T2 })
                {
                    // The NTP server is listed first and the HTTP server second; no NTP responder
                    // is running yet.
                    var app = CreateApp(Config(false, Ntp(), Http(http)));
                    RunUntilReady(app);
                    var addon = Addon(app);

                    // no NTP server: the HTTP one answers
                    var answer = Sync(addon);
                    Assert.True(answer.Key);
                    AssertClose(T2, answer.Value);

                    // With a responder up, the first listed server answers, so T1 wins over the
                    // HTTP server's T2.
                    using (new NtpResponder(T1))
                    {
                        answer = Sync(addon);
                        Assert.True(answer.Key);
                        AssertClose(T1, answer.Value);
                    }

                    // With both servers gone the local clock answers. The flag is false, the time
                    // is close to now, and HasReceivedTime stays true.
                    http.Dispose();
                    answer = Sync(addon);
                    Assert.False(answer.Key);
                    AssertClose(DateTime.UtcNow, answer.Value);
                    Assert.True(addon.HasReceivedTime);
                }
            }
            finally
            {
                // Restores the previous TZ; a null value removes the variable. The cache is
                // cleared again so later tests see the original zone.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void PlayedTimeAddsTheServerTimeBetweenSyncsAndNoneBeforeTheFirst()
        {
            // The Date header starts at the current time, so the first sync has no earlier server
            // time to add to.
            using (var http = new LoopbackHttp { DateHeader = DateTime.UtcNow })
            {
                // The JsonStream addon config is loaded with the time config; RequestNewGame then
                // creates the user whose addon data holds the played time.
                var app = CreateApp(Resources.Load<GameLibrary.Core.Addons.Config.AddonConfig>("Addons/JsonStream"), Config(false, Http(http)));
                RunUntilReady(app);
                app.RequestNewGame();
                var data = (TimeManagerAddonUserData)app.UserMgr.GetCurrentUser.GetAddonData(TimeManagerBackendAddon.ADDON_TOKEN);

                Sync(Addon(app));
                // Before the first sync there is no earlier server time, so the total stays within
                // 2 seconds of zero.
                Assert.InRange(data.TotalPlayedTime, -2, 2);
                // Moving the header one minute ahead puts the second sync's server time 60 s after
                // the first. The range 58 to 62 allows the 2-second slack either side.
                http.DateHeader = http.DateHeader.Value.AddMinutes(1);
                Sync(Addon(app));
                Assert.InRange(data.TotalPlayedTime, 58, 62);
            }
        }

        [Fact]
        public void PausesNestAndAForcedResumeEndsThem()
        {
            var app = CreateApp(Config(false, Ntp()));
            RunUntilReady(app);
            var addon = Addon(app);

            // Two pauses need two ordinary resumes: after the first resume timeScale stays 0, and
            // after the second it is 1. ResumeGame(true) ends both pending pauses at once.
            addon.PauseGame();
            addon.PauseGame();
            addon.ResumeGame(false);
            Assert.Equal(0f, UnityEngine.Time.timeScale);
            addon.ResumeGame(false);
            Assert.Equal(1f, UnityEngine.Time.timeScale);
            addon.PauseGame();
            addon.PauseGame();
            addon.ResumeGame(true);
            Assert.Equal(1f, UnityEngine.Time.timeScale);
        }

        [Fact]
        public void NoInternetRaisesNotReachableTwiceAtMostThenReachableWhenBack()
        {
            // Auto sync is on and no servers are listed; the two counters record how often each
            // reachability event fires.
            var config = Config(true);
            int notReachable = 0, reachable = 0;
            config.OnNoReachableOnlineTimeEvent.AddListener(() => notReachable++);
            config.OnReachableOnlineTimeEvent.AddListener(() => reachable++);
            // The finally block restores LAN reachability whatever the outcome, so later tests are
            // not left offline.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                var app = CreateApp(config);
                RunUntilReady(app);
                // Runs 150 frames of 0.05 s, which is 7.5 s of game time, with a condition that
                // never holds. Over that span not-reachable must fire exactly twice and reachable
                // never.
                Host.RunUntil(() => false, 150, 0.05f);
                Assert.Equal(2, notReachable);
                Assert.Equal(0, reachable);
                Assert.True(Addon(app).HasReceivedTime, "the local clock gives the time");

                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                // Waits up to 60 frames for the first reachable event and expects exactly one.
                Host.RunUntil(() => reachable > 0, 60, 0.05f);
                Assert.Equal(1, reachable);
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }
    }
}
