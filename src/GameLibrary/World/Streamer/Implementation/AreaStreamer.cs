/*
 * Streams a group of items as one unit: while the viewer is within range of the area's radius, the
 * area and every descendant ItemStreamer are checked one by one, and outside that range all of
 * them are unloaded at once.
 */
using UnityEngine;

namespace GameLibrary.World.Streamer.Implementation
{
	//====================================================,
	// Custom
	public class AreaStreamer : ItemStreamer
	{
		public float Radius;
        
		[HideInInspector] public float DoubleRadius;

		//! Cached Values - avoid some bookkeeping
		private ItemStreamer[] m_childItems;
		private int m_numChilds;
		
		private ItemStreamer m_iterationHelper;

		//! Constructors
		public AreaStreamer() : base () {}

		//! Interface - could mark ifndef EDITOR_ONLY
		internal override void RegisterSetup()
		{
			base.RegisterSetup();

			// Holds Radius squared, for example 10 gives 100.
			DoubleRadius = Radius * Radius;

			// grab child items to setup
			m_childItems = GetComponentsInChildren<ItemStreamer>(true);
			// GetComponentsInChildren also returns this component and all deeper descendants,
			// which is why the loops skip self and why items under nested areas are reached here
			// too.
			m_numChilds = m_childItems.Length;

			// loop though childs to setup
			foreach (var item in m_childItems)
			{
				// skip self
				if (item == this)
					continue;
				
				item.RegisterSetup();
			}
		}
		
		internal override void UnRegisterTearDown()
		{
			// loop though childs to unsetup
			foreach (var item in m_childItems)
			{
				// skip self
				if (item == this)
					continue;
				
				item.UnRegisterTearDown();
			}

			// nuke
			m_childItems = null;

			base.UnRegisterTearDown();
		}

		/// <summary>
		/// Because this is typed as AreaStreamer, the area overload of ShouldBeLoaded is chosen,
		/// and it tests distance against the spawn or despawn distance plus Radius. Children are
		/// then checked with their own item test.
		/// </summary>
		internal override void CheckVisibility(StreamPosition _userPosition)
		{
			// check activity first since its a check with no bookkeeping
			if (base.gameObject.activeInHierarchy && _userPosition.ShouldBeLoaded(this))
			{
				// spawn myself
				Load(_userPosition);
				
				// loop though childs to spawn
				for (int i = 0; i < m_numChilds; ++i)
				{
					// cached helper
					m_iterationHelper = m_childItems[i];
					
					// skip self
					if (m_iterationHelper == this)
						continue;
					
					// recurse check
					m_iterationHelper.CheckVisibility(_userPosition);
				}
			}
			else
			{
				// despawn myself
				Unload(_userPosition);

				// loop though childs
				for (int i = 0; i < m_numChilds; ++i)
				{
					// cached helper
					m_iterationHelper = m_childItems[i];
					
					// skip self
					if (m_iterationHelper == this)
						continue;
					
					// force unload since we were too far out
					m_iterationHelper.Unload(_userPosition);
				}
			}
		}
	}
}
