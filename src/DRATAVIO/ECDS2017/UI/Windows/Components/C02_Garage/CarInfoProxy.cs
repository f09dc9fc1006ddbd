/*
 * List row for one garage car. It shows the car's sprite and class icon, a selection highlight,
 * and badges for locked and upgradeable state. SetDataImpl binds the row to its item: it reads the
 * tweaks data, caches the player's wallet, the current slot and that car's save data, and
 * subscribes to wallet and slot events. Currency changes and purchases of this car both call
 * RefreshUI, which recomputes the badges from ownership and upgrade affordability. OnTerminate
 * removes the two listeners added in SetDataImpl.
 */
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Windows.Utils;
using GameLibrary.Gameplay.Tweaks.Addons;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data;
using CarUpgrade = DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUpgrade;
using DRATAVIO.ECDS2017.SaveGame.Data;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.C02_Garage {
	public class CarInfoProxy : ProxyListItem<CarInfo> {
		#region Public Consts
		#endregion

		#region Privs & Protecs
		private ECDS2017TweaksData m_tweaksData = null;
		private ECDS2017Slot m_theSlot = null;
		private ECDS2017Wallet m_theWallet = null;
		/// <summary>
		/// Save data for this row's car type; RefreshUI and the upgrade checks read it, so it must
		/// be set by SetDataImpl first.
		/// </summary>
		private CarData m_carData = null;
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
		public AvailableCarClasses CarClasses;
		public Image CarImage;
		public Image CarClassImage;
		public RectTransform SelectedGizmo;
		public RectTransform UpgradeableGizmo;
		public RectTransform LockedGizmo;
		public RectTransform OfferGizmo;
		public TMP_Text DiscountLabel;
		#endregion

		#region Unity
		public CarInfoProxy() : base() { }
		#endregion

		#region Public Methods
		#endregion

		#region Private Methods
		private void OnTerminate() {
			if (m_theWallet != null) {
				m_theWallet.OnCurrencyChangeEvent.RemoveListener(OnCurrencyChangeEventHandler);
				m_theWallet = null;
			}

			if (m_theSlot != null) {
				m_theSlot.OnCarPurchaseEvent.RemoveListener(OnCarPurchaseEventHandler);
				m_theSlot = null;
			}
		}
		#endregion

		#region Protected Methods
		protected override void DoTranslateImpl() {

		}

		protected override void SetDataImpl() {
			CarImage.sprite = Item.CarSprite;

			var app = GameApp.Instance;
			var theBackend = app.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
			m_tweaksData = theBackend.Data as ECDS2017TweaksData;
			CarClassImage.sprite = CarClasses.GetSprite4CarClassType(m_tweaksData.GetCarClassFromCarId(Item.CarType));

			var user = app.UserMgr.GetCurrentUser;
			m_theWallet = user.Wallet as ECDS2017Wallet;
			m_theWallet.OnCurrencyChangeEvent.AddListener(OnCurrencyChangeEventHandler);
			m_theSlot = user.GetCurrentSlot<ECDS2017Slot>();
			m_theSlot.OnCarPurchaseEvent.AddListener(OnCarPurchaseEventHandler);
			m_carData = m_theSlot.GetCarData(Item.CarType);

			// The highlight starts hidden; OnSelect shows or hides it afterwards.
			SelectedGizmo.gameObject.SetActive(false);
			RefreshUI();
		}
		#endregion

		#region Event Handlers
		public override void OnSelect(bool select) {
			base.OnSelect(select);

			SelectedGizmo.gameObject.SetActive(select);
		}

		/// <summary>
		/// Case-insensitive substring match on the item's asset name; for example, the filter
		/// "maxi" matches a name containing "MAXI5".
		/// </summary>
		protected override bool WillBeFiltered(string text) {
			return Item.name.ToLower().Contains(text.ToLower());
		}

		private void OnCurrencyChangeEventHandler(string _currencyName) {
			RefreshUI();
		}

		/// <summary>
		/// Purchases of other cars are ignored, so only this row refreshes when its own car is
		/// bought.
		/// </summary>
		private void OnCarPurchaseEventHandler(CarType _carId) {
			if (m_carData != null && m_carData.CarType == _carId) {
				RefreshUI();
			}
		}
		#endregion

		#region Privs & Protecs
		/// <summary>
		/// Owned cars hide the lock and show the upgrade badge only when some stat can be upgraded
		/// now. Cars not owned show the lock and never the upgrade badge. The offer badge and the
		/// discount label stay hidden in both branches.
		/// </summary>
		private void RefreshUI() {
			if (m_carData.Owned.StoredValue == true) {
				LockedGizmo.gameObject.SetActive(false);
				UpgradeableGizmo.gameObject.SetActive(CanUpgradeCar());
				OfferGizmo.gameObject.SetActive(false);
				DiscountLabel.gameObject.SetActive(false);
			} else {
				LockedGizmo.gameObject.SetActive(true);
				UpgradeableGizmo.gameObject.SetActive(false);
				DiscountLabel.text = "0";
				OfferGizmo.gameObject.SetActive(false);
				DiscountLabel.gameObject.SetActive(false);
			}
		}

		private bool CanUpgradeCar() {
			// Short-circuits on the first stat that can be upgraded, checking brake, then power,
			// then handling.
			return CanUpgradeStat(UpgradeType.BRAKE, m_carData.BrakeUpgradeLevel.StoredValue) || CanUpgradeStat(UpgradeType.POWER, m_carData.SpeedUpdadeLevel.StoredValue) || CanUpgradeStat(UpgradeType.HANDLING, m_carData.HandlingUpgradeLevel.StoredValue);
		}

		/// <summary>
		/// Asks the tweak data for the requirements of the next level; for example, a brake level
		/// of 2 looks up level 3. A null result means no further level exists, so the stat counts
		/// as not upgradeable.
		/// </summary>
		private bool CanUpgradeStat(UpgradeType _type, int _level) {
			CarUpgrade.UpgradeLevel toNextLevel = m_tweaksData.GetUpgradeRequisitesForStatAndLevel(m_carData.CarType, _type, _level + 1);

			return (toNextLevel != null && toNextLevel.IsFullFilled(m_theWallet, m_carData, false) == true) ? true : false;
		}
		#endregion

		#region Nested
		#endregion
	}
}
