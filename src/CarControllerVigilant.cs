/*
 * Times how long the car takes to go from rolling to targetSpeed, reading the controller's speed
 * on every physics step. Setting checkActive starts a run, and reaching the target stores
 * ResultTime and clears checkActive.
 */
using UnityEngine;

public class CarControllerVigilant : MonoBehaviour {
    public RCC_CarControllerV3 controller;
    public float velocityAngle;
    public Vector3 velocityDirection;
    public Vector3 steeringDirection;
    public Vector3 rigidBodyRelativeTorque;
    public float normalizer;
    public float angle2;
    public Vector3 currentAngularVelocity;
    public float oldRotation;
    public float currentRotation;

    [Header("0-100 Check")]
    public float ResultTime;
    public float TimeCounter;
    public float speed;
    public float targetSpeed;

    public bool checkActive;

    private bool ischecking;

    void Update() {

    }

    private void FixedUpdate() {

        speed = controller.speed;

        // Stopping or disabling the check resets the counter, so timing always restarts from a
        // standstill.
        if (speed > 0.01f && checkActive) {

            ischecking = true;

        } else {

            ischecking = false;
            TimeCounter = 0;

        }

        if (ischecking) {

            // Clearing checkActive stops further runs until it is set again, which keeps
            // ResultTime unchanged.
            if (speed >= targetSpeed) {

                ischecking = false;
                checkActive = false;
                ResultTime = TimeCounter;

            }

            if (speed > 0) {
                
                // At a 0.02 s fixed step, 300 steps give 6 s.
                TimeCounter += Time.fixedDeltaTime;

            }

            else {

                TimeCounter = 0;

            }

        }

    }



}
