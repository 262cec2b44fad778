using UnityEngine;
using MIVEFEN.ExtendedInput;

/// <summary>
/// The race HUD: controls, objectives, boost icons, floating texts, the countdown after a pause
/// or a continue, and the ways out of the race (results, shop, options, menu, restart).
/// </summary>
public class GameInterface : MonoBehaviour {

	public static GameInterface instance;

	public GameObject[] controls;
	/// <summary>
	/// Shown for button steering only (options: steering 1 buttons, 0 tilt, 2 pad).
	/// </summary>
	public GameObject[] turnButtons;
	/// <summary>
	/// Shown with manual acceleration only (options: acceleration 1 manual, 0 auto).
	/// </summary>
	public GameBoolButton throttleButton;
	public GameBoolButton[] brakeButtons;
	public GameInterfaceInputDeviceSupport inputDevice;
	public GameObject combo;
	public GameObject downBelt;
	public GameObject cameraButton;
	public GameObject[] camIcon;
	public GameObject leftArrowSprite;
	public GameObject rightArrowSprite;
	public GameObject rightArrowAutoAccSprite;
	public GameObject accelerating;
	public GameObject guiBlend;

	public GameObject objectives;
	public GameObject bossObjectives;
	public GameObject objectiveCompleted;
	public GameObject[] star;
	public TextMesh[] objectivesText;
	public TextMesh bossCondition;
	public TextMesh bossObjectivesText;
	public TextMesh bestComboText;

	public GameObject[] boostIcons;
	public GameObject nitroParticle;
	public Material nitroMat;
	public GameObject[] oil;
	public Material oilMat;
	public GameObject brokenGlass;
	public GameObject highSpeed;
	public GameObject oppositeDirection;
	public GameObject radarSign;

	public GameObject floatingCombo;
	public GameObject floatingFuel;
	public TextMesh countingText;

	public GameObject pauseWindow;
	public GameObject resultWindow;
	public GameObject shop;
	public OptionsPane optionsPane;

	[System.NonSerialized]
	public bool counting;
	[System.NonSerialized]
	public int boostsUsed;
	[System.NonSerialized]
	public float startTime;

	private const float countStep = 0.5f;
	private float countTime;

	void Awake() {
		instance = this;
	}

	void Start() {
		// ResultWindow2 reads this label back as a number.
		bestComboText.text = "0";
	}

	void OnDestroy() {
		instance = null;
	}

	public void EnableInterface() {
		for(int i = 0; i < controls.Length; i++) {
			controls[i].SetActive(true);
		}
		for(int i = 0; i < turnButtons.Length; i++) {
			turnButtons[i].SetActive(PrefsManager.prefsContainer.steering == 1);
		}
		throttleButton.gameObject.SetActive(PrefsManager.prefsContainer.acceleration == 1);
		// keys or pad feed the same buttons: the pad's in pad steering, the keyboard's otherwise
		inputDevice.RefreshKeys(PrefsManager.prefsContainer.steering == 2);
	}

	public void DisableInterface() {
		for(int i = 0; i < controls.Length; i++) {
			controls[i].SetActive(false);
		}
	}

	/// <summary>
	/// One icon per boost, in Boosts order: magnet, cash multiplier, turbo, faster nitro refill.
	/// </summary>
	public void SetBoosts() {
		bool[] active = {GameController.instance.coinMagnetBoost, GameController.instance.cashMultiplier, GameController.instance.turbo, GameController.instance.fasterNitroRefill};
		boostsUsed = 0;
		for(int i = 0; i < active.Length; i++) {
			boostIcons[i].SetActive(active[i]);
			if(active[i]) {
				boostsUsed++;
			}
		}
	}

	public void ShowObjectives() {
		if(Global.isBoss) {
			bossObjectives.SetActive(true);
		} else {
			objectives.SetActive(true);
		}
	}

	public void ShowObjectiveCompleted() {
		objectiveCompleted.SetActive(true);
		SoundManager.instance.PlayObjectiveCompletedSound();
		CancelInvoke("HideObjectiveCompleted");
		Invoke("HideObjectiveCompleted", 2f);
	}

	void HideObjectiveCompleted() {
		objectiveCompleted.SetActive(false);
	}

	public void AccStart() {
		accelerating.SetActive(true);
	}

	public void AccStop() {
		accelerating.SetActive(false);
	}

	/// <summary>
	/// Marks the car camera view (1 to 3) on the camera button.
	/// </summary>
	public void setCam(int cam) {
		for(int i = 0; i < camIcon.Length; i++) {
			camIcon[i].SetActive(i == cam - 1);
		}
	}

	public void HideGuiBlend() {
		guiBlend.SetActive(false);
	}

	/// <summary>
	/// The car has passed the radar, so its warning goes.
	/// </summary>
	public void PoliceRadar() {
		radarSign.SetActive(false);
	}

	public void showFloatingCombo(int points) {
		bestComboText.text = ((int)OverTake.instance.maxCombo).ToString();
		ShowFloating(floatingCombo).textMesh.text = "+" + Global.NumbersDivider(points);
	}

	public void showFloatingFuel() {
		ShowFloating(floatingFuel);
	}

	/// <summary>
	/// The template waits inactive in the HUD; each copy rises and fades away on its own.
	/// </summary>
	FloatingText ShowFloating(GameObject template) {
		GameObject floating = Instantiate(template) as GameObject;
		floating.transform.parent = template.transform.parent;
		floating.transform.localPosition = template.transform.localPosition;
		floating.SetActive(true);
		return floating.GetComponent<FloatingText>();
	}

	/// <summary>
	/// Pauses a running race, or resumes a paused one: through the countdown when the pause window
	/// was open, at once when a tutorial hint had paused it.
	/// </summary>
	public void Pause() {
		if(counting) {
			return;
		}
		if(!GameController.instance.isPaused) {
			GameController.instance.isPaused = true;
			Time.timeScale = 0f;
			DisableInterface();
			pauseWindow.SetActive(true);
		} else if(pauseWindow.activeSelf) {
			pauseWindow.SetActive(false);
			Time.timeScale = 1f;
			EnableInterface();
			ShowCounting();
		} else {
			EndPause();
		}
	}

	/// <summary>
	/// Counts 3, 2, 1 in real time while the race stays paused, then ends the pause; 1.5 s, the
	/// same as GameController's LateContinue after a continue.
	/// </summary>
	public void ShowCounting() {
		counting = true;
		countTime = countStep * 3;
		countingText.gameObject.SetActive(true);
		countingText.text = "3";
		SoundManager.instance.PlayCountingSound();
	}

	public void EndPause() {
		counting = false;
		countingText.gameObject.SetActive(false);
		Time.timeScale = 1f;
		GameController.instance.isPaused = false;
	}

	/// <summary>
	/// The held buttons and the chosen steering drive the player's car.
	/// </summary>
	void DriveCar() {
		PlayerCarControl car = GameController.instance != null ? GameController.instance.playerObj : null;
		if(car == null) {
			return;
		}
		// with auto acceleration the throttle is always on (PlayerCarControl reads brakes as the way off)
		car.autoAcceleration = PrefsManager.prefsContainer.acceleration == 0;
		car.isThrottleOn = throttleButton.IsPressed || car.autoAcceleration;
		car.isBrakesOn = false;
		for(int i = 0; i < brakeButtons.Length; i++) {
			car.isBrakesOn |= brakeButtons[i].IsPressed;
		}
		car.tiltSteering = PrefsManager.prefsContainer.steering == 0;
		car.padSteering = PrefsManager.prefsContainer.steering == 2;
	}

	/// <summary>
	/// The pause key (Escape, the pad's Start) does what the pause button does in a running race,
	/// and resumes from the pause window; over a popup the same key is Back.
	/// </summary>
	void PauseKey() {
		GamePopupsController popups = GamePopupsController.instance;
		if(popups.popupNoCash.gameObject.activeSelf || popups.popupOneButton.gameObject.activeSelf || popups.popupTwoButtons.gameObject.activeSelf || popups.shopPaneController.gameObject.activeSelf) {
			return;
		}
		if(pauseWindow.activeSelf || (!GameController.instance.isPaused && !GameController.instance.gameOver)) {
			Pause();
		}
	}

	void Update() {
		DriveCar();
		// over the options pane Back and the pause key go back to the paused race, once no inner view takes the press
		if(optionsPane.pane.activeSelf) {
			if((GameInput.IsKeyDown(GameKey.Back) || GameInput.IsKeyDown(GameKey.Pause)) && optionsPane.Back()) {
				optionsPane.pane.SetActive(false);
			}
		} else if(GameInput.IsKeyDown(GameKey.Pause)) {
			PauseKey();
		}
		if(!counting) {
			return;
		}
		countTime -= Time.unscaledDeltaTime;
		if(countTime <= 0) {
			EndPause();
			return;
		}
		string number = Mathf.CeilToInt(countTime / countStep).ToString();
		if(countingText.text != number) {
			countingText.text = number;
			SoundManager.instance.PlayCountingSound();
		}
	}

	/// <summary>
	/// ResultWindow2 does its work in Start, so activating its window runs it.
	/// </summary>
	public void OpenResultWindow() {
		DisableInterface();
		resultWindow.SetActive(true);
	}

	public void OpenResultShop() {
		shop.SetActive(true);
	}

	public void OpenOptions() {
		optionsPane.Open();
	}

	public void OpenModeSelect() {
		LoadMenu();
	}

	public void OpenGarage() {
		Global.garageFirst = true;
		LoadMenu();
	}

	public void Restart() {
		Time.timeScale = 1f;
		Global.StartGame();
	}

	void LoadMenu() {
		Time.timeScale = 1f;
		Global.sceneToLoad = "NewMainMenu";
		Global.loadingOperation = Application.LoadLevelAsync("loader_scene");
	}
}
