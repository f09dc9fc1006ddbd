/*
 * Maps three upgrade levels between 0 and 1 onto the car controller's physics values by linear
 * interpolation between configured minimum and maximum limits. Start finds the controller and
 * applies the levels once, and ApplyUpgradeConfiguration must be called again for later changes to
 * take effect. The power level drives both top speed and engine torque, while the handling level
 * drives wheel grip, anti-roll and the steer-help slip limit. The assistance settings are copied
 * to the controller unchanged.
 */
using UnityEngine;

/// <summary>
/// Applies brake, power and handling upgrade levels to the RCC car controller.
/// </summary>
public class DRATAVIOVehicleUpgrader : MonoBehaviour {

	[Header ("MAGIC IS REAL")]
	public CarTypeForAsistance carType;
	public AnimationCurve limitSteerHelperBySlipCurve;
	[Range (0f, 2f)] public float rearWheelDriveSteerFixer;
	/// <summary>
	/// The sliders keep these levels within 0 to 1, and Mathf.Lerp clamps its factor anyway, so any
	/// level above 1 acts as 1.
	/// </summary>
	[Range (0f, 1f)] public float brakeUpgrade;               //Upgrade float for brake
	[Range (0f, 1f)] public float powerUpgrade;               //Upgrade float for power
	[Range (0f, 1f)] public float handlingUpgrade;            //Upgrade float for handling

	[Header ("Vehicle Physics Engine References")]
	public RCC_CarControllerV3 carController;

	/// <summary>
	/// These hold the results of the last ApplyUpgradeConfiguration call and are read only inside
	/// that method.
	/// </summary>
	private float brakeUpgradeTemp;
	private float topSpeedUpgradeTemp;
	private float torqueUpgradeTemp;
	private float forwardStiffnessFrontUpgradeTemp;
	private float forwardStiffnessBackUpgradeTemp;
	private float sidewaysStiffnessFrontUpgradeTemp;
	private float sidewaysStiffnessBackUpgradeTemp;
	private float antirollFrontUpgradeTemp;
	private float antirollRearUpgradeTemp;

	/// <summary>
	/// These two limits are blended by handlingUpgrade, so better handling raises the slip allowed
	/// before steer help applies.
	/// </summary>
	public float maxSlipForHelperMin = 1f;
	public float maxSlipForHelperMax = 1.5f;
	public float maxDriftAngle = 40f;

	[Header ("BRAKES")]
	public float minBrakeTorque = 2000f;
	public float maxBrakeTorque = 6000f;

	[Header ("ENGINE POWER")]
	public float minEngineTorque = 3000f;             //The power of your engine, measured in horsepower (hp). For example; a 500 hp truck has more engine torque than a 400 hp super car. 
	public float maxEngineTorque = 6000f;             //The power of your engine, measured in horsepower (hp). For example; a 500 hp truck has more engine torque than a 400 hp super car. 
	public float minTopSpeed = 200f;                  //KM/H (Kilometers per hour) limit. So, this is a limit rather than Top Speed. Use SpeedCalibration to actually calibrate top speed with this value.
	public float maxTopSpeed = 260f;                  //KM/H (Kilometers per hour) limit. So, this is a limit rather than Top Speed. Use SpeedCalibration to actually calibrate top speed with this value.

	[Header ("HANDLING")]
	public float minForwardStiffnessFront = 1f;       //Front wheels ability of grip.
	public float maxForwardStiffnessFront = 2f;       //Front wheels ability of grip.
	public float minSidewaysStiffnessFront = 1f;      //Front wheels ability of grip.
	public float maxSidewaysStiffnessFront = 2f;      //Front wheels ability of grip.

	public float minForwardStiffnessBack = 1f;        //Rear wheels ability of grip.
	public float maxForwardStiffnessBack = 2f;        //Rear wheels ability of grip.
	public float minSidewaysStiffnessBack = 1f;       //Rear wheels ability of grip.
	public float maxSidewaysStiffnessBack = 2f;       //Rear wheels ability of grip.

	public float minAntirollFront = 10000f;           //Antiroll bar for preventing over steer and under steer.
	public float maxAntirollFront = 20000f;           //Antiroll bar for preventing over steer and under steer.
	public float minAntirollRear = 10000f;            //Antiroll bar for preventing over steer and under steer.
	public float maxAntirollRear = 20000f;            //Antiroll bar for preventing over steer and under steer.

	// Use this for initialization
	void Start() {
		
		// The controller must be assigned in the inspector or sit on this same GameObject, because
		// the assignments below use it directly.
		if (!carController)
			carController = GetComponent<RCC_CarControllerV3> ();

		// The levels are applied only here automatically, so changing them at runtime has no
		// effect until the method is called again.
		ApplyUpgradeConfiguration ();

	}

	/// <summary>
	/// Computes every value from the current levels first, then writes all of them to the
	/// controller and its four wheel colliders.
	/// </summary>
	public void ApplyUpgradeConfiguration() {

		//Calculations of Upgrades
		brakeUpgradeTemp = Mathf.Lerp (minBrakeTorque, maxBrakeTorque, brakeUpgrade);
		// One power level sets two values, so with powerUpgrade 0.5 the top speed becomes 230 km/h
		// and, on the next line, engine torque becomes 4500.
		topSpeedUpgradeTemp = Mathf.Lerp (minTopSpeed, maxTopSpeed, powerUpgrade);
		torqueUpgradeTemp = Mathf.Lerp (minEngineTorque, maxEngineTorque, powerUpgrade);
		forwardStiffnessFrontUpgradeTemp = Mathf.Lerp (minForwardStiffnessFront, maxForwardStiffnessFront, handlingUpgrade);
		sidewaysStiffnessFrontUpgradeTemp = Mathf.Lerp (minSidewaysStiffnessFront, maxSidewaysStiffnessFront, handlingUpgrade);
		forwardStiffnessBackUpgradeTemp = Mathf.Lerp (minForwardStiffnessBack, maxForwardStiffnessBack, handlingUpgrade);
		sidewaysStiffnessBackUpgradeTemp = Mathf.Lerp (minSidewaysStiffnessBack, maxSidewaysStiffnessBack, handlingUpgrade);
		// With handlingUpgrade 0.25, front anti-roll becomes 10000 + 0.25 × 10000 = 12500.
		antirollFrontUpgradeTemp = Mathf.Lerp (minAntirollFront, maxAntirollFront, handlingUpgrade);
		antirollRearUpgradeTemp = Mathf.Lerp (minAntirollRear, maxAntirollRear, handlingUpgrade);

		//Applying Upgrades
		carController.brakeTorque = brakeUpgradeTemp;
		carController.engineTorque = torqueUpgradeTemp;
		carController.maxspeed = topSpeedUpgradeTemp;
		carController.antiRollFrontHorizontal = antirollFrontUpgradeTemp;
		carController.antiRollRearHorizontal = antirollRearUpgradeTemp;
		// Both front wheels share the front grip values and both rear wheels share the back
		// values, so grip stays the same on the left and right.
		carController.FrontLeftWheelCollider.orgForwardStiffness = forwardStiffnessFrontUpgradeTemp;
		carController.FrontLeftWheelCollider.orgSidewaysStiffness = sidewaysStiffnessFrontUpgradeTemp;
		carController.FrontRightWheelCollider.orgForwardStiffness = forwardStiffnessFrontUpgradeTemp;
		carController.FrontRightWheelCollider.orgSidewaysStiffness = sidewaysStiffnessFrontUpgradeTemp;
		carController.RearLeftWheelCollider.orgForwardStiffness = forwardStiffnessBackUpgradeTemp;
		carController.RearLeftWheelCollider.orgSidewaysStiffness = sidewaysStiffnessBackUpgradeTemp;
		carController.RearRightWheelCollider.orgForwardStiffness = forwardStiffnessBackUpgradeTemp;
		carController.RearRightWheelCollider.orgSidewaysStiffness = sidewaysStiffnessBackUpgradeTemp;

		// Vehicle Behaviors
		carController.carTypeForAssistances = carType;
		// With handlingUpgrade at 1 this gives 1.5, and at 0 it gives 1.
		carController.maxSlipForSteerHelp = Mathf.Lerp (maxSlipForHelperMin, maxSlipForHelperMax, handlingUpgrade);
		carController.limitSteerHelperBySlip = limitSteerHelperBySlipCurve;
		carController.rearWheelDriveSteerFixer = rearWheelDriveSteerFixer;
		carController.maxDriftAngle = maxDriftAngle;

	}

}
