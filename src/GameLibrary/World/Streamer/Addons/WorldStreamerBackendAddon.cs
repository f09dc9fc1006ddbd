/*
 * Keeps a list of registered WorldStreamer objects, creates one shared PoolManager pool for each
 * streamed content name, and runs a repeating coroutine that asks every world to update against
 * the configured stream position. Worlds enter and leave through Register and UnRegister. Both
 * stop the coroutine, change the world array and pool reference counts, and then try to start the
 * coroutine again. The coroutine only starts once the addon is initialized, a viewer transform is
 * set and at least one world is registered. Pools live under a single parent object that is
 * destroyed on deinitialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Addons.Interfaces;

using GameLibrary.World.Streamer.Addons.Config;
using GameLibrary.World.Streamer.Addons.Data;
using GameLibrary.World.Streamer.Implementation;

namespace GameLibrary.World.Streamer.Addons
{
	[DisallowMultipleComponent]
	public sealed class WorldStreamerBackendAddon : BackendAddon
	{
		/// <summary>
		/// Key that WorldStreamer and RunTimeStreamerViewer pass to GameApp.GetAddon to find this
		/// addon.
		/// </summary>
		public static string ADDON_TOKEN = "WorldStreamer";

		/// <summary>
		/// Replaced as a whole array on every change and never edited in place, so a running
		/// coroutine always iterates a complete array.
		/// </summary>
		private WorldStreamer[] m_worlds;
        	/// <summary>
        	/// Maps a pool name (the StreamedObject name) to the number of registered worlds that
        	/// list it; two worlds listing the same object give a count of 2.
        	/// </summary>
        	private Dictionary<string, int> m_poolRefCounts;
        	/// <summary>
        	/// Parent of every pool GameObject, so destroying it also removes the pool objects
        	/// beneath it.
        	/// </summary>
        	private GameObject m_poolParent;

		//! coroutine
		private IEnumerator m_updateCoroutine;

		public WorldStreamerBackendAddon(WorldStreamerBackendAddonConfig _config)
			: base (_config)
		{ }

		public RunTimeStreamPosition StreamPosition
		{
			get { return (AddonConfig as WorldStreamerBackendAddonConfig).StreamPosition; }
		}

		public override AddonData CreateAddonData() { return new WorldStreamerAddonData(); }
		protected override IEnumerator InitializeImpl(GameApp _theApp)
		{
			// Until this frame has passed, IsInitialized stays false, so StartWorldUpdate calls
			// made by early registrations return without starting; the update starts below.
			yield return null; // let other stuff init first
            
            		// set pool ref counters
            		m_poolRefCounts = new Dictionary<string, int>();

            		// create master pool parent
            		m_poolParent = new GameObject("Object Pools");
            		m_poolParent.transform.SetParent(_theApp.transform);

			// pool the worlds that registered early
			if (m_worlds != null)
				foreach (var world in m_worlds)
					RegisterPoolForWorld(world);

			// reset
			m_updateCoroutine = null;

			IsInitialized = true;

			StartWorldUpdate();
		}

		protected override void DeinitializedImpl()
		{
			// Clearing the viewer makes StreamPosition.Position report a far-off point; the update
			// stops until the addon is initialized again and a viewer is set.
			SetStreamerViewer(null);
			StopWorldUpdate();

			if (m_poolParent != null)
			{
				UnityEngine.Object.Destroy(m_poolParent);
				m_poolParent = null;
			}
		}

		public void SetStreamerViewer(RunTimeStreamerViewer _viewer)
		{
			var config = (AddonConfig as WorldStreamerBackendAddonConfig);

			// ensure data setup
			config.StreamPosition.SetUp();

			// SetUp runs first so the squared spawn and despawn distances match the current
			// settings before any update uses them.
			if (_viewer == null)
			{
				// nullify the viewer
				config.StreamPosition.ViewerPosition = null;
			}
			else
			{
				// set new position
				config.StreamPosition.ViewerPosition = _viewer.Position;

				// now that the viewer is set, start the updater again
				StartWorldUpdate();
			}
		}

		internal bool Register(WorldStreamer _world)
		{
			// A copy is built so the cached array is swapped in only after the world has been set
			// up and pooled.
			List<WorldStreamer> newList = m_worlds == null ?
				new List<WorldStreamer>(1) : new List<WorldStreamer>(m_worlds);

			// check if dup
			if (!newList.Contains(_world))
			{
				// pause updating
				StopWorldUpdate();

				// The world caches its areas and items before pools are made, and pools must exist
				// before the restarted coroutine can spawn anything.
				_world.RegisterSetup();

				// add its prefabs to the pool
                		RegisterPoolForWorld(_world);

				// append new world
				newList.Add(_world);

				// cache
				m_worlds = newList.ToArray();

				// resume processing
				StartWorldUpdate();

				return true;
			}

			return false;
		}

		internal bool UnRegister(WorldStreamer _world)
		{
			// UnRegister follows the same order as Register in reverse: tear down first, then
			// release pools, then swap in the shorter array.
			List<WorldStreamer> newList = new List<WorldStreamer>(m_worlds);

			// check if exist
			if (newList.Contains(_world))
			{
				// pause updating
				StopWorldUpdate();

				_world.UnRegisterTearDown();

				// pull out its prefabs
                		UnRegisterPoolForWorld(_world);

				// remove world
				newList.Remove(_world);

				// cache
				m_worlds = newList.ToArray();

				// resume processing
				StartWorldUpdate();

				return true;
			}

			return false;
		}

		private void StartWorldUpdate()
		{
			// make sure we're up and running first
			if (!IsInitialized)
				return;

			// Keeps at most one update coroutine running, because m_updateCoroutine is cleared
			// only by StopWorldUpdate.
			if (m_updateCoroutine != null)
				return;

			var cfg = (AddonConfig as WorldStreamerBackendAddonConfig);
			
			// needs feedback loop
			if (cfg.StreamPosition.ViewerPosition == null)
				return;

			// needs content work
			if (m_worlds == null || m_worlds.Length == 0)
				return;

			// start coroutine through my persistent singleton
			m_updateCoroutine = WorldUpdate();
			GameApp.Instance.StartCoroutine(m_updateCoroutine);
		}

		private void StopWorldUpdate()
		{
			// stop coroutine throug phte persistent singleton
			if (m_updateCoroutine != null)
			{
				GameApp.Instance.StopCoroutine(m_updateCoroutine);
				m_updateCoroutine = null;
			}
		}

		private IEnumerator WorldUpdate()
		{
			var cfg = (AddonConfig as WorldStreamerBackendAddonConfig);

			// wait initial time
			var waitObj = new WaitForSeconds(cfg.UpdateDelayInSeconds);
			// The same WaitForSeconds object is reused on every pass, so even the first pass comes
			// one full delay after the start.
			yield return waitObj;

			// grab consistent code/data around
			var numWorlds = m_worlds.Length;
			var position = cfg.StreamPosition;

			// numWorlds is read once, which holds because any change to m_worlds first stops this
			// coroutine and then starts a new one.
			while (true)
			{
				// go through worlds
				for (var i = 0; i < numWorlds; ++i)
					m_worlds[i].DoUpdate(position);

				// wait
				yield return waitObj;
			}
		}

		/// <summary>
		/// The pool for a name is created on the first registration that lists it, and every
		/// further listing only raises the count. For example, worlds A and B both listing "Tree"
		/// give one pool with a count of 2.
		/// </summary>
		private void RegisterPoolForWorld(WorldStreamer _world)
        	{
			if (m_poolRefCounts == null)
				return;

            		foreach (StreamedObject streamable in _world.AvailableObjects)
            		{
                		if (streamable != null)
                		{
                    			// first check if we need to add a new pool
                    			string poolName = streamable.name;

                    			// Only the first StreamedObject seen with a given name sets up the
                    			// pool through its CreatePrefabPool settings.
                    			if (!m_poolRefCounts.ContainsKey(poolName))
                    			{
                        			// marker, should auto reset
                        			m_poolRefCounts.Add(poolName, 0);

                        			// create new game object for a pool
                        			var poolGo = new GameObject(poolName);
                        			poolGo.transform.SetParent(m_poolParent.transform);

                        			// create pool (registered on the manager rather than being saved at the unity component)
                        			var pool = PathologicalGames.PoolManager.Pools.Create(poolName, poolGo);

                        			// create the prefab pool itself
                        			pool.CreatePrefabPool(streamable.CreatePrefabPool());
                    			}

                    			// increase ref count
                    			++m_poolRefCounts[poolName];
                		}
            		}
        	}

        	/// <summary>
        	/// Each listing lowers the count by one. When the count reaches 0 the pool is destroyed
        	/// through PoolManager and its entry is dropped, so a later registration creates the
        	/// pool again.
        	/// </summary>
        	private void UnRegisterPoolForWorld(WorldStreamer _world)
        	{
			if (m_poolRefCounts == null)
				return;

            		foreach (StreamedObject streamable in _world.AvailableObjects)
            		{
                		if (streamable != null)
                		{
                    			var poolName = streamable.name;

                    			// cache count
                    			var count = --m_poolRefCounts[poolName];

                    			// remove pool if not used
                    			if (count == 0)
                    			{
                        			// destroy game objects
                        			PathologicalGames.PoolManager.Pools.Destroy(poolName);

                        			// remove from ref count
                        			m_poolRefCounts.Remove(poolName);
                    			}
                		}
            		}
        	}
	}
}
