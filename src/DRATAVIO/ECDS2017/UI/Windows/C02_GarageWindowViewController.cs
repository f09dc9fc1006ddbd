/*
 * Garage screen for browsing and unlocking cars. StaticConfigure hides the purchase buttons and
 * caches the tweaks addon and the current user's slot. DynamicConfigure shows the slot's current
 * car, selects it in CarList and updates the owned counter. While shown, CarList selection changes
 * drive OnSelectedCountChangeEventHandler, which writes the selection to the slot, refreshes the
 * labels, enables Next only for owned cars and fills the purchase buttons with unlock
 * requirements.
 */
using DRATAVIO.ECDS2017.Gameplay;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUnlock;
using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.UI.Windows.Components.C02_Garage;
using GameLibrary.Core.App;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.Utils;
using GameLibrary.Revenue.Ads.Addons.Interfaces;
using GameLibrary.Revenue.Ads.Heyzap.Addons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DRATAVIO.ECDS2017.GarageCameraSystem;
using DRATAVIO.ECDS2017.UI.Components;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Gameplay.Tweaks.Addons;

namespace DRATAVIO.ECDS2017.UI.Windows
{
	public class C02_GarageWindowViewController : NavigationWindowViewController
	{
		public TMP_Text CountLabel;
		public GameObject carLockedObject;
		public Image carIcon;
		public TMP_Text PurchaseWithBlueprintButtonMainTitle;
		public TMP_Text PurchaseWithBlueprintButtonMainSubTitle;
		public TMP_Text PurchaseWithBlueprintButtonClassLabel;
		public TMP_Text PurchaseWithBlueprintButtonCarNameLabel;
		public Image PurchaseWithBlueprintButtonIcon;
		public TMP_Text carNameLabel;
		public TMP_Text RewardButtonLabel;
		public Button NextButton;
		public TMP_Text NextButtonLabel;
		public PurchaseCarButton[] PurchaseButtons;

		#region Configurable Soon to Be Deprecated

		public AvailableCarClasses CarClasses;
		public CarInfoList CarList;

		#endregion

		private TweaksBackendAddon m_theTweaksAddon;
		private ECDS2017Slot m_theSlot;

		protected override void DoTranslateImpl ()
		{
			base.DoTranslateImpl ();
			PurchaseWithBlueprintButtonMainSubTitle.text = PurchaseWithBlueprintButtonMainTitle.text = TranslationMgr.GetString ("STR_CAR_BLUEPRINTS");
			RewardButtonLabel.text = TranslationMgr.GetString ("STR_REWARD");
			NextButtonLabel.text = TranslationMgr.GetString ("STR_NEXT_BUTTON");
		}

		protected internal override void StaticConfigure ()
		{
			base.StaticConfigure ();
			// Buttons are hidden before the GameApp check, so they start hidden even when no app
			// instance exists.
			HidePurchaseButtons ();

			if (!Singleton<GameApp>.IsInstanceValid) {
				return;
			}

			var app = Singleton<GameApp>.Instance;
			m_theTweaksAddon = app.GetAddon<IBackendAddon> (TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;

			var user = app.UserMgr.GetCurrentUser;
			m_theSlot = user.GetCurrentSlot<ECDS2017Slot> ();
		}

		protected override void DynamicConfigure ()
		{
			base.DynamicConfigure ();
			// Without a slot, which happens when GameApp was invalid at StaticConfigure, nothing
			// car-related is configured.
			if (m_theSlot == null) {
				return;
			}

			LoadCarData ();
			CarList.SelectCar (m_theSlot.SelectedCarType);
			UpdateOwnedCarCounter ();
		}

		protected override void OnPreShow (bool _forward)
		{
			base.OnPreShow (_forward);
			CarList.OnSelectedCountChangeEvent.AddListener (OnSelectedCountChangeEventHandler);
			// The interstitial is requested only when an ad addon resolves under the Heyzap token.
			var addon = (HeyzapRevenueAdsAddon)Singleton<GameApp>.Instance.GetAddon<IRevenueAdsAddon> (HeyzapBackendAddon.ADDON_TOKEN);
			if (addon != null) {
				addon.RequestShowInterstitialAd ();
			}
		}

		protected override void OnShow ()
		{
			// This only switches to the selection camera when a GarageCameraManager exists; the
			// base OnShow is not called here.
			OnLoadFinishedEventHandler ();
		}

		protected override void OnForeground ()
		{
			base.OnForeground ();
			// Re-running the selection logic with the current count brings the slot, Next and the
			// buttons back in line with the list on return to the foreground.
			OnSelectedCountChangeEventHandler (CarList.GetSelectedItems.Length);
		}

		protected override void OnHide ()
		{
			CarList.OnSelectedCountChangeEvent.RemoveListener (OnSelectedCountChangeEventHandler);

			base.OnHide ();
		}

		private static void OnLoadFinishedEventHandler ()
		{
			var cameraManager = FindObjectOfType<GarageCameraManager> ();
			if (cameraManager != null) {
				cameraManager.ChangeToSelectionCamera ();
			}
		}

		public void OnClickCarLeftButtonClick ()
		{
			CarList.SelectPrevious ();
		}

		public void OnClickCarRightButtonClick ()
		{
			CarList.SelectNext ();
		}

		public void OnPurchaseCarEventHandler (bool _success)
		{
			if (_success) {
				UpdateOwnedCarCounter ();
				// Passing 1 re-applies the single selected car. The newly owned car then enables
				// Next and its purchase buttons are hidden.
				OnSelectedCountChangeEventHandler (1);
			}
		}

		private void UpdateOwnedCarCounter ()
		{
			// Shows owned over total; for example, 3 owned out of 12 listed cars gives "3/12".
			CountLabel.text = string.Format ("{0}/{1}", m_theSlot.OwnedCarCount, CarList.Cars.Cars.Length);
		}

		private void LoadCarData ()
		{
			var carType = m_theSlot.CurrentCarData.CarType;
			carNameLabel.text = CarInfo.GetDisplayName (carType);
			var theData = (ECDS2017TweaksData)m_theTweaksAddon.Data;
			carIcon.sprite = CarClasses.GetSprite4CarClassType (theData.GetCarClassFromCarId (carType));
		}

		/// <summary>
		/// Only one non-null selection counts as a chosen car. Any other count clears the spawn
		/// location, disables Next and hides the buttons. With no slot, only the buttons are
		/// hidden.
		/// </summary>
		private void OnSelectedCountChangeEventHandler (int _count)
		{
			if (m_theSlot != null) {
				if (_count == 1) {
					CarInfoProxy selectedProxy = CarList.GetSelectedProxy;
					if (selectedProxy != null) {
						CarType carType = selectedProxy.Item.CarType;
						// LoadCarData reads the slot's current car, so the selection is written to
						// the slot first.
						m_theSlot.SelectCarByType(selectedProxy.Item.CarType);
			            LoadCarData();
						var theData = (ECDS2017TweaksData)m_theTweaksAddon.Data;
						PurchaseWithBlueprintButtonClassLabel.text = CarClass.GetDisplayName (TranslationMgr, theData.GetCarClassFromCarId (carType));
			            PurchaseWithBlueprintButtonCarNameLabel.text = CarInfo.GetDisplayName (carType);
			            PurchaseWithBlueprintButtonIcon.sprite = selectedProxy.Item.CarSprite;
			            var owned = m_theSlot.CurrentCarData.Owned.StoredValue;
			            NextButton.interactable = owned;
						carLockedObject.SetActive (!owned);
			            // A locked car with a known unlock requirement keeps the purchase buttons,
			            // each set to that requirement and the item's discount text. The method
			            // then returns before the buttons are hidden. Owned cars and cars without
			            // a requirement fall through to hiding them.
			            if (!owned)
			            {
			                var carReq = theData.GetCarUnlockRequirement(carType);
			                if (carReq != null)
			                {
			                    foreach (var btn in PurchaseButtons)
			                    {
			                        btn.SetRequisite(carType, carReq);
			                        btn.Discount = selectedProxy.DiscountLabel.text;
			                    }
			                    return;
			                }
			            }
			            HidePurchaseButtons ();
						return;
					}
				}
				m_theSlot.SelectedSpawnLocation = null;
				NextButton.interactable = false;
			}
			HidePurchaseButtons ();
		}

		private void HidePurchaseButtons ()
		{
			foreach (var purchaseCarButton in PurchaseButtons) {
				purchaseCarButton.gameObject.SetActive (false);
			}
		}
	}
}
