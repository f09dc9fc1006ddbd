/*
 * A scene-side proxy that forwards queueing, stats and pending-clear calls to the downloader
 * backend addon named by its token. While m_theBackendAddon is null, QueueDownload and GetStats
 * return null and ClearPendingDownload does nothing, so callers must handle null results.
 */
using System.Collections.Generic;

using GameLibrary.Core.App;
using GameLibrary.Core.Addons.Tools;

using GameLibrary.Core.Utils;

using GameLibrary.OnLine.Downloader.Addons;
using GameLibrary.OnLine.Downloader.Handlers;

namespace GameLibrary.OnLine.Downloader.Addons.Tools
{
	using IGameState = Core.App.IState.IGameState;

	public sealed class DownloaderBackendAddonProxy : BackendAddonProxy<DownloaderBackendAddon>
	{
		protected override string AddonName { get { return DownloaderBackendAddon.ADDON_TOKEN; } }
		
		protected override void StartImpl()
		{
			base.StartImpl();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
		
		public BaseDownloadHandle QueueDownload
		(
			string _url,
			string _type,
			Dictionary<string, object> _args,
			IDownloadNotify _notifyObj,
			string _UseHash = null,
			bool _forceDownload = false
		)
		{
			// The arguments pass through unchanged, including a null hash and the force flag.
			if (m_theBackendAddon != null)
				return m_theBackendAddon.QueueDownload(_url, _type, _args, _notifyObj, _UseHash, _forceDownload);

			return null;
		}

		public DownloadManager.Stats GetStats()
		{
			if (m_theBackendAddon != null)
				return m_theBackendAddon.GetStats();
			// Callers reading counters must check for null here before touching any field.
			return null;
		}

		public void ClearPendingDownload()
		{
			if (m_theBackendAddon != null)
				m_theBackendAddon.ClearPendingDownload();
		}
	}
}
