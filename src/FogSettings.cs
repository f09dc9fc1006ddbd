/*
 * Pushes fog color, distances and alpha to global shader properties once in Start;
 * ExecuteInEditMode runs this in the editor too, and later inspector edits apply only on the next
 * Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FogSettings : MonoBehaviour {

    public Color fogColor = Color.white;

    [Range(20f, 2000f)]
    public float distanceView = 100f;

    [Range(0f, 2000f)]
    public float minDistanceView = 20f;

    [Range(0f, 1f)]
    public float alphaFog = 1f;

    void Start()
    {
        Shader.SetGlobalFloat("_DistanceShaderFog", distanceView);
        Shader.SetGlobalFloat("_MinDistanceShaderFog", minDistanceView);
		Shader.SetGlobalFloat("_AlphaShaderFog", alphaFog);
        Shader.SetGlobalColor("_TintShaderFog", fogColor);
    }
}
