/*
 * States of a download; Pending is first, so it is the default value.
 */
namespace GameLibrary.OnLine.Downloader.Enums
{
    public enum DownloadState
    {
        Pending,
        Cancelled,
        InProgress,
        Failure,
        Success
    }
}
