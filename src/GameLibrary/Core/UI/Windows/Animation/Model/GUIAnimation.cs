/*
 * Serializable description of one window animation. The window animator uses the name built from
 * its context and window id as the Animator state to play, so state names must follow that
 * pattern.
 */
using GameLibrary.Core.UI.Windows.Database;
using UnityEngine;
using System;

namespace GameLibrary.Core.UI.Windows.Animation.Model
{
    [Serializable]
    public class GUIAnimation
    {
        public GUIAnimationContext AnimationContext;
        public AnimationClip       Animation;
        public float               Duration;
        public float               Delay;
        public WindowId            WindowId;

        /// <summary>
        /// This constructor leaves Delay at 0 and WindowId at None, so the state name ends in
        /// "_None".
        /// </summary>
        public GUIAnimation(GUIAnimationContext _animationContext, AnimationClip _animation, float _duration)
        {
            AnimationContext = _animationContext;
            Animation        = _animation;
            Duration         = _duration;
            WindowId         = WindowId.None;
        }

        public GUIAnimation(GUIAnimationContext _animationContext, AnimationClip _animation, float _delay, float _duration, WindowId _windowId)
            : this(_animationContext, _animation, _duration)
        {
            Delay            = _delay;
            WindowId         = _windowId;
        }

        public string GetGUIAnimationName()
        {
            // Enum values format as their member names, so context Loop with a window id X gives
            // "Loop_X".
            return string.Format("{0}_{1}", AnimationContext, WindowId);
        }
    }
}
