/*
 * Runs the zone picker. It keeps the save slot's selected spawn location and zone in step with the
 * single selection in SpawnList, and it enables the drive button only while exactly one zone is
 * selected. StaticConfigure fetches the current slot. DynamicConfigure replays the current
 * selection count and switches the garage camera to its zone view. OnPreShow subscribes to
 * selection changes and asks the ad addon for an interstitial. The chosen zone is passed to the
 * start analytics, and each new choice is written to the slot and saved.
 */
using DRATAVIO.ECDS2017.Gameplay;


using GameLibrary.Core.App;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.Utils;

using UnityEngine;
using UnityEngine.UI;

using TMPro;
using UltimateNFS.Car.Behaviour;
using GameLibrary.IO.Files.Formats.Slots;
using GameLibrary.Revenue.Ads.Heyzap.Addons;
using GameLibrary.Revenue.Ads.Addons.Interfaces;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.ZoneUnlock;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.ZoneUnlock.Implementation;
using DRATAVIO.ECDS2017.Utilities;
using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.GarageCameraSystem;
using DRATAVIO.ECDS2017.UI.Windows.Components.A03_ModeSelectionZones;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    /// <summary>
    /// Class <c>A03_ModeSelectionZonesWindowViewController</c> handles the functionality 
	/// of the Mode Selection Zones window.
    /// </summary>
    public class A03_ModeSelectionZonesWindowViewController : NavigationWindowViewController
    {
        #region Fields

        /// <summary>
        /// The spawn location list component which contains the different zones that can be chosen.
        /// </summary>
        public SpawnLocationList SpawnList;

		/// <summary>
		/// The next button which confirms the game mode decision.
		/// </summary>
		public Button NextButton;

		/// <summary>
		/// The system for registering analytics data when the user confirms the choice.
		/// </summary>
		public Analytics.GameStartFireAnalytics GameStartAnalytics;

		/// <summary>
		/// The header label
		/// </summary>
		[Header("Localization")]
		public TMP_Text ZoneHeaderLabel;

		/// <summary>
		/// The label for next button
		/// </summary>
		public TMP_Text NextButtonLabel;

		/// <summary>
		/// The label for rewards button
		/// </summary>
		public TMP_Text RewardsButtonLabel;

		/// <summary>
		/// The current user's save slot, set only in StaticConfigure; while it is null the
		/// selection handler does nothing.
		/// </summary>
		private ECDS2017Slot m_theSlot;
		#endregion

		#region Methods

		/// <summary>
		/// Unity method which is called once at the start.
		/// </summary>
		private void Awake()
		{
			if(SpawnList == null || NextButton == null || NextButtonLabel == null || RewardsButtonLabel == null || GameStartAnalytics == null)
			{
			}
		}

		protected override void DoTranslateImpl()
		{
			base.DoTranslateImpl();
			this.ZoneHeaderLabel.text = TranslationMgr.GetString("STR_ZONES_HEADER");
			this.RewardsButtonLabel.text = TranslationMgr.GetString("STR_REWARDS_BUTTON");
			this.NextButtonLabel.text = TranslationMgr.GetString("STR_DRIVE_BUTTON");
		}
       
           /// <summary>
           /// To be execute in NavigationWindowViewController.Configure stage.
           /// </summary>
           protected internal override void StaticConfigure()
           {
               base.StaticConfigure();

			if (!Singleton<GameApp>.IsInstanceValid)
			{
				return;
			}


			GameApp app = Singleton<GameApp>.Instance;

			// A null slot leaves the selection handler inert and the Next button unchanged.
			m_theSlot = app.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
			if(m_theSlot != null)
			{
			}
       }

		/// <summary>
		/// To be execute in NavigationWindowViewController.Configure stage.
		/// </summary>
		protected override void DynamicConfigure()
		{
			base.DynamicConfigure();

			// Replaying the current count syncs the Next button and the slot with whatever
			// SpawnList already has selected, without waiting for a change event.
			this.OnSelectedCountChangeEventHandler(this.SpawnList.GetSelectedItems.Length);

		    this.Change2ZoneCamera();
		}

		/// <summary>
		/// This OnShow is meant to be changed to fit specific.
		/// </summary>
		/// <param name="_forward">If set to <c>true</c> the window is being shown forward.</param>
		protected override void OnPreShow(bool _forward)
		{
			base.OnPreShow(_forward);

			this.SpawnList.OnSelectedCountChangeEvent.AddListener(this.OnSelectedCountChangeEventHandler);
			if(!Singleton<GameApp>.IsInstanceValid)
			{
				return;
			}

			// This is a direct cast: a null addon passes and is skipped below, but an addon of
			// another type would throw.
			var addon = (HeyzapRevenueAdsAddon)Singleton<GameApp>.Instance.GetAddon<IRevenueAdsAddon>(HeyzapBackendAddon.ADDON_TOKEN);
			if(addon != null)
			{
				addon.RequestShowInterstitialAd();
			}
		}

		/// <summary>
		/// This OnHide is meant to be changed to fit specific.
		/// </summary>
		protected override void OnHide()
		{
			// Undoes the subscription made in OnPreShow.
			this.SpawnList.OnSelectedCountChangeEvent.RemoveListener(this.OnSelectedCountChangeEventHandler);
		}

		public void Change2ZoneCamera()
		{
		    // FindObjectOfType searches the loaded scenes and returns null when no
		    // GarageCameraManager is present.
		    var garageCameraManager = FindObjectOfType<GarageCameraManager>();
            garageCameraManager.ChangeToZoneSelectionCamera();
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Handles the event of changing the current selected item
		/// </summary>
		/// <param name="_count">The selecteds count.</param>
		private void OnSelectedCountChangeEventHandler(int _count)
		{
			if(m_theSlot == null)
			{

				return;
			}

			// Only exactly one selection counts as a choice. A count of 0 or more than one, or no
			// selected proxy, falls through to clearing the slot's spawn location and disabling
			// Next.
			if(_count == 1)
			{
				SpawnLocationProxy item = this.SpawnList.GetSelectedProxy;
				if(item != null)
				{
					this.GameStartAnalytics.ZoneId = item.Item.ZoneId;

					// Saving happens only when the choice changes, so reselecting the zone already
					// stored, as DynamicConfigure's replay does, enables Next without another
					// save.
					if(m_theSlot.SelectedSpawnLocation != item.Item)
					{
						m_theSlot.SelectedSpawnLocation = item.Item;
						m_theSlot.SelectZoneByType(item.Item.ZoneId);
						Singleton<GameApp>.Instance.RequestSaveGame(null);
					}

					this.NextButton.interactable = true;
					return;
				}
			}

			m_theSlot.SelectedSpawnLocation = null;
			this.NextButton.interactable = false;
		}

		#endregion
	}
}
