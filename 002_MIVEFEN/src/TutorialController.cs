/*
 * Runs the driving tutorial as a stage machine keyed by step. LateUpdate checks the player's
 * position against a tracked obstacle position each frame and calls the next Show* method. Each
 * Show* method sets step, spawns obstacles through ShowObstacle, shows a text hint with a matching
 * arrow, and schedules hiding through HideAllHints. PlayerCrash restarts the current stage. Stages
 * run from steering (1 or 2), through accelerate (3) and brake (4, with brakeStep sub-stages), to
 * fuel (5) and finished (6); radar (7–9) and EMP (10) hints freeze time and wait on real time.
 */
using UnityEngine;
using System.Collections;

public class TutorialController : MonoBehaviour
{
	/// <summary>
	/// Set in Start and nulled in OnDestroy, so it is null before Start runs and after this object
	/// is destroyed.
	/// </summary>
	public static TutorialController instance;
	public GameObject choseSteeringPopup;
	/// <summary>
	/// Stage codes used here: 0 before steering, 1 tilt steering, 2 button steering, 3 accelerate,
	/// 4 brake, 5 fuel, 6 finished, 7–9 radar hints, 10 EMP hint.
	/// </summary>
	public int step;
	/// <summary>
	/// Sub-stage of step 4. It is 0 while the red brake marker shows and 1 after ShowBrakeGreen. It
	/// is 2 after ShowBrakeGreenSlow and 3 after ShowBrakeNitro; LateUpdate checks for completion
	/// only at 2 and 3.
	/// </summary>
	public int brakeStep;
	public GameObject steeringButtonsSelect;
	public GameObject steeringButtonsSelected;
	public GameObject steeringTiltSelect;
	public GameObject steeringTiltSelected;
	public GameObject steeringChoose;
	public GameObject steeringChooseLock;
	public GameObject tiltAnim;
	/// <summary>
	/// 0 means buttons and 1 means tilt; the saved preference uses the opposite numbers (1 for
	/// keys, 0 for tilt).
	/// </summary>
	public int steeringType;
	public GameObject hint;
	public TextMesh hintText;
	public GameObject[] obstacle;
	public GameObject[] tutorialArrow;
	public GameObject[] brakeGreenQuad;
	public GameObject brakeRedQuad;
	public GameObject brakeText;
	/// <summary>
	/// Carries the delay into HideAllHintsCor, because that coroutine is started by name with no
	/// argument.
	/// </summary>
	public float currentDelay;
	public GameObject pauseCollider;
	public bool lateRadarTutorial = false;
	public bool lateEmpTutorial = false;
	private GameObject currentBrakeRedQuad;
	private float slowSpeed = 0.2f;
	private GameObject[] brakeObstacles = new GameObject[4];
	private GameObject[] currentBrakeGreenQuad = new GameObject[3];
	private GameObject currentObstacle;
	/// <summary>
	/// Position the player is measured against. For moving cars it is advanced in LateUpdate at the
	/// car's set speed instead of being read back from the transform.
	/// </summary>
	private float currentObstacleX;
	/// <summary>
	/// Seconds spent in the current brake sub-stage, reset when the sub-stage starts.
	/// </summary>
	private float obstacleTime;
	/// <summary>
	/// Reset when entering the accelerate stage from steering, and on first entry to braking; only
	/// step 1 reads it.
	/// </summary>
	private int crashCount;
	private float rotZ;
	/// <summary>
	/// gyroMin and gyroMax hold the extremes of gyro input seen during step 1. Both start at 0, so
	/// a 0 means the device never tilted that way.
	/// </summary>
	private float gyroMin;
	private float gyroMax;
	private float gyroLimit = 0.4f;
	/// <summary>
	/// Degrees added to rotZ on each tick of TiltAnimCor.
	/// </summary>
	private float tiltRotSpeed = 0.5f;
	private int nitroUsed;
	/// <summary>
	/// Speed of the lane-2 brake car, also used to advance currentObstacleX during step 4.
	/// </summary>
	private float brakeFastObstacleSpeed = 46f;
	/// <summary>
	/// Seconds in brakeStep 0 before the green markers appear.
	/// </summary>
	private float brakeFastObstacleTime = 4.5f;
	/// <summary>
	/// Seconds in brakeStep 1 before the fast car is slowed to 40.
	/// </summary>
	private float brakeFastObstacleTime2 = 1.5f;
	private GyroControl gyro;
	private bool isShowingPoliceHints = false;

	public bool IsShowingPoliceHints
	{
		get
		{
			return this.isShowingPoliceHints;
		}
	}
	
	void Start ()
	{
		TutorialController.instance = this;
		this.step = 0;
		// Hides the popup and hint after a zero-second wait, so at the earliest on a later frame.
		this.HideAllHints(0f);
		this.gyro = GyroControl.Instance;
	}
	
	void OnDestroy()
	{
		instance = null;
		Destroy(base.gameObject.GetComponent<Rigidbody>());
		Destroy(base.gameObject.GetComponent<Collider>());
		Destroy(base.gameObject);
		Destroy(this);
	}
	
	public void ClearGameValues ()
	{
		// Zeroes the run counters and moves startPlayerCarPosition to the player's current x, so
		// values measured from it start where the tutorial ends.
		GameController.instance.distanceTravelled = 0f;
		GameController.instance.startPlayerCarPosition = GameController.instance.playerObj.transform.position.x;
		GameController.instance.distanceOver100 = 0f;
		GameController.instance.scoreWrongWay = 0f;
		GameController.instance.stars = 0;
		GameController.instance.stars10 = 0;
		GameController.instance.maxSpeedDistance = 0;
		GameController.instance.policeChaseBonus = 0;
		GameController.instance.scoreOverTake = 0f;
	}
	
	public void HideAllHints (float delay)
	{
		// Stops any pending hide first so only the latest delay applies. For example, a crash
		// calling with 0 cancels the 3-second hide that ShowAcc scheduled.
		base.StopCoroutine("HideAllHintsCor");
		this.currentDelay = delay;
		base.StartCoroutine("HideAllHintsCor");
	}
	
	/// <summary>
	/// Hides only the hint, and does so at once. The police hints use this overload because
	/// WaitForSeconds never completes while timeScale is 0.
	/// </summary>
	public void HideAllHints ()
	{
		base.StopCoroutine("HideAllHintsCor");
		this.hint.SetActive(false);
	}
	
	public IEnumerator HideAllHintsCor ()
	{
		yield return new WaitForSeconds(this.currentDelay);
		this.choseSteeringPopup.SetActive(false);
		this.hint.SetActive(false);
	}
	
	public void ShowTutorialArrow ()
	{
		// Only turns one arrow on; callers run HideTutorialArrow first. Steps 0, 1 and 6 have no
		// arrow, and steps 7 and 9 share arrow 6.
		switch (this.step) {
		case 2:
			this.tutorialArrow[0].SetActive(true);
			break;
		case 3:
			this.tutorialArrow[1].SetActive(true);
			break;
		case 4:
			// In braking, brakeStep 0 picks arrow 2 for buttons or 3 for tilt, brakeStep 1 picks
			// arrow 4, and later sub-stages show none.
			if (this.brakeStep == 0) {
				if (this.steeringType == 0) {
					this.tutorialArrow[2].SetActive(true);
				} else {
					this.tutorialArrow[3].SetActive(true);
				}
				
			} else if (this.brakeStep == 1) {
				this.tutorialArrow[4].SetActive(true);
			}
			
			break;
		case 5:
			this.tutorialArrow[5].SetActive(true);
			break;
		case 7:
			this.tutorialArrow[6].SetActive(true);
			break;
		case 8:
			// Camera number 3 uses arrow 8 instead of 7.
			if (CamTest.instance.camNum == 3) {
				this.tutorialArrow[8].SetActive(true);
			} else {
				this.tutorialArrow[7].SetActive(true);
			}
			
			break;
		case 9:
			this.tutorialArrow[6].SetActive(true);
			break;
		case 10:
			this.tutorialArrow[9].SetActive(true);
			break;
		}
	}
	
	public void HideTutorialArrow ()
	{
		for (int i = 0; i < this.tutorialArrow.Length; i++) {
			this.tutorialArrow[i].SetActive(false);
		}
	}
	
	public void PlayerCrash ()
	{
		// Counts every crash, though only step 1 reads the count; steps 0 and 5 and above ignore
		// crashes.
		crashCount++;
		switch (this.step) {
		case 1:
			this.StopTiltAnim();
			this.HideAllHints(0f);
			// Moves the player back to the centre of track 2 on z, keeping x and y.
			GameController.instance.playerObj.playerTr.position = new Vector3(GameController.instance.playerObj.playerTr.position.x, GameController.instance.playerObj.playerTr.position.y, GameController.instance.tracks[2].GetCenter());
		
			// Exactly the second crash with either gyro extreme still 0 freezes time and shows the
			// no-gyro popup. A third crash falls through to ShowSteering again.
			if (crashCount == 2 && (gyroMin == 0f || gyroMax == 0f)) 
			{
				Time.timeScale = 0f;
				GamePopupsController.instance.ShowNoGyroPopup();
			} 
			else 
			{
				this.ShowSteering();
			}
			break;
		case 2:
			this.HideAllHints(0f);
			GameController.instance.playerObj.playerTr.position = new Vector3(GameController.instance.playerObj.playerTr.position.x, GameController.instance.playerObj.playerTr.position.y, GameController.instance.tracks[2].GetCenter());
			this.ShowSteering();
			break;
		case 3:
			this.HideAllHints(0f);
			// Restarts the accelerate stage, which spawns a new car 80 ahead.
			this.ShowAcc();
			break;
		case 4:
			this.HideAllHints(0f);
			this.ShowBrakeCrash();
			break;
		}
	}

	void LateUpdate ()
	{
		// Nothing is checked once TutorialFinished has cleared Global.tutorial.
		if (!Global.tutorial)
		{
			return;
		}

		switch (this.step) {
		case 1:
			// Records the tilt range the player actually produced, for the no-gyro check in
			// PlayerCrash.
			if (gyro.currentInput > gyroMax)
				gyroMax = gyro.currentInput;

			if (gyro.currentInput < gyroMin)
				gyroMin = gyro.currentInput;
		
			if (currentObstacle != null)
			{
				Vector3 position = GameController.instance.playerObj.playerTr.position;
				// Passing the obstacle by more than 20 units moves on to accelerate; step then
				// becomes 3, so this fires once.
				if (position.x - this.currentObstacleX > 20f)
				{
					this.ShowAcc();
				}
			}
			break;
		case 2:
			if (currentObstacle != null)
			{
				Vector3 position2 = GameController.instance.playerObj.playerTr.position;
				if (position2.x - this.currentObstacleX > 20f)
				{
					this.ShowAcc();
				}
			}
			break;
		case 3:
		{
			// The step-3 car drives at 40, so its x is estimated by adding that speed each frame.
			// Getting 20 ahead moves on to braking, and falling more than 200 behind respawns the
			// car through ShowAcc.
			this.currentObstacleX += Global.GetUnitySpeed(40f) * Time.deltaTime;
			Vector3 position3 = GameController.instance.playerObj.playerTr.position;
			if (position3.x - this.currentObstacleX > 20f)
			{
				this.ShowBrake();
			}
			else if (this.currentObstacleX - GameController.instance.playerObj.playerTr.position.x > 200f)
			{
				this.ShowAcc();
			}
			break;
		}
		case 4:
			// The tracked x keeps advancing at 46 during every brake sub-stage.
			this.currentObstacleX += Global.GetUnitySpeed(this.brakeFastObstacleSpeed) * Time.deltaTime;
			if (this.brakeStep == 0)
			{
				this.obstacleTime += Time.deltaTime;
				if (this.obstacleTime > this.brakeFastObstacleTime)
				{
					this.ShowBrakeGreen();
				}
				// The brake text shows while the player is faster than 40, and hides once they
				// have slowed.
				if (GameController.instance.playerObj.currentSpeed > 40f)
				{
					if (this.brakeText != null)
					{
						this.brakeText.SetActive(true);
					}
				}
				else if (this.brakeText != null)
				{
					this.brakeText.SetActive(false);
				}
			}
			else if (this.brakeStep == 1)
			{
				this.obstacleTime += Time.deltaTime;
				if (this.obstacleTime > this.brakeFastObstacleTime2)
				{
					this.ShowBrakeGreenSlow();
				}
			}
			// Only after the slow-down sub-stage can braking end. Passing by 20 goes to fuel, and
			// dropping 200 behind restarts the whole braking stage.
			if (this.brakeStep > 1 && this.brakeStep < 4)
			{
				Vector3 position4 = GameController.instance.playerObj.playerTr.position;
				if (position4.x - this.currentObstacleX > 20f)
				{
					this.ShowFuel();
				}
				if (this.currentObstacleX - GameController.instance.playerObj.playerTr.position.x > 200f)
				{
					this.ShowBrake();
				}
			}
			break;
		}
	}
	
	public void ShowChooseSteeringPopup ()
	{
		this.choseSteeringPopup.SetActive(true);
		// Time stays frozen and the interface disabled until HideChooseSteeringPopup or a Late*
		// method restores them.
		Time.timeScale = 0f;
		GameInterface.instance.DisableInterface();
	}
	
	public void SetSteeringKeys ()
	{
		this.steeringType = 0;
		// Saves the keys choice and flips the select/selected visuals. It does not close the popup
		// or start steering.
		PrefsManager.prefsContainer.steering = 1;
		PrefsManager.instance.SavePrefs();
		GameInterface.instance.EnableInterface();
		this.steeringChoose.SetActive(true);
		this.steeringChooseLock.SetActive(false);
		this.steeringButtonsSelect.SetActive(false);
		this.steeringButtonsSelected.SetActive(true);
		this.steeringTiltSelect.SetActive(true);
		this.steeringTiltSelected.SetActive(false);
	}
	
	public void SetSteeringTilt ()
	{
		this.steeringType = 1;
		// Mirror of SetSteeringKeys for tilt, with the opposite preference value.
		PrefsManager.prefsContainer.steering = 0;
		PrefsManager.instance.SavePrefs();
		GameInterface.instance.EnableInterface();
		this.steeringChoose.SetActive(true);
		this.steeringChooseLock.SetActive(false);
		this.steeringButtonsSelect.SetActive(true);
		this.steeringButtonsSelected.SetActive(false);
		this.steeringTiltSelect.SetActive(false);
		this.steeringTiltSelected.SetActive(true);
	}
	
	public void ShowObstacle (int obstacleNr)
	{
		// Needs at least six obstacle prefabs for case 2, which uses entries 2–5. Values other
		// than 0, 1 and 2 spawn nothing.
		switch (obstacleNr) {
		case 0:
			this.currentObstacle = (Instantiate(this.obstacle[obstacleNr]) as GameObject);
			// Case 0 places a static obstacle 180 units ahead in track 2.
			this.currentObstacle.transform.position = new Vector3(GameController.instance.playerObj.playerTr.position.x + 180f, 0f, GameController.instance.tracks[2].GetCenter());
			this.currentObstacle.SetActive(true);
			this.currentObstacle.transform.parent = null;
			this.currentObstacleX = this.currentObstacle.transform.position.x;
			break;
		case 1:
			this.currentObstacle = (Instantiate(this.obstacle[obstacleNr]) as GameObject);
			// Case 1 places a traffic car 80 ahead in track 2 at speed 40.
			this.currentObstacle.transform.position = new Vector3(GameController.instance.playerObj.playerTr.position.x + 80f, 0f, GameController.instance.tracks[2].GetCenter());
			this.currentObstacle.transform.parent = null;
			this.currentObstacle.GetComponent<TrafficCar>().trackIndex = 2;
			this.currentObstacle.GetComponent<TrafficCar>().maxSpeed = 40f;
			this.currentObstacle.GetComponent<TrafficCar>().currentSpeed = 40f;
			this.currentObstacle.SetActive(true);
			this.currentObstacleX = this.currentObstacle.transform.position.x;
			break;
		case 2:
			// Case 2 spawns one car per track 0–3 at 80, 80, 80 and 81 ahead. The red marker sits
			// 68 ahead on car 0, and green markers sit at 93, 62 and 93 on cars 1–3. The markers
			// are parented to the cars so they move with them.
			this.obstacleTime = 0f;
			this.brakeObstacles[0] = (Instantiate(this.obstacle[obstacleNr]) as GameObject);
			this.brakeObstacles[0].transform.position = new Vector3(GameController.instance.playerObj.playerTr.position.x + 80f, 0f, GameController.instance.tracks[0].GetCenter());
			this.brakeObstacles[0].transform.parent = null;
			this.brakeObstacles[0].GetComponent<TrafficCar>().trackIndex = 0;
			this.brakeObstacles[0].GetComponent<TrafficCar>().maxSpeed = 40f;
			this.brakeObstacles[0].GetComponent<TrafficCar>().currentSpeed = 40f;
			this.brakeObstacles[0].SetActive(true);
			this.currentBrakeRedQuad = (Instantiate(this.brakeRedQuad) as GameObject);
			this.currentBrakeRedQuad.transform.position = new Vector3(GameController.instance.playerObj.playerTr.position.x + 68f, this.currentBrakeRedQuad.transform.position.y, this.currentBrakeRedQuad.transform.position.z);
			this.currentBrakeRedQuad.transform.parent = this.brakeObstacles[0].transform;
			this.currentBrakeRedQuad.SetActive(true);
			// Replaces the inspector's brakeText with the text under the new red marker, so
			// LateUpdate toggles the current one.
			this.brakeText = this.currentBrakeRedQuad.GetComponentInChildren<TextMesh>().gameObject;
			this.brakeObstacles[1] = (Instantiate(this.obstacle[obstacleNr + 1]) as GameObject);
			this.brakeObstacles[1].transform.position = new Vector3(GameController.instance.playerObj.playerTr.position.x + 80f, 0f, GameController.instance.tracks[1].GetCenter());
			this.brakeObstacles[1].transform.parent = null;
			this.brakeObstacles[1].GetComponent<TrafficCar>().trackIndex = 1;
			this.brakeObstacles[1].GetComponent<TrafficCar>().maxSpeed = 40f;
			this.brakeObstacles[1].GetComponent<TrafficCar>().currentSpeed = 40f;
			this.brakeObstacles[1].SetActive(true);
			this.currentBrakeGreenQuad[0] = (Instantiate(this.brakeGreenQuad[0]) as GameObject);
			this.currentBrakeGreenQuad[0].transform.position = new Vector3(GameController.instance.playerObj.playerTr.position.x + 93f, this.currentBrakeGreenQuad[0].transform.position.y, this.currentBrakeGreenQuad[0].transform.position.z);
			this.currentBrakeGreenQuad[0].transform.parent = this.brakeObstacles[1].transform;
			this.brakeObstacles[2] = (Instantiate(this.obstacle[obstacleNr + 2]) as GameObject);
			this.currentObstacle = this.brakeObstacles[2];
			this.brakeObstacles[2].transform.position = new Vector3(GameController.instance.playerObj.playerTr.position.x + 80f, 0f, GameController.instance.tracks[2].GetCenter());
			this.brakeObstacles[2].transform.parent = null;
			this.brakeObstacles[2].GetComponent<TrafficCar>().trackIndex = 2;
			// The track-2 car is the faster one and becomes currentObstacle, the car the player
			// must get past.
			this.brakeObstacles[2].GetComponent<TrafficCar>().maxSpeed = this.brakeFastObstacleSpeed;
			this.brakeObstacles[2].GetComponent<TrafficCar>().currentSpeed = this.brakeFastObstacleSpeed;
			this.brakeObstacles[2].SetActive(true);
			this.currentBrakeGreenQuad[1] = (Instantiate(this.brakeGreenQuad[1]) as GameObject);
			this.currentBrakeGreenQuad[1].transform.position = new Vector3(GameController.instance.playerObj.playerTr.position.x + 62f, this.currentBrakeGreenQuad[1].transform.position.y, this.currentBrakeGreenQuad[1].transform.position.z);
			this.currentBrakeGreenQuad[1].transform.parent = this.brakeObstacles[2].transform;
			this.brakeObstacles[3] = (Instantiate(this.obstacle[obstacleNr + 3]) as GameObject);
			this.brakeObstacles[3].transform.position = new Vector3(GameController.instance.playerObj.playerTr.position.x + 81f, 0f, GameController.instance.tracks[3].GetCenter());
			this.brakeObstacles[3].transform.parent = null;
			this.brakeObstacles[3].GetComponent<TrafficCar>().trackIndex = 3;
			this.brakeObstacles[3].GetComponent<TrafficCar>().maxSpeed = 40f;
			this.brakeObstacles[3].GetComponent<TrafficCar>().currentSpeed = 40f;
			this.brakeObstacles[3].SetActive(true);
			this.currentBrakeGreenQuad[2] = (Instantiate(this.brakeGreenQuad[2]) as GameObject);
			this.currentBrakeGreenQuad[2].transform.position = new Vector3(GameController.instance.playerObj.playerTr.position.x + 93f, this.currentBrakeGreenQuad[2].transform.position.y, this.currentBrakeGreenQuad[2].transform.position.z);
			this.currentBrakeGreenQuad[2].transform.parent = this.brakeObstacles[3].transform;
			this.currentObstacleX = this.currentObstacle.transform.position.x;
			break;
		}
	}
	
	public void HideChooseSteeringPopup ()
	{
		// Acts only while the popup is open, so repeated calls do not restart steering.
		if (this.choseSteeringPopup.activeSelf) {
			GameInterface.instance.EnableInterface();
			this.choseSteeringPopup.SetActive(false);
			Time.timeScale = 1f;
			this.ShowSteering();
		}
	}
	
	public void LateSteeringChange ()
	{
		// Restarts the steering stage whether or not the popup is open; LateHideSteeringPopup does
		// the same.
		Time.timeScale = 1f;
		this.HideAllHints(0f);
		this.ShowSteering();
	}
	
	public void ShowAcc ()
	{
		// The crash count resets only when coming from steering, not on a retry within step 3.
		if (this.step == 1) {
			this.crashCount = 0;
		} else if (this.step == 2) {
			this.crashCount = 0;
		}
		// Set before ShowTutorialArrow so that arrow 1 is chosen.
		this.step = 3;
		this.StopTiltAnim();
		this.ShowObstacle(1);
		this.HideTutorialArrow();
		this.hintText.text = TextsData.GetText("tutorial_acc");
		this.hint.SetActive(true);
		this.ShowTutorialArrow();
		this.HideAllHints(3f);
		SoundManager.instance.PlayAchievementSound();
	}
	
	public void ShowBrake ()
	{
		// Resets crashes only on first entry, not on a retry.
		if (this.step < 4) {
			this.crashCount = 0;
		}
		this.step = 4;
		// Removes the previous braking cars so retries do not stack. The markers are their
		// children, so they go with them.
		for (int i = 0; i < this.brakeObstacles.Length; i++) {
			if (this.brakeObstacles[i] != null) {
				Destroy(this.brakeObstacles[i]);
			}
		}
		this.brakeStep = 0;
		this.ShowObstacle(2);
		this.HideTutorialArrow();
		this.hintText.text = TextsData.GetText("tutorial_brake");
		this.hint.SetActive(true);
		this.ShowTutorialArrow();
		this.HideAllHints(3f);
		SoundManager.instance.PlayAchievementSound();
	}
	
	public void ShowBrakeCrash ()
	{
		// Removes the markers now; the cars stay until ShowBrake runs 1.8 scaled seconds later.
		this.obstacleTime = 0f;
		for (int i = 0; i < this.currentBrakeGreenQuad.Length; i++) {
			Destroy(this.currentBrakeGreenQuad[i]);
		}
		Destroy(this.currentBrakeRedQuad);
		this.HideTutorialArrow();
		base.Invoke("ShowBrake", 1.8f);
	}
	
	public void ShowBrakeGreen ()
	{
		// The sub-stage and timer advance even when the red marker is already gone. In that case
		// no hint or green markers are shown.
		this.brakeStep++;
		this.obstacleTime = 0f;
		this.HideTutorialArrow();
		if (this.currentBrakeRedQuad == null) {
			return;
		}
		this.currentBrakeRedQuad.SetActive(false);
		for (int i = 0; i < this.currentBrakeGreenQuad.Length; i++) {
			if (this.currentBrakeGreenQuad[i] != null) {
				this.currentBrakeGreenQuad[i].SetActive(true);
			}
		}
		this.hintText.text = TextsData.GetText("tutorial_nitro_use");
		this.hint.SetActive(true);
		this.ShowTutorialArrow();
		this.HideAllHints(2f);
		SoundManager.instance.PlayAchievementSound();
	}
	
	public void ShowBrakeGreenSlow ()
	{
		// Slows the fast car to 40 and moves brakeStep from 1 to 2, which enables the completion
		// checks in LateUpdate.
		if (this.currentObstacle != null) {
			TrafficCar component = this.currentObstacle.GetComponent<TrafficCar>();
			component.maxSpeed = 40f;
			component.currentSpeed = 40f;
		}
		this.brakeStep++;
	}
	
	public void ShowBrakeNitro ()
	{
		// A call at brakeStep 2 moves it to 3, which is still inside the range LateUpdate checks.
		this.brakeStep++;
		this.HideTutorialArrow();
		this.hintText.text = TextsData.GetText("tutorial_nitro");
		this.hint.SetActive(true);
		this.ShowTutorialArrow();
		this.HideAllHints(2f);
		SoundManager.instance.PlayAchievementSound();
	}
	
	public void ShowFuel ()
	{
		this.step = 5;
		this.HideTutorialArrow();
		this.hintText.text = TextsData.GetText("tutorial_fuel");
		this.hint.SetActive(true);
		this.ShowTutorialArrow();
		this.HideAllHints(3f);
		// Reveals the combo, lower belt and camera button, then chains two 3-second Invokes to
		// ShowTutorialFinished and TutorialFinished.
		GameInterface.instance.combo.SetActive(true);
		GameInterface.instance.downBelt.SetActive(true);
		GameInterface.instance.cameraButton.SetActive(true);
		base.Invoke("ShowTutorialFinished", 3f);
		SoundManager.instance.PlayAchievementSound();
	}
	
	public void ShowTutorialFinished ()
	{
		this.step = 6;
		this.HideTutorialArrow();
		this.hintText.text = TextsData.GetText("tutorial_finished");
		this.hint.SetActive(true);
		this.HideAllHints(3f);
		base.Invoke("TutorialFinished", 3f);
		SoundManager.instance.PlayAchievementSound();
	}
	
	public void TutorialFinished ()
	{
		this.ClearGameValues();
		GameInterface.instance.ShowObjectives();
		// Stops LateUpdate's checks.
		Global.tutorial = false;
	}
	
	public void HideNitroArrow ()
	{
		this.HideTutorialArrow();
		this.nitroUsed = 1;
	}
	
	public void ShowSteering ()
	{
		// The static obstacle is placed first so that LateUpdate's pass check has a target.
		this.ShowObstacle(0);
		if (this.steeringType == 1) {
			this.step = 1;
			this.hintText.text = TextsData.GetText("tutorial_steering_tilt");
			this.hint.SetActive(true);
			// Tilt starts the tilt animation 3 seconds later; buttons show arrow 0 instead.
			base.Invoke("StartTiltAnim", 3f);
			this.HideAllHints(3f);
			SoundManager.instance.PlayAchievementSound();
		} else {
			this.step = 2;
			this.hintText.text = TextsData.GetText("tutorial_steering_buttons");
			this.hint.SetActive(true);
			this.ShowTutorialArrow();
			this.HideAllHints(3f);
			SoundManager.instance.PlayAchievementSound();
		}
	}
	
	public void StartTiltAnim ()
	{
		// The active check keeps a second animation coroutine from starting while one runs.
		if (!this.tiltAnim.activeSelf) {
			this.tiltAnim.SetActive(true);
			base.StartCoroutine("TiltAnimCor");
		}
	}
	
	public void StopTiltAnim ()
	{
		base.StopCoroutine("TiltAnimCor");
		this.tiltAnim.SetActive(false);
	}
	
	public IEnumerator TiltAnimCor ()
	{
		// Swings rotZ up to 20 and then down to -20 in steps of 0.5, then starts a new copy of
		// itself to loop. rotZ persists, so the first cycle from 0 takes 40 steps up, and later
		// cycles run from -20 to 20 and back.
		while (this.rotZ < 20f) {
			this.rotZ += this.tiltRotSpeed;
			this.tiltAnim.transform.rotation = Quaternion.Euler(this.tiltAnim.transform.rotation.x, this.tiltAnim.transform.rotation.y, this.rotZ);
			yield return new WaitForSeconds(0.01f);
		}
		while (this.rotZ > -20f) {
			this.rotZ -= this.tiltRotSpeed;
			this.tiltAnim.transform.rotation = Quaternion.Euler(this.tiltAnim.transform.rotation.x, this.tiltAnim.transform.rotation.y, this.rotZ);
			yield return new WaitForSeconds(0.01f);
		}
		this.StartCoroutine("TiltAnimCor");
		yield return null;
	}
	
	public void LateHideSteeringPopup ()
	{
		Time.timeScale = 1f;
		this.HideAllHints(0f);
		this.ShowSteering();
	}
	
	public void ShowRadarHint ()
	{
		// Freezes the game, so the follow-up coroutines wait on realtimeSinceStartup rather than
		// scaled time.
		GameController.instance.isPaused = true;
		this.pauseCollider.SetActive(true);
		Time.timeScale = 0f;
		this.hintText.alignment = TextAlignment.Center;
		this.step = 7;
		this.hintText.text = TextsData.GetText("tutorial_radar");
		// Shifts the hint 130 units left for the radar hints; HideRadarHints shifts it back.
		this.hint.transform.position = new Vector3(this.hint.transform.position.x - 130f, this.hint.transform.position.y, this.hint.transform.position.z);
		this.hint.SetActive(true);
		this.HideTutorialArrow();
		this.ShowTutorialArrow();
		// The chain runs 3 real seconds to ShowRadarHint2 (step 8), then 2 to ShowRadarHint3 (step
		// 9), then 5 to HideRadarHints.
		base.StartCoroutine("ShowRadarHint2Cor");
		SoundManager.instance.PlayAchievementSound();
		isShowingPoliceHints = true;
		lateRadarTutorial = true;
	}
	
	private IEnumerator ShowRadarHint2Cor ()
	{
		float time1 = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - time1 < 3f) {
			yield return null;
		}
		this.HideAllHints();
		this.ShowRadarHint2();
		yield break;
	}
	
	public void ShowRadarHint2 ()
	{
		this.step = 8;
		this.hintText.text = TextsData.GetText("tutorial_radar_distance");
		this.hint.SetActive(true);
		this.HideTutorialArrow();
		this.ShowTutorialArrow();
		base.StartCoroutine("ShowRadarHint3Cor");
		SoundManager.instance.PlayAchievementSound();
	}
	
	private IEnumerator ShowRadarHint3Cor ()
	{
		float time2 = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - time2 < 2f) {
			yield return null;
		}
		this.HideAllHints();
		this.ShowRadarHint3();
		yield break;
	}
	
	public void ShowRadarHint3 ()
	{
		this.step = 9;
		this.hintText.text = TextsData.GetText("tutorial_radar_speed");
		this.hint.SetActive(true);
		this.HideTutorialArrow();
		this.ShowTutorialArrow();
		base.StartCoroutine("HideRadarHints");
		// Alignment goes back to left while the last radar hint shows.
		this.hintText.alignment = TextAlignment.Left;
		SoundManager.instance.PlayAchievementSound();
	}
	
	private IEnumerator HideRadarHints ()
	{
		float time3 = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - time3 < 5f) {
			yield return null;
		}
		this.HideAllHints();
		this.HideTutorialArrow();
		// Hands off to the interface's pause instead of resuming play, and clears the police-hint
		// flag.
		GameInterface.instance.Pause();
		this.pauseCollider.SetActive(false);
		isShowingPoliceHints = false;
		this.hint.transform.position = new Vector3(this.hint.transform.position.x + 130f, this.hint.transform.position.y, this.hint.transform.position.z);
		yield break;
	}
	
	/// <summary>
	/// Same pause pattern as the radar hints, with a single 3-second real-time wait before
	/// HideCrosshairHints.
	/// </summary>
	public void ShowCrosshairHint ()
	{
		this.pauseCollider.SetActive(true);
		GameController.instance.isPaused = true;
		Time.timeScale = 0f;
		this.step = 10;
		this.hintText.text = TextsData.GetText("tutorial_emp");
		this.hint.SetActive(true);
		this.HideTutorialArrow();
		this.ShowTutorialArrow();
		base.StartCoroutine("HideCrosshairHints");
		this.hintText.alignment = TextAlignment.Center;
		SoundManager.instance.PlayAchievementSound();
		isShowingPoliceHints = true;
		lateEmpTutorial = true;
	}
	
	private IEnumerator HideCrosshairHints ()
	{
		float time4 = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - time4 < 3f) {
			yield return null;
		}
		this.HideAllHints();
		this.HideTutorialArrow();
		GameInterface.instance.Pause();
		this.pauseCollider.SetActive(false);
		isShowingPoliceHints = false;
		yield break;
	}
	
	public bool Back ()
	{
		// Returns true when it has handled back by opening the quit popup, and false so the caller
		// can handle back otherwise.
		if (this.choseSteeringPopup.activeSelf)
		{
			GamePopupsController.instance.ShowQuitPopup();
			return true;
		}

		return false;
	}
}
