/*
 * Tracks the stage's star objectives during a race and exposes them through the static instance
 * for the HUD and ConditionInterface. SetTexts reads each objective's type and target from
 * TracksData (normal and boss stages) or DailyRaceData (bonus play). It also marks stars already
 * earned from saved prefs and writes localized descriptions, and it reruns whenever the language
 * changes. A coroutine calls UpdateConditions every coorWait seconds. That method recomputes each
 * current value from GameController and OverTake, and calls ShowStar the first time a target is
 * met. Boss stages track only slot 0, and UpdateConditions awards them no star.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using Holoville.HOTween;

public class ConditionsChecker : MonoBehaviour
{
	/// <summary>
	/// Set in Start and cleared in OnDestroy; it is null until Start has run, and other scripts
	/// reach the checker through it.
	/// </summary>
	public static ConditionsChecker instance;
	/// <summary>
	/// Latches on the first pass in which a collectible objective already held its star, so the
	/// collected count is overwritten only once.
	/// </summary>
	private bool starsChecked;
	/// <summary>
	/// Per-slot earned flag. In normal play SetTexts seeds it from saved progress, and ShowStar
	/// only ever sets it true.
	/// </summary>
	public bool [] star = new bool [3];
	public string [] conditionText = new string [3];
	public string [] conditionShortText = new string [3];
	/// <summary>
	/// Live value per slot, recomputed by UpdateConditions and compared against valueReq, the
	/// target taken from stage data.
	/// </summary>
	public int [] currentValue = new int [3];
	public int [] valueReq = new int [3];
	/// <summary>
	/// Objective type per slot for normal and boss stages; dailyReq holds the bonus-play type, and
	/// only in slot 0.
	/// </summary>
	private TracksData.scoreReq [] req = new TracksData.scoreReq [3];
	private DailyRaceData.scoreReq [] dailyReq = new DailyRaceData.scoreReq [3];
	/// <summary>
	/// Seconds between polling passes in CheckConditions.
	/// </summary>
	private float coorWait = 1;
	
	void Start ()
	{
		instance = this;
		// Subscribes before the first SetTexts so texts are rebuilt on a language change;
		// OnDestroy removes the handler.
		TextsData.languageChangedEvent += SetTexts;
		SetTexts();
		StartCoroutine(CheckConditions());
	}
	
	/// <summary>
	/// Rebuilds objective data and texts. Global.isBoss is tested before the bonus mode, so a boss
	/// stage uses TracksData even in bonus play.
	/// </summary>
	public void SetTexts ()
	{
		if (Global.isBoss == true)
		{
			// A boss reads only slot 0; slots 1 and 2 and the star flags are left untouched, and
			// no star is seeded from prefs.
			req[0] = TracksData.instance.stage[(int)Global.currentMode].scoreToBeatReq[0];
			valueReq[0] = TracksData.instance.stage[(int)Global.currentMode].scoreToBeat[0];
			
			switch (req[0])
			{
				case TracksData.scoreReq.distance:
				{
					conditionText[0] = string.Format(TextsData.GetText("condition_distance_desc"), Global.NumbersDivider(valueReq[0]));
					conditionShortText[0] = TextsData.GetText("condition_distance") + " ";
					GameInterface.instance.bossCondition.text = TextsData.GetText("condition_distance_boss_desc");
					GameInterface.instance.bossObjectivesText.text = TextsData.GetText("objective_distance_boss_desc");
				}
				break;
				case TracksData.scoreReq.maxCombo:
				{
					conditionText[0] = string.Format(TextsData.GetText("condition_combo_desc"), Global.NumbersDivider(valueReq[0]));
					conditionShortText[0] = TextsData.GetText("condition_combo") + " ";
					GameInterface.instance.bossCondition.text = TextsData.GetText("condition_combo_boss_desc");
					GameInterface.instance.bossObjectivesText.text = TextsData.GetText("objective_combo_boss_desc");
				}
				break;
				case TracksData.scoreReq.nearMiss:
				{
					conditionText[0] = string.Format(TextsData.GetText("condition_nearMisses_desc"), Global.NumbersDivider(valueReq[0]));
					conditionShortText[0] = TextsData.GetText("condition_nearMisses") + " ";
					GameInterface.instance.bossCondition.text = TextsData.GetText("condition_nearMisses_boss_desc");
					GameInterface.instance.bossObjectivesText.text = TextsData.GetText("objective_nearMisses_boss_desc");
				}
				break;
				case TracksData.scoreReq.points:
				{
					conditionText[0] = string.Format(TextsData.GetText("condition_score_desc"), Global.NumbersDivider(valueReq[0]));
					conditionShortText[0] = TextsData.GetText("condition_score") + " ";
					GameInterface.instance.bossCondition.text = TextsData.GetText("condition_score_boss_desc");
					GameInterface.instance.bossObjectivesText.text = TextsData.GetText("objective_score_boss_desc");
				}
				break;
				// The stars, gears and tbulls cases do not change the boss panel texts.
				case TracksData.scoreReq.stars:
				{
					conditionText[0] = string.Format(TextsData.GetText("condition_letters_desc"), Global.NumbersDivider(valueReq[0]));
					conditionShortText[0] = TextsData.GetText("condition_letters") + " ";
				}
				break;
				case TracksData.scoreReq.gears:
				{
					conditionText[0] = string.Format(TextsData.GetText("condition_gears_desc"), Global.NumbersDivider(valueReq[0]));
					conditionShortText[0] = TextsData.GetText("condition_gears") + " ";
				}
				break;
				case TracksData.scoreReq.tbulls:
				{
					conditionText[0] = string.Format(TextsData.GetText("condition_logos_desc"), Global.NumbersDivider(valueReq[0]));
					conditionShortText[0] = TextsData.GetText("condition_logos") + " ";
				}
				break;
			}
		}
		else if(Global.playModeType != Global.PlayModeType.bonus)
		{
			for (int i = 0; i < 3; i++)
			{
				req[i] = TracksData.instance.stage[(int)Global.currentMode].scoreToBeatReq[i];
				valueReq[i] = TracksData.instance.stage[(int)Global.currentMode].scoreToBeat[i];
					
				// Saved data is a flat array with three entries per mode, indexed as mode * 3 +
				// slot, e.g. mode 2 slot 1 reads entry 7. A star counts as earned if the best
				// score reaches the target or the saved star flag is non-zero.
				if (PrefsManager.prefsContainer.bestScore[((int)Global.currentMode*3)+i] >= valueReq[i] || PrefsManager.prefsContainer.star[((int)Global.currentMode*3)+i] != 0)
				{
					star[i] = true;
					GameInterface.instance.star[i].SetActive(true);
				}
				else
				{
					star[i] = false;
					GameInterface.instance.star[i].SetActive(false);
				}
				switch (req[i])
				{
					case TracksData.scoreReq.distance:
					{
						conditionText[i] = string.Format(TextsData.GetText("condition_distance_desc"), Global.NumbersDivider(valueReq[i]));
						conditionShortText[i] = TextsData.GetText("condition_distance") + " ";
					}
					break;
					case TracksData.scoreReq.maxCombo:
					{
						conditionText[i] = string.Format(TextsData.GetText("condition_combo_desc"), Global.NumbersDivider(valueReq[i]));
						conditionShortText[i] = TextsData.GetText("condition_combo") + " ";
					}
					break;
					case TracksData.scoreReq.nearMiss:
					{
						conditionText[i] = string.Format(TextsData.GetText("condition_nearMisses_desc"), Global.NumbersDivider(valueReq[i]));
						conditionShortText[i] = TextsData.GetText("condition_nearMisses") + " ";
					}
					break;
					case TracksData.scoreReq.points:
					{
						conditionText[i] = string.Format(TextsData.GetText("condition_score_desc"), Global.NumbersDivider(valueReq[i]));
						conditionShortText[i] = TextsData.GetText("condition_score") + " ";
					}
					break;
					case TracksData.scoreReq.stars:
					{
						conditionText[i] = string.Format(TextsData.GetText("condition_letters_desc"), Global.NumbersDivider(valueReq[i]));
						conditionShortText[i] = TextsData.GetText("condition_letters") + " ";
					}
					break;
					case TracksData.scoreReq.gears:
					{
						conditionText[i] = string.Format(TextsData.GetText("condition_gears_desc"), Global.NumbersDivider(valueReq[i]));
						conditionShortText[i] = TextsData.GetText("condition_gears") + " ";
					}
					break;
					case TracksData.scoreReq.tbulls:
					{
						conditionText[i] = string.Format(TextsData.GetText("condition_logos_desc"), Global.NumbersDivider(valueReq[i]));
						conditionShortText[i] = TextsData.GetText("condition_logos") + " ";
					}
					break;
				}
				// Mirrors the long description into the HUD objectives list.
				GameInterface.instance.objectivesText[i].text = conditionText[i];
			}
		}
		else
		{
			// Bonus play has one objective whose type and target come from DailyRaceData; the
			// holders of the second and third stars are hidden, along with the first star icon.
			int i = 0;
			dailyReq[i] = DailyRaceData.instance.stage[(int)Global.currentMode].scoreToBeatReq;
			valueReq[i] = DailyRaceData.instance.stage[(int)Global.currentMode].scoreToBeat;			
			GameInterface.instance.star[1].transform.parent.gameObject.SetActive(false);
			GameInterface.instance.star[2].transform.parent.gameObject.SetActive(false);
			GameInterface.instance.star[0].SetActive(false);
			
			switch (dailyReq[i])
			{
				case DailyRaceData.scoreReq.distance:
				{
					conditionText[i] = string.Format(TextsData.GetText("condition_distance_desc"), Global.NumbersDivider(valueReq[i]));
					conditionShortText[i] = TextsData.GetText("condition_distance") + " ";
				}
				break;
				case DailyRaceData.scoreReq.maxCombo:
				{
					conditionText[i] = string.Format(TextsData.GetText("condition_combo_desc"), Global.NumbersDivider(valueReq[i]));
					conditionShortText[i] = TextsData.GetText("condition_combo") + " ";
				}
				break;
				case DailyRaceData.scoreReq.nearMiss:
				{
					conditionText[i] = string.Format(TextsData.GetText("condition_nearMisses_desc"), Global.NumbersDivider(valueReq[i]));
					conditionShortText[i] = TextsData.GetText("condition_nearMisses") + " ";
				}
				break;
				case DailyRaceData.scoreReq.points:
				{
					conditionText[i] = string.Format(TextsData.GetText("condition_score_desc"), Global.NumbersDivider(valueReq[i]));
					conditionShortText[i] = TextsData.GetText("condition_score") + " ";
				}
				break;
				case DailyRaceData.scoreReq.stars:
				{
					conditionText[i] = string.Format(TextsData.GetText("condition_letters_desc"), Global.NumbersDivider(valueReq[i]));
					conditionShortText[i] = TextsData.GetText("condition_letters") + " ";
				}
				break;
			}
			GameInterface.instance.objectivesText[i].text = conditionText[i];
			// Clears the two objective lines that bonus play does not use.
			GameInterface.instance.objectivesText[i+1].text = string.Empty;
			GameInterface.instance.objectivesText[i+2].text = string.Empty;
		}
	}

	void OnDestroy ()
	{
		// Clears the static reference and unsubscribes, so the language event no longer reaches
		// this component.
		instance = null;
		TextsData.languageChangedEvent -= SetTexts;
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}

	IEnumerator CheckConditions ()
	{
		// Waits 2 seconds before the first check. After that it updates only while GameController
		// exists, Boosts is inactive and OverTake exists.
		yield return new WaitForSeconds(2);
		
		while (true)
		{
			if (GameController.instance != null)
			{
				if (Boosts.instance.gameObject.activeSelf == false)
				{
					if (OverTake.instance != null)
						UpdateConditions();
				}
			}
			yield return new WaitForSeconds(coorWait);
		}
	}
	
	/// <summary>
	/// Branch order is bonus play, then boss, then normal, and each branch needs OverTake.instance.
	/// A star is awarded only when a value reaches its target while that slot's star is still
	/// false, so ShowStar fires at most once per slot.
	/// </summary>
	public void UpdateConditions ()
	{
		if (Global.playModeType == Global.PlayModeType.bonus && OverTake.instance != null)
		{
			int i = 0;
			switch (dailyReq[i])
			{
				case DailyRaceData.scoreReq.distance:
				{
					// The int cast truncates distance toward zero.
					currentValue[i] = (int)GameController.instance.distanceTravelled;
					if (currentValue[i] >= valueReq[i] && star[i] == false)
					{
						ShowStar(i);
					}
				}
				break;
				case DailyRaceData.scoreReq.maxCombo:
				{
					currentValue[i] = (int)OverTake.instance.maxCombo;
					if (currentValue[i] >= valueReq[i] && star[i] == false)
					{
						ShowStar(i);
					}
				}
				break;
				case DailyRaceData.scoreReq.nearMiss:
				{
					currentValue[i] = OverTake.instance.overTaked;
					if (currentValue[i] >= valueReq[i] && star[i] == false)
					{
						ShowStar(i);
					}
				}
				break;
				case DailyRaceData.scoreReq.points:
				{
					// Sums five parts, each rounded to the nearest int by Convert.ToInt32. The
					// parts are the overtake score plus distance over 100 km/h, total distance,
					// wrong-way score and max-speed distance, each times its GameParameters rate.
					// The sum is then multiplied by stageBonus - 1 + pointsModifier. E.g. parts
					// summing to 1000 with stageBonus 1 and pointsModifier 2 give 2000.
					currentValue[i] = System.Convert.ToInt32((Convert.ToInt32(GameController.instance.scoreOverTake) +
					Convert.ToInt32(GameController.instance.distanceOver100*GameParameters.instance.pointsForEachMeterOver100Kmh) +
					Convert.ToInt32(GameController.instance.distanceTravelled*GameParameters.instance.pointsForDistance) +
					Convert.ToInt32(GameController.instance.scoreWrongWay*GameParameters.instance.pointsForWrongWay) +
					Convert.ToInt32(GameController.instance.maxSpeedDistance*GameParameters.instance.pointsForEachMeterOnMaxSpeed))
					*(Global.stageBonus-1+GameController.instance.pointsModifier));
					
					if (currentValue[i] >= valueReq[i] && star[i] == false)
					{
						ShowStar(i);
					}
				}
				break;
				case DailyRaceData.scoreReq.stars:
				{
					currentValue[i] = GameController.instance.coin4Collected;
					if (currentValue[i] >= valueReq[i] && star[i] == false)
					{
						ShowStar(i);
					}
				}
				break;
			}
		}
		else if (Global.isBoss == true && OverTake.instance != null)
		{
			int i = 0;
			// Boss stages only refresh slot 0's value; the stars, gears and tbulls types leave it
			// unchanged.
			switch (req[i])
			{
				case TracksData.scoreReq.distance:
				{
					currentValue[i] = (int)GameController.instance.distanceTravelled;
				}
				break;
				case TracksData.scoreReq.maxCombo:
				{
					currentValue[i] = (int)OverTake.instance.maxCombo;
				}
				break;
				case TracksData.scoreReq.nearMiss:
				{
					currentValue[i] = OverTake.instance.overTaked;
				}
				break;
				case TracksData.scoreReq.points:
				{
					currentValue[i] = System.Convert.ToInt32((Convert.ToInt32(GameController.instance.scoreOverTake) +
					Convert.ToInt32(GameController.instance.distanceOver100*GameParameters.instance.pointsForEachMeterOver100Kmh) +
					Convert.ToInt32(GameController.instance.distanceTravelled*GameParameters.instance.pointsForDistance) +
					Convert.ToInt32(GameController.instance.scoreWrongWay*GameParameters.instance.pointsForWrongWay) +
					Convert.ToInt32(GameController.instance.maxSpeedDistance*GameParameters.instance.pointsForEachMeterOnMaxSpeed))
					*(Global.stageBonus-1+GameController.instance.pointsModifier));
				}
				break;
			}
		}
		else if (OverTake.instance != null)
		{
			for (int i = 0; i < 3; i++)
			{
				switch (req[i])
				{
					case TracksData.scoreReq.distance:
					{
						currentValue[i] = (int)GameController.instance.distanceTravelled;
						if (currentValue[i] >= valueReq[i] && star[i] == false)
						{
							ShowStar(i);
						}
					}
					break;
					case TracksData.scoreReq.maxCombo:
					{
						currentValue[i] = (int)OverTake.instance.maxCombo;
						if (currentValue[i] >= valueReq[i] && star[i] == false)
						{
							ShowStar(i);
						}
					}
					break;
					case TracksData.scoreReq.nearMiss:
					{
						currentValue[i] = OverTake.instance.overTaked;
						if (currentValue[i] >= valueReq[i] && star[i] == false)
						{
							ShowStar(i);
						}
					}
					break;
					case TracksData.scoreReq.points:
					{
						currentValue[i] = System.Convert.ToInt32((Convert.ToInt32(GameController.instance.scoreOverTake) +
						Convert.ToInt32(GameController.instance.distanceOver100*GameParameters.instance.pointsForEachMeterOver100Kmh) +
						Convert.ToInt32(GameController.instance.distanceTravelled*GameParameters.instance.pointsForDistance) +
						Convert.ToInt32(GameController.instance.scoreWrongWay*GameParameters.instance.pointsForWrongWay) +
						Convert.ToInt32(GameController.instance.maxSpeedDistance*GameParameters.instance.pointsForEachMeterOnMaxSpeed))
						*(Global.stageBonus-1+GameController.instance.pointsModifier));
						
						if (currentValue[i] >= valueReq[i] && star[i] == false)
						{
							ShowStar(i);
						}
					}
					break;
					case TracksData.scoreReq.stars:
					{
						currentValue[i] = GameController.instance.coin4Collected;
						if (currentValue[i] >= valueReq[i] && star[i] == false)
						{
							ShowStar(i);
						}
						else if (star[i] == true && starsChecked == false)
						{
							starsChecked = true;
							GameController.instance.coin4Collected = valueReq[i];
						}
					}
					break;
					case TracksData.scoreReq.gears:
					{
						// Gears and tbulls read the same coin4Collected counter as stars, and they
						// share the single starsChecked latch.
						currentValue[i] = GameController.instance.coin4Collected;
						if (currentValue[i] >= valueReq[i] && star[i] == false)
						{
							ShowStar(i);
						}
						else if (star[i] == true && starsChecked == false)
						{
							starsChecked = true;
							GameController.instance.coin4Collected = valueReq[i];
						}
					}
					break;
					case TracksData.scoreReq.tbulls:
					{
						currentValue[i] = GameController.instance.coin4Collected;
						if (currentValue[i] >= valueReq[i] && star[i] == false)
						{
							ShowStar(i);
						}
						else if (star[i] == true && starsChecked == false)
						{
							starsChecked = true;
							GameController.instance.coin4Collected = valueReq[i];
						}
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Marks the slot earned, then shows its HUD star and the completion notice; callers test
	/// star[starNum] first, so the notice appears once per slot.
	/// </summary>
	public void ShowStar (int starNum)
	{
		star[starNum] = true;
		GameInterface.instance.star[starNum].SetActive(true);
		GameInterface.instance.ShowObjectiveCompleted();
	}
	
}
