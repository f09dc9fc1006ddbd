// Stand-in for the parts of PathologicalGames' PoolManager this copy lacks (SpawnPoolsDict, SpawnPool,
// PrefabPool): a small working pool. Spawn reuses a despawned instance before making a new one;
// a prefab pool preloads, limits (FIFO reuse of the oldest or refusal) and culls despawned
// instances as its fields say. Instances are made and destroyed through InstanceHandler.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// The pools by name; a pool is a component on its own GameObject
	/// </summary>
	public class SpawnPoolsDict : Dictionary<string, SpawnPool>
	{
		public SpawnPool Create(string _poolName, GameObject _owner)
		{
			var pool = _owner.AddComponent<SpawnPool>();
			pool.poolName = _poolName;
			Add(_poolName, pool);
			return pool;
		}

		public bool Destroy(string _poolName)
		{
			SpawnPool pool;
			if (!TryGetValue(_poolName, out pool))
				return false;
			Remove(_poolName);
			if (pool != null)
				Object.Destroy(pool.gameObject);
			return true;
		}
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName;
		public readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

		void OnDestroy()
		{
			SpawnPool registered;
			if (poolName != null && PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this)
				PoolManager.Pools.Remove(poolName);
		}

		public void CreatePrefabPool(PrefabPool _prefabPool)
		{
			_prefabPool.m_spawnPool = this;
			prefabPools.Add(_prefabPool);
			if (_prefabPool.preloadTime)
				StartCoroutine(_prefabPool.PreloadOverTime());
			else
				_prefabPool.Preload(_prefabPool.preloadAmount);
		}

		/// <summary>
		/// An instance of _prefab (a new prefab gets a default prefab pool) placed at _parent; null when
		/// the prefab pool is at its limit and does not reuse
		/// </summary>
		public Transform Spawn(GameObject _prefab, Transform _parent)
		{
			var prefabPool = prefabPools.FirstOrDefault(p => p.prefab == _prefab.transform);
			if (prefabPool == null)
				CreatePrefabPool(prefabPool = new PrefabPool(_prefab.transform) { preloadAmount = 0 });
			var instance = prefabPool.SpawnInstance();
			if (instance == null)
				return null;
			instance.SetParent(_parent, false);
			instance.localPosition = Vector3.zero;
			instance.localRotation = Quaternion.identity;
			instance.gameObject.SetActive(true);
			return instance;
		}

		public void Despawn(Transform _instance)
		{
			var prefabPool = prefabPools.FirstOrDefault(p => p.m_spawned.Contains(_instance));
			if (prefabPool == null)
			{
				Debug.LogWarning(poolName + " does not hold " + _instance.name);
				return;
			}
			prefabPool.DespawnInstance(_instance);
			if (prefabPool.cullDespawned && !prefabPool.m_culling && prefabPool.m_despawned.Count > prefabPool.cullAbove)
				StartCoroutine(prefabPool.Cull());
		}
	}

	public class PrefabPool
	{
		public Transform prefab;

		public int preloadAmount = 1;
		public bool preloadTime;
		public int preloadFrames = 2;
		public float preloadDelay;

		public bool limitInstances;
		public int limitAmount = 100;
		public bool limitFIFO;

		public bool cullDespawned;
		public int cullAbove = 50;
		public int cullDelay = 60;
		public int cullMaxPerPass = 5;

		internal SpawnPool m_spawnPool;
		internal readonly List<Transform> m_spawned = new List<Transform>();
		internal readonly List<Transform> m_despawned = new List<Transform>();
		internal bool m_culling;

		public PrefabPool(Transform _prefab)
		{
			prefab = _prefab;
		}

		public int totalCount
		{
			get { return m_spawned.Count + m_despawned.Count; }
		}

		internal void Preload(int _amount)
		{
			for (int i = 0; i < _amount && !(limitInstances && totalCount >= limitAmount); ++i)
				m_despawned.Add(NewInstance());
		}

		internal IEnumerator PreloadOverTime()
		{
			yield return new WaitForSeconds(preloadDelay);
			int frames = Mathf.Max(preloadFrames, 1);
			for (int frame = 0; frame < frames; ++frame)
			{
				Preload(preloadAmount / frames + (frame < preloadAmount % frames ? 1 : 0));
				yield return null;
			}
		}

		internal Transform SpawnInstance()
		{
			Transform instance;
			if (m_despawned.Count > 0)
			{
				instance = m_despawned[0];
				m_despawned.RemoveAt(0);
			}
			else if (limitInstances && totalCount >= limitAmount)
			{
				if (!limitFIFO || m_spawned.Count == 0)
					return null;
				instance = m_spawned[0];
				m_spawned.RemoveAt(0);
			}
			else
			{
				instance = NewInstance();
			}
			m_spawned.Add(instance);
			return instance;
		}

		internal void DespawnInstance(Transform _instance)
		{
			m_spawned.Remove(_instance);
			m_despawned.Add(_instance);
			_instance.gameObject.SetActive(false);
			_instance.SetParent(m_spawnPool.transform, false);
		}

		/// <summary>
		/// After cullDelay seconds, destroys despawned instances above cullAbove, cullMaxPerPass per pass
		/// </summary>
		internal IEnumerator Cull()
		{
			m_culling = true;
			while (m_despawned.Count > cullAbove)
			{
				yield return new WaitForSeconds(cullDelay);
				for (int i = 0; i < cullMaxPerPass && m_despawned.Count > cullAbove; ++i)
				{
					InstanceHandler.DestroyInstance(m_despawned[0].gameObject);
					m_despawned.RemoveAt(0);
				}
			}
			m_culling = false;
		}

		private Transform NewInstance()
		{
			var instance = InstanceHandler.InstantiatePrefab(prefab.gameObject, Vector3.zero, Quaternion.identity).transform;
			instance.name = prefab.name + (totalCount + 1).ToString("000");
			instance.gameObject.SetActive(false);
			instance.SetParent(m_spawnPool.transform, false);
			return instance;
		}
	}
}
