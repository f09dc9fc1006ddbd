/*
 * Base settings and contract for deciding which areas and items are loaded around a viewer and how
 * their instances are spawned and despawned. Implementations supply the distance tests and the
 * spawning.
 */
using UnityEngine;

namespace GameLibrary.World.Streamer.Implementation
{
	//===================================================
	// Custom
	public abstract class StreamPosition : ScriptableObject
	{
		[HideInInspector] public float DoubleSpawnDistance;
		[HideInInspector] public float DoubleDespawnDistance;

		public float SpawnDistance = 100;
		public float DespawnDistance = 120;

		//! these are the viewer position and camera setup that may likely need to be installed at dynamic build time
		[HideInInspector] public Transform ViewerPosition;
		/// <summary>
		/// With no viewer, every axis is int.MaxValue, which puts the viewer beyond any spawn or
		/// despawn range.
		/// </summary>
		public Vector3 Position { get { return ViewerPosition != null ? ViewerPosition.position : Vector3.one * int.MaxValue; } }

		protected StreamPosition()
		{
		}

		/// <summary>
		/// Stores the squares of the distances, for example 100 and 120 give 10000 and 14400. It
		/// must run again after either distance changes.
		/// </summary>
		public void SetUp()
		{
			DoubleSpawnDistance = SpawnDistance * SpawnDistance;
			DoubleDespawnDistance = DespawnDistance * DespawnDistance;
		}

		//! Abstract Methods
		public abstract bool ShouldBeLoaded(AreaStreamer _zone);
		public abstract bool ShouldBeLoaded(ItemStreamer _item);

		//! spawns an object
		public abstract GameObject Spawn(ItemStreamer _owner, string _name);

		//! lets the prefab cull itself
		public abstract void Despawn(ItemStreamer _owner, GameObject _go);
	}
}
