/*
 * Hosts video-ad callbacks and full-screen-ad timing on a persistent GameObject that the native ad
 * plugin messages by name. The game registers one reward action with SetCallback, and a native
 * success message reaches handleResult, which runs that action and clears it. Update polls touches
 * every frame. A tap on the shown video icon chooses an ad slot and a reward from curIconName and
 * the saved "GarageAd" key. A running pause timer shows a full ad after five idle seconds. Reward
 * methods credit ShopManager, show a toast and move the garage icon chain forward.
 */
using UnityEngine;
using System.Collections;
using System;

public class AdVedioCallBack : MonoBehaviour{
	
	private static AdVedioCallBack mInstance = null;
	
	//回调函数执行体
	private Action callback;

	private bool isPause=false;
	private float timeAtPauseStart;
	
	public static AdVedioCallBack Instance {
		get {
			return mInstance;
		}
	}

	void Awake() {
		Debug.Log ("+++AdVedioCallBack Awake: ");
		mInstance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	public void handleResult(string result)
	{
		Debug.Log ("+++AdVedioCallBack handleResult: "+result);
		// A non-empty result must parse as an integer. Only 1 runs the pending action, and
		// clearing it turns a repeated success message into a no-op.
		if (!string.IsNullOrEmpty (result)) {
			//成功回调
			if (int.Parse (result) == 1) {
				Debug.Log ("+++AdVedioCallBack");

				if (callback != null) {
					callback.Invoke ();
					callback = null;
				}
				
			}
		}
	}
	
	//设置回调方法
	public void SetCallback (Action action)
	{
		// The new action replaces any earlier one rather than queuing, so only the last action set
		// before the native reply runs. In debug mode it runs at once and also stays set.
		this.callback = action;
		if (Adunion4Unity.Instance.isDebug) {
			Debug.Log ("+++ [Debug]VideoAd callback");
			callback();
		}
	}

	//可能的超时界定

	//程序化广告等待时间(缓冲时间)
	//自动播放广告等待时间(缓冲时间)
	private float normalDelay = 0.3f;

	/// <summary>
	/// WaitForSeconds counts scaled time, so the 0.3 s wait before the native full-ad call stalls
	/// while timeScale is 0.
	/// </summary>
	private IEnumerator delayNomal(string index) {
		Debug.Log ("+++ Ready To Show Nomal Delay");
		yield return new WaitForSeconds(normalDelay);
		Adunion4Unity.Instance.AndroidFullAd (index);
	}

	private IEnumerator delayOver() {
		Debug.Log ("+++ Ready To Show Over Delay");
		yield return new WaitForSeconds(overDelay);
		Adunion4Unity.Instance.AndroidFullAd ("12");
	}

	
	//remember wait the unity signle line success to get the function
	public void showDelayFull( string index)
	{
		StartCoroutine ("delayNomal",index);
	}
	
	//程序化广告关闭消失等待时间(缓冲时间)
	//自动播放广告等待时间(缓冲时间)
	private float overDelay = 0.2f;
	
	//remember wait the unity signle line success to get the function
	public void showDelayOver()
	{
		StartCoroutine ("delayOver");
	}

	#region 5 seconds delay
	public void stratPauseTimer()
	{
		Debug.Log ("+++ PauseAd Timer Started!");
		// realtimeSinceStartup keeps advancing when timeScale is 0, so the five-second window
		// still elapses during a paused game.
		timeAtPauseStart =Time.realtimeSinceStartup;
		isPause = true;
	}
	public void stopPauseTimer()
	{
		Debug.Log ("+++ PauseAd Timer Stoped!");
		isPause = false;
	}
	#endregion

	void Update()
	{
		if (isPause) {
			// The expiry check runs before the touch reset, so a frame that is past five seconds
			// and also has a touch still shows ad "11" and stops the timer.
			if(Time.realtimeSinceStartup-timeAtPauseStart>5f)
			{
				isPause=false;
				Adunion4Unity.Instance.AndroidFullAd("11");
			}
		}
		if(isPause)
		{
			// Any touch while the timer runs moves the start time to now, giving a fresh five
			// seconds.
			if(Input.touchCount>0)
			{
				Debug.Log ("+++ PauseAd Timer Restarted!");
				timeAtPauseStart =Time.realtimeSinceStartup;//reset the pause
			}
		}


		// The slot comes from the icon name: the current garage icon uses "19", "X5" uses "15" and
		// "1000CASH" uses "18".
		if ( Adunion4Unity.Instance.CheckInVideoIconArea())
		{
			string iconName =  Adunion4Unity.Instance.curIconName;
			if (iconName == PlayerPrefs.GetString ("GarageAd")) {
				Debug.Log ("+++curIconName ==" + iconName);
				Adunion4Unity.Instance.ShowVideoAd("19");
				// Each SetCallback replaces the one before it. For "AdCar3" the final action is
				// extraCar2Callback, for "AdCar9" extraCar3Callback and for "Ad20003"
				// extraVideoCallback, while the other garage icons keep selectVideo.
				SetCallback(selectVideo);
				if (iconName == "AdCar3")
				{
					PlayerPrefs.SetInt("number",3);
					SetCallback(extraCar2Callback);
				}
				if (iconName == "AdCar9")
					SetCallback(extraCar3Callback);
				if ( iconName == "Ad20003")
					SetCallback(extraVideoCallback);
			}
			if ( iconName == "X5")
			{
				Adunion4Unity.Instance.ShowVideoAd("15");
				Debug.Log ("+++curIconName ==" + iconName);
				SetCallback (ResultVideoCallback);
			}
			if ( iconName == "1000CASH")
			{
				Debug.Log ("+++curIconName ==" + iconName);
				Adunion4Unity.Instance.ShowVideoAd ("18");
				SetCallback(UpdateVideoCallback);
			}
		}
		
		// While "X5" is shown, a new touch anywhere outside it hides the icon.
		if ( Adunion4Unity.Instance.CheckNotInPopupIconArea())
		{
			if( Adunion4Unity.Instance.curIconName=="X5")
				Adunion4Unity.Instance.HiddenVideoIcon();
		}
	}
	
	public void extraVideoCallback()
	{	
		int extraPremium = 3;
		ShopManager.instance.CreditPremiumBalance ((decimal)Mathf.CeilToInt (extraPremium));
		int extraCredit = 2000;
		ShopManager.instance.CreditBalance((decimal)InstantVideo.GetRewardValue(extraCredit));
		string log = "Congratulations on getting 3 gold and 2000 cash !!!";
		Adunion4Unity.Instance.Toast(log);
	}

	public void extraCar2Callback()
	{
		string log = "Congratulations on getting your Edge !!!";
		Adunion4Unity.Instance.Toast(log);
		GaragePane.instance.AdCar (1);
		Adunion4Unity.Instance.HiddenVideoIcon ();
		// The chain moves to "AdCar4" and that icon is shown at the same position and size as
		// before.
		PlayerPrefs.SetString ("GarageAd", "AdCar4");
		Adunion4Unity.Instance.ShowVideoIcon ("AdCar4", "14", 95, 15, 325, 160, true);
	}

	
	public void extraCar3Callback()
	{
		string log = "Congratulations on getting your Forecast !!!";
		Adunion4Unity.Instance.Toast(log);
		GaragePane.instance.AdCar (2);
		Adunion4Unity.Instance.HiddenVideoIcon ();
		PlayerPrefs.SetString ("GarageAd", "Ad20003");
		Adunion4Unity.Instance.ShowVideoIcon ("Ad20003", "14", 95, 15, 325, 160, true);
	}

	public void selectVideo()
	{
		// showDialog reads "number" before the loop below updates it, so the toast counts from the
		// previous step.
		showDialog ();
		// This finds the current icon among AdCar1 to AdCar8, stores its index in "number" and
		// moves to the next one, so "AdCar8" becomes "AdCar9". "AdCar9" matches no loop step and
		// is moved on to "Ad20003" below.
		for (int i=1;i<=8;i++) 
		{
			string carid = "AdCar"+i.ToString();
			if (PlayerPrefs.GetString ("GarageAd") == carid) 
			{
				PlayerPrefs.SetInt("number",i);
				string next= "AdCar"+(i+1).ToString();
				Adunion4Unity.Instance.HiddenVideoIcon ();
				PlayerPrefs.SetString ("GarageAd", next);
				Adunion4Unity.Instance.ShowVideoIcon (PlayerPrefs.GetString ("GarageAd"), "14", 95, 15, 325, 160, true);
				return;
			}
		}

		if (PlayerPrefs.GetString ("GarageAd") == "AdCar9") {
			Adunion4Unity.Instance.HiddenVideoIcon ();
			PlayerPrefs.SetString ("GarageAd", "Ad20003");
			Adunion4Unity.Instance.ShowVideoIcon ("Ad20003", "14", 95, 15, 325, 160, true);
		}
	}
	
	public void showDialog()
	{
		Debug.Log("++++ShowDialog==");
		// With number 0 this gives 2 - 0 = 2, and inserting before "more" yields "...after
		// watching 2 more times.". Values 3 to 7 take the second branch, where 5 gives 3 more.
		// Exactly 2, or 8 and above, shows nothing.
		if (PlayerPrefs.GetInt("number",0)<2)
		{
			int number = 2-PlayerPrefs.GetInt("number",0);
			string wordinUnity = "You can get the CarEdge after watching more times.";
			int index= wordinUnity.LastIndexOf("more");
			string word = wordinUnity.Insert(index, number.ToString()+" ");
			Adunion4Unity.Instance.HiddenVideoIcon ();
			Adunion4Unity.Instance.Toast(word);
			return;
		}
		
		if (2<PlayerPrefs.GetInt("number") && PlayerPrefs.GetInt("number")<8)
		{
			int number = 8-PlayerPrefs.GetInt("number");
			string wordinUnity = "You can get the CarForecast after watching more times.";
			int index= wordinUnity.LastIndexOf("more");
			string word = wordinUnity.Insert(index, number.ToString()+" ");
			Adunion4Unity.Instance.HiddenVideoIcon ();
			Adunion4Unity.Instance.Toast(word);
			return;
		}
	}
	public void startPauseTimer()
	{
		Debug.Log ("+++ PauseAd Timer Started!");
		timeAtPauseStart =Time.realtimeSinceStartup;
		isPause = true;
	}
	
	public void ResultVideoCallback()
	{
		Adunion4Unity.Instance.HiddenVideoIcon ();
		ResultWindow2.instance.ShowfiveCash ();
		Debug.Log ("+++ ResultVideoCallback==" );
	}
	public void UpdateVideoCallback()
	{	
		int extraCredit = 1000;
		ShopManager.instance.CreditBalance((decimal)InstantVideo.GetRewardValue(extraCredit));
		string log = "Congratulations on getting  1000 cash !!!";
		Adunion4Unity.Instance.Toast(log);
	}
}
