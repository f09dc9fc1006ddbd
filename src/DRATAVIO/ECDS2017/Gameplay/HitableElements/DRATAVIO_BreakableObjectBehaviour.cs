/*
 * Breakable scene prop that shatters when something enters its trigger. Each entry records the
 * entering body's speed and can move and turn the particle emitter toward it. On the first hit it
 * hides the body, plays particles whose start speed grows with impact speed, and plays a crash
 * sound. Exploded stops later hits from replaying the effect until ResetProp runs, which happens
 * when the object is re-enabled or, with autoRespawn, when the other collider leaves.
 */
using DRATAVIO.ECDS2017.Audio.ManagerAudio;
using UnityEngine;


namespace DRATAVIO.ECDS2017.Gameplay.HitableElements
{
    public class DRATAVIO_BreakableObjectBehaviour : MonoBehaviour
    {
        public Collider myCollider;
        public GameObject body;

        public ParticleVisualsSetting[] particles;

        public const float THRESHOLD_DISTANCE = 60f;
        [Header("RESPAWN OPTIONS")]
        public bool autoRespawn = false;

        [Header("EMITER REPOSITION OPTIONS")]

        public Transform particleSystemParent;

        public bool reposition_active = false;

        public bool reposition_rotation_active = false;

        [Header("AUDIO SETTINGS")]
        public Crashables_AudioEvent crashableAudio;

        float speedImpact;

        public float maxCollisionSpeed = 20;

        [Header("ANIMATION SETTINGS")]
        public float minimunMaxParticleVelocity = 4;
        public float maximumMaxParticleVelocity = 15;

        public bool changeParticleColor = true;

        private bool Exploded = false;

        private void Awake()
        {
            if (myCollider == null)
            {
                Debug.LogError("BreakableProp-Explode no tiene collider - RedAlert");
            }
        }

        private void OnEnable()
        {
            if (Exploded)
            {
                // An exploded prop is restored when it is re-enabled.
                ResetProp();
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            speedImpact = 0;
            speedImpact = other.attachedRigidbody.velocity.magnitude;

            if (reposition_active)
            {
                Vector3 otherPosition = other.transform.position;
                // Only x and y follow the other object; the emitter keeps its own z.
                Vector3 particleEmitterPosition = new Vector3(otherPosition.x,otherPosition.y,particleSystemParent.position.z);
                particleSystemParent.position = particleEmitterPosition;
            }

            if (reposition_rotation_active)
            {
                particleSystemParent.rotation = Quaternion.LookRotation(other.transform.forward);
            }

            // Speed and emitter pose update on every entry, but the effect plays only on the first
            // entry before a reset.
            if (!Exploded)
            {
                PlayExplosionEffect();
            }

            Exploded = true;
        }

        protected virtual void OnTriggerExit(Collider other)
        {
            if (autoRespawn)
            {
                ResetProp();
            }
        }

        public void PlayExplosionEffect()
        {
            if (changeParticleColor)
            {
                ChangeColor();
            }

            // Impact speed is mapped to 0..1 and clamped: 10 with maxCollisionSpeed 20 gives 0.5,
            // so start speed is 4 + 0.5 × 11 = 9.5 with the defaults, and any speed of 20 or more
            // gives 15.
            float speedLerp = Mathf.InverseLerp(0, maxCollisionSpeed, speedImpact);

            float selectedMaxParticleVelocity = Mathf.Lerp(minimunMaxParticleVelocity, maximumMaxParticleVelocity, speedLerp);

            if (body)
            {
                body.gameObject.SetActive(false);
            }

            // With autoRespawn the collider stays enabled so the prop can keep receiving trigger
            // events.
            if (myCollider && !autoRespawn)
            {
                myCollider.enabled = false;
            }

            foreach (var item in particles)
            {
                var main = item.particleSystem.main;
                main.startSpeed = selectedMaxParticleVelocity;
                // Looping is turned off so each burst plays once.
                main.loop = false;
                item.particleSystem.Play();
            }


            if (crashableAudio)
            {
                crashableAudio.ReproduceCrashableSoundEffect();
            }
        }

        public void ResetProp()
        {
            if (body)
            {
                body.gameObject.SetActive(true);
            }

            if (myCollider)
            {
                myCollider.enabled = true;
            }

            Exploded = false;
        }

        public void ChangeColor()
        {
            foreach (var item in particles)
            {
                ParticleSystemRenderer render = item.particleSystem.GetComponent<ParticleSystemRenderer>();
                // render.material gives this renderer its own material instance, so setting _Tint
                // leaves the shared asset unchanged.
                render.material.SetColor("_Tint", item.particleColor);
            }
        }

        void OnCarInstantiated(Transform car)
        {
        }
    }

    [System.Serializable]
    public class ParticleVisualsSetting
    {
        public Color particleColor;
        public ParticleSystem particleSystem;
    }
}
