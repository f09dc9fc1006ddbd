// Stand-in for the game's customised copy of the Realistic Car Controller asset (compiled into the game
// assembly: its fields take the game's CarTypeForAsistance). No vehicle physics: each fixed step the
// controller reads its speed (km/h) from its Rigidbody, counts its grounded wheels, turns its inputs
// into torque and steer on its wheel colliders and does a repair asked for (no damage is modelled);
// the camera follows the car it is given (_playerCar) and changes its mode; the demo keeps what the
// scripts set. A car's start, its repair and a camera's new mode are logged.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(WheelCollider))]
public class RCC_WheelCollider : MonoBehaviour
{
    public float orgForwardStiffness = 1f;
    public float orgSidewaysStiffness = 1f;

    public WheelCollider wheelCollider
    {
        get { return GetComponent<WheelCollider>(); }
    }
}

[RequireComponent(typeof(Rigidbody))]
public class RCC_CarControllerV3 : MonoBehaviour
{
    public System.Collections.Generic.List<GameObject> contactSparkeList = new System.Collections.Generic.List<GameObject>();
    public RCC_WheelCollider FrontLeftWheelCollider;
    public RCC_WheelCollider FrontRightWheelCollider;
    public RCC_WheelCollider RearLeftWheelCollider;
    public RCC_WheelCollider RearRightWheelCollider;
    public RCC_WheelCollider[] allWheelColliders;

    public CarTypeForAsistance carTypeForAssistances = CarTypeForAsistance.RearWheelDrive;
    public float engineTorque = 2000f;
    public float brakeTorque = 2000f;
    public float maxspeed = 220f;
    public float steerAngle = 40f;
    public float antiRollFrontHorizontal = 5000f;
    public float antiRollRearHorizontal = 5000f;
    public float maxSlipForSteerHelp = 1f;
    public AnimationCurve limitSteerHelperBySlip;
    public float rearWheelDriveSteerFixer;
    public float maxDriftAngle;

    [Header("Inputs")]
    public float gasInput;
    public float brakeInput;
    public float steerInput;

    public float speed;
    public int groundedWheels;
    public bool repairNow;

    void Awake()
    {
        allWheelColliders = GetComponentsInChildren<RCC_WheelCollider>();
    }

    void Start()
    {
        Debug.Log("[RCC] " + name + " starts at " + transform.position + ": top speed " + maxspeed + " km/h, engine torque "
            + engineTorque + ", brake torque " + brakeTorque);
    }

    void FixedUpdate()
    {
        if (repairNow)
        {
            repairNow = false;
            Debug.Log("[RCC] " + name + " repaired");
        }
        speed = GetComponent<Rigidbody>().velocity.magnitude * 3.6f;
        groundedWheels = allWheelColliders.Count(w => w.wheelCollider.isGrounded);
        bool frontDriven = carTypeForAssistances != CarTypeForAsistance.RearWheelDrive;
        bool rearDriven = carTypeForAssistances != CarTypeForAsistance.FrontWheelDrive;
        foreach (var wheel in allWheelColliders)
        {
            bool front = wheel == FrontLeftWheelCollider || wheel == FrontRightWheelCollider;
            var collider = wheel.wheelCollider;
            collider.motorTorque = (front ? frontDriven : rearDriven) && speed < maxspeed ? engineTorque * gasInput : 0f;
            collider.brakeTorque = brakeTorque * brakeInput;
            collider.steerAngle = front ? steerAngle * steerInput : 0f;
        }
    }
}

public class RCC_Camera : MonoBehaviour
{
    public RCC_CarControllerV3 playerCar;
    public Transform _playerCar;
    public Camera cam;
    public Camera camFixed;
    public float wantedHeightAdjustment;
    public int cameraMode;

    void LateUpdate()
    {
        if (_playerCar != null && (playerCar == null || playerCar.transform != _playerCar))
            playerCar = _playerCar.GetComponent<RCC_CarControllerV3>();
    }

    public void ChangeCamera()
    {
        cameraMode = (cameraMode + 1) % 4;
        Debug.Log("[RCC] camera mode " + cameraMode);
    }
}

public class RCC_Demo : MonoBehaviour
{
    private int m_selectedScene;

    public void SelectScene(int _index)
    {
        m_selectedScene = _index;
    }

    public void ChangeScene()
    {
        SceneManager.LoadScene(m_selectedScene);
    }
}
