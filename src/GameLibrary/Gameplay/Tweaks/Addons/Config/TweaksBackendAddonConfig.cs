/*
 * Asset-menu config for the tweaks backend addon: whether the tweaks asset is zipped and its
 * password, which serializer and TweaksData subclass to use, and the event raised after loading.
 * CreateAddon builds a TweaksBackendAddon around it.
 */
using System;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using UnityEngine.Events;

using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.App;
using GameLibrary.Core.AssetManager;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Serialization;
using GameLibrary.Core.Utils;
using GameLibrary.Core.Utils.CustomYields;
using GameLibrary.Gameplay.Tweaks.Data;

namespace GameLibrary.Gameplay.Tweaks.Addons.Config
{
	[CreateAssetMenuAttribute(menuName = "Game Library/Addons/Tweaks/Backend")]
	public sealed class TweaksBackendAddonConfig : BackendAddonConfig
	{
		/// <summary>
		/// When true, the addon opens the asset as a zip and reads its entry named data.
		/// </summary>
		public bool IsCompressed = false;
		public string SerializerName = "BinaryStream";
		public string InputFileDataClassName = "InputFileData";
		/// <summary>
		/// Passed to Type.GetType, so it must name a TweaksData subclass that Type.GetType can
		/// find.
		/// </summary>
		public string TweaksDataClassName = "TweaksData";
		public int CompressionLevel = 3;
		public string CompressionPassword = string.Empty;
		public TextAsset TweaksData = null;

		[Serializable]
		public class TweaksLoadedEvent : UnityEvent { }
		/// <summary>
		/// The proxy subscribes to this event and the addon invokes it.
		/// </summary>
		public TweaksLoadedEvent OnTweaksLoadedEvent = new TweaksLoadedEvent();

		public override Type GetAddonType { get { return typeof(TweaksBackendAddon); } }
		public override int Ring { get { return 1; } }

		public override Addon CreateAddon()
		{
			return new TweaksBackendAddon(this);
		}
	}
}
