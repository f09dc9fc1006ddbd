/*
 * Raises OnBackEvent on each frame the Escape key goes down, which is also how Unity reports the
 * Android back button.
 */
using System;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Localization;
using UnityEngine;
using UnityEngine.Events;

namespace GameLibrary.Core.UI.Input.Model.Navigation
{
    public class InputBackEvent : MonoBehaviour
    {
        [Serializable]
        public class InputEvent : UnityEvent { }

        public InputEvent OnBackEvent = new InputEvent();

        private void Update()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackEvent.Invoke();
            }
        }
    }
}
