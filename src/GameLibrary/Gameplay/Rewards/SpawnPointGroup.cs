using UnityEngine;

using GameLibrary.Core.App;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Utils;

using GameLibrary.Gameplay.Rewards.Addons;

namespace GameLibrary.Gameplay.Rewards
{
	/// <summary>
	/// Spawn point group.
	/// </summary>
	public class SpawnPointGroup : MonoBehaviour
	{
		public SpawnPoint[] SpawnPoints;
		
		/// <summary>
		/// Raises the enable event.
		/// </summary>
		private void OnEnable()
		{
			// Register
			if (Singleton<GameApp>.IsInstanceValid)
			{
				// Find reward addon
				var addon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(RewardBackendAddon.ADDON_TOKEN) as RewardBackendAddon;
				if (addon != null)
				{
					// Register spawn point group
					addon.RegisterSpawnPointGroup(this);
				}
			}
		}
		
		/// <summary>
		/// Raises the disable event.
		/// </summary>
		private void OnDisable()
		{
			if (Singleton<GameApp>.IsInstanceValid)
			{
				// Find reward addon
				var addon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(RewardBackendAddon.ADDON_TOKEN) as RewardBackendAddon;
				if (addon != null)
				{
					// Unregister spawn point group
					addon.UnregisterSpawnPointGroup(this);
				}
			}
		}
	}
}
