/*
 * Supplies the zone picker's list: a single-selection list whose items are the spawn locations of
 * an AvailableSpawnLocations asset, each shown through a SpawnLocationProxy component.
 * CreateCachedItemList builds a local, read-only cache that hands the asset's Locations array
 * straight back. SelectDefaultItems preselects the proxy for the zone stored in the current save
 * slot. GetSelectedProxy gives the selection to A03_ModeSelectionZonesWindowViewController, which
 * writes it back to the slot.
 */
using System;
using System.Linq;
using GameLibrary.Core.Addons.Utils;
using UnityEngine;
using DRATAVIO.ECDS2017.Gameplay.Common;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.A03_ModeSelectionZones
{
    using System.Collections.Generic;
    using GameLibrary.Core.Addons;
    using GameLibrary.Core.Addons.Interfaces;
    using GameLibrary.Core.Addons.Utils;
    using GameLibrary.Core.App;
    using GameLibrary.Core.UI.Windows.Utils;
    using GameLibrary.Core.Utils;
    using UnityEngine;

    /// <summary>
    /// The SpawnLocationList implements the behaviour of itself, by inheriting
    /// from the ProxySelectableList class.
    /// </summary>
    public class SpawnLocationList : ProxySelectableList<DRATAVIO.ECDS2017.Gameplay.Common.SpawnLocation>
    {
        #region Fields

        /// <summary>
        /// The spawn locations
        /// </summary>
        public AvailableSpawnLocations SpawnLocations, DebugSpawnLocations;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether [allow multi selection].
        /// </summary>
        /// <value><c>true</c> if [allow multi selection]; otherwise, <c>false</c>.</value>
        public override bool AllowMultiSelection
        {
            get
            {
                // Always false; GetSelectedProxy relies on this by looking only at the first
                // selected entry.
                return false;
            }
        }

        /// <summary>
        /// This method gets the selected spawn location proxy from
        /// the ProxySelectableList base type.
        /// </summary>
        /// <value>The get select proxy.</value>
        public SpawnLocationProxy GetSelectedProxy
        {
            get
            {
                // Returns null when nothing is selected, and the as cast also gives null if the
                // selected item is not a SpawnLocationProxy.
                return this.m_selecteds.Count > 0 ? this.m_selecteds[0] as SpawnLocationProxy : null;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// This method creates the actual Cached Spawn Locations List
        /// for the component.
        /// </summary>
        /// <param name="theAddon">The addon.</param>
        /// <returns>New Cached Spawn Locations List</returns>
        protected override CacheList<SpawnLocation> CreateCachedItemList(Addon theAddon)
        {
            // Builds the cache from both location assets and this list's m_theAddon.
            return new CachedSpawnLocationsList(this.SpawnLocations, this.DebugSpawnLocations, this.m_theAddon);
        }

        /// <summary>
        /// Gets the ProxyListItem component we want to operate on.
        /// </summary>
        /// <param name="go">The go.</param>
        /// <returns>A SpawnLocationProxy component</returns>
        protected override ProxyListItem<SpawnLocation> GetProxyComponent(GameObject go)
        {
            // Returns null for an object without a SpawnLocationProxy component.
            return go.GetComponent<SpawnLocationProxy>();
        }

        /// <summary>
        /// Selects the default items.
        /// </summary>
        protected override void SelectDefaultItems()
        {
            // Reads the zone saved in the current user's slot.
            var slot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<SaveGame.Data.ECDS2017Slot>();
            var zone = slot.SelectedZone;
            // Matches by zone: the first proxy whose location ZoneId equals the saved zone's
            // ZoneType is chosen. With no match, nothing is preselected.
            var proxy = this.m_items.FirstOrDefault(_i => _i.Item.ZoneId == zone.ZoneType);
            if (proxy != null)
            {
                proxy.Select();
            }
        }

        /// <summary>
        /// Class <c>CachedSpawnLocationsList</c> handles a CacheList for this proxy list.
        /// </summary>
        private sealed class CachedSpawnLocationsList : CacheList<SpawnLocation>
        {
            /// <summary>
            /// The spawn locations
            /// </summary>
            private AvailableSpawnLocations m_spawnLocations;
            
            /// <summary>
            /// Initializes a new instance of the <see cref="CachedSpawnLocationsList"/> class.
            /// </summary>
            /// <param name="_spawnLocations">The spawn locations.</param>
            /// <param name="owner">The owner addon instance.</param>
            public CachedSpawnLocationsList(AvailableSpawnLocations _spawnLocations, AvailableSpawnLocations _debugSpawnLocations, Addon owner)
                : base(owner)
            {
                this.m_spawnLocations = _spawnLocations;
            }

            /// <summary>
            /// Gets a value indicating whether [data is local].
            /// </summary>
            /// <value><c>true</c> if [data is local]; otherwise, <c>false</c>.</value>
            protected override bool DataIsLocal
            {
                // Always true: the items come straight from the asset held in m_spawnLocations.
                get { return true; }
            }

            /// <summary>
            /// Populates the list implementacion.
            /// </summary>
            /// <param name="callback">The callback to call when the list is populated.</param>
            protected override void PopulateListImpl(Action<SpawnLocation[]> callback)
            {
                // Calls back synchronously with the asset's array as it is, so the list order is
                // the asset's order.
                callback(this.m_spawnLocations.Locations);
            }

            /// <summary>
            /// Determines whether the specified items is duplicated.
            /// </summary>
            /// <param name="newItem">The new item.</param>
            /// <param name="oldItem">The old item.</param>
            /// <returns><c>true</c> if the specified items is duplicated; otherwise, <c>false</c>.</returns>
            protected override bool IsDuplicatedImpl(SpawnLocation newItem, SpawnLocation oldItem)
            {
                // Two entries count as the same only when == holds between them.
                return newItem == oldItem;
            }

            /// <summary>
            /// Removes the implementation.
            /// </summary>
            /// <param name="oldItem">The old item.</param>
            /// <param name="callback">The callback to call when the item is removed.</param>
            protected override void RemoveImpl(SpawnLocation oldItem, Action<bool> callback)
            {
                // Always reports failure and removes nothing, so the cached list keeps every
                // configured location.
                callback(false);
            }
        }

        #endregion
    }
}
