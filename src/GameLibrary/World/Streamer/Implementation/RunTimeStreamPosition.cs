/*
 * Decides loading by distance from the viewer, keeping a gap between the spawn and despawn
 * distances so objects near the edge do not flicker in and out. It spawns and despawns through the
 * PoolManager pool that matches the item's PoolName.
 */
using UnityEngine;

namespace GameLibrary.World.Streamer.Implementation
{
	[CreateAssetMenu(menuName = "Game Library/World/StreamPosition/RunTime")]
	public sealed class RunTimeStreamPosition : StreamPosition
	{
		// helper
		private float m_mag;
		private Vector3 m_zonePos;

		public override bool ShouldBeLoaded(AreaStreamer _zone)
		{
			m_zonePos = _zone.Position;
			
			m_mag = Pow(Position.x - m_zonePos.x)
				+ Pow(Position.y - m_zonePos.y)
				+ Pow(Position.z - m_zonePos.z);
			
			// With SpawnDistance 100, DespawnDistance 120 and Radius 50, an area loads within 150,
			// and once loaded it stays until the viewer is farther than 170.
			if (m_mag <= Pow(SpawnDistance + _zone.Radius))
				return true;

			return _zone.IsLoaded && 
				m_mag <= Pow(DespawnDistance + _zone.Radius);
		}

		public override bool ShouldBeLoaded(ItemStreamer _item)
		{
			m_mag = (Position - _item.Position).sqrMagnitude;

			// These values are squared by SetUp, so the test compares squared lengths: 110 m gives
			// 12100, which is above 10000 but below 14400 and so keeps only an already loaded
			// item.
			if (m_mag <= DoubleSpawnDistance)
				return true;

			return _item.IsLoaded && m_mag <= DoubleDespawnDistance;
		}

		/// <summary>
		/// The instance is parented under the owner's transform. When no pool has that name, null
		/// is returned and nothing is spawned.
		/// </summary>
		public override GameObject Spawn(ItemStreamer _owner, string _name)
		{
			// make sure a pool for our item exists
			if (PathologicalGames.PoolManager.Pools.ContainsKey(_owner.PoolName))
			{
				// spawn using the pool, using the prefab to be affected
				return PathologicalGames.PoolManager.Pools[_owner.PoolName]
					.Spawn(_owner.StreamedObject.Prefab2Use, _owner.transform).gameObject;
			}

			return null;
		}

		public override void Despawn(ItemStreamer _owner, GameObject _go)
		{
			// make sure a pool for our item exists
			if (PathologicalGames.PoolManager.Pools.ContainsKey(_owner.PoolName))
			{
				// despawn using the pool
				PathologicalGames.PoolManager.Pools[_owner.PoolName].Despawn(_go.transform);
			}
		}

		private float Pow(float _value)
		{
			return _value * _value;
		}
	}
}
