/*
 * Cinematic camera that, while enabled, turns its yaw toward the reverse of the target's heading.
 * It stays 10 units from the target along its own forward axis, so the target stays straight
 * ahead. Enabling it also sets the animator's play flag.
 */
using UnityEngine;

public class DratavioCinematicCameraBehaviour : MonoBehaviour
{
    public Transform target;
    public GameObject pivot;
    Vector3 targetPosition;
    public bool enableAnimation;
    public Animator animationMachine;
    public float targetFOV = 60f;

    void Awake()
    {
        // Creates a child pivot with no offset when none is assigned.
        if (!pivot)
        {
            pivot = new GameObject("Pivot");
            pivot.transform.SetParent(transform, false);
            pivot.transform.localPosition = Vector3.zero;
            pivot.transform.localRotation = Quaternion.identity;
        }
    }
    
    void Update()
    {
        if(enableAnimation)
        {
          UpdateBehaviour();  
        }
    }

    public void EnableCinematicCamera(bool enable)
    {
        enableAnimation = enable;
        animationMachine.SetBool("play", enable);
    }

    void UpdateBehaviour()
    {
        if (!target)
            return;

        //rotation slerp
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(transform.eulerAngles.x, target.transform.eulerAngles.y + 180, transform.eulerAngles.z), Time.deltaTime * 3f);

        //position
        targetPosition = target.position;
        // Stepping 10 units back along its own forward keeps the target centred. Combined with a
        // yaw of target+180, this puts the camera in front of the target, looking back at it.
        targetPosition -= transform.rotation * Vector3.forward * 10;
        transform.position = targetPosition;
    }
}
