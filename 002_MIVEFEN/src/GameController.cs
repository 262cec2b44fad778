/*
 * Drives one race from launch to result. After loading tuning and waiting for the loader, it
 * builds and upgrades the player car and plays a scripted launch. From then on, each frame it
 * tracks speed and distance statistics, spawns star groups, word pickups and canisters, burns fuel
 * and nitro, and detects game over. Other code reaches its public state through the static
 * instance, while coroutines run traffic spawning, lane-chance changes and camera zoom. FirstStart
 * must run before the launch in Update, which ends by calling StartGame; a crash or empty tank
 * then leads to a repair popup unless a bonus life revives the car.
 */
using UnityEngine;
using System.Collections;
using System;
public class GameController : MonoBehaviour
{

	/// <summary>
	/// Gates fuel-canister spawning in Update; while it is false, no canisters are placed.
	/// </summary>
	private bool endlessMode;
	/// <summary>
	/// Singleton set in Awake and cleared in OnDestroy, so it is null before Awake and after this
	/// controller is destroyed.
	/// </summary>
	public static GameController instance;
	[System.NonSerialized]
	public float gameTime = 90;
	/// <summary>
	/// Current nitro charge in seconds. It drains at one per second while boosting and refills up
	/// to playerObj.nitroTime, which acts as the capacity.
	/// </summary>
	public float nitroTime = 3;
	[System.NonSerialized]
	public bool gameReady = true;
	[System.NonSerialized]
	public bool starting = true;
	public Track[] tracks;
	/// <summary>
	/// GenerateTraffic waits 8 / trafficCarLimit seconds between spawns. Update raises the limit by
	/// one every TrafficGenerator.timeToNewCar seconds until it reaches trafficCarLimitMax.
	/// </summary>
	public float trafficCarLimit;
	public float trafficCarLimitMax;
	/// <summary>
	/// Minimum x distance the player must move past the last placed star before a new star group
	/// may start.
	/// </summary>
	private float coinsGroupsDif = 15;
	/// <summary>
	/// How far ahead of the player's x the first star of a new group is placed.
	/// </summary>
	private float distanceBetweenCarAndNextStarGroup = 120;
	/// <summary>
	/// x spacing between consecutive stars inside one group.
	/// </summary>
	private int coinsDif = 10;
	/// <summary>
	/// Percent chance, compared with a roll of 0 to 99, that a word pickup lands on the player's
	/// own track. coin4FarTrackChance is the next band, which selects the far track.
	/// </summary>
	private float coin4TrackChance = 50.0f;
	private float coin4FarTrackChance;
	/// <summary>
	/// Together with canisterCapacity and the car's max speed, this sets how far ahead each
	/// canister is placed.
	/// </summary>
	private float canisterModifier = 0.6f;
	public float canisterCapacity = 6.0f;
	public int currentTraffic;
	private int policeTrafficMax;
	[System.NonSerialized]
	public bool changeTrack;
	public bool gameOver = false;
	public int startSpeed = 0;
	[System.NonSerialized]
	public bool carResetting;
	[System.NonSerialized]
	public float distanceTravelled;
	/// <summary>
	/// The Basic counters collect only before the first continue, while continueCounter is 0. The
	/// Video counters collect only after a continue made through a watched video. The unsuffixed
	/// counters collect in every case, and the same split is used by the other Basic and Video
	/// fields.
	/// </summary>
	[System.NonSerialized]
	public float distanceTravelledBasic;
	[System.NonSerialized]
	public float distanceTravelledVideo;
	[System.NonSerialized]
	public float over60TimeCurr;
	[System.NonSerialized]
	public float over60Time;
	[System.NonSerialized]
	public int maxSpeedDistance;
	[System.NonSerialized]
	public int maxSpeedDistanceBasic;
	[System.NonSerialized]
	public int maxSpeedDistanceVideo;
	[System.NonSerialized]
	public int oppDirDistance;
	[System.NonSerialized]
	public float oppositeDirectionTimeCurr;
	[System.NonSerialized]
	public float oppositeDirectionDistance;
	[System.NonSerialized]
	public float score;
	[System.NonSerialized]
	public float scoreOverTake;
	[System.NonSerialized]
	public float overTakeComboSum;
	[System.NonSerialized]
	public float cashOverTake;
	[System.NonSerialized]
	public float cashOverTakeBasic;
	[System.NonSerialized]
	public float cashOverTakeVideo;
	[System.NonSerialized]
	public float scoreWrongWay;
	[System.NonSerialized]
	public float scoreWrongWayBasic;
	[System.NonSerialized]
	public float scoreWrongWayVideo;
	[System.NonSerialized]
	public int stars;
	[System.NonSerialized]
	public int starsBasic;
	[System.NonSerialized]
	public int starsVideo;
	[System.NonSerialized]
	public int stars10;
	[System.NonSerialized]
	public int stars10Basic;
	[System.NonSerialized]
	public int stars10Video;
	[System.NonSerialized]
	public int coin2Collected;
	[System.NonSerialized]
	public int coin3Collected;
	[System.NonSerialized]
	public int coin3CollectedBasic;
	[System.NonSerialized]
	public int coin3CollectedVideo;
	/// <summary>
	/// Summed by CheckSpeed once per second while over60 holds.
	/// </summary>
	[System.NonSerialized]
	public int overallTime;
	[System.NonSerialized]
	public bool isPaused = false;
	[System.NonSerialized]
	public int coinsGenerated = 0;
	[System.NonSerialized]
	public int carsGenerated = 0;
	[System.NonSerialized]
	public int oilGenerated = 0;
	[System.NonSerialized]
	public int roadWorkGenerated;
	[System.NonSerialized]
	public int policeChase;
	[System.NonSerialized]
	public int policeChaseBonus;
	[System.NonSerialized]
	public int policeChaseBonusBasic;
	[System.NonSerialized]
	public int policeChaseBonusVideo;
	[System.NonSerialized]
	public float distancePolice;
	[System.NonSerialized]
	public float speedOver60;
	[System.NonSerialized]
	public bool gasFinished;
	[System.NonSerialized]
	public bool gasFinishedBasic;
	[System.NonSerialized]
	public bool gasFinishedVideo;
	/// <summary>
	/// Fuel seconds actually burned, counted up alongside the gameTime countdown; bonus-mode
	/// traffic waits for it to pass 2.5.
	/// </summary>
	public float totalTime = 0;
	/// <summary>
	/// Fuel capacity for this run; refills clamp gameTime to it.
	/// </summary>
	public float startMaxTime;
	public bool coinMagnetBoost;
	public bool cashMultiplier;
	public bool turbo;
	public bool fasterNitroRefill;
	public bool over60;
	public bool oppositeDirection;
	/// <summary>
	/// Set only for two-way mode in FirstStart; the wrong-way tracking in Update runs only when it
	/// is true.
	/// </summary>
	private bool oppositeDirectionAvailable;
	private float oppositeDirectionZ;
	public CarCamera carCamera;
	public PlayerCarControl playerObj;
	public GameObject policeCar;
	public int carCount = 0;
	public GameObject startCar;
	/// <summary>
	/// Sampled at startTime / 2, so its range from 0 to 1 spans the first two seconds of the
	/// launch; its value scales the start speed.
	/// </summary>
	public AnimationCurve startCurve;
	public bool repaired;
	public GameObject repairPopup;
	public GameObject bossRepairPopup;
	public TextMesh continuePrice;
	public TextMesh bossContinuePrice;
	public GameObject[] repairIconCrash;
	public GameObject[] repairIconTimeout;
	public GameObject[] repairIconBusted;
	/// <summary>
	/// x position at the end of the launch; distanceTravelled is measured from it.
	/// </summary>
	public float startPlayerCarPosition;
	private float startVelocity = 0;
	private float startTime;
	public GameBoolButton nitroBtn;
	public int nitroUpgrade;
	public float nitroUsedTime;
	/// <summary>
	/// Seconds since the traffic limit was last raised.
	/// </summary>
	private float timeToTraffic;
	/// <summary>
	/// x of the last placed star. Zero means none has been placed yet, which starts a group
	/// immediately.
	/// </summary>
	private float lastCoinPos;
	/// <summary>
	/// x of the last canister spawn point; the next canister waits until the player is 10 units
	/// past it.
	/// </summary>
	private float canisterLastPosition;
	/// <summary>
	/// x at which the last word pickup was placed.
	/// </summary>
	private float coin4LastPosition;
	/// <summary>
	/// Spacing between word pickups, shortened in FirstStart for cars with a moreStars bonus.
	/// </summary>
	private float distanceToCoin4;
	public int coin4Collected;
	public bool nitro;
	/// <summary>
	/// In both nitro input schemes, this records whether the button has been released since the
	/// last state change, so one held press causes only one change.
	/// </summary>
	public bool nitroReady = true;
	/// <summary>
	/// Starts at 1. FirstStart multiplies it by the car's factor and then adds the cash boost and
	/// decal bonuses.
	/// </summary>
	public float cashModifier = 1f;
	public float expModifier = 1f;
	public float pointsModifier = 1f;

	public Texture postapoDayCube;
	public Texture postapoNightCube;
	public Texture winterCube;
	public Texture beachCube;
	public Texture desertCube;
	public Texture TokioCube;
	public Texture lasVegasCube;

	public int overTakeNum;
	public int overTakeSum;

	public float timeOver60;
	public float timeOver100;
	public float distanceOver100;
	public float distanceOver100Basic;
	public float distanceOver100Video;

	public int speedUpgradeNum;
	public int nitroUpgradeNum;
	public int tankUpgradeNum;

	public float speedUpgradeVal;
	public float nitroUpgradeVal;
	public float tankUpgradeVal;

	/// <summary>
	/// Extra revives. Each crash with one left is spent on BonusLife instead of the repair popup;
	/// running out of fuel never uses it.
	/// </summary>
	public int bonusLife;
	public float extraTime;
	public float moreCoins;
	public float moreStars;
	/// <summary>
	/// The car's head start. It is added to the distance counters at the start and inside the
	/// distanceTravelled formula every frame.
	/// </summary>
	public float headStart;
	public float easyNearMiss;
	public float easyCombo;

	public int[] gearSlow = new int[6];

	public int steeringType = 2;
	public int steeringMod = 1;

	public bool isRadarOnTrack;

	/// <summary>
	/// Yaw for the next star. It advances 30 degrees per star and wraps at 360, so neighbouring
	/// stars are visibly staggered.
	/// </summary>
	private float coinStartRot;

	public bool policeMode;
	public GameObject policeRadar;
	public GameObject police;
	public GameObject canister;
	public bool canCheckSpeed;
	public bool bonusStage;
	public bool busted;
	public bool bustedResult;
	/// <summary>
	/// While true, a stretch at maximum speed is open, and its starting distance is held in
	/// maxSpeedStartDistance.
	/// </summary>
	private bool onMaxSpeed;
	private float maxSpeedStartDistance;
	private float maxSpeedEndDistance;
	private float oppDirDistanceStart;
	public GameObject coin;
	/// <summary>
	/// Set when a star group stopped early because no free track was found. lastCoinGroupDebit then
	/// holds the stars not placed, and the next group adds them on.
	/// </summary>
	private bool lastCoinGroupCut;
	private int lastCoinGroupDebit;
	private Transform nitroParticleTr;
	public GameObject coin4;
	public GameObject coin4Gear;
	public GameObject coin4Tbulls;
	public GameObject nitroParticle;
	public bool coinMissed;
	public Texture cubemapSky;
	public GameObject policeLight;
	public TextMesh policeDate;
	public TextMesh policeDistance;

 	/// <summary>
 	/// Makes the game-over handling in Update run once per game over; ContinueGame and LateContinue
 	/// clear it.
 	/// </summary>
 	private bool repairPopupInvoked;
	private int minStarsInGroup;
	private int maxStarsInGroup;
	private float starsMean;

	/// <summary>
	/// One index per letter of the word chosen by SetWord.
	/// </summary>
	public int[] wordArray;

	public bool canUpdateConditions;
	public PoliceCatch policeCatch;

	/// <summary>
	/// Number of continues taken. Zero means the first life, which selects the Basic counters; each
	/// continue also raises the continue price.
	/// </summary>
	public int continueCounter;

	public bool radarLimitReached;
	/// <summary>
	/// Fractional remainder carried between continues while radarLimit is raised in whole steps.
	/// </summary>
	public float extraRadar;

	/// <summary>
	/// True after a continue bought with a watched video. It selects the Video counters until the
	/// next repair popup clears it.
	/// </summary>
	public bool videoContinue;

	public string crashType;

	public bool tutorialRace;

	/// <summary>
	/// Awake replaces these steering and speed values with stored PlayerPrefs values or its own
	/// defaults, and StartGame stores them again.
	/// </summary>
	public float turnSpeed2_1GUI = 2.2f;
	public float turnSpeed2_2GUI = 1.1f;

	public float moveSideSpeed1_GUI = 0.008f;
	public float moveSideSpeed2_GUI = 0.024f;

	public int speed_GUI = 200;
	public int speed_GUI2 = 200;

	public float maxTurn1_GUI = 0.7f;
	public float maxTurn2_GUI = 0.35f;

	public float tiltVal_GUI = 2;

	public int spotsNum_GUI = 16;

	public float turnToZeroSpeed1_GUI = 2.2f;
	public float turnToZeroSpeed2_GUI = 1f;

	private float value;

	/// <summary>
	/// Lane-chance timing and range for the traffic coroutines, replaced in LateStart from Global.
	/// </summary>
	float timeToChangeInterval = 5.0f;
	float minChance = 40.0f;
	float maxChance = 60.0f;
	float timeChange = 45.0f;
	float changeChance = 60.0f;
	float startSpeedMulti;
	/// <summary>
	/// Stops gameplay music if a SoundManager still exists and clears the singleton so nothing
	/// keeps using a destroyed controller. It then destroys the rigidbody, collider, game object
	/// and this component.
	/// </summary>
	void OnDestroy () {
		if (SoundManager.instance != null) {
			SoundManager.instance.StopGamePlayMusic();
		}
		instance = null;
		Destroy (this.gameObject.GetComponent<Rigidbody>());
		Destroy (this.gameObject.GetComponent<Collider>());
		Destroy (this.gameObject);
		Destroy (this);
	}

	void Awake () {
		// Ads are turned off for the whole race.
		Global.noAds = true;
		instance = this;
		// Low-memory devices draw fog 50 units closer at both the start and end distances.
		if (Global.lowMemory) {
			RenderSettings.fogStartDistance = 110;
			RenderSettings.fogEndDistance = 150;
		} else {
			RenderSettings.fogStartDistance = 160;
			RenderSettings.fogEndDistance = 200;
		}
		if (Global.tutorial) {
			tutorialRace = true;
		}

		// Each key falls back to the default shown when nothing has been stored yet.
		turnSpeed2_1GUI = PlayerPrefs.GetFloat("turnSpeed2_1GUI", 8);
		turnSpeed2_2GUI = PlayerPrefs.GetFloat("turnSpeed2_2GUI", 4);

		moveSideSpeed1_GUI = PlayerPrefs.GetFloat("moveSideSpeed1_GUI", 0.008f);
		moveSideSpeed2_GUI = PlayerPrefs.GetFloat("moveSideSpeed2_GUI", 0.024f);

		speed_GUI = PlayerPrefs.GetInt("speed_GUI", 200);
		speed_GUI2 = PlayerPrefs.GetInt("speed_GUI2", 220);

		maxTurn1_GUI = PlayerPrefs.GetFloat("maxTurn1_GUI", 0.8f);
		maxTurn2_GUI = PlayerPrefs.GetFloat("maxTurn2_GUI", 0.4f);

		tiltVal_GUI = PlayerPrefs.GetFloat("tiltVal_GUI", 2);

		spotsNum_GUI = PlayerPrefs.GetInt("spotsNum_GUI", 16);

		turnToZeroSpeed1_GUI = PlayerPrefs.GetFloat("turnToZeroSpeed1_GUI", 4);
		turnToZeroSpeed2_GUI = PlayerPrefs.GetFloat("turnToZeroSpeed2_GUI", 1.8f);
	}

	/// <summary>
	/// Called once when the launch ends; all later distance is measured from this x.
	/// </summary>
	public void SetStartPosition () {
		startPlayerCarPosition = playerObj.transform.position.x;
	}
	/// <summary>
	/// Runs from Update at the moment the launch finishes. It saves the tuning values, starts
	/// traffic spawning and the lane-chance coroutine, picks the word, starts any boss race, and
	/// enters police mode in bonus play.
	/// </summary>
	public void StartGame() {
		PlayerPrefs.SetFloat("turnSpeed2_1GUI", turnSpeed2_1GUI);
		PlayerPrefs.SetFloat("turnSpeed2_2GUI", turnSpeed2_2GUI);

		PlayerPrefs.SetFloat("moveSideSpeed1_GUI", moveSideSpeed1_GUI);
		PlayerPrefs.SetFloat("moveSideSpeed2_GUI", moveSideSpeed2_GUI);

		PlayerPrefs.SetInt("speed_GUI", speed_GUI);
		PlayerPrefs.SetInt("speed_GUI2", speed_GUI2);

		PlayerPrefs.SetFloat("maxTurn1_GUI", maxTurn1_GUI);
		PlayerPrefs.SetFloat("maxTurn2_GUI", maxTurn2_GUI);

		PlayerPrefs.SetFloat("tiltVal_GUI", tiltVal_GUI);

		PlayerPrefs.SetInt("spotsNum_GUI", spotsNum_GUI);

		PlayerPrefs.SetFloat("turnToZeroSpeed1_GUI", turnToZeroSpeed1_GUI);
		PlayerPrefs.SetFloat("turnToZeroSpeed2_GUI", turnToZeroSpeed2_GUI);

		StartCoroutine (GenerateTraffic());
		// With spawnType 0 the player-lane chance is re-rolled forever; any other type sets it
		// once after timeChange seconds.
		if (TrafficGenerator.instance.spawnType == 0) {
			StartCoroutine(ChangeCarTrackChance());
		} else {
			StartCoroutine (ChangeCarTrackChance2());
		}

		gameReady = true;

        SetWord ();
		playerObj.turnValue = 0;
		if (BossRace.instance != null)BossRace.instance.StartRace ();
		if (Global.playModeType == Global.PlayModeType.bonus) StartPoliceMode ();

		playerObj.smoke.SetActive (false);
		policeCatch.LateStart();
    }

    /// <summary>
    /// Picks a random word from the list matching Global.wordSize, which is expected to be 3 to 7,
    /// and maps each letter to an index: A 0, C 1, E 2, G 3, I 4, N 5, R 6, W 7, D 8. Letters
    /// outside this set keep 0. For example, "RACE" becomes 6, 0, 1, 2. WordProgress is then
    /// prepared for letters, gears or the third pickup type depending on Global.coin4Type.
    /// </summary>
    public void SetWord() {
            string word = string.Empty;
            int length = Global.wordSize;
            switch (length) {
                case 3:
                    word = LettersData.instance.words3[UnityEngine.Random.Range(0, LettersData.instance.words3.Length)];
                    break;
                case 4:
                    word = LettersData.instance.words4[UnityEngine.Random.Range(0, LettersData.instance.words4.Length)];
                    break;
                case 5:
                    word = LettersData.instance.words5[UnityEngine.Random.Range(0, LettersData.instance.words5.Length)];
                    break;
                case 6:
                    word = LettersData.instance.words6[UnityEngine.Random.Range(0, LettersData.instance.words6.Length)];
                    break;
                case 7:
                    word = LettersData.instance.words7[UnityEngine.Random.Range(0, LettersData.instance.words7.Length)];
                    break;
            }
            // Sized by wordSize rather than by the word, so the loop below reads exactly that many
            // characters.
            wordArray = new int[length];
            for (int i = 0; i < length; i++) {
                switch (word.Substring(i,1)) {
                    case "A":
                        wordArray[i] = 0;
                        break;
                    case "C":
                        wordArray[i] = 1;
                        break;
                    case "E":
                        wordArray[i] = 2;
                        break;
                    case "G":
                        wordArray[i] = 3;
                        break;
                    case "I":
                        wordArray[i] = 4;
                        break;
                    case "N":
                        wordArray[i] = 5;
                        break;
                    case "R":
                        wordArray[i] = 6;
                        break;
                    case "W":
                        wordArray[i] = 7;
                        break;
                    case "D":
                        wordArray[i] = 8;
                        break;
                }
            }

            // Only the letter type passes the word itself to WordProgress; the other two types
            // need no word.
            switch (Global.coin4Type) {
                case 0:
                        WordProgress.instance.SetLetters(word);
                    break;
                case 1:
                    WordProgress.instance.SetGears();
                    break;
                case 2:
                    WordProgress.instance.SetTbulls();
                    break;
            }
        }
		
		 /// <summary>
		 /// Turns on the world and interface nitro particles, the start sound and the car's nitro.
		 /// NitroCount is started by name so that NitroOff can stop it by name. The tutorial arrow
		 /// is hidden only at step 4 with brakeStep 1.
		 /// </summary>
		 public void  NitroOn  () {
			if (playerObj != null) {
				if (Global.tutorial && TutorialController.instance.step == 4 && TutorialController.instance.brakeStep == 1) {
					TutorialController.instance.HideNitroArrow();
				}
				nitroParticle.SetActive (true);
				GameInterface.instance.nitroParticle.SetActive (true );
				SoundManager.instance.PlayNitroStart (false);
				playerObj.StartNitro();
				StartCoroutine("NitroCount");
			}
		}

		 /// <summary>
		 /// Reverses NitroOn and stops the per-burst timer, so the next burst counts from zero.
		 /// </summary>
		 public void  NitroOff  () {
			if (playerObj != null) {
				nitroParticle.SetActive (false);
				GameInterface.instance.nitroParticle.SetActive (false );
				SoundManager.instance.StopNitroStart (true );
				SoundManager.instance.PlayNitroEnd (true );
				playerObj.StopNitro();
				StopCoroutine("NitroCount");
			}
		}

		/// <summary>
		/// Reports the whole seconds of the current burst to achievements once per second until
		/// stopped.
		/// </summary>
		IEnumerator NitroCount(){
			float time = 0;
			while (true) {
				yield return new WaitForSeconds(1);
				time++;
				AchievementsManager.instance.NitroTime(Mathf.RoundToInt(time));
			}
		}
		/// <summary>
		/// Spawns traffic forever. In bonus mode it skips spawning until 2.5 seconds of fuel time
		/// have passed. The wait shrinks as trafficCarLimit grows: a limit of 4 waits 2 seconds,
		/// and 8 waits 1 second.
		/// </summary>
		IEnumerator GenerateTraffic() {
			while (true) {
				if (Global.playModeType != Global.PlayModeType.bonus || totalTime > 2.5f) TrafficGenerator.instance.GenerateTrafficCars();
				yield return new WaitForSeconds(8 / trafficCarLimit);
			}
		}

		/// <summary>
		/// Defers setup until the loader reports done; LateStart then runs through Invoke with zero
		/// delay.
		/// </summary>
		void Start () {
			StartCoroutine ("WaitForLoader");
		}

		IEnumerator WaitForLoader () {
			while (!Global.loaderDone)
				yield return null;
			Invoke("LateStart", 0);
		}

		/// <summary>
		/// Copies spawn, traffic and star tuning from Global and GameParameters into fields that
		/// Update and FirstStart read.
		/// </summary>
		void LateStart () {
			Global.SetLastActivity();
            SoundManager.instance.PlayGamePlayMusic ();
            EngineSoundController.instance.SetVolume(PrefsManager.prefsContainer.soundValue * 0.6f);
            AchievementsManager.instance.ResetOneGameAchievs ();
            GameInterface.instance.nitroMat.SetVector ("_ColorThresholds",new Vector4(0,1,0,0));
            nitroParticleTr = nitroParticle.transform;
            minStarsInGroup = Global.minStarsInGroup;
            maxStarsInGroup = Global.maxStarsInGroup;
            // Midpoint of the group size bounds; for example, 2 and 5 give 3.5. Update scales it
            // by moreCoins to enlarge groups.
            starsMean = (minStarsInGroup + maxStarsInGroup) / 2.0f;
            trafficCarLimit = Global.trafficCarLimit;
            trafficCarLimitMax = Global.trafficCarLimitMax;
            timeToChangeInterval = Global.timeToChangeInterval;
            minChance = Global.minChance;
            maxChance = Global.maxChance;
            timeChange = Global.timeChange;
            changeChance = Global.changeChance;
            coin4TrackChance = Global.coin4Chance;
            distanceToCoin4 = Global.coin4Distance;
            coin4FarTrackChance = Global.coin4FarTrackChance;

            coinsDif = (int)GameParameters.instance.distanceBetweenStarsInGroup;
            coinsGroupsDif = GameParameters.instance.minDistToNextStarGroup;
            distanceBetweenCarAndNextStarGroup = GameParameters.instance.distanceBetweenCarAndNextStarGroup;
            if (Global.playModeType != Global.PlayModeType.bonus) {
                startSpeed = GameParameters.instance.speedOnStart;
                bonusStage = false;
            } else {
                // Bonus mode always drives car 10 and starts four below its top speed.
                startSpeed = CarsData.instance.cars[10].maxSpeed - 4;
                bonusStage = true;
            }
            canisterModifier = GameParameters.instance.canisterModificator;
            canisterCapacity = GameParameters.instance.canisterCapacity;
            // In the tutorial, the car is built here immediately.
            if (Global.tutorial) {
                instance.FirstStart ();
                GameInterface.instance.SetBoosts ();
                GameInterface.instance.EnableInterface();
            }
        }

        /// <summary>
        /// Rolls a new chance between minChance and maxChance every timeToChangeInterval seconds.
        /// </summary>
        IEnumerator ChangeCarTrackChance () {
            while (true) {
                TrafficGenerator.instance.carOnPlayersTrackChance = UnityEngine.Random.Range(minChance, maxChance);
                yield return new WaitForSeconds(timeToChangeInterval);
            }
        }

        /// <summary>
        /// Waits timeChange seconds once, sets a fixed chance and ends.
        /// </summary>
        IEnumerator ChangeCarTrackChance2() {
            yield return new WaitForSeconds(timeChange);
            TrafficGenerator.instance.carOnPlayersTrackChance = changeChance;
            yield return null;
        }

        /// <summary>
        /// Builds the player car and applies its stats. It chooses the active car, or car 10 in
        /// bonus mode, loads its prefab, and combines cash, experience, life, star and head-start
        /// modifiers. It then either applies saved upgrades, paint and decal, or in bonus mode a
        /// random paint job. Finally it positions the car on the launch carrier, marks two-way
        /// tracks and starts speed sampling. Update's launch needs playerObj and startCar as set
        /// here.
        /// </summary>
        public void FirstStart() {
            canUpdateConditions = true;
            if (!Global.tutorial) {
                GameInterface.instance.ShowObjectives ();
            }
            startCar.SetActive(true);
            int basicCarNr;
            if (Global.playModeType != Global.PlayModeType.bonus) {
                basicCarNr = Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr);
            } else {
                basicCarNr = 10;
            }

            string playerCarPath = "Prefabs/PlayerCars2/";
            if (Global.playModeType != Global.PlayModeType.bonus) {
                playerCarPath += CarsData.instance.cars[basicCarNr].name;

            } else {
                    playerCarPath += "Car_44";
            }

            GameObject playerC = Instantiate (Resources.Load (playerCarPath, typeof (GameObject))) as GameObject;
            playerObj = playerC.GetComponent<PlayerCarControl>();
        
            // For example, a car factor of 1.2 gives 1.2, and a cash boost value of 1.5 then adds
            // 0.5 for 1.7.
            cashModifier *= CarsData.instance.cars[basicCarNr].cashModifier;
            if (cashMultiplier) {
                cashModifier += BoostsData.instance.cashMultiplierValue - 1;
            }
            expModifier += CarsData.instance.cars[basicCarNr].expModifier;
            bonusLife += CarsData.instance.cars[basicCarNr].bonusLife;
            playerObj.oilBraking += CarsData.instance.cars[basicCarNr].oilBraking;
            pointsModifier = CarsData.instance.cars[basicCarNr].pointsModifier;
            moreCoins = CarsData.instance.cars[basicCarNr].moreCoins;
            // A moreStars value of 0 means no bonus. Otherwise, star chance is multiplied by it;
            // 1.2 raises it by a fifth.
            if (CarsData.instance.cars[basicCarNr].moreStars != 0)
                TrafficGenerator.instance.coin2Chance *= CarsData.instance.cars[basicCarNr].moreStars;
            headStart = CarsData.instance.cars[basicCarNr].headStart;
            distanceTravelled += headStart;
            distanceTravelledBasic += headStart;
            if (BossRace.instance != null) BossRace.instance.UpdateStartValue();
            easyNearMiss = CarsData.instance.cars[basicCarNr].easyNearMiss;
            easyCombo = CarsData.instance.cars[basicCarNr].easyCombo;

            // Multiplying by 2 minus moreStars shortens spacing for the same bonus; 1.2 gives 0.8
            // times the distance.
            if (CarsData.instance.cars[basicCarNr].moreStars != 0)
                distanceToCoin4 *= (2 - CarsData.instance.cars[basicCarNr].moreStars);

            if (Global.playModeType != Global.PlayModeType.bonus) {
                CarInfo carInfo = CarInfo.Load(CarsData.instance.cars[basicCarNr]);

                speedUpgradeNum = carInfo.speed;
                nitroUpgradeNum = carInfo.nitro;
                tankUpgradeNum = carInfo.tankCapacity;

                // Each loop sums the first N upgrade increments, where N is the saved upgrade
                // level; level 2 with 0.05 and 0.05 gives 0.1.
                for (int i = 0; i < speedUpgradeNum; i++) {
                    speedUpgradeVal += CarsData.instance.cars[basicCarNr].upgradeSpeedAdd[i];
                }
                for (int i = 0; i < nitroUpgradeNum; i++) {
                    nitroUpgradeVal += CarsData.instance.cars[basicCarNr].upgradeNitroAdd[i];
                }
                for (int i = 0; i < tankUpgradeNum; i++) {
                    tankUpgradeVal += CarsData.instance.cars[basicCarNr].upgradeTankAdd[i];
                }

                // Special cars keep their own material; others get the saved color, specular
                // color, decal and sky cube.
                if (!playerObj.special) {
                    playerObj.bodyRenderer.material.SetColor("_Color", CarsData.instance.colors[carInfo.color]);
                    playerObj.bodyRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[carInfo.color]);
                    if (carInfo.decal >= 0) {
                        // Decals add their cash bonus in the same way as the boost: the factor
                        // minus one.
                        cashModifier += DecalsData.instance.cashModifier[carInfo.decal] - 1;
                        playerObj.bodyRenderer.material.SetTexture("_Decal", CarsData.instance.decals[carInfo.decal]);
                        playerObj.bodyRenderer.material.SetColor("_DecalColor", CarsData.instance.decalColors[carInfo.decalColor]);
                    } else {
                        playerObj.bodyRenderer.material.SetTexture("_Decal", null);
                    }

					playerObj.bodyRenderer.material.SetTexture("_Cube", postapoDayCube);
					playerObj.glassRenderer.material.SetTexture("_Cube", postapoDayCube);
                }

                // The gear list is rebuilt from Duplicate() results before any upgrade scaling is
                // applied.
                int gearsNum = CarsData.instance.cars[basicCarNr].gears.Length;
                playerObj.gears = new PlayerCarControl.Gear[gearsNum];
                for (int i = 0; i < playerObj.gears.Length; i++) {
                    playerObj.gears[i] = CarsData.instance.cars[basicCarNr].gears[i].Duplicate();
                }

                playerObj.brakeController = CarsData.instance.cars[basicCarNr].brakeController.Duplicate();
                playerObj.turnSpeed = CarsData.instance.cars[basicCarNr].turnSpeed;
                playerObj.nitroTime = CarsData.instance.cars[basicCarNr].nitroTime;

                // Only the top gear receives the speed upgrade; with 0.1, a top speed of 200
                // becomes 220.
                for (int i = 0; i < playerObj.gears.Length; i++) {
                    if (i == playerObj.gears.Length - 1) {
                        playerObj.gears[i].maxVel *= (1 + speedUpgradeVal);
                    }
                }

                playerObj.nitroTime *= (1 + nitroUpgradeVal);
                nitroUpgrade = carInfo.nitro;
                nitroTime = playerObj.nitroTime;

                // Fuel is the tank capacity plus tank upgrades, plus decal extra time when a decal
                // is set.
                gameTime = CarsData.instance.cars[basicCarNr].tankCapacity + tankUpgradeVal;
                if (carInfo.decal >= 0 && Global.playModeType != Global.PlayModeType.bonus) {
                    extraTime = DecalsData.instance.extraTime[carInfo.decal];
                    gameTime += extraTime;
                }
                GameInterface.instance.startTime = gameTime;
                startMaxTime = gameTime;
                // These look up the active car again through the same conversion used for
                // basicCarNr.
                playerObj.rotTimeLR = CarsData.instance.cars[Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr)].rotTimeLR;
                playerObj.rotTimeF = CarsData.instance.cars[Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr)].rotTimeF;
                playerObj.rotTimeB = CarsData.instance.cars[Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr)].rotTimeB;

                playerObj.maxRotLR = CarsData.instance.cars[Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr)].maxRotLR;
                playerObj.maxCarRot = CarsData.instance.cars[Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr)].maxCarRot;
                playerObj.maxRotFB = CarsData.instance.cars[Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr)].maxRotFB;
            } else {
                // Bonus play stores the current time as a string in prefs and saves it before
                // building the car.
                PrefsManager.prefsContainer.lockTime = DateTime.Now.ToString ();
                PrefsManager.instance.SavePrefs ();
                int bodyColor = UnityEngine.Random.Range (0, CarsData.instance.colors.Length);
                // A lower bound of -1 includes the no-decal case.
                int decal = UnityEngine.Random.Range (-1, CarsData.instance.decals.Length);
                int decalColor = UnityEngine.Random.Range (0, CarsData.instance.decalColors.Length);

                playerObj.bodyRenderer.material.SetColor("_Color", CarsData.instance.colors[bodyColor]);
                playerObj.bodyRenderer.material.SetColor("_SpecColor", CarsData.instance.specularColors[bodyColor]);
            
                if (decal >= 0) {
                    playerObj.bodyRenderer.material.SetTexture("_Decal", CarsData.instance.decals[decal]);
                    playerObj.bodyRenderer.material.SetColor("_DecalColor", CarsData.instance.decalColors[decalColor]);
                } else {
                    playerObj.bodyRenderer.material.SetTexture("_Decal", null);
                }

				playerObj.bodyRenderer.material.SetTexture("_Cube", postapoDayCube);
				playerObj.glassRenderer.material.SetTexture("_Cube", postapoDayCube);

                int bonusCarNr = 10;
                playerObj.gears = CarsData.instance.cars[bonusCarNr].gears;

                playerObj.brakeController = CarsData.instance.cars[bonusCarNr].brakeController;
                playerObj.turnSpeed = CarsData.instance.cars[bonusCarNr].turnSpeed;

                playerObj.rotTimeLR = CarsData.instance.cars[bonusCarNr].rotTimeLR;
                playerObj.rotTimeF = CarsData.instance.cars[bonusCarNr].rotTimeF;
                playerObj.rotTimeB = CarsData.instance.cars[bonusCarNr].rotTimeB;

                playerObj.gears = new PlayerCarControl.Gear[CarsData.instance.cars[bonusCarNr].gears.Length];
                for (int i = 0; i < playerObj.gears.Length; i++) {
                    playerObj.gears[i] = CarsData.instance.cars[bonusCarNr].gears[i].Duplicate();
                }

                playerObj.brakeController = CarsData.instance.cars[bonusCarNr].brakeController.Duplicate();
                playerObj.turnSpeed = CarsData.instance.cars[bonusCarNr].turnSpeed;
                playerObj.nitroTime = CarsData.instance.cars[bonusCarNr].nitroTime;
                nitroTime = playerObj.nitroTime;

                gameTime = CarsData.instance.cars[bonusCarNr].tankCapacity;
                GameInterface.instance.startTime = gameTime;
                startMaxTime = gameTime;

                playerObj.rotTimeLR = CarsData.instance.cars[bonusCarNr].rotTimeLR;
                playerObj.rotTimeF = CarsData.instance.cars[bonusCarNr].rotTimeF;
                playerObj.rotTimeB = CarsData.instance.cars[bonusCarNr].rotTimeB;

                playerObj.maxRotLR = CarsData.instance.cars[bonusCarNr].maxRotLR;
                playerObj.maxCarRot = CarsData.instance.cars[bonusCarNr].maxCarRot;
                playerObj.maxRotFB = CarsData.instance.cars[bonusCarNr].maxRotFB;

            }
            // Falls back to the CarCamera on the main camera when none is assigned.
            if (carCamera == null) {
                carCamera = Camera.main.GetComponent<CarCamera>();
            }
            
            // The tutorial car starts slightly off the track center in z.
            if (Global.tutorial) {
                playerObj.transform.position = new Vector3(10, 0, -2.17f);
            } else {
                playerObj.transform.position = new Vector3(10, 0, 0);
            }
            carCamera.targetTrans = playerObj.transform;
            carCamera.SetStartValues();
            // Two-way play marks two tracks as oncoming: 2 and 3 in the Tokyo scene, 0 and 1
            // elsewhere. This matches the z comparison used by the wrong-way checks in Update.
            if (Global.playModeType == Global.PlayModeType.twoWay) {
                if (Global.sceneType == Global.SceneType.tokyo) {
                    tracks [2].backward = true;
                    tracks [3].backward = true;
                } else {
                    tracks [0].backward = true;
                    tracks [1].backward = true;
                }

                oppositeDirectionAvailable = true;
            }
            // The car rides on startCar, 1.1 units behind its center, and Update moves the carrier
            // during the launch.
            startCar.transform.position = new Vector3(playerObj.transform.position.x + 1.1f , playerObj.transform.position.y, playerObj.transform.position.z);
        playerObj.transform.parent = startCar.transform;
        if (CamTest.instance.camNum == 1) carCamera.StartCamera();
        // The camera switch is delayed to the next frame by a zero-delay Invoke.
        Invoke("LoadCamera", 0);
        playerObj.transform.localPosition = new Vector3 (0, 0, -1.1f);
        nitroParticleTr.position = playerObj.transform.position;
        nitroParticleTr.position = new Vector3 (nitroParticleTr.position.x, nitroParticleTr.position.y + 2, nitroParticleTr.position.z);
        nitroParticleTr.localRotation = Quaternion.Euler (new Vector3 (0, 90, 0));
        playerObj.isMoving = false;
        SoundManager.instance.PlayWheelSpinSound ();
        StartCoroutine (CheckSpeed ());
        isPaused = false;
        playerObj.SetCarData ();
    }
    private void LoadCamera () {
        CamTest.instance.ForceChangeCam();
    }
		/// <summary>
		/// Every second while over60 holds, it adds the speed times 0.277777 (about 1/3.6, km/h to
		/// m/s), rounded: 100 gives 28.
		/// </summary>
		private IEnumerator CheckSpeed () {
			while (true) {
				if (over60) {
					overallTime += Mathf.RoundToInt (playerObj.currentSpeed * 0.277777f);
				}
				yield return new WaitForSeconds(1);
			}
		}

		public void  CarDestroyed  () {
				carCount --;
		}

		public void  TrafficCarDestroyed () {
				currentTraffic--;
		}

		private void  ResetChangeTrack () {
			changeTrack = true;
		}

		/// <summary>
		/// Casts down from 10 units above the point over 15 units, on layer 17 only. True means
		/// something of that layer lies there, and the caller rejects the spot.
		/// </summary>
		public bool CheckCoinPosition (Vector3 newCoin) {
			Ray ray = new Ray (new Vector3(newCoin.x, newCoin.y + 10, newCoin.z), Vector3.down);

			RaycastHit hit;
			
			int _layerMask = 1 << 17;

			if (Physics.Raycast(ray, out hit, 15, _layerMask)) {
				return true;
			}
			return false;
		}

		public void CanCheckSpeed(){
			canCheckSpeed = true;
		}

		/// <summary>
		/// Nothing runs until the race is ready, unpaused and loaded.
		/// </summary>
		void Update () {
			if (!gameReady || isPaused || !Global.loaderDone) return;
	 		// Launch phase: engine RPM rises from 1000 to 6000 over the first 0.4 seconds, holds,
	 		// then falls by 5000 over each half second after 1.5 seconds.
	 		if (starting) {
				startTime += Time.deltaTime;
				if (startTime < 0.4f) {
					// For example, at 0.2 seconds the RPM is 1000 + 0.5 × 5000 = 3500.
					EngineSoundController.instance.SetRPM (1000 + (startTime / 0.4f) * 5000 );
				} 
				if (startTime > 1.5f) {
					EngineSoundController.instance.SetRPM (6000 - ((startTime - 1.5f) / 0.5f) * 5000 );
				}
				value = startCurve.Evaluate(startTime / 2);
                if (Global.playModeType != Global.PlayModeType.bonus) {
                    startSpeedMulti = 1.04f;
                } else {
                    startSpeedMulti = 1.04f;
                }
				// The carrier speed is the curve value times startSpeed times 1.04, and the
				// carrier moves in x by that speed converted through Global.GetUnitySpeed.
				startVelocity = value * startSpeed * startSpeedMulti;
				startCar.transform.position += new Vector3 (Global.GetUnitySpeed(startVelocity) * Time.deltaTime, 0, 0);	
				playerObj.currentSpeed = (int) startVelocity;
				// The small tolerance lets float curve values end the launch. The car is then
				// detached and the carrier hidden before the race starts.
				if (startVelocity >= startSpeed * startSpeedMulti - 0.001f) {
					Invoke ("CanCheckSpeed", 0);
					playerObj.transform.parent = null;
					playerObj.isMoving = true;
					startCar.SetActive (false);
					// Steps up gears until one's range holds startSpeed: minVel at or below it and
					// maxVel above it.
					while (playerObj.gears[playerObj.gearIndex].minVel > startSpeed || playerObj.gears[playerObj.gearIndex].maxVel <= startSpeed) {
						if (playerObj.gearIndex < playerObj.gears.Length - 1) {
							playerObj.gearIndex++;
						} 
					}
					SetStartPosition();
					StartGame ();
					starting = false;
					if (Global.tutorial) {
						TutorialController.instance.ShowChooseSteeringPopup();
					}
				}
			} else {
				// Race phase: raises the traffic limit by one every timeToNewCar seconds, up to
				// the maximum.
				timeToTraffic += Time.deltaTime;
				if (timeToTraffic >= TrafficGenerator.instance.timeToNewCar){
					timeToTraffic = 0;
					if (trafficCarLimit < trafficCarLimitMax)
						trafficCarLimit += 1;
				}
				// Nitro particles stay 60 units ahead of the car in x.
				nitroParticleTr.position = new Vector3( playerObj.transform.position.x+60, nitroParticleTr.position.y, nitroParticleTr.position.z);
				if (policeMode) {
					distancePolice += playerObj.currentSpeed * 0.277777f * Time.deltaTime;
                    // Shows the distance to the helicopter plus 100, in metres text.
                    policeDistance.text = (100 + Convert.ToInt32(Vector3.Distance(playerObj.transform.position, PoliceCar.instance.helicopter.position))) + " " + TextsData.GetText("meters_short");
				} else {
					if (playerObj.currentSpeed > 60 && gameReady && !policeMode)
						timeOver60 += Time.deltaTime;
                }

				// Above 100, speed time is converted by 0.277777 into distance.
				if (playerObj.currentSpeed > 100 && gameReady) {
					timeOver100 += Time.deltaTime;
					distanceOver100 += playerObj.currentSpeed * 0.277777f * Time.deltaTime;
					if (continueCounter == 0) {
						distanceOver100Basic += playerObj.currentSpeed * 0.277777f * Time.deltaTime;
					} else if (videoContinue) {
						distanceOver100Video += playerObj.currentSpeed * 0.277777f * Time.deltaTime;
					}
				}

				// Opens a max-speed stretch when the rounded speed reaches the rounded max. When
				// it drops below, the stretch length is added to the totals.
				if (Convert.ToInt32 (playerObj.currentSpeed) >= Convert.ToInt32 (playerObj.maxSpeed) && gameReady && !onMaxSpeed && !Global.tutorial) {
					maxSpeedStartDistance = distanceTravelled;
					onMaxSpeed = true;
				} else if (onMaxSpeed && Convert.ToInt32 (playerObj.currentSpeed) < Convert.ToInt32 (playerObj.maxSpeed) && !Global.tutorial) {
					onMaxSpeed = false;
					maxSpeedEndDistance = distanceTravelled;
					maxSpeedDistance += (int)(maxSpeedEndDistance - maxSpeedStartDistance);
					if (continueCounter == 0) {
						maxSpeedDistanceBasic += (int)(maxSpeedEndDistance - maxSpeedStartDistance);
					} else if (videoContinue) {
						maxSpeedDistanceVideo += (int)(maxSpeedEndDistance - maxSpeedStartDistance);
					}
				}

				if (continueCounter == 0) {
					distanceTravelledBasic += playerObj.currentSpeed * 0.277777f * Time.deltaTime;
				} else if (videoContinue) {
					distanceTravelledVideo += playerObj.currentSpeed * 0.277777f * Time.deltaTime;
				}

				// Wrong way means z beyond oppositeDirectionZ, with the side flipped in Tokyo to
				// match the backward tracks. Leaving it resets the run and adds its distance.
				if (oppositeDirectionAvailable && !isPaused) {
					if (oppositeDirection) {
						if (playerObj.transform.position.z > oppositeDirectionZ && Global.sceneType != Global.SceneType.tokyo || playerObj.transform.position.z < oppositeDirectionZ && Global.sceneType == Global.SceneType.tokyo) {
							float newScore = playerObj.currentSpeed * 0.277777f;
							newScore *= Time.deltaTime;
							scoreWrongWay += newScore;
							if (continueCounter == 0) {
								scoreWrongWayBasic += newScore;
							} else if (videoContinue) {
								scoreWrongWayVideo += newScore;
							}
							oppositeDirectionTimeCurr += Time.deltaTime * playerObj.currentSpeed * 0.277777f;
						} else {
							oppositeDirection = false;
							oppositeDirectionTimeCurr = 0;
							oppDirDistance += (int)(distanceTravelled - oppDirDistanceStart);
						}
					} else {
						if (playerObj.transform.position.z > oppositeDirectionZ && Global.sceneType != Global.SceneType.tokyo || playerObj.transform.position.z < oppositeDirectionZ && Global.sceneType == Global.SceneType.tokyo) {
							oppositeDirection = true;
							oppDirDistanceStart = distanceTravelled;
						}
					}
				}
				// High-speed bonus: while speed stays above highSpeedBonusMinSpeed, it accumulates
				// time and distance and spawns stars and word pickups. Dropping below resets
				// over60.
				if (over60 && !Global.tutorial) {
					if (!isPaused) {
                        if (playerObj.currentSpeed > GameParameters.instance.highSpeedBonusMinSpeed && !isPaused) {
							over60TimeCurr += Time.deltaTime * playerObj.currentSpeed * 0.277777f;

							over60Time += Time.deltaTime;
							speedOver60 += Time.deltaTime * playerObj.currentSpeed * 0.277777f;
							
							// A new star group starts once the player has passed the last star by
							// coinsGroupsDif, or when none has been placed yet.
							if (lastCoinPos == 0 || playerObj.transform.position.x - lastCoinPos > coinsGroupsDif) {
                                if (!policeMode || Global.playModeType == Global.PlayModeType.bonus) {
                                    int newTrackIndex = UnityEngine.Random.Range(0, 4);
                                    int lastTrackIndex = newTrackIndex;
                                    // The group size is drawn between bounds raised by starsMean
                                    // times moreCoins and rounded. With bounds 3 and 7, mean 5 and
                                    // moreCoins 0.2, it is drawn from 4 to 8.
                                    float tempCoinsNum = UnityEngine.Random.Range(minStarsInGroup + starsMean * moreCoins, maxStarsInGroup + starsMean * moreCoins);
                                    int coinsNum = Convert.ToInt32(tempCoinsNum);
                                    // Stars left unplaced by a cut group are added to this group.
                                    if (lastCoinGroupCut) {
                                        coinsNum += lastCoinGroupDebit;
                                    }
                                    for (int i = 0; i < coinsNum; i++) {
                                        GameObject newCoin = Instantiate(coin);
                                        coinsGenerated ++;

                                        bool newPosFound = true;
                                        if (coinMagnetBoost) {
                                            // With the magnet boost, the star's box collider
                                            // starts disabled.
                                            BoxCollider b = newCoin.GetComponent<Collider>() as BoxCollider;
                                            b.enabled = false;
                                        }
									    // Stars line up ahead at intervals of coinsDif on a track
									    // center.
									    Vector3 newCoinPos = new Vector3(playerObj.transform.position.x + distanceBetweenCarAndNextStarGroup + i * coinsDif, newCoin.transform.position.y, tracks[newTrackIndex].GetCenter());
                                        // Blocked spots are retried on the track below the
                                        // previous one, then the same track, then the one above,
                                        // each clamped to 0 to 3. If all are blocked, the star is
                                        // dropped.
                                        if (CheckCoinPosition(newCoinPos)) {
                                            newTrackIndex = lastTrackIndex - 1;
                                            if (newTrackIndex < 0) {
                                                newTrackIndex = 0;
                                            }
                                            newCoinPos = new Vector3(newCoinPos.x, newCoinPos.y, tracks[newTrackIndex].GetCenter());
                                            if (CheckCoinPosition(newCoinPos)) {
                                                newTrackIndex = lastTrackIndex;
                                                newCoinPos = new Vector3(newCoinPos.x, newCoinPos.y, tracks[newTrackIndex].GetCenter());
                                                if (CheckCoinPosition(newCoinPos)) {
                                                    newTrackIndex = lastTrackIndex + 1;
                                                    if (newTrackIndex > 3) {
                                                        newTrackIndex = 3;
                                                    }
                                                    newCoinPos = new Vector3(newCoinPos.x, newCoinPos.y, tracks[newTrackIndex].GetCenter());
                                                    if (CheckCoinPosition(newCoinPos)) {
                                                        newPosFound = false;
                                                    }
                                                }
                                            }
                                        }
                                        if (newPosFound) {
                                            newCoin.transform.position = newCoinPos;
    									    newCoin.transform.rotation = Quaternion.Euler(new Vector3(0,coinStartRot,0));
									        coinStartRot += 30;
									        if (coinStartRot >= 360) coinStartRot = 0;
                                        
                                            lastCoinPos = newCoin.transform.position.x;

										    // The next star drifts by -1, 0 or +1 tracks, since
										    // the integer Random.Range excludes its upper bound,
										    // and is kept within 0 to 3.
										    newTrackIndex += UnityEngine.Random.Range (-1, 2);
                                            if (newTrackIndex < 0) {
                                                newTrackIndex = 0;
                                            } else if (newTrackIndex > 3) {
                                                newTrackIndex = 3;
                                            }
                                            lastTrackIndex = newTrackIndex;
                                        } else {
                                            // On the first blocked star, the group stops and
                                            // records the remainder as debt. If the previous group
                                            // was already cut, the debt is cleared instead.
                                            if (!lastCoinGroupCut) {
                                                Destroy(newCoin);
                                                coinsGenerated--;
                                                lastCoinGroupCut = true;
                                                lastCoinGroupDebit = coinsNum - i;
                                                i = coinsNum;
                                            } else {
                                                lastCoinGroupCut = false;
                                                Destroy(newCoin);
                                                lastCoinGroupCut = false;
                                                lastCoinGroupDebit = 0;
                                                i = coinsNum;
                                            }
                                        }
                                    }
                                }
                            }
							
							// A word pickup is due once the player has passed the last one by
							// distanceToCoin4, outside police mode, while fewer than wordSize have
							// been collected.
							if (playerObj.transform.position.x - coin4LastPosition > distanceToCoin4 && !policeMode && coin4Collected < Global.wordSize) {
								int rnd = UnityEngine.Random.Range(0,100);
								int newTrackIndex;
                                int farTrack = 0;
                                // The far track lies on the other side of the road: tracks 0 and 1
                                // map to 3, and tracks 2 and 3 map to 0.
                                switch (GetPlayerTrack()) {
                                    case 0:
                                        farTrack = 3;
                                        break;
                                    case 1:
                                        farTrack = 3;
                                        break;
                                    case 2:
                                        farTrack = 0;
                                        break;
                                    case 3:
                                        farTrack = 0;
                                        break;
                                }
                                // With chances of 50 and 20, rolls 0 to 49 pick the player's
                                // track, 50 to 69 the far track, and 70 to 99 any other track.
                                if (rnd < coin4TrackChance) {
                                    newTrackIndex = GetPlayerTrack();
                                } else if (rnd < coin4TrackChance + coin4FarTrackChance) {
                                    newTrackIndex = farTrack;
                                } else {
                                    newTrackIndex = UnityEngine.Random.Range(0, 4);
                                    while (newTrackIndex == GetPlayerTrack() || newTrackIndex == farTrack) {
                                        newTrackIndex = UnityEngine.Random.Range(0, 4);
                                    }
                                }
                                // Checks 20 units along the traffic direction from a point about
                                // 220 ahead, on the traffic car layer. The pickup is placed only
                                // if no car is there; otherwise the check repeats next frame.
                                Vector3 position = new Vector3(playerObj.transform.position.x + 220 + (10 * ((!tracks[newTrackIndex].backward) ? -1 : 1)), 1, tracks[newTrackIndex].GetCenter());
                                Ray ray = new Ray(position, (!tracks[newTrackIndex].backward) ? Vector3.right : Vector3.left);
                                RaycastHit hit;
									int _layerMask = 1 << TrafficGenerator.instance.trafficCars[0].gameObject.layer;

									if (!Physics.Raycast(ray, out hit, 20, _layerMask)) {
										coin4LastPosition = playerObj.transform.position.x + 220;
                                GameObject newCoin;
                                switch (Global.coin4Type) {
                                    case 0:
								        newCoin = Instantiate(coin4);
									    WordProgress.instance.SetLetters();
                                        break;
                                    case 1:
                                        newCoin = Instantiate(coin4Gear);
                                        break;
                                    default:
                                        newCoin = Instantiate(coin4Tbulls);
                                        break;
                                }
								newCoin.transform.position = new Vector3(playerObj.transform.position.x + 220, newCoin.transform.position.y, tracks[newTrackIndex].GetCenter()) ;
									}
							}
						} else {
							over60TimeCurr = 0;
							over60 = false;
						}
					}
				} else {
					if (playerObj.currentSpeed > GameParameters.instance.highSpeedBonusMinSpeed) {
						over60 = true;
					}
				}
                // Canister spawn uses the same traffic check as word pickups.
                if (playerObj.transform.position.x - canisterLastPosition > 10 && Global.playModeType != Global.PlayModeType.bonus && endlessMode) {
					int newTrackIndex = UnityEngine.Random.Range(0,4);
                    Vector3 position = new Vector3(playerObj.transform.position.x + 220 + (10 * ((!tracks[newTrackIndex].backward) ? -1 : 1)), 1, tracks[newTrackIndex].GetCenter());
                    Ray ray = new Ray(position, (!tracks[newTrackIndex].backward) ? Vector3.right : Vector3.left);
                    RaycastHit hit;
                    int _layerMask = 1 << TrafficGenerator.instance.trafficCars[0].gameObject.layer;

                    if (!Physics.Raycast(ray, out hit, 20, _layerMask)) {
					    // With max speed 200, modifier 0.6 and capacity 6, the canister lands 200
					    // × 0.6 × 5 = 600 units ahead.
					    canisterLastPosition = playerObj.transform.position.x + playerObj.maxSpeed * canisterModifier * (canisterCapacity - 1);
					    GameObject newCanister = Instantiate (canister);
					    newCanister.transform.position = new Vector3(canisterLastPosition, canister.transform.position.y, tracks[newTrackIndex].GetCenter());
                    }
				}
				if (!isPaused && !gameOver) {
					// Fuel burns only outside the tutorial.
					if (gameTime > 0 && !Global.tutorial) {
						gameTime -= Time.deltaTime;
						totalTime += Time.deltaTime;
					}
					// The no-brakes achievement receives the burned time while brakes remain
					// unused.
					if (!playerObj.brakesUsed) {
						AchievementsManager.instance.NoBrakesTime((int)totalTime);
					}
				}
				if (!gameOver) {
					if (gameReady) {
						// Distance is half the x moved plus the head start; moving 300 with
						// headStart 50 gives 200.
						distanceTravelled = Mathf.RoundToInt(((playerObj.transform.position.x - startPlayerCarPosition) / 2) + headStart);
					}
				} else {
					// Game over is handled once. An empty tank turns nitro off, while a crash
					// spends a bonus life or, in the tutorial, revives for free. Otherwise broken
					// glass shows and the repair popup opens a second later.
					if (!repairPopupInvoked) {
						repairPopupInvoked = true;
						if (gameTime <= 0) {
							gasFinished = true;
							if (continueCounter == 0) {
								gasFinishedBasic = true;
							} else if (videoContinue) {
								gasFinishedVideo = true;
							}
							nitro = false;
							nitroReady = false;
							NitroOff ();
							// Within this branch gameTime is at most zero, so only negative speed
							// or an EMP hit leads to the popup.
							if (playerObj.currentSpeed < 0 || gameTime > 0 || playerObj.empHit) {
                                if (Global.tutorial) {
                                    BonusLife ();
                                } else {
                                    if (!GameInterface.instance.brokenGlass.activeSelf) {
                                        GameInterface.instance.brokenGlass.SetActive(true);
                                        Invoke("ShowRepairPopup", 1);
                                    }
                                }
                            }
						} else if (bonusLife > 0) {
                            bonusLife--;
                            BonusLife();
                        } else if (Global.tutorial) {
						BonusLife ();
                        } else {
                            if (!GameInterface.instance.brokenGlass.activeSelf) {
                                GameInterface.instance.brokenGlass.SetActive(true);
                                Invoke("ShowRepairPopup", 1);
                            }
                        }
                    }
                }
                // With toggleNitro set, nitro runs only while the button is held. Otherwise, one
                // press starts it, a second press stops it, and braking also stops it.
                if (Global.toggleNitro) {
                    if (nitroBtn.IsPressed && !nitro && nitroTime > 0 && nitroReady && !playerObj.empHit) {
						nitro = true;
						nitroReady = false;
						NitroOn ();
					} 
					if (!nitroBtn.IsPressed && !nitroReady) {
						nitro = false;
						nitroReady = true;
						NitroOff ();

                    }
                } else {
                    if (nitroBtn.IsPressed && !nitro && nitroTime > 0 && nitroReady && gameTime > 0 && !playerObj.empHit) {
						nitro = true;
						NitroOn ();
					} 
					if (!nitroBtn.IsPressed && nitro && nitroReady) {
						nitroReady = false;
					}
					if (nitroBtn.IsPressed && nitro && !nitroReady) {
						nitro = false;
						NitroOff ();
					}
					if (!nitroBtn.IsPressed && !nitro && !nitroReady) {
						nitroReady = true;
                    }
                    if (instance.playerObj.isBrakesOn && nitro) {
                        nitro = false;
                        nitroReady = true;
                        NitroOff();
                    }
                }
                // While not boosting, nitro refills at nitroRefillFor1s per second, scaled by the
                // upgrade and optionally the boost. It is clamped to capacity, and the gauge
                // shader receives the fraction.
                if (!nitro && nitroTime < playerObj.nitroTime) {
					if (fasterNitroRefill) {
                        nitroTime += Time.deltaTime * GameParameters.instance.nitroRefillFor1s * (1 + nitroUpgradeVal) * BoostsData.instance.nitroRefillAuto;
					} else {
                        nitroTime += Time.deltaTime * GameParameters.instance.nitroRefillFor1s * (1 + nitroUpgradeVal);
                    }
                    if (nitroTime > playerObj.nitroTime) {
						nitroTime = playerObj.nitroTime;
					}
					GameInterface.instance.nitroMat.SetVector ("_ColorThresholds",new Vector4(0,nitroTime / playerObj.nitroTime,0,0));
				}
				// A boost drains one unit per second and is clamped at zero.
				if (nitro && nitroTime > 0) {
					nitroTime -= Time.deltaTime;
					nitroUsedTime += Time.deltaTime;
					if (nitroTime < 0) {
						nitroTime = 0;
					}
					GameInterface.instance.nitroMat.SetVector ("_ColorThresholds",new Vector4(0,nitroTime / playerObj.nitroTime,0,0));
				}
				// An empty charge ends the boost and requires release before the next one.
				if (nitro && nitroTime == 0) {
					nitro = false;
					nitroReady = false;
					NitroOff ();
				}


			}
		}

		/// <summary>
		/// Enters the police chase: helicopter, siren and radio sounds, background, police camera,
		/// the dated overlay and the chase track. The high-speed and wrong-way indicators are
		/// hidden.
		/// </summary>
		public void StartPoliceMode(){
			SoundManager.instance.PlayHelicopterLoop(true);
			SoundManager.instance.PlayPoliceSiren (true);
			SoundManager.instance.PlayPoliceRadio ();
			CamTest.instance.carCamera.PoliceBackgroundOn();
			// The date shows as day/month/two-digit year.
			policeDate.text = DateTime.Now.Day + "/" + DateTime.Now.Month + "/" + (DateTime.Now.Year - 2000);
			policeLight.SetActive (true);
			policeMode = true;
			policeChase++;
			PoliceCar.instance.StartTrack ();
			// Restarting by name keeps a single field-of-view coroutine running.
			StopCoroutine("PoliceFieldOfView");
			StartCoroutine("PoliceFieldOfView");
			CamTest.instance.PoliceCam();
			GameInterface.instance.highSpeed.SetActive(false);
			GameInterface.instance.oppositeDirection.SetActive(false);
		}

		/// <summary>
		/// Leaves the chase. If the game is not over, it grants policeGasBonus fuel clamped to
		/// startMaxTime.
		/// </summary>
		public void StopPoliceMode(){
			SoundManager.instance.StopHelicopterLoop(true);
			SoundManager.instance.StopPoliceSiren (true);
			SoundManager.instance.StopPoliceRadio ();
			CamTest.instance.carCamera.PoliceBackgroundOff();
			policeLight.SetActive (false);
			policeMode = false;
			PoliceCar.instance.SetCam ();
			if (!gameOver) {
                GameInterface.instance.showFloatingFuel();
                gameTime += GameParameters.instance.policeGasBonus;
				if (gameTime > startMaxTime) {
					gameTime = startMaxTime;
				}
			}
			PoliceCar. instance.StopTrack ();
		}

		/// <summary>
		/// Zooms in by 0.3 degrees every 0.1 seconds down to 40 in police mode, or out to 45
		/// otherwise. Going from 45 to 40 takes about 17 steps.
		/// </summary>
		private IEnumerator PoliceFieldOfView(){
			if (policeMode) {
				while (CarCamera.currentCamera.fieldOfView > 40) {
					CarCamera.currentCamera.fieldOfView -= 0.3f;
					yield return new WaitForSeconds(0.1f);
				}
			} else {
				while (CarCamera.currentCamera.fieldOfView < 45) {
					CarCamera.currentCamera.fieldOfView += 0.3f;
					yield return new WaitForSeconds(0.1f);
				}
			}
		}

		/// <summary>
		/// Each near miss adds a fixed nitro amount, optionally boosted, clamped to capacity, and
		/// updates the gauge.
		/// </summary>
		public void AddNearMiss () {
			if (nitroTime < playerObj.nitroTime) {
				if (fasterNitroRefill) {
                    nitroTime += GameParameters.instance.nitroRefillForNearMiss * BoostsData.instance.nitroRefillNearMiss;
				} else {
                    nitroTime += GameParameters.instance.nitroRefillForNearMiss;
                }
			}
			if (nitroTime > playerObj.nitroTime) {
				nitroTime = playerObj.nitroTime;
			}
			GameInterface.instance.nitroMat.SetVector ("_ColorThresholds",new Vector4(0,nitroTime / playerObj.nitroTime,0,0));
		}

        /// <summary>
        /// Crash popup, invoked from Update. It ends any video-continue tracking, stops sounds,
        /// fills the price, shows the boss or normal popup with busted or crash icons, disables the
        /// interface, pauses, and removes all Explosive-tagged objects.
        /// </summary>
        private void ShowRepairPopup() {
            if (!isPaused) {
                if (videoContinue) {
				    videoContinue = false;
                }
                if (TutorialController.instance.lateEmpTutorial) {
                    TutorialController.instance.lateEmpTutorial = false;
                }
                EngineSoundController.instance.StopEngine();
                SoundManager.instance.StopHelicopterLoop(false);

                if (Global.playModeType == Global.PlayModeType.bonus) {
                    // The price rises linearly with continues; a base of 100 plus 2 continues at
                    // 50 gives 200. Bonus mode reads the daily race stage table.
                    continuePrice.text = (DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice + continueCounter * DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd).ToString();
                } else {
                    continuePrice.text = (TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice + continueCounter * TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd).ToString();
                }
                // The boss price always comes from the track stage table.
                if (Global.isBoss) {
                    bossContinuePrice.text = (TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice + continueCounter * TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd).ToString();
                    bossRepairPopup.SetActive(true);
                } else {
                    repairPopup.SetActive(true);
                }
                if (busted) {
                    for (int i = 0; i < repairIconCrash.Length; i++) {
                        repairIconCrash[i].SetActive(false);
                        repairIconTimeout[i].SetActive(false);
                        repairIconBusted[i].SetActive(true);
                    }
                    // The busted flag is used once and reset here.
                    busted = false;
                } else {
                    for (int i = 0; i < repairIconCrash.Length; i++) {
                        repairIconCrash[i].SetActive(true);
                        repairIconTimeout[i].SetActive(false);
                        repairIconBusted[i].SetActive(false);
                    }
                    if (policeMode) {
                        SoundManager.instance.StopPoliceSiren(false);
                        SoundManager.instance.StopPoliceRadio();
                    }
                }
                GameInterface.instance.DisableInterface();
                isPaused = true;
                GameObject[] e = GameObject.FindGameObjectsWithTag("Explosive");
                foreach (GameObject ee in e) {
                    Destroy(ee);
                }
            }
        }

        /// <summary>
        /// Fuel-timeout version of the popup, called from outside. It marks fuel as finished and
        /// shows only timeout icons.
        /// </summary>
        public void ShowRepairPopup2() {
            if (!isPaused) {
                if (TutorialController.instance.lateEmpTutorial) {
                    TutorialController.instance.lateEmpTutorial = false;
                }
                EngineSoundController.instance.StopEngine();
                SoundManager.instance.StopHelicopterLoop(false);
                gasFinished = true;
                if (continueCounter == 0) {
                    gasFinishedBasic = true;
                } else if (videoContinue) {
                    gasFinishedVideo = true;
                }
                if (Global.playModeType == Global.PlayModeType.bonus) {
                    continuePrice.text = (DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice + continueCounter * DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd).ToString();
                } else {
                    continuePrice.text = (TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice + continueCounter * TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd).ToString();
                }
                if (Global.isBoss) {
                    bossRepairPopup.SetActive(true);
                    bossContinuePrice.text = (TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice + continueCounter * TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd).ToString();
                } else {
                    repairPopup.SetActive(true);
                    if (policeMode) {
                        SoundManager.instance.StopPoliceSiren(false);
                        SoundManager.instance.StopPoliceRadio();
                    }
                }
                for (int i = 0; i < repairIconCrash.Length; i++) {
                    repairIconCrash[i].SetActive(false);
                    repairIconTimeout[i].SetActive(true);
                    repairIconBusted[i].SetActive(false);
                }
                GameInterface.instance.DisableInterface();
                isPaused = true;
                GameObject[] e = GameObject.FindGameObjectsWithTag("Explosive");
                foreach (GameObject ee in e) {
                    Destroy(ee);
                }
            }
        }

		/// <summary>
		/// Opens the results, hides the popup and reports the collected stars to achievements.
		/// </summary>
		public void FinishGame () {
			GameInterface.instance.OpenResultWindow();
            if (Global.isBoss) {
                bossRepairPopup.SetActive(false);
            } else {
                repairPopup.SetActive(false);
            }
			AchievementsManager.instance.AddCoins(stars);
		}

		/// <summary>
		/// Pays for a continue. It clears traffic and road traps less than 40 ahead, or 80 in bonus
		/// mode (objects behind also qualify because their difference is negative). It resets the
		/// rocket and EMP, refuels, and schedules LateContinue after a 1.5-second countdown.
		/// </summary>
		public void ContinueGame () {
			continueCounter ++;
			float distance = 40;
			if (Global.playModeType == Global.PlayModeType.bonus) {
				distance = 80;
			}
			GameObject[] coins = GameObject.FindGameObjectsWithTag("TrafficCar");
			for(int i = 0; i < coins.Length; i++) {
				if (coins[i].name != "CoinCollider") {
					if (coins[i].transform.position.x - playerObj.transform.position.x < distance) {
						Destroy(coins[i]);
					}
				}
			}
			coins = GameObject.FindGameObjectsWithTag("RoadTrap");
			for(int i = 0; i < coins.Length; i++) {
				if (coins[i].name != "CoinCollider") {
					if (coins[i].transform.position.x - playerObj.transform.position.x < distance) {
						Destroy(coins[i]);
					}
				}
			}
			Rocket.instance.ResetRocket ();
			playerObj.StopEmpHit();
			// Refuels 15 percent of capacity; with startMaxTime 60 and an empty tank, that gives
			// 9.
			gameTime += startMaxTime * 0.15f;
			if (gameTime > startMaxTime) {
				gameTime = startMaxTime;
			}
			isPaused = true;
            if (Global.isBoss) {
                bossRepairPopup.SetActive(false);
            } else {
                repairPopup.SetActive(false);
            }
			GameInterface.instance.brokenGlass.SetActive (false);
			repaired = true;
			gameOver = false;
			GameInterface.instance.EnableInterface();
			// repaired stays true for 0.2 seconds.
			Invoke("ChangeRepaired", 0.2f);
			repairPopupInvoked = false;
			GameInterface.instance.ShowCounting ();
			Invoke ("LateContinue", 1.5f);
			// Police mode ends here without StopPoliceMode, so no police fuel bonus is paid. Bonus
			// mode keeps its chase running.
			if (policeMode && Global.playModeType != Global.PlayModeType.bonus) {
					SoundManager.instance.StopHelicopterLoop (true);
					SoundManager.instance.StopPoliceSiren (true);
					SoundManager.instance.StopPoliceRadio ();
					policeLight.SetActive (false);
					policeMode = false;
					PoliceCar.instance.SetCam ();
					PoliceCar.instance.StopTrack ();
			} else if (Global.playModeType == Global.PlayModeType.bonus) {
					PoliceCar.instance.trackActive = true;
			}
        // Adds radarLimit times continueExtraRadar to the remainder and moves whole units into the
        // limit. For example, a limit of 3 with factor 0.4 makes the limit 4 and leaves 0.2.
        if(radarLimitReached){
            extraRadar += Global.radarLimit * GameParameters.instance.continueExtraRadar;
            if(extraRadar >= 1){
                Global.radarLimit += Mathf.FloorToInt(extraRadar);
                extraRadar -= Mathf.Floor(extraRadar);
            }
        }
    }

        /// <summary>
        /// Free revive. It uses the same cleanup as ContinueGame but without refuelling or counting
        /// a continue. The tutorial restarts after one second without a countdown.
        /// </summary>
        public void BonusLife() {
            float distance = 40;
            if (Global.playModeType == Global.PlayModeType.bonus) {
                distance = 80;
            }
            GameObject[] coins = GameObject.FindGameObjectsWithTag("TrafficCar");
            for (int i = 0; i < coins.Length; i++) {
                if (coins[i].name != "CoinCollider") {
                    if (coins[i].transform.position.x - playerObj.transform.position.x < distance) {
                        Destroy(coins[i]);
                    }
                }
            }
            coins = GameObject.FindGameObjectsWithTag("RoadTrap");
            for (int i = 0; i < coins.Length; i++) {
                if (coins[i].name != "CoinCollider") {
                    if (coins[i].transform.position.x - playerObj.transform.position.x < distance) {
                        Destroy(coins[i]);
                    }
                }
            }
            Rocket.instance.ResetRocket();
            playerObj.StopEmpHit();
            // StopPoliceMode runs while gameOver is still true, so it grants no fuel bonus.
            if (policeMode && Global.playModeType != Global.PlayModeType.bonus) {
                    StopPoliceMode();
            } else if (Global.playModeType == Global.PlayModeType.bonus) {
                    PoliceCar.instance.trackActive = true;
            }
            gameOver = false;
            GameInterface.instance.brokenGlass.SetActive(false);
            GameInterface.instance.EnableInterface();
            if (Global.tutorial) {
			isPaused = true;
			Invoke("LateContinue", 1);
			} else {
				isPaused = true;
				GameInterface.instance.ShowCounting();
				Invoke("LateContinue", 1.5f);
			}
		}

		/// <summary>
		/// Restarts the car, removes explosives, allows the next game-over handling and restarts
		/// the zoom coroutine. In the tutorial, it also ends the pause and reports the crash.
		/// </summary>
		public void LateContinue () {
			if (Global.tutorial) {
				GameInterface.instance.EndPause ();
				TutorialController.instance.PlayerCrash ();
			}
			playerObj.LateRestartCar ();
			GameObject[] coins = GameObject.FindGameObjectsWithTag("Explosive");
			foreach (GameObject coin in coins) {
				Destroy(coin);
			}
			repairPopupInvoked = false;
			CamTest.instance.carCamera.PoliceBackgroundOff();
			StopCoroutine("PoliceFieldOfView");
			StartCoroutine("PoliceFieldOfView");
		}

		private void ChangeRepaired () {
			repaired = false;
		}

		/// <summary>
		/// Returns the first track whose left z is at or above the car's z and whose right z is at
		/// or below it, or -1 when the car is on no track.
		/// </summary>
		public int GetPlayerTrack () {
			for (int i = 0; i < tracks.Length; i++) {
				if (playerObj.transform.position.z <= tracks [i].GetLeft () && playerObj.transform.position.z >= tracks [i].GetRight ()) {
					return i;
				}
			}
			return -1;
		}

	/// <summary>
	/// Lane bounded by two line transforms in z; backward marks oncoming traffic.
	/// </summary>
	[System.Serializable]
	public class Track {
		public bool backward;
		public Transform leftLine;
		public Transform rightLine;

		public float GetLeft () {
			return leftLine.position.z;
		}

		public float GetRight () {
			return rightLine.position.z;
		}

		/// <summary>
		/// Midpoint of the two lines; left 2 and right -2 give 0.
		/// </summary>
		public float GetCenter () {
			return (leftLine.position.z + rightLine.position.z) / 2;
		}
	}

        /// <summary>
        /// Shows the double-cash video once results are open and the popup is closed; otherwise, it
        /// plays the continue video.
        /// </summary>
        public void TryShowVideo() {
            if (!repairPopup.activeSelf && ResultWindow2.instance != null) {
                Debug.Log("++GameController_ShowDoubleCash");
                DoubleCash();
            } else {
                Debug.Log("++GameController_TryShowVideo");
                InstantVideo.instance.ContinueGameVideo();
            }
        }

        /// <summary>
        /// A watched video continues only while a repair popup is open. The prefs counter is saved,
        /// and later stats go to the Video counters.
        /// </summary>
        public void VideoWatched() {
            Debug.Log("++GameController_VideoWatched");
            if (repairPopup.activeSelf || bossRepairPopup.activeSelf) {
                videoContinue = true;
                PrefsManager.prefsContainer.videoContinueCounter++;
                PrefsManager.instance.SavePrefs();
                
                ContinueGame();

            }
        }

        /// <summary>
        /// Shows a video ad and registers a callback that displays the doubled cash on the result
        /// window.
        /// </summary>
        public void DoubleCash() {
            Debug.Log("GameController_Double");
               Adunion4Unity.Instance.ShowVideoAd("14");
				AdVedioCallBack.Instance.SetCallback(()=>
					ResultWindow2.instance.ShowDoubleCash());
        }
}
