/*
 * Dims or brightens a car's light attribute, depending on whether something on layerMask blocks a
 * ray cast from the car against a light source's forward direction. Start finds the CarStatus on
 * the same object and begins polling for a DRATAVIOLightSourceFinder. Update does nothing until
 * one is found. After that it casts the ray every frame and runs the darken or lighten blend,
 * whose speed scales with the car's current velocity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace DRATAVIO.ECDS2017
{
    using Gameplay.Common;
    public class CarLightRay : MonoBehaviour
    {
        /// <summary>
        /// Target of the lighten blend; LightCar stops once lightValue is at or below it.
        /// </summary>
        public float onLightValue;
        /// <summary>
        /// Target of the darken blend; DarkenCar stops once lightValue reaches or passes it.
        /// </summary>
        public float onShadowValue = 0.6f;
        public Transform rayOrigin;
        public float rayDistance;
        public LayerMask layerMask;
        public Transform lightOrigin;
        float speedInterpolation = 3f;

        /// <summary>
        /// Blend speed bounds: the minimum applies when velocity is below 0.5, and the maximum
        /// applies at or above MaxSpeedMS.
        /// </summary>
        private float speedInterpolationMin = 1f;
        private float speedInterpolationMax = 10f;
        private float MinSpeedMS = 0.277778f;
        /// <summary>
        /// Velocity at which the blend reaches full speed; between 0.5 and this value the speed
        /// scales linearly.
        /// </summary>
        private float MaxSpeedMS = 33.3333f;

        CarStatus carstatus;

        bool darkenCar;
        bool lightCar;
        /// <summary>
        /// Lerp fraction that grows every frame while a blend runs. Once it reaches 1, Mathf.Lerp
        /// returns the target exactly, which is what lets the end checks fire. It is reset to 0
        /// when a blend ends.
        /// </summary>
        float interpolationParam;
        float lightValue;
        bool underLampLight;

        CarLightState LightState;

        public enum CarLightState
        {
            light,
            shadow
        }
        void Start()
        {
            carstatus = GetComponent<CarStatus>();

            // Without an assigned origin, the ray starts at this object's position.
            if (rayOrigin == null)
            {
                rayOrigin = this.transform;
            }
            StartCoroutine("LookForLight");
        }

        void OnDestroy()
        {
            StopAllCoroutines();
        }

        IEnumerator LookForLight()
        {
            // Polls every 2 seconds until some DRATAVIOLightSourceFinder exists in the scene, then
            // uses its transform as the light direction.
            while (lightOrigin == null)
            {
                DRATAVIOLightSourceFinder lightSourceFinder = FindObjectOfType<DRATAVIOLightSourceFinder>();
                if (lightSourceFinder != null)
                {
                    lightOrigin = lightSourceFinder.transform;
                }
                if (lightOrigin == null)
                {
                    yield return new WaitForSeconds(2f);
                }
            }
        }

        void Update()
        {
            // Until a light source is found there is no direction to cast along, so no blend runs.
            if (lightOrigin == null)
            {
                return;
            }
            // LaunchRay only raises a flag; the flag stays set until the blend that ends clears
            // both flags.
            LaunchRay();
            if (darkenCar)
                DarkenCar(Time.deltaTime);

            if (lightCar)
                LightCar(Time.deltaTime);
        }

        void DarkenCar(float deltaTime)
        {
            float carVelocity = carstatus.GetCurrentVelocity();
            float interpolationSpeed = speedInterpolationMax;
            // Example: a velocity of 16.67 gives 16.67 / 33.3333 * 10 = 5. Below 0.5 the speed is
            // 1, and at MaxSpeedMS or above it stays 10.
            if (carVelocity < MaxSpeedMS && carVelocity > 0.5f)
            {
                interpolationSpeed = Mathf.Abs(carVelocity / MaxSpeedMS) * speedInterpolationMax;
            }
            else if(carVelocity < 0.5f)
            {
                interpolationSpeed = speedInterpolationMin;
            }

            lightValue = Mathf.Lerp(lightValue, onShadowValue, interpolationParam);
            carstatus.SetLightAtributte(lightValue);
            // Advanced after the Lerp, so the first frame of a blend uses a fraction of 0 and
            // leaves lightValue unchanged.
            interpolationParam += Time.deltaTime * interpolationSpeed;

            // A fraction of 1 or more makes lightValue equal onShadowValue, so this ends the blend
            // and clears both flags; the next LaunchRay sets one again.
            if (lightValue >= onShadowValue)
            {
                interpolationParam = 0;
                darkenCar = false;
                lightCar = false;
                LightState = CarLightState.light;
                if (underLampLight)
                {
                    underLampLight = false;
                }
            }

        }
        void LightCar(float deltaTime)
        {
            float carVelocity = carstatus.GetCurrentVelocity();
            float interpolationSpeed = speedInterpolationMax;
            if (carVelocity < MaxSpeedMS && carVelocity > 0.5f)
            {
                interpolationSpeed = carVelocity / MaxSpeedMS * speedInterpolationMax;
            }
            else if (carVelocity < 0.5f)
            {
                interpolationSpeed = speedInterpolationMin;
            }
            lightValue = Mathf.Lerp(lightValue, onLightValue, interpolationParam);
            carstatus.SetLightAtributte(lightValue);
            interpolationParam += deltaTime * interpolationSpeed;

            if (lightValue <= onLightValue)
            {
                interpolationParam = 0;
                darkenCar = false;
                lightCar = false;
                LightState = CarLightState.light;
                if (underLampLight)
                {
                    underLampLight = false;
                }
            }
        }
        void LaunchRay()
        {
            // The ray points opposite lightOrigin's forward, back toward where the light comes
            // from. Any hit within rayDistance counts as being in shadow.
            Ray r = new Ray(rayOrigin.transform.position, -lightOrigin.transform.forward);
            RaycastHit hit;
            // Draws the ray in the Scene view only.
            Debug.DrawRay(r.origin, -lightOrigin.transform.forward * rayDistance, Color.blue);
            if (Physics.Raycast(r, out hit, rayDistance, layerMask))
            {
                darkenCar = true;
            }
            else
            {
                lightCar = true;
            }
        }
    }
}
