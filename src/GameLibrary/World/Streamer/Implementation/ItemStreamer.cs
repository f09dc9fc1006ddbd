/*
 * Marks a placement point for one StreamedObject and holds at most one pooled instance of it. On
 * each check the instance is spawned or returned through the StreamPosition, and a new instance is
 * moved onto this transform's position and rotation.
 */
using UnityEngine;

namespace GameLibrary.World.Streamer.Implementation
{
	//====================================================
	// Custom
	[ExecuteInEditMode]
	public class ItemStreamer : MonoBehaviour
	{
		public StreamedObject StreamedObject; // should be setup on dropdown

		private string m_cachedName;
		private Transform m_cachedTransform;

		//! access variables
		public Vector3 Position { get { return m_cachedTransform.position; } }

		// used by the pooling system and for easier identification
		public bool IsLoaded { get; private set; }
		/// <summary>
		/// Set from the StreamedObject name, which is the same key the backend addon uses to create
		/// the pool.
		/// </summary>
		public string PoolName { get; private set; }

		// local variables
		protected GameObject m_instance;
        
		//! Interface - could mark ifndef EDITOR_ONLY
		internal virtual void RegisterSetup()
		{
			// RegisterSetup must run before Position, Load or SetPositionAndRotation are used,
			// since they read the cached transform.
			PoolName = StreamedObject != null ? StreamedObject.name : "None";
			m_cachedName = gameObject.name;
			m_cachedTransform = transform;
		}
		internal virtual void UnRegisterTearDown() {}

		internal virtual void CheckVisibility(StreamPosition _userPosition)
		{
			// Here this is typed as ItemStreamer, so the item overload of ShouldBeLoaded is
			// chosen, using the plain spawn and despawn distances.
			if (_userPosition.ShouldBeLoaded(this))
				Load(_userPosition);
			else
				Unload(_userPosition);
		}

		//! updates the position reference becaues we're affected by a WorldStreamer timer
		public void SetPositionAndRotation()
		{
			if (m_instance != null)
				m_instance.transform.SetPositionAndRotation(m_cachedTransform.position, m_cachedTransform.rotation);
		}

		//! forces local unload
		public void Unload(StreamPosition _userPosition)
		{
			if (m_instance != null)
			{
				// ask who spawned us to deal with it
				_userPosition.Despawn(this, m_instance);

				// reset
				m_instance = null;
				// Unload does nothing when no instance is held, so calling it again, or on an item
				// that never loaded, leaves IsLoaded unchanged.
				IsLoaded = false;
			}
		}

		/// <summary>
		/// Load sets IsLoaded to true on every call, including when an instance is already held.
		/// </summary>
		protected void Load(StreamPosition _userPosition)
		{
			if (m_instance == null && StreamedObject != null)
			{
				// if we spawn a thing, then immediately setup its transform
				m_instance = _userPosition.Spawn(this, m_cachedName);

				// setup physics based on pool spawning + enabling
				SetPositionAndRotation();
			}

			// signal we were check for spawning
			IsLoaded = true;
		}
	}
}
