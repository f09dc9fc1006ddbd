/*
 * Moves the garage camera between viewpoints by reparenting cameraParent under a target transform.
 * Update then eases its local position and rotation back to zero and identity, so the camera
 * glides into the new parent's pose. The cinematic purchase and orbit modes turn off the idle
 * movement while active. Their Reset methods only switch the mode off, while their Exit methods
 * also travel back to the selection view.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017.GarageCameraSystem{
	public class GarageCameraManager : MonoBehaviour {
		
		public Transform cameraParent;
		public Camera garageCamera;
		public DratavioCinematicCameraBehaviour animatedPurchaseCamera;
		public DRATAVIO_OrbitCamera orbitCamera;
		public GarageCameraIdle garageCameraIdleMovement;

		[Header("Camera Positions")]
		public Transform SelectionPosition;
		public Transform PaintJobPosition;
		public Transform UpgradePosition;
		public Transform ZoneSelectionPosition;

		[Header("Settings")]
		public float lerpSpeed = 1f;

		/// <summary>
		/// Set by every travel and cleared once the camera has settled, so Update does no work
		/// while the camera is idle.
		/// </summary>
		private bool updatePosition;
		private int camera_index;
		private Quaternion reset = Quaternion.identity;

		// Use this for initialization
		void Start ()
		{
			Init();
		}

		void Init()
		{
			updatePosition = true;
			// initialize starting camera
			ChangeToSelectionCamera();
		}
		
		public void ChangeToSelectionCamera()
		{
			CameraTravel(SelectionPosition);
		}

		public void ChangeToPaintJobCamera() 
		{
			CameraTravel(PaintJobPosition);
		}

		public void ChangeToUpgradeCamera() 
		{
			CameraTravel(UpgradePosition);
		}       
		
		public void ChangeToZoneSelectionCamera()
		{
			ResetAnimatedPurchaseCamera ();
			ResetOrbitCamera ();
      		// Both special cameras are switched off first, so neither keeps running at the zone
      		// view.
      		CameraTravel(ZoneSelectionPosition);
		}

		public void ChangeToAnimatedPurchaseCamera()
		{
			garageCameraIdleMovement.enabled = false;
      		// The camera travels to the cinematic pivot before the cinematic camera is enabled.
      		CameraTravel(animatedPurchaseCamera.pivot.transform);
			animatedPurchaseCamera.EnableCinematicCamera (true);
		}

		public void ResetAnimatedPurchaseCamera()
		{
			garageCameraIdleMovement.enabled = true;
			animatedPurchaseCamera.EnableCinematicCamera (false);
		}

		public void ExitAnimatedPurchaseCamera()
		{
			garageCameraIdleMovement.enabled = true;
			CameraTravel(SelectionPosition);
			animatedPurchaseCamera.EnableCinematicCamera (false);
		}

		public void ChangeToOrbitCamera()
		{
			garageCameraIdleMovement.enabled = false;
      		CameraTravel(orbitCamera.transform);       
			// The garage camera's transform is passed in here and released with null when the
			// orbit camera is switched off.
			orbitCamera.EnableOrbitCamera (true, this.garageCamera.transform);
		}

		public void ResetOrbitCamera()
		{
			garageCameraIdleMovement.enabled = true;
			orbitCamera.EnableOrbitCamera (false, null);
		}

		public void ExitOrbitCamera()
		{
			garageCameraIdleMovement.enabled = true;
			CameraTravel(SelectionPosition);
			orbitCamera.EnableOrbitCamera (false, null);
		}

		void Update()
		{
			if (updatePosition)
			{
				// Settling is judged by distance alone; the snap also forces the rotation to
				// identity. The 0.01 threshold is in the parent's local units.
				if (Vector3.Distance (cameraParent.transform.localPosition, Vector3.zero) < 0.01f)
				{
					cameraParent.transform.localPosition = Vector3.zero;
					cameraParent.transform.localRotation = reset;
					updatePosition = false;
				}
				else
				{
					// Each frame covers the fraction Time.deltaTime * lerpSpeed of the remaining
					// gap, so the motion slows down as it nears the target. With lerpSpeed 1 at 60
					// fps, about 1/60 of the gap closes per frame.
					cameraParent.transform.localPosition = Vector3.Lerp (cameraParent.transform.localPosition, Vector3.zero, Time.deltaTime * lerpSpeed);
					cameraParent.transform.localRotation = Quaternion.Lerp (cameraParent.transform.localRotation, reset, Time.deltaTime * lerpSpeed);
				}
			}
		}

		void CameraTravel(Transform travelTo)
		{
			// Changing the parent keeps the world pose, so the local offset starts at the old
			// position and Update eases it to zero.
			this.cameraParent.transform.parent = travelTo;
			updatePosition = true;
		}
	
		/// <summary>
		/// Cycles through selection, paint job, upgrade and zone selection, and wraps from index 3
		/// back to 0.
		/// </summary>
		void nextCamera()
		{
			switch(camera_index)
			{
			case 0:
				ChangeToSelectionCamera();
				camera_index +=1;
				break;
			case 1:
				ChangeToPaintJobCamera();
				camera_index +=1;
				break;
			case 2:
				ChangeToUpgradeCamera();
				camera_index +=1;
				break;
			case 3:
				ChangeToZoneSelectionCamera();
				camera_index = 0;
				break;
			}
		}
	}
}
