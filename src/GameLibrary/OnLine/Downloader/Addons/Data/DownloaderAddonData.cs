/*
 * Empty data object returned by DownloaderBackendAddon.CreateAddonData; it declares no fields.
 */
using GameLibrary.Core.Utils;
using GameLibrary.Core.Utils.CustomYields;
using GameLibrary.Core.Utils.Downloads;
using GameLibrary.Core.App;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.OnLine.Downloader.Handlers;
using GameLibrary.OnLine.Downloader.Addons;

namespace GameLibrary.OnLine.Downloader.Addons.Data
{
	[DataClass("Downloader Addon Data", 0, 0)]
	public sealed class DownloaderAddonData : AddonData
	{
	}
}
