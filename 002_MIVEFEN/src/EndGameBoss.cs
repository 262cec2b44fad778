/*
 * Shows an end-of-race result against a boss: both scores and avatars, plus the boss's remaining
 * fuel as the x scale of a bar. The two rows are ordered by Y, with the leader at startY1. Resign
 * stops the sibling ContinueTimer and locks input with colliderLock. It then either animates the
 * boss score up to bossEndValue while draining the fuel, swapping the rows if the boss overtakes,
 * or finishes directly; both paths end in GameController.FinishGame. The rays wheels spin while
 * the object is enabled.
 */
using UnityEngine;
using System.Collections;
using System;

public class EndGameBoss : MonoBehaviour {
	public Transform place1Player;
	public Transform place2Boss;
	public Transform fuelBar;
	public TextMesh playerScore;
	public TextMesh bossScore;
	public TextMesh[] condition;
	public SpriteRenderer playerAvatar;
	public SpriteRenderer bossAvatar;
	public GameObject raysWheel;
	public GameObject raysWheel2;
	public GameObject colliderLock;
	private float moveSpeed=4f;
	private float startY1=312f;
	private float startY2=200f;
	
	private bool playerFirst;
	private float bossFuel;

	private bool resign;

	private ContinueTimer continueTimer;
	void Start () {
		// Every condition label gets the first short condition text.
		for(int i=0;i<condition.Length;i++){
			condition[i].text=ConditionsChecker.instance.conditionShortText[0];
		}
		playerAvatar.sprite=SpritesContainer.instance.playerAvatar;
		bossAvatar.sprite=SpritesContainer.instance.bossAvatar;

		// This can be null when no ContinueTimer is on this object, which Resign checks.
		continueTimer=this.gameObject.GetComponent<ContinueTimer>();
	}

	void OnEnable () {
		colliderLock.SetActive(false);

		// The fuel fraction is the remaining boss value over the end value: an end value of 900
		// and a current value of 300 give about 0.667.
		bossFuel=(BossRace.instance.bossEndValue-BossRace.instance.currentBossValue)/Convert.ToSingle(BossRace.instance.bossEndValue);
		fuelBar.localScale=new Vector3(bossFuel,fuelBar.localScale.y,fuelBar.localScale.z);
		playerFirst=BossRace.instance.playerFirst;
		playerScore.text=Global.NumbersDivider(ConditionsChecker.instance.currentValue[0]);
		bossScore.text=Global.NumbersDivider(Convert.ToInt32(BossRace.instance.currentBossValue));
		if(playerFirst){
			place1Player.position=new Vector3(place1Player.position.x,startY1,place1Player.position.z);
			place2Boss.position=new Vector3(place2Boss.position.x,startY2,place2Boss.position.z);
		} else {
			place1Player.position=new Vector3(place1Player.position.x,startY2,place1Player.position.z);
			place2Boss.position=new Vector3(place2Boss.position.x,startY1,place2Boss.position.z);
		}
		if(raysWheel!=null){
			StartCoroutine( "SumRaysRotation" );
		}
		
	}

	void OnDisable () {
		if(raysWheel!=null){
			StopCoroutine( "SumRaysRotation" );
		}
	}

	/// <summary>
	/// Both slide coroutines stop first so they never push the rows in opposite directions at the
	/// same time.
	/// </summary>
	public void ChangePositions(){
		StopCoroutine( "PlayerFirst" );
		StopCoroutine( "PlayerLast" );
		playerFirst=!playerFirst;
		if(playerFirst){
			StartCoroutine( "PlayerFirst" );
		} else {
			StartCoroutine( "PlayerLast" );
		}
	}

	public IEnumerator PlayerFirst () {
		// Each row moves 4 units per 0.01 s step only while it is short of its target. The
		// 112-unit gap between 312 and 200 takes exactly 28 steps.
		while(!(place1Player.position.y>=startY1 && place2Boss.position.y<=startY2)){
			if(place1Player.position.y<startY1){
				place1Player.position=new Vector3(place1Player.position.x,place1Player.position.y+moveSpeed,place1Player.position.z);
			}
			if(place2Boss.position.y>startY2){
				place2Boss.position=new Vector3(place2Boss.position.x,place2Boss.position.y-moveSpeed,place2Boss.position.z);
			}
			yield return new WaitForSeconds(.01f);
		}
		yield return null;
	}

	public IEnumerator PlayerLast () {
		while(!(place1Player.position.y<=startY2 && place2Boss.position.y>=startY1)){
			if(place1Player.position.y>startY2){
				place1Player.position=new Vector3(place1Player.position.x,place1Player.position.y-moveSpeed,place1Player.position.z);
			}
			if(place2Boss.position.y<startY1){
				place2Boss.position=new Vector3(place2Boss.position.x,place2Boss.position.y+moveSpeed,place2Boss.position.z);
			}
			yield return new WaitForSeconds(.01f);
		}
		yield return null;
	}

	/// <summary>
	/// Each step raises the boss value by a three-hundredth of bossEndValue and lowers the fuel by
	/// about 0.00333. A full bar or a run from zero therefore takes about 300 steps, and the loop
	/// runs until both are done.
	/// </summary>
	IEnumerator ShowBossScore () {
		float oneStep=0.333333f;
		float neededValue=BossRace.instance.bossEndValue/3;
		float currentValue=BossRace.instance.currentBossValue;
		while(currentValue<BossRace.instance.bossEndValue || bossFuel>0){
			if(currentValue<BossRace.instance.bossEndValue){
				currentValue+=neededValue/100;
				if(currentValue>BossRace.instance.bossEndValue){
					currentValue=BossRace.instance.bossEndValue;
				}
				bossScore.text=Global.NumbersDivider(Convert.ToInt32(currentValue));
				// The swap fires once, because ChangePositions flips playerFirst to false.
				if(Convert.ToInt32(currentValue)>=Convert.ToInt32(ConditionsChecker.instance.currentValue[0]) && playerFirst){
					ChangePositions();
				}
			}
			if(bossFuel>0){
				bossFuel-=oneStep/100;
				if(bossFuel<0){
					bossFuel=0;
				}
				fuelBar.localScale=new Vector3(bossFuel,fuelBar.localScale.y,fuelBar.localScale.z);
			}
			yield return new WaitForSeconds(.01f);
		}
		// The score grows to 8 over 0.25 s, then shrinks back to 6 after a 0.25 s delay, and
		// Finish follows after 1 s.
		iTween.ScaleTo(bossScore.gameObject, iTween.Hash("x",8f, "y",8f, "time",0.25f, "easetype", "linear"));
		iTween.ScaleTo(bossScore.gameObject, iTween.Hash("x",6f, "y",6f, "time",0.25f, "delay",0.25f, "easetype", "linear"));
		Invoke("Finish",1f);
	}

	/// <summary>
	/// The resign flag makes repeat calls do nothing. Stopping the timer keeps its expiry from
	/// firing the skip action. With no fuel left, the score animation is skipped and Finish runs
	/// after 0.5 s.
	/// </summary>
	public void Resign(){
		if(!resign){
			if(continueTimer!=null){
				continueTimer.StopTimer();
			}
			resign=true;
			colliderLock.SetActive(true);
			if(bossFuel>0){
				StartCoroutine( "ShowBossScore" );
			} else {
				Invoke("Finish",.5f);
			}
		}
	}

	public void Finish(){
		GameController.instance.FinishGame();
	}

	IEnumerator SumRaysRotation () {
		yield return null;
		float raysRotation=0;
		while(true){
			yield return null;
			// The first wheel turns at -6 degrees per second, and the second turns the other way
			// at 1.5 times that rate, +9 degrees per second.
			raysRotation-=Time.deltaTime*6;
			raysWheel.transform.eulerAngles=new Vector3(0,0,raysRotation);
			raysWheel2.transform.eulerAngles=new Vector3(0,0,-1.5f*raysRotation);
		}
	}

}
