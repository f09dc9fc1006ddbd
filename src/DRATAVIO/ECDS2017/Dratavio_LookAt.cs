/*
 * Runs the inherited LookAt every frame while updateLoop is true; clearing it leaves turning to
 * other callers.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017
{
    public class Dratavio_LookAt : Dratavio_LookAtBasic
	{
        public bool updateLoop = true;

        private void Update()
        {
            if (updateLoop)
            {
                LookAt();
            }
        }
    }


}
