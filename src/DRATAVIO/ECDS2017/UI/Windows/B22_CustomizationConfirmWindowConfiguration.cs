/*
 * Asset-backed settings for the customization confirmation popup: whether the chosen color is
 * owned, the price text to show, and the events fired for discard, purchase and apply.
 */
using System;
using GameLibrary.Core.UI.Windows.ViewController;
using UnityEngine;
using UnityEngine.Events;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    [CreateAssetMenu (menuName = "DRATAVIO/ECDS 2017/UI/Window Configuration/Customization confirm")]
    public class B22_CustomizationConfirmWindowConfiguration : WindowConfiguration
    {
        public bool ColorIsOwned;
        public string PaintPrice;
        public ClickEvent OnDiscardClickEvent = new ClickEvent ();
        public ClickEvent OnPurchaseClickEvent = new ClickEvent ();
        public ClickEvent OnApplyClickEvent = new ClickEvent ();

        /// <summary>
        /// A concrete serializable UnityEvent type lets listeners assigned on the asset be stored.
        /// </summary>
        [Serializable]
        public class ClickEvent : UnityEvent
        {
        }
    }
}
