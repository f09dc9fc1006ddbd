/*
 * Connects a car to its traffic AI. Each AI update is routed either to a simple kinematic mover
 * that glides the car toward the AI's target point, or to wheel-collider physics that applies
 * motor torque, brake torque and steering angle. ChangeToBasicPhysics switches between the two
 * modes and gives a forward push when a moving car returns to full physics. Update keeps the
 * visual wheels in line with the colliders and drives the skid sound. Turn events from the AI
 * start and stop blinking indicator coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * Script: Inputs get Low Detail Traffic AI script.
 */

[DisallowMultipleComponent]
public class DRATAVIOInputGetTrafficAILow : MonoBehaviour
{

    #region "VARIABLE DELCARATION"

    [Tooltip("Multiplier for input addition based on rate of change of input")]
    public float deltaFactor = 10.0f;

    TSTrafficAI trafficAI;

    public TrafficCarType typeOfVehicle;

    /// <summary>
    /// Its local position becomes the rigidbody's centre of mass in Start, so it must be assigned.
    /// </summary>
    public Transform COM;

    public bool debugInfoMode;

    Vector3 accelerationPrev;
    Vector3 accelerationDelta;

    

    public bool basicPhysics = false;

    [Header("DRATAVIO - ITS PARAMETERS")]
    public bool crashed;

    Vector3 localspeed;

    [Header("Indicators Objects Reference")]
    public GameObject turnRightLight;
    public GameObject turnLeftLight;

    Transform myTransform;
    Rigidbody rigidBody;

    public List<AxesSimplePhysicsCarWheel> wheels;

    public WheelCollider[] tractorWheels;
    public WheelCollider[] steeringWheels;

    /// <summary>
    /// Holds the last torque value computed. Accell runs before Brake, so after an update it holds
    /// the brake value.
    /// </summary>
    public float velocityDelta;

    HashSet<GameObject> blinking = new HashSet<GameObject>();

    /// <summary>
    /// Together with deltaTime, measures the time between AI updates rather than between frames.
    /// </summary>
    float previousTime;
    float deltaTime;

    [Header("Steering Settings")]
    [Range(0.0f, 1.0f)]
    public float SteerFactor;
    [Range(0.0f, 60.0f)]
    public float SteerLimit;

    /// <summary>
    /// The last angle in degrees written to the steering wheel colliders.
    /// </summary>
    float steeringAngle;    

    [Header("Audio Manager")]
    public TrafficCarAudioManager audioManager;

    #endregion


    /// <summary>
    /// The trafficAI subscriptions depend on Awake having already found the component. Unity calls
    /// Awake before OnEnable, so it is set by then.
    /// </summary>
    void OnEnable()
    {
        trafficAI.OnTurnLeft += OnTurnLeft;
        trafficAI.OnTurnRight += OnTurnRight;
    }

    void OnDisable()
    {
        trafficAI.OnTurnLeft -= OnTurnLeft;
        trafficAI.OnTurnRight -= OnTurnRight;
    }

    void Awake()
    {
        trafficAI = GetComponent<TSTrafficAI>();
        rigidBody = GetComponent<Rigidbody>();

        
    }

    void Start()
    {

        myTransform = transform;


        // Moves the physics centre of mass to the COM marker. A lower point makes the car less
        // likely to roll over.
        rigidBody.centerOfMass = COM.localPosition;

        if (trafficAI != null)
        {
            // From here on, the AI calls OnAIUpdate with its control values and asks
            // UpdateCarSpeed for the current speed.
            trafficAI.OnUpdateAI += OnAIUpdate;
            trafficAI.UpdateCarSpeed += UpdateCarSpeed;
        }

        previousTime = Time.time;

        // Applies the inspector's starting mode, so kinematic state, wheel colliders and audio
        // begin consistent with basicPhysics.
        ChangeToBasicPhysics(basicPhysics);
    }   

    [Header("Motor Settings")]
    public float VelocityFactor = 2.0f;
    public float BrakeFactor = 0.1f;
        
    public void OnAIUpdate(float steering, float brake, float throttle, float speed, bool isUpSideDown, Vector3 targetPoint, bool playerDetected = false)
    {

        if (debugInfoMode)
        {
            Debug.Log(this.gameObject.name + " - BRAKE: " + brake + " -  THROTTLE: " + throttle);
        }

        // Basic mode gets steering, throttle and brake in a different order and ignores speed, the
        // upside-down flag and player detection.
        if (!basicPhysics)
        {
            OnAIUpdatePrecisionPhysics(steering, brake, throttle, speed, isUpSideDown, targetPoint, playerDetected);
        }
        else
        {
            OnAIUpdateBasicPhysics(steering, throttle, brake, targetPoint);
        }

    }

    #region "BASIC PHYSICS METHODS"
    public float basicPhysicsLinearSpeed = 10.0f;
    public float basicPhysicsBrakeForce = 0.1f;
    public float basicPhysicsTurningSpeed = 10.0f;

    float basicAceleration;
    Vector3 globalEulerRotation;
    Vector3 nextPosition;
    Vector3 smoothDampVelocity;

    void OnAIUpdateBasicPhysics(float steer, float throttle, float brake, Vector3 targetPoint)
    {
        // The net drive is used as the maximum speed for SmoothDamp. For example, throttle 0.5 and
        // brake 1 give 10 × 0.5 − 0.1 × 1 = 4.9.
        basicAceleration = (basicPhysicsLinearSpeed * throttle) - (basicPhysicsBrakeForce * brake);

        // Braking can only slow the car down to zero. It never makes the car move backwards.
        if (basicAceleration < 0f)
        {
            basicAceleration = 0f;
        }
        
        // Yaw turns by steer × basicPhysicsTurningSpeed degrees on every update, so steer 0.3 adds
        // 3 degrees. Pitch and roll are reset to zero.
        globalEulerRotation = new Vector3(0f, transform.eulerAngles.y + steer * basicPhysicsTurningSpeed, 0f);

        // A smooth time of one frame makes the car close most of the gap to the target each
        // update, limited by basicAceleration.
        nextPosition = Vector3.SmoothDamp(transform.position, targetPoint, ref smoothDampVelocity, Time.deltaTime, basicAceleration);

        transform.position = nextPosition;
        transform.eulerAngles = globalEulerRotation;

    }

    public float initialImpulseMagnitude = 5.0f;
    bool initialImpulse = false;

    public void ChangeToBasicPhysics(bool basic, bool vehicleIsStopped = false)
    {
        if (basic)
        {
            basicPhysics = true;

            // A kinematic body and disabled wheel colliders let the transform be set directly
            // without physics pushing back.
            rigidBody.isKinematic = true;

            for (int i = 0; i < wheels.Count; i++)
            {
                wheels[i].colliderWheel.enabled = false;
            }

            audioManager.MuteAll(true);

        }
        else
        {
             rigidBody.isKinematic = false;
            
             // The old mode is checked before basicPhysics is cleared. Only a real switch from
             // basic to physics with a moving vehicle schedules the impulse.
             if (basicPhysics)
             {
                 if (vehicleIsStopped)
                 {
                     initialImpulse = false;
                 }
                 else
                 {                 
                     initialImpulse = true;                 
                 }

             }

            basicPhysics = false;

            for (int i = 0; i < wheels.Count; i++)
            {
                wheels[i].colliderWheel.enabled = true;
            }

            audioManager.MuteAll(false);
        }
    }

    #endregion


    #region "PRECISSION PHYSICS METHODS"

    void OnAIUpdatePrecisionPhysics(float steering, float brake, float throttle, float speed, bool isUpSideDown, Vector3 targetPoint, bool playerDetected = false)
    {
        // The first interval is measured from the time Start ran.
        deltaTime = Time.time - previousTime;
        previousTime = Time.time;


        // A crashed car gets zero motor and brake torque but still steers.
        if (crashed)
        {
            Accell(0.0f, deltaTime);
            Brake(0.0f, deltaTime, speed);
            SetSteering(steering);
        }
        else//NO COLLISIONS DETECTED
        {
            

            if (brake == 0.0f && throttle == 0.0f)
            {
                Accell(0.0f, deltaTime);
                Brake(0.0f, deltaTime, speed);
                SetSteering(steering);
            }
            else
            {
                Accell(throttle, deltaTime);
                Brake(brake, deltaTime, speed);
                SetSteering(steering);
            }
        }

        // The horn only sounds while the AI reports the player as detected.
        if (audioManager && playerDetected)
        {
            audioManager.ReproduceHornSound(playerDetected);
        }

    }

    private void Update()
    {
        if (!basicPhysics)
        {
            // The impulse is applied once here. A kinematic car that switches back to physics
            // would otherwise start from rest even though it was moving.
            if (initialImpulse)
            {
                Vector3 localImpulse = Vector3.forward * initialImpulseMagnitude;

                // VelocityChange ignores mass, so the car gains initialImpulseMagnitude (5) units
                // per second along its own forward axis.
                rigidBody.AddRelativeForce(localImpulse, ForceMode.VelocityChange);

                initialImpulse = false;

            }

            for (int i = 0; i < wheels.Count; i++)
            {
                ApplyLocalPositionToVisuals(wheels[i].colliderWheel, wheels[i].visualWheel, wheels[i].flipVisuals);

                DetectWheelSlip(wheels[i].colliderWheel);
            }
        }

    }

    public void UpdateCarSpeed(out float carSpeed)
    {
        // Converting to local space does not change the vector's length, so carSpeed is the world
        // speed in units per second.
        localspeed = myTransform.InverseTransformDirection(rigidBody.velocity);

        carSpeed = localspeed.magnitude;
    }

    void OnTurnLeft(bool isTurning)
    {

        if (turnLeftLight != null)
        {
            if (isTurning)
            {
                // Each call starts a new coroutine. Each side's light blinks until that side's
                // signal is turned off, which ends its blink loop at the next tick.
                StartCoroutine(LightBlinking(turnLeftLight, 0.2f));
            }
            else
            {
                blinking.Remove(turnLeftLight);
                turnLeftLight.SetActive(false);
            }
        }

    }

    void OnTurnRight(bool isTurning)
    {


        if (turnRightLight != null)
        {
            if (isTurning)
            {
                StartCoroutine(LightBlinking(turnRightLight, 0.2f));
            }
            else
            {
                blinking.Remove(turnRightLight);
                turnRightLight.SetActive(false);
            }
        }


    }

    IEnumerator LightBlinking(GameObject blinkingLight, float blinkingTiming)
    {
        blinking.Add(blinkingLight);

        // Toggles the light every blinkingTiming seconds. With 0.2 this gives a full on–off cycle
        // of 0.4 seconds.
        while (blinking.Contains(blinkingLight))
        {
            if (blinkingLight.activeSelf)
            {
                blinkingLight.SetActive(false);
            }
            else
            {
                blinkingLight.SetActive(true);
            }

            yield return new WaitForSeconds(blinkingTiming);

        }

        // Leaves the light off once blinking is cleared.
        blinkingLight.SetActive(false);

    }



    public void OnTurningRight(bool isTurning)
    {
    }

    void Brake(float brakeInput, float deltaTime, float speed)
    {
        

        velocityDelta = CalculateTorqueFromAceleration(brakeInput);

        foreach (WheelCollider wheel in tractorWheels)
        {
            if (brakeInput > 0.0f)
            {
                // Brake torque is only applied to the tractor wheels. For example, brake 1 ×
                // BrakeFactor 0.1 gives 0.1.
                wheel.brakeTorque = (brakeInput * BrakeFactor);
            }
            else
            {
                wheel.brakeTorque = 0.0f;
            }
        }

        if (audioManager)
        {
            if (brakeInput > 0.0f)
            {
                // The brake sound gets zero when not braking, so it can fade out.
                audioManager.ReproduceBrakeSound(brakeInput, speed);
            }
            else
            {
                audioManager.ReproduceBrakeSound(0.0f, speed);
            }
        }


    }

    void Accell(float aceleration, float deltaTime)
    {        

        velocityDelta = CalculateTorqueFromAceleration(aceleration);

        foreach (WheelCollider wheel in tractorWheels)
        {
            // All tractor wheels get the same torque, throttle × VelocityFactor. For example, 0.8
            // × 2 = 1.6.
            wheel.motorTorque = velocityDelta;
        }

        if (audioManager)
        {
            audioManager.ReproduceMotorSound(aceleration);
        }

    }

    void SetSteering(float steer)
    {
        // Input is scaled to degrees. For example, steer 0.5 with SteerLimit 30 turns the wheels
        // 15 degrees, and a negative steer turns them the other way.
        steeringAngle = steer * SteerLimit;

        foreach (WheelCollider wheel in steeringWheels)
        {
            wheel.steerAngle = steeringAngle;
        }
    }

    void turnRight()
    {

    }

    void turnLeft()
    {

    }

    float CalculateVelocityDeltaFromAceleration(float aceleration, float deltaTime)
    {

        float result = 0f;

        // Scales by elapsed time as well. For example, 1 × 0.1 s × 2 = 0.2.
        result = aceleration * deltaTime * VelocityFactor;

        return result;

    }

    float CalculateTorqueFromAceleration(float aceleration)
    {

        float result = 0.0f;

        result = aceleration * VelocityFactor;

        return result;

    }

    public void ApplyLocalPositionToVisuals(WheelCollider collider, Transform visualWheel, bool flipVisuals)
    {
        Vector3 position;
        Quaternion rotation;
        Vector3 euler;

        // Gets the collider's suspended and rotated wheel pose in world space.
        collider.GetWorldPose(out position, out rotation);


        visualWheel.transform.position = position;

        euler = rotation.eulerAngles;

        if (flipVisuals)
        {
            rotation = Quaternion.Euler(euler.x, euler.y, euler.z);
            visualWheel.transform.rotation = rotation;

            // For a wheel model that faces the opposite way, the pose is changed again: turned 180
            // degrees about local Y with its X angle negated, so it lines up with the collider.
            visualWheel.transform.localRotation = Quaternion.Euler(-visualWheel.transform.localRotation.eulerAngles.x, visualWheel.transform.localRotation.eulerAngles.y + 180.0f, visualWheel.transform.localRotation.eulerAngles.z);
        }
        else
        {
            rotation = Quaternion.Euler(euler.x, euler.y, euler.z);
            visualWheel.transform.rotation = rotation;
        }

    }

    public void DetectWheelSlip(WheelCollider wheelCollider)
    {
        WheelHit wheelHit;
        float sideSlipValue = 0f;

        //If the wheel is not touching the surface, WheelHit will not be filled with data.
        if (wheelCollider.GetGroundHit(out wheelHit))
        {
            sideSlipValue = wheelHit.sidewaysSlip;
        }

        audioManager.ReproduceWheelSkidSound(sideSlipValue);
    }

    #endregion


}

/// <summary>
/// Pairs a physics wheel with the mesh that follows it. flipVisuals marks meshes that need the
/// 180-degree correction.
/// </summary>
[System.Serializable]
public class AxesSimplePhysicsCarWheel
{
    public WheelCollider colliderWheel;
    public Transform visualWheel;
    public bool flipVisuals;
}


[System.Serializable]
public class AxesSimplePhysicsBrakeCalliper
{
    public WheelCollider colliderWheel;
    public Transform Calliper;
    [HideInInspector]
    public Vector3 startLocalPosition;
    [HideInInspector]
    public Vector3 startLocalRotation;



    /// <summary>
    /// Records the caliper's current local pose as its starting pose.
    /// </summary>
    public void updatelocals()
    {
        startLocalPosition = this.Calliper.localPosition;
        startLocalRotation = this.Calliper.localEulerAngles;
    }

}
