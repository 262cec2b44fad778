/*
 * Fills a stage-details panel each time it is enabled and, when the player confirms, copies the
 * chosen stage's settings into Global before starting a game. OnEnable branches on
 * MainMap.instance.isBonus. A normal stage is read from TracksData at MainMap's active pin and
 * shows its tier, multiplier, best score and three star goals. The bonus branch reads
 * DailyRaceData and shows a single goal with its reward. Race takes the same isBonus branch, and
 * for a normal stage it reads the stageNr that OnEnable stored, so the panel must be enabled for
 * the current selection before Race runs.
 */
using UnityEngine;

public class StageInfo : MonoBehaviour {
	/// <summary>
	/// Assigned in Start, so it stays null until this object has been active for its first frame;
	/// if several StageInfo objects start, the last one wins.
	/// </summary>
	public static StageInfo instance;
	public SpriteRenderer trackScreen;
	public TextMesh stageNrText;
	public TextMesh tierNrRom;
	public SpriteRenderer tierSprite;
	/// <summary>
	/// In the normal branch, star, completed and description are indexed 0 to 2, so each array
	/// needs at least three entries.
	/// </summary>
	public GameObject[] star;
	public GameObject[] completed;
	public TextMesh bestScore;
	public TextMesh stageType;
	public TextMesh stageMulti;
	public TextMesh[] description;
	
	/// <summary>
	/// stageElements are shown and bonusElements hidden for a normal stage, and the reverse for the
	/// daily race.
	/// </summary>
	public GameObject[] stageElements;
	public GameObject[] bonusElements;
	/// <summary>
	/// Moved sideways by OnEnable: x is -86 for a normal stage and 0 for the daily race, where only
	/// the first goal slot is used.
	/// </summary>
	public Transform star1;
	public TextMesh[] statTitle;


	/// <summary>
	/// For a normal stage this is the index into TracksData.instance.stage, which Race reads back;
	/// in the bonus branch it ends up as DailyRaceController.instance.loadTrackNr.
	/// </summary>
	int stageNr;

	Global.PlayModeType trackMode;
	Global.SceneType sceneType;

	/// <summary>
	/// These three arrays each hold one entry per star goal, at indices 0 to 2, and are filled by
	/// OnEnable.
	/// </summary>
	int[] scoreToBeat = new int[3];
	int[] bestScoreNum = new int[3];
	bool[] starUnlocked = new bool[3];

	void Start() {
		instance = this;
	}

	void OnEnable() {
		// Hides the upper belt while the panel is open, whichever branch follows.
		MenuController2.instance.ShowUpperBelt(false);
		if(!MainMap.instance.isBonus) { //normal road
			for(int i=0; i<stageElements.Length; i++) {
				stageElements[i].SetActive(true);
			}
			for(int i=0; i<bonusElements.Length; i++) {
				bonusElements[i].SetActive(false);
			}
			
			star1.localPosition = new Vector3(-86f, -2f, 0f);
			
			stageNr = MainMap.instance.activePin;
			
			trackMode = TracksData.instance.stage[stageNr].mode;
			
			// The best value is read from the prefs array by stage index and formatted with
			// NumbersDivider.
			bestScore.text = Global.NumbersDivider(PrefsManager.prefsContainer.best[stageNr]);
			// A multiplier above 1 is shown as a percentage gain, and Convert.ToInt32 rounds to
			// the nearest integer, so float error such as 24.9999 still gives 25. For example,
			// 1.25 gives 1.25*100-100 = 25, shown as "+25%". A multiplier of 1 or less shows "-".
			if(TracksData.instance.stage[stageNr].multiplier>1.0f) {
				stageMulti.text = "+"+System.Convert.ToInt32(TracksData.instance.stage[stageNr].multiplier*100f-100f)+"%";
			} else {
				stageMulti.text = "-";
			}
			
			// Mode 0 shows the one-lane label, and any other mode shows the two-lane label.
			if(trackMode==0) {
				stageType.text = TextsData.GetText("stage_info_oneLane");
			} else {
				stageType.text = TextsData.GetText("stage_info_twoLanes");
			}
			statTitle[0].text = TextsData.GetText("stage_info_bestScore");
			statTitle[2].text = TextsData.GetText("stage_info_bonus");
			
			
			
			// mapNr is 1-based, so map 1 uses trackSprite[0] and map 7 uses trackSprite[6].
			trackScreen.sprite = MainMap.instance.trackSprite[TracksData.instance.stage[stageNr].mapNr-1];
			
			// stageNr is 0-based, so pin 0 is displayed as "1".
			stageNrText.text = (stageNr+1).ToString();
			// The tier is stageNr/15 truncated, plus one. Stages 0 to 14 are tier 1 and stages 15
			// to 29 are tier 2; stageNr 31 gives 31/15 = 2.07, which truncates to 2 and becomes
			// tier 3.
			tierNrRom.text = Global.IntToRom((int)((float)stageNr/15f)+1);
			// Tiers 1 to 7 pick tier[0] to tier[6]. A higher tier (stageNr 105 or more) matches no
			// case and leaves the sprite from the previous showing.
			switch((int)((float)stageNr/15f)+1) {
			case 1:
				tierSprite.sprite = SpritesContainer.instance.tier[0];
				break;
			case 2:
				tierSprite.sprite = SpritesContainer.instance.tier[1];
				break;
			case 3:
				tierSprite.sprite = SpritesContainer.instance.tier[2];
				break;
			case 4:
				tierSprite.sprite = SpritesContainer.instance.tier[3];
				break;
			case 5:
				tierSprite.sprite = SpritesContainer.instance.tier[4];
				break;
			case 6:
				tierSprite.sprite = SpritesContainer.instance.tier[5];
				break;
			case 7:
				tierSprite.sprite = SpritesContainer.instance.tier[6];
				break;
			}

			
			
			
			
			// Prefs store three entries per stage at the flat index stageNr*3+i, so goal 2 of
			// stage 4 reads index 14.
			for(int i=0; i<3; i++) {
				scoreToBeat[i] = TracksData.instance.stage[stageNr].scoreToBeat[i];
				bestScoreNum[i] = PrefsManager.prefsContainer.bestScore[(stageNr*3)+i];
				
				// A goal counts as done when the stored best for it reaches the target or its
				// prefs star flag is nonzero. Done goals show the star and the completed mark, and
				// their description is dimmed to half alpha.
				if(bestScoreNum[i]>=scoreToBeat[i] || PrefsManager.prefsContainer.star[(stageNr*3)+i]!=0) {
					starUnlocked[i] = true;
					star[i].SetActive(true);
					description[i].GetComponent<TextMesh>().color = new Color(1f,1f,1f,0.5f);
					completed[i].SetActive(true);
				} else {
					star[i].SetActive(false);
					description[i].GetComponent<TextMesh>().color = new Color(1f,1f,1f,1f);
					completed[i].SetActive(false);
				}
				
				// The requirement kind picks the localized template. Distance and points targets
				// go through NumbersDivider, and the other kinds are inserted as plain integers. A
				// kind with no case keeps the previous text.
				TracksData.scoreReq scoreReqX = TracksData.instance.stage[stageNr].scoreToBeatReq[i];
				int scoRe = TracksData.instance.stage[stageNr].scoreToBeat[i];
				switch(scoreReqX) {
				case TracksData.scoreReq.distance:
					description[i].text = string.Format(TextsData.GetText("condition_distance_desc"), Global.NumbersDivider(scoRe));
					break;
				case TracksData.scoreReq.maxCombo:
					description[i].text = string.Format(TextsData.GetText("condition_combo_desc"), scoRe);
					break;
				case TracksData.scoreReq.nearMiss:
					description[i].text = string.Format(TextsData.GetText("condition_nearMisses_desc"), scoRe);
					break;
				case TracksData.scoreReq.points:
					description[i].text = string.Format(TextsData.GetText("condition_score_desc"), Global.NumbersDivider(scoRe));
					break;
				case TracksData.scoreReq.stars:
					description[i].text = string.Format(TextsData.GetText("condition_letters_desc"), scoRe);
					break;
				case TracksData.scoreReq.gears:
					description[i].text = string.Format(TextsData.GetText("condition_gears_desc"), scoRe);
					break;
				case TracksData.scoreReq.tbulls:
					description[i].text = string.Format(TextsData.GetText("condition_logos_desc"), scoRe);
					break;
				}
			}
		} else { //daily race
			// Here stageNr first holds Global.currentMode as an int and indexes DailyRaceData only
			// for the reward text. It is then replaced by loadTrackNr for the mode and the goal.
			stageNr = System.Convert.ToInt32(Global.currentMode);
			
			// Only slot 0 is used for the daily race, so its completed mark and star are hidden.
			completed[0].SetActive(false);
			for(int i=0; i<stageElements.Length; i++) {
				stageElements[i].SetActive(false);
			}
			for(int i=0; i<bonusElements.Length; i++) {
				bonusElements[i].SetActive(true);
			}

			star1.localPosition = new Vector3(0f, -2f, 0f);

			star[0].SetActive(false);
			// The same title and value fields are reused with daily-race labels in place of best
			// score and bonus.
			statTitle[0].text = TextsData.GetText("stage_info_avoid");
			statTitle[2].text = TextsData.GetText("stage_info_reward");
			bestScore.text = TextsData.GetText("stage_info_police");
			stageMulti.text = DailyRaceData.instance.stage[stageNr].reward.ToString();
			
			stageNr = DailyRaceController.instance.loadTrackNr;
			
			trackMode = DailyRaceData.instance.stage[stageNr].mode;
			
			if(trackMode==0) {
				stageType.text = TextsData.GetText("stage_info_oneLane");
			} else {
				stageType.text = TextsData.GetText("stage_info_twoLanes");
			}
			
			scoreToBeat[0] = DailyRaceData.instance.stage[stageNr].scoreToBeat;
			star[0].SetActive(false);
			description[0].GetComponent<TextMesh>().color = new Color(1f,1f,1f,1f);
			
			DailyRaceData.scoreReq scoreReqX = DailyRaceData.instance.stage[stageNr].scoreToBeatReq;
			int scoRe = DailyRaceData.instance.stage[stageNr].scoreToBeat;
			// Five requirement kinds are handled here, and the target is inserted without
			// NumbersDivider formatting.
			switch(scoreReqX) {
			case DailyRaceData.scoreReq.distance:
				description[0].text = string.Format(TextsData.GetText("condition_distance_desc"), scoRe);
				break;
			case DailyRaceData.scoreReq.maxCombo:
				description[0].text = string.Format(TextsData.GetText("condition_combo_desc"), scoRe);
				break;
			case DailyRaceData.scoreReq.nearMiss:
				description[0].text = string.Format(TextsData.GetText("condition_nearMisses_desc"), scoRe);
				break;
			case DailyRaceData.scoreReq.points:
				description[0].text = string.Format(TextsData.GetText("condition_score_desc"), scoRe);
				break;
			case DailyRaceData.scoreReq.stars:
				description[0].text = string.Format(TextsData.GetText("condition_letters_desc"), scoRe);
				break;
			}
		}
	}
	
	/// <summary>
	/// Public so that a UI button can close the panel.
	/// </summary>
	public void Disable() {
		gameObject.SetActive(false);
	}
	
	public void Race() {
		
		// Registers for notifications once the session has at least three games played. The flag
		// is set first, so registration is not repeated while it stays set.
		if(PrefsManager.prefsContainer.gamesPlayedSession >= 3 && !Global.notificationRequestShowed) {
			Global.notificationRequestShowed = true;
			Notifications.NotificationsRegister();
		}
		
		if(!MainMap.instance.isBonus) {
			// Map numbers 1 to 7 each pick a scene, and any other number falls back to postapoDay,
			// the same scene as map 1.
			int mapNr = TracksData.instance.stage[stageNr].mapNr;
			if(mapNr == 1) {
				sceneType = Global.SceneType.postapoDay;
			} else if(mapNr == 2) {
				sceneType = Global.SceneType.snow;
			} else if(mapNr == 3) {
				sceneType = Global.SceneType.snowNight;
			} else if(mapNr == 4) {
				sceneType = Global.SceneType.postapoNight;
			} else if(mapNr == 5) {
				sceneType = Global.SceneType.desert;
			} else if(mapNr == 6) {
				sceneType = Global.SceneType.tokyo;
			} else if(mapNr == 7) {
				sceneType = Global.SceneType.lasVegas;
			} else {
				sceneType = Global.SceneType.postapoDay;
			}
			
			// Copies every tuning value of the stage entry at stageNr into Global statics.
			// Global.currentMode receives the stage index, and OnEnable's bonus branch reads that
			// same field back as an int.
			Global.playModeType = TracksData.instance.stage[stageNr].mode;
			Global.currentMode = stageNr;
			Global.sceneType = sceneType;
			Global.stageBonus = TracksData.instance.stage[stageNr].multiplier;
			// The three goal thresholds are copied in order, matching goal slots 0, 1 and 2 on the
			// panel.
			Global.scoreToBeat = TracksData.instance.stage[stageNr].scoreToBeat[0];
			Global.scoreToBeat2 = TracksData.instance.stage[stageNr].scoreToBeat[1];
			Global.scoreToBeat3 = TracksData.instance.stage[stageNr].scoreToBeat[2];
			
			Global.trafficCarLimit = TracksData.instance.stage[stageNr].trafficCarLimit;
			Global.trafficCarLimitMax = TracksData.instance.stage[stageNr].trafficCarLimitMax;
			
			Global.roadWorkSideMin = TracksData.instance.stage[stageNr].roadWorkSideMin;
			Global.roadWorkSideMax = TracksData.instance.stage[stageNr].roadWorkSideMax;
			
			Global.roadWorksChance = TracksData.instance.stage[stageNr].roadWorksChance;
			Global.minStarsInGroup = TracksData.instance.stage[stageNr].minStarsInGroup;
			Global.maxStarsInGroup = TracksData.instance.stage[stageNr].maxStarsInGroup;
			Global.timeToCar = TracksData.instance.stage[stageNr].timeToCar;
			
			Global.minAddCarSpawnDistance = TracksData.instance.stage[stageNr].minAddCarSpawnDistance;
			Global.maxAddCarSpawnDistance = TracksData.instance.stage[stageNr].maxAddCarSpawnDistance;
			
			Global.trafficCarsSpeedModMin = TracksData.instance.stage[stageNr].trafficCarsSpeedModMin;
			Global.trafficCarsSpeedModMax = TracksData.instance.stage[stageNr].trafficCarsSpeedModMax;
			
			Global.oldRoadWorksChance = TracksData.instance.stage[stageNr].oldRoadWorksChance;
			
			Global.oneLaneBlockLongChance = TracksData.instance.stage[stageNr].oneLaneBlockLongChance;
			Global.oneLaneBlockLongMidChance = TracksData.instance.stage[stageNr].oneLaneBlockLongMidChance;
			Global.oneLaneBlockShortChance = TracksData.instance.stage[stageNr].oneLaneBlockShortChance;
			
			Global.twoLanesChance = TracksData.instance.stage[stageNr].twoLanesChance;
			Global.twoLanesSChance = TracksData.instance.stage[stageNr].twoLanesSChance;
			Global.twoLanesShortChance = TracksData.instance.stage[stageNr].twoLanesShortChance;
			
			Global.policeTrapChance = TracksData.instance.stage[stageNr].policeTrapChance;
			Global.policeTrapLongChance = TracksData.instance.stage[stageNr].policeTrapLongChance;
			Global.policeTrapSameLaneChance = TracksData.instance.stage[stageNr].policeTrapSameLaneChance;
			
			Global.roadWorkSideChance = TracksData.instance.stage[stageNr].roadWorkSideChance;
			
			Global.policeChaseSpikesChance = TracksData.instance.stage[stageNr].policeChaseSpikesChance;
			Global.policeRoadWorksChance = TracksData.instance.stage[stageNr].policeRoadWorksChance;
			Global.policeOilChance = TracksData.instance.stage[stageNr].policeOilChance;
			Global.policeCarOnPlayersTrackChance = TracksData.instance.stage[stageNr].policeCarOnPlayersTrackChance;
			
			Global.policeRoadWorkSideMin = TracksData.instance.stage[stageNr].policeRoadWorkSideMin;
			Global.policeRoadWorkSideMax = TracksData.instance.stage[stageNr].policeRoadWorkSideMax;
			
			Global.policeOldRoadWorkChance = TracksData.instance.stage[stageNr].policeOldRoadWorkChance;
			
			Global.policeOneLaneBlockLongChance = TracksData.instance.stage[stageNr].policeOneLaneBlockLongChance;
			Global.policeOneLaneBlockLongMidChance = TracksData.instance.stage[stageNr].policeOneLaneBlockLongMidChance;
			Global.policeOneLaneBlockLongChace = TracksData.instance.stage[stageNr].policeOneLaneBlockLongChace;
			Global.policeOneLaneBlockShortChance = TracksData.instance.stage[stageNr].policeOneLaneBlockShortChance;
			
			Global.policeTwoLanesChance = TracksData.instance.stage[stageNr].policeTwoLanesChance;
			Global.policeTwoLanesSChance = TracksData.instance.stage[stageNr].policeTwoLanesSChance;
			Global.policeTwoLanesShortChance = TracksData.instance.stage[stageNr].policeTwoLanesShortChance;
			
			Global.oilChance = TracksData.instance.stage[stageNr].oilChance;
			
			Global.policeTrafficLimit = TracksData.instance.stage[stageNr].policeTrafficLimit;
			Global.timeToNewCar = TracksData.instance.stage[stageNr].timeToNewCar;

			Global.rayDistance = TracksData.instance.stage[stageNr].rayDistance;
			Global.spawnType = TracksData.instance.stage[stageNr].spawnType;
			Global.startChance = TracksData.instance.stage[stageNr].startChance;
			Global.timeToChangeInterval = TracksData.instance.stage[stageNr].timeToChange;
			Global.minChance = TracksData.instance.stage[stageNr].minChance;
			Global.maxChance = TracksData.instance.stage[stageNr].maxChance;
			Global.timeChange = TracksData.instance.stage[stageNr].timeChange;
			Global.changeChance = TracksData.instance.stage[stageNr].changeChance;
			Global.coin2Chance = TracksData.instance.stage[stageNr].coin2Chance;
			Global.coin2FrontChance = TracksData.instance.stage[stageNr].coin2FrontChance;
			Global.coin2BackDif = TracksData.instance.stage[stageNr].coin2BackDif;
			Global.coin2FrontDif = TracksData.instance.stage[stageNr].coin2FrontDif;
			Global.coin2Limit = TracksData.instance.stage[stageNr].coin2Limit;
			Global.coin2DoubleChance = TracksData.instance.stage[stageNr].coin2DoubleChance;
			Global.coin3Chance = TracksData.instance.stage[stageNr].coin3Chance;
			Global.coin3Limit = TracksData.instance.stage[stageNr].coin3Limit;
			// finderMode here and isBoss below are forced to false instead of being taken from
			// stage data.
			Global.finderMode = false;
			Global.coin4Chance = TracksData.instance.stage[stageNr].coin4Chance;
			Global.coin4Distance = TracksData.instance.stage[stageNr].coin4Distance;
			Global.coin4FarTrackChance = TracksData.instance.stage[stageNr].coin4FarTrackChance;
			Global.radarChance = TracksData.instance.stage[stageNr].radarChance;
			Global.radarLimit = TracksData.instance.stage[stageNr].radarLimit;

			Global.farRadarSpeed = TracksData.instance.stage[stageNr].farRadarSpeed;
			Global.farRadarSpeed2 = TracksData.instance.stage[stageNr].farRadarSpeed2;
			Global.policeStartSpeed = TracksData.instance.stage[stageNr].policeStartSpeed;
			Global.policeEscapeSpeed = TracksData.instance.stage[stageNr].policeEscapeSpeed;
			Global.policeEscapeOn = TracksData.instance.stage[stageNr].policeEscapeOn;
			Global.policeCatchOn = TracksData.instance.stage[stageNr].policeCatchOn;
			Global.policeMaxTime = TracksData.instance.stage[stageNr].policeMaxTime;
			Global.escapeModifier = TracksData.instance.stage[stageNr].escapeModifier;
			Global.wordSize = TracksData.instance.stage[stageNr].wordSize;
			
			Global.coin4Type = TracksData.instance.stage[stageNr].coin4Type;
			
			Global.isBoss = false;
		} else {
			// The daily race copies no stage settings here. It clears newDaily, stores the current
			// time as a culture-formatted string, resets dailyCompleted, schedules notification 1
			// and saves prefs before the game starts.
			DailyRaceController.instance.newDaily = false;
			PrefsManager.prefsContainer.lastDaily = System.DateTime.Now.ToString();
			PrefsManager.prefsContainer.dailyCompleted = 0;
			Notifications.SetNotification(1);
			PrefsManager.instance.SavePrefs();
		}
		// Both branches end by starting the game with whatever is now in Global.
		Global.StartGame();
	}
}
