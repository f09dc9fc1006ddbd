/*
 * Sets a fragments particle system's start color through its main module and keeps the last color
 * in a visible debug field.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.Common
{
    public class ContactSparkles : MonoBehaviour
    {
        public ParticleSystem fragmentsParticleSystem;

        public Color DEBUG_fragmentColor;

        private ParticleSystem.MainModule _main;
        
        public void SetColorToFragmentsParticleSystem(Color color)
        {
            DEBUG_fragmentColor = color;
            _main = fragmentsParticleSystem.main;
            _main.startColor = color;
        }
    }
}
