/*
 * Window model for popups. It holds display rules read from WindowData, such as priority,
 * dismissal, the navigation queue action, and allowed or forbidden host windows, along with a
 * rendered effect texture. InitializeComponents hands the texture to the
 * PopupWindowViewController, and TerminateComponents asks that controller to destroy it before the
 * base termination runs.
 */
using System;
using System.Collections.Generic;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.UI.Windows.ViewController;
using UnityEngine;

namespace GameLibrary.Core.UI.Windows.WindowModel
{
    [Serializable]
    public class PopupWindow : Window
    {
        internal PopupWindow(WindowData _windowData) : base(_windowData)
        {
            AllowedWindows = new List<WindowId>();
            ForbiddenWindows = new List<WindowId>();
            Priority = _windowData.Priority;

            // The data's lists replace the empty defaults only when they have entries, so empty
            // source lists leave fresh empty lists here.
            if (_windowData.AllowedWindows.Count != 0)
            {
                AllowedWindows = _windowData.AllowedWindows;
            }

            if (_windowData.ForbiddenWindows.Count != 0)
            {
                ForbiddenWindows = _windowData.ForbiddenWindows;
            }

            NavigationQueueAction = _windowData.NavigationQueueAction;
            CanBeDismissed = _windowData.CanBeDismissed;
            EffectPath = _windowData.Effect;
        }

        public bool CanBeDismissed { get; private set; }

        public int Priority { get; private set; }

        public List<WindowId> AllowedWindows { get; private set; }

        public List<WindowId> ForbiddenWindows { get; private set; }

        public NavigationQueueAction NavigationQueueAction { get; private set; }

        public string EffectPath { get; private set; }

        public Texture2D RenderedEffect { get; private set; }

        internal void SetRenderedEffect(Texture2D _renderedEffect)
        {
            RenderedEffect = _renderedEffect;
        }

        internal override void UnLoad()
        {
            // Clearing ViewController before the base unload means later component calls skip the
            // controller.
            ViewController = null;

            base.UnLoad();
        }

        internal override void InitializeComponents()
        {
            if (ViewController != null)
            {
                (ViewController as PopupWindowViewController).Initialize(this, RenderedEffect);
            }
        }

        internal override void TerminateComponents()
        {
            if (ViewController != null)
            {
                (ViewController as PopupWindowViewController).DestroyRenderedEffect(RenderedEffect);
            }

            base.TerminateComponents();
        }

        internal bool CanBeShownInWindow(WindowId _window)
        {
            // Both lists filled is treated as unusable, so the popup is refused for every window.
            if (AllowedWindows.Count != 0 && ForbiddenWindows.Count != 0)
            {
                //Algún fallo en la configuración
                return false;
            }

            // An allowed list acts as a whitelist: with AllowedWindows [A], window B is refused.
            // With both lists empty, every window is accepted.
            if (AllowedWindows.Count != 0)
            {
                return AllowedWindows.Contains(_window);
            }

            if (ForbiddenWindows.Count != 0)
            {
                return ForbiddenWindows.Contains(_window) == false;
            }

            return true;
        }
    }
}
