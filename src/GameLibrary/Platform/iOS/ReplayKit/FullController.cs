/*
 * Drives a ReplayKit recording control through its Animator states according to Binding's
 * recording state. Every LateUpdate, except during an Animator transition, it shows or hides its
 * children by availability and moves the animation between the hidden, recording and share states
 * to match Binding. ToggleRecording starts or stops recording, and ShareVideo opens the preview.
 * All animation checks read layer 0's current state by name.
 */
using UnityEngine;


namespace GameLibrary.Platform.iOS.ReplayKit
{
    [RequireComponent(typeof(Animator))]
    public class FullController : MonoBehaviour
    {
        public bool UseMicrophone;

        private Animator m_animator;

        private bool IsInTransition
        {
            get { return m_animator.IsInTransition(0); }
        }

        private void Awake()
        {
            // Reference Components
            m_animator = GetComponent<Animator>();
        }

        private void LateUpdate()
        {
            // While layer 0 is transitioning, IsState sees only the state being left, so nothing
            // is updated that frame, not even child visibility.
            if (IsInTransition)
                return;

            // Enables/Disables button: its children, so that this check goes on.
            for (int i = 0; i < transform.childCount; ++i)
                transform.GetChild(i).gameObject.SetActive(Binding.IsAvailable);

            // Control Animation
            if (IsState("ShareIsHide") && Binding.IsRecording)
            {
                StartRecordingAnimation();
            }

            if (IsState("ShowRecording") || IsState("ShareIsHide"))
            {
                if (Binding.HaveRecordingAvailable)
                {
                    ShowHaveRecording();
                }
            }

            if (IsState("ShareIsShown") && !Binding.HaveRecordingAvailable)
            {
                HideHaveRecording();
            }
        }
        public void ToggleRecording()
        {
            // Does nothing mid-transition or while Binding still reports a recorded video, so the
            // button cannot start a new recording while one is available.
            if (IsInTransition || Binding.HaveRecordingAvailable)
                return;

            if (Binding.IsRecording)
            {
                Binding.StopRecording();
                if (IsState("ShowRecording"))
                {
                    // HaveRecordingAvailable is read right after StopRecording, and it picks the
                    // trigger that also reveals the share control when the video is already there.
                    StopRecordingAnimation(Binding.HaveRecordingAvailable);
                }
            }
            else
            {
                Binding.StartRecording(UseMicrophone);
                if (IsState("ShowRecording"))
                {
                    StartRecordingAnimation();
                }
            }
        }

        public void ShareVideo()
        {
            // ShareVideo also waits out transitions, and it opens the preview only when a
            // recording exists.
            if (IsInTransition)
                return;

            if (Binding.HaveRecordingAvailable)
            {
                Binding.Preview();
            }
        }

        /*
         *  Animation Methods 
         */

        private void StartRecordingAnimation()
        {
            if (IsState("ShareIsHide"))
                m_animator.SetTrigger("StartRecording");
        }

        private void StopRecordingAnimation(bool withShare)
        {
            m_animator.SetTrigger(withShare ? "StopRecordingWithShare" : "StopRecording");
        }

        private void ShowHaveRecording()
        {
            if (IsState("ShareIsHide"))
            {
                m_animator.SetTrigger("StartShare");
            }
            else if (IsState("ShowRecording"))
            {
                m_animator.SetTrigger("StopRecordingWithShare");
            }
        }

        private void HideHaveRecording()
        {
            if (IsState("ShareIsShown"))
            {
                m_animator.SetTrigger("StopShare");
            }
        }

        /*
         *  State Helpers 
         */

        private bool IsState(string stateName)
        {
            return m_animator.GetCurrentAnimatorStateInfo(0).IsName(stateName);
        }
    }
}
