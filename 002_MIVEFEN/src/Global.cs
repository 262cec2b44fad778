/*
 * Shared game state held as static fields, plus helpers that read and update it. The fields cover
 * physics limits, the current play mode and scene, tier unlock flags, per-tier star counts,
 * traffic and coin spawn parameters, and session flags. TierStarAdd turns collected stars into
 * tier unlocks and achievement reports. StartGame loads a loader scene and leaves the real level
 * name in sceneToLoad. SetLastActivity and CheckVideoDailyLimit keep timestamps in
 * PrefsManager.prefsContainer as DateTime strings and save after each change. The car index
 * helpers translate between the cars and availableCars arrays of CarsData by matching swrveId.
 */
using UnityEngine;
using System;
using MIVEFEN.Ads;

public static class Global{
	/// <summary>
	/// Scale factor that GetUnitySpeed multiplies into every converted speed.
	/// </summary>
	public const float meter = 2.0f;
	public const float maxSpeed = 196.0f;
	public const float maxSteer = 23.0f;
	public const float maxNitro = 9.7f;
	public const float maxBrake = 500.0f;

	public static bool googleDrive = true;

	public static AsyncOperation loadingOperation;

	public enum PlayModeType{oneWay = 0, twoWay = 1, bonus = 2, boss = 3};
	public enum Notifications{newDailyRace = 1, retryDailyRace = 2, comeBack = 3};	// ids of Notifications.SetNotification
	public enum SceneType{suburbs = 0, desert = 1, snow = 2, snowNight = 3, postapoDay = 4, postapoNight = 5, tokyo = 6, lasVegas = 7};

	public static float stageBonus;
	public static PlayModeType playModeType;
	public static SceneType sceneType;

	public static float stageBonusTemp;
	public static PlayModeType playModeTypeTemp;
	public static SceneType sceneTypeTemp;

	public static float maxTankCapacity = 127;

	public static int playerLevel = 1, playerExp = 0, dailyReward = 200;

	public static bool tempTurn = false, garageFirst = false, shopFirst = false, modeFirst = false, noAds = false, showInGameAd = false;

	public static bool loaderDone = false;
	public static string sceneToLoad = string.Empty;
    #region
	public static class PlayerPrefsName{
		public const string graphics = "graphics";
		public const string car = "car";
		public const string toggleNitro = "toggleNitro"; 
		public const string gpsLogin = "gpsLogin";
		public const string deadCount = "deadCount";
	}
	#endregion

	public static float currentMode = -1;
	public static int scoreToBeat = 0, 	scoreToBeat2 = 0, 	scoreToBeat3 = 0;

	public static bool tier1Unlocked = true, tier2Unlocked = false, tier3Unlocked = false, tier4Unlocked = false, tier5Unlocked = false, tier6Unlocked = false, tier7Unlocked = false;

	public static int starsCollected = 0;
	/// <summary>
	/// Indexed by zero-based tier (0..6); TierStarAdd reports index plus one to the achievements
	/// manager.
	/// </summary>
	public static int[] 	stars = new int[7];
	public static int[]		tracksUnlocked = new int[7];

	public static int 	tierMultiplier = 1;

	public static bool 	turning = false, turnToZero = false;
	public static TimeSpan lockTime = new TimeSpan(0, 5, 0);
	public static TimeSpan retryTime = new TimeSpan (0, 1, 0);

	//control tuning
	public static float tiltSensitivity = 0.5f;
	public static bool 	toggleNitro = false;

	//traffic
	public static int minStarsInGroup, maxStarsInGroup;
	public static float timeToCar, minAddCarSpawnDistance, maxAddCarSpawnDistance, trafficCarsSpeedModMin, trafficCarsSpeedModMax;

	public static int 	trafficCarLimit,
						trafficCarLimitMax,
						roadWorkSideMin,
						roadWorkSideMax,
						roadWorksChance,
						oldRoadWorksChance,
						oneLaneBlockLongChance,
						oneLaneBlockLongMidChance,
						oneLaneBlockShortChance,
						twoLanesChance,
						twoLanesSChance,
						twoLanesShortChance,
						policeTrapChance,
						policeTrapLongChance,
						policeTrapSameLaneChance,
						roadWorkSideChance,
						policeChaseSpikesChance,
						policeRoadWorksChance,
						policeOilChance,
						policeCarOnPlayersTrackChance,
						policeRoadWorkSideMin,
						policeRoadWorkSideMax,
						policeOldRoadWorkChance,
						policeOneLaneBlockLongChance,
						policeOneLaneBlockLongMidChance,
						policeOneLaneBlockLongChace,
						policeOneLaneBlockShortChance,
						policeTwoLanesChance,
						policeTwoLanesSChance,
						policeTwoLanesShortChance,
						oilChance,
						policeTrafficLimit,
						timeToNewCar, spawnType;

	public static float rayDistance;
	//coins
	public static int 	startChance,
						timeToChangeInterval,
						minChance,
						maxChance,
						timeChange,
						changeChance,
						coin2Chance,	coin2FrontChance,	coin2BackDif,
						coin2FrontDif,
						coin2Limit,		coin2DoubleChance,
						coin3Chance,	coin3Limit;

	public static bool finderMode;

	public static int 	coin4Chance, coin4Distance, coin4FarTrackChance,
						radarChance,
						radarLimit,
						farRadarSpeed,
						farRadarSpeed2,
						policeStartSpeed;
	public static float policeEscapeSpeed, policeEscapeOn, policeCatchOn;
	public static int	policeMaxTime, 
						escapeModifier,
						wordSize; 
	public static int 	coin4Type;

	public static int startSpeed;

	public static bool	tutorial;

	//achievments-related variables
	public static bool 	newStar = false,
						newTrack = false,
						debugTracksEnabled = false;

	public static bool iCloudClosed = false;
	public static bool lowMemory = false;
	public static bool isBoss = false;
	public static int dailyContinue;
	public static bool prefsLoaded = false;

	public static float contentWaitTime = 5f;
	/// <summary>
	/// Stores the current time as the last activity. It writes when nothing is stored yet, or when
	/// now is later than the stored time. If the clock reads earlier than the stored value, that
	/// value is kept unchanged.
	/// </summary>
	public static void SetLastActivity(){
		string buff = PrefsManager.prefsContainer.lastActivity;
		if (buff != string.Empty){
			DateTime time;
			// A failed parse leaves time at DateTime.MinValue, so the check below passes and an
			// unreadable stored value gets overwritten.
			DateTime.TryParse(buff, out time);
			if (DateTime.Now > time){
				// ToString and TryParse both use the current culture, so the round trip relies on
				// the culture staying the same between sessions.
				PrefsManager.prefsContainer.lastActivity = DateTime.Now.ToString ();
				PrefsManager.instance.SavePrefs();
			}
		}
		else {
			PrefsManager.prefsContainer.lastActivity = DateTime.Now.ToString ();
			PrefsManager.instance.SavePrefs();
		}
	}

	public static int backToMenuCounter = -1;
	public static bool canAskAboutController = true;
	public static string shopTrigger = string.Empty;
	public static bool isClosing = false, notificationRequestShowed = false, firstSession = false;
	public static bool interstitialWait = true;

	/// <summary>
	/// Takes a one-based tier; any number outside 1..7 falls through the switch and returns false.
	/// </summary>
	public static bool TierUnlocked(int tier){
		bool output = false;
		switch (tier) {
		case 1: output = tier1Unlocked; break;
		case 2: output = tier2Unlocked; break;
		case 3: output = tier3Unlocked; break;
		case 4: output = tier4Unlocked; break;
		case 5: output = tier5Unlocked; break;
		case 6: output = tier6Unlocked; break;
		case 7: output = tier7Unlocked; break;
		}
		return output;
	}

	/// <summary>
	/// Only 1..7 have numerals; any other number returns an empty string.
	/// </summary>
	public static string IntToRom(int number){
		string output = string.Empty;
		switch (number) {
		case 1: output = "I"; break;
		case 2: output = "II"; break;
		case 3: output = "III"; break;
		case 4: output = "IV"; break;
		case 5: output = "V"; break;
		case 6: output = "VI"; break;
		case 7: output = "VII"; break;
		}
		return output;
	}

	/// <summary>
	/// Puts a space before each group of three digits, counted from the right. For 1234567 (length
	/// 7), a space is added at i=1 (6%3==0) and at i=4 (3%3==0), giving "1 234 567".
	/// </summary>
	public static string NumbersDivider(int number){
		string output = number.ToString();
		string buff = string.Empty;
		for (int i=0; i< output.Length; i++){
			if ((i > 0) && ((output.Length - i) % 3 == 0))	buff += " ";
			buff += output.Substring(i, 1);
		}
		return buff;
	}

	/// <summary>
	/// tier is a zero-based index and must be 0..6, because stars[tier] is incremented without a
	/// bounds check. Unlocks are only attempted when TiersData exists and a next tier is present
	/// (tier &lt; 6). The next tier (one-based tier+2) unlocks only if two things hold. This tier's
	/// stars must reach starsLock[tier+1]. The track at index 15*(tier+1)-1 must also have at least
	/// one star. For example, tier=0 needs starsLock[1] stars plus a star on track[14], and then
	/// unlocks tier 2.
	/// </summary>
	public static void TierStarAdd(int tier){
		stars[tier]++;
		AchievementsManager.instance.SetTierStars (tier+1, stars [tier]);
		if (TiersData.instance != null){
			if (tier < 6){
				// Once the threshold is met, every further star repeats this check. An unlock
				// blocked by the track condition is therefore retried on later stars, and
				// UnlockTier is called again for a tier already unlocked.
				if (stars[tier] >= TiersData.instance.starsLock[tier+1]){
					switch (tier + 2){
					case 1:
						tier1Unlocked = true;
						break;
					case 2:
						if (MainMap.instance.track[14] != null && MainMap.instance.track[14].starsCollected > 0){
							tier2Unlocked = true;
							AchievementsManager.instance.UnlockTier(2);
						}
						break;
					case 3:
						if (MainMap.instance.track[29] != null && MainMap.instance.track[29].starsCollected > 0){
							tier3Unlocked = true;
							AchievementsManager.instance.UnlockTier(3);
						}
						break;
					case 4:
						if (MainMap.instance.track[44] != null && MainMap.instance.track[44].starsCollected > 0){
							tier4Unlocked = true;
							AchievementsManager.instance.UnlockTier(4);
						}
						break;
					case 5: 
						if (MainMap.instance.track[59] != null && MainMap.instance.track[59].starsCollected > 0){
							tier5Unlocked = true;
							AchievementsManager.instance.UnlockTier(5);
						}
						break;
					case 6:
						if (MainMap.instance.track[74] != null && MainMap.instance.track[74].starsCollected > 0){
							tier6Unlocked = true;
							AchievementsManager.instance.UnlockTier(6);
						}
						break;
					case 7:
						if (MainMap.instance.track[89] != null && MainMap.instance.track[89].starsCollected > 0){
							tier7Unlocked = true;
							AchievementsManager.instance.UnlockTier(7);
						}
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Bumps the ad game counter, sets noAds, and saves the player level before switching scenes.
	/// Every known sceneType loads "loader_scene" asynchronously. The destination name is kept in
	/// sceneToLoad and the pending operation in loadingOperation. A value outside the enum starts
	/// no load.
	/// </summary>
	public static void StartGame(){
		Debug.Log("++Global__StartGame");
		AdManager.Instance.IncrementGameCounter();
		noAds = true;
		PlayerLevelController.instance.SaveCurrentLevel();
		switch (sceneType){
			case SceneType.suburbs: 		
				sceneToLoad = "Hawaii_Final";
				loadingOperation = Application.LoadLevelAsync ("loader_scene");
				break;
			case SceneType.desert:			
				sceneToLoad = "desert1_A";
				loadingOperation = Application.LoadLevelAsync ("loader_scene");
				break;
			case SceneType.snow:			
				sceneToLoad = "Snow_bis";
				loadingOperation = Application.LoadLevelAsync ("loader_scene");
				break;
			case SceneType.snowNight:		
				sceneToLoad = "beach";
				loadingOperation = Application.LoadLevelAsync ("loader_scene");
				break;
			case SceneType.postapoDay:		
				sceneToLoad = "Postapo_day_export";
				loadingOperation = Application.LoadLevelAsync ("loader_scene");
				break;
			case SceneType.postapoNight:	
				sceneToLoad = "Postapo_night_export_A";
				loadingOperation = Application.LoadLevelAsync ("loader_scene");
				break;
			case SceneType.tokyo:			
				sceneToLoad = "tokyo_lights_04";
				loadingOperation = Application.LoadLevelAsync ("loader_scene");
				break;
			case SceneType.lasVegas:		
				sceneToLoad = "las_vegas_modules";
				loadingOperation = Application.LoadLevelAsync ("loader_scene");
				break;
		}
	}

	/// <summary>
	/// 0.277777 is 1/3.6, the km/h to m/s factor, and the result is scaled by meter. For example,
	/// maxSpeed 196 gives 196 * 2 * 0.277777 ≈ 108.9 units per second.
	/// </summary>
	public static float GetUnitySpeed(float speed){
		return speed * Global.meter * 0.277777f;
	}

	/// <summary>
	/// The highest set flag wins, checked from 7 down. With no flag set, the result is still 1,
	/// even if tier1Unlocked is false.
	/// </summary>
	public static int GetCurrentTier(){
		int output;
		if (tier7Unlocked){
			output = 7;
		} else if (tier6Unlocked){
			output = 6;
		} else if (tier5Unlocked){
			output = 5;
		} else if (tier4Unlocked){
			output = 4;
		} else if (tier3Unlocked){
			output = 3;
		} else if (tier2Unlocked){
			output = 2;
		} else{
			output = 1;
		}
		return output;
	}

	/// <summary>
	/// Returns whether another video continue is allowed today. On the first call nothing is
	/// stored, so it records now and returns true without checking the counter. Afterwards, a
	/// stored day or month different from today's resets the counter and timestamp before the limit
	/// test. This method only reads videoContinueCounter and never increments it.
	/// </summary>
	public static bool CheckVideoDailyLimit(){
		bool output = true;
		string buff = PrefsManager.prefsContainer.lastVideoDailyTime;
		if (buff != string.Empty){
			DateTime time;
			DateTime.TryParse(buff, out time);
			// Only day and month are compared; the year is not part of the check.
			if (time.Day != DateTime.Now.Day || time.Month != DateTime.Now.Month){
				PrefsManager.prefsContainer.videoContinueCounter = 0;
				PrefsManager.prefsContainer.lastVideoDailyTime = DateTime.Now.ToString ();
				PrefsManager.instance.SavePrefs();
			}
			// The test is >=, so with dailyVideoLimit 3 counts 0, 1 and 2 are allowed and 3 is
			// refused.
			if (PrefsManager.prefsContainer.videoContinueCounter >= GameParameters.instance.dailyVideoLimit){
				output = false;
			} 
		} else {
			PrefsManager.prefsContainer.lastVideoDailyTime = DateTime.Now.ToString();
			PrefsManager.instance.SavePrefs();
		}
		return output;
	}

	/// <summary>
	/// Maps an index into cars to the position of the car with the same swrveId in availableCars.
	/// -1 passes through unchanged, and a car with no match returns 0.
	/// </summary>
	public static int CarToAvailableCar(int carNum){
		int output = 0;
		if (carNum == -1){
			output = -1;
		} else {
			for (int i=0; i<CarsData.instance.availableCars.Length; i++){
				if (CarsData.instance.cars[carNum].swrveId == CarsData.instance.availableCars[i].swrveId){
					output = i;
					// Setting i to the length ends the loop, so the first match is kept.
					i = CarsData.instance.availableCars.Length;
				}
			}
		}
		return output;
	}

	/// <summary>
	/// Reverse of CarToAvailableCar. There is no -1 case here, and no match returns 0.
	/// </summary>
	public static int AvailableCarToCar(int availableCarNum){
		int output = 0;
		for (int i=0; i<CarsData.instance.cars.Length; i++){
			if (CarsData.instance.availableCars[availableCarNum].swrveId == CarsData.instance.cars[i].swrveId){
				output = i;
				i = CarsData.instance.cars.Length;
			}
		}
		return output;
	}
}
