/*
 * Drives the player's car each frame. Update reads steering from tilt, a pad value or an automatic
 * return to centre, and turns the throttle and brake flags into accelerate, brake or coast states.
 * Speed then follows per-gear curves with timed shift pauses, the car moves forward and sideways
 * and is clamped at the outer track lines. The body is tilted to match. Collision callbacks sort
 * hits by tag into pickups, crashes, light zones and oil. Start must run before any nitro call,
 * because it takes the unscaled gear copies that StartNitro, StopNitro and NitroCoor rebuild from;
 * SetCarData supplies the gyro that tilt steering reads.
 */
using System.Collections;
using UnityEngine;

public class PlayerCarControl : CarController 
{
	/// <summary>
	/// One speed band of the gearbox. curve maps time 0..1 on the band to a fraction of
	/// minVel..maxVel. timeToMax is the seconds taken to cross the whole curve, because Update adds
	/// deltaTime / timeToMax each frame. Engine RPM is mapped linearly from minRPM to maxRPM across
	/// the band.
	/// </summary>
	[System.Serializable]
	public class Gear
	{
		public float acceleration;

		public float minVel;
		public float maxVel;
		public float timeToMax;
		public AnimationCurve curve;
		public float minRPM = 1000f;
	    public float maxRPM = 5000f;

	    /// <summary>
	    /// Field-by-field copy; AnimationCurve is a class, so the copy shares the same curve object
	    /// instead of getting its own.
	    /// </summary>
	    public Gear Duplicate()
	    {
	        Gear copiedGear = new Gear();

	        copiedGear.acceleration = this.acceleration;

	        copiedGear.minVel = this.minVel;
	        copiedGear.maxVel = this.maxVel;
	        copiedGear.timeToMax = this.timeToMax;
	        copiedGear.curve = this.curve;
	        copiedGear.minRPM = this.minRPM;
	        copiedGear.maxRPM = this.maxRPM;

	        return copiedGear;

	    }
	}

	/// <summary>
	/// Braking profile. minVel and maxVel are deceleration rates in speed units per second, not
	/// speeds. curve picks a point between them from breakTime / timeToMax.
	/// </summary>
	[System.Serializable]
	public class BreakController
	{
		public float timeToMax;
		public float minVel;
		public float maxVel;
		public AnimationCurve curve;

	    public BreakController Duplicate()
	    {
	        BreakController copiedBreakController = new BreakController();
	        copiedBreakController.minVel = this.minVel;
	        copiedBreakController.maxVel = this.maxVel;
	        copiedBreakController.timeToMax = this.timeToMax;
	        copiedBreakController.curve = this.curve;
	        return copiedBreakController;
	    }
	}

	/// <summary>
	/// Offsets of the collider's world-aligned box from the car's position, filled by SetBounds.
	/// </summary>
	public class ColliderBounds
	{
		public float maxX;
		public float minX;
		public float maxY;
		public float minY;
		public float maxZ;
		public float minZ;
	}

	/// <summary>
	/// Which outer track line the car is pressed against. Update uses it to cancel steering further
	/// into that side.
	/// </summary>
	private enum BarierCollision
	{
		none = 0,
		left,
		right
	}

	public bool canTurn = true;

	public Transform playerTr;
	public GameObject smoke;

	const float speed100kmh = 6.34f;
	const float maxAcceleration = 0.35f;
	const float minAcceleration = 0.05f;

	/// <summary>
	/// Body tilt limits in degrees and the seconds taken to reach them, giving a rate of maxRot /
	/// rotTime degrees per second; with maxRotFB 3 and rotTimeB 0.1 the braking pitch moves 30
	/// degrees per second.
	/// </summary>
	public float rotTimeLR = 0.15f;
	public float rotTimeF = 0.25f;
	public float rotTimeB = 0.1f;
	public float maxRotLR = 4f;
	public float maxCarRot = 6f;
	public float maxRotFB = 3f;

	/// <summary>
	/// Stays 1 unless turbo is active; Start, StartNitro and StopNitro all multiply the gear times
	/// by it.
	/// </summary>
	private float turboTimeToMax = 1f;

	private BarierCollision barierCollision;

	public ColliderBounds bounds;

	/// <summary>
	/// Number of intervals across the 16.4-wide span scanned by GetSteerPos; Start replaces it from
	/// GameController.
	/// </summary>
	private int spotsNum = 16;

	private bool firstUpdate = true;

    public Transform EmpSpot;

	private bool show = true;

	/// <summary>
	/// Share of speed kept after driving over oil; Start overwrites it from GameParameters.
	/// </summary>
	public float oilBrakingMain = 0.5f;

	public AnimationCurve steeringCurve;

	public float minVelCpy;

	public GameObject nitroShield;

	public Material nitroShieldMat;

	/// <summary>
	/// X distance held behind removingCar while removingTrafficCar is set.
	/// </summary>
	public float dist;

	public bool removingTrafficCar;

	public TrafficCar removingCar;

	/// <summary>
	/// Barrier margin as a fraction of the collider's x size; Update sets it to 0.1 each frame.
	/// </summary>
	private float temp;

	private Vector3 pos;

	private float rawInput;

	private float sensitivity;

	private float steeringValue;

	private int blinkCount;

	#region changable params

	/// <summary>
	/// Set by SetCarData from the player preferences. When true the car accelerates without
	/// throttle, and holding the brake stops the acceleration.
	/// </summary>
	[System.NonSerialized] public bool autoAcceleration;

	[System.NonSerialized] public bool isThrottleOn;

	[System.NonSerialized] public bool isBrakesOn;

	[System.NonSerialized] public bool tiltSteering;

	/// <summary>
	/// When tilt and pad steering are both off, a true value makes Update move turnValue back to 0
	/// at turnSpeed2 per second and then clear this flag.
	/// </summary>
	[System.NonSerialized] public bool turnToZero;

	[System.NonSerialized] public bool hornLoop;

	/// <summary>
	/// Highest speed reached while accelerating.
	/// </summary>
	[System.NonSerialized] public float maxSpeedInGame = 0;

    #endregion

    [System.NonSerialized] public bool padSteering;

    /// <summary>
    /// Target for pad steering; Update eases lastPadSteeringValue toward it each frame.
    /// </summary>
    [System.NonSerialized] public float padSteeringValue = 0;

    private float lastPadSteeringValue = 0;

    #region uppgradable params

    /// <summary>
    /// Speed bands in ascending order. UpdateGear and LateRestartCar assume neighbouring bands
    /// touch or overlap. Nitro and turbo change timeToMax and the last band's maxVel at runtime.
    /// </summary>
    public Gear[] gears;

	public BreakController brakeController;

	public int speedUpgrade;

	public int steerUpgrade;

	public int brakeUpgrade;

	public int price;

	/// <summary>
	/// Length in seconds of the pause at each upshift; StartNitro and StopNitro swap it between two
	/// GameParameters values.
	/// </summary>
	public float changeGearTime = 0.5f;

	#endregion

	#region carModel params

	public string carName;

	public GameObject carBody;

	public GameObject lightsFront;

	public GameObject lightsBack;

	public GameObject singalRed;

	public GameObject signalBlue;

	public GameObject explosive;

	public Renderer bodyRenderer;

	public Renderer glassRenderer;

	public Material nightGlassMaterial;

	/// <summary>
	/// Per-car scale on the oil slowdown; 0 means the full base slowdown applies.
	/// </summary>
	public float oilBraking = 0;

	#endregion

	public bool special = false;

	public bool repairing = false;

	public bool brakesUsed = false;

	#region privateVariables

	/// <summary>
	/// Steering inputs smaller than this in magnitude count as zero; Update resets it to 0.03 each
	/// frame.
	/// </summary>
	public static float deadZone = 0.03f;

	/// <summary>
	/// Zero-based index into gears; GetCurrentGear reports it one-based.
	/// </summary>
	public int gearIndex;

	/// <summary>
	/// Seconds since braking began, capped at brakeController.timeToMax.
	/// </summary>
	private float breakTime;

	/// <summary>
	/// Time left in a shift pause. While it is positive, speed is held and UpdateRPM blends toward
	/// the next gear.
	/// </summary>
	private float gearTime = 0;

	private GyroControl gyro;

	#endregion

	private float policeSignalsTime;

	public int GetCurrentGear()
	{
		return(gearIndex + 1);
	}

	private bool accelerating;

	private bool braking;

	private bool sharpTurn;

	/// <summary>
	/// Position on the current gear's curve, normally 0..1. StartAcceleration and UpdateGear set it
	/// from the current speed so the curve resumes where the car is.
	/// </summary>
	public float currentAccelerationTime;

	/// <summary>
	/// maxTurn, turnSpeed2, turnToZeroSpeed, moveSideSpeed and speedMod are copied from
	/// GameController every Update, with one set per camera mode.
	/// </summary>
	private float maxTurn;

	private float turnSpeed2;

	private float turnToZeroSpeed;

	private float moveSideSpeed;

	private int speedMod;

	#region nitro

	/// <summary>
	/// Each gear's timeToMax as configured, taken before turbo scaling.
	/// </summary>
	float[] gearsCpy;

    /// <summary>
    /// Top gear maxVel as configured, before turbo or nitro.
    /// </summary>
    public float maxVelCpy;

	public bool nitro = false;

	public float nitroTime = 0;

	public GameObject[] nitroFlame;

	public GameObject carShadow;

	public SetRotation setRotationBody;

	public SetRotation setRotationGlass;

    public Transform carAll;

	private Shake nitroShake;

	public bool onShadow = false;

	public bool inHeliLight = false;

	/// <summary>
	/// Extra top speed from turbo, 0 without it; a multiplier of 1.2 on a maxVelCpy of 150 gives
	/// 30.
	/// </summary>
	private float turboMaxSpeed;

	#endregion

	#region input

	private bool turnToZeroPosChecked;

	private float turnToZeroDestination;

	public bool turnLock = false;

	#endregion

	/// <summary>
	/// While true, acceleration no longer raises speed and EmpHitCor lets speed decay.
	/// </summary>
	public bool empHit = false;

	private void Start () 
	{
		// Caches references and sets up sound, lights and gear copies, applies turbo, and measures
		// collider bounds.
		SoundManager.instance.ResetComboPitch();

		playerTr = transform;

		steeringCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1f, 1f));
		steeringCurve.AddKey(0.125f, 0.335f);
		steeringCurve.AddKey(0.25f, 0.54f);
		steeringCurve.AddKey(0.375f, 0.71f);
		steeringCurve.AddKey(0.5f, 0.83f);
		steeringCurve.AddKey(0.625f, 0.91f);
		steeringCurve.AddKey(0.75f, 0.95f);
		steeringCurve.AddKey(0.875f, 0.98f);

		EngineSoundController.instance.StartEngine(1000);

		barierCollision = BarierCollision.none;

		oilBrakingMain = GameParameters.instance.oilBrakingMain;

		spotsNum = GameController.instance.spotsNum_GUI;

		if(Global.sceneType == Global.SceneType.postapoNight ||
		   Global.sceneType == Global.SceneType.tokyo ||
		   Global.sceneType == Global.SceneType.lasVegas) {
			
			lightsFront.SetActive(true);
		}

		// These copies must be taken before the turbo scaling below, because the nitro code
		// rebuilds gear values from these unscaled numbers.
		maxVelCpy = gears[gears.Length - 1].maxVel;
        gearsCpy = new float[gears.Length];
		
		for(int i = 0; i < gears.Length; i++) {
			
			gearsCpy[i] = gears[i].timeToMax;
		}

		minVelCpy = gears[0].minVel;

        if(GameController.instance.turbo) {
			
            gears[gears.Length - 1].maxVel *= BoostsData.instance.turboMaxSpeed;
            // Only the extra top speed is kept, so NitroCoor can add it to both the nitro target
            // and the normal target.
            turboMaxSpeed = BoostsData.instance.turboMaxSpeed * maxVelCpy - maxVelCpy;
            turboTimeToMax = BoostsData.instance.turboTimeToMax;

		    for(int i = 0; i < gears.Length; i++) {
			
    	    	gears[i].timeToMax *= turboTimeToMax;
		    }
        }

		// Adds a new Shake component to the car camera; StartNitroCam uses it.
		nitroShake = GameController.instance.carCamera.gameObject.AddComponent<Shake>();

        // Reading Renderer.material gives this renderer its own material instance, so colour
        // changes affect only this car.
        PlayerCarColor.instance.bodyMat = bodyRenderer.material;

        PlayerCarColor.instance.bodyStartColor = PlayerCarColor.instance.bodyMat.color;

        PlayerCarColor.instance.decalStartColor = PlayerCarColor.instance.bodyMat.GetColor("_DecalColor");

        SetBounds();

		if(Global.tutorial) {
			GameInterface.instance.HideGuiBlend();
		}
	}

    /// <summary>
    /// Subtracts the car's position from the collider's world box; a box max x of 3.5 with the car
    /// at x 2 gives maxX 1.5.
    /// </summary>
    public void SetBounds()
    {
        bounds = new ColliderBounds();

        bounds.maxX = carCollider.bounds.max.x - transform.position.x;
        bounds.minX = carCollider.bounds.min.x - transform.position.x;
        bounds.maxY = carCollider.bounds.max.y - transform.position.y;
        bounds.minY = carCollider.bounds.min.y - transform.position.y;
        bounds.maxZ = carCollider.bounds.max.z - transform.position.z;
        bounds.minZ = carCollider.bounds.min.z - transform.position.z;
    }

	/// <summary>
	/// Picks the point on the gear curve that matches the current speed, so speed does not jump
	/// when acceleration resumes.
	/// </summary>
	private void StartAcceleration()
	{
		accelerating = true;

		currentAccelerationTime = GetCurrentValue();

		GameInterface.instance.AccStart();
	}

	/// <summary>
	/// Scans from the current gear down to gear 0 and takes the first band containing currentSpeed,
	/// so it can only shift down or stay. Where bands overlap, the higher gear wins. If no band
	/// matches, gearIndex is unchanged but the curve time is left as is. Example: bands 0-60 and
	/// 50-120 at gear 1 with speed 55 stay in gear 1.
	/// </summary>
	public void UpdateGear()
	{
		for(int i = gearIndex; i >= 0; i--)
		{
			if(currentSpeed >= gears[i].minVel && currentSpeed <= gears[i].maxVel)
			{
				gearIndex = i;
				currentAccelerationTime = GetCurrentValue();
				break;
			}
		}
	}

	private float multiplierRPM;
	private float currRMP;

	/// <summary>
	/// Outside a shift, RPM is linear in speed across the band: minVel 60, maxVel 120, RPM
	/// 1000..5000 and speed 90 give 3000. There is a cap at maxRPM but no floor. During a shift,
	/// gearTime / changeGearTime falls from 1 to 0, so RPM slides from this gear's maxRPM down to
	/// the next gear's minRPM.
	/// </summary>
	private void UpdateRPM()
	{
		if(gearTime <= 0)
		{
			multiplierRPM = (currentSpeed - gears[gearIndex].minVel) / (gears[gearIndex].maxVel - gears[gearIndex].minVel);

			if(multiplierRPM > 1)
			{
				multiplierRPM = 1;
			}

			currRMP = (gears[gearIndex].maxRPM - gears[gearIndex].minRPM) * multiplierRPM + gears[gearIndex].minRPM;
			
			EngineSoundController.instance.SetRPM(currRMP);
		}
		else
		{
			currRMP = gears[gearIndex + 1].minRPM + (gears[gearIndex].maxRPM - gears[gearIndex + 1].minRPM) * (gearTime / changeGearTime);

			EngineSoundController.instance.SetRPM(currRMP);
		}
	}

	private void StopAcceleration()
	{
		accelerating = false;

		GameInterface.instance.AccStop();
	}

	/// <summary>
	/// Restarting breakTime at 0 makes each brake press begin at the start of the brake curve.
	/// </summary>
	private void StartBraking()
	{
		braking = true;

		breakTime = 0;

		lightsBack.SetActive(true);

		brakesUsed = true;
	}

	private void StopBraking()
	{
		// Re-syncs the gear and the curve position to the speed lost while braking, before
		// acceleration can resume.
		UpdateGear();
		
		braking = false;

		lightsBack.SetActive(false);
	}

	private GameController currentGameController;

	/// <summary>
	/// Inverts the gear curve by a linear scan in 0.001 steps, up to about a thousand Evaluate
	/// calls. It returns the first time whose curve speed reaches currentSpeed, and 0 if the band
	/// never reaches it. The scan assumes a rising curve: on a linear 60-120 band, speed 90 gives
	/// about 0.5.
	/// </summary>
	private float GetCurrentValue()
	{
		for(float f = 0; f <= 1; f += 0.001f)
		{
			if(gears[gearIndex].curve.Evaluate(f) * (gears[gearIndex].maxVel - gears[gearIndex].minVel) + gears[gearIndex].minVel >= currentSpeed)
			{
				return f;
			}
		}

		return 0;
	}

	/// <summary>
	/// Braking subtracts a deceleration times deltaTime. Accelerating returns an absolute speed
	/// read from the curve, not an increment. Anything else, including an EMP hit while
	/// accelerating, coasts down by 1 unit per second.
	/// </summary>
	private float GetCurrentSpeed()
	{
		if(braking)
		{
			float curAcc = brakeController.curve.Evaluate(breakTime / brakeController.timeToMax);
			float acc = curAcc * (brakeController.maxVel - brakeController.minVel) + brakeController.minVel;

			// With a curve value of 0.5, minVel 10 and maxVel 50, deceleration is 30 per second,
			// so a 0.02 s frame removes 0.6.
			return currentSpeed - acc * Time.deltaTime;
		}

		if(accelerating && !empHit)
		{
			currentAccelerationTime += (Time.deltaTime / gears[gearIndex].timeToMax);

			float curAcc = gears[gearIndex].curve.Evaluate(currentAccelerationTime);
			float acc = curAcc * (gears[gearIndex].maxVel - gears[gearIndex].minVel) + gears[gearIndex].minVel;
			
			return acc;
		}

		return currentSpeed - Time.deltaTime;
	}

	public void SetCarData()
	{
		// Places the car at the bottom of gear 0 and takes the top speed from the last gear as it
		// currently stands.
		currentSpeed = gears[0].minVel;

		// Options: acceleration 0 is automatic, 1 manual (OptionsPane).
		autoAcceleration = PrefsManager.prefsContainer.acceleration == 0;

		maxSpeed = gears[gears.Length - 1].maxVel;

		gyro = GyroControl.Instance;
	}

	/// <summary>
	/// Starts the slowdown and also cancels any active nitro through GameController.
	/// </summary>
	public void EmpHit()
	{
		empHit = true;

		this.StartCoroutine("EmpHitCor");

		if(nitro) {
			GameController.instance.nitro = false;
			GameController.instance.nitroReady = true;
			GameController.instance.NitroOff();
		}
	}

    public void StopEmpHit()
    {
		empHit = false;

		// Puts back the gear 0 floor that EmpHitCor set to 0.
		gears[0].minVel = minVelCpy;

		this.StopCoroutine("EmpHitCor");
    }

	/// <summary>
	/// With the gear 0 floor at zero, speed can fall to a stop. Every 0.01 s, and at most once per
	/// frame, speed is multiplied by 0.98 and the gear re-synced, until speed reaches the floor or
	/// the game ends. Update also starts this when game time runs out, and a car stopped with no
	/// time left gets the repair popup.
	/// </summary>
	private IEnumerator EmpHitCor()
	{
		gears[0].minVel = 0;

		while(currentSpeed > gears[0].minVel && !GameController.instance.gameOver)
		{
			if(currentSpeed * 0.98f < gears[0].minVel)
			{
				currentSpeed = gears[0].minVel;
			}
			else
			{
				currentSpeed = currentSpeed * 0.98f;
			}

            UpdateGear();

            yield return new WaitForSeconds(0.01f);			
		}

		if(currentSpeed <= gears[0].minVel && GameController.instance.gameTime <= 0)
		{
			GameController.instance.ShowRepairPopup2();
		}
	}

	private void ResetTime()
	{
		Time.timeScale = 1;
	}

	private void OnCollisionEnter(Collision incomingCollision)
	{
		// Sorts the hit by tag or tag substring. Only the first matching branch runs.
		string objTag = incomingCollision.gameObject.tag;

		if(incomingCollision.gameObject.tag == "Coin")
		{
			CollectCoin(incomingCollision.gameObject);
		}
        else if ((objTag.Contains("RoadTrap") ||
                    objTag.Contains("TrafficCar")) &&
                 incomingCollision.gameObject.name != "CoinCollider" && incomingCollision.gameObject.name != "Coin4(Clone)" && incomingCollision.gameObject.name != "canister(Clone)")
		{
			TrafficCar trafficCar = incomingCollision.gameObject.GetComponent<TrafficCar>();
			RoadTrap roadTrap = incomingCollision.gameObject.GetComponent<RoadTrap>();

			if(objTag.Contains("RoadTrap"))
			{
				PlayerCarCollision.instance.CarCrash(incomingCollision.gameObject);
			}
			else if(trafficCar != null)
			{
				// Hitting any car other than the one being removed cancels the removal follow.
				if(trafficCar != removingCar)
				{
					removingTrafficCar = false;
				}

				// A backward car or a RoadTrap component always means a crash. Otherwise, below
				// speed 60 the hit is soft and at 80 or more it is a crash. Between the two, it is
				// soft unless the throttle is held and steering goes beyond 0.25 either way; for
				// example, speed 70 with throttle on and turnValue 0.3 crashes.
				if(trafficCar.backward || roadTrap != null)
				{
					PlayerCarCollision.instance.CarCrash(trafficCar, incomingCollision.contacts[0].point);
				}
				else if(currentSpeed < 60)
				{
					PlayerCarCollision.instance.CarCollision(trafficCar);
					trafficCar.PlayerCollisionSlow();
				}
				else if(currentSpeed < 80)
				{
					if(!isThrottleOn || (autoAcceleration && isBrakesOn))
					{
						PlayerCarCollision.instance.CarCollision(trafficCar);
						trafficCar.PlayerCollisionSlow();
					}
					else if(turnValue < -0.25f || turnValue > 0.25f)
					{
						PlayerCarCollision.instance.CarCrash(trafficCar, incomingCollision.contacts[0].point);
						trafficCar.PlayerCollisionFast();
					}
					else
					{
						PlayerCarCollision.instance.CarCollision(trafficCar);
						trafficCar.PlayerCollisionSlow();
					}
				}
				else
				{
					PlayerCarCollision.instance.CarCrash(trafficCar, incomingCollision.contacts[0].point);
					trafficCar.PlayerCollisionFast();
				}
			}
		}
		else if(incomingCollision.gameObject.tag == "Coin2")
		{
            Coin coin = incomingCollision.collider.gameObject.GetComponent<Coin>();

            // The collected flag stops double counting. The basic counter rises only before any
            // continue, the video counter only during a video continue.
            if(!coin.collected)
			{
				coin.CoinCollected();
				GameController.instance.stars10++;				 
				if(GameController.instance.continueCounter == 0)
				{
					GameController.instance.stars10Basic++;
				}
				else 
				{
					if(GameController.instance.videoContinue)
					{
						GameController.instance.stars10Video++;
					}
				}

                GameController.instance.coin2Collected++;
			}
		}
		else if(incomingCollision.gameObject.tag == "Coin3")
		{
            Coin coin = incomingCollision.collider.gameObject.GetComponent<Coin>();

            if(!coin.collected)
			{
				coin.CoinCollected();
				// Each Coin3 credits one unit of premium balance.
				ShopManager.instance.CreditPremiumBalance(1m);
                GameController.instance.coin3Collected++;

				if(GameController.instance.continueCounter == 0)
				{
					GameController.instance.coin3CollectedBasic++;
				}
				else
				{
					if(GameController.instance.videoContinue)
					{
						GameController.instance.coin3CollectedVideo++;
					}
				}
			}
		}
		else if(incomingCollision.gameObject.tag == "Coin4")
		{
            FloatingLetter letter = null;

            letter = incomingCollision.collider.gameObject.GetComponent<FloatingLetter>();

            // Tries a FloatingLetter first; if it is missing or already collected, it falls back
            // to a Coin4 component on the same object.
            if(letter != null && !letter.collected)
            {
                letter.LetterCollected();
                GameController.instance.coin4Collected++;
                WordProgress.instance.CollectLetter();
            }
            else
            {

                Coin4 letter2 = incomingCollision.collider.gameObject.GetComponent<Coin4>();

                if(letter2 != null && !letter2.collected)
                {
                    GameController.instance.coin4Collected++;
                    letter2.LetterCollected();
                    WordProgress.instance.CollectLetter();
                }
            }

		}
		else if(incomingCollision.gameObject.tag == "Fuel")
		{
            Coin coin = incomingCollision.collider.gameObject.GetComponent<Coin>();

            if(!coin.collected)
			{
				coin.CoinCollected();
				// Fuel is capped at the starting maximum: 50 plus a capacity of 20 with a maximum
				// of 60 gives 60.
				GameController.instance.gameTime += GameController.instance.canisterCapacity;

				if(GameController.instance.gameTime > GameController.instance.startMaxTime)
				{
					GameController.instance.gameTime = GameController.instance.startMaxTime;
				}
			}
		}
        else if(objTag.Contains("Shadow") && !inHeliLight)
		{
			onShadow = true;

			PlayerCarColor.instance.StopCoroutine("HideShadow");
			PlayerCarColor.instance.StartCoroutine("ShowShadow");
		}
        else if(objTag.Contains("HeliLight"))
		{
			inHeliLight = true;

			PlayerCarColor.instance.StopCoroutine("HideShadow");
			PlayerCarColor.instance.StopCoroutine("ShowShadow");

			PlayerCarColor.instance.StopCoroutine("HideHeliLight");
			PlayerCarColor.instance.StartCoroutine("ShowHeliLight");
		}
        else if(objTag.Contains("Oil"))
		{
			SoundManager.instance.PlayOilSound();
			// Turning off the oil collider makes each slick act only once.
			incomingCollision.collider.enabled = false;
			float newSpeed;

			// Keeps oilBrakingMain of the speed, with the loss scaled by oilBraking when set.
			// Speed 100 with main 0.5 gives 50, or 75 with oilBraking 0.5. The result never drops
			// below gear 0's floor.
			if(oilBraking != 0)
			{
				newSpeed = currentSpeed - currentSpeed * (1 - oilBrakingMain) * oilBraking;
			}
			else
			{
				newSpeed = currentSpeed - currentSpeed * (1 - oilBrakingMain);
			}

			if(newSpeed < gears[0].minVel)
			{
				currentSpeed = gears[0].minVel;
			}
			else
			{
				currentSpeed = newSpeed;
			}

			UpdateGear();

			StopCoroutine("ShowOil");
			StartCoroutine("ShowOil");
		}
	}

	/// <summary>
	/// Also public, so coins can be collected without a physical hit.
	/// </summary>
	public void CollectCoin(GameObject nearCoin)
	{
        Coin coin = nearCoin.GetComponent<Coin>();

        if(!coin.collected)
		{
			coin.CoinCollected();
			GameController.instance.stars++;

			if(GameController.instance.continueCounter == 0)
			{
				GameController.instance.starsBasic++;
			}
			else 
			{
				if(GameController.instance.videoContinue)
				{
					GameController.instance.starsVideo++;
				}
			}
		}
	}

	private void SetOilObjectsActive(bool active)
	{
		foreach(GameObject g in GameInterface.instance.oil)
		{
			g.SetActive(active);
		}
	}

	/// <summary>
	/// Fades the oil overlay's alpha from 1 by 0.02 every 0.1 s, about five seconds. The overlay
	/// objects stay active until HideOil turns them off.
	/// </summary>
	private IEnumerator ShowOil()
	{
		SetOilObjectsActive(true);

		float alpha = 1;

		if(GameInterface.instance.oilMat.GetFloat("_Alpha") < 1)
		{
			GameInterface.instance.oilMat.SetFloat("_Alpha", 1);
		}

		while(alpha > 0)
		{
			GameInterface.instance.oilMat.SetFloat("_Alpha", alpha);
			alpha -= 0.02f;

			if(alpha < 0)
			{
				alpha = 0;
			}

			yield return new WaitForSeconds(0.1f);
		}
	}

	public void HideOil()
	{
		GameInterface.instance.oilMat.SetFloat("_Alpha", 0f);
		SetOilObjectsActive(false);
	}

	private void OnCollisionExit(Collision incomingCollision)
	{
		if(incomingCollision.collider != null)
		{
			string objTag = incomingCollision.collider.tag;

			// The zone flag is cleared at once, and the colour change is delayed 0.1 s through
			// Invoke.
			if(objTag == "Shadow")
			{
				onShadow = false;

				PlayerCarColor.instance.Invoke("ExitShadow", 0.1f);
			}
			else if(objTag == "HeliLight")
			{
				inHeliLight = false;

				PlayerCarColor.instance.Invoke("ExitHeliLight", 0.1f);
			}
		}
	}

	private void SharpTurn()
	{
		// Stays set until Update sees steering settle or speed fall to 100 or below, so the sound
		// plays once per sharp turn.
		sharpTurn = true;

		SoundManager.instance.PlaySharpTurnSound();
	}

	#region nitro

	public void StartNitro()
	{
		// The guard keeps a repeated call from restarting the effects. Gear times are rebuilt from
		// the unscaled copies, so nitro and turbo never compound.
		if(!nitro)
		{
			nitro = true;

			for(int i = 0; i < gears.Length; i++)
			{
				gears[i].timeToMax = gearsCpy[i] * turboTimeToMax * GameParameters.instance.nitroTimeToMaxMod;
			}

			changeGearTime = GameParameters.instance.nitroTimeToChangeGear;

			// The opposite coroutine is stopped first so two coroutines never drive the field of
			// view at once.
			StopCoroutine("NitroCoor");
			StartCoroutine("NitroCoor");

			StopCoroutine("StopNitroCam");
			StartCoroutine("StartNitroCam");

			for(int i = 0; i < nitroFlame.Length; i++)
			{
				nitroFlame[i].SetActive(true);
			}
		}
	}

	public void StopNitro()
	{
		// Has no guard, so calling it without nitro still restores gear times and starts the
		// top-speed ramp back down.
		for(int i = 0; i < gears.Length; i++)
		{
			gears[i].timeToMax = gearsCpy[i] * turboTimeToMax;
		}

		changeGearTime = GameParameters.instance.timeToChangeGear;
		
		nitro = false;

		StopCoroutine("NitroCoor");
		StartCoroutine("NitroCoor");

		StopCoroutine("StartNitroCam");
		StartCoroutine("StopNitroCam");

		for(int i = 0; i < nitroFlame.Length; i++)
		{
			nitroFlame[i].SetActive(false);
		}
	}

	/// <summary>
	/// Widens the field of view by 0.1 every 0.01 s up to 47, or 42 in police mode; going from 45
	/// to 47 takes 20 steps. It then shakes the camera forever, until StopNitro stops this
	/// coroutine by name.
	/// </summary>
	private IEnumerator StartNitroCam()
	{
		float cameraFOVLimit;

		if(GameController.instance.policeMode)
		{
			cameraFOVLimit = 42;
		}
		else
		{
			cameraFOVLimit = 47;
		}

		nitroShake.SaveStartPos();

		while(GameController.instance.carCamera.GetComponent<Camera>().fieldOfView < cameraFOVLimit)
		{
			GameController.instance.carCamera.GetComponent<Camera>().fieldOfView += 0.1f;
			nitroShake.StartShake(0.004f, 0, 0, false);
			
			yield return new WaitForSeconds(0.01f);
		}

		while(true)
		{
			nitroShake.StartShake(0.004f, 0, 0, false);
			
			yield return new WaitForSeconds(0.04f);
		}
	}

	/// <summary>
	/// Narrows the field of view by 0.1 per step back to 45, or 40 in police mode.
	/// </summary>
	private IEnumerator StopNitroCam()
	{
		float cameraFOVLimit;

		if(GameController.instance.policeMode)
		{
			cameraFOVLimit = 40;
		}
		else
		{
			cameraFOVLimit = 45;
		}

		while(GameController.instance.carCamera.GetComponent<Camera>().fieldOfView > cameraFOVLimit)
		{
			GameController.instance.carCamera.GetComponent<Camera>().fieldOfView -= 0.1f;
			
			yield return new WaitForSeconds(0.01f);
		}

		yield return null;
	}

	public void SaveShakeStartPos()
	{
	}

	/// <summary>
	/// With nitro on, the top gear's cap rises by 1.7 every 0.1 s and then snaps to the target. For
	/// example, 150 times a modifier of 1.2 is 180, reached in 18 steps. With nitro off, the cap
	/// falls only while both the cap and the car are still above the normal top, then snaps back to
	/// it.
	/// </summary>
	private IEnumerator NitroCoor()
	{
		float nitro_maxVel = maxVelCpy * GameParameters.instance.nitroMaxSpeedMod + turboMaxSpeed;
		
		if(nitro)
		{
			while(gears[gears.Length - 1].maxVel < nitro_maxVel)
			{
				gears[gears.Length - 1].maxVel += 1.7f;

				yield return new WaitForSeconds(0.1f);
			}

			gears[gears.Length - 1].maxVel = nitro_maxVel;
		}
		else
		{
			while(gears[gears.Length - 1].maxVel > maxVelCpy + turboMaxSpeed && currentSpeed > maxVelCpy + turboMaxSpeed)
			{
				gears[gears.Length - 1].maxVel -= 1.7f;

				yield return new WaitForSeconds(0.1f);
			}

			gears[gears.Length - 1].maxVel = maxVelCpy + turboMaxSpeed;
		}
	}

	#endregion

	/// <summary>
	/// Builds spotsNum + 1 evenly spaced candidates from 8.2 down to -8.2; with 16 that is a step
	/// of 1.025. It returns the nearest candidate on the steering side, or 0 when none qualifies,
	/// such as when turnValue is 0.
	/// </summary>
	public float GetSteerPos(float posZ)
	{
        float minSpan = float.MaxValue;

        float nearestSpotZ = 0;

        float tempValue;

        float spotZ;

		float step = 16.4f / spotsNum;

        spotZ = 8.2f;

        for(int i = 0; i <= spotsNum; i++)
        {
            tempValue = PosDif(spotZ, posZ, minSpan);

            if(tempValue < minSpan)
            {
                minSpan = tempValue;

                nearestSpotZ = spotZ;
            }

            spotZ -= step;
        }

        return nearestSpotZ;
	}

	/// <summary>
	/// Returns the absolute gap only when it beats currentMin and the spot lies in the steering
	/// direction. Steering negative accepts spots at or above posZ; steering positive accepts spots
	/// at or below. Otherwise it returns currentMin, so the caller's strict comparison rejects the
	/// spot.
	/// </summary>
	private float PosDif(float nearPoint, float currentPosZ, float currentMin)
	{
		float difference;
		float newMin = float.MaxValue;
		
		if(nearPoint - currentPosZ < 0)
		{
			difference = -(nearPoint - currentPosZ);
		}
		else
		{
			difference = (nearPoint - currentPosZ);
		}
		
		if(difference < currentMin)
		{
			if((turnValue < 0 && currentPosZ <= nearPoint) || (turnValue > 0 && currentPosZ >= nearPoint))
			{
				currentMin = difference;

				newMin = difference;

				return newMin;
			}
		}

		newMin = currentMin;

		return newMin;
	}

	float sideMove;
	float rotationChange;

	private void Update() 
	{
        currentGameController = GameController.instance;

        // Running out of game time triggers the same slowdown as an EMP hit, once, because of the
        // empHit guard.
        if(currentGameController != null && currentSpeed >= 0 && currentGameController.gameTime <= 0 && !empHit)
        {
            if(currentGameController.nitro)
            {
                currentGameController.nitro = false;
                currentGameController.nitroReady = true;
                currentGameController.NitroOff();
            }

            empHit = true;

            this.StartCoroutine("EmpHitCor");
        }

        if(currentGameController.gameOver || 
           currentGameController.carResetting ||
		   currentGameController.isPaused || 
		   currentGameController.starting)
		{
			// While the game is frozen the SetRotation speeds are zeroed and nothing else runs.
			setRotationBody.speed = 0;
			setRotationGlass.speed = 0;

			return;
		}

		// The camera mode chooses which tuning set drives steering and speed.
		if(!CamTest.instance.cam3)
		{
			maxTurn = currentGameController.maxTurn1_GUI;
			turnSpeed2 = currentGameController.turnSpeed2_1GUI;
			
			moveSideSpeed = currentGameController.moveSideSpeed1_GUI;

			deadZone = 0.03f;
			
			turnToZeroSpeed = currentGameController.turnToZeroSpeed1_GUI;

			speedMod = currentGameController.speed_GUI;
		}
		else
		{
			maxTurn = currentGameController.maxTurn2_GUI;
			turnSpeed2 = currentGameController.turnSpeed2_2GUI;
			
			moveSideSpeed = currentGameController.moveSideSpeed2_GUI;

			deadZone = 0.03f;
			
			turnToZeroSpeed = currentGameController.turnToZeroSpeed2_GUI;

			speedMod = currentGameController.speed_GUI2;
		}

		if(tiltSteering)
		{
			rawInput = gyro.currentInput;

			// Tilt sensitivity 0 gives 0.2, 0.5 gives 0.6 and 1 gives 1.0.
			sensitivity = (20 + 0.8f * (Global.tiltSensitivity * 100)) / 100;

			if(Mathf.Abs(rawInput) < deadZone)
			{
				turnValue = 0;
			}
			else
			{
				turnValue = rawInput;

				if(turnValue < 0)
				{
					// Pulls the input toward zero by (1 - input) * deadZone / 5: 0.5 becomes 0.497
					// and -0.5 becomes -0.491.
					turnValue += ((1 - rawInput) * deadZone) / 5;
				}
				else if(turnValue > 0)
				{
					turnValue -= ((1 - rawInput) * deadZone) / 5;
				}

				turnValue = turnValue * sensitivity * currentGameController.tiltVal_GUI;

				if(turnValue < -maxTurn)
				{
					turnValue = -maxTurn;
				}

				if(turnValue > maxTurn)
				{
					turnValue = maxTurn;
				}
			}
		}
		else if(padSteering)
		{
			// Eases toward the pad target by deltaTime * 8 of the gap each frame, about 13% at 60
			// frames per second. The pad path skips the tilt sensitivity scale.
			steeringValue = Mathf.Lerp(lastPadSteeringValue, padSteeringValue, Time.deltaTime * 8f); 

			lastPadSteeringValue = steeringValue;

			if(Mathf.Abs(steeringValue) < deadZone)
			{
				turnValue = 0;
			}
			else
			{
				turnValue = steeringValue;

				if(turnValue < 0)
				{
					turnValue += ((1 - steeringValue) * deadZone) / 5;
				}
				else if(turnValue > 0)
				{
					turnValue -= ((1 - steeringValue) * deadZone) / 5;
				}

				if(turnValue < -maxTurn)
				{
					turnValue = -maxTurn;
				}

				if(turnValue > maxTurn)
				{
					turnValue = maxTurn;
				}
			}
		}
		else if(turnToZero)
		{
			bool positive = false;

			if(turnValue > 0)
			{
				positive = true;
			}

			if(positive)
			{
				turnValue -= Time.deltaTime * turnSpeed2;

				if(turnValue <= 0)
				{
					turnValue = 0;
					turnToZero = false;
				}
			}
			else if(!positive)
			{
				turnValue += Time.deltaTime * turnSpeed2;

				if(turnValue >= 0)
				{
					turnValue = 0;
					turnToZero = false;
				}
			}
		}

		// Brake state changes only on edges, so StartBraking resets breakTime once per press.
		if(!braking && isBrakesOn)
		{
			StartBraking();
		}
		else if(braking && !isBrakesOn)
		{
			StopBraking();
		}

		// Braking overrides acceleration. In automatic mode, holding the brake is the only way to
		// stop accelerating.
		if(!braking)
		{
			if(!accelerating && (isThrottleOn || autoAcceleration))
			{
				StartAcceleration();
			}

			if(accelerating)
			{
				if((!autoAcceleration && !isThrottleOn) || (autoAcceleration && isBrakesOn))
				{
					StopAcceleration();
				}
			}
		}
		else if(accelerating)
		{
			StopAcceleration();
		}

		if(!isMoving)
		{
            return;
		}

        OverTake.instance.overTakingTime -= Time.deltaTime;

        if(!Global.tutorial)
        {
            OverTake.instance.CheckCloseOverTake(carCollider, currentSpeed);
        }

        if(braking)
		{
			// Below the band, the gear drops by one per frame; in gear 0, speed is clamped to its
			// floor instead.
			breakTime += Time.deltaTime;

			if(breakTime > brakeController.timeToMax)
			{
				breakTime = brakeController.timeToMax;
			}

			currentSpeed = GetCurrentSpeed();
		
			if(currentSpeed < gears[gearIndex].minVel)
			{
				if(gearIndex > 0)
				{
					gearIndex--;
				}
				else
				{
					currentSpeed = gears[gearIndex].minVel;
				}
			}
		}
		else if(accelerating)
		{
			if(currentSpeed >= gears[gears.Length - 1].maxVel)
			{
				// At top speed the curve is pinned to its end, so it stays at maxVel.
				currentAccelerationTime = 1;
			}

			if(gearTime > 0)
			{
				// During the shift pause speed is held. The upshift happens only if speed is still
				// at the band top, and the new gear's curve restarts from its beginning.
				gearTime -= Time.deltaTime;

				if(gearTime <= 0)
				{
					if(currentSpeed >= gears[gearIndex].maxVel)
					{
						gearIndex += 1;
						currentAccelerationTime = 0;
					}
				}
			}
			else
			{
				currentSpeed = GetCurrentSpeed();
				
				// At the top of the band speed is clamped and a shift pause starts, except in the
				// last gear.
				if(currentSpeed >= gears[gearIndex].maxVel)
				{
					currentSpeed = gears[gearIndex].maxVel;

					if(gearIndex < gears.Length - 1)
					{
						gearTime = changeGearTime;
					}
				}
			}

            if(currentSpeed > maxSpeedInGame)
			{
				maxSpeedInGame = currentSpeed;
			}
		}
		else
		{
			currentSpeed = GetCurrentSpeed();

			if(currentSpeed < gears[gearIndex].minVel)
			{
				if(gearIndex > 0)
				{
					gearIndex--;
				}
				else
				{
					currentSpeed = gears[gearIndex].minVel;
				}
			}
		}

		if(removingTrafficCar)
		{
			if(removingCar != null)
			{
				// While a traffic car is being removed, the player matches its speed and holds
				// position dist behind it on x.
				currentSpeed = removingCar.currentSpeed;

				playerTr.position = new Vector3(removingCar.transform.position.x - dist, playerTr.position.y, playerTr.position.z);
			}
			else
			{
				removingTrafficCar = false;
			}
		}

		// Steering into a barrier the car is already pressed against is cancelled.
		if(barierCollision == BarierCollision.right && turnValue > 0)
		{
			turnValue = 0;
		}
		else if(barierCollision == BarierCollision.left && turnValue < 0)
		{
			turnValue = 0;
		}

		// Hysteresis: a sharp turn starts above 0.8 steering when faster than 100 and ends at 0.2
		// or below.
		if(currentSpeed > 100)
		{
			if(!sharpTurn && Mathf.Abs(turnValue) > 0.8f)
			{
				SharpTurn();
			}
			else if(sharpTurn && Mathf.Abs(turnValue) <= 0.2f)
			{
				sharpTurn = false;
			}
		}
		else
		{
			sharpTurn = false;
		}

		sideMove = turnValue * turnSpeed * moveSideSpeed * (!backward ? 1 : -1) * Time.deltaTime * speedMod;

		rotationChange = 1;

		// A side step larger than this frame's forward step is cut to 0.7 of the forward step.
		// rotationChange scales the visual yaw by the same ratio: forward 1.0 with sideMove 2.0
		// gives 0.7 and 0.35.
		if(sideMove > Global.GetUnitySpeed(currentSpeed) * Time.deltaTime || 
		   sideMove < -Global.GetUnitySpeed(currentSpeed) * Time.deltaTime)
		{
			rotationChange = (Global.GetUnitySpeed(currentSpeed) * Time.deltaTime * 0.7f) / sideMove;

			if(rotationChange < 0)
			{
				rotationChange = -rotationChange;
			}

			if(sideMove < 0)
			{
				sideMove = -(Global.GetUnitySpeed(currentSpeed) * Time.deltaTime * 0.7f);
			}
			else
			{
				sideMove = (Global.GetUnitySpeed(currentSpeed) * Time.deltaTime * 0.7f);
			}
		}

		// Translate works in local space. With yaw 90 the local z axis points along world +x, so
		// forward travel is on x and the side step changes z, the axis the barrier checks use.
		playerTr.Translate(new Vector3(sideMove, 0, Global.GetUnitySpeed(currentSpeed) * Time.deltaTime));

		// The transform itself always faces straight ahead; only carAll shows the steering yaw.
		playerTr.rotation = Quaternion.Euler(0, !backward ? 90 : 270, 0);

        if(!float.IsNaN(turnValue * turnSpeed * rotationChange + (!backward ? 90 : 270)))
        {
            carAll.rotation = Quaternion.Euler(carAll.rotation.x, turnValue * turnSpeed * rotationChange + (!backward ? 90 : 270), carAll.rotation.z);
        }

        temp = 0.1f;
		
		if(barierCollision == BarierCollision.none)
		{
			// The left limit is the first track's left line and the right limit the last track's
			// right line. First contact pulls the car back inside, cuts speed by 20%, re-syncs the
			// gear and plays the hit sound.
			if(playerTr.position.z + carCollider.bounds.size.x * temp >= currentGameController.tracks[0].leftLine.transform.position.z)
			{
				pos = playerTr.position;
				pos.z = currentGameController.tracks[0].leftLine.transform.position.z - carCollider.bounds.size.x * temp;
				playerTr.position = pos;

				currentSpeed = currentSpeed * 0.8f;
				UpdateGear();

				if(barierCollision == BarierCollision.none)
				{
					SoundManager.instance.PlayCollisionSound();
				}

				barierCollision = BarierCollision.left;
			}
			else if(playerTr.position.z - carCollider.bounds.size.x * temp <= currentGameController.tracks[currentGameController.tracks.Length - 1].rightLine.transform.position.z)
			{
				pos = transform.position;
				pos.z = currentGameController.tracks[currentGameController.tracks.Length - 1].rightLine.transform.position.z + carCollider.bounds.size.x * temp;
				playerTr.position = pos;

				currentSpeed = currentSpeed * 0.8f;
				UpdateGear();

				if(barierCollision == BarierCollision.none)
				{
					SoundManager.instance.PlayCollisionSound();
				}

				barierCollision = BarierCollision.right;
			}
		}
		else if(barierCollision == BarierCollision.left)
		{
			// The car is released once it is 0.4 units clear; until then it is held on the line
			// unless steering away.
			if(playerTr.position.z + carCollider.bounds.size.x * temp < currentGameController.tracks[0].leftLine.transform.position.z - 0.4f)
			{
				barierCollision = BarierCollision.none;
			}
			else if(turnValue <= 0)
			{
				pos = playerTr.position;
				pos.z = currentGameController.tracks[0].leftLine.transform.position.z - carCollider.bounds.size.x * temp;
				playerTr.position = pos;
			}
		}
		else
		{
			if(playerTr.position.z - carCollider.bounds.size.x * temp > currentGameController.tracks[currentGameController.tracks.Length - 1].rightLine.transform.position.z + 0.4f)
			{
				barierCollision = BarierCollision.none;
			}
			else if(turnValue >= 0)
			{
				pos = playerTr.position;
				pos.z = currentGameController.tracks[currentGameController.tracks.Length - 1].rightLine.transform.position.z + carCollider.bounds.size.x * temp;
				playerTr.position = pos;
			}
		}

		foreach(Transform wheel in wheelObjs)
		{
			// wheelRotate selects which local axis the wheels spin around.
			if(!wheelRotate)
			{
				wheel.Rotate(wheelSpeed * Time.deltaTime, 0, 0);
			}
			else
			{
				wheel.Rotate(0, 0, wheelSpeed * Time.deltaTime);
			}
		}

		UpdateRPM();

		RotateCar();

		// Clears repairing after 3.2 s; the flag keeps repeated frames from queueing more Invokes.
		if(!currentGameController.gameOver && 
		   repairing && !repairChangeInvoked)
		{
			Invoke("ChangeRepairing", 3.2f);

			repairChangeInvoked = true;
		}

		setRotationBody.speed = currentSpeed;
		setRotationGlass.speed = currentSpeed;
	}

	bool repairChangeInvoked = false;

	private void ChangeRepairing()
	{
		repairing = false;

		repairChangeInvoked = false;
	}

	private void RotateCar()
	{
		// Pitch: braking raises x toward maxRotFB and throttle lowers it toward -maxRotFB.
		// Otherwise x returns to 0 at 70% of the rate. Euler angles read back as 0..360, so values
		// over 180 are made signed first.
		if(isBrakesOn)
		{
			Vector3 euler = carBody.transform.localEulerAngles;
			
			if(euler.x > 180)
			{
				euler.x = euler.x - 360;
			}
			
			euler.x = euler.x + Time.deltaTime * maxRotFB / rotTimeB;
			
			if(euler.x > maxRotFB)
			{
				euler.x = maxRotFB;
			}
			
			carBody.transform.localEulerAngles = euler;
		}
		else if((isThrottleOn || autoAcceleration) && gearTime <= 0 && GameController.instance.gameTime > 0)
		{
			Vector3 euler = carBody.transform.localEulerAngles;
			
			if(euler.x > 180)
			{
				euler.x = euler.x - 360;
			}
			
			euler.x = euler.x - Time.deltaTime * maxRotFB / rotTimeF;
			
			if(euler.x < -maxRotFB)
			{
				euler.x = -maxRotFB;
			}
			
			carBody.transform.localEulerAngles = euler;
		}
		else
		{
			Vector3 euler = carBody.transform.localEulerAngles;
			
			if(euler.x > 180)
			{
				euler.x = euler.x - 360;
			}
			
			if(euler.x < 0)
			{
				euler.x = euler.x + Time.deltaTime * maxRotFB / rotTimeF * 0.7f;
				
				if(euler.x > 0)
				{
					euler.x = 0;
				}
			}
			else if(euler.x > 0)
			{
				euler.x = euler.x - Time.deltaTime * maxRotFB / rotTimeB * 0.7f;
				
				if(euler.x < 0)
				{
					euler.x = 0;
				}
			}
			
			carBody.transform.localEulerAngles = euler;
		}

		if(turnValue != 0)
		{
			// Roll is limited by speed: at speed 50 with maxRotLR 4, the roll caps at 2 degrees.
			float turnMultiplier = currentSpeed / 100;

			if(turnMultiplier > 1)
			{
				turnMultiplier = 1;
			}
			
			Vector3 euler = carBody.transform.localEulerAngles;
			
			if(euler.z > 180)
			{
				euler.z = euler.z - 360;
			}
			
			if(turnValue > 0)
			{
				euler.z = euler.z + Time.deltaTime * maxRotLR / rotTimeLR;
				
				if(euler.z > maxRotLR * turnMultiplier)
				{
					euler.z = maxRotLR * turnMultiplier;
				}
			}
			else
			{
				euler.z = euler.z - Time.deltaTime * maxRotLR / rotTimeLR;
				
				if(euler.z < -maxRotLR * turnMultiplier)
				{
					euler.z = -maxRotLR * turnMultiplier;
				}
			}
			
			carBody.transform.localEulerAngles = euler;
		}
		else
		{
			Vector3 carAngles = playerTr.localEulerAngles;
			
			Vector3 carBodyEuler = carBody.transform.localEulerAngles;
			
			if(carBodyEuler.z > 180)
			{
				carBodyEuler.z = carBodyEuler.z - 360;
			}
			
			if(carBodyEuler.z < 0)
			{
				carBodyEuler.z = carBodyEuler.z + Time.deltaTime * maxRotLR / rotTimeLR * 0.7f;
				
				if(carBodyEuler.z > 0)
				{
					carBodyEuler.z = 0;
				}
			}
			else if(carBodyEuler.z > 0)
			{
				carBodyEuler.z = carBodyEuler.z - Time.deltaTime * maxRotLR / rotTimeLR * 0.7f;
				
				if(carBodyEuler.z < 0)
				{
					carBodyEuler.z = 0;
				}
			}
			
			if(carAngles.y < 90)
			{
				carAngles.y = carAngles.y + Time.deltaTime * maxCarRot / rotTimeLR * 0.7f;
				
				if(carAngles.y > 90)
				{
					carAngles.y = 90;
				}
			}
			else if(carAngles.y > 90)
			{
				carAngles.y = carAngles.y - Time.deltaTime * maxCarRot / rotTimeLR * 0.7f;
				
				if(carAngles.y < 90)
				{
					carAngles.y = 90;
				}
			}
			
			carBody.transform.localEulerAngles = carBodyEuler;
		}

	}

	private void LateUpdate()
	{

	}

	private void RestartCar()
	{
		// Places the car at y 0 in the centre of the player's track, back at gear 0's floor.
		canTurn = true;

		playerTr.position = new Vector3(playerTr.position.x, 0, GameController.instance.tracks[GameController.instance.GetPlayerTrack()].GetCenter());

		currentSpeed = gears[0].minVel;

		gearIndex = 0;

		currentAccelerationTime = 0;

		blinkCount = 0;
		
		removingTrafficCar = false;

		GameController.instance.carResetting = false;

		EngineSoundController.instance.StartEngine(1000);
	}

	public void LateRestartCar()
	{
		canTurn = true;

		gearIndex = 0;

		// Restarts at 4% above the start speed and picks the first gear with minVel <= speed <
		// maxVel, stopping at the last gear. Start speed 100 gives 104, which falls in a 50-120
		// band. Position is left unchanged.
		float curSpeed = GameController.instance.startSpeed * 1.04f;

		currentSpeed = curSpeed;

		while((!(gears[gearIndex].minVel <= curSpeed && gears[gearIndex].maxVel > curSpeed)) && gearIndex < gears.Length - 1)
		{
			gearIndex++;
		}

		currentAccelerationTime = 0;

		blinkCount = 0;
		
		removingTrafficCar = false;

		GameController.instance.carResetting = false;

		EngineSoundController.instance.StartEngine(1000);
	}

	private void StartCar()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Toggles every child's visibility, then repeats every 0.2 s until four toggles have run.
	/// Starting from visible, it ends visible; the restart methods reset the count.
	/// </summary>
	private void Blink()
	{
		show = !show;
		
		for(int i = 0; i < playerTr.childCount; i++)
		{
			playerTr.GetChild(i).gameObject.SetActive(show);
		}
		
		blinkCount = blinkCount + 1;
		
		if(blinkCount < 4)
		{
			this.Invoke("Blink", 0.2f);
		}
	}
}
