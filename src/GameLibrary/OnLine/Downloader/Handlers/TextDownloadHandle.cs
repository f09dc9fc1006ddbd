/*
 * Decodes the downloaded bytes as strict UTF-8 into Text. Invalid bytes throw an
 * ArgumentException-derived error, so ProcessImpl returns false and DownloadManager.Finish reports
 * the download as failed.
 */
using System;
using System.Text;

namespace GameLibrary.OnLine.Downloader.Handlers
{
    /// <summary>
    /// A download read as UTF-8 text
    /// </summary>
    public sealed class TextDownloadHandle : BaseDownloadHandle
    {
        public new const string TYPE = "text";

        public string Text { get; private set; }

        protected override bool ProcessImpl(byte[] _bytes)
        {
            try
            {
                Text = new UTF8Encoding(false, true).GetString(_bytes);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
