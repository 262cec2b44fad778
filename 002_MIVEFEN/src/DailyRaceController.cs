/*
 * Drives the menu button for a once-a-day race. The button shows a countdown, a "completed" label,
 * or a pulsing "go now" label, chosen from the saved last-daily timestamp and completion flag in
 * PrefsManager. Start parses the timestamp once into lockDateTime, while Update re-reads it every
 * frame into lockDateTimeLong and compares its day and month with the current clock. The
 * updateTime flag links the two: once a branch clears it, Update stops checking until Start runs
 * again. TryStartDaily picks a stage (or reuses the saved one) only while the label reads "go
 * now". It then copies that stage's settings into Global before calling
 * MenuController2.ShowStageInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DailyRaceController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start and cleared in OnDestroy, so it is null before Start runs and after the
	/// object is destroyed.
	/// </summary>
	public static DailyRaceController instance;
	public TextMesh dailyText;
	public int loadTrackNr;
	public GameObject dailyRacePinPlate;
	public Renderer dailyRaceTextRend;
	public GameObject indicator;
	public bool newDaily = true;
	
	/// <summary>
	/// Parsed only once, in Start, and used as the starting point of the countdown. If TryParse
	/// fails it holds DateTime.MinValue.
	/// </summary>
	private DateTime lockDateTime;
	/// <summary>
	/// Re-parsed from prefs every frame in Update and again in TryStartDaily. Only its Day and
	/// Month are compared with now; the year is never checked.
	/// </summary>
	private DateTime lockDateTimeLong;
	/// <summary>
	/// While true, Update recomputes the label every frame. Every branch that shows "go now" sets
	/// it to false, and only Start sets it back to true.
	/// </summary>
	private bool updateTime;
	/// <summary>
	/// Set only when no timestamp is saved. It lets TryStartDaily go ahead regardless of the label
	/// text, and nothing here resets it.
	/// </summary>
	private bool firstDailyRace;
	private string lastDaily;
	
	/// <summary>
	/// Time elapsed since lockDateTime; timeSpan below holds what remains of Global.retryTime.
	/// </summary>
	private TimeSpan deltaTime;
	private TimeSpan timeSpan;

	void Start()
	{
		instance = this;	
		
		// Subscribed here and removed in OnDestroy, so a language change cannot call RefreshText
		// on a destroyed component.
		TextsData.languageChangedEvent += RefreshText;

		string dailyString = PrefsManager.prefsContainer.lastDaily;

		// An empty saved string means no daily race has been recorded, so the button opens
		// straight into the "go now" state without starting the countdown.
		if (dailyString == string.Empty) 
		{
			updateTime = false;
			firstDailyRace = true;
			dailyText.text = TextsData.GetText("button_daily_goNow");
			indicator.SetActive(true);
			ShowDailyAnims();
		} 
		else 
		{
			indicator.SetActive(false);
			// The parse result is ignored; when the parse fails, Update compares against
			// DateTime.MinValue.
			DateTime.TryParse (dailyString, out lockDateTime);
			updateTime = true;
		}
	}

	void OnDestroy()
	{
		instance = null;

		TextsData.languageChangedEvent -= RefreshText;
		
		Destroy(transform.gameObject.GetComponent<Rigidbody>());
		Destroy(transform.gameObject.GetComponent<Collider>());
		Destroy(transform.gameObject);
		Destroy(this);
	}

	/// <summary>
	/// Rewrites the text only in the "go now" state. While updateTime is true, Update overwrites
	/// the label every frame anyway.
	/// </summary>
	public void RefreshText()
	{	
		if(updateTime == false)
		{
			dailyText.text = TextsData.GetText("button_daily_goNow");
		}
	}

	void Update ()
	{
		// Reading prefs every frame lets a timestamp saved elsewhere take effect on the next frame
		// without a restart.
		lastDaily = PrefsManager.prefsContainer.lastDaily;
		DateTime.TryParse (lastDaily, out lockDateTimeLong);

		if(updateTime == true)
		{
			deltaTime = System.DateTime.Now.Subtract (lockDateTime);

			// Elapsed time uses the value parsed in Start, but the day and month checks below use
			// the freshly parsed lockDateTimeLong. The countdown shows only when less than
			// retryTime has passed, the race is not completed, the stored day and month match
			// today, and the string is not empty.
			if((deltaTime < Global.retryTime) && PrefsManager.prefsContainer.dailyCompleted != 1)
			{	
				if(lockDateTimeLong.Day == System.DateTime.Now.Day)
				{	
					if(lockDateTimeLong.Month == System.DateTime.Now.Month)
						
					{	
						if(lastDaily != string.Empty)
						{
							// Worked example: if retryTime were 3 hours and 1 hour 54 minutes 30
							// seconds had elapsed, timeSpan is 1:05:30 and the label reads
							// "01:05:30". Hours excludes whole days, so a remainder over 24 hours
							// would lose its days.
							timeSpan = (Global.retryTime - deltaTime);
							dailyText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",(int)timeSpan.Hours,(int)timeSpan.Minutes,(int)timeSpan.Seconds);
							indicator.SetActive(false);
						}
						else
						{
							// The stored string is empty, so the daily race is offered again and
							// the countdown stops.
							dailyText.text = TextsData.GetText("button_daily_goNow");
							ShowDailyAnims();
							updateTime = false;
							indicator.SetActive(true);	
						}
						
					}else
					{
						// The stored month differs from today, so a new day has begun and the race
						// is offered.
						dailyText.text = TextsData.GetText("button_daily_goNow");
						ShowDailyAnims();
						updateTime = false;
						indicator.SetActive(true);	
					}
				}else
				{
					dailyText.text = TextsData.GetText("button_daily_goNow");	
					ShowDailyAnims();
					updateTime = false;
					indicator.SetActive(true);	
				}

			}
			else
			{
				// Reached when the countdown has run out or the race is completed. "completed"
				// shows only for a completed race whose stored day and month are today's.
				if(PrefsManager.prefsContainer.dailyCompleted == 1)
				{
					if(lockDateTimeLong.Day == System.DateTime.Now.Day)
					{	
						
						if(lockDateTimeLong.Month == System.DateTime.Now.Month)
							
						{	
							if(lastDaily != string.Empty)
							{
								dailyText.text = TextsData.GetText("button_daily_completed");
								indicator.SetActive(false);
							}
							else
							{
								dailyText.text = TextsData.GetText("button_daily_goNow");
								ShowDailyAnims();
								updateTime = false;
								indicator.SetActive(true);	
							}
							
						}else
						{
							dailyText.text = TextsData.GetText("button_daily_goNow");
							ShowDailyAnims();
							updateTime = false;
							indicator.SetActive(true);	
						}
					}else
					{
						dailyText.text = TextsData.GetText("button_daily_goNow");	
						ShowDailyAnims();
						updateTime = false;
						indicator.SetActive(true);	
					}

				}else
				{
					// The time ran out without completing the race, so it is offered again.
					dailyText.text = TextsData.GetText("button_daily_goNow");
					ShowDailyAnims();
					updateTime = false;
					indicator.SetActive(true);	
				}

			}
		}	

	}

	/// <summary>
	/// The coroutines are started by name. Update reaches this only in branches that also clear
	/// updateTime, so each switch to "go now" starts the animations once.
	/// </summary>
	public void ShowDailyAnims()
	{
		StartCoroutine("DailyRacePlateSine");
		StartCoroutine("DailyRaceTextShine");
	}

	/// <summary>
	/// Sweeps the shader's _Progress from 0.03 down past -1 at 0.4 per second, which takes (0.03 +
	/// 1) / 0.4 ≈ 2.6 seconds. It then waits 1.5 seconds and starts itself again, so the shine
	/// repeats for as long as the object lives.
	/// </summary>
	IEnumerator DailyRaceTextShine()
	{
		float scale = 0.03f;
		yield return null;

		while(scale > -1.0f)
		{
			scale -= 0.4f * Time.deltaTime;	
			dailyRaceTextRend.gameObject.GetComponent<Renderer>().material.SetFloat("_Progress", scale);
			yield return null;
		}
		yield return new WaitForSeconds(1.5f);
		
		StartCoroutine("DailyRaceTextShine");
	
	}

	/// <summary>
	/// Pulses the plate's x and y scale as 1 + sin(i) / 15, which ranges from about 0.933 to 1.067.
	/// The phase grows 7 radians per second, so one pulse lasts 2π / 7 ≈ 0.9 seconds; z keeps its
	/// current value.
	/// </summary>
	IEnumerator DailyRacePlateSine()
	{
		float i = 0.0f;
		Vector3 plateScale;
		yield return null;
		
		while(true)
		{
			yield return null;

			i += 7.0f * Time.deltaTime;	
			plateScale = dailyRacePinPlate.transform.localScale;

			plateScale.x = 1.0f + Mathf.Sin (i)/15;
			plateScale.y = plateScale.x;
		
			dailyRacePinPlate.transform.localScale = plateScale;
		}
	}

	public void TryStartDaily()
	{
		TimeSpan deltaTime;
		DateTime currentDate = System.DateTime.Now;
		deltaTime = currentDate.Subtract (lockDateTime);

		int currentMapNr;
		Global.SceneType sceneType;
		
			// The localized label is compared as text, so while a countdown or "completed" is
			// shown, the start is refused unless this is the first race.
			if(firstDailyRace == true || dailyText.text == TextsData.GetText("button_daily_goNow"))
			{
				MainMap.instance.isBonus = true;
				string daily = PrefsManager.prefsContainer.lastDaily;
				DateTime.TryParse (daily, out lockDateTimeLong);
		
				// Worked example: an empty string fails to parse and leaves January 1st. On any
				// other day the day check already marks a new daily, and on January 1st the
				// empty-string check does.
				if(lockDateTimeLong.Day != System.DateTime.Now.Day)
				{
					newDaily = true;
				}
				else if(lockDateTimeLong.Month != System.DateTime.Now.Month)
				{
					newDaily = true;
				}
				else if(daily == string.Empty)
				{
					newDaily = true;
				}
				else
				{
					newDaily = false;
				}

				if(newDaily == true)
				{
					// Picks a stage from the current tier's slice of the stage table, assuming 7
					// equal slices. With 70 stages and tier 3, Range(0,10)+20 gives 20.0..30.0.
					// Convert.ToInt32 rounds to the nearest integer instead of truncating, so the
					// result can reach the first index of the next slice; it is capped at the last
					// stage index for the top tier.
					loadTrackNr = Mathf.Min(Convert.ToInt32(UnityEngine.Random.Range (0.0f, DailyRaceData.instance.stage.Length/7.0f) + (DailyRaceData.instance.stage.Length/7.0f) * (Global.GetCurrentTier() - 1)), DailyRaceData.instance.stage.Length - 1);
					currentMapNr = DailyRaceData.instance.stage [loadTrackNr].mapNr;
					// Saving the chosen stage lets a later attempt on the same day take the else
					// branch and replay the same stage.
					PrefsManager.prefsContainer.currentDailyRace = loadTrackNr;
				}
				else
				{
					loadTrackNr = PrefsManager.prefsContainer.currentDailyRace;
					currentMapNr = DailyRaceData.instance.stage [loadTrackNr].mapNr;
				}

				
				Global.playModeType = Global.PlayModeType.bonus;

				// Map numbers 1 to 7 select a scene, and any other value, such as 0, falls back to
				// postapoDay.
				if(currentMapNr == 1)
				
				{
					sceneType = Global.SceneType.postapoDay;	
					
				}else if(currentMapNr == 2)
				{
					sceneType = Global.SceneType.snow;
				}else if(currentMapNr == 3)
				{
					sceneType = Global.SceneType.snowNight;
					
				}else if(currentMapNr == 4)
				{
					sceneType = Global.SceneType.postapoNight;
					
				}else if(currentMapNr == 5)
				{
					sceneType = Global.SceneType.desert;
				}
				else if(currentMapNr == 6)
				{
					sceneType = Global.SceneType.tokyo;
				}
				else if(currentMapNr == 7)
				{
					sceneType = Global.SceneType.lasVegas;
				}										
				else
				{
					sceneType = Global.SceneType.postapoDay;	
				}
				
				// Every stage setting is copied into Global before ShowStageInfo is called at the
				// end.
				Global.currentMode = loadTrackNr;
				Global.sceneType = sceneType;
				Global.stageBonus = DailyRaceData.instance.stage[loadTrackNr].multiplier;
				Global.scoreToBeat = DailyRaceData.instance.stage[loadTrackNr].scoreToBeat;
				Global.trafficCarLimit = DailyRaceData.instance.stage[loadTrackNr].trafficCarLimit;
				Global.trafficCarLimitMax = DailyRaceData.instance.stage[loadTrackNr].trafficCarLimitMax;

				Global.roadWorkSideMin = DailyRaceData.instance.stage[loadTrackNr].roadWorkSideMin;
				Global.roadWorkSideMax = DailyRaceData.instance.stage[loadTrackNr].roadWorkSideMax;
				
				Global.roadWorksChance = DailyRaceData.instance.stage[loadTrackNr].roadWorksChance;
				Global.minStarsInGroup = DailyRaceData.instance.stage[loadTrackNr].minStarsInGroup;
				Global.maxStarsInGroup = DailyRaceData.instance.stage[loadTrackNr].maxStarsInGroup;
				Global.timeToCar = DailyRaceData.instance.stage[loadTrackNr].timeToCar;
				Global.rayDistance = DailyRaceData.instance.stage[loadTrackNr].rayDistance;
				
				Global.minAddCarSpawnDistance = DailyRaceData.instance.stage[loadTrackNr].minAddCarSpawnDistance;
				Global.maxAddCarSpawnDistance = DailyRaceData.instance.stage[loadTrackNr].maxAddCarSpawnDistance;

				Global.trafficCarsSpeedModMin = DailyRaceData.instance.stage[loadTrackNr].trafficCarsSpeedModMin;
				Global.trafficCarsSpeedModMax = DailyRaceData.instance.stage[loadTrackNr].trafficCarsSpeedModMax;
				
				Global.oldRoadWorksChance = DailyRaceData.instance.stage[loadTrackNr].oldRoadWorksChance;

				Global.oneLaneBlockLongChance = DailyRaceData.instance.stage[loadTrackNr].oneLaneBlockLongChance;
				Global.oneLaneBlockLongMidChance = DailyRaceData.instance.stage[loadTrackNr].oneLaneBlockLongMidChance;


				Global.oneLaneBlockShortChance = DailyRaceData.instance.stage[loadTrackNr].oneLaneBlockShortChance;

				Global.twoLanesChance = DailyRaceData.instance.stage[loadTrackNr].twoLanesChance;
				Global.twoLanesSChance = DailyRaceData.instance.stage[loadTrackNr].twoLanesSChance;
				Global.twoLanesShortChance = DailyRaceData.instance.stage[loadTrackNr].twoLanesShortChance;
				
				Global.policeTrapChance = DailyRaceData.instance.stage[loadTrackNr].policeTrapChance;
				Global.policeTrapLongChance = DailyRaceData.instance.stage[loadTrackNr].policeTrapLongChance;
				Global.policeTrapSameLaneChance = DailyRaceData.instance.stage[loadTrackNr].policeTrapSameLaneChance;

				Global.roadWorkSideChance = DailyRaceData.instance.stage[loadTrackNr].roadWorkSideChance;

				Global.policeChaseSpikesChance = DailyRaceData.instance.stage[loadTrackNr].policeChaseSpikesChance;
				Global.policeRoadWorksChance = DailyRaceData.instance.stage[loadTrackNr].policeRoadWorksChance;
				Global.policeOilChance = DailyRaceData.instance.stage[loadTrackNr].policeOilChance;
				Global.policeCarOnPlayersTrackChance = DailyRaceData.instance.stage[loadTrackNr].policeCarOnPlayersTrackChance;
				
				
				Global.policeRoadWorkSideMin = DailyRaceData.instance.stage[loadTrackNr].policeRoadWorkSideMin;
				Global.policeRoadWorkSideMax = DailyRaceData.instance.stage[loadTrackNr].policeRoadWorkSideMax;
				
				Global.policeOldRoadWorkChance = DailyRaceData.instance.stage[loadTrackNr].policeOldRoadWorkChance;
				
				
				Global.policeOneLaneBlockLongChance = DailyRaceData.instance.stage[loadTrackNr].policeOneLaneBlockLongChance;
				Global.policeOneLaneBlockLongMidChance = DailyRaceData.instance.stage[loadTrackNr].policeOneLaneBlockLongMidChance;
				Global.policeOneLaneBlockLongChace = DailyRaceData.instance.stage[loadTrackNr].policeOneLaneBlockLongChace;
				Global.policeOneLaneBlockShortChance = DailyRaceData.instance.stage[loadTrackNr].policeOneLaneBlockShortChance;
				
				Global.policeTwoLanesChance = DailyRaceData.instance.stage[loadTrackNr].policeTwoLanesChance;
				Global.policeTwoLanesSChance = DailyRaceData.instance.stage[loadTrackNr].policeTwoLanesSChance;
				Global.policeTwoLanesShortChance = DailyRaceData.instance.stage[loadTrackNr].policeTwoLanesShortChance;
				
				Global.oilChance = DailyRaceData.instance.stage[loadTrackNr].oilChance;
				Global.policeTrafficLimit = DailyRaceData.instance.stage[loadTrackNr].policeTrafficLimit;
				
				Global.timeToNewCar = DailyRaceData.instance.stage[loadTrackNr].timeToNewCar;
				
				Global.spawnType = DailyRaceData.instance.stage[loadTrackNr].spawnType;
				Global.startChance = DailyRaceData.instance.stage[loadTrackNr].startChance;
				Global.timeToChangeInterval = DailyRaceData.instance.stage[loadTrackNr].timeToChange;
				Global.minChance = DailyRaceData.instance.stage[loadTrackNr].minChance;
				Global.maxChance = DailyRaceData.instance.stage[loadTrackNr].maxChance;
				Global.timeChange = DailyRaceData.instance.stage[loadTrackNr].timeChange;
				Global.changeChance = DailyRaceData.instance.stage[loadTrackNr].changeChance;

				Global.coin2Chance = DailyRaceData.instance.stage[loadTrackNr].coin2Chance;
				Global.coin2FrontChance = DailyRaceData.instance.stage[loadTrackNr].coin2FrontChance;
				Global.coin2BackDif = DailyRaceData.instance.stage[loadTrackNr].coin2BackDif;
				
				Global.coin2FrontDif = DailyRaceData.instance.stage[loadTrackNr].coin2FrontDif;
				
				Global.coin2Limit = DailyRaceData.instance.stage[loadTrackNr].coin2Limit;
				
				Global.coin2DoubleChance = DailyRaceData.instance.stage[loadTrackNr].coin2DoubleChance;
				
				Global.coin3Chance = DailyRaceData.instance.stage[loadTrackNr].coin3Chance;
				Global.coin3Limit = DailyRaceData.instance.stage[loadTrackNr].coin3Limit;
				// Finder mode, the coin4 values, wordSize and isBoss are set to fixed values here
				// rather than read from the stage.
				Global.finderMode = false;

				Global.coin4Chance = 0;
				Global.coin4Distance = 0;
				Global.coin4FarTrackChance = 0;
				
				Global.radarChance = DailyRaceData.instance.stage[loadTrackNr].radarChance;
				Global.radarLimit = DailyRaceData.instance.stage[loadTrackNr].radarLimit;
				
				Global.farRadarSpeed = DailyRaceData.instance.stage[loadTrackNr].farRadarSpeed;
				Global.farRadarSpeed2 = DailyRaceData.instance.stage[loadTrackNr].farRadarSpeed2;
				
				Global.policeStartSpeed = DailyRaceData.instance.stage[loadTrackNr].policeStartSpeed;
				Global.policeEscapeSpeed = DailyRaceData.instance.stage[loadTrackNr].policeEscapeSpeed;
				Global.policeEscapeOn = DailyRaceData.instance.stage[loadTrackNr].policeEscapeOn;
				Global.policeCatchOn = DailyRaceData.instance.stage[loadTrackNr].policeCatchOn;
				Global.policeMaxTime = DailyRaceData.instance.stage[loadTrackNr].policeMaxTime;
				Global.escapeModifier = DailyRaceData.instance.stage[loadTrackNr].escapeModifier;
				Global.wordSize = 0;
				// The start speed comes from the stage's speedLimit field.
				Global.startSpeed = DailyRaceData.instance.stage[loadTrackNr].speedLimit;
				Global.dailyReward = DailyRaceData.instance.stage[loadTrackNr].reward;
				Global.isBoss = false;
				MenuController2.instance.ShowStageInfo();
			}
	}
}
