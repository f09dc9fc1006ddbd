using System.Collections.Generic;
using GameLibrary.OnLine.Downloader.Enums;

namespace GameLibrary.OnLine.Downloader.Handlers
{
    /// <summary>
    /// One queued download: what was asked, its state and progress, and the downloaded bytes once it
    /// succeeded. A handler of a given type turns the bytes into what it gives (see DownloadManager.Handlers)
    /// </summary>
    public class BaseDownloadHandle
    {
        public const string TYPE = "bytes";

        public string Url { get; internal set; }
        public Dictionary<string, object> Args { get; internal set; }
        public IDownloadNotify Notify { get; internal set; }
        /// <summary>The MD5 (hex) the content must have, or null</summary>
        public string Hash { get; internal set; }
        public bool ForceDownload { get; internal set; }

        public DownloadState State { get; internal set; }
        /// <summary>0..1 while in progress (0 when the server gives no length), 1 once done</summary>
        public float Progress { get; internal set; }
        public bool FromCache { get; internal set; }
        public string Error { get; internal set; }
        public byte[] Bytes { get; private set; }

        /// <summary>
        /// Takes the downloaded (or cached) content; false when this handler cannot use it
        /// </summary>
        internal bool Process(byte[] _bytes)
        {
            Bytes = _bytes;
            return ProcessImpl(_bytes);
        }

        protected virtual bool ProcessImpl(byte[] _bytes)
        {
            return true;
        }
    }
}
