using System;
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Core.UI.Windows.Animation.Model;
using GameLibrary.Core.UI.Windows.Animation.View;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.Utils;
using UnityEngine;

namespace GameLibrary.Core.UI.Windows.WindowModel
{
    /// <summary>
    /// Base Window class. Use it as a void window
    /// </summary>
    [Serializable]
    public abstract class Window
    {
        #region enums

        /// <summary>
        /// Define window visibility
        /// </summary>
        public enum WindowVisibility
        {
            Foreground,
            Background
        }

        #endregion

        #region private members

        /// <summary>
        /// Window's animator component
        /// </summary>
        private WindowAnimator windowAnimator;

        /// <summary>
        /// Window rect transform
        /// </summary>
        private RectTransform rectTransform;

        #endregion

        #region public events

        /// <summary>
        /// Event to subscribe as a static listener in logic
        /// </summary>
        public LogicHandlerEvent OnPreShowLogicEvent = new LogicHandlerEvent();

        /// <summary>
        /// Event to subscribe as a static listener in logic
        /// </summary>
        public LogicHandlerEvent OnPreHideLogicEvent = new LogicHandlerEvent();
        
        /// <summary>
        /// Event to subscribe as a static listener as external view
        /// </summary>
        public LogicHandlerEvent OnPreShowExternalEvent = new LogicHandlerEvent();
        
        /// <summary>
        /// Event to subscribe as a static listener as external view
        /// </summary>
        public LogicHandlerEvent OnPreHideExternalEvent = new LogicHandlerEvent();
        
        /// <summary>
        /// Event to subscribe as a static listener in environment manager
        /// </summary>
        public AnimationHandlerEvent OnAnimationStartWindowManagerEvent = new AnimationHandlerEvent();

        /// <summary>
        /// Event to subscribe as a static listener in logic
        /// </summary>
        public AnimationHandlerEvent OnAnimationStartLogicEvent = new AnimationHandlerEvent();
        
        /// <summary>
        /// Event to subscribe as a static listener as external view
        /// </summary>
        public AnimationHandlerEvent OnAnimationStartExternalEvent = new AnimationHandlerEvent();

        /// <summary>
        /// Event to subscribe as a static listener in view manager
        /// </summary>
        public AnimationHandlerEvent OnAnimationEndWindowManagerEvent = new AnimationHandlerEvent();
        
        /// <summary>
        /// Event to subscribe as a static listener in logic
        /// </summary>
        public AnimationHandlerEvent OnAnimationEndLogicEvent = new AnimationHandlerEvent();
        
        /// <summary>
        /// Event to subscribe as a static listener as external view
        /// </summary>
        public AnimationHandlerEvent OnAnimationEndExternalEvent = new AnimationHandlerEvent();
        
        /// <summary>
        /// Event to subscribe as a static listener in window manager
        /// </summary>
        public ViewHandlerEvent OnShowWindowManagerEvent = new ViewHandlerEvent();
        
        /// <summary>
        /// Event to subscribe as a static listener in logic
        /// </summary>
        public ViewHandlerEvent OnShowLogicEvent = new ViewHandlerEvent();
        
        /// <summary>
        /// Event to subscribe as a static listener as external view
        /// </summary>
        public ViewHandlerEvent OnShowExternalEvent = new ViewHandlerEvent();
        
        /// <summary>
        /// Event to subscribe as a static listener in window manager
        /// </summary>
        public ViewHandlerEvent OnHideWindowManagerEvent = new ViewHandlerEvent();
        
        /// <summary>
        /// Event to subscribe as a static listener in logic
        /// </summary>
        public ViewHandlerEvent OnHideLogicEvent = new ViewHandlerEvent();
        
        /// <summary>
        /// Event to subscribe as a static listener as external view
        /// </summary>
        public ViewHandlerEvent OnHideExternalEvent = new ViewHandlerEvent();
        
        /// <summary>
        /// Event to subscribe in logic as a static listener
        /// </summary>
        public VisibilityHandlerEvent OnVisibilityChangedLogicEvent = new VisibilityHandlerEvent();
        
        /// <summary>
        /// Event to subscribe as a static listener as external view
        /// </summary>
        public VisibilityHandlerEvent OnVisibilityChangedExternalEvent = new VisibilityHandlerEvent();

        #endregion

        #region public events class definition

        [Serializable]
        public class LogicHandlerEvent : UnityEngine.Events.UnityEvent<Window, bool> { }

        [Serializable]
        public class AnimationHandlerEvent : UnityEngine.Events.UnityEvent<Window, GUIAnimationContext> { }

        [Serializable]
        public class ViewHandlerEvent : UnityEngine.Events.UnityEvent<Window> { }

        [Serializable]
        public class VisibilityHandlerEvent : UnityEngine.Events.UnityEvent<Window, WindowVisibility> { }

        #endregion

        #region constructors

        /// <summary>
        /// Protected Constructor
        /// </summary>
        /// <param name="_windowData"></param>
        protected Window(WindowData _windowData)
        {
            this.WindowId = _windowData.WindowId;
            this.WindowType = _windowData.WindowType;
            this.PrefabPath = _windowData.PrefabPath;
            this.Animations = _windowData.Animations;
            this.ResetAtHide = _windowData.ResetAtHide;

            this.CurrentAnimation = GUIAnimationContext.None;
        }

        #endregion

        #region public properties

        /// <summary>
        /// Windows Prefab Path
        /// </summary>
        public string PrefabPath { get; private set; }

        /// <summary>
        /// Windows Id
        /// </summary>
        public WindowId WindowId { get; private set; }

        /// <summary>
        /// Window Type Queue/Popup
        /// </summary>
        public WindowType WindowType { get; private set; }

        /// <summary>
        /// List of animations
        /// </summary>
        public List<GUIAnimation> Animations { get; private set; }

        /// <summary>
        /// States if the window is reset when hidden
        /// </summary>
        public bool ResetAtHide { get; private set; }

        /// <summary>
        /// Window current animation. None if window was not animated or was already animated
        /// </summary>
        public GUIAnimationContext CurrentAnimation { get; private set; }

        /// <summary>
        /// States if the view is loaded
        /// </summary>
        public bool IsLoaded
        {
            get { return this.ViewController != null; }
        }

        /// <summary>
        /// States if the view is active in the view
        /// </summary>
        public bool IsActive => IsLoaded && this.ViewController.gameObject.activeSelf;

        /// <summary>
        /// States window visibility
        /// </summary>
        public WindowVisibility Visibility { get; private set; }

        /// <summary>
        /// Subclass of window views for specific type window view controller
        /// </summary>
        public WindowViewController ViewController { get; protected set; }

        #endregion

        #region internal methods

        /// <summary>
        /// Loads the window linking components and configuring window rect transform
        /// </summary>
        /// <param name="_windowInstance"></param>
        /// <param name="_canvas"></param>
        internal void Load(GameObject _windowInstance, GameObject _canvas)
        {
            this.ViewController = _windowInstance.GetComponent<WindowViewController>();
            this.rectTransform = _windowInstance.GetComponent<RectTransform>();

            _windowInstance.name = this.WindowId.ToString();
            this.rectTransform.SetParent(_canvas.transform);

            SetBackground();
            ResetPosition();

            _windowInstance.SetActive(false);
        }

        /// <summary>
        /// UnLoads the view for garbage collecting
        /// </summary>
        internal virtual void UnLoad()
        {
            this.ViewController = null;
        }

        /// <summary>
        /// Optional method third pass to reset view after pool finish
        /// </summary>
        internal void PostReload()
        {
            this.ViewController.gameObject.SetActive(false);
            SetBackground();
            ResetPosition();
        }


        /// <summary>
        /// Sets window as last view in the views architecture for rendering
        /// </summary>
        internal void SetForeground()
        {
            this.rectTransform.SetAsLastSibling();
        }

        /// <summary>
        /// Sets window as the first view in the views architecture for renderings
        /// </summary>
        internal void SetBackground()
        {
            this.rectTransform.SetAsFirstSibling();
        }

        /// <summary>
        /// Shows the window from out of the screen and configures reference to next window if specified
        /// </summary>
        /// <param name="_forwardContext">Changing forward window</param>
        /// <param name="_referenceWindow">Next window entry (<c>null</c> if it's popup)</param>
        /// <param name="_configuration">Optional configuration</param>
        internal void Show(bool _forwardContext, Window _referenceWindow, WindowConfiguration _configuration = null)
        {
            InitializeComponents();
            SetForeground();
            ReconfigureView(_configuration);
            this.ViewController.gameObject.SetActive(true);

            OnPreShowLogicEvent.Invoke(this, _forwardContext);
            OnPreShowExternalEvent.Invoke(this, _forwardContext);
            if (_forwardContext)
            {
                PlayAnimation(GUIAnimationContext.Entry, _referenceWindow);
            }
            else if (GetAnimationOfContext(GUIAnimationContext.EntryReturning, _referenceWindow) != null)
            {
                PlayAnimation(GUIAnimationContext.EntryReturning, _referenceWindow);
            }
            else
            {
                PlayAnimation(GUIAnimationContext.Entry, _referenceWindow);
            }
        }

        /// <summary>
        /// Reconfigures view with new configuration
        /// </summary>
        /// <param name="_configuration">New configuration</param>
        internal void ReconfigureView(WindowConfiguration _configuration = null)
        {
            this.ViewController.StaticConfigure();
            this.ViewController.SetConfiguration(_configuration);
        }

        internal void Hide(bool _forwardContext, Window _referenceWindow)
        {
            OnPreHideLogicEvent.Invoke(this, _forwardContext);
            OnPreHideExternalEvent.Invoke(this, _forwardContext);
            
            if (_forwardContext)
            {
                PlayAnimation(GUIAnimationContext.Exit, _referenceWindow);
            }
            else if (GetAnimationOfContext(GUIAnimationContext.ExitReturning, _referenceWindow) != null)
            {
                PlayAnimation(GUIAnimationContext.ExitReturning, _referenceWindow);
            }
            else
            {
                PlayAnimation(GUIAnimationContext.Exit, _referenceWindow);
            }
        }

        /// <summary>
        /// Sets window visibility
        /// </summary>
        /// <param name="_visibility">Window's visibility</param>
        internal void SetVisibility(WindowVisibility _visibility)
        {
            if (_visibility != Visibility)
            {
                Visibility = _visibility;
                OnVisibilityChangedLogicEvent.Invoke(this, _visibility);
                OnVisibilityChangedExternalEvent.Invoke(this, _visibility);
            }
        }

        #endregion

        #region private helper functions

        /// <summary>
        /// Resets Rect transform to origin
        /// </summary>
        private void ResetPosition()
        {
            this.rectTransform.localPosition = Vector3.zero;

            this.rectTransform.anchorMin = Vector2.zero;
            this.rectTransform.anchorMax = Vector2.one;
            this.rectTransform.offsetMax = Vector2.zero;
            this.rectTransform.offsetMin = Vector2.zero;
            this.rectTransform.anchoredPosition = Vector2.zero;

            this.rectTransform.localScale = Vector3.one;
        }

        /// <summary>
        /// Inits logic for the window when the logic window instance is established
        /// </summary>
        internal virtual void InitializeComponents()
        {
            if (this.ViewController != null)
            {
                this.ViewController.Initialize(this);
            }
        }

        /// <summary>
        /// Terminates the logic, when the logic instance of the window is closed
        /// </summary>
        internal virtual void TerminateComponents()
        {
            if (this.ViewController != null)
            {
                this.ViewController.Terminate(this);
            }
        }

        /// <summary>
        /// Gets or create animator for window
        /// </summary>
        private void GetOrCreateWindowAnimator()
        {
            if (this.ViewController != null)
            {
                var viewInstance = this.ViewController.gameObject;
                this.windowAnimator = viewInstance.GetComponent<WindowAnimator>();
                if (this.windowAnimator == null)
                {
                    this.windowAnimator = viewInstance.AddComponent<WindowAnimator>();
                }
            }
        }

        /// <summary>
        /// Gets window animation to play by context
        /// </summary>
        /// <param name="_context">Animation context</param>
        /// <param name="_referenceWindow">Next window to reference if exists (<c>null</c> if it's from window manager)</param>
        /// <returns>Animation to play</returns>
        private GUIAnimation GetAnimationOfContext(GUIAnimationContext _context, Window _referenceWindow)
        {
            GUIAnimation referenceAnimation = null;
            GUIAnimation defaultAnimation = null;

            if (HasAnimationOfContext(_context))
            {
                if (_referenceWindow != null)
                {
                    foreach (GUIAnimation animation in Animations)
                    {
                        if (animation.AnimationContext == _context && animation.WindowId == _referenceWindow.WindowId)
                        {
                            referenceAnimation = animation;
                        }

                        if (animation.AnimationContext == _context && animation.WindowId == WindowId.None)
                        {
                            defaultAnimation = animation;
                        }
                    }

                    if (referenceAnimation != null)
                    {
                        return referenceAnimation;
                    }

                    if (defaultAnimation != null)
                    {
                        return defaultAnimation;
                    }

                    return null;
                }

                return Animations.FirstOrDefault(a => a.AnimationContext == _context && a.Animation != null);
            }

            return null;
        }

        /// <summary>
        /// Validates if window has an animation of any animation context
        /// </summary>
        /// <param name="_context"></param>
        /// <returns><c>true</c> if has animation of context, otherwise <code>false</code></returns>
        private bool HasAnimationOfContext(GUIAnimationContext _context)
        {
            foreach (GUIAnimation animation in Animations)
            {
                if (animation.AnimationContext == _context)
                {
                    if (animation.Animation != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Plays animation of context or not if it does not exists with the window
        /// </summary>
        /// <param name="_context">Animation context</param>
        /// <param name="_referenceWindow">Next window to reference if exists (<c>null</c> if it's from window manager)</param>
        private void PlayAnimation(GUIAnimationContext _context, Window _referenceWindow)
        {
            GUIAnimation animation = GetAnimationOfContext(_context, _referenceWindow);
            if (animation != null)
            {
                GetOrCreateWindowAnimator();

                if (_context != GUIAnimationContext.Loop)
                    windowAnimator.OnAnimationEndEvent.AddListener(OnAnimationEndEventHandler);

                windowAnimator.Play(CurrentAnimation, animation);
                CurrentAnimation = animation.AnimationContext;

                OnAnimationStartWindowManagerEvent.Invoke(this, animation.AnimationContext);
                OnAnimationStartLogicEvent.Invoke(this, animation.AnimationContext);
                OnAnimationStartExternalEvent.Invoke(this, animation.AnimationContext);
            }
            else if (_context == GUIAnimationContext.Entry || _context == GUIAnimationContext.Exit ||
                     _context == GUIAnimationContext.EntryReturning || _context == GUIAnimationContext.ExitReturning)
            {
                EndPointAnimation(_context);
            }
        }


        /// <summary>
        /// Ends Animation, reset state animation and call show view or close view transitions
        /// </summary>
        /// <param name="_animation"></param>
        private void OnAnimationEndEventHandler(GUIAnimation _animation)
        {
            if (windowAnimator != null)
            {
                windowAnimator.OnAnimationEndEvent.RemoveListener(OnAnimationEndEventHandler);
            }

            OnAnimationEndWindowManagerEvent.Invoke(this, _animation.AnimationContext);
            OnAnimationEndLogicEvent.Invoke(this, _animation.AnimationContext);
            OnAnimationEndExternalEvent.Invoke(this, _animation.AnimationContext);
            
            CurrentAnimation = GUIAnimationContext.None;

            EndPointAnimation(_animation.AnimationContext);
        }

        private void EndPointAnimation(GUIAnimationContext _context)
        {
            switch (_context)
            {
                case GUIAnimationContext.Entry:
                case GUIAnimationContext.EntryReturning:
                    OnShowWindowManagerEvent.Invoke(this);
                    OnShowLogicEvent.Invoke(this);
                    OnShowExternalEvent.Invoke(this);

                    if (CurrentAnimation == GUIAnimationContext.None)
                    {
                        PlayAnimation(GUIAnimationContext.Loop, null);
                    }

                    break;

                case GUIAnimationContext.Exit:
                case GUIAnimationContext.ExitReturning:

                    OnHideLogicEvent.Invoke(this);
                    TerminateComponents();
                    this.ViewController.gameObject.SetActive(false);

                    SetBackground();
                    ResetPosition();

                    OnHideWindowManagerEvent.Invoke(this);
                    OnHideExternalEvent.Invoke(this);
                    break;

                case GUIAnimationContext.Loop:
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion
    }
}
