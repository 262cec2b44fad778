/*
 * Shows the stage's three star objectives as labels, progress bars scaled along X, checked or
 * failed star icons and value texts, all read from ConditionsChecker.instance. In bonus play only
 * slot 0 is used, and Start hides slots 1 and 2. When continous is false the panel is redrawn each
 * time it is enabled. When it is true, Start launches a coroutine that waits until GameController
 * allows updates and the result window is closed, then draws once. Each draw that has a rays wheel
 * assigned also starts an endless spin of one or two wheel objects.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Holoville.HOTween;

public class ConditionInterface : MonoBehaviour
{
	public GameObject [] starChecked;
	public GameObject [] starFail;
	public TextMesh [] conditionText;
	public TextMesh [] conditionShortText;
	public Transform [] conditionBar;
	public TextMesh [] conditionValueText;
	public GameObject raysWheel;
	public GameObject raysWheel2;
	/// <summary>
	/// When true, the panel draws once after gameplay allows it and shows only the live current
	/// value; when false, it draws on every enable and shows current over required.
	/// </summary>
	public bool continous;
	
	void Start ()
	{
		if (Global.playModeType == Global.PlayModeType.bonus)
		{
			// Starts at 1 so slot 0 stays visible for the single bonus objective; each array is
			// checked against its length, so shorter arrays are accepted.
			for (int i = 1; i < 3; i++)
			{
				if (starChecked.Length > i)
				{
					starChecked[i].SetActive(false);
				}
				if (starFail.Length > i && starFail[i] != null)
				{
					starFail[i].SetActive(false);
				}
				if (conditionText.Length > i && conditionText[i] != null)
				{
					conditionText[i].gameObject.SetActive(false);
				}
				if (conditionShortText.Length > i && conditionShortText[i] != null)
				{
					conditionShortText[i].gameObject.SetActive(false);
				}
				if (conditionBar.Length > i && conditionBar[i] != null)
				{
					conditionBar[i].gameObject.SetActive(false);
				}
				if (conditionBar.Length > i && conditionBar[i] != null)
				{
					// Hides the bar's parent object as well, not only the scaled bar itself.
					conditionBar[i].parent.gameObject.SetActive(false);
				}
				if (conditionValueText.Length > i && conditionValueText[i] != null)
				{
					conditionValueText[i].gameObject.SetActive(false);
				}
			}
		}
		if (continous == true)
		{
			StartCoroutine("WaitForStart");
		}
	}
	
	IEnumerator WaitForStart ()
	{
		// Polls every 0.1 s. If updates are allowed but the result window is still open, it also
		// waits one frame first. It leaves the loop only when updates are allowed and the window
		// is inactive.
		while (true)
		{
			if (GameController.instance.canUpdateConditions == true)
			{
				if (GameInterface.instance.resultWindow.activeSelf == false)
				{
					break;
				}
				else
				{
					yield return 0;
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
		
		// Runs once and the coroutine then ends, so a continous panel is not redrawn again unless
		// the coroutine is restarted.
		CheckConditions();
		yield return new WaitForSeconds(0.1f);
	}
	
	void OnEnable()
	{
		if (continous == false)
		{
			CheckConditions();
		}
	}
	
	void CheckConditions ()
	{
		// In the tutorial every bar is emptied to X scale 0 and nothing else is drawn; this loop
		// indexes bars 0 to 2 without a length check, so it needs three bars.
		if (Global.tutorial == true)
		{
			for (int i = 0; i < 3; i++)
			{
				conditionBar[i].localScale = new Vector3(0, conditionBar[i].localScale.y, conditionBar[i].localScale.z);
			}
			return;
		}
		// Pulls fresh currentValue and star data from the checker before the slots are drawn.
		if (ConditionsChecker.instance != null)
			ConditionsChecker.instance.UpdateConditions();
		if (raysWheel != null)
		{
			StartCoroutine("SumRaysRotation");
		}
		if (Global.playModeType == Global.PlayModeType.bonus)
		{
			int i = 0;
			if (conditionShortText.Length > i && conditionShortText[i] != null)
			{
				conditionShortText[i].text = ConditionsChecker.instance.conditionShortText[i];
			}
			if (conditionText.Length > i && conditionText[i] != null)
			{
				conditionText[i].text = ConditionsChecker.instance.conditionText[i];
			}
			// A met objective draws a full bar. Because the target has been reached, the
			// non-continous text shows the required value on both sides, e.g. valueReq 5000 is
			// shown as 5000 over 5000.
			if (ConditionsChecker.instance.star[i])
			{
				conditionBar[i].localScale = new Vector3(1, conditionBar[i].localScale.y, conditionBar[i].localScale.z);
				
				if (starChecked.Length > i && starChecked[i] != null)
				{
					starChecked[i].SetActive(true);
				}
				if (starFail.Length > i && starFail[i] != null)
				{
					starFail[i].SetActive(false);
				}
				
				if (continous == true)
				{
					conditionValueText[i].text = Global.NumbersDivider(ConditionsChecker.instance.currentValue[i]);
				}
				else
				{
					conditionValueText[i].text = Global.NumbersDivider(ConditionsChecker.instance.valueReq[i]) + " / " + Global.NumbersDivider(ConditionsChecker.instance.valueReq[i]);
				}
			}
			else
			{
				// An unmet objective gets a bar whose X scale is the fraction done, e.g.
				// currentValue 300 of valueReq 1200 gives 0.25. The requirement is converted to
				// float so this is not integer division.
				conditionBar[i].localScale = new Vector3(ConditionsChecker.instance.currentValue[i] / System.Convert.ToSingle(ConditionsChecker.instance.valueReq[i]), conditionBar[i].localScale.y, conditionBar[i].localScale.z);
				
				if (starChecked.Length > i && starChecked[i] != null)
				{
					starChecked[i].SetActive(false);
				}
				if (starFail.Length > i && starFail[i] != null)
				{
					starFail[i].SetActive(true);
				}
				
				if (continous == true)
				{
					conditionValueText[i].text = Global.NumbersDivider(ConditionsChecker.instance.currentValue[i]);
				}
				else
				{
					conditionValueText[i].text = Global.NumbersDivider(ConditionsChecker.instance.currentValue[i]) + " / " + Global.NumbersDivider(ConditionsChecker.instance.valueReq[i]);
				}
			}
		}
		else if (Global.isBoss == false)
		{
			// Same drawing as the bonus branch, repeated for all three slots.
			for (int i = 0; i < 3; i++)
			{
				if (conditionText.Length > i && conditionText[i] != null)
				{
					conditionText[i].text = ConditionsChecker.instance.conditionText[i];
				}
				if (conditionShortText.Length > i && conditionShortText[i] != null)
				{
					conditionShortText[i].text = ConditionsChecker.instance.conditionShortText[i];
				}
				if (ConditionsChecker.instance.star[i])
				{
					conditionBar[i].localScale = new Vector3(1, conditionBar[i].localScale.y, conditionBar[i].localScale.z);
					
					if (starChecked.Length > i && starChecked[i] != null)
					{
						starChecked[i].SetActive(true);
					}
					if (starFail.Length > i && starFail[i] != null)
					{
						starFail[i].SetActive(false);
					}
					
					if (continous == true)
					{
						conditionValueText[i].text = Global.NumbersDivider(ConditionsChecker.instance.currentValue[i]);
					}
					else
					{
						conditionValueText[i].text = Global.NumbersDivider(ConditionsChecker.instance.valueReq[i]) + " / " + Global.NumbersDivider(ConditionsChecker.instance.valueReq[i]);
					}
				}
				else
				{
					conditionBar[i].localScale = new Vector3(ConditionsChecker.instance.currentValue[i] / System.Convert.ToSingle(ConditionsChecker.instance.valueReq[i]), conditionBar[i].localScale.y, conditionBar[i].localScale.z);
					
					if (starChecked.Length > i && starChecked[i] != null)
					{
						starChecked[i].SetActive(false);
					}
					if (starFail.Length > i && starFail[i] != null)
					{
						starFail[i].SetActive(true);
					}
					
					if (continous == true)
					{
						conditionValueText[i].text = Global.NumbersDivider(ConditionsChecker.instance.currentValue[i]);
					}
					else
					{
						conditionValueText[i].text = Global.NumbersDivider(ConditionsChecker.instance.currentValue[i]) + " / " + Global.NumbersDivider(ConditionsChecker.instance.valueReq[i]);
					}
				}
			}
		}
	}
	
	IEnumerator SumRaysRotation ()
	{
		// Waits one frame before the spin starts.
		yield return null;
		float param = 0;
		float param2 = 0;
		
		
		while (true)
		{
			yield return null;
			// The first wheel turns at -6 degrees per second about Z. The second turns the
			// opposite way 1.5 times as fast, because param * -1.5 gives +9 degrees per second.
			param -= (Time.deltaTime * 6);
			param2 += (Time.deltaTime * 6);
			raysWheel.transform.eulerAngles = new Vector3(0, 0, param);
			if (raysWheel2 != null)
			{
				raysWheel2.transform.eulerAngles = new Vector3(0, 0, param*-1.5f);
			}
		}
	}
}
