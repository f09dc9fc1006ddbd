// Stand-in for the iOS 3D Touch plug-in (a device facility): the pressure of the first touch of
// Input (set by whoever plays the user) is reported each frame as a ratio of the maximum possible
// pressure, with how long it has held and whether it is stable.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace GameLibrary.Platform.iOS.ForceTouch
{
    public class ForceTouch : MonoBehaviour
    {
        [Serializable]
        public class PressureEvent : UnityEvent<float, float, bool>
        {
        }

        /// <summary>
        /// The pressure ratio, the seconds it has held, and whether it stayed within a tenth
        /// </summary>
        public PressureEvent OnPressureChanged;

        private float m_lastRatio;
        private float m_heldSeconds;

        public bool IsTouchPressureEnabled
        {
            get { return true; }
        }

        private void Update()
        {
            if (Input.touchCount == 0)
            {
                m_heldSeconds = 0f;
                return;
            }

            var touch = Input.GetTouch(0);
            float ratio = touch.maximumPossiblePressure > 0f ? touch.pressure / touch.maximumPossiblePressure : 0f;
            bool stable = Math.Abs(ratio - m_lastRatio) < 0.1f;
            m_heldSeconds = stable ? m_heldSeconds + Time.deltaTime : 0f;
            m_lastRatio = ratio;
            OnPressureChanged.Invoke(ratio, m_heldSeconds, stable);
        }
    }
}
