/*
 * Settings for the invalid-vehicle popup. It holds only a close event, so code holding this asset
 * can close the popup while it is shown.
 */
using System;
using GameLibrary.Core.UI.Windows.ViewController;
using UnityEngine;
using UnityEngine.Events;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    [CreateAssetMenu (menuName = "DRATAVIO/ECDS 2017/UI/Window Configuration/Invalid Vehicle Popup")]
    public class B39_InGameInvalidVehicleWindowConfiguration : WindowConfiguration
    {
        [HideInInspector]
        public ClosePoupEvent OnClosePoupEvent = new ClosePoupEvent ();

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
