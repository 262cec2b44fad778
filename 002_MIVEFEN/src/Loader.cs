/*
 * Boots the game from a loader object that survives scene loads. Awake sets up the ad manager,
 * seeds session prefs and picks a quality level. Start may hide a screen-height change behind a
 * black overlay, then runs Load and CheckPolicyReadyState side by side. Load waits for the
 * policyReady flag that CheckPolicyReadyState sets, loads prefs, then starts the chosen scene
 * asynchronously and LoaderStart, which may show an entry interstitial. Update draws progress from
 * loadPercent, which Load keeps updated, and the object destroys itself shortly after every wait
 * condition in Load is met.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Prime31;
using MIVEFEN.Ads;
using MIVEFEN.ExtendedInput.Navigation;

public class Loader : MonoBehaviour {
	public float adLoadTimeout = 5f;
	public GameObject wheelObject;
	public GameObject loaderObject;
	public Transform loadingBar;
	public Renderer ScaleProgressPattern;
	public GameObject privacyBgr;

	public GameObject blackOverlay;

	public TextMesh hint;

	private float wheelSpeed = 200f;

	private float patternOffset;
	private float loadPercent;
	private bool gpsShowed;
	private bool policyReady;

	private int lowMemory;

	private int hintNum;

	private void Awake()
	{
		AdManager.Create();
		AdManager.Instance.Init ();

		PlayerPrefs.SetInt ("iCloudReady", 1);
		PlayerPrefs.SetInt ("iCloudEnabled", 2);
		PlayerPrefs.SetInt ("boostsSessionUsed", 0);

		PlayerPrefs.SetInt ("sessionStart", 1);
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = -1;

		DontDestroyOnLoad (gameObject);

		lowMemory = 1023;
		// systemMemorySize is in megabytes, so devices reporting 1023 MB or less are flagged as
		// low-memory.
		if (SystemInfo.systemMemorySize <= lowMemory) {
			Global.lowMemory = true;
		} else {
			Global.lowMemory = false;
		}

		// Saved settings 0, 1 and 2 map to quality levels 0, 2 and 4; any other value leaves the
		// current quality level unchanged.
		switch (PlayerPrefs.GetInt ("graphics")) {
		case 0: 
			QualitySettings.SetQualityLevel (0, false);
			break;
		case 1:
			QualitySettings.SetQualityLevel (2, false);
			break;
		case 2:
			QualitySettings.SetQualityLevel (4, false);
			break;
		}
	}

	private IEnumerator Start() {

		if (Device.HasLowFillrate()) {
			// The overlay stays on for one frame before SetScreenHeight and for half a second
			// after it.
			blackOverlay.SetActive (true);
			yield return null;
			Device.SetScreenHeight(720);
			yield return new WaitForSeconds (0.5f);
			blackOverlay.SetActive (false);
			yield return null;
		} else {
			blackOverlay.SetActive (false);
		}			

		StartCoroutine ("Load");
		StartCoroutine ("CheckPolicyReadyState");
		InstantVideo.CanShowPromo (false);
		NavigationManager.Create ();

	}

	private void OnDestroy()
	{
		// LoaderStart sets this flag when it finishes, so the ad manager is only told here if the
		// loader is destroyed before that.
		if (!InstantVideo.loaderFinished) {
			AdManager.Instance.MarkLoaderFinished ();
			InstantVideo.loaderFinished = true;
		}
	}

	public IEnumerator LoaderStart() {
		Debug.Log ("++Loader_LoadStart+");

		yield return new WaitForSeconds (1f);
		AdManager.Instance.MarkSceneLoaded ();
		while (!AdManager.Instance.IsReady ())
			yield return null;
		
		if (AdManager.Instance.CanShowEntry ()) {

			// Subscribing before TryShowEntry means the close event cannot be missed; if the ad
			// fails to show, the handler is removed again so a later close does not fire it.
			AdManager.InterstitialClosedEvent += EntryClosed;

			if (AdManager.Instance.TryShowEntry ()) {
				InstantVideo.entryShowing = true;
				while (InstantVideo.entryShowing)
					yield return null;
			} else {
				AdManager.InterstitialClosedEvent -= EntryClosed;
			}
		}

		AdManager.Instance.MarkLoaderFinished ();
		InstantVideo.loaderFinished = true;
	}

	private void EntryClosed () {
		// The handler unsubscribes itself so it runs once per entry ad and releases the wait loop
		// in LoaderStart.
		AdManager.InterstitialClosedEvent -= EntryClosed;
		InstantVideo.entryShowing = false;
	}

	private IEnumerator Load () {
		yield return new WaitForSeconds(0.5f);

		iCloudBinding.Init();

		while(!policyReady)
		{
			yield return 0;
		}

		PrefsManager.instance.LoadPrefsLocal ();

		while(!Global.prefsLoaded)
		{
			yield return 0;
		}

		StartCoroutine ("ShowHint");

		AsyncOperation asyncOp;

		// The saved value defaults to the prefs container's start value, and only 0 counts as a
		// first session, which is then marked as done.
		if (PlayerPrefs.GetInt ("firstStartRace", PrefsManager.prefsContainer.start) == 0) {
			PlayerPrefs.SetInt ("firstStartRace", 1);
			PlayerPrefs.SetInt ("tmpJson", 1);
			Global.firstSession = true;
			while (!TracksData.instance.initialized)
				yield return null;
			if (GameParameters.instance.tutorialGameplay) {
				Global.tutorial = true;
				TutorialRace.StartTutorialRace();
				asyncOp = Application.LoadLevelAsync ("beach");
			} else if (GameParameters.instance.comics) {
				asyncOp = Application.LoadLevelAsync("Intro");
			} else {
				asyncOp = Application.LoadLevelAsync("NewMainMenu");
			}
		} else {
			asyncOp = Application.LoadLevelAsync("NewMainMenu");
		}

		StartCoroutine (LoaderStart ());

		bool shouldWaitForAd = true;
		// Exits only when the scene has loaded, the iCloudReady pref is nonzero, policy is
		// accepted and the ad wait is over; with the default 5 s timeout the ad wait ends after 5
		// unscaled seconds even if ads never become ready.
		while (!asyncOp.isDone || !gpsShowed || !policyReady || shouldWaitForAd)
		{
			if (shouldWaitForAd) {
				adLoadTimeout -= Time.unscaledDeltaTime;
				if (adLoadTimeout <= 0f || AdManager.Instance.IsReady ()) {
					shouldWaitForAd = false;
				}
			}

			if (!gpsShowed && PlayerPrefs.GetInt ("iCloudReady", 0) != 0) {
				gpsShowed = true;
			}

			loadPercent = asyncOp.progress;
			yield return null;
		}

		Global.loaderDone = true;

		Invoke ("DestroyLoader", 0.1f);
	}

	private IEnumerator ShowHint() {
		yield return new WaitForSeconds (2f);
		int i = 0;
		while (true) {
			// Redraws until the index differs from the hint shown last, so the same hint never
			// appears twice in a row.
			while (i == hintNum)
			{
				i = Random.Range (0, TextsData.instance.hints.Length);
			}
			hintNum = i;
			hint.text = TextsData.GetText ("hint_" + i);
			yield return new WaitForSeconds (3f);
		}
	}

	private void DestroyLoader(){
		Destroy (gameObject);
	}

	private void ShowInterstitial(){
	}

	private void LoadLevel(){
		Debug.Log ("++Loader_LoadLevel");
		Application.LoadLevel ("MainMenu");
	}

	private void Update () {
		loadingBar.localScale = new Vector3 (loadPercent, 1f, 1f);
		// The tiling grows with progress, so at 0.5 the pattern repeats 3.5 times, matching the
		// bar's half width.
		ScaleProgressPattern.GetComponent<Renderer>().material.SetTextureScale ("_MainTex", new Vector2 (loadPercent * 7f, 1f));
		patternOffset += 1f * Time.deltaTime;
		ScaleProgressPattern.GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", new Vector2 (patternOffset * -1, 1f));

		wheelObject.transform.Rotate (new Vector3 (0f, 0f, wheelSpeed * Time.deltaTime));
	}

	private bool IsPolicyAccepted()
	{
		return PlayerPrefs.GetInt ("smigielko") != 0;
	}
	private IEnumerator CheckPolicyReadyState()
	{
		// Acceptance is any nonzero int under that prefs key; the privacy background stays visible
		// until then.
		while (!IsPolicyAccepted())
		{
			yield return null;
		}
		privacyBgr.SetActive (false);
		policyReady = true;
	}
	private void PlayerAuthenticated()
	{
	}
	private void PlayerFailedAuthenticate(string log)
	{
	}
	private void PlayerAuthenticationRequired()
	{
	}
	private void GameCenterDisabled()
	{
	}
}
