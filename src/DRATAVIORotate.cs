/*
 * Turns its object a little more on Z every frame using unscaled time, so it keeps turning when
 * the time scale is zero.
 */
using UnityEngine;

public class DRATAVIORotate : MonoBehaviour
{
   public float speed = 20f;


   private void Update () 
   {
      transform.Rotate(new Vector3(0f, 0f, speed * Time.unscaledDeltaTime));

   } 
}
