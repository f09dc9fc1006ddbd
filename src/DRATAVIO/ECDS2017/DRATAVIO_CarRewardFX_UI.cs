/*
 * On a reward pick-up event, replays the ItemFX burst from StartPosition, then pulls its live
 * particles toward EndPosition while shrinking them. Subscription to the addon's OnPickUpEvent is
 * added in OnEnable and removed in OnDisable. The handler resets and restarts the effect and the
 * MoveSmoothly coroutine. That coroutine waits one second, then every CoroutineStep seconds reads
 * the alive particles, moves and resizes them and writes them back, until the system stops
 * playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DRATAVIO.ECDS2017
{
    using GameLibrary.Core.Utils;
    using GameLibrary.Gameplay.Rewards.Addons;
    using GameLibrary.Gameplay.Rewards.Addons.Config;
    using GameLibrary.Gameplay.Rewards.SaveGame.Data;

    public class DRATAVIO_CarRewardFX_UI : MonoBehaviour
    {
        public ParticleSystem ItemFX;

        public Transform StartPosition;
        public Transform EndPosition;

        private ParticleSystem.Particle[] m_Particles;

        [Header("Parameters")]
        public float EndPositionPrecision = .05f;
        /// <summary>
        /// Base multiplier of the per-step pull toward EndPosition; MovementSpeedFactor plus
        /// speedOffset is scaled by CoroutineStep and each particle's random factor.
        /// </summary>
        public float MovementSpeedFactor = 1f;
        /// <summary>
        /// Random factors in [minDLimit, maxDLimit], one per buffer slot, regenerated on every run
        /// of MoveSmoothly.
        /// </summary>
        private float[] m_particleSpeeds;
        public float PaticleTargetSize = .01f;
        public float ScaleSpeedFactor = .5f;
        public float CoroutineStep = .1f;
        /// <summary>
        /// Added after every step, so the pull strengthens the longer the effect plays.
        /// </summary>
        public float speedIncrement = .01f;

        [Header("Debug")]
        public float minDLimit = .1f;
        public float maxDLimit = 1.5f;

        private int numParticlesAlive;
        private RewardBackendAddonConfig m_theRewardAddonConfig;
        private RewardAddonUserData m_theRewardUserData;

        void OnEnable()
        {
            GameLibrary.Core.App.GameApp app = Singleton<GameLibrary.Core.App.GameApp>.Instance;
            RewardBackendAddon addon = app.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(RewardBackendAddon.ADDON_TOKEN) as RewardBackendAddon;
            m_theRewardAddonConfig = addon.AddonConfig as RewardBackendAddonConfig;
            m_theRewardAddonConfig.OnPickUpEvent.AddListener(this.OnPickUpEventHandler);
        }

        void OnDisable()
        {
            if (m_theRewardAddonConfig != null)
            {
                m_theRewardAddonConfig.OnPickUpEvent.RemoveListener(this.OnPickUpEventHandler);
                m_theRewardAddonConfig = null;
            }
        }

        private void Update()
        {
            // Key E replays the effect without a pick-up event.
            if (Input.GetKeyDown(KeyCode.E))
            {
                ItemFX.Stop();

                OnPickUpEventHandler();
            }
        }

        private void OnPickUpEventHandler()
        {
            ItemFX.transform.localScale = Vector3.one;
            ItemFX.transform.localPosition = StartPosition.localPosition;

            // Stopping before Play restarts the burst even if the system was still playing.
            ItemFX.Stop();

            ItemFX.Play();

            // Stopping by name ends a run that was started by name, so only one MoveSmoothly edits
            // the particles at a time.
            StopCoroutine("MoveSmoothly");
            StartCoroutine("MoveSmoothly");
        }

        IEnumerator MoveSmoothly()
        {
            float speedOffset = 0;
            // One factor for every possible particle, so any index GetParticles returns has a
            // speed.
            m_particleSpeeds = new float[ItemFX.main.maxParticles];

            // The particle buffer is kept across runs and only reallocated when maxParticles has
            // grown.
            if (m_Particles == null || m_Particles.Length < ItemFX.main.maxParticles)
                m_Particles = new ParticleSystem.Particle[ItemFX.main.maxParticles];

            for (int i = 0; i < m_particleSpeeds.Length; i++)
            {
                m_particleSpeeds[i] = Random.Range(minDLimit, maxDLimit);
            }

            // Gives the burst one second to emit before the pull starts.
            yield return new WaitForSeconds(1f);

            // Each step moves a particle by the fraction CoroutineStep * (MovementSpeedFactor +
            // speedOffset) * its factor of the remaining distance. With the defaults and a factor
            // of 1, that is 0.1 on the first step and 0.11 after ten steps. Lerp clamps the
            // fraction at 1, so at that point a particle lands on EndPosition.
            while(ItemFX.isPlaying)
            {
                // get the particles which are currently alive in the particle system
                int numParticlesAlive = ItemFX.GetParticles(m_Particles);

                // loop through the alive particles
                for (int i = 0; i < numParticlesAlive; i++)
                {
                    // set the position to be a bit closer to the target
                    m_Particles[i].position = Vector3.Lerp(m_Particles[i].position, EndPosition.position, CoroutineStep * ( MovementSpeedFactor + speedOffset ) * m_particleSpeeds[i]);

                    // With the defaults, size moves 5% of the way to PaticleTargetSize per step
                    // (0.1 * 0.5), regardless of speedOffset.
                    m_Particles[i].startSize = Mathf.Lerp(m_Particles[i].startSize, PaticleTargetSize, CoroutineStep * ScaleSpeedFactor);
                }

                // Only the first numParticlesAlive entries are written back; the rest of the
                // buffer is ignored.
                ItemFX.SetParticles(m_Particles, numParticlesAlive);

                // Steps are timed in seconds rather than frames, so the pull rate does not depend
                // on frame rate.
                yield return new WaitForSeconds(CoroutineStep);

                speedOffset += speedIncrement;
            }

            ItemFX.Stop();
        }
    }
}
