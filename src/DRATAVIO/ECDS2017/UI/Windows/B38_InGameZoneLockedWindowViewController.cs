/*
 * Shows why an in-game zone is locked. StaticConfigure caches the tweaks data from the tweaks
 * backend addon. DynamicConfigure reads the configured SpawnLocation, paints its logo and
 * background color, subscribes to the configuration's close event, and instantiates one
 * RequisitePrefab row per unlock requirement of that zone. OnHide destroys those rows, clears the
 * list and unsubscribes, which resets the popup for the next configuration.
 */
using System.Collections.Generic;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.UI.Windows.Components.B38_InGameZoneLocked;
using GameLibrary.Core.App;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.UI.Localization;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.Utils;
using GameLibrary.Gameplay.Tweaks.Addons;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class B38_InGameZoneLockedWindowViewController : PopupWindowViewController
    {
        #region Configurable Soon to Be Deprecated

        public TMP_Text ZoneNameLabel;
        public Image ZoneBackgroundImage;
        [FormerlySerializedAs ("ZoneImage")]
        public Image ZoneLogoImage;
        public GameObject RequisitePrefab;
        public Transform RequisitesParent;

        #endregion

        /// <summary>
        /// Holds the rows built for the current zone; a non-empty list means the popup is already
        /// built.
        /// </summary>
        private List<GameObject> m_toBeRemoved;
        private ECDS2017TweaksData m_tweakData;

        protected override void DoTranslateImpl ()
        {
            base.DoTranslateImpl ();
            var config = (B38_InGameZoneLockedWindowConfiguration)Configuration;
            ZoneNameLabel.text = TranslationMgr.GetString (config.Location.LocationTranslationID);
        }

        protected internal override void StaticConfigure ()
        {
            base.StaticConfigure ();
            // The capacity of 6 is only a sizing hint, and the list grows if a zone has more
            // requirements.
            m_toBeRemoved = new List<GameObject> (6);
            var app = Singleton<GameApp>.Instance;
            var backend = app.GetAddon<IBackendAddon> (TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;

            // The as-cast yields null when the addon is missing or of another type, and
            // m_tweakData is then left unset.
            if (backend != null) {
                m_tweakData = (ECDS2017TweaksData)backend.Data;
            }
        }

        protected override void DynamicConfigure ()
        {
            base.DynamicConfigure ();

            // Returning when rows already exist stops a repeated configure from duplicating the
            // rows and the close listener.
            if (Configuration == null || m_toBeRemoved.Count > 0) {
                return;
            }

            var config = (B38_InGameZoneLockedWindowConfiguration)Configuration;
            config.OnClosePoupEvent.AddListener (ClosePopup);

            var loc = config.Location;
            ZoneBackgroundImage.color = loc.LogoBackgroundColor;
            ZoneLogoImage.sprite = loc.LogoSprite;
            var requirements = m_tweakData.GetZoneUnlockRequirement (loc.ZoneId).Requirements;
            foreach (var req in requirements) {
                var requirementItem = Instantiate (RequisitePrefab, RequisitesParent);
                m_toBeRemoved.Add (requirementItem);
                var item = requirementItem.GetComponent<InGameUnlockRequirement> ();
                item.SetUnlockRequisite (req);
            }
        }

        protected override void OnHide ()
        {
            foreach (var o in m_toBeRemoved) {
                Destroy (o);
            }

            // Clearing after destroying lets the next DynamicConfigure build rows again.
            m_toBeRemoved.Clear ();

            if (Configuration != null) {
                var config = (B38_InGameZoneLockedWindowConfiguration)Configuration;
                // Removing the listener stops a later ClosePopup call on the shared configuration
                // asset from reaching this hidden popup.
                config.OnClosePoupEvent.RemoveListener (ClosePopup);
            }

            base.OnHide ();
        }
    }
}
