/*
 * Jitters the object's local X and Y around the position captured in Awake for a set duration. The
 * class has no Update, so ShakeEffect only acts when another script calls it each frame.
 */
using UnityEngine;

public class DRATAVIOObjectShake : MonoBehaviour
{
    Vector3 originalPosition = Vector3.zero;
    float shakeIntensity;
    float shakeDuration;

    void Awake()
    {
        originalPosition = transform.localPosition;
    }

    public void ActivateShake(float intensity, float duration)
    {
        shakeIntensity = intensity;
        shakeDuration = duration;
    }

    public void ShakeEffect()
    {
        // A duration of 0 still gives one shaken frame, because the check runs before the
        // decrement.
        if (shakeDuration >= 0)
        {
            shakeDuration -= Time.deltaTime;
        }

        else
        {
            transform.localPosition = originalPosition;
            return;
        }

        float _x = Random.Range(-1f, 1f);
        // A random factor in [-1, 1] times time-sampled Perlin noise times intensity, so the
        // offset stays within about ±intensity.
        float _xMov = _x * Mathf.PerlinNoise(Time.time, 0) * shakeIntensity;

        _x = Random.Range(-1f, 1f);
        float _yMov = _x * Mathf.PerlinNoise(0, Time.time) * shakeIntensity;

        Vector3 _newPos = new Vector3(_xMov + originalPosition.x, _yMov + originalPosition.y, originalPosition.z);
        transform.localPosition = _newPos;
    }

}
