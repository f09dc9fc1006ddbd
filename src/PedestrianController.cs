/*
 * Animates a character from traffic-AI output. Start installs two delegates on the TSTrafficAI:
 * one receives steering, brake and throttle, and the other reports the body's speed
 * back. Update feeds the stored values to Locomotion every frame.
 */
using UnityEngine;

public class PedestrianController : MonoBehaviour
{
    protected Animator animator;
    private float speed;
    public float direction;
    private Locomotion locomotion;
    private Rigidbody body;

    private void Start()
    {
        body = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
        locomotion = new Locomotion(animator);
        TSTrafficAI ai = GetComponent<TSTrafficAI>();
        ai.OnUpdateAI = OnAIUpdate;
        ai.UpdateCarSpeed = UpdateSpeed;
    }

    private void UpdateSpeed(out float carSpeed)
    {
        carSpeed = body.velocity.magnitude;
    }

    private void OnAIUpdate(float steering, float brake, float throttle, float speed, bool isUpSideDown, Vector3 targetPosition, bool playerDetected = false)
    {
        // For example, throttle 0.8 and brake 0.3 give 0.5, and any brake at or above throttle
        // gives 0.
        this.speed = Mathf.Clamp01(throttle - brake);
        direction = steering;
    }

    void Update()
    {
        if (animator) {
            // Rotation on all three axes is kept frozen, reassigning only when it differs.
            if (body.constraints != (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ))
                body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            // Steering is scaled by 45, so steering -0.5 passes -22.5.
            locomotion.Do(speed, 45.0f * direction);
        }
    }
}
