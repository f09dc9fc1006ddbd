/*
 * Each frame, lays this object flat with a 90 degree X tilt and turns it to follow only the car's
 * heading.
 */
using UnityEngine;

/// <summary>
/// Simply, sets rotation of the child transform equals to parent transform's Y rotation.
/// </summary>
[AddComponentMenu("BoneCracker Games/Realistic Car Controller/Misc/Shadow Rotation Const")]
public class RCC_ShadowRotConst : MonoBehaviour {

    Transform root;

    void Start() {

        // Root transform of the car.
        root = GetComponentInParent<RCC_CarControllerV3>().transform;

    }

    /// <summary>
    /// Only the car's Y angle is used, so the car's pitch and roll on slopes never tilt the shadow.
    /// </summary>
    void Update() {

        // Setting rotation.
        transform.rotation = Quaternion.Euler(90f, root.eulerAngles.y, 0f);

    }

}
