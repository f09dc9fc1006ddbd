/*
 * Touch-driven orbit camera around demoObject, active only after EnableOrbitCamera(true). Each
 * frame, ORBIT reads touches: two or more fingers pinch-zoom the distance, and one finger drags
 * yaw and pitch. With no fingers down, the last drag keeps going while decaying. The angles and
 * distance are eased with Lerp, and the camera is placed possZ units back from demoObject along
 * the orbit rotation, facing it.
 */
using UnityEngine;

public class DRATAVIO_OrbitCamera : MonoBehaviour
{
    public Transform demoObject;
    float orbitX;
    float orbitY;
    float smoothedOrbitX;
    float smoothedOrbitY;
    float OrbitXOffset;
    float OrbitYOffset;
    Vector3 orbitPosition;
    Quaternion orbitRotation;
    float possZ;
    float smoothedPossZ;
    bool zooming;
    /// <summary>
    /// Finger spacing in pixels from the previous and current frame; their difference drives the
    /// zoom.
    /// </summary>
    float previousTouchDistance = 0.0f, currentTouchDistance = 0.0f;
    float touchDistanceOffset;
    public float TPSDistance = 6f;

    [Header("Orbit Parameters")]
    public float minOrbitY = -20f;
    public float maxOrbitY = 80f;
    public float orbitXSpeed = 10f;
    public float orbitYSpeed = 10f;
    public float OrbitXDeceleration = 1f;
    public float OrbitYDeceleration = 1f;

    [Header("Zoom Parameters")]
    public float minPossZ = 2f;
    public float maxPossZ = 7f;
    /// <summary>
    /// Pixels of pinch per unit of distance change.
    /// </summary>
    public float possZSmoother = 100f;

    bool enableOrbit;
    bool flag = true;

    void Start()
    {
        smoothedPossZ = TPSDistance;
        possZ = TPSDistance;
    }

    void Update()
    {
        if (enableOrbit)
        {
            ORBIT();
        }
    }

    public void EnableOrbitCamera(bool activate, Transform currentPosition = null)
    {
        enableOrbit = activate;
        // The snapped pose lasts only until the next ORBIT, which sets the transform from the
        // stored angles and distance.
        if (currentPosition && activate)
        {
            transform.rotation = currentPosition.rotation;
            transform.position = currentPosition.position;
        }
    }

    void ORBIT()
    {
        if (Input.touchCount > 1)
        {
            currentTouchDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);

            // On the first frame of a pinch, the previous spacing is set to the current one, so
            // zoom starts with no change instead of jumping.
            if (!zooming)
            {
                previousTouchDistance = currentTouchDistance;
                zooming = true;
            }

            touchDistanceOffset = previousTouchDistance - currentTouchDistance;
            previousTouchDistance = currentTouchDistance;

            // Spreading the fingers gives a negative offset and moves the camera closer. For
            // example, fingers moving 100 pixels apart with possZSmoother 100 bring it 1 unit
            // nearer, kept within [minPossZ, maxPossZ].
            smoothedPossZ += touchDistanceOffset / possZSmoother;
            smoothedPossZ = Mathf.Clamp(smoothedPossZ, minPossZ, maxPossZ);
            possZ = Mathf.Lerp(possZ, smoothedPossZ, Time.deltaTime);
        }
        else if (Input.touchCount > 0)
        {
            // Drag delta times speed times frame time; for example, 20 pixels at speed 10 and
            // 0.016 s gives 3.2 degrees.
            OrbitXOffset = Input.GetTouch(0).deltaPosition.x * orbitXSpeed * Time.deltaTime;
            OrbitYOffset = Input.GetTouch(0).deltaPosition.y * orbitYSpeed * Time.deltaTime;
        }
        else if (Input.touchCount == 0)
        {
            // Without touches, the last offsets keep applying but shrink toward 0, which gives the
            // orbit momentum.
            OrbitXOffset = Mathf.Lerp(OrbitXOffset, 0f, Time.deltaTime * OrbitXDeceleration);
            OrbitYOffset = Mathf.Lerp(OrbitYOffset, 0f, Time.deltaTime * OrbitYDeceleration);
        }

        if (Input.touchCount < 1)
        {
            zooming = false;
        }

        smoothedOrbitX += OrbitXOffset;
        // Subtracted, so dragging up decreases the pitch angle.
        smoothedOrbitY -= OrbitYOffset;
        smoothedOrbitY = Mathf.Clamp(smoothedOrbitY, minOrbitY, maxOrbitY);

        // Using frame time as the Lerp fraction eases the applied angles toward the accumulated
        // ones a little each frame.
        orbitX = Mathf.Lerp(orbitX, smoothedOrbitX, Time.deltaTime);
        orbitY = Mathf.Lerp(orbitY, smoothedOrbitY, Time.deltaTime);

        orbitY = Mathf.Clamp(orbitY, minOrbitY, maxOrbitY);

        possZ = Mathf.Clamp(possZ, minPossZ, maxPossZ);

        orbitRotation = Quaternion.Euler(orbitY, orbitX, 0);
        // The rotated offset (0, 0, -possZ) puts the camera behind demoObject along its view
        // direction. For example, angles of 0 and a possZ of 6 place it 6 units along -Z from the
        // object, looking along +Z.
        orbitPosition = orbitRotation * new Vector3(0, 0, -possZ) + demoObject.position;

        transform.rotation = orbitRotation;
        transform.position = orbitPosition;
    }
}
