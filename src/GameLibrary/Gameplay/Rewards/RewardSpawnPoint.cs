using UnityEngine;
using UnityEngine.Events;

using GameLibrary.Core.App;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Utils;

using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Data;

namespace GameLibrary.Gameplay.Rewards
{
	/// <summary>
	/// Reward spawn point. This is tha base class for all reward spawn points. 
	/// </summary>
	[RequireComponent(typeof(SphereCollider))]
	public abstract class RewardSpawnPoint : MonoBehaviour
	{
		#region MEMBERS
		private int m_spawnPointId;
		private RewardItem m_rewardItem;
		private Sprite[] m_sprites;
		
		// references
		private SphereCollider m_col;
		#endregion // MEMBERS
		
		#region PROPERTIES
		/// <summary>
		/// Gets the sprites.
		/// </summary>
		/// <value>The sprites.</value>
		public Sprite[] GetSprites
		{
			get{ return m_sprites;}
		}
		
		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public int Id
		{
			get{ return m_spawnPointId;}
		}
		#endregion // PROPERTIES
		
		#region UNITY
		protected virtual void Awake()
		{
			m_col = GetComponent<SphereCollider>();
		}
		#endregion // UNITY
		
		#region RESET
		/// <summary>
		/// Sets the reward item.
		/// </summary>
		/// <param name="_spawnPointId">Spawn point identifier.</param>
		/// <param name="_item">Reward item.</param>
		/// <param name="_sprites">Sprites.</param>
		public void SetRewardItem(int _spawnPointId, RewardItem _item, Sprite[] _sprites)
		{
			m_spawnPointId = _spawnPointId;
			m_rewardItem = _item;
			m_sprites = _sprites;
			m_isActive = true;
		}
		#endregion // RESET
		
		#region COLLIDER LOGIC
		/// <summary>
		/// Raises the trigger enter event.
		/// </summary>
		/// <param name="_other">Collider with reigid body bounding boxe.</param>
		private void OnTriggerEnter(Collider _other) {
			if (m_isActive && m_rewardItem != null && Singleton<GameApp>.IsInstanceValid && m_col.enabled) {
				GameApp theApp = Singleton<GameApp>.Instance;
				RewardBackendAddon backend = theApp.GetAddon<IBackendAddon> (RewardBackendAddon.ADDON_TOKEN) as RewardBackendAddon;
				if (backend != null && backend.AddReward2InventoryFromWorld(m_spawnPointId, m_rewardItem) == true) {
					m_rewardItem = null;
					OnPickUp ();
					OnPickUpEvent.Invoke ();
					theApp.RequestSaveGame (null);
					m_isActive = false;
				}
			}
		}
		#endregion // COLLIDER LOGIC
		
		#region POINT OUT
		/// <summary>
		/// Called when the point wass pickedup by the player.
		/// </summary>
		protected abstract void OnPickUp();
		#endregion // POINT OUT
		
		#region EVENTS
		/// <summary>
		/// Pick up event.
		/// </summary>
		[System.Serializable]
		public class PickUpEvent : UnityEvent {} // Class PickUpEvent
		/// <summary>
		/// The on pick up event.
		/// </summary>
		public PickUpEvent OnPickUpEvent = new PickUpEvent();
		#endregion // EVENTS
		
		#region STATE
		private bool m_isActive = true;
		#endregion // STATE
	}
}
