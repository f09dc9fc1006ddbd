using UnityEngine;

public class TrafficCarAudioManager : MonoBehaviour {

    [Header("MOTOR AUDIO")]
    public AudioSource motorAudioSource;
    public float MinMotorPitch;          // The pitch the motor will have at minumim revs.
    public float MaxMotorPitch;            // The pitch the motor will have at maximum revs.
    public float MinMotorVolume;
    public float MaxMotorVolume;
    [Range(0f, 1f)] public float idleThreshold;
    public AudioClip motorAccellClip;      // Audio clip containing the engine revving sound.
    public AudioClip motorIdleClip;

    //Brake sound
    [Header("BRAKE AUDIO")]
    public AudioSource brakeAudioSource;
    public float MinBrakeVolume;         // The minimum volume that the skidding sound can be.
    public float MaxBrakeVolume;        // The maximum volume that the skidding sound can be.
    [Range(0f, 1f)] public float brakeThreshold;     
    public AudioClip brakeClip;          // Audio clip containing the skidding sound.

    //Collision 
    [Header("COLLISION AUDIO")]
    public AudioSource collisionAudioSource;
    public AudioClip[] collisionClips; 
    public float minCollisionVolume;
    public float maxCollisionVolume;
    public float minCollisionMagnitude;
    public float maxCollisionMagnitude;

    //Skids
    [Header("WHEEL AUDIO")]
    public AudioSource wheelAudioSource;
    public AudioClip skidWheelsClip;          // Audio clip containing the skidding sound.
    public float minimumSpeedForBrakeSound = 10;
    public float minSlip = 1;
    public float maxSlip = 4;
    public float maxSkidVolume = 1;
    public float minSkidPitch = 1;
    public float maxSkidPitch = 1.2f;
    public float skidVolumeAttenuation = 0.001f;

    //Horn Sound 
    [Header("HORN AUIDIO")]
    public AudioSource hornAudioSource;
    public AudioClip hornClip;
    public float hornVolume = 0.4f;
    public float hornVolumeAtenuation = 0.01f;
    public float hornPitch = 1;

    [Header("Debug")]
    public float SkidValue;               // The amount that the wheels are skidding (calculated by the skidding function depending on speed and direction).
    public float BrakeInput;
    public float BrakeVolume;

    private bool muted;

    /// <summary>
    /// Reproduce y sonido del Motor
    /// </summary>
    public void ReproduceMotorSound(float engineOutput) {
        if (muted)
            return;

        motorAudioSource.loop = true;
        var motorRevingPitch = Mathf.Lerp(MinMotorPitch, MaxMotorPitch, engineOutput);
        var motorRevingVolume = Mathf.Lerp(MinMotorVolume, MaxMotorVolume, engineOutput);
        motorAudioSource.pitch = motorRevingPitch;
        motorAudioSource.volume = motorRevingVolume;

        if (engineOutput > idleThreshold) {
            motorAudioSource.clip = motorAccellClip;
        }
        else {
            motorAudioSource.clip = motorIdleClip;
        }

        if (!motorAudioSource.isPlaying)
            motorAudioSource.Play();
    }

    /// <summary>
    /// Reproduce el sonido del freno
    /// </summary>
    public void ReproduceBrakeSound(float brakeInput, float speed) {
        if (muted)
            return;

        BrakeInput = brakeInput;
        brakeAudioSource.loop = false;
        var brakeVolume = Mathf.Lerp(MinBrakeVolume, MaxBrakeVolume, brakeInput);
        BrakeVolume = brakeVolume;

        if (brakeInput > brakeThreshold && speed > minimumSpeedForBrakeSound) {
            brakeAudioSource.clip = brakeClip;
            brakeAudioSource.volume = brakeVolume;
            if (!brakeAudioSource.isPlaying)
                brakeAudioSource.Play();
        }
        else {
            brakeAudioSource.volume -= 0.1f;
        }
    }

    public void ReproduceHornSound(bool active) {
        if (muted)
            return;
        ///Horn Sound 
        if (hornAudioSource && hornClip) {
            hornAudioSource.loop = false;
            if (active) {
                if (!hornAudioSource.isPlaying) {///Mute for random sound
                    if (Random.Range(0, 2) == 0) {
                        hornAudioSource.volume = hornVolume;
                        hornAudioSource.pitch = hornPitch;
                        hornAudioSource.clip = hornClip;
                        hornAudioSource.PlayOneShot(hornClip, hornVolume);
                    }
                }
            }
            else {
                hornAudioSource.volume -= hornVolumeAtenuation;
            }
        }
    }

    public void ReproduceCollisionSound(float collisionMagnitude) {
        if (muted)
            return;

        if (collisionAudioSource) {
            if (collisionClips.Length > 0) {
                if (collisionMagnitude > minCollisionMagnitude) {
                    if (!collisionAudioSource.isPlaying) {
                        var normalizedMAg = collisionMagnitude / maxCollisionMagnitude;
                        var collisionVolume = Mathf.Lerp(minCollisionVolume, maxCollisionVolume, normalizedMAg);
                        var randomClipInt = Random.Range(0, collisionClips.Length);
                        collisionAudioSource.clip = collisionClips[randomClipInt];
                        collisionAudioSource.volume = collisionVolume;
                        collisionAudioSource.loop = false;
                        collisionAudioSource.Play();
                    }
                }
            }
        }
    }

    public void ReproduceWheelSkidSound(float wheelSlip) {
        if (muted)
            return;

        SkidValue = wheelSlip;


        /// el audio sorce de ruedas para skidding
        /// Si el Slip es mayor que minSlip, se reproduce el sonido
        if (Mathf.Abs(wheelSlip) > minSlip) {
            if (!wheelAudioSource.clip)
                wheelAudioSource.clip = skidWheelsClip;

            var normalizedSlip = Mathf.InverseLerp(minSlip, maxSlip, Mathf.Abs(wheelSlip));
            wheelAudioSource.loop = true;
            wheelAudioSource.volume = Mathf.Lerp(0, maxSkidVolume, normalizedSlip);
            wheelAudioSource.pitch = Mathf.Lerp(minSkidPitch, maxSkidPitch, normalizedSlip);

            if (!wheelAudioSource.isPlaying)
                wheelAudioSource.Play();
        }
        else {
            /// atenuo el sonido de ruedas hasta dejarlo en silencio
            wheelAudioSource.volume -= skidVolumeAttenuation;

            /// Si mi audio source esta en silencio, paso done se hace un loop
            if (wheelAudioSource.volume <= 0) {
                wheelAudioSource.loop = false;
            }
        }
    }


    public void MuteAll(bool mute) {
        muted = mute;
        if (mute) {
            motorAudioSource.volume = 0;
            brakeAudioSource.volume = 0;
            collisionAudioSource.volume = 0;
            hornAudioSource.volume = 0;
            wheelAudioSource.volume = 0;
        }
        else {
            hornAudioSource.volume = 1;
        }

    }
}
