using System;
using System.Collections.Generic;
using GameLibrary.Core.UI.Input.Model.Navigation;
using GameLibrary.Core.UI.Windows.Controller;
using UnityEngine;
using UnityEngine.Events;

namespace GameLibrary.Core.UI.Input.Controller
{
    public class InputManager
    {
        [Serializable]
        public class InputManagerStateEvent : UnityEvent<State> {}
        
        public enum State
        {
            WaitingForInput,
            InputLocked
        }
        
        #region Events

        public readonly InputManagerStateEvent OnInputManagerStateEvent = new InputManagerStateEvent();

        #endregion
        
        #region Attributes

        /// <summary>
        /// Keeps a reference to the window manager
        /// </summary>
        private WindowManager m_windowMgr;

        private State m_state;

        public InputManager(WindowManager _windowMgr)
        {
            LockedContexts = new List<InputManagerLockContext>();
            m_windowMgr = _windowMgr;
            m_windowMgr.OnStateChangedEvent.AddListener(OnStateChangedEventHandler);
        }

        #endregion
        
        #region Properties

        public List<InputManagerLockContext> LockedContexts { get; private set; }

        public State CurrentState
        {
            get => m_state;
            private set
            {
                m_state = value;
                OnInputManagerStateEvent.Invoke(m_state);
            }
        }
        
        #endregion

        #region Destructor

        private void OnTerminate()
        {
            if (m_windowMgr != null)
            {
                m_windowMgr.OnStateChangedEvent.RemoveListener(OnStateChangedEventHandler);
                m_windowMgr = null;
            }
        }

        #endregion

        /// <summary>
        /// Will check all input restrictions. If all allow the input to be processed, the custom action will be executed.
        /// </summary>
        /// <param name="_input"></param>
        public void RegisterInput(GUIInput _input)
        {
            switch (CurrentState)
            {
                case State.WaitingForInput:
                    if (CheckAllCustomRestrictions(_input))
                    {
                        _input.Action();
                    }
                    break;
                case State.InputLocked:
                    //nothing, is ignored
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        public void AddLockContext(InputManagerLockContext _context)
        {
            if (!LockedContexts.Contains(_context))
            {
                LockedContexts.Add(_context);
            }
            CheckContext();
        }
        
        public void RemoveLockContext(InputManagerLockContext _context)
        {
            if (LockedContexts.Contains(_context))
            {
                LockedContexts.Remove(_context);
            }
            CheckContext();
        }
        
        /// <summary>
        /// Event handler for the WindowManager OnStateChanged event.
        /// The WindowManager should use this Input manager to avoid user input while changing scenes, etc.
        /// </summary>
        /// <param name="_isReady"></param>
        private void OnStateChangedEventHandler(bool _isReady)
        {
            if (true == _isReady)
            {
                RemoveLockContext(InputManagerLockContext.WindowManagerAnimating);
            }
            else
            {
                AddLockContext(InputManagerLockContext.WindowManagerAnimating);
            }
        }
        
        /// <summary>
        /// Checks if all input restrictions are ok. If one is not ok, it should return a message
        /// to be shown to the user.
        /// </summary>
        private bool CheckAllCustomRestrictions(GUIInput _input)
        {
            bool isOK = true;
            foreach (var restriction in _input.Restrictions)
            {
                bool res = restriction.CheckRestriction();
                isOK = isOK && res;

                if (!res) 
                {
                    restriction.ShowLockedMessage();
                    break;
                }
            }
            return isOK;
        }
        
        private void CheckContext()
        {
            if (LockedContexts.Count == 0)
                CurrentState = State.WaitingForInput;
            else
                CurrentState = State.InputLocked;
        }
    }
}
