/*
 * Each frame eases a particle size toward the car's brake input times brakeParticleSize, at rate
 * brakeLightSpeed, and applies it as the start size of every listed brake particle system.
 */
using UnityEngine;

public class BrakeLightsEffect : MonoBehaviour
{
    public ParticleSystem[] brakeLights;

    public RCC_CarControllerV3 rccController;

    public float brakeLightSpeed;

    public float brakeParticleSize;

    private ParticleSystem.MainModule _main;

    private float particleSize;

    void Update()
    {
        particleSize = Mathf.Lerp(particleSize, rccController.brakeInput * brakeParticleSize, brakeLightSpeed * Time.deltaTime);


        for (int i = 0; i < brakeLights.Length; i++)
        {
            _main = brakeLights[i].main;
            _main.startSize = particleSize;
        }
    }
}
