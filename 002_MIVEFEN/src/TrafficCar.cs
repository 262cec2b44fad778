/*
 * Drives one AI traffic vehicle along a multi-lane road and decides its speed, its lane changes
 * and its lights. Every 0.1 s the CheckFront coroutine casts rays ahead and along the road. It
 * then sets one of the speed flags slow, acc or noneAction, or asks TryTurn to probe a
 * neighbouring lane and start the Turn coroutine. Update applies those flags to currentSpeed,
 * unwinds the steering once a lane change ends, pulls the car back to its lane centre, and
 * destroys the car when it falls far enough behind the player. Crashes go through RemoveCar, which
 * blinks the car and destroys it shortly after. Collisions with shadow objects fade the body
 * materials between the colours captured in Start and darker copies.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// Reads and writes maxSpeed, currentSpeed, turnValue, turnSpeed, backward and carCollider, which
/// come from CarController.
/// </summary>
public class TrafficCar : CarController
{
    /// <summary>
    /// Offsets of the collider bounds from the transform position, filled only by SetBounds.
    /// </summary>
    public ColliderBounds bounds;
    /// <summary>
    /// Lane index into GameController.instance.tracks. Turn changes it by one after each lane
    /// change, and Update re-centres the car only while it is between 0 and 3.
    /// </summary>
    public int trackIndex;
    /// <summary>
    /// Divisor applied to currentSpeed when sizing look-ahead rays, so a larger value gives shorter
    /// rays at the same speed.
    /// </summary>
    public float speedModifier = 3; 
    /// <summary>
    /// Speed gained per second in Update while acc is set, up to maxSpeed.
    /// </summary>
    public float acceleration;
    /// <summary>
    /// Speed lost per second in Update while slow is set, down to 0.
    /// </summary>
    public float breakPower;
    public GameObject stopLight;
    public GameObject shadowFront;
    public GameObject shadowBack;
    public GameObject frontLight;
    public GameObject backLight;
    /// <summary>
    /// Indicator lamps. TurningLights flashes one side during a lane change and
    /// ToggleEmergencyLights flashes both sides after a crash.
    /// </summary>
    public GameObject[] directionLightLeft;
    public GameObject[] directionLightRight;
    /// <summary>
    /// Body renderers whose colours Start snapshots into startColor. Elements 0 and 1 are the ones
    /// faded by ShowShadow and HideShadow.
    /// </summary>
    public Renderer[] carBodys;
    public bool isCar = true;
    public float nightReflect;
    /// <summary>
    /// Base length of the farthest road probe. CheckFront multiplies it by rayMultiplier, and
    /// TryTurn adds currentSpeed / speedModifier.
    /// </summary>
    public float checkTrackRay = 120;
    /// <summary>
    /// Distance TryTurn moves its lane probe back against the direction of travel, so a vehicle
    /// coming up from behind in the target lane also blocks the change.
    /// </summary>
    float turnRayBackDif = 40;
    /// <summary>
    /// Target lane centre on z. Turn and Update pin the car to it during and after a lane change.
    /// </summary>
    public float newPositionZ;
    /// <summary>
    /// Set from the start of Turn until EnableTurning runs 2 s after the steering returns to 0.
    /// While set, no new lane change is started and lane centring is skipped.
    /// </summary>
    public bool turning;
    /// <summary>
    /// SlowDown, Accelerate and KeepSpeed each set exactly one of these three flags. BlackOut sets
    /// slow alone, and Update tests slow first, so braking wins.
    /// </summary>
    public bool slow = false;
    public bool acc = false;
    public bool noneAction = false;
    public bool debugEnabled = false;
    public enum ChangeTrackType { none, left, right };
    /// <summary>
    /// Chosen by TryTurn. It sets the sign of turnValue in Turn, which way the z loop runs, and
    /// which indicators TurningLights flashes.
    /// </summary>
    ChangeTrackType changingTrack;
    /// <summary>
    /// Set once removal starts. It makes RemoveCar run only once and lets Update destroy the car as
    /// soon as GameController.instance.repaired is true.
    /// </summary>
    [System.NonSerialized]
    bool carRemoving;
    /// <summary>
    /// Set when Turn reaches the new lane, so that Update winds turnValue back to 0 at one unit per
    /// second.
    /// </summary>
    bool turnBackTo0;
    /// <summary>
    /// True only while a TryTurn call is running.
    /// </summary>
    bool checkingTurn;
    float scrollSpeed;
    bool show = true;
    public Transform[] coinSpotF;
    public Transform[] coinSpotB;
    /// <summary>
    /// Seconds since spawn. OnCollisionEnter deletes cars younger than 2 s instead of playing a
    /// crash.
    /// </summary>
    float timeLife;
    /// <summary>
    /// Update clears blackOut once blackOutTime reaches this many seconds.
    /// </summary>
    float blackOutLength = 0.3f;
    bool blackOut = false;
    float blackOutTime;
    bool jumping;
    float currentJumpSpeed;
    public string incTag;
    Transform trafficTr;
    /// <summary>
    /// Scales all CheckFront ray lengths. Start picks it from the collider's z scale, so longer
    /// vehicles look further ahead.
    /// </summary>
    float rayMultiplier = 1;
    public Renderer bodyMat;
	public Renderer glassMat;
    public bool changeColor;
    /// <summary>
    /// True while LongLight is flashing, so CheckFront does not start it or the horn a second time.
    /// </summary>
    bool blinkingLong;
    /// <summary>
    /// Identifier passed to OverTake.EraseTraffic when the car is destroyed.
    /// </summary>
    public int key;
    /// <summary>
    /// Colours of each carBodys material after any texture swap. They are the baseline that shadow
    /// fading darkens from and restores to.
    /// </summary>
    Color[] startColor;
    /// <summary>
    /// Indexed in step with carBodys, so when it is non-empty it needs at least as many entries.
    /// </summary>
    public Texture[] secondTexture;
    /// <summary>
    /// Set while touching a Shadow collider. ExitShadow reads it to ignore a brief gap between
    /// adjoining shadows.
    /// </summary>
    bool onShadow;
    float newValue;
    /// <summary>
    /// Candidate height for the current jump frame; a value at or below 0 ends the jump.
    /// </summary>
    float yPos;
    /// <summary>
    /// Player collider min.x minus this collider max.x, recomputed every frame for the distance
    /// cull.
    /// </summary>
    float xDelta;
    /// <summary>
    /// Marks the car as mid-turn, which blocks lane changes and lane centring until something
    /// clears turning. It starts no movement itself.
    /// </summary>
    public void TryChangeTrack()
    {
        if(!turning)
        {
            turning = true;
        }
    }
    /// <summary>
    /// Returns a random spot from the front or back array. The chosen array must be non-empty,
    /// because Random.Range(0, 0) returns 0 and that index would be out of range.
    /// </summary>
    public Transform GetCoinSpot(bool isFront)
    {
        int randTransform;
        if (isFront)
        {
            randTransform = Random.Range(0, coinSpotF.Length);
            return coinSpotF[randTransform];
        }
        else 
        {
            randTransform = Random.Range(0, coinSpotB.Length);
            return coinSpotB[randTransform];
        }
    }
    /// <summary>
    /// Outside the tutorial, gives each car its own top speed and starts it already at that speed.
    /// </summary>
    void Awake()
    {
        if (!Global.tutorial)
        {
            // For example, maxSpeed 40 with factors between 0.8 and 1.2 gives a top speed between
            // 32 and 48.
            maxSpeed *= Random.Range(Global.trafficCarsSpeedModMin, Global.trafficCarsSpeedModMax);
            currentSpeed = maxSpeed;
        }
        if (changeColor)
        {
            SetColor();
        }
    }
    // Use this for initialization
    void Start()
    {
        // Starts with the steering centred.
        turnValue = 0;
        if(glassMat != null)
        {
            Material m = glassMat.material;
        }
        // Only cars get a size-based ray multiplier; other vehicles keep 1.
        if (isCar)
        {
            // The thresholds are tested from the largest down, so a z scale of 12 gives 1.9, 9
            // gives 1.5, and 8 or less keeps 1.
            if(GetComponent<Collider>().transform.localScale.z > 15)
            {
                rayMultiplier = 2.2f;
            }
            else if (GetComponent<Collider>().transform.localScale.z > 10)
            {
                rayMultiplier = 1.9f;
            }
            else if (GetComponent<Collider>().transform.localScale.z > 8)
            {
                rayMultiplier = 1.5f;
            }
            backLight.SetActive(true);
        }
        // About half of the cars take the alternate textures, one per body renderer.
        if (Random.Range(0, 100) < 50 && secondTexture.Length > 0)
        {
            for (int i = 0; i < carBodys.Length; i++)
            {
                carBodys[i].material.SetTexture("_MainTex", secondTexture[i]);
            }
        }
        trafficTr = transform;
        if (shadowFront != null)
        {
            shadowFront.SetActive(true);
        }
        if (frontLight != null)
        {
            // The front light is on only in the postapoNight, tokyo and lasVegas scene types.
            // CheckFront restores this same state once the road ahead is clear.
            frontLight.SetActive(Global.sceneType == Global.SceneType.postapoNight || Global.sceneType == Global.SceneType.tokyo || Global.sceneType == Global.SceneType.lasVegas);
        }
        // The coroutine is started by name so that RemoveCar and PlayerCollisionFast can stop it
        // by name. Stopping first keeps a single loop running.
        StopCoroutine("CheckFront");
        StartCoroutine("CheckFront");
        // Captured after the texture swap and after SetColor in Awake, so shadow fading returns to
        // the colours the car actually shows.
        startColor = new Color[carBodys.Length];
        for (int i = 0; i < carBodys.Length; i++)
        {
            startColor[i] = carBodys[i].material.color;
        }
    }
    /// <summary>
    /// Stores the collider's world bounds as offsets from the transform position. For example, with
    /// position x 10 and bounds x from 8 to 13, minX is -2 and maxX is 3.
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
    void OnDestroy()
    {
        // Counters are reported only outside the tutorial and only while a GameController exists.
        // TrafficCarDestroyed is additionally called for cars only.
        if (GameController.instance != null && !Global.tutorial)
        {
            GameController.instance.CarDestroyed();
            if (OverTake.instance != null)
            {
                OverTake.instance.EraseTraffic(key);
            }
            if (isCar)
            {
                GameController.instance.TrafficCarDestroyed();
            }
        }
        Destroy(gameObject.GetComponent<Rigidbody>());
        Destroy(gameObject.GetComponent<Collider>());
        Destroy(gameObject);
        Destroy(this);
    }
    /// <summary>
    /// Paints bodyMat with one of five fixed colours. The integer Random.Range excludes its upper
    /// bound, so rand is 0 to 4 and the default branch is never taken.
    /// </summary>
    public void SetColor()
    {
        int rand = Random.Range(0, 5);

        switch (rand)
        {
            case 0:
                bodyMat.material.color = new Color(96.0f / 255.0f, 184.0f / 255.0f, 168.0f / 255.0f, 1);
                break;
            case 1:
                bodyMat.material.color = new Color(217.0f / 255.0f, 68.0f / 255.0f, 68.0f / 255.0f, 1);
                break;
            case 2:
                bodyMat.material.color = new Color(246.0f / 255.0f, 200.0f / 255.0f, 52.0f / 255.0f, 1);
                break;
            case 3:
                bodyMat.material.color = new Color(242.0f / 255.0f, 242.0f / 255.0f, 242.0f / 255.0f, 1);
                break;
            case 4:
                bodyMat.material.color = new Color(42.0f / 255.0f, 43.0f / 255.0f, 42.0f / 255.0f, 1);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Decision loop that runs every 0.1 s while isCar is true. Each pass tests bands from nearest
    /// to farthest and acts on the first band that holds a tagged hit, so a nearer obstacle always
    /// takes priority over a farther one.
    /// </summary>
    IEnumerator CheckFront()
    {
        while (isCar)
        {
            TrafficCar tCar = null;
            // Rays start at the collider centre, at a fixed height of 0.3.
            Vector3 pos = carCollider.bounds.center;
            pos.y = 0.3f;
            //front
            if (CheckTrack(pos, transform.TransformDirection(Vector3.forward), 4f * rayMultiplier + currentSpeed / speedModifier * 1.8f))
            {
                // CheckFront returns the first ray hit, which may be untagged or the car itself,
                // so the tag and identity are checked again before reacting.
                RaycastHit hit = CheckFront(pos, transform.TransformDirection(Vector3.forward), 4f * rayMultiplier + currentSpeed / speedModifier * 1.8f);

                if (hit.collider.gameObject != gameObject && hit.collider.tag != "Untagged")
                {
                    SlowDown();
                }
            }
            else if (CheckTrack(pos, backward ? Vector3.left : Vector3.right, 15 * rayMultiplier))
            {
                RaycastHit hit = CheckFront(pos, backward ? Vector3.left : Vector3.right, 15 * rayMultiplier);
                
                if (hit.collider.gameObject != gameObject && hit.collider.tag != "Untagged")
                {
                    tCar = hit.collider.gameObject.GetComponent<TrafficCar>();
                    // && binds tighter than ||. So either both cars are free to turn, or the
                    // obstacle is not a TrafficCar and this car is not turning. In either case it
                    // tries to change lane and brakes if no lane is free.
                    if (tCar != null && !checkingTurn && !turning && !tCar.turning && !tCar.checkingTurn
                        || tCar == null && !turning)
                    {
                        TryTurn("SlowDown");
                    }
                    else if (!turning)
                    {
                        SlowDown();
                    }
                    else
                    {
                        Accelerate();
                    }
                }
                else
                {
                    Accelerate();
                }
            }
            else if (CheckTrack(pos, backward ? Vector3.left : Vector3.right, 35 * rayMultiplier))
            {
                RaycastHit hit = CheckFront(pos, backward ? Vector3.left : Vector3.right, 35 * rayMultiplier);

                if (hit.collider.gameObject != gameObject && hit.collider.tag != "Untagged")
                {
                    tCar = hit.collider.gameObject.GetComponent<TrafficCar>();
                    if (!checkingTurn && !turning)
                    {
                        if(currentSpeed > 20)
                        {
                            TryTurn("SlowDown");
                        }
                        else
                        {
                            TryTurn("Accelerate");
                        }
                    }
                    else if (!checkingTurn && !turning)
                    {
                        SlowDown();
                    }
                    else if (tCar != null && currentSpeed >= tCar.currentSpeed - 5 && tCar.currentSpeed > 0)
                    {
                        KeepSpeed();
                    }
                    else if (tCar != null)
                    {
                        Accelerate();
                    }
                }
                else
                {
                    Accelerate();
                }
            }
            else if (CheckTrack(pos, backward ? Vector3.left : Vector3.right, checkTrackRay * rayMultiplier))
            {
                RaycastHit hit = CheckFront(pos, backward ? Vector3.left : Vector3.right, checkTrackRay * rayMultiplier);
                // If the player is in the far band, the car brakes, flashes its front light and
                // sounds the horn once, until the road clears.
                if (hit.collider.gameObject.tag == "Player")
                {
                    SlowDown();
                    if (!blinkingLong)
                    {
                        StartCoroutine("LongLight");
                        SoundManager.instance.PlayHornSound();
                    }
                }
                else if (hit.collider.gameObject != gameObject && hit.collider.tag != "Untagged")
                {
                    tCar = hit.collider.gameObject.GetComponent<TrafficCar>();
                    // It overtakes only a car that is slower or has a lower top speed, or any
                    // non-car obstacle. Otherwise it leaves its speed flags unchanged.
                    if (tCar != null && !checkingTurn && !turning && (tCar.currentSpeed < currentSpeed || tCar.maxSpeed < maxSpeed)
                        || tCar == null && !turning)
                    {
                        TryTurn("Accelerate");
                    }
                }
                else
                {
                    Accelerate();
                }
            }
            else
            {
                // On a clear road it speeds up and cancels any player warning: flashing, horn and
                // the blinkingLong flag.
                Accelerate();
                StopCoroutine("LongLight");
                SoundManager.instance.StopHornSound();
                blinkingLong = false;
                if (frontLight != null)
                {
                    frontLight.SetActive(Global.sceneType == Global.SceneType.postapoNight || Global.sceneType == Global.SceneType.tokyo || Global.sceneType == Global.SceneType.lasVegas);
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// Probes the neighbouring lane or lanes and, when one is clear, sets changingTrack and
    /// newPositionZ and starts Turn. When the probe is blocked it invokes the named fallback,
    /// SlowDown or Accelerate, through Invoke. The probe starts at the target lane centre,
    /// turnRayBackDif behind the car, and runs checkTrackRay + currentSpeed / speedModifier units
    /// along the direction of travel. For example, 120 + 30 / 3 = 130 units starting 40 back.
    /// </summary>
    void TryTurn(string method)
    {
        checkingTurn = true;
        Vector3 pos = carCollider.bounds.center;
        pos.y = 0.3f;
        // One-way road: every lane travels along +x. Outer lanes have a single neighbour, and
        // lanes 1 and 2 try the higher index first, then the lower.
        if (Global.playModeType != Global.PlayModeType.twoWay)
        {
            switch (trackIndex)
            {
                case 0:
                    pos.z = GameController.instance.tracks[1].GetCenter();
                    pos.x -= turnRayBackDif;
                    if (!CheckTrack(pos, Vector3.right, checkTrackRay + currentSpeed / speedModifier))
                    {
                        changingTrack = ChangeTrackType.right;
                        newPositionZ = GameController.instance.tracks[trackIndex + 1].GetCenter();
                        StartCoroutine(Turn());
                    }
                    else
                    {
                        Invoke(method, 0);
                    }
                    break;
                case 1:
                    // The second probe below keeps the x offset already applied here and only
                    // moves z to the other neighbour.
                    pos.z = GameController.instance.tracks[2].GetCenter();
                    pos.x -= turnRayBackDif;
                    if (!CheckTrack(pos, Vector3.right, checkTrackRay + currentSpeed / speedModifier))
                    {
                        changingTrack = ChangeTrackType.right;
                        newPositionZ = GameController.instance.tracks[trackIndex + 1].GetCenter();
                        StartCoroutine(Turn());
                    }
                    else
                    {
                        pos.z = GameController.instance.tracks[0].GetCenter();
                        if (!CheckTrack(pos, Vector3.right, checkTrackRay + currentSpeed / speedModifier))
                        {
                            changingTrack = ChangeTrackType.left;
                            newPositionZ = GameController.instance.tracks[trackIndex - 1].GetCenter();
                            StartCoroutine(Turn());
                        }
                        else
                        {
                            Invoke(method, 0);
                        }
                    }
                    break;
                case 2:
                    pos.z = GameController.instance.tracks[3].GetCenter();
                    pos.x -= turnRayBackDif;
                    if (!CheckTrack(pos, Vector3.right, checkTrackRay + currentSpeed / speedModifier))
                    {
                        changingTrack = ChangeTrackType.right;
                        newPositionZ = GameController.instance.tracks[trackIndex + 1].GetCenter();
                        StartCoroutine(Turn());
                    }
                    else
                    {
                        pos.z = GameController.instance.tracks[1].GetCenter();
                        if (!CheckTrack(pos, Vector3.right, checkTrackRay + currentSpeed / speedModifier))
                        {
                            changingTrack = ChangeTrackType.left;
                            newPositionZ = GameController.instance.tracks[trackIndex - 1].GetCenter();
                            StartCoroutine(Turn());
                        }
                        else
                        {
                            Invoke(method, 0);
                        }
                    }
                    break;
                case 3:
                    pos.z = GameController.instance.tracks[2].GetCenter();
                    pos.x -= turnRayBackDif;
                    if (!CheckTrack(pos, Vector3.right, checkTrackRay + currentSpeed / speedModifier))
                    {
                        changingTrack = ChangeTrackType.left;
                        newPositionZ = GameController.instance.tracks[trackIndex - 1].GetCenter();
                        StartCoroutine(Turn());
                    }
                    else
                    {
                        Invoke(method, 0);
                    }
                    break;
            }
        }
        else
        {
            // Two-way road outside tokyo: lanes 0 and 1 travel along -x, so their probe starts 40
            // ahead on x and looks along -x. Lanes 2 and 3 travel along +x.
            if (Global.sceneType != Global.SceneType.tokyo)
            {
                switch (trackIndex)
                {
                    case 0:
                        pos.z = GameController.instance.tracks[1].GetCenter();
                        pos.x += turnRayBackDif;
                        if (!CheckTrack(pos, Vector3.left, checkTrackRay + currentSpeed / speedModifier))
                        {
                            changingTrack = ChangeTrackType.left;
                            newPositionZ = GameController.instance.tracks[trackIndex + 1].GetCenter();
                            StartCoroutine(Turn());
                        }
                        else
                        {
                            Invoke(method, 0);
                        }
                        break;
                    case 1:
                        pos.z = GameController.instance.tracks[0].GetCenter();
                        pos.x += turnRayBackDif;
                        if (!CheckTrack(pos, Vector3.left, checkTrackRay + currentSpeed / speedModifier))
                        {
                            changingTrack = ChangeTrackType.right;
                            newPositionZ = GameController.instance.tracks[trackIndex - 1].GetCenter();
                            StartCoroutine(Turn());
                        }
                        else
                        {
                            Invoke(method, 0);
                        }
                        break;
                    // Lane 2 has only one candidate, lane 3, and has no else branch here.
                    case 2:
                        pos.z = GameController.instance.tracks[3].GetCenter();
                        pos.x -= turnRayBackDif;
                        if (!CheckTrack(pos, Vector3.right, checkTrackRay + currentSpeed / speedModifier))
                        {
                            changingTrack = ChangeTrackType.right;
                            newPositionZ = GameController.instance.tracks[trackIndex + 1].GetCenter();
                            StartCoroutine(Turn());
                        }
                        break;
                    case 3:
                        pos.z = GameController.instance.tracks[2].GetCenter();
                        pos.x -= turnRayBackDif;
                        if (!CheckTrack(pos, Vector3.right, checkTrackRay + currentSpeed / speedModifier))
                        {
                            changingTrack = ChangeTrackType.left;
                            newPositionZ = GameController.instance.tracks[trackIndex - 1].GetCenter();
                            StartCoroutine(Turn());
                        }
                        else
                        {
                            Invoke(method, 0);
                        }
                        break;
                }
            }
            else
            {
                // Tokyo two-way layout: lanes 0 and 1 travel along +x and lanes 2 and 3 along -x.
                // The left and right labels are therefore assigned the other way round compared
                // with the branch above.
                switch (trackIndex)
                {
                    case 0:
                        pos.z = GameController.instance.tracks[1].GetCenter();
                        pos.x -= turnRayBackDif;
						if (!CheckTrack(pos, Vector3.right, checkTrackRay + currentSpeed / speedModifier))
                        {
                            changingTrack = ChangeTrackType.right;
                            newPositionZ = GameController.instance.tracks[trackIndex + 1].GetCenter();
                            StartCoroutine(Turn());
                        }
                        else
                        {
                            Invoke(method, 0);
                        }
                        break;
                    case 1:
                        pos.z = GameController.instance.tracks[0].GetCenter();
                        pos.x -= turnRayBackDif;
						if (!CheckTrack(pos, Vector3.right, checkTrackRay + currentSpeed / speedModifier))
                        {
                            changingTrack = ChangeTrackType.left;
                            newPositionZ = GameController.instance.tracks[trackIndex - 1].GetCenter();
                            StartCoroutine(Turn());
                        }
                        else
                        {
                            Invoke(method, 0);
                        }
                        break;
                    case 2:
                        pos.z = GameController.instance.tracks[3].GetCenter();
                        pos.x += turnRayBackDif;
                        if (!CheckTrack(pos, Vector3.left, checkTrackRay + currentSpeed / speedModifier))
                        {
                            changingTrack = ChangeTrackType.left;
                            newPositionZ = GameController.instance.tracks[trackIndex + 1].GetCenter();
                            StartCoroutine(Turn());

                        }
                        break;
                    case 3:
                        pos.z = GameController.instance.tracks[2].GetCenter();
                        pos.x += turnRayBackDif;
                        if (!CheckTrack(pos, Vector3.left, checkTrackRay + currentSpeed / speedModifier))
                        {
                            changingTrack = ChangeTrackType.right;
                            newPositionZ = GameController.instance.tracks[trackIndex - 1].GetCenter();
                            StartCoroutine(Turn());

                        }
                        else
                        {
                            Invoke(method, 0);
                        }
                        break;
                }
            }

        }
        // Cleared before returning, so the flag covers only this synchronous call.
        checkingTurn = false;
    }

    /// <summary>
    /// Moves turnSpeed toward a target that depends on the current speed: below 10 the target is
    /// 30, below 30 it is 15, otherwise 8. It steps 0.1 every 0.05 s, so going from 8 to 15 takes
    /// about 70 steps, roughly 3.5 s. Turn stops this coroutine by name.
    /// </summary>
    IEnumerator ChangeTurnSpeed()
    {
        float newSpeed;
        while (true)
        {
            if (currentSpeed < 10)
            {
                newSpeed = 30f;
            }
            else if (currentSpeed < 30)
            {
                newSpeed = 15f;
            }
            else
            {
                newSpeed = 8f;
            }
            if (newSpeed > turnSpeed)
            {
                while (turnSpeed < newSpeed)
                {
                    turnSpeed += 0.1f;
                    yield return new WaitForSeconds(0.05f);
                }
            }
            else if (newSpeed < turnSpeed)
            {
                while (turnSpeed > newSpeed)
                {
                    turnSpeed -= 0.1f;
                    yield return new WaitForSeconds(0.05f);
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Steers toward newPositionZ by ramping turnValue by Time.deltaTime per step toward +1 for
    /// right or -1 for left, clamped to that range. The loop ends once the transform's z passes the
    /// target.
    /// </summary>
    IEnumerator Turn()
    {
        Accelerate();
        turning = true;
        StartCoroutine("TurningLights");
        StartCoroutine("ChangeTurnSpeed");
        // Going forward, left means moving to greater z and right to smaller z; with backward set
        // the two are swapped. Each loop test therefore matches its direction of motion.
        if (!backward)
        {
            if (changingTrack == ChangeTrackType.left)
            {
                while (trafficTr.position.z < newPositionZ)
                {
                    turnValue += Time.deltaTime * (changingTrack != ChangeTrackType.left ? 1 : -1);
                    if (turnValue > 1)
                    {
                        turnValue = 1;
                    }
                    else if (turnValue < -1)
                    {
                        turnValue = -1;
                    }
                    // A wait this short still lasts at least one frame, so turnValue rises by
                    // about one unit per second.
                    yield return new WaitForSeconds(0.001f);
                }
            }
            else if (changingTrack == ChangeTrackType.right)
            {
                while (trafficTr.position.z > newPositionZ)
                {
                    turnValue += Time.deltaTime * (changingTrack != ChangeTrackType.left ? 1 : -1);
                    if (turnValue > 1)
                    {
                        turnValue = 1;
                    }
                    else if (turnValue < -1)
                    {
                        turnValue = -1;
                    }
                    yield return new WaitForSeconds(0.001f);
                }
            }
            // Snaps exactly onto the lane centre, because the z loop can overshoot by one frame of
            // motion. Update then unwinds the steering.
            trafficTr.position = new Vector3(trafficTr.position.x, trafficTr.position.y, newPositionZ);
            turnBackTo0 = true;
            // Going forward, right moves to the next index, matching how TryTurn picked
            // newPositionZ.
            trackIndex += changingTrack != ChangeTrackType.left ? 1 : -1;
        }
        else
        {
            if (backward)
            {
                if (changingTrack == ChangeTrackType.left)
                {
                    while (trafficTr.position.z > newPositionZ)
                    {
                        turnValue += Time.deltaTime * (changingTrack != ChangeTrackType.left ? 1 : -1);
                        if (turnValue > 1)
                        {
                            turnValue = 1;
                        }
                        else if (turnValue < -1)
                        {
                            turnValue = -1;
                        }
                        yield return new WaitForSeconds(0.001f);
                    }
                }
                else if (changingTrack == ChangeTrackType.right)
                {
                    while (trafficTr.position.z < newPositionZ)
                    {
                        turnValue += Time.deltaTime * (changingTrack != ChangeTrackType.left ? 1 : -1);
                        if (turnValue > 1)
                        {
                            turnValue = 1;
                        }
                        else if (turnValue < -1)
                        {
                            turnValue = -1;
                        }
                        yield return new WaitForSeconds(0.001f);
                    }
                }
                trafficTr.position = new Vector3(trafficTr.position.x, trafficTr.position.y, newPositionZ);
                turnBackTo0 = true;
                // With backward set the index change is reversed: left adds one and right
                // subtracts one.
                trackIndex += changingTrack != ChangeTrackType.left ? -1 : 1;
            }
        }
        // Returns turn speed to its base value of 8 for the next manoeuvre.
        StopCoroutine("ChangeTurnSpeed");
        turnSpeed = 8f;
        yield return null;
    }

    /// <summary>
    /// Casts three parallel rays, at the centre and 1.75 units either side on z, against only this
    /// object's own layer. Returns true as soon as any ray's nearest hit is tagged. An untagged
    /// nearest hit hides anything behind it on that ray.
    /// </summary>
    bool CheckTrack(Vector3 position, Vector3 direction, float distance)
    {
        Ray rayCarCenter = new Ray(position, direction);
        RaycastHit hit;
        Vector3 posF = position;
        posF.z += 1.75f;
        Vector3 posB = position;
        posB.z -= 1.75f;
        Ray rayCarF = new Ray(posF, direction);
        Ray rayCarB = new Ray(posB, direction);

        if (Physics.Raycast(rayCarCenter, out hit, distance, 1 << gameObject.layer))
        {
            if (hit.collider.tag != "Untagged")
            {
                return true;
            }
        }
        if (Physics.Raycast(rayCarF, out hit, distance, 1 << gameObject.layer))
        {
            if (hit.collider.tag != "Untagged")
            {
                return true;
            }
        }
        if (Physics.Raycast(rayCarB, out hit, distance, 1 << gameObject.layer))
        {
            if (hit.collider.tag != "Untagged")
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same three rays as CheckTrack, but returns the first hit regardless of tag, in centre,
    /// front, back order. Callers use it only right after CheckTrack returned true for the same
    /// ray, so at least one ray hits.
    /// </summary>
    RaycastHit CheckFront(Vector3 position, Vector3 direction, float distance)
    {
        Ray rayCarCenter = new Ray(position, direction);
        RaycastHit hit;
        Vector3 posF = position;
        posF.z += 1.75f;
        Vector3 posB = position;
        posB.z -= 1.75f;
        Ray rayCarF = new Ray(posF, direction);
        Ray rayCarB = new Ray(posB, direction);
        if (Physics.Raycast(rayCarCenter, out hit, distance, 1 << gameObject.layer))
        {
            return hit;
        }
        if (Physics.Raycast(rayCarF, out hit, distance, 1 << gameObject.layer))
        {
            return hit;
        }
        if (Physics.Raycast(rayCarB, out hit, distance, 1 << gameObject.layer))
        {
            return hit;
        }
        return hit;
    }

    /// <summary>
    /// Brakes through Update, and for cars shows the brake light immediately.
    /// </summary>
    void SlowDown()
    {
        slow = true;
        acc = false;
        noneAction = false;
        if (isCar)
        {
            StopLights(true);
        }
    }
    /// <summary>
    /// Neither flag is set, so Update leaves currentSpeed as it is.
    /// </summary>
    void KeepSpeed()
    {
        slow = false;
        acc = false;
        noneAction = true;
        if (isCar)
        {
            StopLights(false);
        }
    }
    /// <summary>
    /// Accelerates through Update up to maxSpeed, and for cars schedules the brake light to switch
    /// off.
    /// </summary>
    void Accelerate()
    {
        slow = false;
        acc = true;
        noneAction = false;
        if (isCar)
        {
            StopLights(false);
        }
    }

    /// <summary>
    /// Invoked 2 s after the steering returns to 0, which gives each lane change a cool-down.
    /// </summary>
    void EnableTurning()
    {
        turning = false;
    }

    /// <summary>
    /// Turning on cancels any pending switch-off. Turning off waits 0.5 s in TurnOffStopLights, so
    /// short brake taps stay visible.
    /// </summary>
    void StopLights(bool on)
    {
        if (on)
        {
            stopLight.SetActive(true);
            StopCoroutine("TurnOffStopLights");

        }
        else
        {
            StartCoroutine("TurnOffStopLights");
        }
    }
    IEnumerator TurnOffStopLights()
    {
        yield return new WaitForSeconds(0.5f);
        if (stopLight != null)
        {
            stopLight.SetActive(false);
        }
    }
    /// <summary>
    /// Flashes the indicators on the side in changingTrack every 0.7 s until Update stops it by
    /// name. If changingTrack is none, it ends at once.
    /// </summary>
    IEnumerator TurningLights()
    {
        if (changingTrack == ChangeTrackType.right)
        {
            while (true)
            {
                for (int i = 0; i < directionLightRight.Length; i++)
                {
                    directionLightRight[i].SetActive(!directionLightRight[i].activeSelf);
                }
                yield return new WaitForSeconds(0.7f);
            }
        }
        else if (changingTrack == ChangeTrackType.left)
        {
            while (true)
            {
                for (int i = 0; i < directionLightLeft.Length; i++)
                {
                    directionLightLeft[i].SetActive(!directionLightLeft[i].activeSelf);
                }
                yield return new WaitForSeconds(0.7f);
            }
        }
    }
    /// <summary>
    /// Toggles frontLight every 0.5 s until CheckFront stops it by name; frontLight must be
    /// assigned.
    /// </summary>
    IEnumerator LongLight()
    {
        blinkingLong = true;
        while (true)
        {
            frontLight.SetActive(!frontLight.activeSelf);
            yield return new WaitForSeconds(0.5f);
        }
    }
    void StopTurningLights()
    {
        for (int i = 0; i < directionLightRight.Length; i++)
        {
            directionLightRight[i].SetActive(false);
        }
        for (int i = 0; i < directionLightLeft.Length; i++)
        {
            directionLightLeft[i].SetActive(false);
        }
    }
    /// <summary>
    /// Crash blinking: disables the collider, ends the both-side indicator toggling started by
    /// RemoveCar, and flips every child object's active state every 0.2 s until the car is
    /// destroyed.
    /// </summary>
    void Blink()
    {
        carCollider.enabled = false;
        CancelInvoke("ToggleEmergencyLights");
        show = !show;
        for (int i = 0; i < trafficTr.childCount; i++)
        {
            trafficTr.GetChild(i).gameObject.SetActive(show);
        }
        Invoke("Blink", 0.2f);
    }
    /// <summary>
    /// Axis extents of the collider relative to the car's position, as filled by SetBounds.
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
    /// Brakes without changing the brake lights, marks the car for removal on repair, and makes the
    /// rigidbody kinematic after 2 s.
    /// </summary>
    public void BlackOut()
    {
        if (isCar)
        {
            blackOut = true;
            carRemoving = true;
            slow = true;
            Invoke("NullVelocity", 2);
        }
    }

    /// <summary>
    /// Starts a vertical hop that Update integrates: speed falls by 10 per second and height rises
    /// by twice the speed times the frame time. A start speed of 10 peaks near 10 units after 1 s
    /// and lands after about 2 s.
    /// </summary>
    public void Jump(float startSpeed)
    {
        if (isCar)
        {
            jumping = true;
            currentJumpSpeed = startSpeed;
        }
    }

    /// <summary>
    /// Crash sequence, guarded so that it runs only once: stops decision-making, brakes, optionally
    /// plays crash sounds, flashes hazards then blinks the whole car, and destroys it after 1.7 s.
    /// </summary>
    public void RemoveCar(bool playSound)
    {
                if (!carRemoving)
                {
                    carRemoving = true;
                    StopCoroutine("CheckFront");
                    SlowDown();
                    if (playSound)
                    {
                        SoundManager.instance.PlayCollisionSound();
                        SoundManager.instance.PlayDoubleHornSound();
                    }
                    InvokeRepeating("ToggleEmergencyLights", 0, 0.2f);
                    Invoke("Blink", 0.2f);
                    // In the tutorial, the tutorial controller is told about the crash as well.
                    if (Global.tutorial != false)
                    {
                        if (TutorialController.instance.step == 4)
                        {

                            TutorialController.instance.Invoke("PlayerCrash", 0);
                        }
                        else
                        {
                            TutorialController.instance.Invoke("PlayerCrash", 0);
                        }
                    }
                    Destroy(gameObject, 1.7f);
                }
    }
    /// <summary>
    /// Contact with another object carrying this car's tag only counts outside the tutorial.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == transform.tag && isCar && !Global.tutorial)
        {
            // If either car is under 2 s old, the overlap is treated as a bad spawn and this car
            // is simply deleted without a crash. Otherwise a silent crash sequence runs.
            if (timeLife < 2 || collision.gameObject.GetComponent<TrafficCar>().timeLife < 2)
            {
                Destroy(gameObject);
            }
            else if (isCar)
            {
                RemoveCar(false);
            }
        }
        else if (collision.gameObject.tag == "Shadow" && isCar)
        {
            onShadow = true;
            StopCoroutine("HideShadow");
            StartCoroutine("ShowShadow");
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == "Shadow" && isCar)
        {
            onShadow = false;
            // A 0.1 s grace period, so leaving one shadow collider and entering an adjoining one
            // does not flicker the colours.
            Invoke("ExitShadow", 0.1f);
        }
    }

    void ExitShadow()
    {
        if (!onShadow && isCar)
        {
            StopCoroutine("ShowShadow");
            StartCoroutine("HideShadow");
        }
    }

    /// <summary>
    /// Darkens carBodys[0], and carBodys[1] if present, by 0.05 per channel every 0.01 s toward
    /// their start colours minus 0.25. Only element 0 decides when the loop ends. Because it starts
    /// from the current colour, it resumes smoothly after an interrupted HideShadow. For example, a
    /// red channel of 0.8 reaches 0.55 in 5 steps, and the exact target is then set.
    /// </summary>
    IEnumerator ShowShadow()
    {
        Color newBodyColor = new Color(startColor[0].r - 0.25f, startColor[0].g - 0.25f, startColor[0].b - 0.25f);
        Color newLightColor = new Color(0, 0, 0);
        float bodyR = carBodys[0].material.color.r;
        float bodyG = carBodys[0].material.color.g;
        float bodyB = carBodys[0].material.color.b;
        float lightR = 0;
        float lightG = 0;
        float lightB = 0;
        if (carBodys.Length > 1)
        {
            newLightColor = new Color(startColor[1].r - 0.25f, startColor[1].g - 0.25f, startColor[1].b - 0.25f);
            lightR = carBodys[1].material.color.r;
            lightG = carBodys[1].material.color.g;
            lightB = carBodys[1].material.color.b;
        }
        while (carBodys[0].material.color.r > newBodyColor.r || carBodys[0].material.color.g > newBodyColor.g || carBodys[0].material.color.b > newBodyColor.b)
        {
            if (carBodys[0].material.color.r > newBodyColor.r)
            {
                bodyR -= 0.05f;
            }
            if (carBodys[0].material.color.g > newBodyColor.g)
            {
                bodyG -= 0.05f;
            }
            if (carBodys[0].material.color.b > newBodyColor.b)
            {
                bodyB -= 0.05f;
            }
            if (carBodys.Length > 1)
            {
                if (carBodys[1].material.color.r > newLightColor.r)
                {
                    lightR -= 0.05f;
                }
                if (carBodys[1].material.color.g > newLightColor.g)
                {
                    lightG -= 0.05f;
                }
                if (carBodys[1].material.color.b > newLightColor.b)
                {
                    lightB -= 0.05f;
                }
            }
            carBodys[0].material.color = new Color(bodyR, bodyG, bodyB);
            if (carBodys.Length > 1)
            {
                carBodys[1].material.color = new Color(lightR, lightG, lightB);
            }
            yield return new WaitForSeconds(0.01f);

        }
        carBodys[0].material.color = newBodyColor;
        if (carBodys.Length > 1)
        {
            carBodys[1].material.color = newLightColor;
        }
        yield return null;
    }
    /// <summary>
    /// Mirror of ShowShadow: raises each channel by 0.05 every 0.01 s back up to startColor, then
    /// sets the stored colours exactly.
    /// </summary>
    IEnumerator HideShadow()
    {
        float bodyR = carBodys[0].material.color.r;
        float bodyG = carBodys[0].material.color.g;
        float bodyB = carBodys[0].material.color.b;
        float lightR = 0;
        float lightG = 0;
        float lightB = 0;
        if (carBodys.Length > 1)
        {
            lightR = carBodys[1].material.color.r;
            lightG = carBodys[1].material.color.g;
            lightB = carBodys[1].material.color.b;
        }
        while (carBodys[0].material.color.r < startColor[0].r || carBodys[0].material.color.g < startColor[0].g || carBodys[0].material.color.b < startColor[0].b)
        {
            if (carBodys[0].material.color.r < startColor[0].r)
            {
                bodyR += 0.05f;
            }
            if (carBodys[0].material.color.g < startColor[0].g)
            {
                bodyG += 0.05f;
            }
            if (carBodys[0].material.color.b < startColor[0].b)
            {
                bodyB += 0.05f;
            }
            if (carBodys.Length > 1)
            {
                if (carBodys[1].material.color.r < startColor[1].r)
                {
                    lightR += 0.05f;
                }
                if (carBodys[1].material.color.g < startColor[1].g)
                {
                    lightG += 0.05f;
                }
                if (carBodys[1].material.color.b < startColor[1].b)
                {
                    lightB += 0.05f;
                }
            }
            carBodys[0].material.color = new Color(bodyR, bodyG, bodyB);
            if (carBodys.Length > 1)
            {
                carBodys[1].material.color = new Color(lightR, lightG, lightB);
            }
            yield return new WaitForSeconds(0.01f);

        }
        carBodys[0].material.color = startColor[0];
        if (carBodys.Length > 1)
        {
            carBodys[1].material.color = startColor[1];
        }
        yield return null;
    }

    /// <summary>
    /// A slow player hit gives the same silent crash sequence as an old-car collision.
    /// </summary>
    public void PlayerCollisionSlow()
    {
        RemoveCar(false);
    }

    /// <summary>
    /// A fast player hit stops decisions and brakes, with no blinking and no timed destroy. The car
    /// goes away only when Update sees repaired.
    /// </summary>
    public void PlayerCollisionFast()
    {
        StopCoroutine("CheckFront");
        SlowDown();
        carRemoving = true;
    }
    /// <summary>
    /// Makes the rigidbody kinematic, so physics no longer moves the car.
    /// </summary>
    public void NullVelocity()
    {
        GetComponent<Rigidbody>().isKinematic = true;
    }
    void Update()
    {
        // Feeds the under-2 s spawn rule in OnCollisionEnter.
        timeLife += Time.deltaTime;
        
        // A moving, unpaused car outside the countdown sets the _Scroll shader value to 0.5;
        // otherwise the value is 0.
        if (isCar && !GameController.instance.isPaused && currentSpeed != 0 && scrollSpeed != 0.5f && !GameInterface.instance.counting)
        {
            bodyMat.material.SetFloat("_Scroll", 0.5f);
			glassMat.material.SetFloat("_Scroll",0.5f);
        }
        else if (isCar)
        {
            bodyMat.material.SetFloat("_Scroll", 0);
			glassMat.material.SetFloat("_Scroll", 0);
        }
            
        if (blackOut)
        {
            blackOutTime += Time.deltaTime;
            if (blackOutTime >= blackOutLength)
            {
                blackOut = false;
            }
        }
        // Vertical hop: when the next height would be at or below 0, the car lands exactly at y 0
        // and the jump ends.
        if(jumping)
        {
            currentJumpSpeed-= Time.deltaTime * 10;
            yPos = trafficTr.position.y + currentJumpSpeed * Time.deltaTime * 2;
            if (yPos <= 0)
            {
                jumping = false;
                trafficTr.position = new Vector3(trafficTr.position.x,0, trafficTr.position.z);
            }
            else
            {
                trafficTr.position = new Vector3(trafficTr.position.x, yPos, trafficTr.position.z);
            }
        }
        if (GameController.instance.playerObj != null)
        {
            // Cull rule: the car is destroyed when its collider ends more than 16 units below the
            // player's collider on x. For example, player min.x 100 and car max.x 80 give 20 - 16
            // > 0.
            xDelta = GameController.instance.playerObj.carCollider.bounds.min.x - carCollider.bounds.max.x;
            if(xDelta - 16 > 0)
            {
                Destroy(gameObject);
            }
        }
        // Applies the speed flags. Braking clamps at 0 and acceleration clamps at maxSpeed; with
        // KeepSpeed neither branch runs.
        if (slow)
        {
            currentSpeed -= breakPower * Time.deltaTime;
            if (currentSpeed < 0)
            {
                currentSpeed = 0;
            }
        }
        else if (acc && currentSpeed < maxSpeed)
        {
            currentSpeed += acceleration * Time.deltaTime;
            if (currentSpeed > maxSpeed)
            {
                currentSpeed = maxSpeed;
            }
        }
        // After a lane change, turnValue moves toward 0 by one unit per second while z stays
        // pinned to the new lane. When it reaches 0, the indicators stop and turning is released 2
        // s later, so a full lock of 1 keeps the car turning for about 3 s after arrival.
        if (turnBackTo0)
        {
            if (turnValue > 0)
            {
                turnValue -= Time.deltaTime;
                trafficTr.position = new Vector3(trafficTr.position.x, trafficTr.position.y, newPositionZ);
                if (turnValue <= 0)
                {
                    turnValue = 0;
                    turnBackTo0 = false;
                    StopCoroutine("TurningLights");
                    StopTurningLights();
                    Invoke("EnableTurning", 2);
                }
            }
            else if (turnValue < 0)
            {
                turnValue += Time.deltaTime;
                trafficTr.position = new Vector3(trafficTr.position.x, trafficTr.position.y, newPositionZ);
                if (turnValue >= 0)
                {
                    turnValue = 0;
                    turnBackTo0 = false;
                    StopCoroutine("TurningLights");
                    StopTurningLights();
                    Invoke("EnableTurning", 2);
                }
            }
            else
            {
                trafficTr.position = new Vector3(trafficTr.position.x, trafficTr.position.y, newPositionZ);
                turnValue = 0;
                turnBackTo0 = false;
                StopCoroutine("TurningLights");
                StopTurningLights();
                Invoke("EnableTurning", 2);
            }
        }
        else if (!turning && isCar && trackIndex >= 0 && trackIndex <= 3)
        {
            // Lane centring outside turns moves z 0.01 per frame toward the lane centre while more
            // than 0.1 away, then snaps. It is frame-based, so a 0.3 offset takes about 20 frames
            // before the snap.
            if (trafficTr.position.z > GameController.instance.tracks[trackIndex].GetCenter() + 0.1f)
            {
                trafficTr.position = new Vector3(trafficTr.position.x, trafficTr.position.y, trafficTr.position.z - 0.01f);
            }
            else if (trafficTr.position.z < GameController.instance.tracks[trackIndex].GetCenter() - 0.1f)
            {
                trafficTr.position = new Vector3(trafficTr.position.x, trafficTr.position.y, trafficTr.position.z + 0.01f);
            }
            else if (trafficTr.position.z != GameController.instance.tracks[trackIndex].GetCenter())
            {
                trafficTr.position = new Vector3(trafficTr.position.x, trafficTr.position.y, GameController.instance.tracks[trackIndex].GetCenter());
            }
        }
        // Cars marked for removal by a crash, a fast player hit or BlackOut are destroyed once the
        // game reports repaired.
        if (carRemoving && GameController.instance.repaired)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Flips every left and right indicator together. RemoveCar repeats this every 0.2 s as hazard
    /// lights.
    /// </summary>
    void ToggleEmergencyLights()
    {
        for (int i = 0; i < directionLightLeft.Length; i++)
        {
            directionLightLeft[i].SetActive(!directionLightLeft[i].activeSelf);
        }

        for (int i = 0; i < directionLightRight.Length; i++)
        {
            directionLightRight[i].SetActive(!directionLightRight[i].activeSelf);
        }

    }
    /// <summary>
    /// Writes nightReflect into _ReflectMult on every body material.
    /// </summary>
    public void SetNightReflect()
    {
        for (int i = 0; i < carBodys.Length; i++)
        {
            carBodys[i].material.SetFloat("_ReflectMult", nightReflect);
        }
    }


}
