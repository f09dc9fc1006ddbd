/*
 * Asset-menu configuration for the Heyzap ads addon. It names HeyzapRevenueAdsAddon as the type it
 * creates and builds one from itself. The ad event hooks that the manager invokes come from the
 * RevenueAdsAddonConfig base.
 */
using UnityEngine;  // CreateAssetMenu

using Core       = GameLibrary.Core;
using AddonsCfg  = GameLibrary.Revenue.Ads.Addons.Config;

using HeyzapAddons = GameLibrary.Revenue.Ads.Heyzap.Addons;

namespace GameLibrary.Revenue.Ads.Heyzap.Addons.Config
{
	[CreateAssetMenu(menuName = "Game Library/Addons/Revenue/Heyzap/Ads")]
	public sealed class HeyzapRevenueAdsAddonConfig
	: AddonsCfg.RevenueAdsAddonConfig
	{
		/// <summary>
		/// Gets game app data type this object can create.
		/// </summary>
		public override System.Type GetAddonType
		{
			get { return typeof(HeyzapAddons.HeyzapRevenueAdsAddon); }
		}

		/// <summary>
		/// Create addon object.
		/// </summary>
		public override Core.Addons.Addon CreateAddon()
		{
			return new HeyzapAddons.HeyzapRevenueAdsAddon(this);
		}

	}
}
