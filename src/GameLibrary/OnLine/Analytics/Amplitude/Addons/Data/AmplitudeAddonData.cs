/*
 * Empty addon data type returned by the Amplitude backend addon's CreateAddonData.
 */
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Data.Attributes;

namespace GameLibrary.OnLine.Analytics.Amplitude.Addons.Data
{
	[DataClass("Amplitude Addon Data")]
	public sealed class AmplitudeAddonData : AddonData
	{
	}
}
