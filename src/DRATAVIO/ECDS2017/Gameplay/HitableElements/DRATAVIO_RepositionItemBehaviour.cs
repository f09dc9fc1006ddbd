/*
 * Knockable prop that stays kinematic until a trigger touch wakes it, then returns to its starting
 * pose once the car is far away. A trigger entry while the prop is untouched makes the body
 * dynamic. The first collision after that with a Rigidbody marks the prop as disturbed, enables
 * extra colliders and starts a coroutine that checks the car's distance every secondsToRefresh
 * seconds. Once the gap exceeds minimunDistanceToRespawn, the prop is frozen, its extra colliders
 * are switched off and its pose is restored. BreakablePropSoundConfiguration is a plain
 * serializable settings holder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DRATAVIO.ECDS2017.Gameplay.HitableElements { 
    public class DRATAVIO_RepositionItemBehaviour : MonoBehaviour
    {
        public RCC_CarControllerV3 carReference;

        [Header("Optional")]
        public DRATAVIO_ActivateCollidersOnHit activateColliersOnHit;

        public float minimunDistanceToRespawn = 100;

        public float secondsToRefresh = 3;

        Vector3 originalGlobalPosition;
        Quaternion originalGlobalRotation;

        Rigidbody rb;
        private bool conditionFlag_goodAsNew = true;

        public Transform COM;
        public ParticleSystem particleEffect;

        void Awake()
        {
            rb = GetComponent<Rigidbody>();

            if (COM)
            {
                // Center of mass takes COM's local position, which matches COM's offset from this
                // body only when COM is a direct child.
                rb.centerOfMass = COM.localPosition;
            }

            rb.isKinematic = true;
        }

        void Start()
        {
            // The pose is captured in Start, after every Awake, and is the pose RepositionObject
            // restores.
            originalGlobalPosition = transform.position;
            originalGlobalRotation = transform.rotation;
        }

        void OnCollisionEnter(Collision collision)
        {
            if (collision.rigidbody == null)
                return;

            // A kinematic prop ignores collisions until OnTriggerEnter wakes it.
            if (rb != null && rb.isKinematic)
            {
                return;
            }

            if (conditionFlag_goodAsNew)
            {
                conditionFlag_goodAsNew = false;
                if (activateColliersOnHit)
                {
                    activateColliersOnHit.ActivateColliders(true);
                }
                // The flag is cleared first so the coroutine's loop runs and a second hit cannot
                // start another coroutine.
                StartCoroutine("CheckRepositionCondition");

                if (particleEffect)
                {
                }
            }
        }

        void OnTriggerEnter(Collider collider)
        {
            if (rb != null && conditionFlag_goodAsNew)
            {
                rb.isKinematic = false;
            }
        }

        IEnumerator CheckRepositionCondition()
        {
            while (!conditionFlag_goodAsNew)
            {
                // With no car assigned, it searches the scene and waits secondsToRefresh between
                // tries, which is 3 seconds by default.
                while (carReference == null)
                {

                    carReference = FindObjectOfType<RCC_CarControllerV3>();
                    yield return new WaitForSeconds(secondsToRefresh);
                }

                // Distance is checked once per wait, so with the defaults the prop returns within
                // about 3 seconds of the car being more than 100 units away.
                if (Vector3.Distance(transform.position, carReference.transform.position) > minimunDistanceToRespawn)
                {
                    RepositionObject();
                    // Setting the flag ends the loop and lets a later trigger wake the prop again.
                    conditionFlag_goodAsNew = true;
                }
                else
                {
                    yield return new WaitForSeconds(secondsToRefresh);
                }
            }
        }

        private void RepositionObject()
        {
            if (activateColliersOnHit)
            {
                activateColliersOnHit.ActivateColliders(false);
            }

            if (rb != null)
            {
                rb.isKinematic = true;
            }

            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;

            transform.position = originalGlobalPosition;
            transform.rotation = originalGlobalRotation;
        }
    }

    [System.Serializable]
    public class BreakablePropSoundConfiguration
    {
        public AudioClip clip;

        public Vector2 MinMaxVolume;

        public Vector2 MinMaxPitch;

        public float maxSpeed = 60;
    }
}
