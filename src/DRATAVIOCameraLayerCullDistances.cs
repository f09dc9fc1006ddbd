/*
 * Applies per-layer cull distances to a camera at Start. Every layer defaults to the far clip
 * plane, then each configured entry overrides its own layer.
 */
using UnityEngine;

[System.Serializable]
public class CullDistanceForLayerData
{
    public float distance;
    public int layerNumer;
}

public class DRATAVIOCameraLayerCullDistances : MonoBehaviour
{

    public Camera camera;
    public CullDistanceForLayerData[] cullDistanceConfiguration;

    /// <summary>
    /// One slot for each of Unity's 32 layers.
    /// </summary>
    float[] distances = new float[32];

    void Start()
    {
        Init();
    }

    void Init()
    {
        for (int i = 0; i < distances.Length; i++)
        {
            distances[i] = camera.farClipPlane;
        }

        for (int i = 0; i < cullDistanceConfiguration.Length; i++)
        {
            // A layerNumer outside 0–31 throws IndexOutOfRangeException; for duplicate layers the
            // last entry wins.
            distances[cullDistanceConfiguration[i].layerNumer] = cullDistanceConfiguration[i].distance;
        }

        camera.layerCullDistances = distances;
    }
}
