/*
 * Empty data container registered as the reward backend addon's data class; it adds no fields.
 */
namespace GameLibrary.Gameplay.Rewards.Addons.Data
{
	using Core.Addons.Data;
	using Core.Data;
	using Core.Data.Attributes;
	using Core.SaveGame.Data;


	[DataClass("Reward Backend Addon Data", 0u)]
	public sealed class RewardBackendAddonData : AddonData
	{
	}
}
