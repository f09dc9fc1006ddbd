/*
 * Spins a chest box and its flares while the box's mesh is visible, and keeps the flares' yaw
 * matched to whichever car camera is active. Start finds a CarLoader if none was assigned and
 * takes its exterior and interior camera objects from it. Update then picks the active camera
 * again each frame before calling the look-at helper, so a change of camera view carries over.
 * With no loader the cameras stay null and the flares only spin.
 */
using UnityEngine;
using DRATAVIO.ECDS2017.Gameplay;

namespace DRATAVIO.ECDS2017
{
    public class ChestBoxMovements : MonoBehaviour
    {

        public RotatingObjectBasic boxRotation;
        public Dratavio_LookAtBasic flaresLookAt;
        public RotatingObjectBasic flaresRotation;
        public MeshRenderer isVisibleCheck;

        public CarLoader carLoader;

        GameObject targetExteriorCamera;
        GameObject targetInteriorCamera;

        // Use this for initialization
        void Start()
        {
            if (!carLoader)
            {
                carLoader = FindObjectOfType<CarLoader>();
            }

            // an assigned loader links the cameras too
            {
                if (carLoader)
                {
                    //Link Object
                    targetExteriorCamera = carLoader.RCCCameraTarget.cam.gameObject;
                    // Both cameras are taken together here, so later checking only the exterior
                    // one tells whether this linking happened.
                    targetInteriorCamera = carLoader.RCCCameraTarget.camFixed.gameObject;


                    //Link Object
                    if (targetExteriorCamera.activeSelf)
                    {
                        flaresLookAt.target = targetExteriorCamera.transform;
                    }
                    else
                    {
                        flaresLookAt.target = targetInteriorCamera.transform;
                    }
                }
            }
        }


        void Update()
        {
            // This outer gate uses the box's renderer; Rotate and LookAt also test their own
            // renderers before acting.
            if (isVisibleCheck.isVisible)
            {
                boxRotation.Rotate();
                flaresRotation.Rotate();

                // Without linked cameras the flares keep whatever target they had and LookAt is
                // skipped.
                if (targetExteriorCamera)
                {
                    if (targetExteriorCamera.activeSelf)
                    {
                        flaresLookAt.target = targetExteriorCamera.transform;
                    }
                    else
                    {
                        flaresLookAt.target = targetInteriorCamera.transform;
                    }
                    flaresLookAt.LookAt();
                }

            }
        }
    }
}
