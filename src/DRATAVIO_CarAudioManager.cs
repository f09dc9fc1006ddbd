/*
 * Holds a vehicle's audio sources by role and offers two helpers. ConfigureAudioSource sets a
 * source's distances, volume, clip, looping and 2D or 3D mode, and can start it. NewHighPassFilter
 * adds a high-pass filter to a source's GameObject.
 */
using UnityEngine;

public class DRATAVIO_CarAudioManager : MonoBehaviour
{
    [Header("AUDIO SOURCES ENGINE")]
    public AudioSource engineSoundOn;
    public AudioSource engineSoundOff;
    public AudioSource engineSoundIdle;
    public AudioSource reversingSound;
    public AudioSource engineStartSound;
    public AudioSource gearShiftingSound;

    [Header("EXAUST")]
    public AudioSource flameSource;

    [Header("CRASH")]
    public AudioSource[] crashSound;

    [Header("WIND")]
    public AudioSource windSound;

    [Header("BRAKES")]
    public AudioSource brakeSound;

    [Header("WHEELS")]
    public AudioSource wheelAudioSource_FL;
    public AudioSource wheelAudioSource_FR;
    public AudioSource wheelAudioSource_RL;
    public AudioSource wheelAudioSource_RR;

    [Header("TURBO (optional)")]
    public AudioSource turboSound;
    public AudioSource blowSound;

    [Header("NOS (optional)")]
    public AudioSource NOSSound;

    [Header("INDICATORS (Optional")]
    public AudioSource indicatorSound;

    public void ConfigureAudioSource(ref AudioSource source, float minDistance, float maxDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished)
    {
        // A source that is already playing is left untouched, so none of the settings below apply
        // to it.
        if (source.isPlaying)
            return;

        source.minDistance = minDistance;
        source.maxDistance = maxDistance;
        source.volume = volume;
        source.clip = audioClip;
        source.loop = loop;
        // Every configured source gets half-strength Doppler.
        source.dopplerLevel = .5f;

        // Both distances at 0 make the sound 2D (spatialBlend 0); any other pair makes it fully
        // 3D.
        if (minDistance == 0f && maxDistance == 0f)
            source.spatialBlend = 0;
        else
            source.spatialBlend = 1;

        if (playNow)
        {
            // With playOnAwake set, Unity also starts the source again when its object is enabled.
            source.playOnAwake = true;

            if (!source.isPlaying)
                source.Play();
        }
        else
        {
            source.playOnAwake = false;
        }
    }

    public void NewHighPassFilter(AudioSource source, float freq, int level)
    {
        if (source == null)
            return;

        AudioHighPassFilter filter = source.gameObject.AddComponent<AudioHighPassFilter>();
        filter.cutoffFrequency = freq;
        filter.highpassResonanceQ = level;
    }
}
