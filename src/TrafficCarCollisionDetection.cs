/*
 * Sends each collision's relative speed to the audio manager to trigger an impact sound.
 */
using UnityEngine;

public class TrafficCarCollisionDetection : MonoBehaviour {

    public TrafficCarAudioManager audioManager;

    private void OnCollisionEnter(Collision collision) {
        audioManager.ReproduceCollisionSound(collision.relativeVelocity.magnitude);
    }
}
