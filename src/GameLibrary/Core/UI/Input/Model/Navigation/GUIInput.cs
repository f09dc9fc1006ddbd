/*
 * Base class for button-driven inputs. While enabled, it listens to the required Button's onClick
 * and sends each click to the UI addon's InputManager. The InputManager runs the subclass's Action
 * only when input is not locked and every restriction passes. Start resolves the WindowManager and
 * InputManager from the addon so that subclasses can use them.
 */
using System;
using System.Collections.Generic;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Input.Controller;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace GameLibrary.Core.UI.Input.Model.Navigation
{
    [RequireComponent(typeof(Button))]
    public abstract class GUIInput : MonoBehaviour
    {
        [Header("Input Restrictions")]
        public List<InputRestriction> Restrictions = new List<InputRestriction>();
        
        protected WindowManager m_windowMgr;
        
        protected InputManager m_inputMgr;
        
        protected Button m_button;
        
        protected void Awake()
        {
            // Fetched in Awake because OnEnable runs before Start and already needs the button.
            m_button = gameObject.GetComponent<Button>();
        }
        
        protected virtual void Start()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var uiAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
                if (uiAddon != null)
                {
                    m_windowMgr = uiAddon.WindowManager;

                    m_inputMgr = uiAddon.InputManager;
                }
            }
        }
        
        private void OnEnable()
        {
            m_button.onClick.AddListener(OnClickEventHandle);
        }

        private void OnDisable()
        {
            m_button.onClick.RemoveListener(OnClickEventHandle);
        }

        private void OnClickEventHandle()
        {
            // m_inputMgr is set only in Start, so clicks depend on the addon having been found
            // there.
            m_inputMgr.RegisterInput(this);
        }

        public abstract void Action();
    }
}
