/*
 * Draws a mystery box from three stacked images: base, blueprint and a top image whose sprite is
 * cycled to animate the box opening. SetSprites must run first, because the tick methods index
 * into the sprite array it stores. The Start methods fire Animator triggers and reset the cycle.
 * The Tick methods advance the top sprite, and the Finish methods raise the matching UnityEvent. A
 * full open can start only once per SetSprites call.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.UI.Components
{
    public class MisteryBoxVisual : MonoBehaviour
    {
        #region Public Inspector Variables

        public UnityEngine.UI.Image BoxBase;
        public UnityEngine.UI.Image BoxBlueprint;
        public UnityEngine.UI.Image BoxTop;
        public Animator BoxAnimator;

        #endregion

        #region Public Attributes

        public FinishAnimationEvent OnSmallOpenAnimationEvent = new FinishAnimationEvent();
        public FinishAnimationEvent OnFullOpenAnimationEvent = new FinishAnimationEvent();

        #endregion

        #region Private Attributes

        private Sprite[] m_sprites;

        private bool m_isOpen;

        /// <summary>
        /// Index into m_sprites of the current top frame; each cycle restarts at 2, the first frame
        /// after base and blueprint.
        /// </summary>
        private int m_currentSpriteIndex = 2;

        #endregion

        #region Public Implementation

        public void SetSprites(Sprite[] _sprites)
        {
            m_sprites = _sprites;
            m_isOpen = false;

            int size = m_sprites.Length;

            // Each slot is filled only when at least one more sprite follows it. For example,
            // length 3 sets base to [0] and blueprint to [1] but hides the top, and length 1 hides
            // all three.
            if (size > 1)
            {
                SetSprite(ref BoxBase, m_sprites[0]);

                if (size > 2)
                {
                    SetSprite(ref BoxBlueprint, m_sprites[1]);

                    if (size > 3)
                    {
                        SetSprite(ref BoxTop, m_sprites[2]);
                    }
                    else
                    {
                        SetSprite(ref BoxTop, null);
                    }
                }
                else
                {
                    SetSprite(ref BoxBlueprint, null);
                    SetSprite(ref BoxTop, null);
                }
            }
            else
            {
                SetSprite(ref BoxBase, null);
                SetSprite(ref BoxBlueprint, null);
                SetSprite(ref BoxTop, null);
            }
        }

        public void StartSmallOpenAnimation()
        {
            BoxAnimator.enabled = true;
            BoxAnimator.SetTrigger("SmallOpen");

            m_currentSpriteIndex = 2;
        }

        public void StartFullOpenAnimation()
        {
            // m_isOpen is cleared only by SetSprites, so repeated calls do nothing until new
            // sprites are set.
            if (!m_isOpen)
            {
                BoxAnimator.enabled = true;
                m_isOpen = true;
                BoxAnimator.SetTrigger("FullOpen");
                m_currentSpriteIndex = 2;
            }
        }

        public void TickSmallOpenAnimation()
        {
            // Cycles indices 2 to 5, so this needs at least six sprites.
            SwapSprite(5);
        }

        public void FinishSmallOpenAnimation()
        {
            OnSmallOpenAnimationEvent.Invoke();
        }

        public void TickFullOpenAnimation()
        {
            // Cycles from index 2 through the last sprite.
            SwapSprite(m_sprites.Length - 1);
        }

        public void FinishFullOpenAnimation()
        {
            // The Animator is turned off after the full open so it no longer drives the images.
            BoxAnimator.enabled = false;
            OnFullOpenAnimationEvent.Invoke();
        }

        #endregion

        #region Private Methods

        private void SetSprite(ref Image _image, Sprite _sprite)
        {
            // A null sprite hides the image's object instead of showing an empty image.
            _image.gameObject.SetActive(_sprite != null);
            _image.sprite = _sprite;
        }

        private void SwapSprite(int _maxIndex)
        {
            // With _maxIndex 5, the index goes 3, 4, 5 and then wraps back to 2.
            if(m_currentSpriteIndex >= _maxIndex)
            {
                m_currentSpriteIndex = 2;
            }
            else
            {
                ++m_currentSpriteIndex;
            }

            BoxTop.sprite = m_sprites[m_currentSpriteIndex];
        }

        #endregion

        #region Internal Definitions

        [Serializable]
        public class FinishAnimationEvent : UnityEvent
        { }

        #endregion
    }
}
