/*
 * Draws a yellow wire sphere showing the wheel collider's radius in the editor.
 */
using UnityEngine;

public class ITSWheelSize : MonoBehaviour {

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, transform.GetComponent<WheelCollider>().radius);

    }
}
