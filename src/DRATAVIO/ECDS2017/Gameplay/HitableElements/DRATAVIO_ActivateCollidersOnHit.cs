/*
 * Switches a fixed set of colliders on or off together; with no argument it enables them.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.HitableElements
{
    public class DRATAVIO_ActivateCollidersOnHit : MonoBehaviour
    {
        public Collider[] collidersToActivate;

        public void ActivateColliders(bool activate = true)
        {
            for (int i = 0; i < collidersToActivate.Length; i++)
            {
                collidersToActivate[i].enabled = activate;
            }
        }
    }
}
