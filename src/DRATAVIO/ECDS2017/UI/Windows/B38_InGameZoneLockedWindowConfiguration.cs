/*
 * Settings for the zone-locked popup: the spawn location whose zone is locked, plus a close event
 * that lets code holding this asset close the popup.
 */
using System;
using DRATAVIO.ECDS2017.Gameplay.Common;
using GameLibrary.Core.UI.Windows.ViewController;
using UnityEngine;
using UnityEngine.Events;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    [CreateAssetMenu (menuName = "DRATAVIO/ECDS 2017/UI/Window Configuration/Zone Locked Popup")]
    public class B38_InGameZoneLockedWindowConfiguration : WindowConfiguration
    {
        public SpawnLocation Location;

        [HideInInspector]
        public ClosePoupEvent OnClosePoupEvent = new ClosePoupEvent ();

        /// <summary>
        /// This reaches the popup only while a view controller is subscribed. With no listeners,
        /// invoking the event does nothing.
        /// </summary>
        public void ClosePopup ()
        {
            OnClosePoupEvent.Invoke ();
        }

        [Serializable]
        public class ClosePoupEvent : UnityEvent
        {
        }
    }
}
