/*
 * Loads per-stage race configuration once into a singleton that survives scene loads, and tracks
 * how many races of each tier were beaten. Start sets instance and calls LoadData, which reads a
 * tab-separated table from STAGES.txt in the persistent data folder, or else from the bundled
 * text/STAGES resource. LoadData builds one StageData per data row, copies each stage's three
 * target scores into saved prefs, and flags lock and boss stages by index. It then restores
 * per-tier beat counts from prefs and sets the Global tier unlock flags. TrackBeat later
 * increments one count and rechecks the matching unlock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class TracksData : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start, not Awake, so this object does not set it before its first Start runs.
	/// </summary>
	public static TracksData instance;
	public TracksData.StageData[] stage;
	/// <summary>
	/// Guards LoadData so the table is parsed and prefs are written only once per instance.
	/// </summary>
	public bool initialized;
	/// <summary>
	/// Beat counts per tier at index tier - 1, filled from prefs in LoadData and compared against
	/// the tierNlock thresholds.
	/// </summary>
	public float[] tierPercentage = new float[7];
	/// <summary>
	/// Each threshold unlocks the next tier only when the previous tier's count is strictly
	/// greater, so with 3 the fourth beaten race unlocks it.
	/// </summary>
	public int tier2lock = 3;
	public int tier3lock = 3;
	public int tier4lock = 3;
	public int tier5lock = 3;
	public int tier6lock = 3;
	public int tier7lock = 3;
	/// <summary>
	/// Counts lock stages as they are parsed, starting from 0, and is never reset.
	/// </summary>
	private int lockCounter;

	/// <summary>
	/// DontDestroyOnLoad keeps the object and its parsed stages alive across scene loads.
	/// </summary>
	private void Start()
	{
		TracksData.instance = this;
		DontDestroyOnLoad(base.gameObject);
		LoadData();
	}

	private void LoadData()
	{
		if (this.initialized)
		{
			return;
		}
		// A file in the persistent data folder takes precedence over the bundled resource, so a
		// copy placed there replaces the stage table.
		string filePath = Application.persistentDataPath + "/STAGES.txt";
		string[] lines;
		if (File.Exists(filePath))
		{
			string fileContent = File.ReadAllText(filePath);
			// Lines are split on LF only. An empty text still yields one line, the header, so
			// stage ends up as an empty array.
			lines = fileContent.TrimEnd(new char[] { '\r', '\n' }).Split(new char[]
			{
				'\n'
			});
		}
		else
		{
			filePath = "text/STAGES";
			// Resources.Load takes a path relative to a Resources folder, without extension. The
			// as-cast yields null if the asset is not a TextAsset.
			TextAsset textAsset = Resources.Load(filePath) as TextAsset;
			lines = textAsset.text.TrimEnd(new char[] { '\r', '\n' }).Split(new char[]
			{
				'\n'
			});
		}
		// Row 0 is a header and is skipped, so stage i-1 comes from line i. Trailing line breaks
		// are trimmed before splitting, so no empty last line is parsed.
		this.stage = new TracksData.StageData[lines.Length - 1];
		for (int i = 1; i < lines.Length; i++)
		{
			int column = 0;
			this.stage[i - 1] = new TracksData.StageData();
			// Each row needs at least 90 tab-separated columns, indices 0 to 89. Columns 0 and 10
			// are never read, and a shorter row throws IndexOutOfRangeException.
			string[] values = lines[i].Split(new char[]
			{
				'\t'
			});
			// Floats parse with the invariant culture, so a dot is the decimal separator. The
			// Convert.ToInt32 calls use the current culture.
			this.stage[i - 1].multiplier = Convert.ToSingle(values[1], CultureInfo.InvariantCulture);
			this.stage[i - 1].mode = this.GetMode(values[2]);
			// Requirements sit in columns 3, 5 and 7, each followed by its target value in 4, 6
			// and 8.
			for (int j = 0; j < 3; j++)
			{
				this.stage[i - 1].scoreToBeatReq[j] = this.GetScoreReq(values[3 + 2 * j]);
			}
			for (int k = 0; k < 3; k++)
			{
				this.stage[i - 1].scoreToBeat[k] = Convert.ToInt32(values[4 + 2 * k]);
				// Prefs hold three target slots per stage, so stage index 2 with k = 1 writes slot
				// 7. Prefs are saved after every single write.
				PrefsManager.prefsContainer.scoreReq[3 * (i - 1) + k] = this.stage[i - 1].scoreToBeat[k];
				PrefsManager.instance.SavePrefs();
				// wordSize and coin4Type come from the last of the three requirements that is
				// stars, gears or tbulls. For example, points, stars 12, gears 5 gives wordSize 5
				// and coin4Type 1. If there is none, both keep their default of 0.
				if (this.stage[i - 1].scoreToBeatReq[k] == TracksData.scoreReq.stars)
				{
					this.stage[i - 1].wordSize = this.stage[i - 1].scoreToBeat[k];
					this.stage[i - 1].coin4Type = 0;
				}
				else if (this.stage[i - 1].scoreToBeatReq[k] == TracksData.scoreReq.gears)
				{
					this.stage[i - 1].wordSize = this.stage[i - 1].scoreToBeat[k];
					this.stage[i - 1].coin4Type = 1;
				}
				else if (this.stage[i - 1].scoreToBeatReq[k] == TracksData.scoreReq.tbulls)
				{
					this.stage[i - 1].wordSize = this.stage[i - 1].scoreToBeat[k];
					this.stage[i - 1].coin4Type = 2;
				}
			}
			// Column 9 is the map number; the double increment after it skips column 10.
			column = 9;
			this.stage[i - 1].mapNr = Convert.ToInt32(values[column]);
			column++;
			column++;
			this.stage[i - 1].roadWorksChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].oilChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].trafficCarLimit = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].trafficCarLimitMax = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].timeToNewCar = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].rayDistance = Convert.ToSingle(values[column], CultureInfo.InvariantCulture);
			column++;
			this.stage[i - 1].spawnType = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].startChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].timeToChange = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].minChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].maxChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].timeChange = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].changeChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].coin2Chance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].coin2FrontChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].coin2BackDif = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].coin2FrontDif = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].coin2Limit = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].coin2DoubleChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].coin3Chance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].coin3Limit = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].coin4Chance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].coin4FarTrackChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].coin4Distance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].radarChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].radarLimit = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].farRadarSpeed = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].farRadarSpeed2 = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeStartSpeed = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeEscapeSpeed = Convert.ToSingle(values[column], CultureInfo.InvariantCulture);
			column++;
			this.stage[i - 1].policeEscapeOn = Convert.ToSingle(values[column], CultureInfo.InvariantCulture);
			column++;
			this.stage[i - 1].policeCatchOn = Convert.ToSingle(values[column], CultureInfo.InvariantCulture);
			column++;
			this.stage[i - 1].policeMaxTime = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].escapeModifier = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].time = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].tier = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].minStarsInGroup = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].maxStarsInGroup = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].timeToCar = Convert.ToSingle(values[column], CultureInfo.InvariantCulture);
			column++;
			this.stage[i - 1].minAddCarSpawnDistance = Convert.ToSingle(values[column], CultureInfo.InvariantCulture);
			column++;
			this.stage[i - 1].maxAddCarSpawnDistance = Convert.ToSingle(values[column], CultureInfo.InvariantCulture);
			column++;
			this.stage[i - 1].trafficCarsSpeedModMin = Convert.ToSingle(values[column], CultureInfo.InvariantCulture);
			column++;
			this.stage[i - 1].trafficCarsSpeedModMax = Convert.ToSingle(values[column], CultureInfo.InvariantCulture);
			column++;
			this.stage[i - 1].roadWorkSideMin = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].roadWorkSideMax = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].oldRoadWorksChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].oneLaneBlockLongChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].oneLaneBlockLongMidChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].oneLaneBlockShortChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].twoLanesChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].twoLanesSChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].twoLanesShortChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].roadWorkSideChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeChaseSpikesChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeRoadWorksChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeTrapChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeTrapLongChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeTrapSameLaneChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeCarOnPlayersTrackChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeRoadWorkSideMin = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeRoadWorkSideMax = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeOldRoadWorkChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeOneLaneBlockLongChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeOneLaneBlockLongMidChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeOneLaneBlockShortChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeTwoLanesChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeTwoLanesSChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeTwoLanesShortChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeOilChance = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].policeTrafficLimit = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].suggestedCar = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].coinMagnetPrice = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].turboPrice = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].fasterNitroRefillPrice = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].cashMultiplierPrice = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].randomBoostPrice = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].continuePrice = Convert.ToInt32(values[column]);
			column++;
			this.stage[i - 1].continuePriceAdd = Convert.ToInt32(values[column]);
			column++;
			// Last column read, index 89. Convert.ToBoolean accepts True or False in any letter
			// case.
			this.stage[i - 1].videoContinue = Convert.ToBoolean(values[column]);
			// Here i - 1 is the stage index. Boss races fall on every nonzero multiple of 5 that
			// is not a multiple of 15: stages 5, 10, 20, 25, 35 and so on.
			if (i > 1 && (i - 1) % 5 == 0 && (i - 1) % 15 != 0)
			{
				this.stage[i - 1].bossRace = true;
			}
			else
			{
				this.stage[i - 1].bossRace = false;
			}
			// Every nonzero multiple of 5 is a lock stage, boss or not, so stages 5, 10 and 15 get
			// lockNum 0, 1 and 2.
			if (i > 1 && (i - 1) % 5 == 0)
			{
				this.stage[i - 1].lockGrindRace = true;
				this.stage[i - 1].lockNum = this.lockCounter;
				this.lockCounter++;
			}
			else
			{
				this.stage[i - 1].lockGrindRace = false;
			}
		}
		// Restores saved beat counts. Slot l unlocks tier l + 2, so slots 0 to 5 drive tiers 2 to
		// 7 and any slot past 5 unlocks nothing. Unlock flags are only ever set here, never
		// cleared.
		for (int l = 0; l < this.tierPercentage.Length; l++)
		{
			this.tierPercentage[l] = (float)PrefsManager.prefsContainer.tierPercentage[l];
			switch (l)
			{
			case 0:
				if (this.tierPercentage[l] > (float)this.tier2lock)
				{
					Global.tier2Unlocked = true;
				}
				break;
			case 1:
				if (this.tierPercentage[l] > (float)this.tier3lock)
				{
					Global.tier3Unlocked = true;
				}
				break;
			case 2:
				if (this.tierPercentage[l] > (float)this.tier4lock)
				{
					Global.tier4Unlocked = true;
				}
				break;
			case 3:
				if (this.tierPercentage[l] > (float)this.tier5lock)
				{
					Global.tier5Unlocked = true;
				}
				break;
			case 4:
				if (this.tierPercentage[l] > (float)this.tier6lock)
				{
					Global.tier6Unlocked = true;
				}
				break;
			case 5:
				if (this.tierPercentage[l] > (float)this.tier7lock)
				{
					Global.tier7Unlocked = true;
				}
				break;
			}
		}
		// Set only after a full parse; an exception while parsing leaves it false.
		this.initialized = true;
	}

	/// <summary>
	/// Maps the mode text, case-sensitively, to a play mode. oneWay and twoWay map to their own
	/// values; any other text, including null, gives bonus.
	/// </summary>
	public Global.PlayModeType GetMode(string mode)
	{
		Global.PlayModeType result;
		if (mode != null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(2);
			dictionary.Add("oneWay", 0);
			dictionary.Add("twoWay", 1);
			int num;
			if (dictionary.TryGetValue(mode, out num))
			{
				if (num == 0)
				{
					result = Global.PlayModeType.oneWay;
					return result;
				}
				if (num == 1)
				{
					result = Global.PlayModeType.twoWay;
					return result;
				}
			}
		}
		result = Global.PlayModeType.bonus;
		return result;
	}

	/// <summary>
	/// Maps a requirement name to scoreReq. The text word maps to stars, and unknown or null text
	/// falls back to points. The lookup table is rebuilt on each call, and its numbers are only
	/// case labels, not enum values.
	/// </summary>
	public TracksData.scoreReq GetScoreReq(string req)
	{
		TracksData.scoreReq result;
		if (req != null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add("distance", 0);
			dictionary.Add("max combo", 1);
			dictionary.Add("near miss", 2);
			dictionary.Add("points", 3);
			dictionary.Add("word", 4);
			dictionary.Add("gears", 5);
			dictionary.Add("tbulls", 6);
			int num;
			if (dictionary.TryGetValue(req, out num))
			{
				switch (num)
				{
				case 0:
					result = TracksData.scoreReq.distance;
					return result;
				case 1:
					result = TracksData.scoreReq.maxCombo;
					return result;
				case 2:
					result = TracksData.scoreReq.nearMiss;
					return result;
				case 3:
					result = TracksData.scoreReq.points;
					return result;
				case 4:
					result = TracksData.scoreReq.stars;
					return result;
				case 5:
					result = TracksData.scoreReq.gears;
					return result;
				case 6:
					result = TracksData.scoreReq.tbulls;
					return result;
				}
			}
		}
		result = TracksData.scoreReq.points;
		return result;
	}

	/// <summary>
	/// tier is 1-based and must lie between 1 and the tierPercentage length, or the array access
	/// throws. Prefs receive the incremented count and are saved before the in-memory count is
	/// incremented, so both end equal.
	/// </summary>
	public void TrackBeat(int tier)
	{
		PrefsManager.prefsContainer.tierPercentage[tier - 1] = this.tierPercentage[tier - 1] + 1f;
		PrefsManager.instance.SavePrefs();
		this.tierPercentage[tier - 1] += 1f;
		int num = tier;
		// Beating tier t rechecks only the threshold for tier t + 1. For example, with tier2lock 3
		// the fourth tier-1 win sets tier2Unlocked. Tier 7 has no case.
		switch (num)
		{
		case 1:
			if (this.tierPercentage[tier - 1] > (float)this.tier2lock)
			{
				Global.tier2Unlocked = true;
			}
			break;
		case 2:
			if (this.tierPercentage[tier - 1] > (float)this.tier3lock)
			{
				Global.tier3Unlocked = true;
			}
			break;
		case 3:
			if (this.tierPercentage[tier - 1] > (float)this.tier4lock)
			{
				Global.tier4Unlocked = true;
			}
			break;
		case 4:
			if (this.tierPercentage[tier - 1] > (float)this.tier5lock)
			{
				Global.tier5Unlocked = true;
			}
			break;
		case 5:
			if (this.tierPercentage[tier - 1] > (float)this.tier6lock)
			{
				Global.tier6Unlocked = true;
			}
			break;
		case 6:
			if (this.tierPercentage[tier - 1] > (float)this.tier7lock)
			{
				Global.tier7Unlocked = true;
			}
			break;
		}
	}

	/// <summary>
	/// One parsed row of the stage table. It is Serializable so Unity can show the stage array in
	/// the inspector.
	/// </summary>
	[Serializable]
	public class StageData
	{
		public float multiplier;
		public Global.PlayModeType mode;
		/// <summary>
		/// Three requirement and target pairs per stage, filled from columns 3 to 8 and mirrored
		/// into prefs.
		/// </summary>
		public TracksData.scoreReq[] scoreToBeatReq = new TracksData.scoreReq[3];
		public int[] scoreToBeat = new int[3];
		public int mapNr;
		public int roadWorkSideMin;
		public int roadWorkSideMax;
		public int roadWorksChance;
		public int oldRoadWorksChance;
		public int oneLaneBlockLongChance;
		public int oneLaneBlockLongMidChance;
		public int oneLaneBlockShortChance;
		public int twoLanesChance;
		public int twoLanesSChance;
		public int twoLanesShortChance;
		public int policeTrapChance;
		public int policeTrapLongChance;
		public int policeTrapSameLaneChance;
		public int roadWorkSideChance;
		public int policeChaseSpikesChance;
		public int policeRoadWorksChance;
		public int policeOilChance;
		public int policeTrafficLimit;
		public int suggestedCar;
		public int policeCarOnPlayersTrackChance;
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
		public int oilChance;
		public int trafficCarLimit;
		public int trafficCarLimitMax;
		public int timeToNewCar;
		public float rayDistance;
		public int spawnType;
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
		public int coin4Chance;
		public int coin4FarTrackChance;
		public int coin4Distance;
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
		public int coinMagnetPrice;
		public int turboPrice;
		public int fasterNitroRefillPrice;
		public int cashMultiplierPrice;
		public int randomBoostPrice;
		public int continuePrice;
		/// <summary>
		/// These are not read from the table: bossRace, lockGrindRace and lockNum come from the
		/// stage index, and wordSize and coin4Type come from the requirements.
		/// </summary>
		public bool bossRace;
		public int wordSize;
		public int coin4Type;
		public bool lockGrindRace;
		public int continuePriceAdd;
		public bool videoContinue;
		public int lockNum;
	}

	/// <summary>
	/// The declaration order here differs from the numbers used inside GetScoreReq. Text maps to
	/// members by name through its switch, so reordering the members does not change parsing.
	/// </summary>
	public enum scoreReq
	{
		points,
		nearMiss,
		stars,
		distance,
		maxCombo,
		gears,
		tbulls
	}
}
