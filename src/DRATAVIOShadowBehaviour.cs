/*
 * Drives a blob shadow under a vehicle from FixedUpdate. Its alpha fades out while any wheel is
 * off the ground and fades back in at twice that rate once all wheels are grounded. A linecast
 * from lineCastOrigin to lineCastMaxReach places the shadow at the hit point and shrinks it with
 * distance, optionally raising it to a higher side hit. With no hit, the shadow is hidden and
 * returned to its default local position.
 */
using UnityEngine;

public class DRATAVIOShadowBehaviour : MonoBehaviour
{
    RaycastHit hit;
    public float alphaDelta = 1f;
    /// <summary>
    /// Fade-in rate; recomputed every step as twice alphaDelta, so the initial value is
    /// overwritten.
    /// </summary>
    float alphaDeltaShow = 2f;

    public RCC_CarControllerV3 carController;

    [Header("HEIGHT CONTROL")]
    [Tooltip("Mask for which objects will be checked in between the camera and target vehicle")]
    public LayerMask castMask;
    public Transform lineCastOrigin;
    public Transform lineCastMaxReach;
    public Transform shadowTransform;
    float pointsMaxDistance;
    float currentDistance;
    float lerpValue;
    Vector3 defaultLocalPosition;

    [Header("SHADOW ALPHA")]
    public MeshRenderer shadow;
    public Color originalColor;
    Color tempColor;

    [Header("SHADOW Y SIZE")]
    public bool checkHeightDiference = true;
    float shadowYscaleMagnitude;
    public Transform leftLineCastOrigin;
    public Transform rightLineCastOrigin;
    public Transform leftLineCastEnd;
    public Transform rightLineCastEnd;
    public float minHeightDiference = 0.09f;

    RaycastHit leftHit;
    RaycastHit rightHit;
    bool leftCheck;
    bool rightCheck;
    float leftDistance;
    float rightDistance;
    float leftHeightDiference;
    float rightHeightDiference;
    float sidesHeightDiference;
    Vector3 shadowPositionBuffer;

    public void Start()
    {
        tempColor = originalColor;
        defaultLocalPosition = shadowTransform.localPosition;
    }

    void FixedUpdate()
    {
        alphaDeltaShow = 2f * alphaDelta;

        if (carController != null)
        {
            // Any wheel off the ground: alpha drops by alphaDelta per second (1 by default),
            // clamped at 0.
            if (carController.groundedWheels < carController.allWheelColliders.Length)
            {
                tempColor.a -= alphaDelta * Time.fixedDeltaTime;

                if (tempColor.a < 0)
                    tempColor.a = 0;

                // Setting the tint on sharedMaterial changes it for every renderer that uses that
                // material, not only this shadow.
                shadow.sharedMaterial.SetColor("_TintColor", tempColor);
            }

            else if (carController.groundedWheels >= 0 * carController.allWheelColliders.Length)
            {
                // This branch re-shows a shadow that was hidden after a missed linecast.
                shadowTransform.gameObject.SetActive(true);

                tempColor.a += alphaDeltaShow * Time.fixedDeltaTime;

                if (tempColor.a > originalColor.a)
                    tempColor.a = originalColor.a;

                shadow.sharedMaterial.SetColor("_TintColor", tempColor);
            }
        }

        if (Physics.Linecast(lineCastOrigin.position, lineCastMaxReach.position, out hit, castMask))
        {
            shadowPositionBuffer = hit.point;
            // lerpValue is the shadow's local offset from its default position divided by the span
            // from the default position to lineCastMaxReach.
            pointsMaxDistance = Vector3.Distance(defaultLocalPosition, lineCastMaxReach.localPosition);
            // Read before the new position is assigned below, so the scale uses the previous
            // step's position.
            currentDistance = Vector3.Distance(defaultLocalPosition, shadowTransform.localPosition);

            // Example: a span of 2 and an offset of 0.5 give lerpValue 0.25 and an X/Z scale of
            // 0.75. At full reach the shadow has zero width.
            lerpValue = Mathf.InverseLerp(0f, pointsMaxDistance, currentDistance);

            shadowYscaleMagnitude = 1;

            if (checkHeightDiference)
            {
                leftCheck = Physics.Linecast(leftLineCastOrigin.position, leftLineCastEnd.position, out leftHit, castMask);
                rightCheck = Physics.Linecast(rightLineCastOrigin.position, rightLineCastEnd.position, out rightHit, castMask);

                if (leftCheck && rightCheck)
                {
                    leftHeightDiference = Mathf.Abs(hit.point.y - leftHit.point.y);
                    rightHeightDiference = Mathf.Abs(hit.point.y - rightHit.point.y);
                    // Difference between how far each side lies from the centre hit. For example,
                    // centre 0, left 0.2 and right 0.05 give |0.2 − 0.05| = 0.15.
                    sidesHeightDiference = Mathf.Abs(Mathf.Abs(leftHit.point.y - hit.point.y) - Mathf.Abs(rightHit.point.y - hit.point.y));

                    // The shadow rises to a side above the centre only when the sides differ by
                    // more than minHeightDiference (0.09 by default). Left is checked first and
                    // wins when both sides qualify. In the example above, 0.15 > 0.09, so y
                    // becomes 0.2.
                    if (leftHit.point.y > hit.point.y && sidesHeightDiference > minHeightDiference)
                    {
                        shadowPositionBuffer.y = leftHit.point.y;
                    }
                    else if (rightHit.point.y > hit.point.y && sidesHeightDiference > minHeightDiference)
                    {
                        shadowPositionBuffer.y = rightHit.point.y;
                    }
                }
            }
            shadowTransform.position = shadowPositionBuffer;
            shadowTransform.localScale = new Vector3(1f - lerpValue, shadowYscaleMagnitude, 1f - lerpValue);
        }
        else
        {
            // No ground within reach: hide the shadow and park it; only the grounded branch above
            // reactivates it.
            shadowTransform.gameObject.SetActive(false);
            shadowTransform.localPosition = defaultLocalPosition;
        }
    }
}
