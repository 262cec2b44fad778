/*
 * Drives the boss stage popup for the map pin that is currently selected. Each time the object is
 * enabled it reloads car info and derives the boss tier from the stage number. It then fills the
 * cloud, description and button texts and activates exactly one of three popups: completed, have
 * car or no car. Disable turns all three off again, GoToGarage sends the player toward the
 * suggested car, and Race copies every tuning value of the stage into Global before starting the
 * game as a boss race.
 */
using UnityEngine;

public class BossStageInfo : MonoBehaviour {

	public static BossStageInfo instance = null;

	public SpriteRenderer[] bossScreen;
	
	public GameObject HaveCarPopup;
	public GameObject NoCarPopup;
	public GameObject CompletedPopup;
	
	public TextMesh[] cloudText;
	public TextMesh[] description;
	public TextMesh[] btnText;
	public SpriteRenderer[] bossAvatar;

	/// <summary>
	/// Taken from MainMap.instance.activePin on each enable, and used by OnEnable, GoToGarage,
	/// SetCloudText and Race.
	/// </summary>
	int stageNr;	
	private int tierNr;
	int activeCar;
	CarInfo[] carsInfo;
	/// <summary>
	/// A zero-based car index, obtained by subtracting one from the stage's suggestedCar value.
	/// </summary>
	int suggestedCar;

	void Start () {
		instance = this;
	}
	
	void OnEnable ()
	{
		// Sized one less than CarsData's cars array, so the last car gets no entry, and
		// suggestedCar must stay below that length.
		carsInfo = new CarInfo[CarsData.instance.cars.Length-1];
		for (int i = 0; i < carsInfo.Length; i++) {
			carsInfo[i] = CarInfo.Load(CarsData.instance.cars[i]);
		}
		
		MenuController2.instance.ShowUpperBelt(false);
		
		stageNr = MainMap.instance.activePin;
		
		// Every 15 stages share a tier: stage 14 gives floor(0.93) = 0, and stage 31 gives
		// floor(2.07) = 2.
		tierNr = Mathf.FloorToInt (stageNr / 15f);
		SetBossAvatar(tierNr);
		
		suggestedCar = TracksData.instance.stage[stageNr].suggestedCar-1;

		SetCloudText();
		
		//Completed
		if (PrefsManager.prefsContainer.bestScore[stageNr*3] > 0) {
			// Reached when bestScore at index stageNr * 3 is positive, with three slots per stage,
			// so stage 4 reads index 12. In that case the car checks are skipped entirely.
			CompletedPopup.SetActive(true);
			SetDescriptionText(TextsData.GetText("boss_completed"));
		}
		else {
			// The active car number is converted by Global.AvailableCarToCar and then compared
			// with the zero-based suggested index, so any car at or above the suggestion counts as
			// ready.
			activeCar = Global.AvailableCarToCar(PrefsManager.prefsContainer.activeCarNr);
			
			//Have car
			if (activeCar >= suggestedCar ) {
				HaveCarPopup.SetActive(true);
				SetDescriptionText(TextsData.GetText("boss_ready"));
			}
			//No car
			else {
				// The name key is rebuilt from the one-based number, so a zero-based suggestedCar
				// of 2 reads "car3_name". The button then offers a change of car if that car is
				// already available, and a purchase if it is not.
				NoCarPopup.SetActive(true);
				SetDescriptionText(string.Format(TextsData.GetText("boss_no_car"),
					TextsData.GetText("car" + (suggestedCar + 1).ToString() + "_name")));
					
				//New bought car
				if (carsInfo[suggestedCar].available) {
				    SetButtonText(TextsData.GetText("button_change_car"));
				}
				//Locked car
				else {
					SetButtonText(TextsData.GetText("button_buy_car"));
				}
			}
		}
	}
	
	/// <summary>
	/// Turns off all three popups before the object itself, because OnEnable only activates one and
	/// would otherwise leave earlier ones visible.
	/// </summary>
	public void Disable ()
	{
		HaveCarPopup.SetActive(false);
		NoCarPopup.SetActive(false);
		CompletedPopup.SetActive(false);
		this.gameObject.SetActive(false);
	}
	
	public void GoToGarage ()
	{
		// Passes the zero-based index of the suggested car to the menu before the garage opens.
		MenuController2.instance.recommendetCar = TracksData.instance.stage[stageNr].suggestedCar-1;
		MenuController2.instance.ShowGarageFromBelt();
	}
	
	/// <summary>
	/// Only the first requirement of the stage is read. A requirement that is not in the switch
	/// leaves the cloud text empty.
	/// </summary>
	public void SetCloudText ()
	{
		string nextTodo = string.Empty;
		
		TracksData.scoreReq req = TracksData.instance.stage[stageNr].scoreToBeatReq[0];
		int score = TracksData.instance.stage[stageNr].scoreToBeat[0];
		
		switch (req) {
		case TracksData.scoreReq.distance:
			nextTodo = TextsData.GetText("boss_info_distance");
			break;
		case TracksData.scoreReq.maxCombo:
			nextTodo = TextsData.GetText("boss_info_combo");
			break;
		case TracksData.scoreReq.nearMiss:
			nextTodo = TextsData.GetText("boss_info_nearMiss");
			break;
		case TracksData.scoreReq.points:
			nextTodo = TextsData.GetText("boss_info_points");
			break;
		case TracksData.scoreReq.stars:
			nextTodo = "\nERROR ?";
			break;
		}
		
		for (int i = 0; i < cloudText.Length; i++) {
			cloudText[i].text = nextTodo;
		}
	}
	
	public void SetDescriptionText (string currentText)
	{
		for (int i = 0; i < description.Length; i++) {
			description[i].text = currentText;
		}
	}
	
	public void SetButtonText (string currentText)
	{
		for (int i = 0; i < btnText.Length; i++) {
			btnText[i].text = currentText;
		}
	}
	
	/// <summary>
	/// tier must be a valid index into both boss avatar arrays. Besides the large sprites, this
	/// also stores the small boss avatar and the player's chosen small avatar in SpritesContainer.
	/// </summary>
	public void SetBossAvatar (int tier)
	{
		for (int i = 0; i < bossAvatar.Length; i++) {
			bossAvatar[i].sprite = MenuController2.instance.bossAvatar[tier];
		}
		
		SpritesContainer.instance.bossAvatar = MenuController2.instance.bossSmallAvatar[tier];
		SpritesContainer.instance.playerAvatar = MenuController2.instance.playerSmallAvatar[PrefsManager.prefsContainer.avatar];
	}
	
	public void Race ()
	{
		// Registers for notifications once per run of the game, and only after at least three
		// games in the session. Setting the Global flag first stops any repeat.
		if (PrefsManager.prefsContainer.gamesPlayedSession >= 3 && Global.notificationRequestShowed == false) {
			Global.notificationRequestShowed = true;
			Notifications.NotificationsRegister();
		}
		
		Global.SceneType sceneType;
		
		int thisMapNr = TracksData.instance.stage[stageNr].mapNr;

		// Map numbers 1 to 7 each select a scene, and any other value falls back to postapoDay.
		switch (thisMapNr) {
		case 1:
			sceneType = Global.SceneType.postapoDay;
			break;
		case 2:
			sceneType = Global.SceneType.snow;
			break;
		case 3:
			sceneType = Global.SceneType.snowNight;
			break;
		case 4:
			sceneType = Global.SceneType.postapoNight;
			break;
		case 5:
			sceneType = Global.SceneType.desert;
			break;
		case 6:
			sceneType = Global.SceneType.tokyo;
			break;
		case 7:
			sceneType = Global.SceneType.lasVegas;
			break;
		default:
			sceneType = Global.SceneType.postapoDay;
			break;
		}
		
		// Global.currentMode is set to the stage number, which is the value Boosts later converts
		// back into a stage index for its prices.
		Global.playModeType = TracksData.instance.stage[stageNr].mode;
		Global.currentMode = stageNr;
		Global.sceneType = sceneType;
		Global.stageBonus = TracksData.instance.stage[stageNr].multiplier ;
		
		// The stage's scoreToBeat array needs at least three entries.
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
		// Unlike the surrounding values, finderMode is not read from the stage and is always
		// cleared.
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

		// Every Global value has to be set before StartGame is called.
		Global.isBoss = true;

		Global.StartGame ();
	}
}
