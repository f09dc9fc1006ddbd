// Stand-in for the TS traffic system asset: no lane network is driven. A TSTrafficAI hands its
// controls (steering, brake, throttle, target point, player detected; set by whoever plays the AI)
// to OnUpdateAI every fixed step, reads the car's speed through UpdateCarSpeed and raises its turn
// signals; the wheels, lanes, light checks and spawner keep their data.
using System;
using UnityEngine;

public class TSTrafficAI : MonoBehaviour
{
    public delegate void UpdateAIDelegate(float _steering, float _brake, float _throttle, float _speed, bool _isUpSideDown, Vector3 _targetPoint, bool _playerDetected);
    public delegate void CarSpeedDelegate(out float _speed);

    public UpdateAIDelegate OnUpdateAI;
    public CarSpeedDelegate UpdateCarSpeed;
    public Action<bool> OnTurnLeft;
    public Action<bool> OnTurnRight;

    public float steering;
    public float brake;
    public float throttle;
    public Vector3 targetPoint;
    public bool playerDetected;

    /// <summary>
    /// The last speed the car reported
    /// </summary>
    public float currentSpeed;

    void FixedUpdate()
    {
        if (UpdateCarSpeed != null)
            UpdateCarSpeed(out currentSpeed);
        if (OnUpdateAI != null)
            OnUpdateAI(steering, brake, throttle, currentSpeed, Vector3.Dot(transform.rotation * Vector3.up, Vector3.up) < 0f, targetPoint, playerDetected);
    }

    public void TurnLeft(bool _isTurning)
    {
        if (OnTurnLeft != null)
            OnTurnLeft(_isTurning);
    }

    public void TurnRight(bool _isTurning)
    {
        if (OnTurnRight != null)
            OnTurnRight(_isTurning);
    }
}

[Serializable]
public class TSLaneInfo
{
    public enum VehicleType
    {
        Any,
        Light,
        Medium,
        Heavy
    }
}

public class TSTrafficLightCheck : MonoBehaviour
{
}

public class TSTrafficSpawner : MonoBehaviour
{
}

public class TSSimpleCar_Wheel : MonoBehaviour
{
    /// <summary>
    /// 0 (fully extended) .. 1 (fully compressed); set by whoever plays the suspension
    /// </summary>
    public float compression;
    public float AntiRollBarForce;
}
