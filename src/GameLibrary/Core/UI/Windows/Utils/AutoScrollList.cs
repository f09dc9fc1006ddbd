/*
 * Slides a ScrollRect's content back and forth horizontally every frame, with no user input. Awake
 * records the content's starting x and makes the first step leftward; LateUpdate turns the step
 * around at x 0 or at the starting x.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameLibrary.Core.UI.Windows.Utils
{
    [RequireComponent(typeof(ScrollRect))]
    public class AutoScrollList : MonoBehaviour
    {
        public bool AutoLoop = true;
        public float AutoMovementFactor = 0.01f;

        private ScrollRect m_scrollRect;
        private float m_movementFactor;
        private float m_startX;

        private void Awake()
        {
            m_scrollRect = GetComponent<ScrollRect>();
            m_movementFactor = -AutoMovementFactor;
            m_startX = m_scrollRect.content.position.x;
        }

        private void LateUpdate()
        {
            Vector3 pos = m_scrollRect.content.position;

            if(m_scrollRect.horizontal)
            {
                // The bound is checked before the step is added, so x can pass it by one step. For
                // example, with a start x of 0.05 and a step of 0.01, x goes 0.05, 0.04 down to
                // 0.00, then turns right.
                if(m_movementFactor < 0f && pos.x <= 0f)
                {
                    m_movementFactor = AutoMovementFactor;
                }
                else if(m_movementFactor > 0f && pos.x >= m_startX)
                {
                    m_movementFactor = -AutoMovementFactor;
                }

                pos.x += m_movementFactor;
            }

            m_scrollRect.content.position = pos;
        }
    }
}
