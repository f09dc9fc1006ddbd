/*
 * Drives a peek panel's Animator between shown and hidden. RequestShow and RequestHide fire the
 * Show or Hide trigger only while layer 0 is in the opposite loop state, and they report whether
 * they did, so a request made in any other state is ignored and returns false.
 */
using UnityEngine;


namespace GameLibrary.Platform.iOS.ForceTouch
{
    [RequireComponent(typeof(Animator))]
    public class Window : MonoBehaviour
    {
        private Animator m_animator;

        private void Awake()
        {
            m_animator = GetComponent<Animator>();
        }

        public bool RequestShow()
        {
            if (IsState("HideLoopPanel"))
            {
                m_animator.SetTrigger("Show");
                return true;
            }

            return false;
        }

        public bool RequestHide()
        {
            if (IsState("ShowLoopPanel"))
            {
                m_animator.SetTrigger("Hide");
                return true;
            }

            return false;
        }

        public void CloseClick()
        {
            RequestHide();
        }

        private bool IsState(string _stateName)
        {
            return m_animator.GetCurrentAnimatorStateInfo(0).IsName(_stateName);
        }
    }
}
