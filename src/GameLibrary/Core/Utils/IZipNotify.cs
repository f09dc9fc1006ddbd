/*
 * Callbacks for unzipping. One reports progress as a count of files and a byte position within the
 * current file, and the other reports completion with a result flag and the output path.
 */
namespace GameLibrary.Core.Utils
{
    public interface IZipNotify
    {
        void UnZipReady(bool result, string outPath);
        void UnZipProgress(long currentFile, long totalFiles, long currentFilePos, long totalFileSize);
    }
}
