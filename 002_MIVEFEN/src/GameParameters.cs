/*
 * Loads the game's tuning values once from a tab-separated table and exposes them as public fields
 * through the static instance. The table comes from GAME_PARAMETERS.txt in the persistent data
 * folder if that file exists, otherwise from the bundled text resource. Each field is filled from
 * a fixed row position, so the row order of the table and the index in each assignment must match.
 * After parsing it derives Global.retryTime and sets initialized, which makes later calls return
 * at once. If a row is missing or malformed, the exception leaves initialized false, and the field
 * initializers stay as the values.
 */
using System;
using System.IO;
using System.Globalization;
using System.Threading;
using UnityEngine;

public class GameParameters : MonoBehaviour {

	/// <summary>
	/// Assigned in Start; a script whose Awake runs before this Start sees null here, and OverTake
	/// then keeps its own defaults.
	/// </summary>
	public static GameParameters instance;
	//
	public bool		initialized = false;
	public float	timeToChangeGear;
	public float	distanceBetweenStarsInGroup;
	public float	minDistToNextStarGroup;
	public float	distanceBetweenCarAndNextStarGroup;
	public float	pointsForDistance; 
	public float	cashForDistance;	
	public float	pointsForNearMissCombo;
	public float	cashForNearMissCombo;
	public float	pointsForNearMissComboWrongWayMultiplier;
	public float	cashForNearMissComboWrongWayMultiplier;
	public float	pointsForNearMiss;
	public float	cashForNearMiss = 0;
	public float	pointsForEachMeterOver100Kmh = 0f;	
	public float	cashForEachMeterOver100Kmh = 0f;	
	public float	pointsForWrongWay = 0f;	
	public float	cashForWrongWay = 0f;	
	public float	pointsForStar;	
	public float	cashForStar;
	public float	pointsForEachMeterOnMaxSpeed;
	public float	cashForEachMeterOnMaxSpeed;
	public float	turboBoostMaxSpeedMod;
	public float	turboBoostTimeToMaxMod;
	public float	nitroRefillForNearMiss;
	public float	nitroRefillFor1s;
	public float	nitroTimeToMaxMod;
	public float	nitroTimeToChangeGear;
	public float	nitroMaxSpeedMod;
	public float	policeOverSpeedMod = 0.5f;
	public float	rayDistance = 20f;
	public float	overtakeDistance;
	public int		pointsForEscape;
	public int		cashForEscape;
	public int		pointsForFinish;
	public int		cashForFinish;
	public int		speedOnStart;
	public float	searchingTime = 3f;
	public float	followingTime = 2f;
	public float	viewfinderScaleTime = 0.05f;
	public float	shootSize = 4f;
	public float	overTakingTime = 2.5f;
	public float	canisterModificator;
	public float	canisterCapacity;
	public int		freeCarAlternativePrize = 80000;
	public int		dailyRaceWaitingTime = 3;
	public float	pointsToExp = 1000;
	public float	policeGasBonus = 10;
	public float	oilBrakingMain = 0.5f;
	public int		premiumToSoft = 1000;
	/// <summary>
	/// Filled from rows 49 to 55 by a loop with fixed bounds, so the length must stay 7.
	/// </summary>
	public int[] softVideo = new int[7];
	/// <summary>
	/// Filled from rows 56 to 62, also exactly 7 entries.
	/// </summary>
	public int[] premiumVideo = new int[7];
	public int		dailyVideoLimit;
	public int		cotinueTime;
	public float	continueExtraRadar;
	public int 		checkNewContent	= 0;		
	public int		freeCarID;		
	/// <summary>
	/// Built from one semicolon-separated row, so its length follows the table rather than a
	/// constant; "3;1;2" gives {3, 1, 2}.
	/// </summary>
	public int[]	avatarsOrder;
	public string	version = string.Empty;
	public float	anomalyDetectingLevel = 1;
	
	//0.11
	public bool tutorialGameplay;
	public bool tutorialGarage;
	public bool tutorialCustomize;
	public bool tutorialRadar;
	public bool tutorialEMP;
	
	public bool comics = false;
	//0.12
	public bool localNotifications = false;
	
	//0.13
	public float bossExpModificator;
	public float dailyExpModificator;

	//0.14
	public int softStartAmount;
	public int hardStartAmount;
	
	//0.15
	public bool aggresiveAdSystem = false;

	//0.17
	public string defaultSteering;
	
	//0.18
	public int tiltSensitivity;
	public bool chooseAvatar = false;
	public int defaultAvatar;
	public int highSpeedBonusMinSpeed;
	public int nearMissMinSpeed;
	public int dailyRewardsSession;
	
	/// <summary>
	/// Publishes the instance before loading, so the reference exists even if parsing throws.
	/// </summary>
	void Start() {
		instance = this;
		LoadData();
	}
	
	void LoadData() {
		if(initialized)
			return;
		
		
		// A file in the persistent data folder takes precedence over the bundled resource.
		string persistentPath = Application.persistentDataPath+"/GAME_PARAMETERS.txt";
		string[] data;
		if (File.Exists (persistentPath)) {
			// Lines split on '\n' only, so a file with CRLF endings keeps a '\r' at the end of
			// each line, and that '\r' ends up in the last column.
			data = File.ReadAllText (persistentPath).TrimEnd ('\r', '\n').Split ('\n');
		} else { 
			string path = "text/GAME_PARAMETERS";
			// The resource path has no extension; if it is missing or is not a TextAsset, "as"
			// yields null and reading .text throws.
			data = (Resources.Load (path) as TextAsset).text.TrimEnd('\r', '\n').Split('\n');			
		}

		
		// The first line is a header and is skipped, so dataSplit[k] is the second column of table
		// line k+1. Every line needs at least two tab-separated columns, or line[1] throws;
		// trailing line breaks are trimmed first, so they leave no empty last line.
		var dataSplit = new string[data.Length-1];
		for(int i=1; i<data.Length; i++) {
			string[] line = data[i].Split('\t');
			dataSplit[i-1] = line[1];
		}		
		// Row 0 is kept as raw text and never parsed as a number.
		version = dataSplit[0];
		// Values are parsed under the invariant culture, so numbers use a dot as the decimal
		// separator whatever the device locale.
		CultureInfo previousCulture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try {
		// Each index is a fixed row position; inserting a row in the table shifts every later
		// field by one.
		timeToChangeGear = Convert.ToSingle(dataSplit[1]);
		distanceBetweenStarsInGroup = Convert.ToSingle(dataSplit[2]);
		minDistToNextStarGroup = Convert.ToSingle(dataSplit[3]);
		distanceBetweenCarAndNextStarGroup = Convert.ToSingle(dataSplit[4]);
		pointsForDistance = Convert.ToSingle(dataSplit[5]);
		cashForDistance = Convert.ToSingle(dataSplit[6]);
		pointsForNearMissCombo = Convert.ToSingle(dataSplit[7]);
		cashForNearMissCombo = Convert.ToSingle(dataSplit[8]);
		pointsForNearMissComboWrongWayMultiplier = Convert.ToSingle(dataSplit[9]);
		cashForNearMissComboWrongWayMultiplier = Convert.ToSingle(dataSplit[10]);
		pointsForNearMiss = Convert.ToSingle(dataSplit[11]);
		cashForNearMiss = Convert.ToSingle(dataSplit[12]);
		pointsForEachMeterOver100Kmh = Convert.ToSingle(dataSplit[13]);
		cashForEachMeterOver100Kmh = Convert.ToSingle(dataSplit[14]);
		pointsForWrongWay = Convert.ToSingle(dataSplit[15]);
		cashForWrongWay = Convert.ToSingle(dataSplit[16]);
		pointsForStar = Convert.ToSingle(dataSplit[17]);
		cashForStar = Convert.ToSingle(dataSplit[18]);
		pointsForEachMeterOnMaxSpeed = Convert.ToSingle(dataSplit[19]);
		cashForEachMeterOnMaxSpeed = Convert.ToSingle(dataSplit[20]);
		turboBoostMaxSpeedMod = Convert.ToSingle(dataSplit[21]);
		turboBoostTimeToMaxMod = Convert.ToSingle(dataSplit[22]);
		nitroRefillForNearMiss = Convert.ToSingle(dataSplit[23]);
		nitroRefillFor1s = Convert.ToSingle(dataSplit[24]);
		nitroTimeToMaxMod = Convert.ToSingle(dataSplit[25]);
		nitroTimeToChangeGear = Convert.ToSingle(dataSplit[26]);
		nitroMaxSpeedMod = Convert.ToSingle(dataSplit[27]);
		policeOverSpeedMod = Convert.ToSingle(dataSplit[28]);
		rayDistance = Convert.ToSingle(dataSplit[29]);
		overtakeDistance = Convert.ToSingle(dataSplit[30]);
		// Integer rows must hold whole numbers; a value such as "1.5" makes Convert.ToInt32 throw
		// a FormatException.
		pointsForEscape = Convert.ToInt32(dataSplit[31]);
		cashForEscape = Convert.ToInt32(dataSplit[32]);
		pointsForFinish = Convert.ToInt32(dataSplit[33]);
		cashForFinish = Convert.ToInt32(dataSplit[34]);
		speedOnStart = Convert.ToInt32(dataSplit[35]);
		searchingTime = Convert.ToSingle(dataSplit[36]);
		followingTime = Convert.ToSingle(dataSplit[37]);
		viewfinderScaleTime = Convert.ToSingle(dataSplit[38]);
		shootSize = Convert.ToSingle(dataSplit[39]);
		overTakingTime = Convert.ToSingle(dataSplit[40]);
		canisterModificator = Convert.ToSingle(dataSplit[41]);
		canisterCapacity = Convert.ToSingle(dataSplit[42]);
		freeCarAlternativePrize = Convert.ToInt32(dataSplit[43]);
		dailyRaceWaitingTime = Convert.ToInt32(dataSplit[44]);
		pointsToExp	= Convert.ToSingle(dataSplit[45]);
		policeGasBonus = Convert.ToSingle(dataSplit[46]);		
		oilBrakingMain = Convert.ToSingle(dataSplit[47]);		
		premiumToSoft = Convert.ToInt32(dataSplit[48]);
		// Rows 49 to 55 map to softVideo[0] to softVideo[6]; row 49 goes to index 0.
		for (int i = 49; i < 56; ++i) {
			softVideo[i - 49] = Convert.ToInt32(dataSplit[i]);	
		}
		for(int i=56;i<63;++i) {
			premiumVideo [i - 56] = Convert.ToInt32(dataSplit [i]);	
		}
		dailyVideoLimit = Convert.ToInt32(dataSplit [63]);	
		cotinueTime  = Convert.ToInt32(dataSplit[64]);	
		continueExtraRadar  = Convert.ToSingle(dataSplit[65]);
		
		checkNewContent = Convert.ToInt32(dataSplit [66]);
		freeCarID = Convert.ToInt32(dataSplit[67]);
		// An empty entry, for example from a trailing ';', makes Convert.ToInt32 throw.
		var avatarsSplit = dataSplit[68].Split(';');
		avatarsOrder = new int[avatarsSplit.Length];
		for(int i=0; i<avatarsSplit.Length; i++){
			avatarsOrder[i] = Convert.ToInt32(avatarsSplit[i]);
		}
		anomalyDetectingLevel  = Convert.ToSingle(dataSplit[69]);
		//0.11
		tutorialGameplay = Convert.ToBoolean(dataSplit [70]);
		tutorialGarage = Convert.ToBoolean(dataSplit [71]);
		tutorialCustomize = Convert.ToBoolean(dataSplit [72]);
		tutorialRadar = Convert.ToBoolean(dataSplit [73]);
		tutorialEMP = Convert.ToBoolean(dataSplit[74]);	
		
		comics = Convert.ToBoolean(dataSplit[75]);	
		//0.12
		localNotifications = Convert.ToBoolean(dataSplit[76]);		
		//0.13
		bossExpModificator = Convert.ToSingle(dataSplit[77]);
		dailyExpModificator = Convert.ToSingle(dataSplit[78]);
		//0.14
		softStartAmount = Convert.ToInt32(dataSplit[79]);
		hardStartAmount = Convert.ToInt32(dataSplit[80]);
		//0.15
		aggresiveAdSystem = true;
		if(aggresiveAdSystem) {
			Debug.Log("++GameParameters__LoadData");
			
			AdManager.Instance.IncrementGameCounter();
			AdManager.Instance.IncrementGameCounter();
		}
		//0.17
		defaultSteering = dataSplit[82];		
		//0.18
		tiltSensitivity = Convert.ToInt32(dataSplit[83]);
		chooseAvatar = Convert.ToBoolean(dataSplit[84]);
		defaultAvatar = Convert.ToInt32(dataSplit[85]);
		highSpeedBonusMinSpeed = Convert.ToInt32(dataSplit[86]);	
		nearMissMinSpeed = Convert.ToInt32(dataSplit[87]);	
		dailyRewardsSession = Convert.ToInt32(dataSplit[88]);	
		} finally {
			// Restores the caller's culture even when a parse throws, so the invariant culture
			// never stays set on the thread.
			Thread.CurrentThread.CurrentCulture = previousCulture;
		}
		
		// The value is read as hours: 3 gives a TimeSpan of 3:00:00.
		Global.retryTime = new TimeSpan(dailyRaceWaitingTime, 0, 0);
		
		// Reached only when every row parsed, so a partial load stays retryable.
		initialized = true;
	}	
}
