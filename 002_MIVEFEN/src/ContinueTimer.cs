/*
 * Counts a continue offer down on a TextMesh and, if the count reaches zero, fires the skip
 * button's click action. Each enable reloads the duration from GameParameters. It hides the
 * video-continue option when a video continue is not allowed and moves the premium option to the Y
 * position it leaves. It then starts the StartCounting coroutine by name, which OnDisable and
 * StopTimer stop. The count freezes while a popup, the shop or the pause flag is up, and on
 * resuming it can offer a buy-continue popup once per enable.
 */
using UnityEngine;
using System.Collections;
using System;

public class ContinueTimer : MonoBehaviour {
	public GameButton skipButton;
	public TextMesh timeText;
	float currentTime;
	public int continueTime=3;
	bool wasPaused;
	public GameObject videoContinue;
	public GameObject premiumContinue;
	private int videoLimit=1;
	bool buyPopupShowed;

	public GameObject buttonsColldier;

	private float premiumPositionY = -241.677f;

	void Start(){
		continueTime=GameParameters.instance.cotinueTime;
	}

	void OnEnable(){
		wasPaused=false;
		buyPopupShowed=false;
		continueTime=GameParameters.instance.cotinueTime;

		// The initial label rounds, while the loop later shows the ceiling of the float time.
		currentTime=Convert.ToSingle(continueTime);
		timeText.text=Convert.ToInt32(currentTime).ToString();

		CheckVideoContinue();
		StartCoroutine( "StartCounting" );
	}

	void OnDisable(){
		StopCoroutine( "StartCounting" );
	}

	void CheckVideoContinue(){
		Debug.Log("++Continue_CheckVideoContinue="+(!CheckVideoAvailable()));
		if(!CheckVideoAvailable()){
			videoContinue.SetActive(false);
			premiumContinue.transform.position = new Vector3(premiumContinue.transform.position.x, premiumPositionY, premiumContinue.transform.position.z);
		}
	}

	/// <summary>
	/// A video continue needs a positive videoLimit, no continue used yet, a passing daily video
	/// limit and the current stage's videoContinue flag. The stage comes from DailyRaceData in
	/// bonus mode and from TracksData otherwise, indexed by Global.currentMode.
	/// </summary>
	private bool CheckVideoAvailable(){
		bool result = true;

		if( videoLimit <= 0 || GameController.instance.continueCounter > 0 
			|| !Global.CheckVideoDailyLimit() ){
			result = false;
		}

		if( Global.playModeType == Global.PlayModeType.bonus ){
			if( !DailyRaceData.instance.stage[ Convert.ToInt32(Global.currentMode) ].videoContinue ){
				result = false;
			}
		} else {
			if( !TracksData.instance.stage[ Convert.ToInt32(Global.currentMode) ].videoContinue ){
				result = false;
			}
		}

		return result;
	}

	IEnumerator StartCounting(){
		while(currentTime>0){
			// This works as three states. Unblocked, it ticks 0.1 s, or only waits while the
			// police-catch animation is active. The first blocked pass sets wasPaused. Later
			// passes wait until every blocker clears, then clear wasPaused without yielding and
			// may show the buy-continue popup.
			if(!GamePopupsController.instance.popupOneButton.gameObject.activeSelf && !GamePopupsController.instance.popupTwoButtons.gameObject.activeSelf
				&& !GameInterface.instance.shop.activeSelf && !GamePopupsController.instance.popupNoCash.gameObject.activeSelf && !wasPaused){
				if(!GameController.instance.policeCatch.anim.activeSelf){
					if(buttonsColldier.activeSelf){
						buttonsColldier.SetActive(false);
					}
					yield return new WaitForSeconds(.1f);
					currentTime-=.1f;
					// The ceiling keeps the full number showing: from 3, the values 2.9 down to
					// 2.0 all show "3".
					timeText.text=Mathf.CeilToInt(currentTime).ToString();
				} else {
					yield return new WaitForSeconds(.1f);
				}

			} else if(!wasPaused) {
				wasPaused=true;
				yield return new WaitForSeconds(.01f);
			} else if(!GamePopupsController.instance.popupOneButton.gameObject.activeSelf && !GamePopupsController.instance.popupTwoButtons.gameObject.activeSelf
				&& !GameInterface.instance.shop.activeSelf && !GamePopupsController.instance.popupNoCash.gameObject.activeSelf && !GameController.instance.policeCatch.anim.activeSelf && wasPaused){
				wasPaused=false;
				if(!buyPopupShowed && CheckCash()){
					buyPopupShowed=true;
					GamePopupsController.instance.ShowBuyContinue();
				}
			} else {
				yield return new WaitForSeconds(.01f);
			}
		}
		// Only reached when the count expires, because stopping the coroutine skips this line, so
		// expiry acts like pressing skip.
		skipButton.ClickAction();
	}

	public void StopTimer(){
		StopCoroutine( "StartCounting" );
	// Stopping here never reaches the skip action; only the label is zeroed.
	timeText.text="0";
	}

	/// <summary>
	/// Returns whether premium is at least continuePrice + continueCounter × continuePriceAdd for
	/// the current stage; with price 10, add 5 and counter 2 it needs 20.
	/// </summary>
	public bool CheckCash(){
		bool wrongF;
		if(Global.playModeType == Global.PlayModeType.bonus){
			wrongF=ShopManager.instance.GetPremium()>=(decimal)(DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice+GameController.instance.continueCounter*DailyRaceData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd);
		} else {
			wrongF=ShopManager.instance.GetPremium()>=(decimal)(TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePrice+GameController.instance.continueCounter*TracksData.instance.stage[Convert.ToInt32(Global.currentMode)].continuePriceAdd);
		}
		return (wrongF); 
	
	}



}
