/*
 * Calls the inherited stepped Rotate every frame while updateLoop is true, so the object turns on
 * its own.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017
{
	public class RotatingObject : RotatingObjectBasic
    {
        public bool updateLoop = true;

        private void Update()
        {
            if (updateLoop)
            {
                this.Rotate();
            }
        }
    }
}
