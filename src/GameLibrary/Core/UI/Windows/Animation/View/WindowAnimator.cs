/*
 * Plays a window's animation on the attached Animator by state name, either at once or after a
 * delay, and raises OnAnimationEndEvent when it finishes. Animation events on the clips must call
 * TweenStarted or TweenEnded, and the sign of Duration decides which of the two completes the
 * animation. On completion it snaps the state to its last frame, disables the Animator and waits
 * to the end of the frame before invoking the event. m_guiAnimation holds the most recent request,
 * so calling Play again before the end changes what the callbacks act on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GameLibrary.Core.UI.Windows.Animation.Model;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.UI.Windows.Controller;
using System.Collections.Generic;
using System;
using System.Collections;

namespace GameLibrary.Core.UI.Windows.Animation.View
{
    public class WindowAnimator : MonoBehaviour
    {
        [Serializable]
        public class AnimationEndEvent : UnityEvent<GUIAnimation> {}

        [SerializeField]
        private GUIAnimation   m_guiAnimation;

        [SerializeField]
        private Animator       m_animator;

        public AnimationEndEvent OnAnimationEndEvent = new AnimationEndEvent();

        void Awake()
        {
            m_animator = GetComponent<Animator>();
        }

        public void Play(GUIAnimationContext _currentAnimation, GUIAnimation _animationToPlay)
        {
            m_guiAnimation   = _animationToPlay;

            // A negative delay becomes 0 and plays immediately. The clamped value is written back
            // into the caller's object.
            _animationToPlay.Delay = Mathf.Clamp(_animationToPlay.Delay, 0, float.PositiveInfinity);

            if (_animationToPlay.Delay != 0)
            {
                StartCoroutine(WaitDelay(_currentAnimation, _animationToPlay));
            }
            else
            {
                PlayAnimation(_currentAnimation, _animationToPlay);
            }
        }

        public IEnumerator WaitDelay(GUIAnimationContext _currentAnimation, GUIAnimation _animationToPlay)
        {
            // During the delay the target state is held paused at speed 0 rather than left
            // running.
            m_animator.Play(_animationToPlay.GetGUIAnimationName());
            m_animator.speed = 0;

            yield return new WaitForSeconds(_animationToPlay.Delay);

            m_animator.speed = 1;
            m_animator.StopPlayback();

            PlayAnimation(_currentAnimation, _animationToPlay);
        }
		    
		// Animation Callback - Called by the Animator
		public void TweenEnded()
		{
			// With a Duration of zero or more, the animation finishes on the clip's end event. A
			// negative Duration finishes it from TweenStarted instead.
			if(m_guiAnimation.Duration >= 0)
			{
                SampleAnimationEnd(m_guiAnimation);
                StartCoroutine(LogicDelay());
			}
		}

        // Animation Callback - Called by the Animator
        public void TweenStarted()
        {
            if (m_guiAnimation.Duration < 0)
            {
                SampleAnimationEnd(m_guiAnimation);
                StartCoroutine(LogicDelay());
            }
        }

        public IEnumerator LogicDelay()
        {
            // Disabling the Animator keeps the sampled final pose from being overwritten before
            // listeners run. PlayAnimation enables it again.
            m_animator.enabled = false;
            yield return new WaitForEndOfFrame();

            OnAnimationEndEvent.Invoke(m_guiAnimation);
        }

        private void PlayAnimation(GUIAnimationContext _currentAnimation, GUIAnimation _animationToPlay)
		{
            m_animator.enabled = true;

            if (m_animator != null)
            {
                // Loop animations cross-fade with a transition length of Duration × 0.05, so a
                // Duration of 2 gives 0.1. Other contexts switch immediately.
                if (_currentAnimation == GUIAnimationContext.Loop)
                {
                    m_animator.CrossFade(_animationToPlay.GetGUIAnimationName(), _animationToPlay.Duration * 0.05f);
                }
                else
                {
                    m_animator.Play(_animationToPlay.GetGUIAnimationName());
                }
            }
        }

        private void SampleAnimationEnd(GUIAnimation _animation)
        {
            // Normalized time 1 on layer 0 is the clip's last frame. Update(0) applies that pose
            // without advancing time.
            m_animator.Play(_animation.GetGUIAnimationName(), 0, 1f);
            m_animator.Update(0f);
            m_animator.StopPlayback();
        }
	}
}
