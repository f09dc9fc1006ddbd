/*
 * Cache kinds for downloads; UNDEFINED is the default, followed by PERSISTENT and VOLATILE.
 */
namespace GameLibrary.OnLine.Downloader.Enums
{
    public enum DownloadCacheType
    {
        UNDEFINED,
        PERSISTENT,
        VOLATILE
    }
}
