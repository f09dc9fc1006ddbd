/*
 * Keeps a player's saved reward state: rewards placed at world spawn points, a reward inventory,
 * unlock slots that time a reward before it can be claimed, gacha unlockers, deferred claims, and
 * cooldown expiry times. A reward moves from a spawn point into a free inventory slot
 * (AddReward2InventoryFromWorld), then into a free unlock slot with a start time
 * (Start2UnlockFromInventory), and is claimed from there once its unlocker allows it.
 * TickRewardUnlockers and TickGachaUnlockers advance the unlockers. Empty inventory and unlock
 * slots are null entries, so CheckIntegrity must pad both lists to the configured slot counts
 * before any free slot can be found. Inventory and unlock-slot moves, drops and gacha claims ask
 * the app to save.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.Utils;
using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Data;

namespace GameLibrary.Gameplay.Rewards.SaveGame.Data
{
	[DataClass("Reward USER", 0, 0)]
	public sealed class RewardAddonUserData : AddonUserData
	{
		/// <summary>
		/// A reward whose claim was deferred, kept with the double flag it was granted with;
		/// CheckIntegrity retries it.
		/// </summary>
		[DataClass("Pending 2 Claim Reward", 0, 0)]
		internal class Pending2ClaimReward : DataContainer
		{
			[Data("Is Double Reward")]
			public bool IsDoubleReward = false;
			[Child("Reward")]
			public RewardItem Reward = null;

			/// <summary>
			/// Passes the stored double flag through; a true result lets CheckIntegrity drop this
			/// entry.
			/// </summary>
			public bool Claim()
			{
				return Reward.Claim(IsDoubleReward);
			}
		}

		[Data("First Spawn Is Done")]
		public bool FirstSpawnIsDone = false;

		/// <summary>
		/// Like the other collections below, it starts null and every member dereferences it
		/// without a check, so it must be filled before any call.
		/// </summary>
		[Child("Gacha Rewards")]
		List<GachaUnlocker> m_gachaInventory = null;

		[Child("In World Rewards")]
		Dictionary<int, RewardItem> m_inWorldRewardItems = null;

		[Child("Reward Inventory")]
		List<RewardItem> m_rewardInventory = null;

		[Child("Unlock Slots")]
		List<RewardUnlocker> m_unlockSlots = null;

		[Child("Pending Claim Reward")]
		List<Pending2ClaimReward> m_pendingClaimRewards = null;

		/// <summary>
		/// Maps a cooldown key to the UTC time at which that cooldown ends.
		/// </summary>
		[Child("Cooldows")]
		Dictionary<string, DateTime> m_cooldows = null;

		public string AddonType { get { return RewardBackendAddon.ADDON_TOKEN; } }
		/// <summary>
		/// These getters return copies made by ToArray, so changing the arrays leaves the saved
		/// lists alone; the inventory and unlocker arrays include null entries for empty slots.
		/// </summary>
		public int[] WorldSpawnPointsWithRewards { get { return m_inWorldRewardItems.Keys.ToArray(); } }
		public GachaUnlocker[] GachaInventory { get { return m_gachaInventory.ToArray(); } }
		public RewardItem[] RewardInventorySlots { get { return m_rewardInventory.ToArray(); } }
		public RewardUnlocker[] RewardUnlockerSlots { get { return m_unlockSlots.ToArray(); } }

		/// <summary>
		/// Counts occupied inventory slots, not the pending-claim list: with 4 slots and 1 filled
		/// it returns 1.
		/// </summary>
		public int PendingRewardCount { get { return m_rewardInventory.Count(_item => _item != null); } }
		
		public void SetCooldown(string _key, int _cooldownInSeconds)
		{
			// Stores the end time, not the duration: a 60-second cooldown set now ends at UtcNow
			// plus 60 and replaces any earlier end for the key.
			DateTime date = DateTime.UtcNow.AddSeconds(_cooldownInSeconds);
			if (m_cooldows.ContainsKey(_key))
				m_cooldows[_key] = date;
			else
				m_cooldows.Add(_key, date);
		}

		/// <summary>
		/// Returns seconds left, which turn negative once the end has passed; an unknown key gives
		/// 0, so both unknown and expired keys give 0 or less.
		/// </summary>
		public double GetCooldown(string _key)
		{
			if (m_cooldows.ContainsKey(_key))
				return (m_cooldows[_key] - DateTime.UtcNow).TotalSeconds;
			return 0;
		}

		/// <summary>
		/// Padding only grows the lists up to the given counts and never trims them. Successful
		/// claims are collected first and removed after the loop, because removing from a List
		/// while enumerating it throws.
		/// </summary>
		public void CheckIntegrity(int _availableQueueSlots, int _availableUnlockSlots)
		{
			while (m_rewardInventory.Count < _availableQueueSlots)
				m_rewardInventory.Add(null);

			while (m_unlockSlots.Count < _availableUnlockSlots)
				m_unlockSlots.Add(null);

			List<Pending2ClaimReward> claimed = new List<Pending2ClaimReward>();
			foreach (Pending2ClaimReward claimInfo in m_pendingClaimRewards)
				if (claimInfo.Claim())
					claimed.Add(claimInfo);

			foreach (Pending2ClaimReward claimInfo in claimed)
				m_pendingClaimRewards.Remove(claimInfo);
		}

		public void AddPending2ClaimReward(RewardItem _reward, bool _isDoubleClaim)
		{
			m_pendingClaimRewards.Add(new Pending2ClaimReward() { IsDoubleReward = _isDoubleClaim, Reward = _reward });
		}

		public void RemovePending2ClaimReward(RewardItem _reward)
		{
			// Only the first entry holding this exact reference is removed; an unknown reward is
			// ignored.
			Pending2ClaimReward claimInfo = m_pendingClaimRewards.FirstOrDefault(_item => _item.Reward == _reward);
			if (claimInfo != null)
				m_pendingClaimRewards.Remove(claimInfo);
		}

        /// <summary>
        /// Keeps the first reward for a spawn point: returns false without replacing an existing
        /// one. No save is requested here.
        /// </summary>
        public bool AddWorldRewardForSpawnPoint(int _spawnPointId, RewardItem _rewardItem)
        {
            if (!WorldHaveRewardForSpawnPoint(_spawnPointId))
            {
                m_inWorldRewardItems.Add(_spawnPointId, _rewardItem);
				return true;
            }
			return false;
        }

        public bool WorldHaveRewardForSpawnPoint(int _spawnPointId)
        {
            return m_inWorldRewardItems.ContainsKey(_spawnPointId);
        }

		public RewardItem GetWorldRewardForSpawnPoint(int _spawnPointId)
        {
            if (WorldHaveRewardForSpawnPoint(_spawnPointId))
            {
                return m_inWorldRewardItems[_spawnPointId];
            }
            return null;
        }

        /// <summary>
        /// Private helper; AddReward2InventoryFromWorld calls it so the spawn entry is removed only
        /// once a free slot is found.
        /// </summary>
        bool RemoveWorldRewardForSpawnPoint(int _spawnPointId)
        {
            if (WorldHaveRewardForSpawnPoint(_spawnPointId))
            {
                m_inWorldRewardItems.Remove(_spawnPointId);
				return true;
            }
			return false;
        }

		/// <summary>
		/// A reward already held by any gacha unlocker is refused, so each reward is in the gacha
		/// list at most once; no save is requested here.
		/// </summary>
		public bool AddGachaToInventory(int _userIdData, RewardItem _rewardItem, DateTime _startTime)
		{
			if(!HasGachaReward(_rewardItem))
			{
				GachaUnlocker unlocker = new GachaUnlocker() { UserIdData = _userIdData };
				unlocker.SetRewardAndStartUnlock(_rewardItem, _startTime);
				m_gachaInventory.Add(unlocker);
				return true;
			}
			return false;
		}

		public bool HasGachaReward(RewardItem _rewardItem)
		{
			int index = m_gachaInventory.FindIndex(_iter => _iter.Reward == _rewardItem);
			return index >= 0;
		}

		public bool ClaimGachaFromUnlocker(GachaUnlocker _unlocker)
		{
			int index = m_gachaInventory.FindIndex(_iter => _iter == _unlocker);
			if (index >= 0)
				return ClaimGachaReward(index);
			return false;
		}
		
		public bool ClaimGachaReward(int _index)
		{
			if (_index < 0 || _index >= m_gachaInventory.Count)
				return false;

			// Removal shifts later entries down, so indexes held by callers go stale after a
			// successful claim.
			if (m_gachaInventory[_index] != null && m_gachaInventory[_index].Claim())
			{
				m_gachaInventory.RemoveAt(_index);
				RewardBackendAddon addon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(RewardBackendAddon.ADDON_TOKEN) as RewardBackendAddon;
				addon.NotifyGachaConsumed();
				Singleton<GameApp>.Instance.RequestSaveGame();
				return true;
			}
			return false;
		}

		public RewardItem GetRewardFromInventoryAt(int _index)
		{
			if (_index < 0 || _index >= m_rewardInventory.Count)
				return null;

			return m_rewardInventory[_index];
		}

		public RewardUnlocker GetRewardUnlockerAt(int _index)
		{
			if (_index < 0 || _index >= m_unlockSlots.Count)
				return null;
			
			return m_unlockSlots[_index];
		}

        /// <summary>
        /// Takes the first null slot. If the spawn point has no reward, every free slot fails the
        /// same check and the method returns false. The stored item is _item as given, not the one
        /// read from the spawn point.
        /// </summary>
        public bool AddReward2InventoryFromWorld(int _spawnPointId, RewardItem _item)
        {
            for (int i = 0; i < m_rewardInventory.Count; ++i)
            {
                if (m_rewardInventory[i] == null)
                {
                    if (RemoveWorldRewardForSpawnPoint(_spawnPointId))
                    {
                        m_rewardInventory[i] = _item;
                        Singleton<GameApp>.Instance.RequestSaveGame();
						return true;
                    }
                }
            }
            return false;
        }

		public bool DropRewardFromInventory(RewardItem _reward)
		{
			int index = m_rewardInventory.FindIndex(_iter => _iter == _reward);
			if (index >= 0)
				return DropRewardFromInventoryAt(index);
			return false;
		}

		/// <summary>
		/// Expects an index inside the list; out of range, List throws ArgumentOutOfRangeException.
		/// </summary>
		public bool DropRewardFromInventoryAt(int _index)
		{
			if (m_rewardInventory[_index] != null)
			{
				m_rewardInventory[_index] = null;
				Singleton<GameApp>.Instance.RequestSaveGame();
				return true;
			}
			return false;
		}

		public bool ClaimRewardFromUnlocker(RewardUnlocker _unlocker)
		{
			int index = m_unlockSlots.FindIndex(_iter => _iter == _unlocker);
			if (index >= 0)
				return ClaimRewardFromUnlockerAt(index);
			return false;
		}
		
		public bool ClaimRewardFromUnlockerAt(int _index)
		{
			if (_index < 0 || _index >= m_unlockSlots.Count)
				return false;

			// The slot is freed only when the unlocker's Claim reports success.
			if (m_unlockSlots[_index] != null && m_unlockSlots[_index].Claim())
			{
				m_unlockSlots[_index] = null;
				Singleton<GameApp>.Instance.RequestSaveGame();
				return true;
			}
			return false;
		}

		public bool Start2UnlockFromInventory(RewardItem _rewardItem, DateTime _startTime)
		{
			int index = m_rewardInventory.FindIndex(_iter => _iter == _rewardItem);
			if (index >= 0)
				return Start2UnlockFromInventory(index, _startTime);
			return false;
		}

		/// <summary>
		/// Tries each free unlock slot in order and stops at the first that accepts; an invalid or
		/// empty inventory index makes every attempt fail.
		/// </summary>
		public bool Start2UnlockFromInventory(int _index, DateTime _startTime)
		{
			for (int i = 0; i < m_unlockSlots.Count; ++i)
			{
				if (m_unlockSlots[i] == null && Start2UnlockFromInventory(_index, i, _startTime))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The reward moves rather than copies: with inventory [A, null] and unlock slots [null], a
		/// call with (0, 0) leaves inventory [null, null] and unlock slots [unlocker of A].
		/// </summary>
		public bool Start2UnlockFromInventory(int _inventorySlotIndex, int _unlockSlotIndex, DateTime _startTime)
		{
			if (_inventorySlotIndex < 0 || _inventorySlotIndex >= m_rewardInventory.Count)
				return false;

			if (m_rewardInventory[_inventorySlotIndex] == null)
				return false;

			if (_unlockSlotIndex < 0 || _unlockSlotIndex >= m_unlockSlots.Count)
				return false;

			if (m_unlockSlots[_unlockSlotIndex] != null)
				return false;
			
			RewardUnlocker newUnlocker = new RewardUnlocker();
			newUnlocker.SetRewardAndStartUnlock(m_rewardInventory[_inventorySlotIndex], _startTime);
			m_rewardInventory[_inventorySlotIndex] = null;
			m_unlockSlots[_unlockSlotIndex] = newUnlocker;
			Singleton<GameApp>.Instance.RequestSaveGame();
			return true;
		}

		/// <summary>
		/// Every occupied slot is ticked even after one returns true, so all unlockers advance; the
		/// result is true if any did.
		/// </summary>
		internal bool TickRewardUnlockers(bool _isValid4Claim, DateTime _currentTime)
		{
			bool ret = false;
			foreach (RewardUnlocker unlocker in m_unlockSlots.Where(_iter => _iter != null))
				if (unlocker.Tick(_isValid4Claim, _currentTime))
					ret = true;
			return ret;
		}

		internal bool TickGachaUnlockers(bool _isValid4Claim, DateTime _currentTime)
		{
			bool ret = false;
			foreach (GachaUnlocker unlocker in m_gachaInventory.Where(_iter => _iter != null))
				if (unlocker.Tick(_isValid4Claim, _currentTime))
					ret = true;
			return ret;
		}
	}
}
