/*
 * Spins the object around its Y axis by rotationPerTick degrees every updateTime seconds, from a
 * coroutine started in Start. ExecuteInEditMode lets it run in the editor as well.
 */
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class RewardRotation : MonoBehaviour 
{
    WaitForSeconds waitForNextUpdate;

    public float rotationPerTick = 1;
    public float updateTime = 0.2f;

    void Start()
    {
        // The wait object is built once here, so changing updateTime after Start does not change
        // the interval.
        waitForNextUpdate = new WaitForSeconds(updateTime);

        StartCoroutine(UpdateRotation());
    }

    IEnumerator UpdateRotation()
    {
        while (true)
        {
            transform.Rotate(0, rotationPerTick, 0);

            yield return waitForNextUpdate;
        }
    }
}
