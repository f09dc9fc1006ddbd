/*
 * Defines the data objects that describe a dialog popup. An abstract base holds the title,
 * subtitle, message, right-hand text, the red and warning flags, and the close-button event. Three
 * variants add one button, a normal/orange pair or a left/right pair, each with its texts and
 * click events. The popup's view controller picks its button layout from the variant class it
 * receives and invokes these events when buttons are pressed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using GameLibrary.Core.UI.Windows.ViewController;


namespace DRATAVIO.ECDS2017.UI.Windows
{
    public abstract class DialogPopupBaseWindowViewConfiguration : WindowConfiguration
    {
        /// <summary>
        /// A concrete, serializable subclass of the parameterless UnityEvent, used for every button
        /// event here.
        /// </summary>
        [Serializable]
        public class ClickEvent : UnityEvent { }
        
        public string Title = string.Empty;
        public string SubTitle = string.Empty;
        public string Message = string.Empty;
        public string RightImage = string.Empty;

        public bool ShowWarningIcon = false;
        public bool IsTitleRed = false;
        public bool IsSubTitleRed = false;
        public bool IsMessageRed = false;

        /// <summary>
        /// The field is readonly, so the event object itself never changes and callers only add or
        /// remove listeners.
        /// </summary>
        public readonly ClickEvent OnCloseButtonClickEvent = new ClickEvent();
    }
    
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/UI/Window Configuration/Variant 1 Popup")]
    public class DialogPopupVariant1WindowViewConfiguration : DialogPopupBaseWindowViewConfiguration
    {
        public string ButtonText = string.Empty;
        public readonly ClickEvent OnButtonClickEvent = new ClickEvent();
    }

    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/UI/Window Configuration/Variant 2 Popup")]
    public class DialogPopupVariant2WindowViewConfiguration : DialogPopupBaseWindowViewConfiguration
    {
        public string NormalButtonText = string.Empty;
        public readonly ClickEvent OnNormalButtonClickEvent = new ClickEvent();

        public string OrangeButtonText = string.Empty;
        public readonly ClickEvent OnOrangeButtonClickEvent = new ClickEvent();
    } 

    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/UI/Window Configuration/Variant 3 Popup")]
    public class DialogPopupVariant3WindowViewConfiguration : DialogPopupBaseWindowViewConfiguration
    {
        public string NormalLeftButtonText = string.Empty;
        public readonly ClickEvent OnLeftButtonClickEvent = new ClickEvent();

        public string NormalRightButtonText = string.Empty;
        public readonly ClickEvent OnRightButtonClickEvent = new ClickEvent();
    }
}
