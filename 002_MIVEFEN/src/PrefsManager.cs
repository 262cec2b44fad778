/*
 * Loads and saves the game's persistent data container. The container is stored as JSON in
 * PlayerPrefs and, when Global.googleDrive is set and the player is signed in, also as Play Games
 * snapshots. Loading first fetches a small progress snapshot and compares its stars and experience
 * with the local copy, which picks local or cloud data. Every path ends in LoadPrefsLate, which
 * fills defaults or deserializes, then sets Global.prefsLoaded. Saving is deferred by a coroutine
 * until requests stop for waitTime seconds, while quit, focus and pause events save at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using System;
using System.Xml.Serialization;
using MIVEFEN.LitJson;
using System.Text;


public class PrefsManager : MonoBehaviour {


	public static PrefsManager instance;
	/// <summary>
	/// Shared static container; LoadPrefsLate replaces it with a new object when deserializing, so
	/// any reference held to the old one goes stale.
	/// </summary>
	public static PrefsContainer prefsContainer = new PrefsContainer();
	/// <summary>
	/// True while a deferred save coroutine is pending, so repeated SavePrefs calls do not start
	/// more coroutines.
	/// </summary>
	public static bool lateSave = false;
	/// <summary>
	/// Unscaled time of the latest save request; LateSave2 waits until waitTime seconds have passed
	/// since it.
	/// </summary>
	public static float lastSaveTime = 0;
	public float waitTime = 10;
	public string saveText;
	/// <summary>
	/// JSON text for LoadPrefsLate to read; an empty string means no saved data, and defaults are
	/// used instead.
	/// </summary>
	public string tmpJson;
	/// <summary>
	/// Used both as the PlayerPrefs key and as the snapshot name. prefsName holds the full JSON,
	/// and progressName holds an "exp;stars;epochTime" summary.
	/// </summary>
	private string prefsName = "PrefsV1";
	private string progressName = "progress";
	/// <summary>
	/// Both snapshot loads report through the same event, so this records which snapshot the next
	/// success belongs to.
	/// </summary>
	public LoadDataType laodDataType;
	public enum LoadDataType{progress, data};
	/// <summary>
	/// Set when a cloud progress timestamp lies in the future; the next QuickSavePrefs then deletes
	/// both snapshots before writing new ones.
	/// </summary>
	private bool deleteDrivePrefs;

	void Awake(){
		instance = this;
		DontDestroyOnLoad (gameObject);
		// These handlers carry snapshot results and sign-in outcomes back into the load sequence.
		GPGManager.loadSnapshotSucceededEvent += LoadSnapshotSucceeded;
		GPGManager.loadSnapshotFailedEvent += LoadSnapshotFailed;
		GPGManager.saveSnapshotFailedEvent += SaveSnapshotFailed;
		GPGManager.saveSnapshotSucceededEvent += SaveSnapshotSucceeded;
		GPGManager.authenticationFailedEvent += AuthenticationFailed;
		GPGManager.authenticationSucceededEvent += AuthenticationSucceeded;
	}
	void OnDestroy(){
		instance = null;
		Destroy(gameObject.GetComponent<Rigidbody> ());
		Destroy(gameObject.GetComponent<Collider> ());
		Destroy(gameObject);
		Destroy(this);
	}

	/// <summary>
	/// The cloud path is asynchronous; it continues in LoadSnapshotSucceeded or LoadSnapshotFailed.
	/// </summary>
	public void LoadPrefs(){

		if (Global.googleDrive == false){
			LoadPrefsLocal();
			return;
		}

		if (PlayGameServices.isSignedIn () == false) {
			LoadPrefsLocal();
			return;
		} else {
			PlayGameServices.loadSnapshot (progressName);
			laodDataType = LoadDataType.progress;
		}
	}
	
	/// <summary>
	/// Polls every 0.1 seconds, using Invoke by name, until GameParameters is initialised, because
	/// the defaults read defaultSteering and tiltSensitivity from it.
	/// </summary>
	public void LoadPrefsLate(){
		if (GameParameters.instance.initialized == false){
			Invoke( "LoadPrefsLate", 0.1f);
			return;
		}
		
			Debug.Log("+++PrefsManager_LoadPrefslate");

		// Writes defaults into the existing arrays with fixed counts (7, 25, 105, 315, 100, 3), so
		// those arrays must already be at least that long.
		if (tmpJson == String.Empty){
			Debug.Log("+++PrefsManager_LoadPrefslate_1");
			for (int i=0;i<prefsContainer.achievementClaimed.Length;i++){
				prefsContainer.achievementClaimed[i] = 0;
				prefsContainer.achievementValue[i] = 0;
			}
			
			for (int i=0;i<7;i++){
				prefsContainer.leaderboard[i] = 0;
				prefsContainer.tierUnlocked[i] = 0;
				prefsContainer.tierPercentage[i] = 0;
			}
		
			for (int i=0;i<25;i++){
				prefsContainer.carsInfo[i] = "";
			}
		
			// The comparisons include a trailing carriage return. If no value matches,
			// acceleration and steering keep their current values. Auto variants give acceleration
			// 0; buttons, tilt and gamepad give steering 1, 0 and 2.
			if (GameParameters.instance.defaultSteering == "buttons_auto\r"){
				prefsContainer.acceleration = 0;
				prefsContainer.steering = 1;
			} else if (GameParameters.instance.defaultSteering == "buttons\r"){
				prefsContainer.acceleration = 1;
				prefsContainer.steering = 1;
			} else if (GameParameters.instance.defaultSteering == "tilt_auto\r"){
				prefsContainer.acceleration = 0;
				prefsContainer.steering = 0;
			} else if (GameParameters.instance.defaultSteering == "tilt\r"){
				prefsContainer.acceleration = 1;
				prefsContainer.steering = 0;
			} else if (GameParameters.instance.defaultSteering == "gamepad\r"){
				prefsContainer.acceleration = 1;
				prefsContainer.steering = 2;
			}
			prefsContainer.freeUpgradeCount = 0;
			prefsContainer.coinMagnetCount = 0;
			prefsContainer.turboCount = 0;
			prefsContainer.fasterNitroRefillCount = 0;
			prefsContainer.cashMultiplierCount = 0;
			prefsContainer.camNum = 1;
			prefsContainer.carNum = 0;
			
			for (int i=0;i<105;i++){
				prefsContainer.trackUnlocked[i] = 0;
				prefsContainer.best[i] = 0;
			}
			for (int i=0;i<315;i++){
				prefsContainer.bestScore[i] = 0;
				prefsContainer.star[i] = 0;
			}
		
			prefsContainer.soundVolume = 0.5f;
			prefsContainer.carIndex = 0;
			prefsContainer.lockTime = "";
			prefsContainer.crosshairTutorial = 0;
			prefsContainer.doubleMoney = 0;
			prefsContainer.raceNumber = 0;
			prefsContainer.totalScore = 0;
			prefsContainer.totalNearMisses = 0;
			prefsContainer.totalDistance = 0;
			prefsContainer.dailyCompleted = 0;
			prefsContainer.policeTutorial = 0;
			prefsContainer.start = 0;
			prefsContainer.lastActivity = "";
			prefsContainer.lastDaily = "";
			prefsContainer.firstRandomBoost = 0;
			prefsContainer.musicValue = 0.5f;
			prefsContainer.soundValue = 0.4f;
			// Converts a percentage to a fraction; for example, a tiltSensitivity of 50 gives 0.5.
			prefsContainer.sensitivity = GameParameters.instance.tiltSensitivity/100f;
			prefsContainer.activeCarNr = 0;
			prefsContainer.playerExp = 0;
		
			for (int i=0;i<100;i++){
				prefsContainer.levelPrice[i] = 0;
			}
		
			prefsContainer.playerPublicKey = "";
			prefsContainer.usedKeys = 0;
			prefsContainer.currentDailyRace = 0;
			prefsContainer.dailyDay = 0;
			prefsContainer.dailyReward = "";
			prefsContainer.avatar = 0;
			prefsContainer.tempModeNr = 0;
			prefsContainer.levelUp = 0;
			prefsContainer.highestLevel = 0;
			for (int i=0;i<3;i++){
				prefsContainer.usedKeysLong[i] = "0";
			}
			prefsContainer.playerCodeLong = "";
			prefsContainer.raterSession = 0;
			prefsContainer.moneyBalance = 0;
			prefsContainer.premiumBalance = 0;
			prefsContainer.MoPubAdsEnabled = 0;
			prefsContainer.iCloudEnabled = 0;
			
			prefsContainer.garageTutorial = 0;
			prefsContainer.customizeTutorial = 0;
			prefsContainer.lastVideoDailyTime = "";
			prefsContainer.videoContinueCounter = 0;
			for (int i=0;i<prefsContainer.carSeen.Length;i++){
				prefsContainer.carSeen[i] = false;
			}
			prefsContainer.keysPrizeCar = true;
			prefsContainer.gamesPlayed = 0;
			prefsContainer.gamesFinished = 0;
			prefsContainer.dailyPlayed = 0;
			prefsContainer.dailyFinished = 0;
			prefsContainer.gamesPlayedSession = 0;
			prefsContainer.gamesFinishedSession = 0;
			for (int i=0;i<prefsContainer.last10finished.Length;i++){
				prefsContainer.last10finished[i] = 0;
			}
			prefsContainer.highestCarBought = 0;
			prefsContainer.highestCarBoughtGlobal = 0;
			prefsContainer.bossGrind = false;
			prefsContainer.lockCarPrice = 0;
			prefsContainer.lockStage = 0;
			prefsContainer.lockSwrveId = 0;
			prefsContainer.grindTier = 0;
			for (int i=0;i<prefsContainer.carGames.Length;i++){
				prefsContainer.carGames[i] = 0;
			}
			prefsContainer.highestActiveCar = 0;
			prefsContainer.playerLevel = 1;
			prefsContainer.playerLevelDif = 0;
			prefsContainer.langEng = false;
			
		} else {
			prefsContainer = JsonMapper.ToObject<PrefsContainer>(tmpJson);
		}
		
		// These reset on every load, saved or default. Session counters start at zero, and the
		// first track is always unlocked.
		prefsContainer.tempModeNr = 0;
		prefsContainer.levelUp = 0;
		prefsContainer.gamesPlayedSession = 0;
		prefsContainer.gamesFinishedSession = 0;
		prefsContainer.trackUnlocked[0] = 1;
		
		Global.prefsLoaded = true;
	}
	
	/// <summary>
	/// Returns without saving, and without updating lastSaveTime, while a game is running and not
	/// paused.
	/// </summary>
	public void SavePrefs(){
		if (GameController.instance != null){
			if (GameController.instance.gameOver == false && GameController.instance.isPaused == false) return;
		}	

		// Only the first request starts the coroutine; later ones just move lastSaveTime forward.
		// With waitTime 10 and requests at t=0 and t=8, the save happens at about t=18.
		if (lateSave == false){
			lateSave = true;
			
			if (instance != null || Global.prefsLoaded == false){
				instance.LateSave();
			} else {
				if (Global.prefsLoaded == true){
					QuickSavePrefs();
				}
				lateSave = false;
			}
		}
		lastSaveTime = Time.unscaledTime;
	}
	
	public void QuickSavePrefs(){
		saveText = JsonMapper.ToJson (prefsContainer);
		if (Global.googleDrive == true){
			byte[] dataAsByte = Encoding.UTF8.GetBytes(saveText);
		
			// Builds the progress summary compared on load; for example, exp 1200 and 35 stars
			// give "1200;35;" followed by the current epoch time.
			byte[] dataAsByteProgress = Encoding.UTF8.GetBytes(prefsContainer.playerExp.ToString() + ";" + Global.starsCollected + ";" + DateTime.Now.toEpochTime());
		
		
			if (deleteDrivePrefs == true){
				deleteDrivePrefs = false;
				PlayGameServices.deleteSnapshot(prefsName);
				PlayGameServices.deleteSnapshot(progressName);
			}
			PlayGameServices.saveSnapshot (prefsName, true, dataAsByte, "Road Racing user save game.", GPGSnapshotConflictPolicy.MostRecentlyModified);
			PlayGameServices.saveSnapshot (progressName, true, dataAsByteProgress, "Road Racing user save game.", GPGSnapshotConflictPolicy.MostRecentlyModified);
		}
		// The local PlayerPrefs copy is written every time, whether or not cloud saving is on.
		PlayerPrefs.SetString(prefsName, saveText);
		PlayerPrefs.SetString(progressName, prefsContainer.playerExp + ";" + Global.starsCollected + ";" + DateTime.Now.toEpochTime());
	}
	
	public void LateSave(){
		StartCoroutine("LateSave2");
	}
	
	public IEnumerator LateSave2()
	{
		yield return new WaitForSeconds (1.0f);
		// Checks once a second and also waits for loading to finish, so defaults are never saved
		// over data that has not been loaded yet.
		while (Time.unscaledTime - lastSaveTime < waitTime || Global.prefsLoaded == false) {
			yield return new WaitForSeconds (1.0f);
		}
		QuickSavePrefs ();	
		// Cleared only after the save, so a new SavePrefs call can schedule the next one.
		lateSave = false;
		yield return null;
	}
	

	/// <summary>
	/// Progress summaries are compared only when both have three fields. Local wins with more
	/// stars, or with equal stars and more exp. For example, local "500;10" against cloud "800;10"
	/// loads the cloud data, and ties also go to the cloud. A non-integer field makes
	/// Convert.ToInt32 throw.
	/// </summary>
	public void LoadSnapshotSucceeded( GPGSnapshot json ) {
		if (laodDataType == LoadDataType.progress){
			string[] googleDriveProgress = Encoding.UTF8.GetString(json.snapshotData).Split(';');
			string[] localProgress = PlayerPrefs.GetString(progressName,string.Empty).Split(';');

			if (googleDriveProgress.Length == 3 && localProgress.Length == 3){

				int googleExp = Convert.ToInt32(googleDriveProgress[0]);
				int localExp = Convert.ToInt32(localProgress[0]);

				int googleStar = Convert.ToInt32(googleDriveProgress[1]);
				int localStar = Convert.ToInt32(localProgress[1]);
				
				int googleTime = Convert.ToInt32(googleDriveProgress[2]);
			

				if (googleTime > DateTime.Now.toEpochTime()){
					deleteDrivePrefs = true;
				}

				if (localStar > googleStar || (localStar == googleStar && localExp > googleExp)){
					LoadPrefsLocal();
				} else {
					laodDataType = LoadDataType.data;
					PlayGameServices.loadSnapshot (prefsName);
				}
				
			} else if (googleDriveProgress.Length == 3 && localProgress.Length != 3){				
				int googleTime = Convert.ToInt32(googleDriveProgress[2]);
				if (googleTime > DateTime.Now.toEpochTime()){
					deleteDrivePrefs = true;
				}
				
				laodDataType = LoadDataType.data;
				PlayGameServices.loadSnapshot (prefsName);
			} else {
				LoadPrefsLocal();
			}
		} else {			
			// Data branch: an empty snapshot falls back to local data; otherwise the cloud JSON
			// goes through LoadPrefsLate.
			tmpJson = Encoding.UTF8.GetString(json.snapshotData);
			if (tmpJson == String.Empty){
				LoadPrefsLocal();
			} else {
				LoadPrefsLate();
			}
			
		}
	}

	/// <summary>
	/// Any failed load, progress or data, falls back to the local copy.
	/// </summary>
	public void LoadSnapshotFailed( string error ){
		LoadPrefsLocal();
	}

	public void SaveSnapshotFailed( string error ){
	}

	public void SaveSnapshotSucceeded( ){
	}
	
	/// <summary>
	/// A missing key returns an empty string, which makes LoadPrefsLate fill defaults.
	/// </summary>
	public void LoadPrefsLocal(){
		tmpJson = PlayerPrefs.GetString (prefsName, String.Empty);
		LoadPrefsLate ();
	}

	/// <summary>
	/// Both sign-in outcomes start loading only while nothing has been loaded yet; LoadPrefs itself
	/// checks sign-in to choose the source.
	/// </summary>
	public void AuthenticationSucceeded( string param ) {
		if (Global.prefsLoaded == false){
			LoadPrefs ();
		}
	}
	
	public void AuthenticationFailed( string error ) {
		if (Global.prefsLoaded == false){
			LoadPrefs ();
		}
	}

	/// <summary>
	/// Quit, focus and pause events save at once without the delay, but only after loading and the
	/// loader have finished.
	/// </summary>
	void OnApplicationQuit(){
		if (Global.prefsLoaded == true && Global.loaderDone == true){
			QuickSavePrefs ();
		}
	}

	void OnApplicationFocus(bool pauseStatus){
		if (Global.prefsLoaded == true && Global.loaderDone == true){
			QuickSavePrefs ();
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		if (Global.prefsLoaded == true && Global.loaderDone == true){
			QuickSavePrefs ();
		}
	}
}
