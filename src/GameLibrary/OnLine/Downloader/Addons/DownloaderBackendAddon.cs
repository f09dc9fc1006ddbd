/*
 * Backend addon that wraps a DownloadManager built from its config and forwards downloads, stats
 * and cache clearing to it. After waiting a frame, initialization creates the manager, marks the
 * addon initialized and starts a coroutine on the app that calls the manager's LateUpdate at each
 * end of frame. Deinitialization only drops the reference, which ends that coroutine at its next
 * loop check. While no manager exists, each public method returns null or does nothing.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using GameLibrary.Core.App;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Data;
using GameLibrary.OnLine.Downloader.Handlers;
using GameLibrary.OnLine.Downloader.Addons.Config;
using GameLibrary.Core.Utils;

namespace GameLibrary.OnLine.Downloader.Addons
{
    [DisallowMultipleComponent]
	public sealed class DownloaderBackendAddon : BackendAddon
	{
		public static string ADDON_TOKEN = "Downloader";

		DownloadManager m_downloader = null;

		public DownloaderBackendAddon(DownloaderBackendAddonConfig _config) : base(_config)
		{
		}
		
		public override AddonData CreateAddonData()
		{
			return new Data.DownloaderAddonData();
		}

		protected override IEnumerator InitializeImpl(GameApp _theApp)
		{
			// Just wait for a frame...
			yield return null;
			
			{
				DownloaderBackendAddonConfig cfg = AddonConfig as DownloaderBackendAddonConfig;
				m_downloader = new DownloadManager(_theApp, cfg.CacheType, cfg.WaitDelay, cfg.MaxConcurrentRequests, cfg.UseHostInCache);
				IsInitialized = true;
				// Started after the manager exists, since the loop ends as soon as m_downloader is
				// null.
				_theApp.StartCoroutine(LateUpdateEachFrame());
			}
		}

		// an addon gets no LateUpdate message: the app's coroutine calls it each frame
		IEnumerator LateUpdateEachFrame()
		{
			while (m_downloader != null)
			{
				yield return new WaitForEndOfFrame();
				LateUpdate();
			}
		}

		protected override void DeinitializedImpl()
		{
			if (m_downloader != null)
			{
				// Don't destroy, this is an interation of _theApp!
				m_downloader = null;
			}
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
			// Returns null before initialization or after deinitialization, so callers must handle
			// a missing handle.
			if (m_downloader != null)
				return m_downloader.QueueDownload(_url, _type, _args, _notifyObj, _UseHash, _forceDownload);
			return null;
		}

		/// <summary>
		/// Null also means the addon has no manager, not that there are no downloads.
		/// </summary>
		public DownloadManager.Stats GetStats()
		{
			if (m_downloader != null)
				return m_downloader.GetStats();
			return null;
		}

		public void ClearPendingDownload()
		{
			if (m_downloader != null)
				m_downloader.ClearPendingDownload();
		}

		public void ClearLocalCache()
		{
			if (m_downloader != null)
				m_downloader.ClearLocalCache();
		}

		void LateUpdate()
		{
			if(m_downloader != null)
				m_downloader.LateUpdate();
		}
	}
}
