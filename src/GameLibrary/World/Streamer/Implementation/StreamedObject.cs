/*
 * Asset describing one streamed prefab together with the pool settings used to preload, limit and
 * cull its instances.
 */
using UnityEngine;

using PathologicalGames;

namespace GameLibrary.World.Streamer.Implementation
{
	[CreateAssetMenu(menuName = "Game Library/World/StreamObject")]
	public class StreamedObject : ScriptableObject
	{
		public GameObject Prefab2Use;

		//! preloading
		public bool PreloadTime; // if true
		public int PreloadAmount = 1;
		public int PreloadFrames = 2;
		public float PreloadDelay;

		//! limiting
		public bool LimitInstances; // if true
		public int LimitAmount = 100;
		public bool LimitFIFO; // else LIFO

		//! culling
		public bool CullDespawned; // if true
		public int CullAbove = 50;
		public int CullDelay = 60; // seconds
		public int CullMaxPerPass = 5;

		/// <summary>
		/// Copies each setting into a new PrefabPool built from Prefab2Use, so Prefab2Use must be
		/// assigned before a world that lists this object registers.
		/// </summary>
		public PrefabPool CreatePrefabPool()
		{
			return new PrefabPool(Prefab2Use.transform)
			{
				preloadAmount = PreloadAmount,
				preloadTime = PreloadTime,
				preloadFrames = PreloadFrames,
				preloadDelay = PreloadDelay,
				limitInstances = LimitInstances,
				limitAmount = LimitAmount,
				limitFIFO = LimitFIFO,
				cullDespawned = CullDespawned,
				cullAbove = CullAbove,
				cullDelay = CullDelay,
				cullMaxPerPass = CullMaxPerPass
			};
		}
	}
}
