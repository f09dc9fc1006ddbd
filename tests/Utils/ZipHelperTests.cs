/*
 * Tests ZipHelper by zipping a folder and unzipping it back, and by unzipping an archive whose
 * entry points outside the target. The class is also the IZipNotify receiver. Progress callbacks
 * become strings in m_progress, and the completion result goes into m_ready. Unzip starts
 * ZipHelper.Decompress as a coroutine on a new runner object and steps the host until m_ready is
 * set.
 */
using System.Collections.Generic;
using System.IO;
using GameLibrary.Core.Utils;
using ICSharpCode.SharpZipLib.Zip;
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.Utils
{
    public class ZipHelperTests : PlayerTest, IZipNotify
    {
        private readonly List<string> m_progress = new List<string>();
        /// <summary>
        /// Nullable so that "not finished yet" (null) is distinct from a failed result (false).
        /// </summary>
        private bool? m_ready;

        public void UnZipReady(bool result, string outPath) { m_ready = result; }
        public void UnZipProgress(long currentFile, long totalFiles, long currentFilePos, long totalFileSize)
        {
            // Formats each report as "file/total position/size", for example "2/2 8192/20480".
            m_progress.Add(currentFile + "/" + totalFiles + " " + currentFilePos + "/" + totalFileSize);
        }

        private void Unzip(string _zip, string _folder)
        {
            var runner = new GameObject("unzip").AddComponent<Tests.Helpers.CoroutineRunner>();
            runner.StartCoroutine(ZipHelper.Decompress(_zip, _folder, null, this));
            // Fails if the coroutine has not reported within 100 frames.
            Assert.True(Host.RunUntil(() => m_ready != null, 100));
        }

        [Fact]
        public void AFolderIsZippedAndUnzippedBackWithProgress()
        {
            var root = Application.persistentDataPath;
            var source = Path.Combine(root, "source");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "alpha");
            // A 20 KiB file of zeros, large enough to produce several progress reports.
            File.WriteAllBytes(Path.Combine(source, "sub", "b.bin"), new byte[20 * 1024]);

            // a folder named with its trailing separator gives the same entry names
            ZipHelper.CompressOutPut(source + "/", Path.Combine(root, "out.zip"), null, 6);
            Unzip(Path.Combine(root, "out.zip"), Path.Combine(root, "back"));

            Assert.True(m_ready);
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(root, "back", "a.txt")));
            Assert.Equal(20 * 1024, new FileInfo(Path.Combine(root, "back", "sub", "b.bin")).Length);
            // The 5-byte a.txt comes first as one report. The 20480-byte b.bin follows in chunks
            // of 8192 bytes: 8192, 16384, then the last 4096 to reach 20480.
            Assert.Equal(new[] { "1/2 5/5", "2/2 8192/20480", "2/2 16384/20480", "2/2 20480/20480" }, m_progress);
        }

        [Fact]
        public void AnEntryThatLeavesTheTargetFolderIsNotWritten()
        {
            var root = Application.persistentDataPath;
            using (var zip = new ZipOutputStream(File.Create(Path.Combine(root, "evil.zip"))))
            {
                // The entry name climbs out of the target folder with "../".
                zip.PutNextEntry(new ZipEntry("../outside.txt"));
                zip.Write(new byte[] { 1, 2, 3 }, 0, 3);
                zip.CloseEntry();
            }

            Unzip(Path.Combine(root, "evil.zip"), Path.Combine(root, "target"));

            // The archive still completes with a true result, but nothing is written into the
            // parent folder.
            Assert.True(m_ready);
            Assert.False(File.Exists(Path.Combine(root, "outside.txt")));
        }
    }
}
