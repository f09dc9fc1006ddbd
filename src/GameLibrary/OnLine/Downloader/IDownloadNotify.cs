/*
 * A receiver identified by a download key, which is called with the handle when the download is
 * ready.
 */
using GameLibrary.OnLine.Downloader.Handlers;

namespace GameLibrary.OnLine.Downloader
{
    public interface IDownloadNotify
    {
        string DownloadKey { get; }
        void DownloadReady(BaseDownloadHandle handle);
    }
}
