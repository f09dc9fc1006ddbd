using UnityEngine;

using System;
using System.Collections;

using GameLibrary.Core.App;
using GameLibrary.OnLine.Time.Addons;
using GameLibrary.OnLine.Time.Addons.Config;

using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Config;
using GameLibrary.Gameplay.Rewards.Addons.Data;
using GameLibrary.Gameplay.Rewards.SaveGame.Data;

namespace GameLibrary.Gameplay.Rewards
{
	/// <summary>
	/// Should not be modified, this is the class in charge of reward all the reward related logic.
	/// </summary>
	public sealed class RewardManager
	{
		#region MEMBERS
		private RewardBackendAddon m_owner;
		private RewardAddonUserData m_userData;
		private TimeManagerBackendAddon m_timeMgr;
		private IEnumerator m_timerUpdateCoroutine;
		#endregion // MEMBERS
		
		#region SETUP
		/// <summary>
		/// Initializes a new instance of the <see cref="RewardManager"/> class.
		/// </summary>
		/// <param name="_owner">Addon owner.</param>
		/// <param name="_availableQueueSlots">Available queuee slots.</param>
		/// <param name="_availableUnlockSlots">Available unlock slots.</param>
		/// <param name="_userData">Reward addon user data.</param>
		public RewardManager(RewardBackendAddon _owner, int _availableQueueSlots, int _availableUnlockSlots, RewardAddonUserData _userData)
		{
			// Setup userdata
			m_owner = _owner;
			m_userData = _userData;
			
			// Check
			m_userData.CheckIntegrity(_availableQueueSlots, _availableUnlockSlots);
		}
		
		/// <summary>
		/// Sets the online time.
		/// </summary>
		/// <param name="_theApp">The app.</param>
		/// <param name="_timeMgr">The time manager.</param>
		public void SetOnlineTime(GameApp _theApp, TimeManagerBackendAddon _timeMgr)
		{
			TimeManagerBackendAddon previousTimeMgr = m_timeMgr;
			m_timeMgr = _timeMgr;
			if (m_timeMgr != null) {
				if (previousTimeMgr != null) {
					(previousTimeMgr.AddonConfig as TimeManagerBackendAddonConfig).OnTimeReceivedEvent.RemoveListener(OnTimeReceivedEventHandler);
				}
				// Setup time.
				(m_timeMgr.AddonConfig as TimeManagerBackendAddonConfig).OnTimeReceivedEvent.AddListener(OnTimeReceivedEventHandler);
				
				// Coroutine logic
				if (m_timerUpdateCoroutine != null) {
					_theApp.StopCoroutine(m_timerUpdateCoroutine);
				}
				
				m_timerUpdateCoroutine = TickTimersCoroutine();
				_theApp.StartCoroutine(m_timerUpdateCoroutine);
			}
			else {
				// Coroutine logic
				if (m_timerUpdateCoroutine != null) {
					_theApp.StopCoroutine(m_timerUpdateCoroutine);
				}
				m_timerUpdateCoroutine = null;
				if (previousTimeMgr != null) {
					(previousTimeMgr.AddonConfig as TimeManagerBackendAddonConfig).OnTimeReceivedEvent.RemoveListener(OnTimeReceivedEventHandler);
				}
			}
		}
		#endregion // SETUP
		
		#region RESOURCE UNLOCK SERVICE
		/// <summary>
		/// Start unlocks from the specified inventory. This version will use the firt interestingly free unlock slot.
		/// Yet, if there is no unlock
		/// slot available the method will return false.
		/// </summary>
		/// <param name="_rewardItem">Reward item.</param>
		public bool Start2UnlockFromInventory(RewardItem _rewardItem)
		{
			if (m_timeMgr.HasReceivedTime == false)
			{
				return false;
			}
			
			return m_userData.Start2UnlockFromInventory(_rewardItem, m_timeMgr.LastReceivedServerTime);
		}

		/// <summary>
		/// Proxy method to start unlocking a reward without specifying the unlock slot.
		/// </summary>
		/// <param name="_inventorySlotIndex">Inventory slot index.</param>
		public bool Start2UnlockFromInventory(int _inventorySlotIndex)
		{
			if (m_timeMgr.HasReceivedTime == false)
			{
				return false;
			}
			
			return m_userData.Start2UnlockFromInventory(_inventorySlotIndex, m_timeMgr.LastReceivedServerTime);
		}
		
		/// <summary>
		/// Start unlocks from the specified inventory.
		/// </summary>
		/// <returns><c>true</c>, if start2 unlock from inventory was seccesful added, <c>false</c> otherwise.</returns>
		/// <param name="_inventorySlotIndex">Inventory slot index.</param>
		/// <param name="_unlockSlotIndex">Unlock slot index.</param>
		public bool Start2UnlockFromInventory(int _inventorySlotIndex, int _unlockSlotIndex)
		{
			if (m_timeMgr.HasReceivedTime == false)
			{
				return false;
			}
			
			return m_userData.Start2UnlockFromInventory(_inventorySlotIndex, _unlockSlotIndex, m_timeMgr.LastReceivedServerTime);
		}
		#endregion // RESOURCE UNLOCK SERVICE
		
		#region UTILS
		/// <summary>
		/// Checks the queue and if is time and if no gacha is stored, creates a new one.
		/// </summary>
		public int[] CheckAndCreateGacha(RewardBackendAddonConfig _addonConfig, RewardAddonUserData _addonUserData)
		{
			return _addonConfig.SpawnManager.CheckAndCreateGacha (_addonUserData, m_timeMgr.LastReceivedServerTime);
		}

		#endregion // UTILS
		
		#region TIMERS
		/// <summary>
		/// Raises the time received event handler.
		/// </summary>
		/// <param name="_updated">_updated.</param>
		/// <param name="_currentOnlineTime">_current online time.</param>
		private void OnTimeReceivedEventHandler(bool _updated, DateTime _currentOnlineTime)
		{
			// Update all timers
			TickTime(_updated, _currentOnlineTime);
		}

		/// <summary>
		/// Raises the interval timer event.
		/// </summary>
		private IEnumerator TickTimersCoroutine()
		{
			WaitForSeconds async = new WaitForSeconds(1.0f);
			while (true) {
				// Update all timers
				this.TickTime (false, m_timeMgr.LastReceivedServerTime);
				yield return async;
			}
		}
		
		/// <summary>
		/// Raises the time event.
		/// </summary>
		/// <param name="_isValid4Claim">If set to <c>true</c> _is valid.</param>
		/// <param name="_currentTime">_current time.</param>
		private void TickTime(bool _isValid4Claim, DateTime _currentTime)
		{
			RewardBackendAddonConfig addonConfig = (m_owner.AddonConfig as RewardBackendAddonConfig);
			if (m_userData.TickRewardUnlockers(_isValid4Claim, _currentTime) == true)
			{
				addonConfig.OnEndUnlockEvent.Invoke();
			}
			
			if (m_userData.TickGachaUnlockers(_isValid4Claim, _currentTime) == true)
			{
				addonConfig.OnGachaExpiredEvent.Invoke();
			}
		}
		#endregion // TIMERS
	}
}
