/*
 * Tests the downloader addon against a LoopbackHttp server. It covers caching within the app and
 * across restarts by cache type, hash checks, forced downloads, and the cap on concurrent requests
 * with cancelling of queued ones. server.Requests counts what really reached the network, so each
 * test reads caching off that number.
 */
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Core.App;
using GameLibrary.OnLine.Downloader;
using GameLibrary.OnLine.Downloader.Addons;
using GameLibrary.OnLine.Downloader.Addons.Config;
using GameLibrary.OnLine.Downloader.Enums;
using GameLibrary.OnLine.Downloader.Handlers;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.Online
{
    public class DownloaderTests : PlayerTest
    {
        private const string CONTENT_MD5 = "cf275be45a385bbd6adf00aa6d2edbef"; // of "content of /a.txt"

        /// <summary>
        /// Collects every handle the downloader reports ready, whatever its final state; cancelled
        /// downloads are reported too.
        /// </summary>
        private sealed class Notify : IDownloadNotify
        {
            public readonly List<BaseDownloadHandle> Ready = new List<BaseDownloadHandle>();
            public string DownloadKey { get { return "test"; } }
            public void DownloadReady(BaseDownloadHandle _handle) { Ready.Add(_handle); }
        }

        /// <summary>
        /// xUnit makes a new test class instance per test, so this list starts empty each time.
        /// </summary>
        private readonly Notify m_notify = new Notify();

        /// <summary>
        /// Builds an app holding only a downloader, set up with the given cache type and request
        /// limit.
        /// </summary>
        private static DownloaderBackendAddon StartDownloader(DownloadCacheType _cache, int _concurrent = 2)
        {
            var config = ScriptableObject.CreateInstance<DownloaderBackendAddonConfig>();
            config.CacheType = _cache;
            config.MaxConcurrentRequests = _concurrent;
            var app = CreateApp(config);
            RunUntilReady(app);
            return app.GetAddon<DownloaderBackendAddon>(DownloaderBackendAddon.ADDON_TOKEN);
        }

        /// <summary>
        /// Queues a download and runs frames until it is notified
        /// </summary>
        private BaseDownloadHandle Download(DownloaderBackendAddon _addon, string _url, string _hash = null, bool _force = false)
        {
            var handle = _addon.QueueDownload(_url, "text", null, m_notify, _hash, _force);
            // Runs in real time because the server answers on its own threads.
            Assert.True(Frames.RunRealtime(() => m_notify.Ready.Contains(handle)), "the download was not notified");
            return handle;
        }

        [Fact]
        public void TheStartedAppDownloadsAFileIntoItsCacheAndServesItAgainFromThere()
        {
            using (var server = new LoopbackHttp())
            {
                var app = StartShippedApp();
                RunUntilReady(app);
                var addon = app.GetAddon<DownloaderBackendAddon>(DownloaderBackendAddon.ADDON_TOKEN);

                // The text type yields a TextDownloadHandle. The second download of the same URL
                // is served from the cache.
                var first = (TextDownloadHandle)Download(addon, server.Url("/a.txt"));
                var second = (TextDownloadHandle)Download(addon, server.Url("/a.txt"));

                Assert.Equal(DownloadState.Success, first.State);
                Assert.Equal("content of /a.txt", first.Text);
                Assert.False(first.FromCache);
                Assert.True(second.FromCache);
                Assert.Equal("content of /a.txt", second.Text);
                // One request and one cache hit: the second download never reached the server.
                Assert.Equal(1, server.Requests);
                Assert.Equal(1, addon.GetStats().CacheHits);
            }
        }

        /// <summary>
        /// Two downloads, a restart, a third: none cached, cached while the app runs, cached on disk
        /// </summary>
        [Theory]
        [InlineData(DownloadCacheType.UNDEFINED, 3)]
        [InlineData(DownloadCacheType.VOLATILE, 2)]
        [InlineData(DownloadCacheType.PERSISTENT, 1)]
        public void EachCacheTypeKeepsTheContentAsLongAsItSays(DownloadCacheType _cache, int _requests)
        {
            using (var server = new LoopbackHttp())
            {
                var addon = StartDownloader(_cache);
                Download(addon, server.Url("/a.txt"));
                Download(addon, server.Url("/a.txt"));
                // PlayerTest keeps the same data folder across Restart, so only content stored on
                // disk can outlive it.
                Restart();
                Assert.Equal(DownloadState.Success, Download(StartDownloader(_cache), server.Url("/a.txt")).State);
                // The expected counts are 3, 2 and 1. UNDEFINED fetches every time. VOLATILE
                // serves the second download from memory but loses it at restart. PERSISTENT
                // serves both later downloads from disk.
                Assert.Equal(_requests, server.Requests);
            }
        }

        [Fact]
        public void AHashMustMatchTheContentAndAForcedDownloadSkipsTheCache()
        {
            using (var server = new LoopbackHttp())
            {
                var addon = StartDownloader(DownloadCacheType.PERSISTENT);
                // The hash is given in upper case and still matches, so case does not matter here.
                // This first call makes the one request, and the next is a cache hit.
                Assert.Equal(DownloadState.Success, Download(addon, server.Url("/a.txt"), CONTENT_MD5.ToUpperInvariant()).State);
                Assert.True(Download(addon, server.Url("/a.txt"), CONTENT_MD5).FromCache);

                var wrong = Download(addon, server.Url("/a.txt"), "00112233445566778899aabbccddeeff");
                Assert.Equal(DownloadState.Failure, wrong.State);
                // A wrong hash sends a fresh request, bringing the count to 2, and the content
                // then fails the check.
                Assert.Equal(2, server.Requests);

                // Forcing skips the cache even with the content stored, which makes a third
                // request.
                Assert.False(Download(addon, server.Url("/a.txt"), null, true).FromCache);
                Assert.Equal(3, server.Requests);
            }
        }

        [Fact]
        public void NoMoreThanTheConfiguredDownloadsRunAtOnceAndPendingOnesCanBeCancelled()
        {
            using (var server = new LoopbackHttp())
            {
                var addon = StartDownloader(DownloadCacheType.UNDEFINED, 2);
                // Holding the Gate keeps the first answers open, so the limit is reached and stays
                // filled.
                server.Gate.Reset();
                var handles = Enumerable.Range(0, 4).Select(_i => addon.QueueDownload(server.Url("/" + _i), "bytes", null, m_notify, null, false)).ToList();
                // The server counts requests before the Gate, so two arrivals mean both slots are
                // taken.
                Assert.True(Frames.RunRealtime(() => server.Requests == 2), "two downloads did not start");
                // Extra real time lets the addon settle before its stats are read.
                Frames.RunRealtime(() => false, 0.3f);

                var stats = addon.GetStats();
                Assert.Equal(2, stats.InProgress);
                Assert.Equal(2, stats.Pending);
                // Clearing drops the two queued downloads. They end Cancelled and are still
                // notified.
                addon.ClearPendingDownload();
                server.Gate.Set();
                Assert.True(Frames.RunRealtime(() => m_notify.Ready.Count == 4), "not every download was notified");

                Assert.Equal(2, server.MaxConcurrent);
                // The first two queued are the ones that ran.
                Assert.Equal(new[] { DownloadState.Success, DownloadState.Success, DownloadState.Cancelled, DownloadState.Cancelled }, handles.Select(_h => _h.State));
                // A finished download reports full progress.
                Assert.Equal(1f, handles[0].Progress);
            }
        }
    }
}
