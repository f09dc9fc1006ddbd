using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Singleton = GameLibrary.Core.Utils.Singleton<GameLibrary.Core.App.GameApp>;

using GameLibrary.Core.Addons;
using GameLibrary.Core.App;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.SaveGame.Data;

using GameLibrary.Gameplay.Rewards.Addons.Config;
using GameLibrary.Gameplay.Rewards.Addons.Data;
using GameLibrary.Gameplay.Rewards.SaveGame.Data;

using GameLibrary.OnLine.Time.Addons;

namespace GameLibrary.Gameplay.Rewards.Addons
{
	/// <summary>
	/// Rewards backend addon.
	/// Grants new rewards depending on the current online time. 
	/// Also provides all available queueing services.
	/// </summary>
	public sealed class RewardBackendAddon : BackendAddon
	{
		#region DATA
		/// <summary>
		/// Addon Token used when searching addon data in the savegame.
		/// Also use to find it in the GameAddons inspector.
		/// </summary>
		public static string ADDON_TOKEN = "Reward";
		#endregion // DATA
		
		#region MEMBERS
		// Game
		private List<SpawnPointGroup> m_spawnPointGroups = new List<SpawnPointGroup>(10);	// groups may register before the initialization
		#endregion // MEMBERS

		#region PROPERTIES
		/// <summary>
		/// The manager in charge of dealing with time, queues and grants fo rewards.
		/// </summary>
		public RewardManager RewardMgr { get; private set; }
		#endregion // PROPERTIES

		#region SETUP
		/// <summary>
		/// Initializes a new instance of the <see cref="RewardBackendAddon"/> class.
		/// </summary>
		/// <param name="_config">Backend addon configuration.</param>
		public RewardBackendAddon(RewardBackendAddonConfig _config) : base(_config)
		{
			// Register user data
			PlugableUserData.RegisterAddonUserData(typeof(RewardAddonUserData));
		}

		public override AddonData CreateAddonData()
		{
			return new RewardBackendAddonData();
		}
		#endregion // SETUP
		
		#region IBACKENDADDON INTERFACE
		protected override System.Collections.IEnumerator InitializeImpl(GameApp _theApp)
		{
			// Yield one frame.
			yield return null;
			
			if (_theApp != null) {
				// Attend game events.
				_theApp.OnGameNewEvent.AddListener(OnGameNewEventHandler);
				_theApp.OnGameLoadedEvent.AddListener(OnGameLoadedEventHandler);
			}
			
			// Init okay
			IsInitialized = true;
		}
		
		protected override void DeinitializedImpl() {
			// Stop listening events
			GameApp app = null;
			if (Singleton.IsInstanceValid) {
				// Stop listening on the game app
				app = Singleton.Instance;
				if (app != null) {
					app.OnGameLoadedEvent.RemoveListener(OnGameLoadedEventHandler);
					app.OnGameNewEvent.RemoveListener(OnGameNewEventHandler);
				}
				
				if (RewardMgr != null) {
					RewardMgr.SetOnlineTime(app, null);
				}
			}
		}
		#endregion // IBACKENDADDON INTERFACE
		
		#region SPAWM POINTS
		/// <summary>
		/// Register a new spawn point group.
		/// </summary>
		/// <param name="_group">Spawn point group.</param>
		public void RegisterSpawnPointGroup(SpawnPointGroup _group)
		{
			if (!m_spawnPointGroups.Contains(_group))
			{
				// Owner is not yet in
				RequestSpawnPoints(_group);
				m_spawnPointGroups.Add(_group);
			}
		}
		
		/// <summary>
		/// Unregisters the spawn point group.
		/// </summary>
		/// <param name="_group">Spawn point group.</param>
		public void UnregisterSpawnPointGroup(SpawnPointGroup _group)
		{
			if (m_spawnPointGroups.Contains(_group))
			{
				m_spawnPointGroups.Remove(_group);
			}
		}
		
		/// <summary>
		/// Requests the spawn points for a given group
		/// </summary>
		/// <param name="_group">The group to check.</param>
		private void RequestSpawnPoints(SpawnPointGroup _group)
		{
			if (IsInitialized)
			{
				RewardBackendAddonConfig config = (AddonConfig as RewardBackendAddonConfig);
				// User is valid, lets check
				foreach (SpawnPoint point in _group.SpawnPoints)
				{
					// Check spawn point data
					if (point != null)
					{
						// We have a valid spawn point.
						if (GetUserData().WorldHaveRewardForSpawnPoint(point.Id))
						{
							// If the given spawn point is marked as "available"
							SpawnReward(point, _group, config.SpawnManager);
						}
					}
				}
			}
		}				
		#endregion // SPAWN POINTS

		#region ACTIONS
		/// <summary>
		/// Adds the reward to the inventory from the world.
		/// </summary>
		/// <returns><c>true</c>, if reward to inventory from world was added, <c>false</c> otherwise.</returns>
		/// <param name="_spawnPointId">Spawn point identifier.</param>
		/// <param name="_rewardItem">Reward item.</param>
		public bool AddReward2InventoryFromWorld(int _spawnPointId, RewardItem _rewardItem)
		{
			if (RewardMgr != null && _rewardItem != null)
			{
				// GEt user reward data
				RewardAddonUserData rewardData = GetUserData();
				
				// Check
				RewardItem pointReward = rewardData.GetWorldRewardForSpawnPoint(_spawnPointId);
				if (!ReferenceEquals(pointReward, _rewardItem))
				{
					// Hacker detected
					_rewardItem = pointReward;
				}
				
				if (rewardData.AddReward2InventoryFromWorld(_spawnPointId, _rewardItem) == true)
				{
					RewardBackendAddonConfig addonConfig = (AddonConfig as RewardBackendAddonConfig);
					addonConfig.OnPickUpEvent.Invoke();
					
					// New reward arrived
					CheckAndSpawnRewards();
					
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Move an item from the inventory to the queue service.
		/// </summary>
		/// <returns><c>true</c>, if start2 unlock from inventory was secceded, <c>false</c> otherwise.</returns>
		/// <param name="_rewardItem">Headed to unlock reward item.</param>
		public bool Start2UnlockFromInventory(RewardItem _rewardItem)
		{
			if (RewardMgr != null && 
			    RewardMgr.Start2UnlockFromInventory(_rewardItem) == true)
			{
				(AddonConfig as RewardBackendAddonConfig).OnStartUnlockEvent.Invoke();
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Proxy method to move items from the inventory to the unlock service without specifying the unlock slot.
		/// </summary>
		/// <returns><c>true</c>, if start2 unlock from inventory was secceded, <c>false</c> otherwise.</returns>
		/// <param name="_inventorySlotIndex">Inventory slot index.</param>
		public bool Start2UnlockFromInventory(int _inventorySlotIndex)
		{
			if (RewardMgr != null && 
			    RewardMgr.Start2UnlockFromInventory(_inventorySlotIndex) == true)
			{
				(AddonConfig as RewardBackendAddonConfig).OnStartUnlockEvent.Invoke();
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Proxy method to move items from the inventory to the unlock service.
		/// </summary>
		/// <returns><c>true</c>, if start2 unlock from inventory was secceded, <c>false</c> otherwise.</returns>
		/// <param name="_inventorySlotIndex">Inventory slot index.</param>
		/// <param name="_unlockSlotIndex">Unlock slot index.</param>
		public bool Start2UnlockFromInventory(int _inventorySlotIndex, int _unlockSlotIndex)
		{
			if (RewardMgr != null && 
			    RewardMgr.Start2UnlockFromInventory(_inventorySlotIndex, _unlockSlotIndex) == true)
			{
				(AddonConfig as RewardBackendAddonConfig).OnStartUnlockEvent.Invoke();
				return true;
			}
			
			return false;
		}
		#endregion // ACTIONS
		
		#region BACKEND ADDON CALLBACKS
		internal void NotifyGachaConsumed()
		{
			CheckAndSpawnRewards();
		}

		private void OnGameNewEventHandler()
		{
			SetUpRewardManager();
		}
		
		private void OnGameLoadedEventHandler(bool success)
		{
			if (success)
			{
				SetUpRewardManager();
			}
		}
		
		/// <summary>
		/// Sets up the reward manager.
		/// </summary>
		private void SetUpRewardManager()
		{
			if (RewardMgr == null)
			{
				RewardBackendAddonConfig addonConfig = AddonConfig as RewardBackendAddonConfig;
				// Create the manager
				RewardMgr = new RewardManager(this,
				                              addonConfig.AvailableQueueSlots,
				                              addonConfig.AvailableUnlockSlots,
				                              GetUserData());

				// Attend Online Time.
				TimeManagerBackendAddon timeMgr = Singleton.Instance.GetAddon<IBackendAddon>(TimeManagerBackendAddon.ADDON_TOKEN) as TimeManagerBackendAddon;
				if (timeMgr != null) {
					// Setup
					RewardMgr.SetOnlineTime(Singleton.Instance, timeMgr);
					
					// First check
					CheckAndSpawnRewards();
				}
			}
		}
		
		/// <summary>
		/// Gets the user data.
		/// </summary>
		/// <returns>The user data.</returns>
		private RewardAddonUserData GetUserData()
		{
			return Singleton.Instance.UserMgr
				.GetCurrentUser.GetAddonData(ADDON_TOKEN) as RewardAddonUserData;
		}
		
		/// <summary>
		/// Checks the queue service and the world spawn points and spawns the new rewards.
		/// </summary>
		private void CheckAndSpawnRewards()
		{
			RewardBackendAddonConfig addonConfig = (AddonConfig as RewardBackendAddonConfig);
			RewardAddonUserData userData = GetUserData();
			// First check queue service.
			RewardMgr.CheckAndCreateGacha(addonConfig, userData);
			// Now check spawn points
			int[] spawnPointIds = addonConfig.SpawnManager.CheckAndCreateReward(userData);
			// GEt spawn points and create rewards
			foreach (SpawnPointGroup group in m_spawnPointGroups)
			{
				foreach(var sp in group.SpawnPoints.Where(_item => _item != null && spawnPointIds.Contains(_item.Id)))
				{
					SpawnReward(sp, group, addonConfig.SpawnManager);
				}
			}
		}
		
		/// <summary>
		/// Spawns a Reward game object.
		/// </summary>
		/// <param name="_spawnPoint">Spawn point.</param>
		/// <param name="_group">Group the spawn point belongs to.</param>
		/// <param name="_spawnManager">Spawner in charge of the spawn point.</param>
		private void SpawnReward(SpawnPoint _spawnPoint, SpawnPointGroup _group, RewardSpawner _spawnManager)
		{
			RewardItem reward = GetUserData().GetWorldRewardForSpawnPoint(_spawnPoint.Id);
			
			if (reward != null)
			{
				GameObject go = _spawnManager.SelectPrefab(reward);
				if (go != null)
				{
					// Instance the reward prefab
					GameObject goSpawnPoint = Object.Instantiate(go);
					if (goSpawnPoint != null)
					{
						// Init game object
						RewardSpawnPoint script = goSpawnPoint.GetComponent<RewardSpawnPoint>();
						if (script != null)
						{
							goSpawnPoint.transform.localPosition = 
								_spawnPoint.Position + _group.transform.position;
							
							goSpawnPoint.transform.rotation = _spawnPoint.Rotation;
							
							// Setup
							script.SetRewardItem(_spawnPoint.Id, 
							                        reward, 
							                        _spawnManager.SelectSprite(reward));
							
							// Move into the parent
							goSpawnPoint.transform.SetParent(_group.transform);

						}
						else
						{
							Object.Destroy(goSpawnPoint);
						}
					}
				}
			}
		}
		#endregion // BACKEND ADDON CALLBACKS
	}
}
