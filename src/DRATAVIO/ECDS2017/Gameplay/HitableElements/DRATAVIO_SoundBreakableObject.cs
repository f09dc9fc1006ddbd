/*
 * Requires an AudioSource and holds a sound configuration. It sets a flag on the first trigger
 * entry by a Rigidbody after each enable or Reset, and ignores later entries until it is cleared.
 */
using UnityEngine;
using DRATAVIO.ECDS2017.Audio.ManagerAudio;

namespace DRATAVIO.ECDS2017.Gameplay.HitableElements
{
    [RequireComponent(typeof(AudioSource))]
    public class DRATAVIO_SoundBreakableObject : MonoBehaviour
    {
        public BreakablePropSoundConfiguration soundConfiguration;

        private bool noSound = true;

        private void OnEnable()
        {
            noSound = false;
        }

        void OnTriggerEnter(Collider other)
        {
            if (noSound || other.attachedRigidbody == null)
                return;

            noSound = true;
        }

        public void Reset()
        {
            noSound = false;
        }
    }
}
