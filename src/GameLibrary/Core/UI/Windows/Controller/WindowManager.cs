/*
 * Drives a Unity UI made of windows built from a UIBackendAddonConfig: one navigation window at a
 * time with a most-recent-first history, a stack of popups above it, and a reference-counted
 * loading window. Public calls (NavigateTo, Back, ClosePopup, Reconfigure) only act after
 * Initialize and, while an animation or popup setup is running, either drop the request or append
 * it to NavigationQueue. Shows go through SetWindow or SetPopup to ShowWindow, which subscribes to
 * the window's events. When a window reports it was shown or hidden, the handlers unload and
 * preload prefabs according to the two MemoryManager strategies and then replay one queued action.
 * The owner MonoBehaviour hosts the canvas and runs every coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Core.UI.Addons.Config;
using GameLibrary.Core.UI.Windows.Animation.Model;
using GameLibrary.Core.UI.Windows.Controller.MemoryManagement;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.UI.Windows.WindowModel;
using GameLibrary.Core.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace GameLibrary.Core.UI.Windows.Controller
{
	
	/// <summary>
	/// A plain class rather than a component; the owner given to the constructor provides the
	/// transform the canvas is parented to and runs the preload, unload and popup coroutines.
	/// </summary>
	public class WindowManager
	{
        #region Define

        /// <summary>
        /// Parameterless event raised when the preload or post-unload coroutine finishes a cycle.
        /// </summary>
        [Serializable]
        public class DaemonFinishedHandlerEvent : UnityEvent{}
        [Serializable]
        public class WindowManagerStateHandlerEvent : UnityEvent<bool>{}
        /// <summary>
        /// Arguments are the result, the window that was left (WindowId.None when nothing changed)
        /// and the window now on top.
        /// </summary>
        [Serializable]
        public class WindowManagerBackHandlerEvent : UnityEvent<BackResult, WindowId, WindowId>{}

        /// <summary>
        /// Outcome reported through OnBackEvent for every Back request that reaches PopupBack or
        /// BackNavigation.
        /// </summary>
        public enum BackResult
        {
            NavigationCantGoBack,
            NavigationBack,
            PopupCantBeDissmissed,
            PopupBack,
        }

        /// <summary>
        /// Nesting depth of ShowLoading calls not yet matched by HideLoading; the loading window is
        /// visible while it is above zero.
        /// </summary>
        private int m_loadingCount = 0;
        private readonly MonoBehaviour m_owner;
        /// <summary>
        /// How SetWindow edits WindowHistory, whose index 0 holds the newest entry.
        /// </summary>
        private enum HistoryAction
        {
            Add,
            NoAdd,
            ClearAndAdd,
            Trim,
            ClearByConfiguration
        }
        #endregion
        
        #region Public fields
        public DaemonFinishedHandlerEvent OnPreloadDaemonCicleFinishEvent = new DaemonFinishedHandlerEvent();
        public DaemonFinishedHandlerEvent OnPostUnloadDaemonCicleFinishEvent = new DaemonFinishedHandlerEvent();
        public Window.LogicHandlerEvent OnWindowPreShowEvent = new Window.LogicHandlerEvent();
        public Window.LogicHandlerEvent OnWindowPreHideEvent = new Window.LogicHandlerEvent();
        public Window.AnimationHandlerEvent OnWindowAnimationStartEvent = new Window.AnimationHandlerEvent();
        public Window.AnimationHandlerEvent OnWindowAnimationEndEvent = new Window.AnimationHandlerEvent();
        public Window.ViewHandlerEvent OnWindowShownEvent = new Window.ViewHandlerEvent();
        public Window.ViewHandlerEvent OnWindowHiddenEvent = new Window.ViewHandlerEvent();
        public Window.VisibilityHandlerEvent OnVisibilityChangedEvent = new Window.VisibilityHandlerEvent();
        public WindowManagerStateHandlerEvent OnStateChangedEvent = new WindowManagerStateHandlerEvent();
        public WindowManagerBackHandlerEvent OnBackEvent = new WindowManagerBackHandlerEvent();

        /// <summary>
        /// Set only at the end of a successful Initialize; every public navigation call returns
        /// early while it is false.
        /// </summary>
        public bool Initialized { get; private set; }
        public Canvas Canvas { get; private set; }
        public NavigationWindow CurrentWindow { get; private set; }

        /// <summary>
        /// Most recent first: index 0 is normally the shown navigation window, and BackNavigation
        /// reads index 1 as the previous one.
        /// </summary>
        public List<WindowId> WindowHistory { get; private set; }

        public PopupWindow CurrentPopup { get; private set; }
        public LoadingWindow LoadingWindow { get; private set; }
        /// <summary>
        /// Top of the stack is index 0; RemoveFromPopupStack keeps CurrentPopup equal to that
        /// entry.
        /// </summary>
        public List<PopupWindow> PopupStack { get; private set; }
        /// <summary>
        /// First in, first out; CheckNavigationQueue takes the entry at index 0.
        /// </summary>
        public List<WindowAndNavigationAction> NavigationQueue { get; private set; }

        public bool IsLoadingWindowShown
        {
            get { return m_loadingCount > 0; }
        }
        /// <summary>
        /// Writes made straight to m_isProcessingPopup, as SetPopup and ShowPopup do, change the
        /// state without raising OnStateChangedEvent.
        /// </summary>
        public bool IsProcessingPopup
        {
            get { return m_isProcessingPopup; }
            set
            {
                m_isProcessingPopup = value;
                OnStateChangedEvent.Invoke(IsReady);   ///notify listener that manager is busy
            }
        }
        /// <summary>
        /// A non-empty queue makes the manager not ready, but the public calls only test
        /// IsAnimating and IsProcessingPopup, so a direct call can still run while actions are
        /// queued.
        /// </summary>
        public bool IsReady
        {
            get { return !IsAnimating && !IsProcessingPopup && NavigationQueue.Count == 0; }
        }
        private bool IsAnimating
        {
            get { return m_isAnimating; }
            set
            {
                m_isAnimating = value;     ///set updated value in case local value changed
                OnStateChangedEvent.Invoke(IsReady);   ///notify listener that manager is busy
            }
        }
        #endregion
        
        #region Private fields
        private UIBackendAddonConfig m_cfg;

        private GameObject m_canvasGameObject;
        private GameObject m_windowsParent;
        private GameObject m_popupsParent;
	     
        private bool m_isAnimating;
        private bool m_isProcessingPopup;

        /// <summary>
        /// Every window created from the configuration; GetWindow searches only this list.
        /// </summary>
        private readonly List<Window> m_windows = new List<Window>();
        /// <summary>
        /// Windows that reported an animation start and no end yet; CheckAnimationState derives
        /// IsAnimating from it.
        /// </summary>
        private readonly List<Window> m_windowsInAnimation = new List<Window>();
        /// <summary>
        /// Windows whose prefab is instantiated; RegisterWindowAsLoaded and
        /// RegisterWindowAsUnloaded move a window between this list and the next one.
        /// </summary>
        private readonly List<Window> m_windowsLoaded = new List<Window>();
        private readonly List<Window> m_windowsUnloaded = new List<Window>();

        /// <summary>
        /// Pending work for ExecutePreload and ExecutePostUnoad; LoadWindow and UnLoadWindow take a
        /// window off its queue once it is handled.
        /// </summary>
        private readonly List<Window> m_windowsToLoad = new List<Window>();
        private readonly List<Window> m_windowsToUnload = new List<Window>();

        /// <summary>
        /// Each holds a window Category and a Delay; Delay -1 means process the whole queue at
        /// once, any other value is the seconds between steps of a coroutine.
        /// </summary>
        private MemoryManager m_preLoadManagement;
        private MemoryManager m_unLoadManagement;

        /// <summary>
        /// Set while the matching coroutine runs so a second StartCoroutine call exits at once
        /// instead of running in parallel.
        /// </summary>
        private bool m_preLoadDaemonRunning;
        private bool m_postUnLoadDaemonRunning;

        /// <summary>
        /// Passed to ScreenUtils.ScreenToTexture when a popup captures its background effect.
        /// </summary>
        private int m_effectDownsampleFactor = 1;
      

        #endregion

        #region Constructor

        /// <summary>
        /// Collections are created here so the public lists are never null, but CurrentWindow and
        /// the memory managers stay null until Initialize.
        /// </summary>
        public WindowManager(MonoBehaviour _owner)
        {
            m_owner = _owner;
            WindowHistory = new  List<WindowId>();
            PopupStack = new List<PopupWindow>();
            NavigationQueue = new List<WindowAndNavigationAction>();
        }

        #endregion

        #region Events 

        /// <summary>
        /// Add this window to the beginning of the list<br></br>
        /// if  windowId is the last inserted avoid add again
        /// </summary>
        /// <param name="_windowId"> window Id to add at history</param>
        private void AddToHistory(WindowId _windowId)
        {
            // Only a repeat of the newest entry is skipped, not older copies. Example: [B, A] plus
            // A gives [A, B, A]; adding A again leaves it unchanged.
            if (WindowHistory.Count == 0)
            {
                WindowHistory.Add(_windowId);
            }
            else
            {
                if (WindowHistory[0] !=_windowId)
                {
                    WindowHistory.Insert(0, _windowId);
                }
            }
        }

        private void AddToPopupStack(PopupWindow _popup)
        {
            // Removing first means a popup already lower in the stack moves to the top.
            PopupStack.Remove(_popup);   //a covered popup shown again moves to the top, not in twice
            PopupStack.Insert(0, _popup);
        }

        /// <summary>
        /// Returns false when the popup is not stacked. On success the new top, or the navigation
        /// window when the stack is empty, is set back to Foreground.
        /// </summary>
        private bool RemoveFromPopupStack(PopupWindow _popup)
        {
            if (PopupStack.Contains(_popup))
            {
                PopupStack.Remove(_popup);
                CurrentPopup = PopupStack.Count != 0 ? PopupStack[0] : null;
                SetWindowVisibility(false);
                return true;
            }
            return false;
        }

        
        /// <summary>
        /// Reload the window to ignore resetAtHide if needed and add the onded post logic
        /// </summary>
        /// <param name="_window"></param>
        internal void ReloadWindow(Window _window)
        {
            // Reloading is skipped when no preload strategy is configured. UnLoadWindow leaves an
            // active window in place, and LoadWindow then does nothing because it is still
            // registered as loaded.
            if (m_preLoadManagement.Category != WindowCategory.None)
            {
                UnLoadWindow(_window);
                LoadWindow(_window);
                _window.PostReload();
            }
        }

        /// <summary>
        /// Get the root gameObject for each windows type
        /// </summary>
        /// <param name="_type">Window type to check</param>
        /// <returns></returns>
        private GameObject GetParent4Type(WindowType _type)
        {
            // Loading windows, and any type not listed, hang directly under the canvas, outside
            // the two stretched parents.
            switch (_type)
            {
                case WindowType.Popup:
                    return m_popupsParent;
                case WindowType.Navigation:
                    return m_windowsParent;
                case WindowType.Loading:
                default:
                    return m_canvasGameObject;
            }
        }


        #endregion

        #region Load-Unload

        /// <summary>
        /// Nothing happens when the window is already registered as loaded. The prefab comes from
        /// Resources at PrefabPath.
        /// </summary>
        private void LoadWindow(Window _window)
        {
            if (!m_windowsLoaded.Contains(_window))
            {

                var windowGo = UnityEngine.Object.Instantiate(Resources.Load(_window.PrefabPath)) as GameObject;

                // When the instance is not a GameObject the window stays unregistered and remains
                // in m_windowsToLoad.
                if (windowGo != null)
                {
                    _window.Load(windowGo, GetParent4Type(_window.WindowType));
                    RegisterWindowAsLoaded(_window);
                    if (m_windowsToLoad.Contains(_window))
                    {
                        m_windowsToLoad.Remove(_window);
                    }
                }
            }
        }

        private void UnLoadWindow(Window _window)
        {
            if (m_windowsLoaded.Contains(_window))
            {
                // An active window is never destroyed here, but it is still taken off the unload
                // queue below, so it is only retried when queued again.
                if (!_window.IsActive)
                {
                    UnityEngine.Object.Destroy(_window.ViewController.gameObject);
                    _window.UnLoad();
                    RegisterWindowAsUnloaded(_window);
                }
                if (m_windowsToUnload.Contains(_window))
                {
                    m_windowsToUnload.Remove(_window);
                }
            }
        }

        /// <summary>
        /// These two helpers keep a window in at most one of the loaded and unloaded lists.
        /// </summary>
        private void RegisterWindowAsLoaded(Window _window)
        {
            m_windowsLoaded.Add(_window);
            m_windowsUnloaded.Remove(_window);
        }

        private void RegisterWindowAsUnloaded(Window _window)
        {
            m_windowsUnloaded.Add(_window);
            m_windowsLoaded.Remove(_window);
        }

        #endregion

        #region Memory Management

        /// <summary>
        /// Runs after Initialize and after each window finishes showing. It fills m_windowsToLoad
        /// from the preload category, relative to CurrentWindow, and then executes the preload.
        /// </summary>
        private void CheckWindowsToLoad()
        {
            switch (m_preLoadManagement.Category)
            {
                case WindowCategory.None:
                    break;
                case WindowCategory.Specific:
                    LoadSpecificWindows();
                    break;
                case WindowCategory.Connected:
                    LoadAllConnectedWindows();
                    break;
                case WindowCategory.All:
                    LoadAllWindows();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            ExecutePreload();
        }

        private void LoadAllWindows()
        {
            foreach (Window window in m_windows)
            {
                AddWindowToLoadQueue(window);
            }
        }

        private void LoadAllConnectedWindows()
        {
            // Uses the connections of the navigation window now shown, so the set changes with
            // every navigation.
            foreach (NavigationWindow window in CurrentWindow.ConnectedWindows)
            {
                AddWindowToLoadQueue(window);
            }
        }

        private void LoadSpecificWindows()
        {
            foreach (WindowId windowId in CurrentWindow.SpecificPreload)
            {
                // WindowId.None entries in the list are skipped.
                if(windowId != WindowId.None)
                    AddWindowToLoadQueue(GetWindow(windowId));
            }
        }

        /// <summary>
        /// Here the unload Category names what is kept in memory: None keeps only active windows,
        /// Specific keeps the current window's SpecificPreload list, Connected keeps connected
        /// navigation windows, All keeps everything.
        /// </summary>
        private void CheckWindowsToKeepInMemory()
        {
            switch (m_unLoadManagement.Category)
            {
                case WindowCategory.None:
                    UnloadAllWindows();
                    break;
                case WindowCategory.Specific:
                    UnLoadSpecificWindows();
                    break;
                case WindowCategory.Connected:
                    UnloadNotConnectedWindows();
                    break;
                case WindowCategory.All:
                    //do nothing
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            ExecutePostUnoad();
        }

        private void UnloadAllWindows()
        {
            // AddWindowToUnloadQueue only changes m_windowsToUnload, so this loop can safely
            // iterate m_windowsLoaded.
            foreach (Window window in m_windowsLoaded)
            {
                if (!window.IsActive)
                {
                    AddWindowToUnloadQueue(window);
                }
            }
        }

        private void UnLoadSpecificWindows()
        {
            // The keep list is the same SpecificPreload list that LoadSpecificWindows preloads
            // from.
            List<Window> specificWindows = new List<Window>();
            foreach (WindowId windowId in CurrentWindow.SpecificPreload)
            {
                if (windowId != WindowId.None)
                {
                    specificWindows.Add(GetWindow(windowId));
                }
            }

            foreach (var window in m_windowsLoaded)
            {
                if (!window.IsActive && !specificWindows.Contains(window))
                {
                    AddWindowToUnloadQueue(window);
                }
            }
        }

        private void UnloadNotConnectedWindows()
        {
            foreach (Window window in m_windowsLoaded)
            {
                //use case NavigationWindow 
                NavigationWindow navigationWindow = window as NavigationWindow;
                // Navigation windows are kept only while connected to the current window.
                if (navigationWindow != null && !window.IsActive
                                             && !CurrentWindow.ConnectedWindows.Contains(navigationWindow))
                {
                    AddWindowToUnloadQueue(window);
                }

                //use case PopupWindow 
                PopupWindow popup = window as PopupWindow;
                // Inactive popups are always queued for unload in this strategy, and windows of
                // any other type are kept.
                if (popup != null && !window.IsActive)
                {
                    AddWindowToUnloadQueue(window);
                }
            }
        }

        private void AddWindowToLoadQueue(Window _window)
        {
            // Skips windows already queued or already loaded, so repeated checks never duplicate
            // work.
            if (!m_windowsToLoad.Contains(_window) && !m_windowsLoaded.Contains(_window))
            {
                m_windowsToLoad.Add(_window);
            }
        }

        private void AddWindowToUnloadQueue(Window _window)
        {
            // Only loaded windows can be queued for unload.
            if (!m_windowsToUnload.Contains(_window) && m_windowsLoaded.Contains(_window))
            {
                m_windowsToUnload.Add(_window);
            }
        }

        private void ExecutePreload()
        {
            // The loop runs backwards because LoadWindow removes the window from m_windowsToLoad;
            // going from the last index down keeps each remaining index valid.
            if (m_preLoadManagement.Delay == -1)
            {
                //Execute all at once
                for (int i = m_windowsToLoad.Count - 1; i >= 0; i--)
                {
                    LoadWindow(m_windowsToLoad[i]);
                }
            }
            else
            {
                //Execute preload one by one
                m_owner.StartCoroutine(PreLoadDaemon());
            }
        }

        /// <summary>
        /// The flag check works on the first call because StartCoroutine runs the body up to its
        /// first yield immediately.
        /// </summary>
        private IEnumerator PreLoadDaemon()
        {
            if (m_preLoadDaemonRunning)
            {
                yield break;
            }
            m_preLoadDaemonRunning = true;
            while (m_preLoadDaemonRunning)
            {
                yield return new WaitForSeconds(m_preLoadManagement.Delay);
                // Loads at most one window per tick and only while IsReady, so loading waits for
                // animations, popup setup and queued actions to finish. Example: Delay 0.5 with
                // three windows queued and the manager idle loads them over about 1.5 seconds.
                if (m_windowsToLoad.Count > 0 && m_windowsToLoad[0] != null && IsReady)
                {
                    LoadWindow(m_windowsToLoad[0]);   
                }
                // A head window that could not be loaded stays at index 0, so the loop continues
                // until the queue is empty.
                if (m_windowsToLoad.Count == 0)
                {
                    m_preLoadDaemonRunning = false;
                }
            }
             OnPreloadDaemonCicleFinishEvent.Invoke();
        }

        private void ExecutePostUnoad()
        {
            // The loading window is always taken off the unload queue so it stays instantiated
            // between uses.
            if (m_windowsToUnload.Contains(LoadingWindow))
            {
                m_windowsToUnload.Remove(LoadingWindow);
            }

            if (m_unLoadManagement.Delay == -1)
            {
                //Execute all at once
                for (int i = m_windowsToUnload.Count - 1; i >= 0; i--)
                {
                    UnLoadWindow(m_windowsToUnload[i]);
                }
            }
            else
            {
                //Execute unload one by one
                m_owner.StartCoroutine(PostUnLoadDaemon());
            }
        }
     

        /// <summary>
        /// Same one-at-a-time scheme as PreLoadDaemon, driven by the unload Delay.
        /// </summary>
        private IEnumerator PostUnLoadDaemon()
        {
            if (m_postUnLoadDaemonRunning)
            {
                yield break;
            }

            m_postUnLoadDaemonRunning = true;
            bool hasUnloaded = false;
            while (m_postUnLoadDaemonRunning)
            {
                yield return new WaitForSeconds(m_unLoadManagement.Delay);
                if (m_windowsToUnload.Count > 0 && m_windowsToUnload[0] != null && IsReady)
                {
                    // Set whenever UnLoadWindow was called, even if the window was active and left
                    // in place; the finish event fires only when this is true.
                    hasUnloaded = true;
                    UnLoadWindow(m_windowsToUnload[0]);
                }
                if (m_windowsToUnload.Count == 0)
                {
                    m_postUnLoadDaemonRunning = false;
                }
            }

            if (hasUnloaded)
            {
                 OnPostUnloadDaemonCicleFinishEvent.Invoke();
            }
        }

        
        #endregion
        
        #region Public interface

        /// <summary>
        /// Show the loading window
        /// </summary>
        /// <param name="_configuration"> Necessary data to configure the view</param>
        public void ShowLoading(WindowConfiguration _configuration=null)
        {
            if (LoadingWindow != null)
            {
                //if is the first call
                if (m_loadingCount == 0)
                {
                    LoadingWindow.Show(false, null, _configuration);
                }
                else if (_configuration != null)
                {
                    LoadingWindow.ReconfigureView(_configuration);
                }

                // The count only grows when a loading window exists, so without one
                // IsLoadingWindowShown stays false.
                m_loadingCount++;
            }
        }

        /// <summary>
        /// Hide the loading Window
        /// </summary>
        public void HideLoading()
        {
            // Extra calls at zero are ignored, keeping the count from going negative.
            if (LoadingWindow != null && m_loadingCount > 0)
            {
                m_loadingCount--;
                //last call 
                if (m_loadingCount == 0)
                {
                    LoadingWindow.Hide(false, null);
                }
            }
        }

        /// <summary>
        /// Navigate to a  given window
        /// </summary>
        /// <param name="_windowId">Window Id to show</param>
        /// <param name="_configuration">Necessary data to configure the view</param>
        /// <param name="_allowReuse">allow to reuse the same window again</param>
        /// <param name="_navigationActionPriority">how to hundler the action if isReady is false</param>
        public void NavigateTo(WindowId _windowId, WindowConfiguration _configuration = null, bool _allowReuse = false ,NavigationActionPriority _navigationActionPriority=NavigationActionPriority.ExecuteIfReady)
        {
            if (!Initialized)
            {
                return;
            }

            var window = GetWindow(_windowId);
            var popup = window as PopupWindow;
            if (popup != null)
            {
                if(CurrentPopup != null)
                {
                    // Navigating to the popup already on top never opens it twice; with
                    // _allowReuse it is only reconfigured.
                    if(CurrentPopup == popup)
                    {
                        if (_allowReuse)
                        {
                            CurrentPopup.ReconfigureView(_configuration);
                        }
                       
                        return;
                    }
                }

                // Any other priority value drops the request in the same way as ExecuteIfReady.
                if (IsAnimating || IsProcessingPopup)
                {
                    switch (_navigationActionPriority)
                    {
                        case NavigationActionPriority.ExecuteIfReady:
                            return;
                        case NavigationActionPriority.ExecuteWhenReady:
                            EnqueueNavigationAction(new WindowAndNavigationAction(NavigationAction.NavigateTo,
                                                       new WindowAndConfiguration(GetWindow(_windowId), _configuration)));
                            return;
                        default:
                            return;
                    }
                }
                else
                {
                    // SetPopup checks whether the popup may appear over the current navigation
                    // window; connections are not checked for popups.
                    SetPopup(popup, _configuration);
                    return;
                }
                
            }

            var navigationWindow = window as NavigationWindow;
            if (navigationWindow != null)
            {
                // Same rule as for popups: the shown window is never navigated to again, only
                // reconfigured when reuse is allowed.
                if (CurrentWindow == navigationWindow)
                {
                    if (_allowReuse)
                    {
                        CurrentWindow.ReconfigureView(_configuration);
                    }
                    
                    return;
                }

                if (IsAnimating || IsProcessingPopup)
                {
                    switch (_navigationActionPriority)
                    {
                        case NavigationActionPriority.ExecuteIfReady:
                            return;
                        case NavigationActionPriority.ExecuteWhenReady:
                            EnqueueNavigationAction(new WindowAndNavigationAction(NavigationAction.NavigateTo, new  WindowAndConfiguration(GetWindow(_windowId), _configuration)));
                            return;
                        default:
                            return;
                    }
                }

                // Navigation only happens between connected windows; an unconnected target is
                // ignored with no event. A target marked ClearHistory resets the history to
                // itself.
                if (CurrentWindow.IsConnectedTo(navigationWindow))
                {
                    SetWindow(_windowId, navigationWindow.ClearHistory ? HistoryAction.ClearByConfiguration : HistoryAction.Add, _configuration);
                }
            }
        }

        /// <summary>
        /// Configure the current window with the given configuration
        /// </summary>
        /// <param name="_windowId">Window Id to show</param>
        /// <param name="_configuration">Necessary data to configure the view</param>
        public void Reconfigure(WindowId _windowId, WindowConfiguration _configuration)
        {
            if (!Initialized)
            {
                return;
            }

            // While any popup is shown only the top popup can be reconfigured; a matching
            // navigation window underneath is left unchanged.
            if (CurrentPopup != null)
            {
                if (CurrentPopup.WindowId == _windowId)
                {
                    CurrentPopup.ReconfigureView(_configuration);
                }

                return;
            }

            if (CurrentWindow.WindowId ==_windowId)
            {
                CurrentWindow.ReconfigureView(_configuration);
            }
        }

        /// <summary>
        /// Press back button on navigation, close Popup or edi history
        /// </summary>
        /// <param name="_force"> true to press back without validation</param>
        /// <param name="_navigationActionPriority">how to hundler the action if isReady is false</param>
        public void Back(bool _force = false, NavigationActionPriority _navigationActionPriority = NavigationActionPriority.ExecuteIfReady)
        {
            if (!Initialized)
            {
                return;
            }

            // Busy requests follow the same drop-or-queue rule as NavigateTo.
            if (IsAnimating || IsProcessingPopup)
            {
                switch (_navigationActionPriority)
                {
                    case NavigationActionPriority.ExecuteIfReady:
                        return;
                    case NavigationActionPriority.ExecuteWhenReady:
                        {
                            EnqueueNavigationAction(new WindowAndNavigationAction(NavigationAction.Back,null,_force));
                            return;
                        }
                    default:
                        return;
                }
            }

            // Open popups take precedence: the navigation window only goes back once the popup
            // stack is empty.
            if (PopupStack.Count > 0)
            {
                PopupBack(_force);
            }
            else
            {
                BackNavigation();
            }
        }

        /// <summary>
        /// Ids that are not popups are ignored.
        /// </summary>
        public void ClosePopup(WindowId _windowId, NavigationActionPriority _navigationActionPriority = NavigationActionPriority.ExecuteIfReady)
        {
            if (!Initialized)
            {
                return;
            }

            var window = GetWindow(_windowId);
            var popup = window as PopupWindow;
            if (popup == null)
            {
                return;
            }

            if (IsAnimating || IsProcessingPopup)
            {
                switch (_navigationActionPriority)
                {
                    case NavigationActionPriority.ExecuteIfReady:
                        return;
                    case NavigationActionPriority.ExecuteWhenReady:
                        {
                            EnqueueNavigationAction(new WindowAndNavigationAction(NavigationAction.ClosePopup,new WindowAndConfiguration(GetWindow(_windowId), null)));
                            return;
                        }
                }
            }
           
         
            // Closing a popup that is not stacked has nothing to hide, so the queue is drained
            // instead.
            if (!PopupStack.Contains(popup))
            {
                CheckNavigationQueue();
            }
            else
            {
                ClosePopupInternal(popup);
            }
        }

        #endregion

        #region Back Navigation

        private void PopupBack(bool _force=false)
        {
            if (PopupStack.Count > 0)
            {
                // _force skips the CanBeDismissed check.
                if (_force)
                {
                    ClosePopupInternal(CurrentPopup);
                }
                else
                {
                    if (CurrentPopup.CanBeDismissed)
                    {
                        ClosePopupInternal(CurrentPopup);
                    }
                    else
                    {
                        // A popup that refuses dismissal stays open and listeners get
                        // PopupCantBeDissmissed with its id.
                        BackEvent(BackResult.PopupCantBeDissmissed, WindowId.None, CurrentPopup.WindowId);
                    }

                }
            }
        }

        /// <summary>
        /// The previous id is read before removal because RemoveFromPopupStack changes
        /// CurrentPopup. The event then reports the new top popup, or the navigation window when no
        /// popup remains.
        /// </summary>
        private void ClosePopupInternal(PopupWindow _popupWindow)
        {
            var previous = _popupWindow.WindowId;
            if (RemoveFromPopupStack(_popupWindow))
            {
                _popupWindow.Hide(false, null);
            }
            else
            {
                CheckNavigationQueue();
                return;
            }

            BackEvent(BackResult.PopupBack, previous, CurrentPopup != null ? CurrentPopup.WindowId : CurrentWindow.WindowId);
        }

        private void BackNavigation()
        {
            //check inmediate windows
            var windows = CurrentWindow.GetInmediateBackWindows();
            // CantGoBack and an empty list of immediate back windows both report
            // NavigationCantGoBack with the current window id and leave everything unchanged.
            if (CurrentWindow.CantGoBack)
            {
                BackEvent(BackResult.NavigationCantGoBack, WindowId.None, CurrentWindow.WindowId);
            }
            else if (windows == null || windows.Count == 0)
            {
                OnBackEvent.Invoke(BackResult.NavigationCantGoBack, WindowId.None, CurrentWindow.WindowId);
            }
            else
            {
                // Intersect keeps WindowHistory's order, so element 0 is the most recently visited
                // window that the current window can go back to.
                var historyIntersect = WindowHistory.Intersect(CurrentWindow.GetBackWindowsId()).ToList();

                // No back target was visited, so the first back id is used and the history
                // restarts from it.
                if (historyIntersect.Count == 0)
                {
                    //if played popups in last nagivation windows get last played nagigation window without inmediate windows played
                    var windowToGo  = CurrentWindow.GetBackWindowsId()[0];
                    BackEvent(BackResult.NavigationBack, CurrentWindow.WindowId, windowToGo);
                    SetWindow(windowToGo, HistoryAction.ClearAndAdd);
                }
                else if (historyIntersect[0]==WindowHistory[1])
                {
                    WindowHistory.RemoveAt(0);
                    BackEvent(BackResult.NavigationBack, CurrentWindow.WindowId, WindowHistory[0]);
                    SetWindow(WindowHistory[0], HistoryAction.NoAdd);
                }
                else
                {
                    // An older target is chosen by the current window from the history; SetWindow
                    // then trims the history down to it.
                    var windowId = CurrentWindow.GetBackWindowByHistory(GetWindowHistory());
                    BackEvent(BackResult.NavigationBack, CurrentWindow.WindowId, windowId);
                    SetWindow(windowId,HistoryAction.Trim);
                }
            }
        }

        /// <summary>
        /// Keeps history order; ids that are not navigation windows become null entries.
        /// </summary>
        private List<NavigationWindow> GetWindowHistory()
        {
           return WindowHistory.Select(_windowId =>
            {
                return GetWindow(_windowId) as NavigationWindow;
            }).ToList();
        }
        #endregion

        #region Queue Management
        /// <summary>
        /// Runs at most one queued action per call. Further actions wait for the next show or hide
        /// event, or for a path such as ClosePopup on an unstacked popup that calls this method
        /// again.
        /// </summary>
        private void CheckNavigationQueue()
        {
            if (IsAnimating || IsProcessingPopup)
            {
                return; ///don't process new command until current is end
            }
        
            if (NavigationQueue.Count != 0)
            {
                // The head is copied and removed before dispatch so the replayed call sees the
                // queue without it.
                var nextAction = new WindowAndNavigationAction(NavigationQueue[0].NavigationAction, NavigationQueue[0].WindowAndConfiguration, NavigationQueue[0].Force);
                NavigationQueue.RemoveAt(0);
                ProcessNavigationAction(nextAction);
            }

            OnStateChangedEvent.Invoke(IsReady);   ///notify listener that manager is busy
        }

        /// <summary>
        /// allowReuse is passed as false, so a queued NavigateTo to the window already shown does
        /// nothing.
        /// </summary>
        private void ProcessNavigationAction(WindowAndNavigationAction _windowAndNavigationAction)
        {
            switch (_windowAndNavigationAction.NavigationAction)
            {
                case NavigationAction.NavigateTo:
                    NavigateTo(_windowAndNavigationAction.WindowAndConfiguration.Window.WindowId, _windowAndNavigationAction.WindowAndConfiguration.Configuration,false,NavigationActionPriority.ExecuteIfReady);
                    break;
                case NavigationAction.Back:
                    Back(_windowAndNavigationAction.Force, NavigationActionPriority.ExecuteIfReady);
                    break;
                case NavigationAction.ClosePopup:
                    ClosePopup(_windowAndNavigationAction.WindowAndConfiguration.Window.WindowId, NavigationActionPriority.ExecuteIfReady);
                    break;
            }
        }

        #endregion

        #region Events Handler

        /// <summary>
        /// Called from every ShowWindow. The manager show and hide listeners remove themselves when
        /// they fire, and OnHideExternalEventHandler detaches the rest.
        /// </summary>
        private void SubscribeToWindowEvents(Window _window)
        {
            _window.OnAnimationStartWindowManagerEvent.AddListener(OnAnimationStartWindowManagerEventHandler);
            _window.OnAnimationEndWindowManagerEvent.AddListener(OnAnimationEndWindowManagerEventHandler);
            _window.OnShowWindowManagerEvent.AddListener(OnShowWindowManagerEventHandler);
            _window.OnHideWindowManagerEvent.AddListener(OnHideWindowManagerEventHandler);

            _window.OnPreShowExternalEvent.AddListener(OnPreShowExternalEventHandler);
            _window.OnPreHideExternalEvent.AddListener(OnPreHideExternalEventHandler);
            _window.OnAnimationStartExternalEvent.AddListener(OnAnimationStartExternalEventHandler);
            _window.OnAnimationEndExternalEvent.AddListener(OnAnimationEndExternalEventHandler);
            _window.OnShowExternalEvent.AddListener(OnShowExternalEventHandler);
            _window.OnHideExternalEvent.AddListener(OnHideExternalEventHandler);
            _window.OnVisibilityChangedExternalEvent.AddListener(OnVisibilityChangedExternalEventHandler);
        }

        private void UnsubscribeToWindowEvents(Window _window)
        {
            _window.OnVisibilityChangedExternalEvent.RemoveListener(OnVisibilityChangedExternalEventHandler);
            _window.OnHideExternalEvent.RemoveListener(OnHideExternalEventHandler);
            _window.OnShowExternalEvent.RemoveListener(OnShowExternalEventHandler);
            _window.OnAnimationEndExternalEvent.RemoveListener(OnAnimationEndExternalEventHandler);
            _window.OnAnimationStartExternalEvent.RemoveListener(OnAnimationStartExternalEventHandler);
            _window.OnPreHideExternalEvent.RemoveListener(OnPreHideExternalEventHandler);
            _window.OnPreShowExternalEvent.RemoveListener(OnPreShowExternalEventHandler);

            _window.OnHideWindowManagerEvent.RemoveListener(OnHideWindowManagerEventHandler);
            _window.OnShowWindowManagerEvent.RemoveListener(OnShowWindowManagerEventHandler);
            _window.OnAnimationEndWindowManagerEvent.RemoveListener(OnAnimationEndWindowManagerEventHandler);
            _window.OnAnimationStartWindowManagerEvent.RemoveListener(OnAnimationStartWindowManagerEventHandler);
        }

        private void OnAnimationStartWindowManagerEventHandler(Window _window, GUIAnimationContext _animation)
        {
            AddWindowInAnimation(_window);
        }

        private void OnAnimationEndWindowManagerEventHandler(Window _window, GUIAnimationContext _animation)
        {
            RemoveWindowInAnimation(_window);
        }

        /// <summary>
        /// The listener removes itself first. The unload check runs before the preload check, and
        /// queued actions are replayed last, once the window is fully shown.
        /// </summary>
        private void OnShowWindowManagerEventHandler(Window _window)
        {
            _window.OnShowWindowManagerEvent.RemoveListener(OnShowWindowManagerEventHandler);
            CheckWindowsToKeepInMemory();
            CheckWindowsToLoad();

            CheckNavigationQueue();
        }

        private void OnHideWindowManagerEventHandler(Window _window)
        {
            _window.OnHideWindowManagerEvent.RemoveListener(OnHideWindowManagerEventHandler);

            // The type test is exact, so only plain PopupWindow instances are unloaded on hide;
            // other windows with ResetAtHide are reloaded instead.
            if (_window.GetType() == typeof(PopupWindow))
            {
                UnLoadWindow(_window);
            }
            else
            {
                if (_window.ResetAtHide)
                {
                    ReloadWindow(_window);
                    _window.PostReload();
                }
            }
        
            CheckNavigationQueue();
        }

        //External events

        private void OnPreShowExternalEventHandler(Window _window, bool _forward)
        {
            OnWindowPreShowEvent.Invoke(_window,_forward);
        }

        private void OnPreHideExternalEventHandler(Window _window, bool _forward)
        {
            OnWindowPreHideEvent.Invoke(_window, _forward);
        }

        private void OnAnimationStartExternalEventHandler(Window _window, GUIAnimationContext _guiAnimationContext)
        {
            OnWindowAnimationStartEvent.Invoke(_window, _guiAnimationContext);
        }

        private void OnAnimationEndExternalEventHandler(Window _window, GUIAnimationContext _guiAnimationContext)
        {
            OnWindowAnimationEndEvent.Invoke(_window, _guiAnimationContext);
        }

        private void OnShowExternalEventHandler(Window _window)
        {
            OnWindowShownEvent.Invoke(_window);
        }

        /// <summary>
        /// After forwarding, every listener this manager put on the window is removed, so the next
        /// ShowWindow can subscribe again.
        /// </summary>
        private void OnHideExternalEventHandler(Window _window)
        {
            OnWindowHiddenEvent.Invoke(_window);
            UnsubscribeToWindowEvents(_window);
        }

        private void OnVisibilityChangedExternalEventHandler(Window _window, Window.WindowVisibility _visibility)
        {
            OnVisibilityChangedEvent.Invoke(_window, _visibility);
        }

        private void BackEvent(BackResult _result, WindowId _lastWindow, WindowId _currentWindow)
        {
            OnBackEvent.Invoke(_result, _lastWindow, _currentWindow);
        }
        #endregion

        #region Animation State
        private void AddWindowInAnimation(Window _window)
        {
            if (!m_windowsInAnimation.Contains(_window))
            {
                m_windowsInAnimation.Add(_window);
            }
            CheckAnimationState();
        }

        private void RemoveWindowInAnimation(Window _window)
        {
            if (m_windowsInAnimation.Contains(_window))
            {
                m_windowsInAnimation.Remove(_window);
            }
            CheckAnimationState();
        }

        /// <summary>
        /// Looping animations do not block the manager. Example: one window in Loop and one in a
        /// show animation gives true; when the show animation ends, false. The setter raises the
        /// state event even when the value is unchanged.
        /// </summary>
        private void CheckAnimationState()
        {
            foreach (Window window in m_windowsInAnimation)
            {
                if (window.CurrentAnimation != GUIAnimationContext.Loop)
                {
                    IsAnimating = true;  //set local field and call declared property so all listener can receive the updated value
                    return;
                }
            }
            IsAnimating = false;     //set local field and call declared property so all listener can receive the updated value
        }

        #endregion

        #region Set and Show Window

        /// <summary>
        /// Only navigation windows are accepted. forward is true for Add and ClearByConfiguration
        /// and false for the back actions; it is passed to both hide and show.
        /// </summary>
        private void SetWindow(WindowId _windowId, HistoryAction _historyAction, WindowConfiguration _configuration = null)
        {
            var window = GetWindow(_windowId) as NavigationWindow;
            if (window == null)
            {
                return;
            }

            bool forward = false;

            switch (_historyAction)
            {
                case HistoryAction.Add:
                    AddToHistory(_windowId);
                    forward = true;
                    break;
                case HistoryAction.ClearAndAdd:
                    WindowHistory.Clear();
                    WindowHistory.Add(_windowId);
                    break;
                case HistoryAction.Trim:
                    // The target must be in WindowHistory; a -1 index makes RemoveRange throw
                    // ArgumentOutOfRangeException. Example: [D, B, C, B, A] with target B gives
                    // index 3 and leaves [B, A].
                    int index = WindowHistory.FindLastIndex(_wid => _wid == _windowId);
                    WindowHistory.RemoveRange(0, index);
                    break;
                case HistoryAction.ClearByConfiguration:
                    WindowHistory.Clear();
                    WindowHistory.Add(_windowId);
                    forward = true;
                    break;
                case HistoryAction.NoAdd:
                default:
                    break;
            }

            Window refWindow = null;
            if(CurrentWindow!=null)
            {
                // The outgoing window is hidden with the incoming one as reference, and the
                // incoming window is shown with the outgoing one as reference.
                CurrentWindow.Hide(forward, window);
                refWindow = CurrentWindow;
            }

            // Assigned before showing, so the show handler's preload and unload checks read the
            // new window's connections.
            CurrentWindow = window;

            ShowWindow(window, forward, refWindow, _configuration);
        }

        private void SetPopup(PopupWindow _popup, WindowConfiguration _configuration = null)
        {
            if (_popup.CanBeShownInWindow(CurrentWindow.WindowId))
            {
                if (_popup != CurrentPopup)
                {
                    // Called before CurrentPopup changes, so the previous popup, or the navigation
                    // window, is sent to Background.
                    SetWindowVisibility(true);
                    AddToPopupStack(_popup);
                    CurrentPopup = _popup;

                    // The field is written directly, so no state event fires here.
                    m_isProcessingPopup = true;   //disable user input to avoid inmediate back action
                    m_owner.StartCoroutine(ShowPopup(_popup, _configuration));
                }
            }
            else
            {
                // A popup not allowed over the current window is skipped and the queue keeps
                // moving.
                PopupAction(_popup,_configuration);
            }
        }

        /// <summary>
        /// Ignores both arguments and only drains the queue.
        /// </summary>
        private void PopupAction(PopupWindow _popup, WindowConfiguration _configuration)
        {
            CheckNavigationQueue();
        }
        #endregion

        #region Show Window

        private void EnqueueNavigationAction(WindowAndNavigationAction _windowAndNavigationAction)
        {
            if (NavigationQueue.Count != 0)
            {
                // A Back that compares equal to the last queued entry is dropped so repeated
                // presses while busy do not stack up; every other action is appended.
                if (_windowAndNavigationAction.NavigationAction == NavigationAction.Back && NavigationQueue.Last() == _windowAndNavigationAction)
                {
                    return;
                }
            }

            NavigationQueue.Add(_windowAndNavigationAction);
        }

        private void ShowWindow(Window _window, bool _forwardContext, Window _referenceWindow, WindowConfiguration _configuration = null)
        {
            // Windows are loaded on demand when they were not preloaded.
            if (!m_windowsLoaded.Contains(_window))
            {
                LoadWindow(_window);
            }

            // Removing it from the unload queue keeps a running unload coroutine from destroying
            // the window while it is shown.
            if (m_windowsToUnload.Contains(_window))
            {
                m_windowsToUnload.Remove(_window);
            }

            SubscribeToWindowEvents(_window);
            _window.Show(_forwardContext,_referenceWindow, _configuration);

            // A window shown while loading is active would otherwise sit above the loading screen.
            if (IsLoadingWindowShown)   //if loading is showed force to view on top
            {
                LoadingWindow.SetForeground();
            }
        }

        private IEnumerator ShowPopup(PopupWindow _popup, WindowConfiguration _configuration = null)
        {
            // When an effect is configured, the popup waits until its background capture is done
            // before it appears.
            if(_popup.EffectPath!=null)
                yield return m_owner.StartCoroutine(TakeScreenToTexture(_popup));

            m_isProcessingPopup = false;   //enable user input to continue processing input
            // Popups always show in forward context with no reference window.
            ShowWindow(_popup, true, null, _configuration);
            if (IsLoadingWindowShown)   //if loading is showed force to view on top
            {
                LoadingWindow.SetForeground();
            }
        }

        /// <summary>
        /// The canvas is rendered through the effect camera for one frame, captured at
        /// m_effectDownsampleFactor, and then returned to the main camera. The capture must come
        /// after WaitForEndOfFrame so that frame is fully rendered.
        /// </summary>
        private IEnumerator TakeScreenToTexture(PopupWindow _popup)
        {
            if (string.IsNullOrEmpty(_popup.EffectPath))
            {
                yield break;
            }

            var effectInstance = UnityEngine.Object.Instantiate(Resources.Load(_popup.EffectPath)) as GameObject;
            // The effect prefab must carry a Camera component.
            var cameraEffect = effectInstance.GetComponent<Camera>();

            //canvas configuration
            cameraEffect.orthographic = true;
            ConfigureCanvasScreenShoot(cameraEffect);

            //wait for the end of the frame
            yield return new WaitForEndOfFrame();

            //take screenShoot
            _popup.SetRenderedEffect(ScreenUtils.ScreenToTexture(cameraEffect, m_effectDownsampleFactor));

            //canvas configuration return
            ConfigureCanvasDefault();

            UnityEngine.Object.Destroy(effectInstance);  //removing effect object
        }

        private void ConfigureCanvasScreenShoot(Camera _effectCamera)
        {
            // Copying the main camera's size and position makes the capture frame the same view.
            _effectCamera.orthographicSize = Camera.main.orthographicSize;
            _effectCamera.transform.position = Camera.main.transform.position;

            Canvas.renderMode = RenderMode.ScreenSpaceCamera;
            Canvas.worldCamera = _effectCamera;
        }

        private void ConfigureCanvasDefault()
        {
            // Restores ScreenSpaceCamera on the main camera at plane distance 1, whatever mode the
            // canvas had before the capture.
            Canvas.renderMode = RenderMode.ScreenSpaceCamera;
            Canvas.worldCamera = Camera.main;
            Canvas.planeDistance = 1f;
        }
        #endregion

        #region Instantiate Windows
	     
        public void Initialize(UIBackendAddonConfig _cfg, int _effectDownSampleFactor = 1)
        {
            // Runs once. Without a canvas prefab it returns before Initialized is set, so later
            // public calls keep doing nothing.
            if (Initialized)
            {
                return;
            }

            m_cfg = _cfg;
            if (m_canvasGameObject == null)
            {
                if (m_cfg.CanvasPrefab == null)
                {
                    return;
                }
                m_canvasGameObject = UnityEngine.Object.Instantiate(m_cfg.CanvasPrefab);
                m_canvasGameObject.transform.SetParent(m_owner.transform);
                Canvas = m_canvasGameObject.GetComponent<Canvas>();

                m_windowsParent = CreateUIParent("Windows Parent");
                m_popupsParent = CreateUIParent("Popups Parent");
            }
        

            m_effectDownsampleFactor = _effectDownSampleFactor;
            // Windows must exist before the memory managers, the loading window and the initial
            // window are resolved by id.
            GenerateWindowsFromCFG();
            WindowHistory.Clear();
            m_preLoadManagement = new MemoryManager(_cfg.PreLoadStrategy, _cfg.PreLoadDelay);
            m_unLoadManagement = new MemoryManager(_cfg.UnLoadStrategy, _cfg.UnLoadDelay);

           

            if (m_cfg.LoadingWindow != WindowId.None)
            {
                LoadingWindow = GetWindow(m_cfg.LoadingWindow) as LoadingWindow;
                if (LoadingWindow != null)
                {
                    LoadWindow(LoadingWindow);
                }
            }

            // The initial window is shown while Initialized is still false, so NavigateTo and Back
            // stay inactive until setup completes.
            SetWindow(m_cfg.InitialWindow, HistoryAction.Add);

            Initialized = true;

            m_windowsUnloaded.AddRange(m_windows);
            // The first preload pass runs only after the initial window is current, since
            // Connected and Specific read CurrentWindow.
            CheckWindowsToLoad();
        }

        /// <summary>
        /// Looks at the navigation window first, then popups from the top down; returns null for
        /// windows not shown.
        /// </summary>
        public Window GetActiveWindow(WindowId _windowId)
        {
            if (CurrentWindow.WindowId == _windowId)
                return CurrentWindow;
            foreach (var popup in PopupStack)
            {
                if (popup.WindowId == _windowId)
                    return popup;
            }

            return null;
        }

        private GameObject CreateUIParent(string _name)
        {
            GameObject uiParent = new GameObject(_name, typeof(RectTransform));
            uiParent.transform.SetParent(m_canvasGameObject.transform);

            RectTransform rectTransform = uiParent.transform as RectTransform;
            // Anchors at 0 and 1 with zero size delta and zero position stretch the parent over
            // the whole canvas.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.localScale = Vector3.one;
            rectTransform.localRotation = Quaternion.identity;
            rectTransform.anchoredPosition = Vector2.zero;
            rectTransform.sizeDelta = Vector2.zero;

            return uiParent;
        }

        private void GenerateWindowsFromCFG()
        {
            // First pass creates every window so the second pass can resolve connection ids to
            // objects; an unknown type throws.
            foreach (var windowData in m_cfg.WindowsData)
            {
                switch (windowData.WindowType)
                {
                    case WindowType.Navigation:
                        m_windows.Add(new NavigationWindow(windowData));
                        break;
                    case WindowType.Popup:
                        m_windows.Add(new PopupWindow(windowData));
                        break;
                    case WindowType.Loading:
                        m_windows.Add(new LoadingWindow(windowData));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            foreach (var windowData in m_cfg.WindowsData)
            {
                var window = GetWindow(windowData.WindowId);
                var navigationWindow = window as NavigationWindow;
                if (navigationWindow != null)
                {
                    foreach (var windowId in windowData.Connections)
                    {
                        // A connection id that is not a navigation window is passed to
                        // AddConnection as null.
                        navigationWindow.AddConnection(GetWindow(windowId) as NavigationWindow);
                    }
                    navigationWindow.ReorderConnectedWindows();
                }
            }
        }

        private void SetWindowVisibility(bool _addingPopup)
        {
            // true is used when a popup is being pushed, and puts the current top into Background;
            // false is used after a removal, and brings the new top to Foreground.
            Window.WindowVisibility visibility = _addingPopup ? Window.WindowVisibility.Background : Window.WindowVisibility.Foreground;
            if(CurrentPopup != null)
            {
                CurrentPopup.SetVisibility(visibility);
            }
            else
            {
                CurrentWindow.SetVisibility(visibility);
            }
        }
       
        private Window GetWindow(WindowId _windowToFind)
        {
            // With duplicate ids the first match wins; an unknown id returns null.
            return m_windows.Find(_x => _x.WindowId == _windowToFind);
        }
        
        #endregion

      
    }
}
