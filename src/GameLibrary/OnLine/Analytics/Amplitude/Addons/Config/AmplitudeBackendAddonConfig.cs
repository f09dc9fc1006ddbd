/*
 * Asset config for the Amplitude backend addon, holding the API key and log flag that the addon
 * reads at initialization.
 */
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using System;
using UnityEngine;

namespace GameLibrary.OnLine.Analytics.Amplitude.Addons.Config
{
	[CreateAssetMenu(menuName = "Game Library/Addons/Amplitude/Backend")]
	public sealed class AmplitudeBackendAddonConfig : BackendAddonConfig
	{
		//---------
		public override Type GetAddonType { get { return typeof(AmplitudeBackendAddon); } }

		/// <summary>
		/// Passed to AmplitudeManager.Init, which skips initialization when this is null or empty.
		/// </summary>
		public string ApiKey = "0";
		public bool EnableLog = false;

		//---------
		public override Addon CreateAddon()
		{
			return new AmplitudeBackendAddon(this);
		}		
	}
}
