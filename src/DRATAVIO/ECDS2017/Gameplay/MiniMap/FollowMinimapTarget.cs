/*
 * Moves and turns a minimap rig after a target car each frame, easing its position and yaw toward
 * the car. It also zooms the orthographic camera with the car's speed and counter-rotates the
 * target's blip by the yaw gap that remains.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.MiniMap
{
    public class FollowMinimapTarget : MonoBehaviour
    {
        public Transform Target;
        public Transform TargetBlip;
        public Camera Camera;

        [Range(0.0f,1.0f)]
        public float maxDeltaSize = 0.1f;

        private Quaternion m_targetRot;
		private RCC_CarControllerV3 carReference;

		private float targetSize;
	
		private float scaledDeltaSize;
		private float minimapDeltaRotation;

        void Start()
		{
			targetSize = Camera.orthographicSize;
			// The zoom range is a fraction of the starting size; for example, size 50 and 0.1 give
			// 5.
			scaledDeltaSize = maxDeltaSize * targetSize;
		}
	
		void LateUpdate()
		{
			if (Target != null)
			{
				// the car loader may set Target after this Start
				carReference = Target.GetComponent<RCC_CarControllerV3>();
				// Using Time.deltaTime as the Slerp factor closes that fraction of the gap each
				// frame, so the rig lags behind rather than snapping.
				transform.position = Vector3.Slerp(transform.position, Target.position, Time.deltaTime);
				m_targetRot = Quaternion.identity;
				m_targetRot.eulerAngles = new Vector3(0,Target.rotation.eulerAngles.y, 0);
				minimapDeltaRotation = this.transform.rotation.eulerAngles.y - m_targetRot.eulerAngles.y;

				transform.rotation = Quaternion.Slerp(transform.rotation, m_targetRot, Time.deltaTime);
				// With the example above, a speed ratio of 0 gives 50 − 2.5 = 47.5 and a ratio of
				// 1 gives 55; Mathf.Lerp clamps the ratio to 0..1.
				Camera.orthographicSize = targetSize + Mathf.Lerp(- scaledDeltaSize / 2, scaledDeltaSize, (carReference.speed / carReference.maxspeed));
				TargetBlip.localRotation = Quaternion.Euler(90,-minimapDeltaRotation,0);
			}
		}
	}
}
