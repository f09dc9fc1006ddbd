/*
 * Turns an object to share its target's yaw, keeping its own pitch and roll, and only while its
 * mesh renderer is visible.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017
{
    public class Dratavio_LookAtBasic : MonoBehaviour
    {
        public Transform target;
        public MeshRenderer isVisibleCheck;

        float timeCounter;

        void Start()
        {
            if (!isVisibleCheck)
            {
                isVisibleCheck = GetComponent<MeshRenderer>();
            }
        }

        public void LookAt()
        {
            if (isVisibleCheck.isVisible)
            {
                if (target)
                {
                    // Only the target's Y Euler angle is copied; for example, a target at yaw 90
                    // turns this object to yaw 90 while its X and Z stay as they were.
                    transform.rotation = Quaternion.Euler(new Vector3(transform.eulerAngles.x, target.eulerAngles.y, transform.eulerAngles.z));
                }
            }
        }
    }
}
