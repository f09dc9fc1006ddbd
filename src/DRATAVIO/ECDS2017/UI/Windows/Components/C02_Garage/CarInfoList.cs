/*
 * Single-selection garage list of CarInfo entries, ordered by the tweak data's CarOrder. The
 * nested CachedCarInfoList fills the cache from the Cars asset, and the cache's populate event
 * then selects the proxy that matches m_selectedCarType. The selected type is written by
 * SelectCar, SelectNext and SelectPrevious. It is also updated by user selection through
 * OnSelectedCountChangeEventHandler. m_isPopulated decides whether a type set by code is applied
 * now or only stored until the list populates. On first display, SelectDefaultItems picks the save
 * slot's selected car.
 */
using System;
using System.Linq;

using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Addons.Utils;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Windows.Utils;
using UnityEngine;

using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;

using GameLibrary.Gameplay.Tweaks.Addons;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.SaveGame.Data;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.C02_Garage {
	public class CarInfoList : ProxySelectableList<CarInfo> {
		#region Public Consts
		#endregion

		#region Privs & Protecs
		/// <summary>
		/// True from the first populate event until UnRegisterEvents; while false, SelectCar only
		/// stores the type.
		/// </summary>
		private bool m_isPopulated;
		/// <summary>
		/// Car type to keep selected; it survives repopulation and drives next and previous
		/// navigation.
		/// </summary>
		private CarType m_selectedCarType;
		#endregion

		#region Static Accessors
		#endregion

		#region Accessors
		#endregion

		#region Puvlic Accessors
		#endregion

		#region Protected Accessors
		#endregion

		#region Override Accessors
		public override bool AllowMultiSelection {
			get { return false; }
		}

		/// <summary>
		/// Returns null when nothing is selected; with multi-selection off, at most the first entry
		/// matters.
		/// </summary>
		public CarInfoProxy GetSelectedProxy {
			get { return (m_selecteds.Count > 0 ? m_selecteds[0] as CarInfoProxy : null); }
		}
		#endregion

		#region Inspector
		public AvailableCars Cars;
		public AvailableCars DebugCars;
		#endregion

		#region Unity
		public CarInfoList() : base() { }
		#endregion

		#region Public Methods
		/// <summary>
		/// Wraps around the cached order and needs at least one cached item. For example, with
		/// order [A,B,C] and C selected, idx is 3, which equals Length, so A is chosen. A type not
		/// in the list gives IndexOf -1, so idx 0 selects the first car.
		/// </summary>
		public void SelectNext() {
			CarType[] types = m_cache.GetItems.Select(_item => _item.CarType).ToArray();
			int idx = Array.IndexOf(types, m_selectedCarType) + 1;
			SelectCar((idx == types.Length) ? types[0] : types[idx]);
		}

		/// <summary>
		/// Mirror of SelectNext: with [A,B,C] and A selected, idx is -1, so C is chosen. A type not
		/// in the list gives -2, which also selects the last car.
		/// </summary>
		public void SelectPrevious() {
			CarType[] types = m_cache.GetItems.Select(_item => _item.CarType).ToArray();
			int idx = Array.IndexOf(types, m_selectedCarType) - 1;
			SelectCar((idx < 0) ? types[types.Length - 1] : types[idx]);
		}

		public void SelectCar(CarType _type) {
			m_selectedCarType = _type;
			if (m_isPopulated == true) {
				// Reuses the populate handler to select the proxy that matches the new type
				// without reloading data.
				OnPopulateListEventHandler(null);
			}
		}
		#endregion

		#region Private Methods
		#endregion

		#region Protected Methods
		protected override CacheList<CarInfo> CreateCachedItemList(Addon theAddon) {
			return new CachedCarInfoList(Cars, DebugCars, m_theAddon);
		}

		protected override void RegisterEvents() {
			base.RegisterEvents();

			OnSelectedCountChangeEvent.AddListener(OnSelectedCountChangeEventHandler);
			m_cache.OnPopulateListEvent.AddListener(OnPopulateListEventHandler);
		}

		protected override void UnRegisterEvents() {
			m_isPopulated = false;
			m_cache.OnPopulateListEvent.RemoveListener(OnPopulateListEventHandler);
			OnSelectedCountChangeEvent.RemoveListener(OnSelectedCountChangeEventHandler);
			base.UnRegisterEvents();
		}

		protected override ProxyListItem<CarInfo> GetProxyComponent(GameObject go) {
			return go.GetComponent<CarInfoProxy>();
		}

		/// <summary>
		/// Reads the current user's slot, so a current user with a current slot must exist when the
		/// list fills.
		/// </summary>
		protected override void SelectDefaultItems() {
			ECDS2017Slot slot = GameApp.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
			CarType carId = slot.SelectedCarType;

			ProxyListItem<CarInfo> proxy = m_items.FirstOrDefault(_i => _i.Item.CarType == carId);
			if (proxy != null) {
				proxy.Select();
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// The data argument is unused, which is why SelectCar can pass null. The loop stops at the
		/// first proxy whose type matches, and selects nothing if none matches.
		/// </summary>
		protected void OnPopulateListEventHandler(CacheList<CarInfo>.OnPopulateListEventData _data) {
			m_isPopulated = true;

			ProxyListItem<CarInfo>[] proxies = GetAllItems;
			for (int i = 0; i < proxies.Length; i++) {
				CarInfoProxy proxy = proxies[i] as CarInfoProxy;
				if (proxy.Item.CarType == m_selectedCarType) {
					proxy.Select();
					break;
				}
			}
		}

		/// <summary>
		/// Keeps the stored type in step with clicks on proxies; a count of zero leaves the last
		/// type in place.
		/// </summary>
		private void OnSelectedCountChangeEventHandler(int _count) {
			if (_count > 0) {
				m_selectedCarType = m_selecteds[0].Item.CarType;
			}
		}
		#endregion

		#region Nested
		private sealed class CachedCarInfoList : CacheList<CarInfo> {
			#region Variables
			private AvailableCars m_cars;
			#endregion

			// Constructor
			public CachedCarInfoList(AvailableCars _cars, AvailableCars _debugCars, Addon owner) : base(owner) {
				m_cars = _cars;
			}

			#region IDataList Methods
			protected override bool DataIsLocal { get { return true; } }

			/// <summary>
			/// Builds the list in the order given by the tweaks backend's CarOrder, taking each
			/// type's first match in the Cars asset, then hands the array back through the callback
			/// at once.
			/// </summary>
			protected override void PopulateListImpl(Action<CarInfo[]> callback) {
				TweaksBackendAddon theBackend = GameApp.Instance.GetAddon<IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
				ECDS2017TweaksData tweaksData = theBackend.Data as ECDS2017TweaksData;

				CarType[] order = tweaksData.CarOrder.ToArray();
				int count = order.Length;
				int carsCount = m_cars.Cars.Length;

				var cars = new System.Collections.Generic.List<CarInfo>(carsCount);
				for (int i = 0; i < count; ++i) {
					cars.Add(m_cars.Cars.FirstOrDefault(_c => _c.CarType == order[i]));
				}

				callback(cars.ToArray());
			}

			/// <summary>
			/// Reference equality: two entries are duplicates only when they are the same CarInfo
			/// asset.
			/// </summary>
			protected override bool IsDuplicatedImpl(CarInfo newItem, CarInfo oldItem) {
				return newItem == oldItem;
			}

			protected override void RemoveImpl(CarInfo oldItem, Action<bool> callback) {
				// Because it's a local list, the item can't be removed
				callback(false);
			}
			#endregion
		}
		#endregion
	}
}
