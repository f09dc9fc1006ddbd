/*
 * A map popup that shows the zone the current save slot is in. DynamicConfigure looks up the
 * slot's current zone among SpawnLocations and caches the match. That cached entry supplies the
 * icon and map sprites, and DoTranslateImpl uses it for the area label. Before the window shows,
 * game time is paused and every revenue ads addon is asked to show a bottom banner. On hide, each
 * addon is asked to hide and refresh the banner, then time resumes before the base hide.
 */
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Utils;
using GameLibrary.Core.App;
using GameLibrary.OnLine.Time.Addons;
using GameLibrary.Revenue.Ads.Addons.Interfaces;
using TMPro;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    using System.Linq;
    using Gameplay.Common;
    using SaveGame.Data;
    using GameLibrary.Core.UI.Windows.ViewController;

    public class B06_ActionPhaseMapWindowViewController : PopupWindowViewController
    {
        public AvailableSpawnLocations SpawnLocations;

        public Image   AreaIcon;
        public TMP_Text AreaLabel;
        public Image   Map;

        public TMP_Text ContinueButtonLabel;

        private TimeManagerBackendAddon m_timeAddon;

        /// <summary>
        /// Null when the slot's zone has no entry in SpawnLocations; set again on every
        /// DynamicConfigure.
        /// </summary>
        private SpawnLocation m_zoneData;

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            ContinueButtonLabel.text = TranslationMgr.GetString("STR_CONTINUE");

            // With no zone match, the area label keeps whatever text it had before.
            if (m_zoneData != null)
            {
                AreaLabel.text = TranslationMgr.GetString(m_zoneData.LocationTranslationID);
            }
        }

        protected internal override void StaticConfigure()
        {
            base.StaticConfigure();

            // Without a valid GameApp the time addon stays null, and OnPreShow and OnHide then
            // skip pausing and resuming.
            if (Singleton<GameApp>.IsInstanceValid)
            {
                m_timeAddon =
                GameApp.Instance.GetAddon<IBackendAddon>(
                    TimeManagerBackendAddon.ADDON_TOKEN) as TimeManagerBackendAddon;
            }
        }

        protected override void DynamicConfigure()
        {
            base.DynamicConfigure();

            if (Singleton<GameApp>.IsInstanceValid)
            {
                var theSlot = GameApp.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();

                // Takes the first location whose ZoneId equals the slot's zone, or null if none
                // does; in that case the sprites keep their previous values.
                m_zoneData = SpawnLocations.Locations.FirstOrDefault(_l => _l.ZoneId == theSlot.CurrenZone);

                if (m_zoneData != null)
                {
                    AreaIcon.sprite = m_zoneData.IconSprite;
                    Map.sprite = m_zoneData.MapSprite;
                }
            }
        }

        protected override void OnPreShow(bool _forward)
        {
            base.OnPreShow(_forward);

            if (m_timeAddon != null)
            {
                // Pausing happens in OnPreShow, while resuming happens in OnHide.
                m_timeAddon.PauseGame();
            }

            if (Singleton<GameApp>.IsInstanceValid)
            {
                // Every registered ads addon gets the banner request, not just the first one.
                foreach (IRevenueAdsAddon _revenueAdsAddon in GameApp.Instance.GetAddons<IRevenueAdsAddon>())
                {
                    _revenueAdsAddon.RequestShowBottomBannerAd();
                }
            }
        }

        protected override void OnHide()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                foreach (IRevenueAdsAddon _revenueAdsAddon in GameApp.Instance.GetAddons<IRevenueAdsAddon>())
                {
                    // Each ads addon that received the show request in OnPreShow is asked here to
                    // hide and refresh its banner.
                    _revenueAdsAddon.RequestHideAndRefreshBannerAd();
                }
            }

            if (m_timeAddon != null)
            {
                m_timeAddon.ResumeGame(false);
            }

            base.OnHide();
        }
    }
}
