/*
 * Simulates a racing car, player or AI, by setting its Rigidbody velocity directly from a small
 * state machine (Empty, Run, Reverse, Drift, DriftOver, GameOver) instead of relying on wheel
 * forces. Update reads steer and brake input, spins and turns the wheel meshes, blinks the body
 * during post-reset invincibility and checks tilt and airtime. FixedUpdate measures speed and
 * heading, runs Steering, then Drift, then AI or nearest-node tracking, then Driving. Steering
 * must run before Driving, because it adds cornering drag to accExtend, which Driving consumes. A
 * nitro tank (nitroTime with committed, pending and shown fractions) is drained by boosting and
 * refilled by drifting, pickups and crashes into slower cars. Collisions and triggers redirect the
 * car, start a crash coroutine that plays a flip animation and ends in ResetCar, or advance laps.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every physics step writes the Rigidbody's velocity and angular velocity itself, so the body
/// serves as the integrator while this class decides speed and heading.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class XCarController : MonoBehaviour 
{
	
	#region PUBLIC VARIABLES
	
	/// <summary>
	/// The distance between this point and backRotateCenter, taken once in Start, becomes wheelBase
	/// for the turning-radius formula in Steering.
	/// </summary>
	public Transform frontRotateCenter;
	public Transform backRotateCenter;
	public Transform centerRotateCenter;
	/// <summary>
	/// Start copies its local position into the Rigidbody's centre of mass, and the crash explosion
	/// spawns at its world position.
	/// </summary>
	public Transform COM;
	public Transform carBodyMesh;
	
	/// <summary>
	/// The front radius is read from this wheel's mesh bounds in Awake; Update spins all four
	/// wheels by distance travelled over perimeter.
	/// </summary>
	public Transform wheelFL;
	public Transform wheelFR;
	public Transform wheelRL;
	public Transform wheelRR;

	/// <summary>
	/// CheckException treats the car as airborne only when none of the four suspensions reports
	/// isTouchGround.
	/// </summary>
	public XWheelSuspension suspensionFL;
	public XWheelSuspension suspensionFR;
	public XWheelSuspension suspensionRL;
	public XWheelSuspension suspensionRR;

	/// <summary>
	/// Supplies the path nodes used for AI aiming, nearest-node tracking, rank distance and reset
	/// placement; ResetCar does nothing while this is null.
	/// </summary>
	public XRoadSystem roadSystem;
	public XCarController carDemo;

	// own input
	public XAIInput inputSteer;
	/// <summary>
	/// For the player in button mode, steerValue is the right input minus the left one, so pressing
	/// both cancels out.
	/// </summary>
	public XInput inputSteerL;
	public XInput inputSteerR;

	/// <summary>
	/// Only consulted when autoGas is false: it starts the car from Empty and scales Run and
	/// Reverse acceleration.
	/// </summary>
	public XInput inputGas;
	/// <summary>
	/// AIUpdateNew also presses this brake for sharp turns. For the player, holding either brake
	/// while steering above the drift speed starts a drift.
	/// </summary>
	public XInput inputBrakeL;
	public XInput inputBrakeR;

	public UISprite nitroEffectL;
	public UISprite nitroEffectR;

	/// <summary>
	/// Update shows currentSpeedKPH multiplied by 1.33 and truncated, so 100 KPH of physics speed
	/// reads 133.
	/// </summary>
	public UILabel textSpeed;
	public UILabel textCurrentRound;
	public UILabel textCurrentRank;
	public UILabel textTotalTimeMinute; // MM : SS
	public UILabel textTotalTimeSecond; // Milliseconds

	/// <summary>
	/// Its percent mirrors nitroPercentShow every physics step, and the nitro button needs it above
	/// 0.1.
	/// </summary>
	public TweenPath nitroPercent;

	/// <summary>
	/// Multiplies the per-step yaw while in Drift, on top of the drift-time boost in Steering.
	/// </summary>
	public float driftRatio = 1.5f;

	#endregion


	#region PIPELINE PARAMETERS

	/// <summary>
	/// Sampled at currentSpeed / topSpeed and scaled by maxAcceleration, so its output is a
	/// fraction of full thrust at each speed fraction.
	/// </summary>
	public AnimationCurve torqueCurve;
	/// <summary>
	/// Maps the speed fraction to a fraction of maxSteerAngle; Steering clamps its input to 0..1,
	/// GetLimitedSteerAngle does not.
	/// </summary>
	public AnimationCurve steerLimitCurve;
	/// <summary>
	/// When false, FixedUpdate zeroes velocity at the start of each step, Update holds timeTotal at
	/// 0, acceleration is scaled by inputGas, and AI nitro is not triggered.
	/// </summary>
	public bool autoGas = true;
	public bool autoReset = true;
	/// <summary>
	/// Accelerations are in m/s²: Driving adds acceleration * deltaTime to a speed held in m/s.
	/// </summary>
	public float maxAcceleration = 15.0f;
	public float nitroAcceleration = 5.0f;
	/// <summary>
	/// Used while coasting in Empty and in Run whenever speed already exceeds topSpeed.
	/// </summary>
	public float emptyAcceleration = -3.0f;

	/// <summary>
	/// Converted to m/s by Kph2Mps in Start and SetTopSpeed; 300 KPH gives 83.33 m/s.
	/// </summary>
	public float topSpeedKPH = 300.0f;
	public float maxSteerAngle = 17.0f;
	/// <summary>
	/// Driving applies -|brakeValue * brakeAcceleration|, so the sign set here does not matter.
	/// </summary>
	public float brakeAcceleration = -18.0f;

	/// <summary>
	/// Applied in Drift while not braking, and replaced by 0 once speed falls under driftMinSpeed.
	/// </summary>
	public float driftAcceleration = -7.0f;
	/// <summary>
	/// Part of the divisor in CalcNitroPercent, so a larger value makes drifting refill nitro more
	/// slowly.
	/// </summary>
	public float driftAccelerationABS;
	/// <summary>
	/// Awake sets it to half of driftMinSpeed (35 KPH); a drift ends when speed drops under it.
	/// </summary>
	private float driftMinSpeedHalf;
	public float driftNitroRatio = 1.0f;
	/// <summary>
	/// Normalises the car angle before driftAngularSpeedCurve is sampled and sets the redrift
	/// threshold in DriftOver.
	/// </summary>
	public float driftCarAngleMax = 30.0f;
	/// <summary>
	/// Awake overwrites this with 70 whatever the inspector holds; entering a drift needs
	/// driftMinSpeed + 10, that is 80 KPH.
	/// </summary>
	public float driftMinSpeed = 35.0f;
	public float driftDuration = 0.8f;
	public AnimationCurve driftAngularCurve;
	/// <summary>
	/// Sampled at carAngleABS / driftCarAngleMax, clamped to 0..1, to scale how fast the body yaw
	/// grows during a drift.
	/// </summary>
	public AnimationCurve driftAngularSpeedCurve;
	public float driftAngularSpeed = 120.0f;
	/// <summary>
	/// In DriftOver, this times deltaTime is written as the yaw angular velocity that turns the car
	/// back toward runningForward.
	/// </summary>
	public float driftOverAngularSpeed = 40.0f;
	/// <summary>
	/// In DriftOver, a car angle above driftCarAngleMax * this (15° with the defaults) lets
	/// steering the same way restart the drift.
	/// </summary>
	public float redriftAnglePercent = 0.5f;
	public float nosGrowKMH = 17;

	public LensFlare brakeLightL;
	public LensFlare brakeLightR;
	/// <summary>
	/// Its _Illum texture offset switches the lights' look: 0.5 when the brakes are off, 0 when
	/// they are on.
	/// </summary>
	public Material warningLightsMaterial;

	public Light frontLightL;
	public Light frontLightR;
	
	#endregion

	
	#region PUBLIC MEMBERS

	/// <summary>
	/// Kept out of serialization, so each instance starts at Empty, the enum's zero value, until
	/// SetState runs.
	/// </summary>
	[System.NonSerialized]
	public CarState state;

	public enum CarState
	{
		Empty,
		Run,
		Reverse,
		Drift,
		DriftOver,
		GameOver,
	}

	/// <summary>
	/// Raised by SetState before the field is assigned, so handlers receive the new value while
	/// state still holds the old one.
	/// </summary>
	public delegate void StateChangeDelegate(CarState st);
	public event StateChangeDelegate OnStateChanged;

	public enum SteerDirection
	{
		None,
		Left,
		Right,
	};
	/// <summary>
	/// Steering derives it from the sign of steerValue and sets None inside the dead zone or while
	/// floating, which also ends any drift.
	/// </summary>
	public SteerDirection steerDirection;

	/// <summary>
	/// True while all four wheels are off the ground; it removes thrust and yaw and makes
	/// CheckException cap nose-down pitch.
	/// </summary>
	public bool floating;

	/// <summary>
	/// Signed: negative while in Reverse, because FixedUpdate negates currentSpeed before
	/// converting.
	/// </summary>
	public float currentSpeedKPH;

	/// <summary>
	/// The direction Driving pushes velocity along. During a drift it differs from the body's
	/// forward, and carAngle measures that difference.
	/// </summary>
	private Vector3 runningForward = Vector3.forward;

	[HideInInspector]
	public float carAngle;

	[HideInInspector]
	public bool isAICar;

	/// <summary>
	/// Driving moves its distanceIdeal and damping on player cars; SetNitroState tells it about
	/// nitro changes.
	/// </summary>
	public XCarCamera carCamera;
	/// <summary>
	/// Fixed by InitDrift from the sign of steerValue; steering the other way ends the drift.
	/// </summary>
	public SteerDirection driftDirection;
	/// <summary>
	/// Yaw of the car model relative to the physics body, applied in LateUpdate; during a drift it
	/// is clamped to ±MAX_DRIFT_BODY_ANGLE.
	/// </summary>
	public float driftCarAngleBody;

	/// <summary>
	/// Race clock in seconds, advanced in Update only while autoGas is on and the race is not over.
	/// </summary>
	public float timeTotal;
	public float timeGameTime;
	/// <summary>
	/// Whole metres of the current drift, reported to the drift task when the player's car leaves
	/// the drift for Run or Reverse.
	/// </summary>
	public int driftDistanceInt;

	/// <summary>
	/// Offsets the looping nitro sound id: sound 4 + carLevelInt is started and stopped by
	/// SetNitroState and SetStartUp.
	/// </summary>
	public int carLevelInt;
	public string carCode;
	/// <summary>
	/// A BuyType of 2 gives a 30% nitro top-speed bonus instead of 25% and shows wheel trails while
	/// boosting.
	/// </summary>
	public UserCarData carData;
	public float offsetY;
	public Vector3 offsetZ;

	public Transform carBodyTransform;
	public GameObject colliderObject;
	public GameObject carRank;
	public GameObject shadowProjector;
	public GameObject nitroParticleL;
	public GameObject nitroParticleR;
	public TrailRenderer trailRendererL;
	public TrailRenderer trailRendererR;
	public LensFlareSensor lightSensorRearLL;
	public LensFlareSensor lightSensorRearRR;
	public Animation carAnimation;

	/// <summary>
	/// A larger number is further back; AI rubber banding compares it with GameScene.playerRank.
	/// </summary>
	public int currentRank;
	public int playerId;
	public int raceType;
	public int disToNextTarget;
	/// <summary>
	/// Raised at the finish line in circle races once enough distinct checkpoints were passed.
	/// </summary>
	public int currentRoundNumber;
	public int checkPointCount;
	/// <summary>
	/// While true, Update counts timeStartUp down and clears this once it goes negative.
	/// </summary>
	public bool startUp;

	public bool aiNitroingActivated = true;
	/// <summary>
	/// Seconds an airborne car may stay floating before CheckException calls ResetCar.
	/// </summary>
	public float maxFloatTime = 5f;
	public float maxUpAngle = 50f;
	public string playerName = "123";
	
	#endregion

	
	#region CALCED members
	
	/// <summary>
	/// carAngle of the previous physics step, stored last in FixedUpdate so DriftOver can tell
	/// whether the angle moved.
	/// </summary>
	private float lastAngle;
	private Vector3 steerRotCenter;
	private float originTopSpeed_;

	/// <summary>
	/// Distance between the rotate centres, measured once in Start.
	/// </summary>
	private float wheelBase;
	
	/// <summary>
	/// Steering command, negative for left. Button mode gives -1..1, but sensor mode (tilt * 1.5)
	/// is not clamped, so it can go beyond that.
	/// </summary>
	private float steerValue;
	/// <summary>
	/// Front-wheel angle in degrees from Steering; Update also draws it on the wheel meshes.
	/// </summary>
	private float steerAngle;
	private float steerAngleSpeed;
	
	/// <summary>
	/// Strength of the stronger pressed brake input, scaling brakeAcceleration.
	/// </summary>
	private float brakeValue;

	private float nosValue;
	
	/// <summary>
	/// Signed forward speed in m/s, negative in Reverse; currentSpeedABS is the unsigned magnitude.
	/// </summary>
	private float currentSpeed;
	private float currentSpeedABS;
	private float acceleration;
	/// <summary>
	/// Extra acceleration for the current step: cleared at the top of FixedUpdate, lowered by
	/// Steering's cornering drag, added in Driving.
	/// </summary>
	private float accExtend;
	private float carAngleABS;
	/// <summary>
	/// Driving returns at once while this is true; ResetInput clears it.
	/// </summary>
	private bool gearing;
	private bool steering;
	public bool braking;
	
	/// <summary>
	/// Request flag for boosting. Driving only boosts while nitroTime &gt; 0 as well, and clears
	/// the flag when the tank runs dry.
	/// </summary>
	public bool nitroing;

	/// <summary>
	/// Latches true once the car-angle fraction passes 0.6 during a drift; InitDrift clears it.
	/// </summary>
	private bool driftInMaxAngle;
	private float wheelRadiusFront;
	private float wheelPerimeterFront;
	private float wheelRadiusBack;
	private float wheelPerimeterBack;
	/// <summary>
	/// Seconds left of post-reset invincibility; while positive, the car sits on LAYER_CarDamage
	/// and blinks.
	/// </summary>
	private float invincibleTime;
	private float driftDistance;
	/// <summary>
	/// Seconds of boost left in the tank, from 0 to nitroMaxTime (6.6).
	/// </summary>
	private float nitroTime;
	/// <summary>
	/// Seconds spent in the current drift; it drives the refill in CalcNitroPercent and the drift
	/// yaw boost in Steering.
	/// </summary>
	private float nitroShiftTime;
	/// <summary>
	/// Committed tank fraction. nitroPercentTemp is the pending gain of the current drift, and
	/// nitroPercentShow is their clamped sum shown on the gauge.
	/// </summary>
	private float nitroPercentX;
	private float nitroPercentTemp;
	private float nitroPercentShow;
	/// <summary>
	/// Extra top speed in m/s while boosting, set only by SetTopSpeed; it stays 0 until that is
	/// called.
	/// </summary>
	private float nitroTopSpeed;
	private float lastFloatingEulerX;
	private Transform carBodyShadow;
	private bool isShowingDestroyEffect;
	private Quaternion tempQuaternion;
	private float tempAngle;
	private float tempFloat;
	private Vector3 tempVector3;
	private float steerDeltaAngular;
	private float wheelAngle;
	private RaycastHit hitGround;
	private float lastCosA;
	private float driftStartSpeed;
	/// <summary>
	/// Real time of the last wall or NPC hit; hits less than 0.05 s apart keep more speed.
	/// </summary>
	private float lastCollisionTime;
	/// <summary>
	/// Counts successive slow-contact OnCollisionStay calls; at 8 an AI car is reset.
	/// </summary>
	private int blockCount;
	private float floatStartTime;
	private float floatingEulerX;
	private bool gameOver;
	/// <summary>
	/// Floor height that LateUpdate enforces while the crash animation plays.
	/// </summary>
	private float destroyPositionY;
	private float nitroMaxTime = 6.6f;
	private bool bodyVisible = true;
	/// <summary>
	/// The shadow ray starts this far above the body, so slopes just above the car still hit.
	/// </summary>
	private Vector3 shadowCameraUp = new Vector3(0, 2f, 0);
	/// <summary>
	/// Positions of checkpoint nodes passed this lap; positions act as keys, so each node counts
	/// once.
	/// </summary>
	private List<Vector3> CheckPoints = new List<Vector3>();
	private float timeStartUp = 0.5f;

	/// <summary>
	/// With topSpeedKPH 300 this is 83.33 m/s, or 83.33 + 20.83 = 104.17 m/s while nitroing at the
	/// 25% bonus.
	/// </summary>
	private float topSpeed {
		get {
			if(nitroing)
				return originTopSpeed_ + nitroTopSpeed;
			return originTopSpeed_;
		}
	}

	/// <summary>
	/// Hard speed cap in Driving whether or not nitro is active, so a car cannot exceed it even
	/// just after a boost.
	/// </summary>
	private float topSpeedNitro {
		get {
			return originTopSpeed_ + nitroTopSpeed;
		}
	}

	public float SteerValue {
		get {
			return steerValue;
		}
	}

	/// <summary>
	/// FromToRotation gives an angle in 0..180 around some axis; the sign of the axis's y turns it
	/// into a signed yaw in -180..180.
	/// </summary>
	private float CalcCarAngle() {
		Quaternion rot = Quaternion.FromToRotation(runningForward, carBodyTransform.forward);
		rot.ToAngleAxis(out tempAngle, out tempVector3);
		return tempVector3.y > 0? tempAngle : -tempAngle;
	}
	
	#endregion

	
	#region PUBLIC FUNCTIONS

	/// <summary>
	/// Places the marker one unit below the rank tag, or at the car itself when there is no tag.
	/// </summary>
	public Vector3 GetCarRankPos() {
		if(carRank != null) {
			return carRank.transform.position + Vector3.down;
		}
		return transform.position;
	}

	/// <summary>
	/// 200 KPH gives 55.56 m/s; the nitro bonus is 16.67 m/s when BuyType is 2, otherwise 13.89
	/// m/s.
	/// </summary>
	public void SetTopSpeed(float topSpeedX)
	{
		topSpeedKPH = topSpeedX;
		originTopSpeed_ = topSpeedKPH * Kph2Mps;
		if(carData != null && carData.BuyType == 2) {
			nitroTopSpeed = originTopSpeed_ * 0.30f;
		} else {
			nitroTopSpeed = originTopSpeed_ * 0.25f;
		}
		Debug.Log("set top speed : " + name + "  " + topSpeedKPH + "  " + nitroTopSpeed);
	}
	
	/// <summary>
	/// Per-race reset of timers, nitro, drift, checkpoints, inputs and physics. It calls
	/// ResetTargetNode, so roadSystem must be set first.
	/// </summary>
	public void InitData() {
		isShowingDestroyEffect = false;
		currentTargetIndex = 0;
		timeTotal = 0;
		driftCarAngleBody = 0;

		// NOS races start with a full 6.6 s tank (100%); other races start half full at 3.3 s
		// (50%).
		if(raceType == Var.RACE_TYPE_NOS) {
			nitroTime = nitroShiftTime = nitroMaxTime;
			nitroPercentShow = nitroPercentX = nitroTime / nitroMaxTime;
		} else {
			nitroShiftTime = 0;
			nitroTime = nitroMaxTime / 2.0f;
			nitroPercentTemp = 0;
			nitroPercentX = nitroPercentShow = nitroTime / nitroMaxTime;
		}
		driftDistance = 0;
		driftDistanceInt = 0;
		gameOver = false;
		UpdateTimeLabel();
		
		ResetInput();
		ResetTargetNode();
		CheckPoints.Clear();
		checkPointCount = 0;
		currentRoundNumber = 0;
		
		GameHelper.SetActive(nitroParticleL, false);
		GameHelper.SetActive(nitroParticleR, false);
		GameHelper.SetActive(carRank, false);
		
		// Clearing velocity and drag and syncing the body to the transform keeps motion from a
		// previous race out of the new one.
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.drag = 0;
		rigidbody.angularDrag = 0;
		rigidbody.position = transform.position;
		rigidbody.rotation = transform.rotation;

		runningForward = transform.forward;
	}
	
	#endregion
	
	#region SELF FUNCTIONS
	
	/// <summary>
	/// Only the minute label is null-checked; the second label is assumed present whenever the
	/// minute label is.
	/// </summary>
	private void UpdateTimeLabel() {
		if(textTotalTimeMinute == null) {
			return;
		}
		// MM : SS
		textTotalTimeMinute.text = Utils.FormatTimeWithMinute((int)timeTotal) + ".";
		// For timeTotal 83.456, (int)(83456) % 1000 = 456; the d3 format pads small values, so 7
		// shows as "007".
		textTotalTimeSecond.text = string.Format("{0:d3}", (int)(timeTotal * 1000) % 1000);
	}

	/// <summary>
	/// Toggles each direct child of the body except those named in bodyNotHide. The early return
	/// makes the per-frame blinking cheap while nothing changes.
	/// </summary>
	private void ShowCar(bool visible) {
		if(bodyVisible == visible)
			return;
		bodyVisible = visible;
		Transform childTrans;
		bool bShow;
		for(int i=0;i<carBodyTransform.childCount; ++i) {
			childTrans = carBodyTransform.GetChild(i);
			bShow = true;
			for(int j=0; j<bodyNotHide.Length; ++j) {
				if(childTrans.name.Equals(bodyNotHide[j])) {
					bShow = false;
					break;
				}
			}
			if(bShow) {
				GameHelper.SetActive(childTrans.gameObject, visible);
			}
		}
	}

	/// <summary>
	/// Child paths under the "car" transform, looked up in AssignItems.
	/// </summary>
	private static string nameShadowProjector = "Shadow projector";
	private static string nameBrakeLightL = "lights/lightRL";
	private static string nameBrakeLightR = "lights/lightRR";
	private static string nameNitroParticleL = "FX_NOS1";
	private static string nameNitroParticleR = "FX_NOS2";
	private static string nameCarBody = "body";
	private static string nameCarBodyShadow = "body/shadow";
	private static string nameCarCollider = "Collider";
	private static string nameWarningLights = "warninglights";
	private static string nameTrailRendererL = "trailRenderL";
	private static string nameTrailRendererR = "trailRenderR";
	/// <summary>
	/// Sound, collider, nitro, speed-line, trail and suspension children stay active while ShowCar
	/// hides the body, so the car keeps colliding and sounding during the blink.
	/// </summary>
	private static string[] bodyNotHide = { "engineSound", "skidSound", "impactSound", "jetSound", "rank",
		"AI Inputs", nameCarCollider, nameNitroParticleL, nameNitroParticleR, "FX_Speedline", nameTrailRendererL, nameTrailRendererR, "WheelSuspensions" };

	
	/// <summary>
	/// Finds the body and its parts by fixed child names. Galaxy Y devices skip the shadow
	/// projector and brake lights, leaving them null for the null checks elsewhere.
	/// </summary>
	public void AssignItems() {
		carBodyTransform = transform.FindChild("car");
		if(!GlobalDefine.IsGalaxyY()) {
			shadowProjector = carBodyTransform.FindChild(nameShadowProjector).gameObject;
			brakeLightL = carBodyTransform.FindChild(nameBrakeLightL).GetComponent<LensFlare>();
			brakeLightR = carBodyTransform.FindChild(nameBrakeLightR).GetComponent<LensFlare>();
			lightSensorRearLL = brakeLightL.GetComponent<LensFlareSensor>();
			lightSensorRearRR = brakeLightR.GetComponent<LensFlareSensor>();
		}
		nitroParticleL = carBodyTransform.FindChild(nameNitroParticleL).gameObject;
		nitroParticleR = carBodyTransform.FindChild(nameNitroParticleR).gameObject;
		carBodyMesh = carBodyTransform.FindChild(nameCarBody);
		carBodyShadow = carBodyTransform.FindChild(nameCarBodyShadow);
		colliderObject = carBodyTransform.FindChild(nameCarCollider).gameObject;
		inputSteer = transform.FindChild("AI Inputs/Steer").GetComponent<XAIInput>();
		
		carAnimation = transform.GetComponent<Animation>();
	}

	/// <summary>
	/// Sets the flare on whichever brake light exists.
	/// </summary>
	public void SetRearFlare(Flare flare){
		if (brakeLightL != null)
			brakeLightL.flare = flare;
		if (brakeLightR != null)
			brakeLightR.flare = flare;
	}

	/// <summary>
	/// AssignItems must come before anything that touches carBodyTransform or the looked-up
	/// children. driftMinSpeed is forced to 70 here, so driftMinSpeedHalf is 35.
	/// </summary>
	void Awake ()
	{
		driftMinSpeed = 70;
		driftMinSpeedHalf = driftMinSpeed / 2.0f;

		AssignItems();

		if(lightSensorRearLL) {
			lightSensorRearLL.maxBrightness = XGameConfigs.instance.flareSceneRearBrightness;
		}
		if(lightSensorRearRR) {
			lightSensorRearRR.maxBrightness = XGameConfigs.instance.flareSceneRearBrightness;
		}

		Transform warningTransform = carBodyTransform.FindChild(nameWarningLights);
		if(warningTransform != null) {
			warningLightsMaterial = warningTransform.GetComponent<MeshRenderer>().material;
			if(warningLightsMaterial != null) {
				// Starts the warning lights in their unlit look, matching the brakes-off offset in
				// ShowBrakeLight.
				warningLightsMaterial.SetTextureOffset("_Illum", new Vector2(0, 0.5f));
			}
		}

		if(shadowProjector)
		shadowProjector.GetComponent<Projector>().farClipPlane = Var.MAX_PROJECT_FAR_PLANE;

		GameHelper.SetActive(nitroParticleL, false);
		GameHelper.SetActive(nitroParticleR, false);

		// Half the mesh's bounding height is taken as the radius; a radius of 0.35 gives a
		// perimeter of about 2.2 m.
		wheelRadiusFront = wheelFL.GetComponent<MeshRenderer>().bounds.extents.y;
		wheelPerimeterFront = wheelRadiusFront * 2 * Mathf.PI;
		wheelRadiusBack = wheelRL.GetComponent<MeshRenderer>().bounds.extents.y;
		wheelPerimeterBack = wheelRadiusBack * 2 * Mathf.PI;

		Transform nameTags = transform.FindChild("rank");

		if(nameTags) {
			carRank = nameTags.gameObject;
		}

		// Only the rear pair is marked as rear wheels, and only they receive skid smoke below.
		suspensionFL.isRearWheel = false;
		suspensionFR.isRearWheel = false;
		suspensionRL.isRearWheel = true;
		suspensionRR.isRearWheel = true;

		// The collider child must share the root's layer so that layer switches for invincibility
		// apply to both.
		colliderObject.layer = gameObject.layer;

		// Extra effects only on phones GlobalDefine calls good; elsewhere trailRendererL stays
		// null and ShowTrailRender returns at once.
		if(GlobalDefine.IsGoodPhone()) {
			GameHelper.CreateGameObject(XGameConfigs.instance.FX_NOS, nitroParticleL.transform, "p");
			GameHelper.CreateGameObject(XGameConfigs.instance.FX_NOS, nitroParticleR.transform, "p");

			GameObject lObj = GameHelper.CreateGameObject(XGameConfigs.instance.trailRendererPrefab, wheelRL, nameTrailRendererL);
			GameObject rObj = GameHelper.CreateGameObject(XGameConfigs.instance.trailRendererPrefab, wheelRR, nameTrailRendererR);
			lObj.transform.localPosition = new Vector3(0.2f, -wheelRadiusBack+0.1f, 0);
			rObj.transform.localPosition = new Vector3(-0.2f, -wheelRadiusBack+0.1f, 0);
			// Reparenting keeps the world position just set under the wheel, but the trails stop
			// inheriting the wheel's spin.
			lObj.transform.parent = carBodyTransform;
			rObj.transform.parent = carBodyTransform;
			trailRendererL = lObj.GetComponent<TrailRenderer>();
			trailRendererR = rObj.GetComponent<TrailRenderer>();
			trailRendererL.time = 1.5f;
			trailRendererR.time = 1.5f;
			
			if(XGameConfigs.instance.FX_SkidSmoke != null) {
				GameObject lSmoke = GameHelper.CreateGameObject(XGameConfigs.instance.FX_SkidSmoke, suspensionRL.transform, "smoke");
				GameObject rSmoke = GameHelper.CreateGameObject(XGameConfigs.instance.FX_SkidSmoke, suspensionRR.transform, "smoke");
				lSmoke.transform.localEulerAngles = new Vector3(0, 93, 0);
				rSmoke.transform.localEulerAngles = new Vector3(0, 93, 0);
				var lParticle = lSmoke.GetComponent<ParticleSystem>();
				var rParticle = rSmoke.GetComponent<ParticleSystem>();
				lParticle.enableEmission = false;
				rParticle.enableEmission = false;
				suspensionRL.skidSmoke = lParticle;
				suspensionRR.skidSmoke = rParticle;
			}

			// Trails stay hidden until SetNitroState shows them for BuyType 2 cars.
			ShowTrailRender(false);
		}
	}

	private Vector3 shadowUpper = new Vector3(0, 0.1f, 0);

	/// <summary>
	/// Runs after Awake, so the wheel radii exist; the wheelbase and base top speed set here are
	/// what Steering and Driving rely on.
	/// </summary>
	void Start ()
	{
		rigidbody.centerOfMass = COM.localPosition;
		
		wheelBase = Vector3.Distance(frontRotateCenter.position, backRotateCenter.position);
		originTopSpeed_ = topSpeedKPH * Kph2Mps;
		
		runningForward = transform.forward;
	}

	private const float INVINCIBLE_TIME = 1f;
	private const float Mps2Kph = 3.6f;
	/// <summary>
	/// Equal to 1 / 3.6, the inverse of Mps2Kph.
	/// </summary>
	private const float Kph2Mps = 0.2777778f;
	private const float MAX_DRIFT_BODY_ANGLE = 25f;
	
	/// <summary>
	/// The G key ends the race for the player's car.
	/// </summary>
	void Update ()
	{
		if(Input.GetKeyUp(KeyCode.G) && isAICar == false) {
			GameOver();
		}

		if(!autoGas) {
			timeTotal = 0.0f;
		}
		else if (!gameOver) {
			timeTotal += Time.deltaTime;

			if(startUp) {
				timeStartUp -= Time.deltaTime;
				if(timeStartUp < 0) {
					startUp = false;
				}
			}
		}

		// Refreshes steerValue and brakeValue once per frame; FixedUpdate uses whatever values
		// were read last.
		UpdateControlValues();

		if(raceType != Var.RACE_TYPE_ELIMINATION) {
			UpdateTimeLabel();
		}
		
		// Degrees of spin = 360 * distance this frame / perimeter. At 30 m/s, a 0.02 s frame and a
		// 2.2 m perimeter, that is about 98°; negative speed spins backward.
		wheelAngle = 360 * (currentSpeed * Time.deltaTime / wheelPerimeterFront);
		wheelFL.Rotate(wheelAngle, 0f, 0f, Space.Self);
		wheelFR.Rotate(wheelAngle, 0f, 0f, Space.Self);
		
		wheelAngle = 360 * (currentSpeed * Time.deltaTime / wheelPerimeterBack);
		wheelRL.Rotate(wheelAngle, 0f, 0f, Space.Self);
		wheelRR.Rotate(wheelAngle, 0f, 0f, Space.Self);

		// Turns the drawn front wheels by the steer angle minus the body's offset from
		// runningForward; in a drift they follow the negated body yaw, a counter-steer.
		tempAngle = steerAngle - carAngle;
	
		if(state == CarState.Drift || state == CarState.DriftOver) {
			tempAngle = -driftCarAngleBody;
		}
				
		Vector3 fl = wheelFL.localEulerAngles;
		Vector3 fr = wheelFR.localEulerAngles;
		wheelFL.localEulerAngles = new Vector3(fl.x, tempAngle - fl.z, fl.z);
		wheelFR.localEulerAngles = new Vector3(fr.x, tempAngle - fr.z, fr.z);

		if (textSpeed != null)
			textSpeed.text = ((int)(currentSpeedKPH * 1.33f)).ToString();
		
		// Brake lights follow the braking flag from UpdateControlValues or the AI.
		ShowBrakeLight(braking);

		// Invincible time
		invincibleTime -= Time.deltaTime;
		if(invincibleTime <= 0) {
			invincibleTime = 0;
			if(gameObject.layer != Var.LAYER_Car) {
				gameObject.layer = Var.LAYER_Car;
				colliderObject.layer = Var.LAYER_Car;

				ShowCar(true);
			}
		} else {
			int idx = (int) (invincibleTime / 0.08f);
			ShowCar(idx % 2 == 1);
		}

		// Tilt of the car from world up in degrees. During a crash the shadow projector is shown
		// only when the tilt is at most 50°; otherwise it is off and CheckException runs.
		tempAngle = Vector3.Angle(transform.up, Vector3.up);
		if(isShowingDestroyEffect) {
			GameHelper.SetActive(shadowProjector, tempAngle > 50f? false : bodyVisible);
		} else {
			CheckException(tempAngle);
			if(shadowProjector != null && shadowProjector.active) {
				GameHelper.SetActive(shadowProjector, false);
			}
		}
	}

	/// <summary>
	/// Runs after physics and animation, so the drift yaw and the shadow placement see the final
	/// pose for the frame.
	/// </summary>
	public void LateUpdate() {
		carBodyTransform.localEulerAngles = new Vector3(0f, driftCarAngleBody, 0f);

		if(carBodyShadow != null && !isShowingDestroyEffect) {
			// Casts 10 units down from 2 above the body onto road layers and puts the shadow 0.1
			// above the hit, hiding it when no road is found.
			if(Physics.Raycast(carBodyTransform.position + shadowCameraUp, -Vector3.up, out hitGround, 10.0f, Var.LAYER_Road_Mask)) {
				if(!carBodyShadow.gameObject.active) {
					GameHelper.SetActive(carBodyShadow, true);
				}
				carBodyShadow.position = hitGround.point + shadowUpper;
			} else {
				if(carBodyShadow.gameObject.active) {
					GameHelper.SetActive(carBodyShadow, false);
				}
			}
		}

		// While the crash animation plays, the car is not allowed to sink below destroyPositionY.
		if (!carAnimation.isPlaying) {
			return;
		}
		tempVector3 = transform.position;
		if(tempVector3.y < destroyPositionY) {
			transform.position = new Vector3(tempVector3.x, destroyPositionY, tempVector3.z);
		}
	}

	/// <summary>
	/// Nitro counts as invincible as well, which decides NPC and car collisions in the car's
	/// favour.
	/// </summary>
	public bool IsInvincible() {
		return nitroing || invincibleTime > 0.0001f;
	}

	public Vector3 RunningForward {
		get {
			return runningForward;
		}
	}
	
	/// <summary>
	/// The speed read here from the Rigidbody feeds Steering, Drift and Driving, and lastAngle is
	/// saved last, so each step compares with the one before.
	/// </summary>
	void FixedUpdate ()
	{
		if(!autoGas){
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}

		float fixedDeltaTime = Time.fixedDeltaTime;
		
		accExtend = 0.0f;
		
		// Magnitude includes vertical velocity, so falling or climbing counts toward speed.
		currentSpeed = rigidbody.velocity.magnitude;
		currentSpeedABS = currentSpeed;
		
		if(state == CarState.Reverse)
			currentSpeed = -currentSpeed;
		
		currentSpeedKPH = currentSpeed * Mps2Kph;
		
		// While coasting in Empty, the push direction simply follows the body.
		if(state == CarState.Empty) {
			runningForward = transform.forward;
		}

		carAngle = CalcCarAngle();
		carAngleABS = Mathf.Abs(carAngle);

		if(!isShowingDestroyEffect)
			Steering(fixedDeltaTime);

		if(!isShowingDestroyEffect)
			Drift(fixedDeltaTime);

		// The player's target is the nearest path node; every other car steers itself through
		// AIUpdateNew.
		if(isAICar == false && roadSystem) {
			currentTargetIndex = roadSystem.GetNearestTargetPathNode(transform.position);
		}
		else { // AI
			AIUpdateNew();
		}
		
		if(!isShowingDestroyEffect)
			Driving(fixedDeltaTime);
		
		if(!gameOver) {
			if(isAICar == false) {		// player
				if(!isShowingDestroyEffect) {
					if(state == CarState.Drift || state == CarState.DriftOver) {
						// Skid volume follows the body yaw, 12.5° giving 0.5. The sound stops only
						// once the yaw is under 10°, so it fades out after a drift rather than
						// cutting off.
						float skidVol = Mathf.Lerp(0, 1, Mathf.Abs(driftCarAngleBody) / MAX_DRIFT_BODY_ANGLE);
						SoundManager.PlaySkidSound(true, skidVol);
					} else if(Mathf.Abs(driftCarAngleBody) < 10) {
						SoundManager.PlaySkidSound(false, 0);
					}

					// Engine pitch rises from 0.8 to 1.5 with the speed fraction; Lerp clamps, so
					// overspeed stays at 1.5.
					SoundManager.AdjustEngineSound(
						Mathf.Lerp(0.8f, 1.5f, currentSpeed / topSpeed));
				}
			}
		}
		
		if(raceType == Var.RACE_TYPE_CIRCLE) {
			CircleNumberCheck();
		}
		
		lastAngle = carAngle;
	}

	/// <summary>
	/// Steers toward the target node shifted sideways by targetOffset, brakes and tries to drift on
	/// sharp turns, applies rubber-band nitro, then hands the steer target to inputSteer for Update
	/// to read.
	/// </summary>
	public void AIUpdateNew() {
		UpdateTargetNode();
		Transform targetTrans = roadSystem.pathNodes[currentTargetIndex].transform;
		Vector3 targetPos = targetTrans.right * targetOffset + targetTrans.position;
		tempQuaternion = Quaternion.FromToRotation(runningForward, targetPos - transform.position);
		tempQuaternion.ToAngleAxis(out tempAngle, out tempVector3);
		float wantAngle = tempVector3.y > 0? tempAngle : -tempAngle;
		// Wraps the angle into -180..180: 270 becomes -90, and -200 becomes 160.
		wantAngle = (wantAngle % 360 + 360) % 360;
		if(wantAngle > 180) {
			wantAngle -= 360;
		}

		// With a limit of 8.5°, a wanted 4° gives steerValue 0.47, and anything past 8.5°
		// saturates at 1.
		float limitAngle = GetLimitedSteerAngle();
		steerValue = Mathf.Abs(wantAngle / limitAngle);
		steerValue = (wantAngle > 0? 1 : -1) * Mathf.Clamp01(steerValue);

		// Past 40°, the AI brakes only above AI_MIN_BRAKE_KPH and requests a drift in the turn's
		// direction, which FingerSwipeDrift accepts only when speed and steering allow.
		if(Mathf.Abs(wantAngle) > 40) {
			inputBrakeL.pressed = currentSpeedKPH > Var.AI_MIN_BRAKE_KPH;
			FingerSwipeDrift(wantAngle > 0? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left);
		} else {
			inputBrakeL.pressed = false;
		}

		if(!gameOver && autoGas && aiNitroingActivated) {
			// Rubber banding, once the race runs. A larger rank number is further back, so an AI
			// behind the player boosts. Two or more places behind, its tank is raised to at least
			// 20% (1.32 s); one place behind, it boosts only with fuel left. It stops boosting once
			// it is ahead or its tank is empty.
			if(!nitroing && currentRank > GameScene.playerRank && (nitroTime > 0f || currentRank > GameScene.playerRank + 1)) {
				if(currentRank > GameScene.playerRank + 1 && nitroTime < nitroMaxTime * 0.2f) {
					nitroTime = nitroMaxTime * 0.2f;
				}
				nitroing = true;
				braking = false;
				inputBrakeL.pressed = false;
				SetNitroState(NosState.Nitroing);
			}
			if(nitroing && (currentRank < GameScene.playerRank || nitroTime <= 0f)) {
				nitroing = false;
				SetNitroState(NosState.None);
			}
		}

		// UpdateControlValues reads inputSteer.inputValue on the next Update.
		inputSteer.pressed = true;
		inputSteer.target = steerValue;

		// Once braking has slowed the AI under 70 KPH, the brake is released.
		if(braking && currentSpeedKPH < 70) {
			inputBrakeL.pressed = false;
		}
	}

	/// <summary>
	/// Unlike Steering, the speed fraction is not clamped, so overspeed samples the curve beyond 1.
	/// </summary>
	public float GetLimitedSteerAngle() {
		return maxSteerAngle * steerLimitCurve.Evaluate(currentSpeedABS / topSpeed);
	}

	/// <summary>
	/// Removes only yaw, keeping the pitch and roll the physics produced.
	/// </summary>
	private void ResetAngularVel() {
		tempVector3 = rigidbody.angularVelocity;
		rigidbody.angularVelocity = new Vector3(tempVector3.x, 0, tempVector3.z);
	}

	public enum NosState
	{
		None,
		Nitroing,
	}
	private NosState nitroState;
	/// <summary>
	/// Returns at once when the state is unchanged; Driving calls this every boosting step, so
	/// sounds and effects start only on a real change. Switching to None commits the tank level to
	/// the gauge and drops any pending drift gain.
	/// </summary>
	public void SetNitroState(NosState state) {
		if(state == nitroState) {
			return;
		}
		nitroState = state;
		switch(nitroState) {
		case NosState.Nitroing:
			if(carData.BuyType == 2) {
				ShowTrailRender(true);
			}
			if(!isAICar) {
				SoundManager.PlaySound(4 + carLevelInt, true);
				Singleton<FXManager>.Instance.ShowSpeedLine(true);
			}
			GameHelper.SetActive(nitroParticleL, true);
			GameHelper.SetActive(nitroParticleR, true);
			break;
		case NosState.None:
			GameHelper.SetActive(nitroParticleL, false);
			GameHelper.SetActive(nitroParticleR, false);
			ShowTrailRender(false);
			if(!isAICar) {
				SoundManager.PlaySound(4 + carLevelInt, false);
				Singleton<FXManager>.Instance.ShowSpeedLine(false);
			}
			nitroPercentShow = nitroPercentX = nitroTime / nitroMaxTime;
			nitroShiftTime = 0.0f;
			nitroPercentTemp = 0;
			break;
		}

		// Only the player's camera reacts to nitro changes.
		if(!isAICar && carCamera != null) {
			carCamera.OnNosStateChanged(state);
		}
	}
	#region UPDATE CONTROL VALUES
	/// <summary>
	/// Other control types leave steerValue and brakeValue as they were. Both brakes count, and the
	/// stronger one sets brakeValue.
	/// </summary>
	void UpdateControlValues()
	{
		switch(GamePreferences.Instance.ControlType)
		{
		case Var.CONTROL_TYPE_BUTTONSTEER:
			steerValue = 0.0f;
			if(isAICar && inputSteer != null) {
				steerValue = inputSteer.inputValue;
			} else {
				if(inputSteerR != null)
					steerValue = inputSteerR.inputValue;
				if(inputSteerL != null)
					steerValue -= inputSteerL.inputValue;
			}

			brakeValue = 0;
			braking = false;
			if(inputBrakeL && inputBrakeL.pressed) {
				braking = true;
				brakeValue = inputBrakeL.inputValue;
			}
			if(inputBrakeR && inputBrakeR.pressed) {
				braking = true;
				brakeValue = Mathf.Max(inputBrakeR.inputValue, brakeValue);
			}
			
			break;
			
		case Var.CONTROL_TYPE_SENSORSTEER:
			steerValue = 0.0f;
			if(isAICar && inputSteer != null) {
				steerValue = inputSteer.inputValue;
			} else {
				// Tilt is scaled by 1.5, so a tilt of 0.67 already gives full steer, and stronger
				// tilt goes past 1.
				steerValue = Input.acceleration.x * 1.5f;
			}
			
			brakeValue = 0;
			braking = false;
			if(inputBrakeL && inputBrakeL.pressed) {
				braking = true;
				brakeValue = inputBrakeL.inputValue;
			}
			if(inputBrakeR && inputBrakeR.pressed) {
				braking = true;
				brakeValue = Mathf.Max(inputBrakeR.inputValue, brakeValue);
			}
			break;
		}
	}
	#endregion

	/// <summary>
	/// Same 10% threshold that ClickNitroButton uses.
	/// </summary>
	public bool CanNitroing() {
		return nitroPercent != null && nitroPercent.percent > 0.1f;
	}

	/// <summary>
	/// Pressing only sets the flag; Driving starts the boost effects on its next step. A second
	/// press stops the boost only when Var.ENABLE_Nitro_Stop is set.
	/// </summary>
	public void ClickNitroButton(bool isLeft) {
		if(gameOver) {
			return;
		}
		if(!nitroing) {
			if(nitroPercent != null && nitroPercent.percent > 0.1f) {
				nitroing = true;
				ShowNitroUIEffect(isLeft);
			}
		} else {
			if(Var.ENABLE_Nitro_Stop) {
				nitroing = false;
				SetNitroState(NosState.None);
			}
		}
	}

	/// <summary>
	/// Flashes the tapped side's sprite at full alpha, then fades it to 0 while scaling it to 2
	/// over 0.15 s.
	/// </summary>
	private void ShowNitroUIEffect(bool isLeft) {
		if(isAICar || nitroEffectL == null || gameOver) {
			return;
		}
		UISprite sprite = isLeft? nitroEffectL : nitroEffectR;
		sprite.alpha = 1;
		sprite.transform.localScale = Vector3.one;
		TweenAlpha.Begin(sprite.gameObject, 0.15f, 0);
		TweenScale.Begin(sprite.gameObject, 0.15f, new Vector3(2, 2, 2));
	}
	/// <summary>
	/// Fraction of speed kept after a wall or NPC hit. Each collision resets it according to how
	/// soon it came after the previous one.
	/// </summary>
	float speedDecreaseRatio = 0.8f;

	/// <summary>
	/// Computes the steer angle for the wheels and turns runningForward and the body's yaw like a
	/// bicycle model. It ends by adding cornering drag to accExtend, which Driving reads later in
	/// the same step.
	/// </summary>
	void Steering(float deltaTime) {
		// Inside this dead zone the car goes straight, and a steer direction of None also ends a
		// drift.
		if(steerValue < 0.00001f && steerValue > -0.00001f) {
			steerDirection = SteerDirection.None;
			steerAngle = 0;
			steering = false;
			ResetAngularVel();
			return;
		}

		steerDirection = steerValue > 0.0f? SteerDirection.Right : SteerDirection.Left;
		steering = true;

		float speed = Mathf.Clamp01(currentSpeedABS / topSpeed);
		tempFloat = steerLimitCurve.Evaluate(speed);
		// The speed fraction passed through Utils.ClampScaleX with bounds 0..1 and 0.15..0.8
		// divides the angle, and the result is also what Update draws on the front wheels.
		speed = Utils.ClampScaleX(speed, 0, 1, 0.15f, 0.8f);
		steerAngle = steerValue * maxSteerAngle * tempFloat / speed;
		// Airborne cars keep the drawn wheel angle but get no yaw.
		if(floating) {
			steerDirection = SteerDirection.None;
			steering = false;
			if(!isShowingDestroyEffect) {
				ResetAngularVel();
			}
			return;
		}

		// Turning radius R = wheelBase / sin(steer). With a 2.5 m wheelbase and 10°, R is 14.4 m;
		// at 30 m/s that is 2.08 rad/s, about 119°/s, or 2.39° in a 0.02 s step.
		tempFloat = wheelBase / Mathf.Sin(steerAngle * Mathf.Deg2Rad);

		steerAngleSpeed = Mathf.Rad2Deg * currentSpeed / tempFloat;
		steerDeltaAngular = steerAngleSpeed * deltaTime;
		if(state == CarState.Run || state == CarState.Empty) {
			Quaternion rot = Quaternion.AngleAxis(steerDeltaAngular, transform.up);
			runningForward = rot * transform.forward;
			
			rigidbody.angularVelocity = new Vector3(0, steerDeltaAngular, 0);
		} else if(state == CarState.Reverse) {
			Quaternion rot = Quaternion.AngleAxis(steerDeltaAngular, transform.up);
			runningForward = rot * transform.forward;
			
			rigidbody.angularVelocity = new Vector3(0, steerDeltaAngular, 0);
		}
		else if(state == CarState.Drift) {
			tempFloat = 1.0f + Mathf.Abs(driftCarAngleBody / driftCarAngleMax);
			// Drift yaw grows with drift time, doubling after 2 s, and driftRatio scales it again:
			// 2.39 * 2 * 1.5 = 7.17° per step.
			tempAngle = 1.0f + Mathf.Clamp01(nitroShiftTime / 2.0f);
			steerDeltaAngular = steerDeltaAngular * tempAngle;
			
			Quaternion rot = Quaternion.AngleAxis(steerDeltaAngular * driftRatio, transform.up);
			runningForward = rot * transform.forward;
			
			rigidbody.angularVelocity = new Vector3(0, driftRatio * steerDeltaAngular, 0);
		}
		
		// Drag = previous acceleration * 0.5 * cos(steer) + 10% of maxAcceleration. With
		// acceleration 10, steer 10° and maxAcceleration 15, that is 4.92 + 1.5 = 6.42 m/s² less
		// thrust.
		accExtend -= acceleration * 0.5f * Mathf.Cos(steerAngle * Mathf.Deg2Rad) + maxAcceleration * 0.1f;
	}
	
	/// <summary>
	/// Picks an acceleration for the state, then applies nitro, refill, airborne and game-over
	/// rules. The new speed is capped and written as horizontal velocity along runningForward,
	/// which can switch the car between Run and Reverse.
	/// </summary>
	void Driving(float deltaTime) {
		if(gearing)
			return;
		
		// With manual gas, any gas input gets the car out of Empty.
		if(!autoGas && inputGas != null && inputGas.inputValue > 0.0001f && state == CarState.Empty) {
			SetState(CarState.Run);
		}
		
		switch(state) {
		case CarState.Empty:
			if(braking) {
				acceleration = -Mathf.Abs(brakeValue * brakeAcceleration);
			} else {
				acceleration = emptyAcceleration;
				// A coasting car under 1 m/s is stopped outright instead of creeping.
				if(currentSpeed < 1 && currentSpeed > -1) {
					acceleration = 0;
					currentSpeed = 0;
				}
			}
			break;

		case CarState.Run:
			if(braking) {
				acceleration = -Mathf.Abs(brakeValue * brakeAcceleration);
			} else {
				// Above the current top speed, for instance right after nitro ends, the car coasts
				// down at emptyAcceleration.
				if(currentSpeed > topSpeed) {
					acceleration = emptyAcceleration;
				} else {
					acceleration = maxAcceleration * torqueCurve.Evaluate(currentSpeed / topSpeed);
				}
				acceleration += accExtend;
				
				if(!autoGas) {
					acceleration *= inputGas == null ? 0 : inputGas.inputValue;
				}
			}
			break;
		case CarState.DriftOver:
			if(braking) {
				acceleration = -Mathf.Abs(brakeValue * brakeAcceleration);
			} else {
				acceleration = maxAcceleration * torqueCurve.Evaluate(currentSpeed / topSpeed);
				acceleration += accExtend;
				// Thrust is scaled by the cosine of the car angle, so at 30° only 86.6% drives the
				// car forward.
				if(acceleration > 0) {
					acceleration *= Mathf.Cos(carAngleABS * Mathf.Deg2Rad);
				}
			}
			break;

		case CarState.Drift:
			if(braking) {
				acceleration = -Mathf.Abs(brakeValue * brakeAcceleration);
			} else {
				acceleration = driftAcceleration;
				if(currentSpeedKPH < driftMinSpeed) {
					acceleration = 0;
				}
			}
			break;

		case CarState.Reverse:
			// Braking in reverse accelerates backward, capped at -10 m/s (36 KPH). Releasing the
			// brake applies forward thrust, which slows the car until speed crosses zero and it
			// returns to Run.
			const float reverseMaxSpeed = -10f;
			if(braking) {
				acceleration = -maxAcceleration * torqueCurve.Evaluate(currentSpeed / topSpeed);
				if(currentSpeed <= reverseMaxSpeed) {
					currentSpeed = reverseMaxSpeed;
					acceleration = 0;
				}
			} else {
				acceleration = maxAcceleration * torqueCurve.Evaluate(currentSpeed / topSpeed);
			}
			acceleration += accExtend;
			
			if(!autoGas) {
				acceleration *= inputGas == null ? 0 : inputGas.inputValue;
			}
			break;
		}

		// Each boosted step burns one fixed step of tank, so a full 6.6 s tank lasts 330 steps at
		// 0.02 s.
		if(nitroing && nitroTime > 0f) {
			acceleration += nitroAcceleration;
			SetNitroState(NosState.Nitroing);

			nitroTime -= Time.fixedDeltaTime;
			if(nitroTime < 0.0f) {
				nitroTime = 0.0f;
				nitroing = false;
				SetNitroState(NosState.None);
			}

			// During a drift the committed fraction drains directly, because the refill below
			// rebuilds nitroTime from the fractions every step.
			if(state == CarState.Drift || state == CarState.DriftOver) {
				if(raceType != Var.RACE_TYPE_NOS) {
					nitroPercentX -= Time.fixedDeltaTime / nitroMaxTime;
				}
			} else {
				nitroPercentShow = nitroPercentX = nitroTime / nitroMaxTime;
			}
			if(!isAICar) {
				// Boosting pulls the player's camera 1.5 units further back with fast damping;
				// plain thrust or drifting uses 0.5 units.
				carCamera.distanceIdeal = carCamera.distanceInit + 1.5f;
				carCamera.distanceDamping = 10.0f;
			}
		} else {
			if(!isAICar) {
				if(acceleration > 0 || state == CarState.Drift) {
					carCamera.distanceIdeal = carCamera.distanceInit + 0.5f;
					carCamera.distanceDamping = 1.0f;
				} else if(acceleration < 0) {
					carCamera.distanceIdeal = carCamera.distanceInit;
					carCamera.distanceDamping = 1.0f;
				} else {
					carCamera.distanceIdeal = carCamera.distanceInit;
				}
			}
		}
		
		// Drift refill: shown = clamp(committed + pending), and the tank is rebuilt from it, so
		// burn and gain during a drift both pass through the fractions.
		if(state == CarState.Drift || state == CarState.DriftOver) {
			nitroShiftTime += Time.fixedDeltaTime;
			nitroPercentTemp = CalcNitroPercent();
			nitroPercentShow = Mathf.Clamp01(nitroPercentX + nitroPercentTemp);
			nitroTime = nitroMaxTime * nitroPercentShow;
		} else if(raceType == Var.RACE_TYPE_NOS) {
			// NOS races refill 2 / 6.6, about 0.303 s of tank per second, so empty to full takes
			// about 21.8 s.
			nitroTime += 2.0f * Time.fixedDeltaTime / nitroMaxTime;
			nitroTime = Mathf.Clamp(nitroTime, 0, nitroMaxTime);
			nitroPercentShow = nitroPercentX = nitroTime / nitroMaxTime;
		}

		if(nitroPercent != null) {
			nitroPercent.percent = nitroPercentShow;
		}

		if(floating)
			acceleration = 0.0f;

		// After the race ends, the car brakes at 20 m/s² down to a stop without reversing.
		if(gameOver) {
			acceleration = -20;
			if(currentSpeed < 0f) {
				currentSpeed = 0f;
				acceleration = 0;
			}
		}
				
		// New speed = speed + a * dt, for example 30 + 10 * 0.02 = 30.2 m/s.
		tempFloat = currentSpeed + acceleration * deltaTime;

		if(tempFloat > topSpeedNitro)
			tempFloat = topSpeedNitro;
		
		if(gameOver && tempFloat < 0.0f)
			tempFloat = 0.0f;
		
		// Crossing zero is what moves the car into Reverse and back into Run.
		if(tempFloat < 0.0f) {
			SetState(CarState.Reverse);
		} else if (tempFloat >= 0 && state == CarState.Reverse) {
			SetState(CarState.Run);
		}
		
		Vector3 vel = runningForward;
		// When coasting, speed comes from the actual body velocity along a flattened direction, so
		// the car can drift with whatever momentum it has.
		if(state == CarState.Empty) {
			vel.y = 0;
			Vector3 cacheVel = rigidbody.velocity;
			if(floating) {
				acceleration = acceleration * 3;
			}
			tempFloat = cacheVel.magnitude + acceleration * deltaTime;
		}
		
		vel.Normalize();
		tempVector3 = vel * tempFloat;

		// Vertical velocity is left to gravity and collisions; only the horizontal part is driven.
		rigidbody.velocity = new Vector3(tempVector3.x, rigidbody.velocity.y, tempVector3.z);
	}

	/// <summary>
	/// Pending gain grows with drift time to the power 1.5. With a 30 m/s start,
	/// driftAccelerationABS 7, a top speed of 83.33 and ratio 1, one second gives 5.1% and two
	/// seconds 14.5%.
	/// </summary>
	float CalcNitroPercent() {
		return Mathf.Pow(nitroShiftTime, 1.5f) * driftStartSpeed / (driftAccelerationABS * originTopSpeed_ * driftNitroRatio);
	}

	/// <summary>
	/// Snapshots the shown fraction into the committed one, so the new drift's gain stacks on top;
	/// a zero steerValue counts as a right drift.
	/// </summary>
	void InitDrift() {
		driftDistance = 0;
		driftDistanceInt = 0;
		nitroShiftTime = 0.0f;
		nitroPercentTemp = 0;
		nitroPercentX = nitroPercentShow;

		driftStartSpeed = currentSpeedABS;
		driftDirection = steerValue < 0.0f ? SteerDirection.Left : SteerDirection.Right;
		driftInMaxAngle = false;
	}

	/// <summary>
	/// Used by swipes and by the AI. It needs active steering, 80 KPH with Awake's value, and a
	/// swipe (including the lower diagonal) on the same side as the steering.
	/// </summary>
	public void FingerSwipeDrift(FingerGestures.SwipeDirection dir) {
		if(steering && currentSpeedKPH >= driftMinSpeed + 10) {
			if((steerDirection == SteerDirection.Left && (dir == FingerGestures.SwipeDirection.Left || dir == FingerGestures.SwipeDirection.LowerLeft))
			   ||(steerDirection == SteerDirection.Right && (dir == FingerGestures.SwipeDirection.Right || dir == FingerGestures.SwipeDirection.LowerRight))) {
				SetState(CarState.Drift);
			}
		}
	}

	/// <summary>
	/// In Run the body leans toward five times steerValue in degrees, and the player starts a drift
	/// by braking while steering. In Drift the body yaw grows until the drift ends. In DriftOver
	/// the car either redrifts, returns to Run, or yaws back toward runningForward.
	/// </summary>
	void Drift(float deltaTime) {
		if(state == CarState.Run) {
			driftCarAngleBody = Mathf.Lerp(driftCarAngleBody, steerValue * 5, deltaTime * 1.5f);

			if(steering) {
				if(inputBrakeL && inputBrakeL.pressed || inputBrakeR && inputBrakeR.pressed) {
					if(isAICar == false && currentSpeedKPH >= driftMinSpeed + 10) {
						SetState(CarState.Drift);
					}
				}
			}
		} else if(state == CarState.Drift) {
			tempFloat = Mathf.Clamp01(carAngleABS / driftCarAngleMax);
			float angSpeed = driftAngularSpeedCurve.Evaluate(tempFloat) * driftAngularSpeed;
			// At a curve value of 1, 120°/s * 0.02 * 0.3 adds 0.72° per step, reaching the 25°
			// clamp in about 35 steps.
			tempAngle = angSpeed * deltaTime * 0.3f;
			driftDistance += currentSpeedABS * deltaTime;
			driftDistanceInt = (int)driftDistance;
			if(driftDirection == SteerDirection.Left) {
				tempAngle = -tempAngle;
			}
			
			driftCarAngleBody += tempAngle;
			if(Mathf.Abs(driftCarAngleBody) > MAX_DRIFT_BODY_ANGLE) {
				driftCarAngleBody = driftCarAngleBody > 0? MAX_DRIFT_BODY_ANGLE : -MAX_DRIFT_BODY_ANGLE;
			}
			driftInMaxAngle = driftInMaxAngle || tempFloat > 0.6f;
			
			if(Mathf.Abs(driftCarAngleBody) < 0.001) {
				SetState(CarState.Run);
			}
			// Releasing or reversing the steering, or slowing below 35 KPH, ends the drift.
			if(steerDirection != driftDirection || currentSpeedKPH < driftMinSpeedHalf) {
				SetState(CarState.Run);
			}
		} else if(state == CarState.DriftOver) {
			if(carAngleABS > driftCarAngleMax * redriftAnglePercent) {
				if((driftDirection == SteerDirection.Left && steerValue < -0.01f)
				   || (driftDirection == SteerDirection.Right && steerValue > 0.01f)) {
					SetState(CarState.Drift);
					return;
				}
			}
			// Any change in the car angle since the last step, as judged by
			// XUtils.Tools.FloatFlagEqual, returns the car to Run.
			if(!XUtils.Tools.FloatFlagEqual(carAngle, lastAngle)) {
				SetState(CarState.Run);
				return;
			}
			
			float carAngularSpeed = driftOverAngularSpeed * deltaTime;
			// The yaw is applied against the angle's sign, so the body turns back toward
			// runningForward.
			if(carAngle > 0)
				carAngularSpeed = -carAngularSpeed;
			rigidbody.angularVelocity = Vector3.up * carAngularSpeed;
		} else if(state == CarState.Reverse) {
			driftCarAngleBody = Mathf.Lerp(driftCarAngleBody, steerValue * 5, deltaTime);
		}
	}
	
	/// <summary>
	/// Jumps to the nearest node and then lets UpdateTargetNode advance past it if it is already
	/// close.
	/// </summary>
	public void ResetTargetNode() {
		currentTargetIndex = roadSystem.GetNearestTargetPathNode(transform.position);
		wantSteerAngleABS = 0;
		UpdateTargetNode();
	}
	
	/// <summary>
	/// Moves to the next node once within 30 m (the squared distance compares with 900). It
	/// re-picks the nearest node if the target lies over 130° off the nose, or over 140 m away
	/// while wantSteerAngleABS exceeds 20.
	/// </summary>
	void UpdateTargetNode() {
		XRoadPathNode rpn = roadSystem.pathNodes[currentTargetIndex];
		Transform rpnTrans = rpn.transform;
		
		tempVector3 = rpnTrans.right * targetOffset + rpnTrans.position;
		tempFloat = (tempVector3 - transform.position).sqrMagnitude;
		tempAngle = Vector3.Angle(transform.forward, tempVector3 - transform.position);
		
		if (tempFloat < 30 * 30) {
			currentTargetIndex = roadSystem.GetNextIndex(currentTargetIndex);
		}
		
		if((tempFloat > 140 * 140 && wantSteerAngleABS > 20) || tempAngle > 130) {
			currentTargetIndex = roadSystem.GetNearestTargetPathNode(transform.position);
		}
	}
	
	/// <summary>
	/// Leaving for Empty, Run, Reverse or GameOver commits the pending drift gain: committed 0.4
	/// plus pending 0.3 gives 0.7, clamped to 1. Entering Drift starts a fresh drift through
	/// InitDrift.
	/// </summary>
	public void SetState(CarState st)
	{
		if(state == st)
			return;
		if(OnStateChanged != null)
			OnStateChanged(st);

		state = st;
		switch(state)
		{
		case CarState.Empty:
			nitroShiftTime = 0.0f;
			driftDistance = 0;
			driftDistanceInt = 0;
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
	
			if(nitroPercentTemp != 0) {
				nitroPercentX = Mathf.Clamp01(nitroPercentTemp + nitroPercentX);
				nitroPercentTemp = 0;
			}
			nitroPercentShow = nitroPercentX;
			break;
		case CarState.Run:
			// Reports the distance of the player's finished drift to task 7 before it is cleared.
			if(!isAICar)
				ItemManager.Instance.UpdateTask(Var.TASK_DRIFT, driftDistanceInt);
			nitroShiftTime = 0.0f;
			driftDistance = 0;
			driftDistanceInt = 0;
			
			if(nitroPercentTemp != 0) {
				nitroPercentX = Mathf.Clamp01(nitroPercentTemp + nitroPercentX);
				nitroPercentTemp = 0;
			}
			nitroPercentShow = nitroPercentX;
			break;
		// The player's drift distance is also reported when a drift flips into reverse.
		case CarState.Reverse:
			if(!isAICar)
				ItemManager.Instance.UpdateTask(Var.TASK_DRIFT, driftDistanceInt);
			nitroShiftTime = 0.0f;
			driftDistance = 0;
			driftDistanceInt = 0;

			if(nitroPercentTemp != 0) {
				nitroPercentX = Mathf.Clamp01(nitroPercentTemp + nitroPercentX);
				nitroPercentTemp = 0;
			}
			nitroPercentShow = nitroPercentX;
			break;
		case CarState.Drift:
			InitDrift();
			break;

		// Stops the body and zeroes both speeds, so the next step starts from rest.
		case CarState.GameOver:
			nitroShiftTime = 0;
			driftDistance = 0;
			driftDistanceInt = 0;

			if(nitroPercentTemp != 0) {
				nitroPercentX = Mathf.Clamp01(nitroPercentTemp + nitroPercentX);
				nitroPercentTemp = 0;
			}
			nitroPercentShow = nitroPercentX;

			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			currentSpeedABS = currentSpeed = 0;
			break;
		}
	}
	
	#endregion
	/// <summary>
	/// Drops the player's held steer values so the car does not keep turning into the wall after
	/// being redirected.
	/// </summary>
	private void ClearSteerValueOnly() {
		if(inputSteerL != null) {
			inputSteerL.ClearValueOnly();
		}
		if(inputSteerR != null) {
			inputSteerR.ClearValueOnly();
		}
	}

	/// <summary>
	/// Handles the first contact by layer. Road landings flatten the heading. Walls and NPCs slow,
	/// redirect or crash the car. Faster player cars flip slower rivals, and other obstacles
	/// deflect it along their surface.
	/// </summary>
	void OnCollisionEnter(Collision co) {
		if(gameOver)
			return;

		Singleton<FXManager>.Instance.CollisionSpark(co, currentSpeedKPH);

		if(co.gameObject.layer == Var.LAYER_Road) {
			// Landing on the road removes the vertical part of the heading and keeps the current
			// speed horizontal.
			runningForward = new Vector3(runningForward.x, 0f, runningForward.z);
			runningForward.Normalize();
			tempVector3 = runningForward * currentSpeed;
			rigidbody.velocity = new Vector3(tempVector3.x, rigidbody.velocity.y, tempVector3.z);
			return;
		} else if(co.gameObject.layer == Var.LAYER_RoadSide) {
			// A hit more than 0.05 s after the last one keeps 70% of speed; a quick repeat keeps
			// 80%.
			if(Time.realtimeSinceStartup - lastCollisionTime > 0.05f) {
				speedDecreaseRatio = 0.7f;
			} else {
				speedDecreaseRatio = 0.8f;
			}
			lastCollisionTime = Time.realtimeSinceStartup;

			Vector3 dir = -co.contacts[0].normal;
			Transform transf = carBodyTransform;
			tempAngle = Vector3.Angle(dir, transf.forward);
			tempVector3 = transform.InverseTransformPoint(co.contacts[0].point);
			// A head-on wall hit within 35° crashes the player: a full flip above 135 KPH, a
			// lighter flip above 50 KPH, otherwise only a sound. AI cars pass through without
			// effect, because the crash method ignores them.
			if(Mathf.Abs(tempAngle) < 35) {
				if(Mathf.Abs(currentSpeedKPH) > 135) {
					ShowPlayerSelfDestroyScene(tempVector3.x < 0? Var.CAR_ANIMATION_FLIP_LEFT_OVER : Var.CAR_ANIMATION_FLIP_RIGHT_OVER);
				} else if(Mathf.Abs(currentSpeedKPH) > 50) {
					ShowPlayerSelfDestroyScene(tempVector3.x < 0? Var.CAR_ANIMATION_FLIP_LEFT : Var.CAR_ANIMATION_FLIP_RIGHT);
				} else {
					if(!isAICar) {
						SoundManager.PlaySound(3, true);
					}
				}
			} else if(Mathf.Abs(tempAngle) > 80) {
				if(!isAICar) {
					SoundManager.PlaySound(3, true); // wall
				}
				// Beyond 90° the heading is kept; otherwise it turns 5° away from the side of
				// contact (a left-side contact gives +5°), and the car continues at the reduced
				// speed in Run.
				transform.forward = Mathf.Abs(tempAngle) > 90f? transf.forward : Quaternion.AngleAxis(tempVector3.x < 0? 5 : -5, transf.up) * transf.forward;
				runningForward = transform.forward;
				driftCarAngleBody = 0;
				ClearSteerValueOnly();
				SetState(CarState.Run);
				rigidbody.velocity = runningForward * currentSpeed * speedDecreaseRatio;
			} else {
				if(!isAICar) {
					SoundManager.PlaySound(3, true); // wall
				}
				transform.forward = Mathf.Abs(tempAngle) > 90f? transf.forward : Quaternion.AngleAxis(tempVector3.x < 0? 5 : -5, transf.up) * transf.forward;
				runningForward = transform.forward;
				driftCarAngleBody = 0;
				ClearSteerValueOnly();
				SetState(CarState.Run);
				rigidbody.velocity = runningForward * currentSpeed * speedDecreaseRatio;
			}
			rigidbody.angularVelocity = Vector3.zero;
		} else if (co.gameObject.layer == Var.LAYER_CarNPC) {
			if(Time.realtimeSinceStartup - lastCollisionTime > 0.05f) {
				speedDecreaseRatio = 0.8f;
			} else {
				speedDecreaseRatio = 0.9f;
			}
			lastCollisionTime = Time.realtimeSinceStartup;

			XCarNPC npc = co.gameObject.GetComponent<XCarNPC>();
			
			Vector3 dir = -co.contacts[0].normal;
			Transform transf = carBodyTransform;
			tempAngle = Vector3.Angle(dir, transf.forward);
			
			float npcAngle = Vector3.Angle(carBodyTransform.forward, npc.transform.forward);
			
			bool hitEnemy = false;
			if(!npc.isStopped && !IsInvincible()) {
				// A traffic hit crashes the car only if the NPC is moving, the car is not
				// invincible, and the hit is head-on against an oncoming NPC or the NPC is a Trunk
				// type.
				if ((Mathf.Abs(tempAngle) < 35 && Mathf.Abs(npcAngle) > 90) || npc.npcType == NPCType.Trunk) {
					tempVector3 = transform.InverseTransformPoint(co.contacts[0].point);
					if(Mathf.Abs(currentSpeedKPH) > 135) {
						ShowPlayerSelfDestroyScene(tempVector3.x < 0? Var.CAR_ANIMATION_FLIP_LEFT_OVER : Var.CAR_ANIMATION_FLIP_RIGHT_OVER);
					} else if(Mathf.Abs(currentSpeedKPH) > 50) {
						ShowPlayerSelfDestroyScene(tempVector3.x < 0? Var.CAR_ANIMATION_FLIP_LEFT : Var.CAR_ANIMATION_FLIP_RIGHT);
					} else {
						if(!isAICar) {
							SoundManager.PlaySound(3, true);
						}
					}
					hitEnemy = true;
				}
			}
			if(!hitEnemy) {
				if(!isAICar) {
					SoundManager.PlaySound(3, true); // wall
				}
				
				transform.forward = transf.forward;
				runningForward = transform.forward;
				driftCarAngleBody = 0;
				ClearSteerValueOnly();
				SetState(CarState.Run);
				// A glancing NPC hit pushes the car along the contact normal with a force scaled
				// by the speed fraction, then keeps 80–90% of speed.
				rigidbody.AddForceAtPosition(co.contacts[0].normal * 100000 * currentSpeedABS / topSpeed, transform.position);
				rigidbody.velocity = runningForward * currentSpeed * speedDecreaseRatio;
			}

			rigidbody.angularVelocity = Vector3.zero;
			
			// The NPC is stopped after any hit, so later contacts with it can no longer crash the
			// car.
			if(npc) {
				npc.isStopped = true;
			}
		} else if(co.gameObject.layer == Var.LAYER_Car) {
			// currentSpeedABS is in m/s, so this needs over 50 m/s (180 KPH). Only the player's
			// car flips rivals.
			if(!gameOver && isAICar == false && currentSpeedABS > 50) {
				XCarController otherCar = co.gameObject.GetComponent<XCarController>();
				
				if(IsInvincible() || otherCar.currentSpeedABS < currentSpeedABS) {
					tempVector3 = otherCar.transform.InverseTransformPoint(co.contacts[0].point);
					// At a player speed of 60, a rival at 48 (57.6 < 60) gets the full flip and
					// one at 52 (57.2 < 60) the light flip; both award a quarter tank. Anything
					// faster only plays a sound.
					if(otherCar.currentSpeedABS * 1.2f < currentSpeedABS) {
						AddNitroTime(nitroMaxTime * 0.25f);
						otherCar.ShowPlayerOtherDestroyScene(tempVector3.x > 0? Var.CAR_ANIMATION_FLIP_RIGHT_OVER : Var.CAR_ANIMATION_FLIP_LEFT_OVER);
					} else if(otherCar.currentSpeedABS * 1.1f < currentSpeedABS) {
						AddNitroTime(nitroMaxTime * 0.25f);
						otherCar.ShowPlayerOtherDestroyScene(tempVector3.x > 0? Var.CAR_ANIMATION_FLIP_RIGHT : Var.CAR_ANIMATION_FLIP_LEFT);
					} else {
						if(!isAICar) {
							SoundManager.PlaySound(3, true);
						}
					}
				} else {
					if(!isAICar) {
						SoundManager.PlaySound(2, true);
					}
				}
			}
		} else {
			Vector3 dir = -co.contacts[0].normal;
			tempAngle = Vector3.Angle(dir, transform.forward);
			// When the obstacle faces more than 65° off the nose, the car turns onto whichever
			// tangent of the surface is closer to its heading and slides along it.
			if(tempAngle > 65) {
				Vector3 tangent = Vector3.Cross(dir, Vector3.up);
				float angle1 = Vector3.Angle(tangent, transform.forward);
				float angle2 = Vector3.Angle(-tangent, transform.forward);
				transform.forward = angle1 < angle2? tangent : -tangent;
				runningForward = transform.forward;
				
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.velocity = runningForward * currentSpeed * speedDecreaseRatio;
			} else {
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.velocity = runningForward * currentSpeed * speedDecreaseRatio;
			}
			if(!isAICar) {
				SoundManager.PlaySound(9, true); // traffic cone
			}
		}
	}

	/// <summary>
	/// Repeats the wall response for as long as contact lasts and counts stalls so stuck AI cars
	/// get reset.
	/// </summary>
	void OnCollisionStay(Collision co) {
		if(isShowingDestroyEffect || gameOver) {
			return;
		}

		if (co.gameObject.layer == Var.LAYER_Car || co.gameObject.layer == Var.LAYER_Road) {
			blockCount = 0;
		}
		if(co.gameObject.layer == Var.LAYER_RoadSide) {
			// Since this fires every step, repeated contact within 0.05 s keeps 99% of speed
			// instead of grinding the car to a halt.
			if(Time.realtimeSinceStartup - lastCollisionTime > 0.05f) {
				speedDecreaseRatio = 0.8f;
			} else {
				speedDecreaseRatio = 0.99f;
			}
			lastCollisionTime = Time.realtimeSinceStartup;

			Vector3 dir = -co.contacts[0].normal;
			Transform transf = carBodyTransform;
			tempAngle = Vector3.Angle(dir, transf.forward);
			tempVector3 = transform.InverseTransformPoint(co.contacts[0].point);
			if(Mathf.Abs(tempAngle) < 35) {
				if(Mathf.Abs(currentSpeedKPH) > 135) {
					ShowPlayerSelfDestroyScene(tempVector3.x < 0? Var.CAR_ANIMATION_FLIP_LEFT_OVER : Var.CAR_ANIMATION_FLIP_RIGHT_OVER);
				} else if(Mathf.Abs(currentSpeedKPH) > 50) {
					ShowPlayerSelfDestroyScene(tempVector3.x < 0? Var.CAR_ANIMATION_FLIP_LEFT : Var.CAR_ANIMATION_FLIP_RIGHT);
				} else {
					if(!isAICar) {
						SoundManager.PlaySound(3, true);
					}
				}
			} else if(Mathf.Abs(tempAngle) > 80) {
				if(!isAICar) {
					SoundManager.PlaySound(3, true); // wall
				}
				transform.forward = Mathf.Abs(tempAngle) > 90f? transf.forward : Quaternion.AngleAxis(tempVector3.x < 0? 5 : -5, transf.up) * transf.forward;
				runningForward = transform.forward;
				driftCarAngleBody = 0;
				ClearSteerValueOnly();
				SetState(CarState.Run);
				rigidbody.velocity = runningForward * currentSpeed * speedDecreaseRatio;
			} else {
				if(!isAICar) {
					SoundManager.PlaySound(3, true); // wall
				}
				transform.forward = Mathf.Abs(tempAngle) > 90f? transf.forward : Quaternion.AngleAxis(tempVector3.x < 0? 5 : -5, transf.up) * transf.forward;
				runningForward = transform.forward;
				driftCarAngleBody = 0;
				ClearSteerValueOnly();
				SetState(CarState.Run);
			}
		} 

		// A Car or Road contact clears the count before this test, so it can reach 8 only through
		// successive slow contacts (under 3 m/s relative) on other layers.
		if(co.relativeVelocity.sqrMagnitude < 3 * 3) {
			blockCount += 1;
		} else {
			blockCount = 0;
		}

		if(blockCount >= 8 && isAICar) {
			blockCount = 0;
			ResetCar();
		}
	}

	/// <summary>
	/// World yaw in degrees from the car toward the node after the current target.
	/// </summary>
	public float GetDirection() {
		Vector3 next = roadSystem.pathNodes[roadSystem.GetNextIndex(currentTargetIndex)].transform.position;
		return Quaternion.LookRotation(next - transform.position).eulerAngles.y;
	}

	/// <summary>
	/// Tracks airtime, resets cars airborne too long, cancels nitro when airborne past 60°, and
	/// crashes the player or resets an AI car past 75° of tilt. The tilt tests read the field
	/// tempAngle, which Update set to this same tilt just before the call.
	/// </summary>
	private void CheckException(float upperAngle) {
		if(!suspensionFL.isTouchGround && 
		   !suspensionFR.isTouchGround && 
		   !suspensionRL.isTouchGround && 
		   !suspensionRR.isTouchGround) {
			if(floating) {
				tempFloat = Time.time - floatStartTime;
				if(tempFloat > maxFloatTime) {
					ResetCar();
					return;
				}
			}else {
				floating = true;
				floatStartTime = Time.time;
				// Taking off forces Run, which ends any drift.
				SetState(CarState.Run);
			}
		} else {
			if(floating) {
				floating = false;
			}
		}

		if(tempAngle > 60f && floating) {
			nitroing = false;
			SetNitroState(NosState.None);
		}

		if(tempAngle > 75f && !gameOver) {
			if(isAICar) {
				ResetCar();
			} else {
				ShowPlayerSelfDestroyScene(-1);
			}
			return;
		}

		if(floating) {
			tempVector3 = transform.localEulerAngles;
			// Euler x in 4..180 means nose-down pitch, so airborne cars dive at most 4°; nose-up
			// values above 180 are left alone.
			if(tempVector3.x < 180f && tempVector3.x > 4f) {
				tempVector3.x = 4f;
			}
			transform.localEulerAngles = tempVector3;
		}
	}

	/// <summary>
	/// True when the next node lies more than 150° from the running direction.
	/// </summary>
	public bool CheckReverse() {
		if(isShowingDestroyEffect) {
			return false;
		}
		Transform t = roadSystem.pathNodes[roadSystem.GetNextIndex(currentTargetIndex)].transform;
		Vector3 delt = t.position - transform.position;
		tempAngle = Vector3.Angle(runningForward, delt);
		if(tempAngle > 150f) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Rank distance = the node's stored distance to the end (the reverse value on anticlockwise
	/// tracks) plus the straight distance to that node; it is 0 without a target.
	/// </summary>
	public void GetPlayerRankInfo(PlayerRankInfo info) {
		info.currentRound = currentRoundNumber;
		info.playerId = playerId;
		info.checkPointCount = checkPointCount;
		if(currentTargetIndex < 0) {
			info.dis = 0;
			return;
		}
		XRoadPathNode pathNode = roadSystem.pathNodes[currentTargetIndex];
		tempFloat = roadSystem.antiClockwise? pathNode.disToEndR : pathNode.disToEnd;
		info.dis = tempFloat + Vector3.Distance(transform.position, pathNode.transform.position);
	}

	public void UpdateRank(int rank) {
		currentRank = rank;
		if(textCurrentRank != null) {
			textCurrentRank.text = string.Empty + rank;
		}
	}

	/// <summary>
	/// Also clears isShowingDestroyEffect and turns nitro off through SetNitroState, so its effects
	/// and sounds stop.
	/// </summary>
	private void ResetInput() {
		isShowingDestroyEffect = false;
		if(inputSteerL != null) {
			inputSteerL.ClearValue();
		}
		if(inputSteerR != null) {
			inputSteerR.ClearValue();
		}
		if(inputBrakeL != null) {
			inputBrakeL.ClearValue();
		}
		if(inputBrakeR != null) {
			inputBrakeR.ClearValue();
		}
		if(nitroEffectL != null) {
			nitroEffectL.alpha = 0;
		}
		if(nitroEffectR != null) {
			nitroEffectR.alpha = 0;
		}
		gearing = false;
		braking = false;
		nitroing = false;
		SetNitroState(NosState.None);
	}
	
	/// <summary>
	/// Does nothing without a road system or during a crash, which is why the crash coroutine
	/// clears the crash flag before calling it. Restores time scale, places the car on the road,
	/// and gives it one second of invincibility on LAYER_CarDamage.
	/// </summary>
	public void ResetCar()
	{
		if(roadSystem == null || isShowingDestroyEffect) {
			return;
		}

		Time.timeScale = 1;

		GameHelper.SetActive(shadowProjector, false);
		ResetInput();

		driftCarAngleBody = 0;
		floating = false;
		
		roadSystem.SetResetPositionNew(this);		
		
		transform.up = Vector3.up;
		// LookAt may pitch the car toward a higher node, so runningForward is flattened to
		// horizontal afterwards.
		transform.LookAt(roadSystem.pathNodes[roadSystem.GetNextIndex(currentTargetIndex)].transform.position);
	
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.drag = 0;
		rigidbody.angularDrag = 0;
		rigidbody.position = transform.position;
		rigidbody.rotation = transform.rotation;
		
		invincibleTime = INVINCIBLE_TIME;
		gameObject.layer = Var.LAYER_CarDamage;
		colliderObject.layer = Var.LAYER_CarDamage;
		
		runningForward = new Vector3(transform.forward.x, 0, transform.forward.z);
		runningForward.Normalize();
		Debug.Log("reset car 2");
		if(!isAICar && carCamera != null) {
			carCamera.ResetInitDistance();
		}

		if(!isAICar) {
			SetStartUp(true);
		}

		SetState(CarState.Run);
	}

	/// <summary>
	/// The left light's active state stands for both lights, so the right one is assumed to exist
	/// whenever the left does.
	/// </summary>
	private void ShowBrakeLight(bool visible) {
		if(brakeLightL == null) {
			return;
		}
		if(brakeLightL.gameObject.active == visible) {
			return;
		}
		if(warningLightsMaterial != null) {
			warningLightsMaterial.SetTextureOffset("_Illum", new Vector2(0, visible? 0 : 0.5f));
		}
		GameHelper.SetActive(brakeLightL.gameObject, visible);
		GameHelper.SetActive(brakeLightR.gameObject, visible);
	}

	/// <summary>
	/// Showing needs the tail-render effect to be enabled; hiding always applies.
	/// </summary>
	private void ShowTrailRender(bool visible) {
		if(trailRendererL == null) {
			return;
		}
		if(visible) {
			if(!trailRendererL.gameObject.active && GlobalDefine.GetEffectEnable(GlobalDefine.EFFECT_CarTailRender)) {
				trailRendererL.time = 1.5f;
				trailRendererR.time = 1.5f;
				GameHelper.SetActive(trailRendererL.gameObject, true);
				GameHelper.SetActive(trailRendererR.gameObject, true);
			}
		} else {
			GameHelper.SetActive(trailRendererL.gameObject, false);
			GameHelper.SetActive(trailRendererR.gameObject, false);
		}
	}

	public void Elimination() {
		GameOver();
	}

	public bool IsGameOver() {
		return gameOver;
	}

	/// <summary>
	/// Runs once; it freezes the race time into timeGameTime and opens the game-over UI for the
	/// player.
	/// </summary>
	private void GameOver() {
		if (gameOver)
			return;

		gameOver							= true;

		timeGameTime = timeTotal;

		if(isAICar == false) {
			Singleton<UIStateManager>.Instance.RunFunction("GameOver", -1);
		}
	}

	/// <summary>
	/// Records each checkpoint node the current target passes, once per lap, for the finish-line
	/// count.
	/// </summary>
	private void CircleNumberCheck() {
		int targetIndex = currentTargetIndex;
		if(targetIndex == -1) {
			return;
		}
		XRoadPathNode pathNode = roadSystem.pathNodes[targetIndex];
		if (pathNode.isCheckPoint) {
			Vector3 checkPointPos = pathNode.transform.position;
			for (int i=0; i<CheckPoints.Count; ++i) {
				if(checkPointPos == CheckPoints[i])
					return;
			}

			CheckPoints.Add(checkPointPos);
			checkPointCount = CheckPoints.Count;
		}
	}

	/// <summary>
	/// With 5 s left, adding 1.65 s gives 6.65, clamped to 6.6 (100%). It overwrites the committed
	/// and shown fractions; during a drift, Driving rebuilds the shown value from them on the next
	/// step.
	/// </summary>
	private void AddNitroTime(float time) {
		nitroTime += time;
		nitroTime = Mathf.Clamp(nitroTime, 0, nitroMaxTime);
		nitroPercentShow = nitroPercentX = nitroTime / nitroMaxTime;
	}

	/// <summary>
	/// NOS pickups add a tank share and respawn later. Tutorial triggers advance the player's
	/// tutorial once. The finish line ends the race, or in circle races ends a lap once enough
	/// checkpoints were passed.
	/// </summary>
	void OnTriggerEnter(Collider Trigger)
	{
		Debug.Log("on trigger enter: " + Trigger.gameObject.name + "  " + Trigger.gameObject.layer + "  " + transform.name);
		int layer = Trigger.gameObject.layer;
		if (layer == Var.LAYER_NOSEffect ) {
			string nosName = Trigger.gameObject.name;
			// "NOSYellow" gives 40% of the tank (2.64 s); any other pickup gives 25% (1.65 s).
			if(Utils.isNull(nosName) == false && nosName.Equals("NOSYellow")) {
				AddNitroTime(nitroMaxTime * 0.4f);
			} else {
				AddNitroTime(nitroMaxTime * 0.25f);
			}

			Singleton<FXManager>.Instance.NOSGet(Trigger.gameObject.transform.position, Trigger.gameObject.name);
			// The respawn coroutine runs on UIEventManager rather than on this car.
			Singleton<UIEventManager>.Instance.StartCoroutine(ShowNOSLater(Trigger.gameObject));
		} else if (!isAICar && layer == Var.LAYER_Tutorial) {
			string triggerName = Trigger.gameObject.name;
			if(GamePreferences.Instance.TutorialGame0) {
				if(triggerName.Equals("Tutorial0Setting")) {
					GamePreferences.TutorialStep = Var.TUTORIAL_0Settings;
					Singleton<UIStateManager>.Instance.RunFunction("Tutorial", -1);
				}
				else if(triggerName.Equals("Tutorial0Steer0")) {
					GamePreferences.TutorialStep = Var.TUTORIAL_0Steer0;
					Singleton<UIStateManager>.Instance.RunFunction("Tutorial", -1);
				} else if(triggerName.Equals("Tutorial0Steer1")) {
					GamePreferences.TutorialStep = Var.TUTORIAL_0Steer1;
					Singleton<UIStateManager>.Instance.RunFunction("Tutorial", -1);
				} else if(triggerName.Equals("Tutorial0Nitro0")) {
					GamePreferences.TutorialStep = Var.TUTORIAL_0Nitro0;
					Singleton<UIStateManager>.Instance.RunFunction("Tutorial", -1);
				}
			} else if(GamePreferences.Instance.TutorialGame1) {
				if(triggerName.Equals("Tutorial1Drift0")) {
					GamePreferences.TutorialStep = Var.TUTORIAL_1Drift0;
					Singleton<UIStateManager>.Instance.RunFunction("Tutorial", -1);
				} else if(triggerName.Equals("Tutorial1Drift1")) {
					GamePreferences.TutorialStep = Var.TUTORIAL_1Drift1;
					Singleton<UIStateManager>.Instance.RunFunction("Tutorial", -1);
				} else if(triggerName.Equals("Tutorial1Drift2")) {
					GamePreferences.TutorialStep = Var.TUTORIAL_1Drift2;
					Singleton<UIStateManager>.Instance.RunFunction("Tutorial", -1);
				}
			}
			GameHelper.SetActive(Trigger.gameObject, false);
		} else if(layer == Var.LAYER_FinishLine) {
			// A lap counts only with at least minCheckPoints distinct checkpoints; the race ends
			// once laps reach GameScene.totalRoundNumber.
			if(raceType == Var.RACE_TYPE_CIRCLE) {
				if(CheckPoints.Count >= roadSystem.minCheckPoints) {
					currentRoundNumber++;
					CheckPoints.Clear();
					if(currentRoundNumber >= GameScene.totalRoundNumber) {
						Debug.Log(gameObject.name + "game completed  " + currentRoundNumber);
						GameOver();
						return;
					}
				}
			} else {
				GameOver();
			}
		}
	}

	/// <summary>
	/// WaitForSeconds runs on scaled time, so slow motion from a crash delays the respawn.
	/// </summary>
	IEnumerator ShowNOSLater(GameObject nosGameObject) {
		GameHelper.SetActive(nosGameObject, false);
		NOSTimer timer = nosGameObject.GetComponent<NOSTimer>();
		timer.timeDelay = Var.NOS_TIME_DELAY;
		yield return new WaitForSeconds(Var.NOS_TIME_DELAY);
		GameHelper.SetActive(nosGameObject, true);
	}

	/// <summary>
	/// Index into roadSystem.pathNodes; -1 makes the rank and checkpoint code skip the car.
	/// </summary>
	public int currentTargetIndex;
	/// <summary>
	/// Sideways offset along the node's right axis that AI cars aim at, and at which nodes count as
	/// reached.
	/// </summary>
	public float targetOffset;
	float wantSteerAngleABS;
	/// <summary>
	/// Passing true starts a countdown of 1 s for AI or 2 s for the player. Passing false ends the
	/// race for this car and stops its nitro sound.
	/// </summary>
	public void SetStartUp(bool startUp) {
		this.startUp = startUp;

		if(startUp) {
			if(isAICar) {
				timeStartUp = 1;
			} else {
				timeStartUp = 2;
			}
		} else {
			gameOver = true;
			SoundManager.PlaySound(4 + carLevelInt, false);
		}
		if(!isAICar) {
			SoundManager.PlayEngineSound(startUp);
		}
	}

	/// <summary>
	/// Player-only and once per crash; it counts the crash for tasks and achievements before the
	/// crash scene plays.
	/// </summary>
	void ShowPlayerSelfDestroyScene(int type) {
		if(isAICar || isShowingDestroyEffect || gameOver) {
			return;
		}
		isShowingDestroyEffect = true;
		ItemManager.Instance.UpdateTask(Var.TASK_CRASH, 1);
		ItemManager.Instance.UpdateTask(Var.TASK_NO_CRASH, 1);
		GamePreferences.Instance.AddAchievementCountBoth(Var.ACHIEVEMENT_CrashTimes);
		StartCoroutine(XShowDestroyScene(type));
	}

	/// <summary>
	/// Called on the rival a player car flips, and only acts when that rival is AI.
	/// </summary>
	void ShowPlayerOtherDestroyScene(int type) {
		if(!isAICar) {
			return;
		}
		isShowingDestroyEffect = true;
		ItemManager.Instance.UpdateTask(Var.TASK_DESTROY, 1);
		GamePreferences.Instance.AddAchievementCountBoth(Var.ACHIEVEMENT_Destroy);
		StartCoroutine(XShowDestroyScene(type));
	}
	
	/// <summary>
	/// A type of -1 (tilt crash) waits, shows the crash UI and resets. The other types play a flip
	/// clip in slow motion under AnimationBase with an explosion, then put the car back near the
	/// animated pose and reset it.
	/// </summary>
	IEnumerator XShowDestroyScene(int type) {
		if(type == Var.CAR_ANIMATION_FLIP_LEFT_OVER || type == Var.CAR_ANIMATION_FLIP_RIGHT_OVER || type == Var.CAR_ANIMATION_FLIP_OVER) {
			GameHelper.SetActive(shadowProjector, false);
			GameHelper.SetActive(carRank, false);
		} else {
			GameHelper.SetActive(shadowProjector, true);
		}
		GameHelper.SetActive(carBodyShadow, false);
		SetNitroState(NosState.None);
		if(!isAICar) {
			SoundManager.PlayEngineSound(false);
		}
		if(type == -1) {
			yield return new WaitForSeconds(1);
			Singleton<UIStateManager>.Instance.RunFunction("CarCrash", -1);
			yield return new WaitForSeconds(1);
		} else {
			// At a time scale of 0.1, the 0.1 s wait below lasts about 1 s in real time. AI cars
			// restore the scale after it, while the player's car stays slowed until ResetCar sets
			// 1.
			Time.timeScale = 0.1f;
			SoundManager.PlaySound(2, true); // kill other
			
			Singleton<AnimationBase>.Instance.transform.position = transform.position;
			Singleton<AnimationBase>.Instance.transform.rotation = transform.rotation;
			transform.parent = Singleton<AnimationBase>.Instance.transform;
			GameHelper.ClearPosition(gameObject);
			
			if(type == Var.CAR_ANIMATION_FLIP_OVER) {
				carAnimation["carFlipOver"].speed = 1.0f;
				carAnimation.Play("carFlipOver");
			} else if(type == Var.CAR_ANIMATION_FLIP_LEFT_OVER) {
				carAnimation["carFlipLeft"].speed = 1.0f;
				carAnimation.Play("carFlipLeft");
			} else if(type == Var.CAR_ANIMATION_FLIP_RIGHT_OVER) {
				carAnimation["carFlipRight"].speed = 1.0f;
				carAnimation.Play("carFlipRight");
			} else if(type == Var.CAR_ANIMATION_FLIP_LEFT) {
				carAnimation["carFlipLeftx"].speed = 1.0f;
				carAnimation.Play("carFlipLeftx");
			} else if(type == Var.CAR_ANIMATION_FLIP_RIGHT) {
				carAnimation["carFlipRightx"].speed = 1.0f;
				carAnimation.Play("carFlipRightx");
			}

			int layerMask = 1 << Var.LAYER_Road;
			RaycastHit hit;
			if(Physics.Raycast(transform.position, -Vector3.up, out hit, 100, layerMask)) {
				// LateUpdate keeps the animated car from dropping below this height: the current
				// height, or 2 above the road when that is lower.
				destroyPositionY = Mathf.Min(transform.position.y, hit.point.y + 2);
			} else {
				destroyPositionY = transform.position.y;
			}
			
			GameObject FXParticle = Singleton<FXManager>.Instance.CarExplosion(COM.position);
			if(FXParticle != null) {
				FXParticle.GetComponent<FXDestroyMove>().Init(COM);
			}

			if(isAICar) {
				yield return new WaitForSeconds(0.1f);
				Time.timeScale = 1.0f;
				yield return new WaitForSeconds(0.2f);
			} else {
				yield return new WaitForSeconds(0.1f);
				Singleton<UIStateManager>.Instance.RunFunction("CarCrash", 1);
				yield return new WaitForSeconds(0.15f);
			}
			
			// reset pos rot
			carAnimation.Stop();
			
			transform.parent = null;
			// Vector3.forward is world +Z here, so the car reappears 2 units behind the animated
			// pose along world Z, not along its own heading.
			transform.position = Singleton<AnimationBase>.Instance.transform.position - Vector3.forward * 2;
			transform.rotation = Singleton<AnimationBase>.Instance.transform.rotation;
		}
		// Must be cleared before ResetCar, which returns early while a crash is showing.
		isShowingDestroyEffect = false;
		ResetCar();
	}
}
