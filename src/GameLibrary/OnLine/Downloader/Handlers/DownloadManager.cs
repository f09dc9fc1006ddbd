/*
 * Runs queued HTTP GETs on thread-pool tasks and completes them on the main thread. QueueDownload
 * builds a handle from the Handlers factory for its type and enqueues it. LateUpdate, called each
 * frame, first finishes completed tasks, then, at most once per wait delay, dequeues handles up to
 * the concurrency cap: cache hits finish at once and the rest start Download. Finish checks the
 * hash, lets the handle process the bytes, updates the stats and caches fresh content. Finish,
 * Fail and ClearPendingDownload all end in Notify. Worker tasks read the handle's Url and write
 * only its Progress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.OnLine.Downloader.Enums;
using UnityEngine;

namespace GameLibrary.OnLine.Downloader.Handlers
{
    /// <summary>
    /// Queued HTTP downloads: at most the configured number run at once, new ones start every wait delay,
    /// finished ones are handed to their handler and notified on the main thread (LateUpdate). Contents are
    /// kept by DownloadCacheType: PERSISTENT in files under the persistent data path, VOLATILE in memory
    /// while the app runs, UNDEFINED not at all. A hash (MD5, hex) must match the content, cached or not;
    /// a forced download skips the cache.
    /// </summary>
    public sealed class DownloadManager
    {
        /// <summary>
        /// Counters; GetStats fills Pending and InProgress from the live queue and list, while the
        /// other fields accumulate from construction on.
        /// </summary>
        public sealed class Stats
        {
            public int Pending;
            public int InProgress;
            public int Succeeded;
            public int Failed;
            public int Cancelled;
            public int CacheHits;
            public long BytesDownloaded;
        }

        /// <summary>
        /// Pairs a handle with its task so LateUpdate can finish the right handle when the task
        /// completes.
        /// </summary>
        private sealed class Running
        {
            public BaseDownloadHandle Handle;
            public Task<byte[]> Task;
        }

        /// <summary>The handler QueueDownload makes for each download type</summary>
        public static readonly Dictionary<string, Func<BaseDownloadHandle>> Handlers = new Dictionary<string, Func<BaseDownloadHandle>>
        {
            { BaseDownloadHandle.TYPE, () => new BaseDownloadHandle() },
            { TextDownloadHandle.TYPE, () => new TextDownloadHandle() }
        };

        private static readonly HttpClient s_client = new HttpClient();

        private readonly DownloadCacheType m_cacheType;
        private readonly float m_waitDelay;
        private readonly int m_maxConcurrent;
        private readonly bool m_useHostInCache;
        private readonly Queue<BaseDownloadHandle> m_pending = new Queue<BaseDownloadHandle>();
        private readonly List<Running> m_running = new List<Running>();
        private readonly Dictionary<string, byte[]> m_volatileCache = new Dictionary<string, byte[]>();
        private readonly Stats m_stats = new Stats();
        /// <summary>
        /// Realtime seconds before which no new batch starts; it begins at 0, so the first
        /// LateUpdate can start downloads at once.
        /// </summary>
        private float m_nextStart;

        public DownloadManager(GameApp _app, DownloadCacheType _cacheType, float _waitDelay, int _maxConcurrent, bool _useHostInCache)
        {
            m_cacheType = _cacheType;
            m_waitDelay = _waitDelay;
            // Clamped so a 0 or negative setting still runs one download; a cap of 0 would let the
            // start loop never run.
            m_maxConcurrent = Math.Max(1, _maxConcurrent);
            m_useHostInCache = _useHostInCache;
        }

        private static string CacheFolder
        {
            get { return Path.Combine(Application.persistentDataPath, "DownloadCache"); }
        }

        #region public methods

        public BaseDownloadHandle QueueDownload(string _url, string _type, Dictionary<string, object> _args, IDownloadNotify _notifyObj, string _useHash, bool _forceDownload)
        {
            Func<BaseDownloadHandle> create;
            // A null type falls back to plain bytes; an unknown type logs a warning, queues
            // nothing and returns null.
            if (!Handlers.TryGetValue(_type ?? BaseDownloadHandle.TYPE, out create))
            {
                DebugLog.PrintW("[DownloadManager] no handler for the download type " + _type);
                return null;
            }

            var handle = create();
            handle.Url = _url;
            handle.Args = _args;
            handle.Notify = _notifyObj;
            // Lowercased because Md5 returns lowercase hex, so an uppercase expected hash still
            // matches; an empty hash means no check.
            handle.Hash = string.IsNullOrEmpty(_useHash) ? null : _useHash.ToLowerInvariant();
            handle.ForceDownload = _forceDownload;
            handle.State = DownloadState.Pending;
            m_pending.Enqueue(handle);
            return handle;
        }

        public Stats GetStats()
        {
            // Returns a fresh copy so callers cannot alter the manager's counters.
            return new Stats
            {
                Pending = m_pending.Count,
                InProgress = m_running.Count,
                Succeeded = m_stats.Succeeded,
                Failed = m_stats.Failed,
                Cancelled = m_stats.Cancelled,
                CacheHits = m_stats.CacheHits,
                BytesDownloaded = m_stats.BytesDownloaded
            };
        }

        /// <summary>
        /// Cancels the downloads not started yet; their notify objects are told
        /// </summary>
        public void ClearPendingDownload()
        {
            // Each cancelled handle is counted and notified; downloads already running are not
            // affected.
            while (m_pending.Count > 0)
            {
                var handle = m_pending.Dequeue();
                handle.State = DownloadState.Cancelled;
                m_stats.Cancelled++;
                Notify(handle);
            }
        }

        public void ClearLocalCache()
        {
            m_volatileCache.Clear();
            // The recursive delete removes every persistent entry; queued handles are left alone.
            if (Directory.Exists(CacheFolder))
                Directory.Delete(CacheFolder, true);
        }

        /// <summary>
        /// Called each frame: finishes the downloads that are done, then starts queued ones
        /// </summary>
        public void LateUpdate()
        {
            // ToList takes a snapshot, so removing from m_running inside the loop is allowed.
            foreach (var running in m_running.Where(_r => _r.Task.IsCompleted).ToList())
            {
                m_running.Remove(running);
                // Any other completion becomes a failure carrying the innermost exception's
                // message, such as an HTTP status error.
                if (running.Task.Status == TaskStatus.RanToCompletion)
                    Finish(running.Handle, running.Task.Result, false);
                else
                    Fail(running.Handle, running.Task.Exception.GetBaseException().Message);
            }

            // Throttles batches: with a delay of 0.5 and a current time of 10.0, the next batch
            // waits until 10.5, but one batch may fill every free slot.
            if (UnityEngine.Time.realtimeSinceStartup < m_nextStart)
                return;
            // The timer is set even when nothing is pending, so a download queued just after waits
            // up to one delay.
            m_nextStart = UnityEngine.Time.realtimeSinceStartup + m_waitDelay;

            while (m_pending.Count > 0 && m_running.Count < m_maxConcurrent)
            {
                var handle = m_pending.Dequeue();
                // A forced download skips the cache read, but Finish still writes the fresh
                // content to the cache.
                var cached = handle.ForceDownload ? null : ReadCache(handle);
                if (cached != null)
                {
                    m_stats.CacheHits++;
                    Finish(handle, cached, true);
                    // Cache hits take no running slot, so several can finish in one pass.
                    continue;
                }

                handle.State = DownloadState.InProgress;
                // Download runs on the thread pool; only its result is read back, here on the next
                // LateUpdate.
                m_running.Add(new Running { Handle = handle, Task = Task.Run(() => Download(handle)) });
            }
        }

        #endregion

        #region downloads

        private static async Task<byte[]> Download(BaseDownloadHandle _handle)
        {
            // Reading headers first lets the body stream in chunks, so Progress updates while
            // bytes arrive.
            using (var response = await s_client.GetAsync(_handle.Url, HttpCompletionOption.ResponseHeadersRead))
            {
                // A non-success status throws, which faults the task; LateUpdate then turns that
                // into a failure.
                response.EnsureSuccessStatusCode();
                var length = response.Content.Headers.ContentLength;
                using (var stream = await response.Content.ReadAsStreamAsync())
                using (var memory = new MemoryStream())
                {
                    var buffer = new byte[16384];
                    int read;
                    while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        memory.Write(buffer, 0, read);
                        // Without a known length Progress stays 0; for example, 16384 bytes of
                        // 65536 gives 0.25.
                        if (length > 0)
                            _handle.Progress = (float)memory.Length / length.Value;
                    }
                    return memory.ToArray();
                }
            }
        }

        private void Finish(BaseDownloadHandle _handle, byte[] _bytes, bool _fromCache)
        {
            // The hash is checked before Process, so mismatched content never reaches the handler
            // or the cache.
            if (_handle.Hash != null && Md5(_bytes) != _handle.Hash)
            {
                Fail(_handle, "the content does not match the hash " + _handle.Hash);
                return;
            }
            if (!_handle.Process(_bytes))
            {
                Fail(_handle, "the " + _handle.GetType().Name + " cannot use the content");
                return;
            }

            // Cache hits are neither counted in BytesDownloaded nor written again.
            if (!_fromCache)
            {
                m_stats.BytesDownloaded += _bytes.Length;
                WriteCache(_handle, _bytes);
            }
            m_stats.Succeeded++;
            _handle.FromCache = _fromCache;
            // Set here because cache hits never ran Download to advance it.
            _handle.Progress = 1f;
            _handle.State = DownloadState.Success;
            Notify(_handle);
        }

        private void Fail(BaseDownloadHandle _handle, string _error)
        {
            m_stats.Failed++;
            _handle.Error = _error;
            _handle.State = DownloadState.Failure;
            Notify(_handle);
        }

        private static void Notify(BaseDownloadHandle _handle)
        {
            // Without a notify object, the caller learns the outcome from the handle's State.
            if (_handle.Notify != null)
                _handle.Notify.DownloadReady(_handle);
        }

        #endregion

        #region cache

        private string CacheKey(BaseDownloadHandle _handle)
        {
            var uri = new Uri(_handle.Url);
            // The key is the MD5 hex of path and query, with the host prepended when configured;
            // without the host, the same path on two hosts shares one entry.
            return Md5(Encoding.UTF8.GetBytes(m_useHostInCache ? uri.Authority + uri.PathAndQuery : uri.PathAndQuery));
        }

        /// <summary>
        /// The cached content, or null when there is none or it does not match the asked hash
        /// </summary>
        private byte[] ReadCache(BaseDownloadHandle _handle)
        {
            byte[] bytes = null;
            var key = CacheKey(_handle);
            if (m_cacheType == DownloadCacheType.VOLATILE)
                m_volatileCache.TryGetValue(key, out bytes);
            else if (m_cacheType == DownloadCacheType.PERSISTENT && File.Exists(Path.Combine(CacheFolder, key)))
                bytes = File.ReadAllBytes(Path.Combine(CacheFolder, key));

            // An entry whose hash does not match counts as a miss, so the content is downloaded
            // again and overwritten.
            return bytes != null && (_handle.Hash == null || Md5(bytes) == _handle.Hash) ? bytes : null;
        }

        private void WriteCache(BaseDownloadHandle _handle, byte[] _bytes)
        {
            var key = CacheKey(_handle);
            if (m_cacheType == DownloadCacheType.VOLATILE)
            {
                m_volatileCache[key] = _bytes;
            }
            else if (m_cacheType == DownloadCacheType.PERSISTENT)
            {
                // Creates the folder on first write; an existing folder is kept.
                Directory.CreateDirectory(CacheFolder);
                File.WriteAllBytes(Path.Combine(CacheFolder, key), _bytes);
            }
        }

        private static string Md5(byte[] _bytes)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(_bytes)).Replace("-", string.Empty).ToLowerInvariant();
        }

        #endregion
    }
}
