/*
 * Shows a reward-video offer panel that slides to an anchor, plays a video ad and credits a reward
 * when the ad callback fires. Awake registers the static instance, keeps the parent across scene
 * loads and randomly picks a premium or soft reward. Show fills the matching plate and tweens in,
 * finishing in SetVisibleState. PlayVideo or ContinueGameVideo registers VideoCallBack, which
 * hides the panel, sets isHide and calls HandleShowResult; CanShowPromo later shows the panel
 * again when isHide is set.
 */
using UnityEngine;

public class InstantVideo : MonoBehaviour
{
	public static InstantVideo instance;

	public float xMoveOffset, yMoveOffset, prizeValue = 1;

	public bool
		shown,
		isMoving;

	GameObject
		targetAnchor;

	Vector3 initPos;

	public 
		bool isPremium;

	public
		bool
			canShow,
			hasAd,
			connectionAvailable;

	bool isVisible;

	public 
		GameObject
		plate,
		premiumPlate;

	public
		TextMesh
		prize,
		premiumPrize;

	public
	bool gameplay;

	public ButtonNew button;

	public Camera cam;

	public static bool loaderFinished,entryShowing;

	public bool isHide;
	void Awake ()
	{

		Debug.Log ("InstantVideo_Awake");
		instance = this;
		// Keeping the whole parent also keeps the anchor created below, since the anchor is
		// parented to that same parent.
		DontDestroyOnLoad (transform.parent.gameObject);

		initPos = transform.localPosition;

		// The anchor marks the on-screen spot: the starting local position shifted by xMoveOffset
		// and yMoveOffset. initPos is where Hide returns the panel.
		targetAnchor = new GameObject ("TargetAnchor");
		targetAnchor.transform.parent = transform.parent.transform;
		targetAnchor.transform.localPosition = new Vector3 (transform.localPosition.x + xMoveOffset, transform.localPosition.y + yMoveOffset, transform.localPosition.z);           
    
		// The int overload of Random.Range returns 0 to 99, so premium and soft each have a 50
		// percent chance.
		if(Random.Range(0, 100) < 50)
		{
			isPremium = true;
		}
		else
		{
			isPremium = false;
		}
		connectionAvailable = MIVEFEN.Ads.AdManagerBase<AdManager>.Instance.IsConnected ();
	}

	void Start ()
	{
		InvokeRepeating ("Refresh", 0, 1);
	}

	public void ConnectionStateChanged (bool connectionAvailable)
	{
		this.connectionAvailable = connectionAvailable;
	}

	public void SetCanShow (bool canShow)
	{
		Debug.Log ("+++InstantVideoSetCanShow==" + canShow);
		// Disabling also cancels any pending CheckStateAfterClose invoke, and the camera object is
		// toggled to match canShow.
		if(!canShow)
		{
			CancelInvoke ("CheckStateAfterClose");
		}

		this.canShow = canShow;
		cam.gameObject.SetActive (canShow);
		Refresh ();
	}

	public void SetHasAd (bool hasAd)
	{
		this.hasAd = hasAd;
	}

	public void Refresh ()
	{
	}

	public void SetGameplay (bool isGameplay)
	{
		gameplay = isGameplay;
	}

	public void Show ()
	{
		Debug.Log ("++InstantVideo_name==" + name);
		Debug.Log ("++InstantVideo_parentname==" + transform.parent.name);

		Debug.Log ("++++InstantVideoShow+Global.GetCurrentTier()==" + Global.GetCurrentTier());
		Debug.Log ("++++premiumVideo[0]==" + GameParameters.instance.premiumVideo [0] + "++++premiumVideo[1]==" + GameParameters.instance.premiumVideo [1] + "++++premiumVideo[2]==" + GameParameters.instance.premiumVideo [2] + "++++premiumVideo[3]==" + GameParameters.instance.premiumVideo [3] + "++++premiumVideo[4]==" + GameParameters.instance.premiumVideo [4] + "++++premiumVideo[5]==" + GameParameters.instance.premiumVideo [5] + "++++premiumVideo[6]==" + GameParameters.instance.premiumVideo [6]);
		Debug.Log ("++++softVideo[0]==" + GameParameters.instance.softVideo [0] + "++++softVideo[1]==" + GameParameters.instance.softVideo [1] + "++++softVideo[2]==" + GameParameters.instance.softVideo [2] + "++++softVideo[3]==" + GameParameters.instance.softVideo [3] + "++++softVideo[4]==" + GameParameters.instance.softVideo [4] + "++++softVideo[5]==" + GameParameters.instance.softVideo [5] + "++++softVideo[6]==" + GameParameters.instance.softVideo [6]);

		if (isPremium) {
			int premiumPrizeValue = 5;
			plate.SetActive (false);
			premiumPlate.SetActive (true);
			premiumPrize.text = Mathf.CeilToInt (premiumPrizeValue).ToString ();
		} else {
			// This local 1000 is what gets shown, not the prizeValue field; GetRewardValue(1000)
			// returns 1000.
			int prizeValue = 1000;
			plate.SetActive (true);
			premiumPlate.SetActive (false);
			prize.text = GetRewardValue (prizeValue).ToString ();
		}



		isVisible = true;

		iTween.Stop (gameObject);
		// With time 0 the move finishes at once and runs SetVisibleState(true) as its completion
		// callback. The iTween.Stop before it cancels any hide tween still running on this object.
		iTween.MoveTo (gameObject, iTween.Hash (
			"position", targetAnchor.transform.localPosition,
			"islocal", true,
			"time", 0f,
			"easetype", iTween.EaseType.easeOutBack,
			"oncompletetarget", gameObject,
			"oncomplete", "SetVisibleState",
			"oncompleteparams", true));
		isMoving = true;
	}

	void SetVisibleState (bool state)
	{
		shown = state;
		isMoving = false;

		button.SetActiveForNavigation (state);

		if (shown) {
			ShineAdColony[] shines = GetComponentsInChildren<ShineAdColony> ();
			for (int i = 0; i < shines.Length; i++) {
				if (!shines [i].started) {
					shines [i].StartShining ();
				}
			}
		}
	}

	public void Hide (bool instant)
	{
		Debug.Log ("++InstantVideo_Hide==" + gameObject.name);
		iTween.Stop (gameObject);
		isVisible = false;

		// The animated path updates shown and navigation through SetVisibleState(false) after 1 s.
		// The instant path snaps to initPos and disables navigation directly, leaving shown
		// unchanged.
		if (!instant) {
			iTween.Stop (gameObject);
			iTween.MoveTo (gameObject, iTween.Hash (
                "position", initPos,
                "islocal", true,
                "time", 1f,
                "easetype", iTween.EaseType.easeInBack,
                "oncompletetarget", gameObject,
                "oncomplete", "SetVisibleState",
                "oncompleteparams", false));
			isMoving = true;
		} else {

			gameObject.transform.localPosition = initPos;
			button.SetActiveForNavigation (false);
		}
	}

	public void PlayVideo ()
	{
		Debug.Log ("++InstantVideo_PlayVideo");
		Adunion4Unity.Instance.ShowVideoAd ("18");
		// ContinueGameVideo registers this same VideoCallBack, only with a different placement
		// string.
		AdVedioCallBack.Instance.SetCallback (VideoCallBack);

	}

	public static void CanShowPromo (bool canShow)
	{
		Debug.Log ("InstantVideo_CanShowPromo");

		if (instance.isHide) {
			instance.SetCanShow (true);
			instance.Show ();
			instance.isHide = false;
		}
	}

	public static void HandleShowResult (bool result)
	{
		if (result) {
			// If a GameController exists, its VideoWatched handles the reward. Otherwise this
			// credits 5 premium or GetRewardValue(1000) soft currency and shows the popup. It then
			// rerolls the premium flag for the next offer and has GaragePane, if present, recheck
			// affordability.
			if (GameController.instance != null) {
				GameController.instance.VideoWatched ();
			} else {
				if (instance.isPremium) {
					int premiumPrizeValue = 5;
					ShopManager.instance.CreditPremiumBalance ((decimal)Mathf.CeilToInt (premiumPrizeValue));
					MenuController2.instance.ShowVideoPopup (true, Mathf.CeilToInt (premiumPrizeValue));
				} else {
					int prizeValue = 1000;
					ShopManager.instance.CreditBalance ((decimal)GetRewardValue (prizeValue));
					MenuController2.instance.ShowVideoPopup (false, GetRewardValue (prizeValue));
				}

				if (Random.Range (0, 100) < 50) {
					instance.isPremium = true;
				} else {
					instance.isPremium = false;
				}

				if (GaragePane.instance != null) {
					GaragePane.instance.CanAffordNextCar ();
				}
			}
		}
	}

	/// <summary>
	/// Rounds values above 100 up to their two leading digits. For 1234.5 the integer part has 4
	/// digits, so counter is 100; 12.345 rounds up to 13, giving 1300. Likewise 150.2 gives 160.
	/// Values of 100 or less are only rounded up.
	/// </summary>
	public static int GetRewardValue (float value)
	{
		int start = ((int)value).ToString ().Length;
		int counter = 1;
		int resultInt;
		if (value > 100) {
			for (int i = 0; i < start - 2; i++) {
				counter *= 10;
			}
			value /= counter;
			resultInt = Mathf.CeilToInt (value);
			resultInt *= counter;
		} else {
			resultInt = Mathf.CeilToInt (value);
		}

		return resultInt;
	}

	public void Update ()
	{
	}

	public void VideoCallBack(){
		Hide (true);
		// isHide lets CanShowPromo bring the panel back later.
		instance.isHide = true;
		HandleShowResult (true);
	}

	public void ContinueGameVideo ()
	{
		Debug.Log ("++InstantVideo_ContinueGameVideo");
		Adunion4Unity.Instance.ShowVideoAd ("21");
		AdVedioCallBack.Instance.SetCallback (VideoCallBack);
	}
}
