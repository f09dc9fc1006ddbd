/*
 * Overwrites the cinematic camera's targetFOV with FOV every frame.
 */
using UnityEngine;

public class DratavioCinematicCameraFOV : MonoBehaviour
{
    public DratavioCinematicCameraBehaviour cinematicCamera;
    public float FOV = 30f;

    void Update()
    {
        cinematicCamera.targetFOV = FOV;
    }
}
