using UnityEngine;
using System;

using GameLibrary.Core.Addons;

using GameLibrary.Gameplay.Rewards.SaveGame.Data;
using GameLibrary.Gameplay.Rewards.Addons.Data;

namespace GameLibrary.Gameplay.Rewards
{
	/// <summary>
	/// Is the base class for reward spawner. A reward spawner based on this class is the logic in charge of
	/// spawning the rewards.
	/// </summary>
	public abstract class RewardSpawner : ScriptableObject
	{
		#region ABSTRACT METHODS
		/// <summary>
		/// Selects the prefab.
		/// </summary>
		/// <returns>The prefab.</returns>
		/// <param name="_rewardItem">Reward item.</param>
		public abstract GameObject SelectPrefab(RewardItem _rewardItem);
		
		/// <summary>
		/// Selects the sprites.
		/// </summary>
		/// <returns>The sprite.</returns>
		/// <param name="_rewardItem">Reward item.</param>
		public abstract Sprite[] SelectSprite(RewardItem _rewardItem);

		/// <summary>
		/// Checks the queue. If there is time and some reward avialable, create the gacha.
		/// </summary>
		public abstract int[] CheckAndCreateGacha(RewardAddonUserData _userAddonData, DateTime _currentTime);

		/// <summary>
		/// Checks the world spawnpoint anc create de rewards.
		/// </summary>
		public abstract int[] CheckAndCreateReward(RewardAddonUserData _userAddonData);
		#endregion // ABSTRACT METHODS
	} // Class RewardSpawner
} // namespace GameLibrary.Gameplay.Rewards
