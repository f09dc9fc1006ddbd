/*
 * Rotates an object in discrete steps, either while its renderer is visible or when it has no
 * renderer; callers drive it by calling Rotate every frame.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017
{
    public class RotatingObjectBasic : MonoBehaviour
    {
        public float rotationPerTick = 1f;
        public Vector3 rotationVelocity;

        public float updateTime = 0.2f;

        WaitForSeconds waitForNextUpdate;

        public MeshRenderer isVisibleCheck;

        float timeCounter;

        void Start()
        {
            if (!isVisibleCheck)
            {
                isVisibleCheck = GetComponent<MeshRenderer>();
            }
        }

        public void Rotate()
        {
            if (!isVisibleCheck || isVisibleCheck.isVisible)
            {
                timeCounter += Time.deltaTime;

                if (timeCounter > updateTime)
                {
                    // Each step turns by rotationVelocity times rotationPerTick degrees; for
                    // example, velocity (0,10,0), factor 1 and updateTime 0.2 give 10° about every
                    // 0.2 s, roughly 50°/s.
                    transform.Rotate(rotationVelocity.x * rotationPerTick, rotationVelocity.y * rotationPerTick, rotationVelocity.z * rotationPerTick);
                    timeCounter = 0;
                }
            }
        }
    }
}
