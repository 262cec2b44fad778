/*
 * Loads the daily race stage table once, when the component starts, and keeps it in a singleton
 * that survives scene loads, so other scripts can read DailyRaceData.instance.stage. LoadData
 * prefers a DAILY_RACE.txt file in the persistent data folder and falls back to the bundled
 * text/DAILY_RACE resource. Either way the text is a tab-separated table whose first row is
 * skipped. Each later row is parsed column by column into one StageData, with GetMode and
 * GetScoreReq turning two text columns into enum values. A row that is too short or holds an
 * unparseable value throws, which ends the load and leaves initialized false.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.IO;
using System.Text;

/************************************************************
 * Script used to hold all info while loading files
 ************************************************************/

public class DailyRaceData : MonoBehaviour
{
	/// <summary>
	/// Set in Start, not Awake, so it is still null for any script that reads it before this
	/// component's Start has run.
	/// </summary>
	public static DailyRaceData instance; // The instance

	/// <summary>
	/// Entry n comes from data row n+1, since row 0 is the header; the array stays null until
	/// LoadData runs.
	/// </summary>
	public StageData[] stage; // Store loaded mission data in this array

	/// <summary>
	/// GetScoreReq maps the text of column 3 onto these values; the explicit numbers fix each
	/// member's integer value.
	/// </summary>
	public enum scoreReq {points = 0, nearMiss = 1, stars = 2, distance = 3, maxCombo = 4 } // Type of score requirement

	/// <summary>
	/// Guards LoadData against parsing the table twice; it turns true only after every row has
	/// parsed without an exception.
	/// </summary>
	private bool initialized = false;

	// Init this script
	private void Start () 
	{
		instance = this;
		// Keeps the loaded table alive across scene loads, so the stages need not be parsed again
		// after a scene change.
		DontDestroyOnLoad (gameObject);
		
		LoadData(); // Load data when script starts
	}
	
	// Load all daily race stage data
	private void LoadData ()
	{
		if (initialized)
			return;
		
		StringBuilder sb = new StringBuilder();
		sb.Append(Application.persistentDataPath);
		sb.Append("/DAILY_RACE.txt");		
		string filePath = sb.ToString();
		
		string[] linesFromFile = new string[0];

		// A copy in the persistent data folder takes precedence, so a file written there replaces
		// the table bundled with the game.
		if (File.Exists(filePath)) 
		{ 
			string filedata = File.ReadAllText(filePath);											
			// Splitting only on '\n' leaves a '\r' at the end of each line of a file saved with
			// CRLF endings; it ends up in the last column read, which Convert.ToInt32 accepts as
			// trailing white space.
			linesFromFile = filedata.TrimEnd('\r', '\n').Split(new char[1] { '\n' });
		} 
		else // load file from resources
		{
			
			filePath = "text/DAILY_RACE";
			// Resources.Load returns null when no asset exists at that path, in which case reading
			// file.text throws and no stages are loaded.
			TextAsset file = (TextAsset)Resources.Load(filePath);
			linesFromFile = file.text.TrimEnd('\r', '\n').Split(new char[1] { '\n' });
		}
		
		// Row 0 is treated as a header, so one stage is made per remaining line. Trailing
		// line breaks at the end of the file are trimmed before splitting, so they add no
		// empty last line.
		stage = new StageData[linesFromFile.Length-1];
		
		for (int i=1; i<linesFromFile.Length; i++) // Read all stages that are defined in the data files
		{
			// Used for columns 5 onward; the first five columns are read by literal index.
			int index = 0; //increase this when new value is used
			// Columns are read by fixed position, so a row needs at least 84 tab-separated fields
			// (indices 0 to 83); a shorter row throws IndexOutOfRangeException and stops the whole
			// load.
			string[] values = linesFromFile[i].Split('\t');
			stage[i-1] = new StageData();
			// Column 0 is never read. Convert.ToSingle uses the invariant culture, so decimals in
			// the file use a point regardless of the device locale; Convert.ToInt32 uses the
			// current culture.
			stage[i-1].multiplier = Convert.ToSingle(values[1], CultureInfo.InvariantCulture);
			stage[i-1].mode = GetMode(values[2]);
			stage[i-1].scoreToBeatReq = GetScoreReq(values[3]);
			// Convert.ToInt32 accepts a sign and surrounding white space but no decimal point, so
			// 1500.0 in an integer column throws a FormatException.
			stage[i-1].scoreToBeat = Convert.ToInt32(values[4]);
			
			// From here on, columns are read in sequence by advancing index after each field, so
			// inserting or removing a column in the file shifts every later field.
			index = 5;
			stage[i-1].mapNr = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].roadWorksChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].oilChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].trafficCarLimit = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].trafficCarLimitMax = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].timeToNewCar = Convert.ToInt32(values[index]);
			index++;
			// rayDistance is column 11 and spawnType column 12: the file follows this reading
			// order, not the order in which StageData declares the fields.
			stage[i-1].rayDistance = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
			index++;
			stage[i-1].spawnType = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].startChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].timeToChange = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].minChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].maxChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].timeChange = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].changeChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].coin2Chance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].coin2FrontChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].coin2BackDif = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].coin2FrontDif = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].coin2Limit = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].coin2DoubleChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].coin3Chance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].coin3Limit = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].radarChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].radarLimit = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].farRadarSpeed = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].farRadarSpeed2 = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeStartSpeed = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeEscapeSpeed = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
			index++;
			stage[i-1].policeEscapeOn = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
			index++;
			stage[i-1].policeCatchOn = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
			index++;
			stage[i-1].policeMaxTime = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].escapeModifier = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].time = Convert.ToInt32(values[index]);
			index++;	
			stage[i-1].tier = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].minStarsInGroup = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].maxStarsInGroup = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].timeToCar = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
			index++;
			stage[i-1].minAddCarSpawnDistance = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
			index++;
			stage[i-1].maxAddCarSpawnDistance = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
			index++;
			stage[i-1].trafficCarsSpeedModMin = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
			index++;
			stage[i-1].trafficCarsSpeedModMax = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
			index++;
			
			stage[i-1].roadWorkSideMin = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].roadWorkSideMax = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].oldRoadWorksChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].oneLaneBlockLongChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].oneLaneBlockLongMidChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].oneLaneBlockShortChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].twoLanesChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].twoLanesSChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].twoLanesShortChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].roadWorkSideChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeChaseSpikesChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeRoadWorksChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeTrapChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeTrapLongChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeTrapSameLaneChance = Convert.ToInt32(values[index]);
			index++;			
			stage[i-1].policeCarOnPlayersTrackChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeRoadWorkSideMin = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeRoadWorkSideMax = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeOldRoadWorkChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeOneLaneBlockLongChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeOneLaneBlockLongMidChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeOneLaneBlockShortChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeTwoLanesChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeTwoLanesSChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeTwoLanesShortChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeOilChance = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].policeTrafficLimit = Convert.ToInt32(values[index]);
			index++;
			
			// Column 73 is stepped over without being read, so coinMagnetPrice comes from column
			// 74 and whatever column 73 holds is never checked.
			index++;//backup
			stage[i-1].coinMagnetPrice = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].turboPrice = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].fasterNitroRefillPrice = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].cashMultiplierPrice = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].randomBoostPrice = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].continuePrice = Convert.ToInt32(values[index]);
			index++;
			stage[i-1].continuePriceAdd = Convert.ToInt32(values[index]);
			index++;
			// Convert.ToBoolean accepts only "True" or "False" in any letter case; values such as
			// 1, 0 or yes throw a FormatException.
			stage[i-1].videoContinue = Convert.ToBoolean(values[index]);
			index++;
			stage[i-1].speedLimit = Convert.ToInt32(values[index]);
			index++;
			// Column 83 is the last one read; any further columns in the row are ignored.
			stage[i-1].reward = Convert.ToInt32(values[index]);			
		}
		// Goes through the static instance, which Start set to this object just before calling
		// LoadData, so it marks this same component.
		DailyRaceData.instance.initialized = true; // Level is ready to be loaded		
	}
	
	/// <summary>
	/// Matching is exact and case-sensitive, so "OneWay" or "oneWay " falls through to the bonus
	/// mode.
	/// </summary>
	public Global.PlayModeType GetMode (string mode)
	{
		switch (mode)
		{
			case "oneWay": return Global.PlayModeType.oneWay;
			case "twoWay": return Global.PlayModeType.twoWay;
		}
		return Global.PlayModeType.bonus;
	}

	/// <summary>
	/// Two accepted names contain a space ("near miss", "max combo"); any unrecognised text becomes
	/// points, so a misspelt requirement reads as a points target without any error.
	/// </summary>
	public scoreReq GetScoreReq (string req)
	{
		switch (req)
		{
			case "points": return scoreReq.points;
			case "near miss": return scoreReq.nearMiss;
			case "stars": return scoreReq.stars;
			case "distance": return scoreReq.distance;
			case "max combo": return scoreReq.maxCombo;
		}
		return scoreReq.points;
	}

	/// <summary>
	/// Serializable lets Unity show and save the stage array in the Inspector; one instance holds
	/// the parsed columns of one table row.
	/// </summary>
	[Serializable]
	public class StageData
	{
		public float multiplier;
		public Global.PlayModeType mode;
		public scoreReq scoreToBeatReq;
		public int scoreToBeat;
		public int mapNr;
		public int roadWorksChance;
		public int oilChance;
		public int trafficCarLimit;
		public int trafficCarLimitMax;
		public int timeToNewCar;
		public int spawnType;
		public float rayDistance;
		public int startChance;
		public int timeToChange;
		public int minChance;
		public int maxChance;
		public int timeChange;
		public int changeChance;
		public int coin2Chance;
		public int coin2FrontChance;
		public int coin2BackDif;
		public int coin2FrontDif;
		public int coin2Limit;
		public int coin2DoubleChance;
		public int coin3Chance;
		public int coin3Limit;
		public int radarChance;
		public int radarLimit;
		public int farRadarSpeed;
		public int farRadarSpeed2;
		public int policeStartSpeed;
		public float policeEscapeSpeed;
		public float policeEscapeOn;
		public float policeCatchOn;
		public int policeMaxTime;
		public int escapeModifier;
		public int time;
		public int tier;
		public int minStarsInGroup;
		public int maxStarsInGroup;
		public float timeToCar;
		public float minAddCarSpawnDistance;
		public float maxAddCarSpawnDistance;
		public float trafficCarsSpeedModMin;
		public float trafficCarsSpeedModMax;
		
		/// <summary>
		/// LoadData assigns every field from here to policeTrafficLimit from the file, so these
		/// initial values remain only in a StageData that LoadData did not fill.
		/// </summary>
		public int roadWorkSideMin = 3;
		public int roadWorkSideMax = 10;
		public int oldRoadWorksChance = 10;
		public int oneLaneBlockLongChance = 10;
		public int oneLaneBlockLongMidChance = 10;
		public int oneLaneBlockShortChance = 10;
		public int twoLanesChance = 10;
		public int twoLanesSChance = 10;
		public int twoLanesShortChance = 10;
		public int roadWorkSideChance = 20;
		public int policeChaseSpikesChance = 50;
		public int policeRoadWorksChance = 50;
		public int policeTrapChance = 50;
		public int policeTrapLongChance = 50;
		public int policeTrapSameLaneChance = 50;
		public int policeCarOnPlayersTrackChance = 90;
		public int policeRoadWorkSideMin;
		public int policeRoadWorkSideMax;
		public int policeOldRoadWorkChance;
		public int policeOneLaneBlockLongChance;
		public int policeOneLaneBlockLongMidChance;
		public int policeOneLaneBlockLongChace;
		public int policeOneLaneBlockShortChance;
		public int policeTwoLanesChance;
		public int policeTwoLanesSChance;
		public int policeTwoLanesShortChance;
		public int policeOilChance = 10;
		public int policeTrafficLimit = 5;
		public int coinMagnetPrice;
		public int turboPrice;
		public int fasterNitroRefillPrice;
		public int cashMultiplierPrice;
		public int randomBoostPrice;
		public int continuePrice;
		public int continuePriceAdd;
		public bool videoContinue;
		public int speedLimit;
		public int reward;
	}
}
