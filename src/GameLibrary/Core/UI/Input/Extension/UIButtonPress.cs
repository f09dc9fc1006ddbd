/*
 * Turns Unity event-system pointer callbacks into three events. A click raises a tap unless a drag
 * is in progress. Every pointer up raises a release. A long press fires once from Update after the
 * pointer has stayed down longer than LongPressTime.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GameLibrary.Core.UI.Input.Extension
{
    public class UIButtonPress : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler
    {
        [Serializable]
        public class TapEvent : UnityEvent { }

        [Serializable]
        public class PressedEvent : UnityEvent { }

        [Serializable]
        public class ReleasedEvent : UnityEvent { }

        public readonly TapEvent OnTapEvent = new TapEvent();
        public readonly PressedEvent OnPressedEvent = new PressedEvent();
        public readonly ReleasedEvent OnReleasedEvent = new ReleasedEvent();

        /// <summary>
        /// Seconds the pointer must be held before OnPressedEvent fires. With 0.2, a press that
        /// starts at time 1.0 fires on the first frame where Time.time is past 1.2.
        /// </summary>
        public float LongPressTime = .2f;

        private bool m_pressed;
        private bool m_dragging;
        private bool m_longPressTriggered;
        private float m_timePressStarted;

        public void OnPointerClick(PointerEventData _eventData)
        {
            if (!m_dragging)
            {
                OnTapEvent.Invoke();
            }
        }

        public void OnPointerDown(PointerEventData _eventData)
        {
            m_timePressStarted = Time.time;
            m_pressed = true;
            // Clearing the flag lets each new press raise its own long-press event.
            m_longPressTriggered = false;
        }

        public void OnPointerUp(PointerEventData _eventData)
        {
            OnReleasedEvent.Invoke();
            m_pressed = false;
        }

        public void OnBeginDrag(PointerEventData _eventData)
        {
            // While this flag is set, a click delivered by the event system is not reported as a
            // tap.
            m_dragging = true;
        }

        public void OnEndDrag(PointerEventData _eventData)
        {
            m_dragging = false;
        }

        private void Update()
        {
            // m_longPressTriggered limits this to one event per press. Releasing before the
            // threshold clears m_pressed, so no event fires.
            if (m_pressed && !m_longPressTriggered && (Time.time - m_timePressStarted > LongPressTime))
            {
                m_longPressTriggered = true;
                OnPressedEvent.Invoke();
            }
        }
    }
}
