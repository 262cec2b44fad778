/*
 * Shows the level-up popup each time it is enabled. OnEnable lists the levels from the current one
 * down to the last recorded one and sums their premium-coin rewards. It then starts the scroll,
 * circle and belt animations and the matching sounds, timed so they finish together. Collect
 * credits the reward and closes the popup through MenuController2. Disabling the popup refreshes
 * the map pins when a new star was earned or a bonus run was played.
 */
using UnityEngine;
using System.Collections;

public class LevelUpPopup : MonoBehaviour {

	public TextMesh levelList;
	public TextMesh rewardText;
	public Transform downBelt;
	public Transform levels;
	public Renderer levelShine;
	public GameObject winCircle;
	public GameObject selectCircle;
	public GameObject particleStar;

	/// <summary>
	/// reward is reset each time the popup is enabled, then summed over the levels gained.
	/// </summary>
	int reward=0;
	int lastLvl;
	int currentLvl;
	float shineProgress=1.5f;
	float shineSpeed=1;
	float moveSpeed=0.3f;

	// Use this for initialization
	void Start () {
		downBelt.localPosition=new Vector3(11,-40,0);
	}

	void OnEnable() {


		lastLvl=PlayerLevelController.instance.lastLvl;
		currentLvl=(int)Global.playerLevel;
		levelList.text=string.Empty;
		reward=0;
		// Lists levels from highest to lowest, one per line. For example, lastLvl 3 and currentLvl
		// 5 list 5, 4 and 3 and add premiumCoins[4] + premiumCoins[3]; the starting level gives no
		// reward.
		for(int i=currentLvl; i>=lastLvl; i--)
		{
			if(i!=currentLvl)
			{
				levelList.text+=("\n");
			}
			if(i>lastLvl)
			{
				reward+=(PlayerLevelController.instance.premiumCoins[i-1]);
			}
			// The displayed number adds playerLevelDif, so the shown level can differ from the
			// index used for rewards.
			levelList.text+=((i+PrefsManager.prefsContainer.playerLevelDif).ToString());
		}
		rewardText.text=reward.ToString();
		
		// After 1 s the list scrolls 80 units per level gained at 0.3 s per level. For 2 levels it
		// moves -160 over 0.6 s, and levelAnim and the belt both start at 1.6 s, when the scroll
		// ends.
		iTween.MoveBy(levels.gameObject,iTween.Hash("y",-80*(currentLvl-lastLvl),"delay",1.0f,"time",moveSpeed*(currentLvl-lastLvl), "easetype", "linear"));
		Invoke("levelAnim",1.0f+moveSpeed*(currentLvl-lastLvl));
		iTween.MoveBy(downBelt.gameObject,iTween.Hash("y",-48,"delay",1.0f+moveSpeed*(currentLvl-lastLvl),"time",0.3f, "easetype", "linear"));

		//sound
		StartCoroutine("PlayLevelUpSounds");
	}

	IEnumerator PlayLevelUpSounds()
	{
		int levelNum = currentLvl-lastLvl;
		yield return new WaitForSeconds(1);
		
		SoundManager.instance.PlayLevelUpSwishSound();
		
		// The first swish plays at 1 s and one more plays per extra level, moveSpeed apart. The
		// level-up sound lands at 1 + moveSpeed × levels, the same moment as levelAnim; for 2
		// levels that is 1.3 s and then 1.6 s.
		while(--levelNum>0)
		{
			yield return new WaitForSeconds(moveSpeed);
			SoundManager.instance.PlayLevelUpSwishSound();
		}

		yield return new WaitForSeconds(moveSpeed);
		SoundManager.instance.PlayLevelUpSound();
		SoundManager.instance.PlayLevelUpRewardSound();
	}

	void OnDisable() {
		if(Global.newStar || Global.playModeType==Global.PlayModeType.bonus)
		{
		MainMap.instance.UpdatePins();
		}
	}

	/// <summary>
	/// Keeps the instant video switched off for as long as the popup is active.
	/// </summary>
	void Update() {
		if(InstantVideo.instance.canShow)
		{
			InstantVideo.instance.SetCanShow(false);
		}

		// The shine value counts down from 1.5 to 0 at shineSpeed per second, then jumps back to
		// 1.5, so it repeats every 1.5 s.
		if(shineProgress>0)
		{
			shineProgress-= shineSpeed * Time.deltaTime;
		}
		else
		{
			shineProgress=1.5f;
		}

		levelShine.material.SetFloat("_Progress",shineProgress);
		selectCircle.transform.Rotate(0,0, 30 * Time.deltaTime);
		winCircle.transform.Rotate(0,0,-45 * Time.deltaTime);

	}

	void levelAnim() {
		iTween.ScaleTo(winCircle,iTween.Hash("time",0.35f ,"easetype","easeOutElastic", "scale", new Vector3(1.0f,1.0f,1.0f)));
		iTween.ScaleTo(selectCircle,iTween.Hash("time",0.35f ,"easetype","easeOutElastic", "scale", new Vector3(0.6f,0.6f,0.6f)));
		particleStar.GetComponent<ParticleSystem>().emissionRate=20;

	}


	/// <summary>
	/// GaragePane may not exist outside the garage, so it is only refreshed when present, after the
	/// new balance is credited.
	/// </summary>
	public void Collect() {
		ShopManager.instance.CreditPremiumBalance(reward);
		if(GaragePane.instance!=null)
		{
			GaragePane.instance.CanAffordNextCar();
		}
		MenuController2.instance.Back();
	}

}
