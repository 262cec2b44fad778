/*
 * Sets up the first-start tutorial by copying each tuning value of the first map stage into static
 * Global fields, then fixing the scene, play mode and a few flags to tutorial values. It returns
 * nothing and loads nothing; it only writes Global, so it must run before the code that reads
 * Global to build the race.
 */
using UnityEngine;

/// <summary>
/// First-start tutorial race: the first stage of the map, raced in the beach scene, which the
/// Loader then loads straight away. Global.tutorial is set by the caller.
/// </summary>
public static class TutorialRace {

	/// <summary>
	/// The name handed on through Global.sceneToLoad.
	/// </summary>
	public const string sceneName = "beach";

	/// <summary>
	/// Copies the first stage into Global the way StageInfo.Race does; needs TracksData loaded.
	/// </summary>
	public static void StartTutorialRace(){
		Debug.Log("++TutorialRace_StartTutorialRace");
		// An empty stage array throws here, before any Global field is written, so Global keeps
		// its earlier values.
		TracksData.StageData stage = TracksData.instance.stage[0];

		// the beach scene belongs to snowNight (Global.StartGame)
		Global.sceneType = Global.SceneType.snowNight;
		Global.sceneToLoad = sceneName;
		Global.playModeType = Global.PlayModeType.oneWay;
		// Set to 0 here, not taken from the stage row.
		Global.currentMode = 0;
		Global.isBoss = false;
		// Set to true here whatever the stage row holds.
		Global.noAds = true;
		Global.stageBonus = stage.multiplier;
		// The row needs at least three scoreToBeat entries; with fewer, the third read throws
		// after the fields above are already written, leaving Global half updated.
		Global.scoreToBeat = stage.scoreToBeat[0];
		Global.scoreToBeat2 = stage.scoreToBeat[1];
		Global.scoreToBeat3 = stage.scoreToBeat[2];

		// Traffic density limits; the rest of the block copies row fields one to one, mostly under
		// the same name.
		Global.trafficCarLimit = stage.trafficCarLimit;
		Global.trafficCarLimitMax = stage.trafficCarLimitMax;

		Global.roadWorkSideMin = stage.roadWorkSideMin;
		Global.roadWorkSideMax = stage.roadWorkSideMax;

		Global.roadWorksChance = stage.roadWorksChance;
		Global.minStarsInGroup = stage.minStarsInGroup;
		Global.maxStarsInGroup = stage.maxStarsInGroup;
		Global.timeToCar = stage.timeToCar;

		Global.minAddCarSpawnDistance = stage.minAddCarSpawnDistance;
		Global.maxAddCarSpawnDistance = stage.maxAddCarSpawnDistance;

		Global.trafficCarsSpeedModMin = stage.trafficCarsSpeedModMin;
		Global.trafficCarsSpeedModMax = stage.trafficCarsSpeedModMax;

		Global.oldRoadWorksChance = stage.oldRoadWorksChance;

		Global.oneLaneBlockLongChance = stage.oneLaneBlockLongChance;
		Global.oneLaneBlockLongMidChance = stage.oneLaneBlockLongMidChance;
		Global.oneLaneBlockShortChance = stage.oneLaneBlockShortChance;

		Global.twoLanesChance = stage.twoLanesChance;
		Global.twoLanesSChance = stage.twoLanesSChance;
		Global.twoLanesShortChance = stage.twoLanesShortChance;

		Global.policeTrapChance = stage.policeTrapChance;
		Global.policeTrapLongChance = stage.policeTrapLongChance;
		Global.policeTrapSameLaneChance = stage.policeTrapSameLaneChance;

		Global.roadWorkSideChance = stage.roadWorkSideChance;

		// The police-phase chances are kept apart from the normal-road ones above, so each phase
		// reads its own set.
		Global.policeChaseSpikesChance = stage.policeChaseSpikesChance;
		Global.policeRoadWorksChance = stage.policeRoadWorksChance;
		Global.policeOilChance = stage.policeOilChance;
		Global.policeCarOnPlayersTrackChance = stage.policeCarOnPlayersTrackChance;

		Global.policeRoadWorkSideMin = stage.policeRoadWorkSideMin;
		Global.policeRoadWorkSideMax = stage.policeRoadWorkSideMax;

		Global.policeOldRoadWorkChance = stage.policeOldRoadWorkChance;

		Global.policeOneLaneBlockLongChance = stage.policeOneLaneBlockLongChance;
		Global.policeOneLaneBlockLongMidChance = stage.policeOneLaneBlockLongMidChance;
		// Copied under the same name as it stands in both types.
		Global.policeOneLaneBlockLongChace = stage.policeOneLaneBlockLongChace;
		Global.policeOneLaneBlockShortChance = stage.policeOneLaneBlockShortChance;

		Global.policeTwoLanesChance = stage.policeTwoLanesChance;
		Global.policeTwoLanesSChance = stage.policeTwoLanesSChance;
		Global.policeTwoLanesShortChance = stage.policeTwoLanesShortChance;

		Global.oilChance = stage.oilChance;

		Global.policeTrafficLimit = stage.policeTrafficLimit;
		Global.timeToNewCar = stage.timeToNewCar;

		Global.rayDistance = stage.rayDistance;
		Global.spawnType = stage.spawnType;
		Global.startChance = stage.startChance;
		// Global.timeToChangeInterval takes the row's timeToChange, while Global.timeChange
		// further down takes the row's timeChange; the two are separate fields.
		Global.timeToChangeInterval = stage.timeToChange;
		Global.minChance = stage.minChance;
		Global.maxChance = stage.maxChance;
		Global.timeChange = stage.timeChange;
		Global.changeChance = stage.changeChance;
		Global.coin2Chance = stage.coin2Chance;
		Global.coin2FrontChance = stage.coin2FrontChance;
		Global.coin2BackDif = stage.coin2BackDif;
		Global.coin2FrontDif = stage.coin2FrontDif;
		Global.coin2Limit = stage.coin2Limit;
		Global.coin2DoubleChance = stage.coin2DoubleChance;
		Global.coin3Chance = stage.coin3Chance;
		Global.coin3Limit = stage.coin3Limit;
		// Set to false here, not taken from the stage row.
		Global.finderMode = false;
		Global.coin4Chance = stage.coin4Chance;
		Global.coin4Distance = stage.coin4Distance;
		Global.coin4FarTrackChance = stage.coin4FarTrackChance;
		Global.radarChance = stage.radarChance;
		Global.radarLimit = stage.radarLimit;

		Global.farRadarSpeed = stage.farRadarSpeed;
		Global.farRadarSpeed2 = stage.farRadarSpeed2;
		Global.policeStartSpeed = stage.policeStartSpeed;
		Global.policeEscapeSpeed = stage.policeEscapeSpeed;
		Global.policeEscapeOn = stage.policeEscapeOn;
		Global.policeCatchOn = stage.policeCatchOn;
		Global.policeMaxTime = stage.policeMaxTime;
		Global.escapeModifier = stage.escapeModifier;
		Global.wordSize = stage.wordSize;

		Global.coin4Type = stage.coin4Type;
	}
}
