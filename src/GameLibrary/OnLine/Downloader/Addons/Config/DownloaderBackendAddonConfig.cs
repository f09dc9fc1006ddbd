/*
 * Asset-menu config for the downloader backend addon: cache type, concurrent request limit, the
 * UseHostInCache flag and a wait delay, all passed unchanged to the DownloadManager the addon
 * builds at initialization. CreateAddon returns a DownloaderBackendAddon bound to this config.
 */
using System;

using UnityEngine;

using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;

using GameLibrary.OnLine.Downloader.Enums;
using GameLibrary.OnLine.Downloader.Addons.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.PushNotification.Addons;
using GameLibrary.Core.Utils.CustomYields;

namespace GameLibrary.OnLine.Downloader.Addons.Config
{
	[CreateAssetMenuAttribute(menuName = "Game Library/Addons/Downloader/Backend")]
	public sealed class DownloaderBackendAddonConfig : BackendAddonConfig
	{
		public DownloadCacheType CacheType = DownloadCacheType.VOLATILE;
		public int MaxConcurrentRequests = 2;
		public bool UseHostInCache = true;
		public float WaitDelay = 0.1f;
		
		public override Type GetAddonType { get { return typeof(DownloaderBackendAddon); } }

		public override Addon CreateAddon()
		{
			return new DownloaderBackendAddon(this);
		}
	}
}
