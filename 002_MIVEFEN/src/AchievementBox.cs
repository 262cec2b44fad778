/*
 * Shows one achievement's progress and claim state, read from AchievementsManager by its id, and
 * lets the player claim its premium reward. RefreshAchiev sets status, which
 * AchievementsPane.SortBoxes uses to order the boxes. ClaimReward credits the reward, stores the
 * claimed flag in both the manager and the saved prefs, then asks the pane to re-sort.
 */
using UnityEngine;

public class AchievementBox : MonoBehaviour
{
	public int reward;
	public int id;
	public GameObject rewardButton;
	public GameObject rewardButtonUnactive;
	public GameObject checkIcon;
	public GameObject progressBar;
	public TextMesh barValue;
	/// <summary>
	/// Clamped to maxValue in RefreshAchiev, so the bar and text never go past full.
	/// </summary>
	int currentValue;
	public int maxValue;
	public TextMesh rewardText;
	public TextMesh achievName;
	public TextMesh description;
	public int status; //0: normal, 1:unlocked, 2:claimed
	
	void Start ()
	{

	}
	
	public void RefreshAchiev()
	{
		maxValue = AchievementsManager.instance.achievementMax[id];
		currentValue = AchievementsManager.instance.achievementValue[id];
		rewardText.text = "+" + reward.ToString();
		// Example: a value of 120 against a max of 100 shows "100 / 100" with a full bar.
		if(currentValue>maxValue) currentValue = maxValue;
		float percent;
		
		if(AchievementsManager.instance.achievementClaimed[id])
		{
			percent = 1f;
			rewardButton.SetActive(false);
			checkIcon.SetActive(true);
			rewardButtonUnactive.SetActive(false);
			status = 2;
		}
		else if(currentValue >= maxValue)
		{
			// After the clamp, currentValue equals maxValue here, so percent is 1.
			percent = (float)currentValue / (float)maxValue;
			rewardButton.SetActive(true);
			checkIcon.SetActive(false);
			rewardButtonUnactive.SetActive(false);
			status = 1;
		}
		else
		{
			// Example: 30 of 120 gives a bar x-scale of 0.25.
			percent = (float)currentValue / (float)maxValue;
			rewardButton.SetActive(false);
			checkIcon.SetActive(false);
			rewardButtonUnactive.SetActive(true);
			status = 0;
		}
		
		progressBar.transform.localScale = new Vector3(percent,progressBar.transform.localScale.y,progressBar.transform.localScale.z);
		barValue.text = Global.NumbersDivider(currentValue) + " / " + Global.NumbersDivider(maxValue);
	}
	
	public void ClaimReward()
	{
		ShopManager.instance.CreditPremiumBalance(reward);
		SoundManager.instance.PlayFreeCarSound();
		rewardButton.SetActive(false);
		checkIcon.SetActive(true);
		// The flag is set in the runtime array and in the prefs container before saving, so the
		// claim is kept across restarts.
		AchievementsManager.instance.achievementClaimed[id] = true;
		PrefsManager.prefsContainer.achievementClaimed[id] = 1;
		PrefsManager.instance.SavePrefs();
		status = 2;
		// Re-sorting moves this box into the claimed group at the bottom.
		AchievementsPane.instance.SortBoxes();
	}
	void OnFlowSelect()
	{
		// Scrolls the pane so this box is in view when it gets focus.
		AchievementsPane.instance.AchievBoxSelected(this);
	}
	
	void OnFlowDeselect()
	{
	}
}
