/*
 * Keeps a follow camera clear of geometry each LateUpdate. First it eases keepPositionObject back
 * to its starting local position, or snaps it to its parent's origin when this object is farther
 * than maxDistanceToTarget from keepDistanceOrigin. Then it raises the RCC camera's wanted height
 * while a linecast from this object to lineCastTarget is blocked, and lowers it step by step once
 * the line is clear.
 */
using UnityEngine;

public class DRATAVIOCameraCollisionController : MonoBehaviour
{
    public Transform keepPositionObject;
    public Transform keepDistanceOrigin;
    public Transform lineCastTarget;
    public LayerMask lineCastMask;
    public RCC_Camera rccCamera;
    public float maxTime = 1f;
    public float maxSpeed = 0.5f;
    public float maxDistanceToTarget = 1f;
    [SerializeField]
    float heightOffsetToApply;
    public float offsetIncrement = 0.1f;
    Vector3 speedVector;
    Vector3 originalLocalPositionTokeep;
    Vector3 currentLocalPosition;
    Vector3 positionResult;
    bool ismoving;

    void Start()
    {
        // Recorded once; SmoothDamp always eases back toward this value.
        originalLocalPositionTokeep = keepPositionObject.localPosition;
    }

    void LateUpdate()
    {
        currentLocalPosition = keepPositionObject.localPosition;

        if (Vector3.Distance(transform.position, keepDistanceOrigin.position) > maxDistanceToTarget)
        {
            // Beyond the allowed distance the object jumps straight to its parent's local origin
            // instead of easing.
            positionResult = Vector3.zero;
        }
        else
        {
            // speedVector carries SmoothDamp's velocity between frames, and maxSpeed caps it at
            // 0.5 units per second by default.
            positionResult = Vector3.SmoothDamp(currentLocalPosition, originalLocalPositionTokeep, ref speedVector, maxTime, maxSpeed, Time.deltaTime);
        }

        keepPositionObject.localPosition = positionResult;

        CheckHeight();
    }

    /// <summary>
    /// The offset grows by offsetIncrement for each blocked frame, so five blocked frames give 0.5
    /// at the default of 0.1. Once the line is clear it shrinks by the same step until it drops
    /// below zero, where it is clamped to 0 and ismoving is cleared.
    /// </summary>
    public float CheckHeight()
    {        
        if (Physics.Linecast(transform.position, lineCastTarget.position, lineCastMask))
        {
            heightOffsetToApply += offsetIncrement;
            ismoving = true;
        }
        else
        {
            if(ismoving)
            {
                heightOffsetToApply -= offsetIncrement;

                //let the camera self correct and reset position
                if(heightOffsetToApply < 0 )
                {
                    heightOffsetToApply = 0f;
                    ismoving = false;    
                }
            }
        }

        //apply changes directly to RCC camera
        rccCamera.wantedHeightAdjustment = heightOffsetToApply;
        // The result is always 0; the effect is the height written to rccCamera.
        return 0;
    }
}
