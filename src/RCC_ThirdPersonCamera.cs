/*
 * SetVisibleParts switches a car to its third-person look: listed meshes are shown, others hidden,
 * and listed colliders turned off. Nothing here switches them back, and nothing here calls it.
 */
using UnityEngine;

/// <summary>
/// The simpliest script for third person camera.
/// </summary>
[AddComponentMenu("BoneCracker Games/Realistic Car Controller/Camera/Third Person Camera")]
public class RCC_ThirdPersonCamera : MonoBehaviour {

    public MeshRenderer[] visibleMesh;			// You probably want to see the diver in third person views.
    public MeshRenderer[] notVisibleMesh;		// You can use this to hide roll bar or neck visor in third persons views or you probably don't want to see them.
    public Collider[] disabledColliders;		// Disabling colliders to avoid blocking third person camera.

    /// <summary>
    /// All three arrays must be assigned, and an empty array just skips its loop. Calling it again
    /// gives the same result, since each loop sets a fixed value.
    /// </summary>
    public void SetVisibleParts() {
        // Showing visible meshes.
        for(int i = 0; i < visibleMesh.Length; i++)
            visibleMesh[i].enabled = true;

        // Hiding not visible meshes.
        for(int i = 0; i < notVisibleMesh.Length; i++)
            notVisibleMesh[i].enabled = false;

        // Disabling colliders to avoid blocking third person camera.
        for(int i = 0; i < disabledColliders.Length; i++)
            disabledColliders[i].enabled = false;

    }

}
