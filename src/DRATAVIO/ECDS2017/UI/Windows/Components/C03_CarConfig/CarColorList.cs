/*
 * Lists the paint colors a car can take as a single-selection list, built from AvailableCarColors
 * through a private cache. When the selection holds at least one item, the first selected color is
 * painted onto the garage stand car and its id is raised through OnCarColorChangeEvent. The garage
 * stand is located lazily on list population, so selection changes before that are not passed on.
 * ResetSelection brings the selection back to the color saved on the current car.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

using GameLibrary.Core;
using GameLibrary.Core.Addons;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;

using GameLibrary.Core.UI.Windows.Utils;
using GameLibrary.Core.Addons.Utils;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.UI.Garage;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.C03_CarConfig
{
    public class CarColorList : ProxySelectableList<CarColor>
    {
        /// <summary>
        /// A serializable UnityEvent subclass, so listeners taking a CarColorType can be assigned
        /// in the inspector.
        /// </summary>
        [System.Serializable]
        public class CarColorChangeEvent : UnityEvent<CarColorType> { }

        public AvailableCarColors CarColors;

        public CarColorChangeEvent OnCarColorChangeEvent = new CarColorChangeEvent();

        public override bool AllowMultiSelection => false;
        private GarageStandCarSelector m_garageStand;

        #region Proxy Methods

        /// <summary>
        /// Returns the first selected proxy, or null when nothing is selected.
        /// </summary>
        public CarColorProxy GetSelectedProxy => (m_selecteds.Count > 0) ? m_selecteds[0] as CarColorProxy : null;

        public void ResetSelection()
        {
            // Calls the count handler directly with the current count, so the stand repaint and
            // the color event run after reselection.
            SelectDefaultItems();

            OnSelectedCountChangeEventHandler(m_selecteds.Count);
        }

        #endregion


        protected override CacheList<CarColor> CreateCachedItemList(GameLibrary.Core.Addons.Addon theAddon)
        {
            return new CachedCarColorList(CarColors, m_theAddon);
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            OnSelectedCountChangeEvent.AddListener(OnSelectedCountChangeEventHandler);
            m_cache.OnPopulateListEvent.AddListener(OnPopulateListEventHandler);
        }
        protected override void UnRegisterEvents()
        {
            OnSelectedCountChangeEvent.RemoveListener(OnSelectedCountChangeEventHandler);
            m_cache.OnPopulateListEvent.RemoveListener(OnPopulateListEventHandler);

            base.UnRegisterEvents();
        }

        protected override ProxyListItem<CarColor> GetProxyComponent(GameObject go)
        {
            return go.GetComponent<CarColorProxy>();
        }

        protected override void SelectDefaultItems()
        {
            var saveGameSlot = GameApp.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
            var carColor = saveGameSlot.CurrentCarData.SelectedCarColor;

            // Finds the entry whose color id matches the one saved on the current car; if none
            // matches, nothing is selected.
            var defaultItem = m_items.FirstOrDefault((_i) => { return _i.Item.Id == carColor; });
            if (defaultItem != null)
            {
                defaultItem.Select();
            }
        }

        #region Event Handlers
        protected void OnPopulateListEventHandler(CacheList<CarColor>.OnPopulateListEventData _data)
        {
            // The stand is searched for only while it is still unset, and is kept afterwards.
            if (m_garageStand == null)
            {
                m_garageStand = FindObjectOfType<GarageStandCarSelector>();
            }
        }

        private void OnSelectedCountChangeEventHandler(int _count)
        {
            // Does nothing when there are zero selections or when no stand has been found yet.
            if (_count > 0 && m_garageStand != null)
            {
                CarColor color = (m_selecteds[0] as CarColorProxy).Item;
                m_garageStand.ChangePaint(color);
                OnCarColorChangeEvent.Invoke(color.Id);
            }
        }
        #endregion


        private sealed class CachedCarColorList : CacheList<CarColor>
        {
            private AvailableCarColors m_carColors;

            public CachedCarColorList(AvailableCarColors _cars, Addon owner) : base(owner)
            {
                m_carColors = _cars;
            }

            protected override bool DataIsLocal => true;

            protected override void PopulateListImpl(System.Action<CarColor[]> callback)
            {
                // Hands every configured color to the callback at once, in asset order.
                callback.Invoke(m_carColors.Colors.ToArray());
            }

            protected override bool IsDuplicatedImpl(CarColor newItem, CarColor oldItem)
            {
                // Two entries count as duplicates when == holds between the two CarColor
                // references.
                return newItem == oldItem;
            }

            protected override void RemoveImpl(CarColor oldItem, System.Action<bool> callback)
            {
                // Removal always answers false through the callback.
                callback.Invoke(false);
            }
        }
    }
}
