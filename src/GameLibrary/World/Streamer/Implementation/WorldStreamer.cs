/*
 * Root of one streamed world. It registers itself with the backend addon while enabled, caches
 * every descendant AreaStreamer at registration, and checks each of them in turn when the addon
 * calls DoUpdate.
 */
using System.Collections.Generic;

using UnityEngine;

using GameLibrary.Core.App;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Utils;

using GameLibrary.World.Streamer.Addons;

namespace GameLibrary.World.Streamer.Implementation
{
	//====================================================
	// Custom
	public class WorldStreamer : MonoBehaviour
	{
		public List<StreamedObject> AvailableObjects;

		private AreaStreamer[] m_childAreas;
		private int m_numChilds, m_updateIterator;

		//! skip empty constructor

		//! Unity CallBacks
		private void OnEnable()
		{
			// get my backend addon
			var driver = GetAddon();
			if (driver != null)
				driver.Register(this);
		}

		private void OnDisable()
		{
			// get my backend addon
			var driver = GetAddon();
			if (driver != null)
				driver.UnRegister(this);
		}

		//! interface
		internal void RegisterSetup()
		{
			// Inactive children are included, so areas that start disabled are set up as well.
			// Each area's CheckVisibility still skips its own checks while it is inactive.
			m_childAreas = GetComponentsInChildren<AreaStreamer>(true);
			m_numChilds = m_childAreas.Length;

			foreach(var area in m_childAreas)
				area.RegisterSetup();
		}

		internal void UnRegisterTearDown()
		{
			foreach(var area in m_childAreas)
				area.UnRegisterTearDown();

			m_childAreas = null;
		}

		/// <summary>
		/// Areas are checked in the order returned by GetComponentsInChildren, and each pass starts
		/// again from the first one.
		/// </summary>
		internal void DoUpdate(StreamPosition _streamPosition)
		{
			m_updateIterator = 0;

			while (m_updateIterator < m_numChilds)
				m_childAreas[m_updateIterator++].CheckVisibility(_streamPosition);
		}

		// helpers
		private WorldStreamerBackendAddon GetAddon()
		{
			if (GameApp.IsInstanceValid)
			{
				return GameApp.Instance.GetAddon<IBackendAddon>(
					WorldStreamerBackendAddon.ADDON_TOKEN) as WorldStreamerBackendAddon;
			}

			return null;
		}
	}
}
