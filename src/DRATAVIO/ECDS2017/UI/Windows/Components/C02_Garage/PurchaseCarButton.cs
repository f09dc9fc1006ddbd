/*
 * Button that shows and carries out a car unlock in one price currency. Awake caches the current
 * user's wallet, and OnEnable and OnDisable add and remove a currency-change listener that
 * refreshes the price. SetRequisite must run before the button can work: it fetches the Button
 * component and stores the car and its unlock requirement. A click passes the requirement's
 * purchase result to OnPurchaseCarEvent.
 */
using GameLibrary.Core.App;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Gameplay.Tweaks.Addons;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data;
using CarUnlock = DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUnlock;
using DRATAVIO.ECDS2017.SaveGame.Data;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.C02_Garage {
	[RequireComponent(typeof(Button))]
	public class PurchaseCarButton : MonoBehaviour {
		#region Public Consts
		#endregion

		#region Privs & Protecs
		private Button m_button;

		/// <summary>
		/// Stays null until SetRequisite; while null, UpdatePrice hides the whole button.
		/// </summary>
		private CarUnlock.CarUnlockRequirement m_unlockRequirement;

		private CarType m_carId;

		private ECDS2017Wallet m_theUserWallet;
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
		public TMP_Text PriceLabel;

		public PriceType PriceId;
		[HideInInspector]
		public string Discount;

		[System.Serializable]
		public class PurchaseCarEvent : UnityEngine.Events.UnityEvent<bool> { }
		public PurchaseCarEvent OnPurchaseCarEvent = new PurchaseCarEvent();
		#endregion

		#region Unity
		private void Awake() {
			m_theUserWallet = GameApp.Instance.UserMgr.GetCurrentUser.Wallet as ECDS2017Wallet;
		}

		private void OnEnable() {
			m_theUserWallet.OnCurrencyChangeEvent.AddListener(OnCurrencyChangeEventHandler);
		}

		private void OnDisable() {
			if (m_theUserWallet != null) {
				m_theUserWallet.OnCurrencyChangeEvent.RemoveListener(OnCurrencyChangeEventHandler);
			}
		}
		#endregion

		#region Public Methods
		public void SetRequisite(CarType _carId, CarUnlock.CarUnlockRequirement _unlockRequirement) {
			// m_button is assigned only here, which is why UpdatePrice touches it only after a
			// requirement has been set.
			if (m_button == null) {
				m_button = GetComponent<Button>();
			}

			m_carId = _carId;
			m_unlockRequirement = _unlockRequirement;

			UpdatePrice();
		}

		public void OnClick() {
			// The displayed label text goes to Purchase along with the price type and discount;
			// listeners receive the bool result.
			OnPurchaseCarEvent.Invoke(m_unlockRequirement.Purchase(PriceId, PriceLabel.text, Discount));
		}
		#endregion

		#region Private Methods
		#endregion

		#region Protected Methods
		#endregion

		#region Event Handlers
		private void OnCurrencyChangeEventHandler(string _currencyName) {
			UpdatePrice();
		}
		#endregion

		#region Privs & Protecs
		private void UpdatePrice() {
			if (m_unlockRequirement != null && m_theUserWallet != null) {
				// A price of 0 only makes the button non-interactable and does not change its
				// visibility.
				uint price = m_unlockRequirement.GetPrice(PriceId);
				if (price > 0) {
					if (PriceId == PriceType.BLUEPRINT) {
						// Blueprint prices show owned over required; for example, 3 blueprints
						// held for a price of 10 reads "3/10".
						PriceLabel.text = string.Format("{0}/{1}", m_theUserWallet.GetDisplayQuantityOfCurrency(ECDS2017Wallet.GetBlueprintCurrencyName(m_carId)), price);
					} else {
						PriceLabel.text = price.ToString();
					}

					gameObject.SetActive(true);
					m_button.interactable = true;
				} else {
					m_button.interactable = false;
				}
			} else {
				gameObject.SetActive(false);
			}
		}
		#endregion

		#region Nested
		#endregion
	}
}
