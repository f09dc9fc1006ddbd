/*
 * Draws one zone card in the zone picker and keeps locked zones from being selected. SetDataImpl
 * fills the card from its SpawnLocation and reads from the current save slot whether the zone is
 * owned. It then switches between the locked and unlocked visuals and, for a locked zone, fetches
 * the unlock requirement from the tweaks addon and marks which of its first two conditions are
 * already fulfilled. DoTranslateImpl writes the localized title, icon and value of those two
 * conditions, and OnSelect only reacts for owned zones. m_isOwned and m_requirement carry the
 * state between these calls.
 */
namespace DRATAVIO.ECDS2017.UI.Windows.Components.A03_ModeSelectionZones
{
    using System.Linq;
    using GameLibrary.Core.App;
    using GameLibrary.Core.UI.Windows.Utils;
    using GameLibrary.Core.Utils;
    using UnityEngine;
    using UnityEngine.UI;
    using SaveGame.Data;
    using TMPro;
    using UI.Utils;
    using Gameplay.Common;
    using Gameplay.Tweaks;
    using Gameplay.Tweaks.Data.ZoneUnlock;
    using GameLibrary.Gameplay.Tweaks.Addons;
    using Gameplay.Tweaks.Data.ZoneUnlock.Implementation;

    /// <summary>
    /// Proxy list item to use in the SpawnLocationList component.
    /// </summary>
    /// <seealso cref="GameLibrary.Core.UI.Windows.Utils.ProxyListItem{SpawnLocation}" />
    public class SpawnLocationProxy : ProxyListItem<SpawnLocation>
    {
        #region Fields

        /// <summary>
        /// The available cars to be selected, this scriptable object should be the same one that UICarsLoader retrieves.
        /// </summary>
        public AvailableCars AvailableCars;

        /// <summary>
        /// The available car classes of this game, this scriptable object should be the same one that UICarsLoader retrieves.
        /// </summary>
        public AvailableCarClasses AvailableCarClasses;

        /// <summary>
        /// Zone name label; it is white while selected and unselectedTitleZoneColor otherwise.
        /// </summary>
        public TextMeshProUGUI lbZoneTitle;
        public TMP_Text ZoneLockedHeaderLabel;
        public Image BrackgroundImage;

        /// <summary>
        /// Holds the locked-zone content and requirement rows; it is active only for zones that are
        /// not owned.
        /// </summary>
        public GameObject lockedContainerGO;

        public Image spTopBarBackgroundLocked;
        public Image spTopBarBackgroundUnlocked;
        public Image spForegroundSelected;
        public Image spForegroundLocked;

        /// <summary>
        /// Row for the first unlock condition. This row and the second are shown only when the
        /// requirement has that many entries, and their check marks show fulfilled conditions.
        /// </summary>
        [Header("Requirement 1")]
        public GameObject requirement1Go;
        public TextMeshProUGUI lbrequeriment1Header;
        public Image spRequeriment1Icon;
        public TextMeshProUGUI lbrequeriment1RequerimentValue;
        public GameObject requeriment1Check;

        [Header("Requirement 2")]
        public GameObject requirement2Go;
        public TextMeshProUGUI lbrequeriment2Header;
        public Image spRequeriment2Icon;
        public TextMeshProUGUI lbrequeriment2RequerimentValue;
        public GameObject requeriment2Check;
        
        [Header("Zone states colors")]
        public Color selectedZoneColor;
        public Color unselectedZoneColor;
        public Color lockedZoneColor;
        public Color unselectedTitleZoneColor;
        public Color requerimentCompleteColor;
        
        #endregion

        #region Private fields

        /// <summary>
        /// Whether the zone is owner or not
        /// </summary>
        private bool m_isOwned;

        /// <summary>
        /// The requirement needed to unlock the zone
        /// </summary>
        private DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.ZoneUnlock.ZoneUnlockRequirement m_requirement;
        #endregion
        #region Methods

        protected override void DoTranslateImpl()
        {
            // Row texts come from m_requirement, which only SetDataImpl sets, so before data is
            // set only the locked header is written.
            this.ZoneLockedHeaderLabel.text = TranslationMgr.GetString("STR_LOCKED_ZONE");

			if(m_requirement != null && m_requirement.Requirements != null)
			{
				int amount = m_requirement.Requirements.Count;
				if(amount > 0)
				{
					DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.ZoneUnlock.Requirement req = m_requirement.Requirements[0];
					lbrequeriment1Header.text = this.GetTitleFromRequirement(req);
					// The icon is chosen by CarClass2Text from the same AvailableCars and
					// AvailableCarClasses assets assigned to this card.
					spRequeriment1Icon.sprite = CarClass2Text.GetIconFromRequirement(this.AvailableCars, this.AvailableCarClasses, req);
					lbrequeriment1RequerimentValue.text = req.GetDisplayString();

					// Conditions after the second are never displayed.
					if(amount > 1)
					{
						req = m_requirement.Requirements[1];
						lbrequeriment2Header.text = this.GetTitleFromRequirement(req);
						spRequeriment2Icon.sprite = CarClass2Text.GetIconFromRequirement(this.AvailableCars, this.AvailableCarClasses, req);
						lbrequeriment2RequerimentValue.text = req.GetDisplayString();
					}
				}
			}
        }

        /// <summary>
        /// To be executed when this element is selected/deselected.
        /// </summary>
        /// <param name="_select">If this value is <c>true</c>, the element is selected. Otherwise, it is deselected.</param>
        public override void OnSelect(bool _select)
        {
			// A locked zone ignores selection and deselection completely: neither the base
			// handling nor the title colour and selected overlay change.
			if(!this.m_isOwned)
			{
				return;
			}

			base.OnSelect(_select);

            this.lbZoneTitle.color = _select ? Color.white : this.unselectedTitleZoneColor;
            this.spForegroundSelected.gameObject.SetActive(_select);
        }

        /// <summary>
        /// Overrides the SetData method instantiating our data in the corresponding
        /// GUI spaces and objects.
        /// </summary>
        protected override void SetDataImpl()
        {
            this.BrackgroundImage.sprite = this.Item.LocationSprite;
            this.lbZoneTitle.text = this.Item.LocationName;
            // Every card starts unselected, with its title in unselectedTitleZoneColor and the
            // selected overlay hidden, until OnSelect changes it.
            this.lbZoneTitle.color = this.unselectedTitleZoneColor;
            this.spForegroundSelected.gameObject.SetActive(false);

            // Needs a valid GameApp and a current slot; the owned flag is read from the slot's
            // zone data for this item's ZoneId.
            ECDS2017Slot slot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();

            this.m_isOwned = slot.GetZoneData(this.Item.ZoneId).Owned.StoredValue;
            this.spTopBarBackgroundLocked.gameObject.SetActive(!this.m_isOwned);
            this.spTopBarBackgroundUnlocked.gameObject.SetActive(this.m_isOwned);
            
            this.lockedContainerGO.SetActive(!this.m_isOwned);
            this.spForegroundLocked.gameObject.SetActive(!m_isOwned);

            // Condition with this instance
            if(!this.m_isOwned)
            {
                GameApp app = Singleton<GameApp>.Instance;
                var addon = app.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
                if(addon != null)
                {
                    // This is a direct cast of the addon data to ECDS2017TweaksData; a missing
                    // addon or a null requirement leaves both rows as they were.
                    this.m_requirement = ((ECDS2017TweaksData)addon.Data).GetZoneUnlockRequirement(this.Item.ZoneId);
                    if(m_requirement != null && this.m_requirement.Requirements != null)
                    {
                        int amount = m_requirement.Requirements.Count;
                        // For example, one condition shows row 1 and hides row 2, and zero
                        // conditions hide both.
                        requirement1Go.SetActive(amount > 0);
                        requirement2Go.SetActive(amount > 1);
                        if (amount > 0)
                        {
                            var req = this.m_requirement.Requirements[0];
                            var isFullilled = req.IsFullilled();

                            // Fulfilled conditions get requerimentCompleteColor and a visible
                            // check mark; the others are white with the check hidden.
                            this.lbrequeriment1RequerimentValue.color = isFullilled ? this.requerimentCompleteColor : Color.white;
                            this.requeriment1Check.gameObject.SetActive(isFullilled);
                            if (amount > 1)
                            {
                                req = this.m_requirement.Requirements[1];
                                isFullilled = req.IsFullilled();
                                this.lbrequeriment2RequerimentValue.color = isFullilled ? this.requerimentCompleteColor : Color.white;
                                this.requeriment2Check.gameObject.SetActive(isFullilled);
                            }
                        }
                    }
                }
            }
        }
        
        protected override bool WillBeFiltered(string _text)
        {
            // Case-insensitive substring match against the item's object name, not the displayed
            // LocationName; an empty filter text matches every zone.
            return this.Item.name.ToLower().Contains(_text.ToLower());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks run in order and the first matching type wins, so the general
        /// TotalOwnedCarCountRequirement is only reached after the class-specific kinds. An unknown
        /// type or a missing TranslationMgr gives an empty title.
        /// </summary>
        private string GetTitleFromRequirement(Requirement _req)
        {
			if(TranslationMgr != null)
			{
				if(_req is TotalOwnedClassicCarCountRequirement)
					return TranslationMgr.GetString("STR_CLASS_CLASSIC");
				if(_req is TotalOwnedLightWeightCarCountRequirement)
					return TranslationMgr.GetString("STR_CLASS_LIGHTWEIGHT");
				if(_req is TotalOwnedSportCarCountRequirement)
					return TranslationMgr.GetString("STR_CLASS_SPORT");
				if(_req is TotalOwnedElectricCarCountRequirement)
					return TranslationMgr.GetString("STR_CLASS_ELECTRIC");
				if(_req is TotalOwnedHyperCarCountRequirement)
					return TranslationMgr.GetString("STR_CLASS_HYPERCAR");
				if(_req is TotalOwnedOffRoadCarCountRequirement)
					return TranslationMgr.GetString("STR_CLASS_OFFROAD");
				if(_req is TotalOwnedCarCountRequirement)
					return TranslationMgr.GetString("STR_CLASS_ALL");
				if(_req is OwnSpecificCarRequirement)
					return TranslationMgr.GetString("STR_REQUIRED_CAR");
			}
			
			return string.Empty;
        }
        #endregion
    }
}
