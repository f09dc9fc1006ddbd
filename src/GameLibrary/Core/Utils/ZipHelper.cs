/*
 * Packs a directory tree into a zip archive and unpacks an archive into a folder as a Unity
 * coroutine. CompressOutPut opens the output and hands a path-prefix length to the recursive
 * CompressFolder, which adds files before descending into subfolders. Decompress walks the
 * entries, writes each file in 8 KB chunks, yields a frame after every chunk and every entry, and
 * reports progress and completion through IZipNotify.
 */
using System;
using System.IO;
using System.Collections;

using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Core;

namespace GameLibrary.Core.Utils
{
    public class ZipHelper
    {
        const int BuffSize = 8*1024;

        public static void CompressOutPut(string inPath, string outPath, string password, int compressionLevel=Deflater.NO_COMPRESSION)
        {
            var zipStream = new ZipOutputStream(File.Create(outPath));
            // The level and password are set before any entry is written, so every entry gets
            // them.
            zipStream.SetLevel(compressionLevel);
            zipStream.Password = password;

            // Number of leading characters to strip from each full path to get its entry name.
            // Example: inPath "C:\data" has length 7 and no trailing separator, giving 8, so
            // "C:\data\a\b.txt" becomes "a\b.txt".
            int folderOffset = inPath.Length + (inPath.EndsWith("\\") || inPath.EndsWith("/") ? 0 : 1);

            try
            {
                CompressFolder(inPath, zipStream, folderOffset);
            }
            finally
            {
                // Makes Close also close the FileStream opened by File.Create.
                zipStream.IsStreamOwner = true;
                zipStream.Close();
            }
        }

        public static IEnumerator Decompress(string inPath, string outPath, string password, IZipNotify notify)
        {
            bool completed = false;
            WaitForEndOfFrame auxWait = new WaitForEndOfFrame();
            byte[] buffer = new byte[BuffSize];

            // A trailing separator is added so the StartsWith test below matches whole folder
            // names: base "out/" does not accept "out2/x".
            string baseFullPath = Path.GetFullPath(string.IsNullOrEmpty(outPath) ? "." : outPath);
            if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFullPath += Path.DirectorySeparatorChar;
            }

            using (var zf = new ZipFile(File.OpenRead(inPath)){ Password = password, IsStreamOwner = true } )
            {
                long currentFile=0;
                // Counts every entry, folders and skipped ones included, so currentFile reaches
                // totalFiles only on the last entry.
                long totalFiles = zf.Count;

                foreach (ZipEntry zipEntry in zf)
                {
                    currentFile++;

                    if (!zipEntry.IsFile)
                    {
                        continue;
                    }

                    // Entries whose combined path resolves outside the base folder, such as one
                    // named "../x.txt", are skipped without being written.
                    string fullZipToPath = Path.GetFullPath(Path.Combine(baseFullPath, zipEntry.Name));
                    if (!fullZipToPath.StartsWith(baseFullPath, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    string directoryName = Path.GetDirectoryName(fullZipToPath);
                    if (!string.IsNullOrEmpty(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }

                    using (FileStream streamWriter = File.Create(fullZipToPath))
                    {
                        using (Stream inputStream = zf.GetInputStream(zipEntry))
                        {
                            long currentFilePos = 0;
                            long totalFileSize = zipEntry.Size;

                            while (true)
                            {
                                int size = inputStream.Read(buffer, 0, BuffSize);
                                currentFilePos += size;
                                if (size > 0)
                                {
                                    streamWriter.Write(buffer, 0, size);

                                    if (notify != null)
                                    {
                                        notify.UnZipProgress(currentFile, totalFiles, currentFilePos, totalFileSize);
                                    }
                                    // One chunk per frame: a 20 KB file takes three frames (8, 8
                                    // and 4 KB), plus the frame yielded after the file.
                                    yield return auxWait;
                                }
                                else
                                {
                                    streamWriter.Flush();
                                    break;
                                }
                            }
                        }
                    }
                    yield return auxWait;
                }

                // Reached only after every entry has been visited; UnZipReady then receives the
                // outPath as passed in, not the resolved base path.
                completed = true;
            }

            if (notify != null)
            {
                notify.UnZipReady(completed, outPath);
            }
        }

        private static void CompressFolder(string path, ZipOutputStream zipStream, int folderOffset)
        {
            string[] files = Directory.GetFiles(path);

            foreach (string filename in files)
            {
                FileInfo fi = new FileInfo(filename);

                string entryName = filename.Substring(folderOffset); // Makes the name in zip based on the folder
                entryName = ZipEntry.CleanName(entryName); // Removes drive from name and fixes slash direction
                ZipEntry newEntry = new ZipEntry(entryName);
                newEntry.DateTime = fi.LastWriteTime; // Note the zip format stores 2 second granularity

                // To permit the zip to be unpacked by built-in extractor in WinXP and Server2003, WinZip 8, Java, and other older code,
                // you need to do one of the following: Specify UseZip64.Off, or set the Size.
                // If the file may be bigger than 4GB, or you do not need WinXP built-in compatibility, you do not need either,
                // but the zip will be in Zip64 format which not all utilities can understand.
                newEntry.Size = fi.Length;

                // The entry header is written before the file data is copied and CloseEntry
                // finishes it, so each file's bytes land under its own entry.
                zipStream.PutNextEntry(newEntry);

                // Zip the file in buffered chunks
                // the "using" will close the stream even if an exception occurs
                byte[] buffer = new byte[BuffSize];
                using (FileStream streamReader = File.OpenRead(filename))
                {
                    StreamUtils.Copy(streamReader, zipStream, buffer);
                }
                zipStream.CloseEntry();
            }

            // Subfolders are handled after this folder's files with the same folderOffset, so
            // names stay relative to the top folder; folders holding no files anywhere add no
            // entries.
            string[] folders = Directory.GetDirectories(path);
            foreach (string folder in folders)
            {
                CompressFolder(folder, zipStream, folderOffset);
            }
        }

        public ZipHelper()
        {
        }
    }
}
