/*
 * The garage camera's idle sway: while enabled it turns its object gently left and right around
 * its yaw. GarageCameraManager switches it off while the cinematic or the orbit camera runs.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017.GarageCameraSystem
{
	public class GarageCameraIdle : MonoBehaviour
	{
		#region Fields
		public float swayDegrees = 2f;
		public float swayPeriod = 8f;
		#endregion

		#region Overrides
		void Update()
		{
			float phase = 2f * Mathf.PI * Time.time / swayPeriod;
			transform.localRotation = Quaternion.Euler(0f, swayDegrees * (float)System.Math.Sin(phase), 0f);
		}
		#endregion
	}
}
