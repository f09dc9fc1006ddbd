/*
 * A GUIInput whose action invokes OnActionEvent. At Start it can add restrictions on top of any
 * listed in the inspector.
 */
using GameLibrary.Core.UI.Input.Controller;
using GameLibrary.Core.UI.Input.Model.Navigation;
using UnityEngine;
using UnityEngine.Events;

namespace GameLibrary.Core.UI.Input.Model.Action
{
    public class InputUnityAction : GUIInput
    {
        [System.Serializable]
        public class ActionEvent : UnityEvent {}
        
        public bool UsePopUpOpenRestriction;
        
        public ActionEvent OnActionEvent = new ActionEvent();
        
        public bool UseMultiTouchRestriction = true;
        
        protected override void Start()
        {
            base.Start();
            
            // On by default, so a click made while more than one touch is down is rejected unless
            // this is turned off.
            if (UseMultiTouchRestriction)
            {
                Restrictions.Add(new MultitouchRestriction());
            }
            
            // Blocks the action while the WindowManager reports a current popup.
            if (UsePopUpOpenRestriction)
            {
                Restrictions.Add(new PopUpOpenRestriction());
            }
        }

        public override void Action()
        {
            OnActionEvent.Invoke();
        }
    }
}
