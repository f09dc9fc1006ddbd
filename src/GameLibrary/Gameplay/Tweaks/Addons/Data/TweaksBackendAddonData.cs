/*
 * Empty data object returned by TweaksBackendAddon.CreateAddonData; it declares no fields.
 */
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Data.Attributes;

namespace GameLibrary.Gameplay.Tweaks.Addons.Data
{
    [DataClass("Tweaks Addon Data", 0, 0)]
	public sealed class TweaksBackendAddonData : AddonData
	{
	}
}
