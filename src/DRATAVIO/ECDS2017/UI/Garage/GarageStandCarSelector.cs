/*
 * Shows a 3D model of the current save slot's selected car on the garage stand. OnEnable
 * subscribes to the app's new-game and game-loaded events, and both lead to OnGameNewEventHandler.
 * That handler binds to the slot's selection-change event and shows the selected car at once. Each
 * selection change looks the car up in CarList, then in DebugCarList. If it is found, the previous
 * model is replaced by a new instance; if not, the InvalidCarSelected placeholder is shown.
 */
using System.Linq;

using GameLibrary.Core.App;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.UI.Addons;
using UnityEngine;

using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;

namespace DRATAVIO.ECDS2017.UI.Garage {
	public class GarageStandCarSelector : MonoBehaviour {
		#region Public Consts
		#endregion
		#region Privs & Protecs
		/// <summary>
		/// Car instance spawned under this transform by ActivateCar; ChangePaint recolours it.
		/// </summary>
		private GameObject m_selectedCar = null;

		/// <summary>
		/// Slot whose selection-change event is listened to; it is rebound on every new or loaded
		/// game and cleared in OnDisable.
		/// </summary>
		private ECDS2017Slot m_theSlot = null;
		#endregion

		#region Accessors
		#endregion

		#region Puvlic Accessors
		#endregion

		#region Protected Accessors
		#endregion

		#region Override Accessors
		#endregion

		#region Inspector
		public GameObject InvalidCarSelected = null;
		public AvailableCarColors CarColors = null;

		public AvailableCars CarList;
		public AvailableCars DebugCarList;
		#endregion

		#region Unity
		private void OnEnable() {
			if (GameApp.IsInstanceValid == false) {
				return;
			}

			GameApp app = GameApp.Instance;
			app.OnGameNewEvent.AddListener(OnGameNewEventHandler);
			app.OnGameLoadedEvent.AddListener(OnGameLoadedEventHandler);

			// A user may already exist before this component is enabled, so the handler runs
			// immediately to show a car without waiting for an event.
			UserData user = app.UserMgr.GetCurrentUser;
			if (user != null) {
				OnGameNewEventHandler();
			}
		}

		private void OnDisable() {
			if (GameApp.IsInstanceValid == false) {
				return;
			}

			if (m_theSlot != null) {
				m_theSlot.OnSelectionChangeEvent.RemoveListener(OnSelectionChangeEventHandler);
				m_theSlot = null;
			}

			GameApp app = GameApp.Instance;
			app.OnGameLoadedEvent.RemoveListener(OnGameLoadedEventHandler);
			app.OnGameNewEvent.RemoveListener(OnGameNewEventHandler);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Does nothing when no car model is currently spawned.
		/// </summary>
		public void ChangePaint(CarColor _color) {
			if (m_selectedCar != null) {
				m_selectedCar.GetComponent<CarStatus>().SetColor(_color);
			}
		}
		#endregion

		#region Private Methods
		#endregion

		#region Protected Methods
		#endregion

		#region Event Handlers
		private void OnGameNewEventHandler() {
			if (GameApp.IsInstanceValid == true) {
				GameApp app = GameApp.Instance;
				UserData user = app.UserMgr.GetCurrentUser;
				// Removes the listener from the previous slot first, so a repeated new or load
				// event does not leave the handler subscribed twice.
				if (m_theSlot != null) {
					m_theSlot.OnSelectionChangeEvent.RemoveListener(OnSelectionChangeEventHandler);
				}
				m_theSlot = user.GetCurrentSlot<ECDS2017Slot>();
				m_theSlot.OnSelectionChangeEvent.AddListener(OnSelectionChangeEventHandler);

				// Make sure at least one car is selected
				if (m_theSlot.CurrentCarData.Owned.StoredValue == false) {
					m_theSlot.SelectCarByType(CarType.SC01_MAXI5);
				}
				// Calls the handler directly, because SelectCarByType above may not run and the
				// stand still needs its first car.
				OnSelectionChangeEventHandler(m_theSlot.SelectedCarType);

				var theBackend = app.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
				if (theBackend != null) {
					theBackend.WindowManager.HideLoading();
				}
			}
		}

		/// <summary>
		/// A failed load leaves the stand as it is.
		/// </summary>
		private void OnGameLoadedEventHandler(bool _loaded) {
			if (_loaded == true) {
				OnGameNewEventHandler();
			}
		}

		private void OnSelectionChangeEventHandler(CarType _carType) {
			CarInfo carInfo = CarList.Cars.FirstOrDefault(_item => _item.CarType == _carType);
			// Hard fix for missing cars in list

			if (carInfo == null) {
				carInfo = DebugCarList.Cars.FirstOrDefault(_item => _item.CarType == _carType);
				// Another hard fix for invalid cars
				if (carInfo == null) {
					Destroy(m_selectedCar);
					InvalidCarSelected.SetActive(true);
					return;
				}
			}

			// A valid car was selected
			ActivateCar(carInfo);
		}
		#endregion

		#region Privs & Protecs
		private void ActivateCar(CarInfo _carInfo) {
			// Only one garage car exists at a time: the old instance is destroyed before the new
			// one is created under this object's transform with the slot's data for that car type.
			if (m_selectedCar != null) {
				Destroy(m_selectedCar);
			}

			InvalidCarSelected.SetActive(false);
			m_selectedCar = _carInfo.InstanciateGarageCar(gameObject.transform, m_theSlot.GetCarData(_carInfo.CarType), CarColors);
		}
		#endregion

		#region Nested
		#endregion
	}
}
