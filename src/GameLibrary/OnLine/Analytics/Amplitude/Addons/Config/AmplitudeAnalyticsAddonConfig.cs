/*
 * Asset config that creates the Amplitude analytics addon and hands itself to that addon as its
 * configuration.
 */
using GameLibrary.Core.Addons;
using GameLibrary.OnLine.Analytics.Addons.Config;
using System;
using UnityEngine;

namespace GameLibrary.OnLine.Analytics.Amplitude.Addons.Config
{
	[CreateAssetMenu(menuName = "Game Library/Addons/Amplitude/Analytics")]
	public sealed class AmplitudeAnalyticsAddonConfig : AnalyticsAddonConfig
	{
		//---------
		public override Type GetAddonType { get { return typeof(AmplitudeAnalyticsAddon); } }

		//---------
		public override Addon CreateAddon()
		{
			// Each call returns a new addon instance.
			return new AmplitudeAnalyticsAddon(this);
		}	
	}
}
