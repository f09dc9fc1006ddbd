/*
 * Picks one of two camera presets at Start from the machine's RAM: below
 * RecomendedSpecs.minimumRam the low values are used, otherwise the high ones. Each close camera
 * gets its far clip plane set, each far camera its near clip plane, and the optional fog reference
 * its minimum view distance.
 */
using UnityEngine;

public class AdaptCamerasToPerformance : MonoBehaviour
{
    public Camera[] closeCamerasReference;
    public Camera[] farCamerasReference;
    public FogSettings fogSettginsReference;

    public RecomendedSpecs recomendedSpecs;

    private void Start()
    {
        // SystemInfo.systemMemorySize is in megabytes, so with the default 1500 a 1024 MB device
        // takes the low branch and a 2048 MB device the high branch; exactly 1500 counts as high.
        if (SystemInfo.systemMemorySize < recomendedSpecs.minimumRam)
        {  
            //Low
            for (int i = 0; i < closeCamerasReference.Length; i++)
            {
                closeCamerasReference[i].farClipPlane = recomendedSpecs.lowCloseCameraFarClip;
            }
            for (int i = 0; i < farCamerasReference.Length; i++)
            {
                farCamerasReference[i].nearClipPlane = recomendedSpecs.lowFarCameraNearClip;
            }

            // Fog is optional: when this reference tests false the camera changes above still
            // apply.
            if (fogSettginsReference)
            {
                fogSettginsReference.minDistanceView = recomendedSpecs.lowFogDistance;
            }
        }
        else
        {
            //High
            for (int i = 0; i < closeCamerasReference.Length; i++)
            {
                closeCamerasReference[i].farClipPlane = recomendedSpecs.highCloseCameraFarClip;
            }
            for (int i = 0; i < farCamerasReference.Length; i++)
            {
                farCamerasReference[i].nearClipPlane = recomendedSpecs.highFarCameraNearClip;
            }

            if (fogSettginsReference)
            {
                fogSettginsReference.minDistanceView = recomendedSpecs.highFogDistance;
            }
        }
    }
}

[System.Serializable]
public class RecomendedSpecs
{
    public int minimumRam = 1500;

    public int lowCloseCameraFarClip = 300;
    public int lowFarCameraNearClip = 250;
    public int lowFogDistance = 300;

    public int highCloseCameraFarClip = 300;
    public int highFarCameraNearClip = 250;
    public int highFogDistance = 300;
}
