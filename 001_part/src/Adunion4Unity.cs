/*
 * Lazy singleton bridge between the game and the native Android ad and pay classes, called through
 * AndroidJavaClass. The first Instance access runs Init, which binds both classes to the current
 * activity and creates the two callback GameObjects whose names native code messages. Video icon
 * state (isShowVideoIcon, curIconName) is set here and read by AdVedioCallBack.Update through the
 * touch checks. isDebug and debugPayStr are shared with the two callback classes.
 */
using UnityEngine;
using System;

public class Adunion4Unity
{
	private static Adunion4Unity mInstance = null;

	//*****Android*****//
	private readonly string AdndroidAdPackageName = "com.sdkUnityTwo.UnityApiNovTwo";
	private readonly string UnityPlayerName = "com.unity3d.player.UnityPlayer";
	
	private readonly string AndroidPayClassName = "pay.unity.UnityPayNovTwo";

	private AndroidJavaClass mAndroidAdClass = null;
	private AndroidJavaClass mAndroidPayClass = null;
	private AndroidJavaObject mActivity = null;
	private AndroidJavaObject mWindow = null;

	internal bool isDebug;
	private bool isShowVideoIcon=false;

	public static Adunion4Unity Instance {
		get {
			// Init creates GameObjects, which Unity allows only on the main thread, so the first
			// Instance access must come from it.
			if (null == mInstance) {
				mInstance = new Adunion4Unity ();
				mInstance.Init ();
			}
			return mInstance;
		}
	}

	#region generalFunction
	private void Init ()
	{
		if (null == mAndroidAdClass)
			mAndroidAdClass = new AndroidJavaClass (AdndroidAdPackageName);
		if (null == mAndroidPayClass)
			mAndroidPayClass = new AndroidJavaClass (AndroidPayClassName);
		//************************Android InitFunction
		if (null == mActivity) {
			// currentActivity is the Android activity hosting the player. The native ad calls
			// below pass it, so it must be found here.
			using (AndroidJavaClass UnityPlayerClass = new AndroidJavaClass (UnityPlayerName)) {
				mActivity = UnityPlayerClass.GetStatic<AndroidJavaObject> ("currentActivity");
			}
		}
		// init and onCreate run only when both the class and the activity were obtained.
		if (null != mAndroidAdClass && null != mActivity) {
			mAndroidAdClass.CallStatic ("init", mActivity);
		} 
		if (null != mAndroidPayClass && null != mActivity) {
			mAndroidPayClass.CallStatic("onCreate", mActivity);
		}
		if (null == mWindow) {
			if (null != mActivity) {
				mWindow = mActivity.Call<AndroidJavaObject> ("getWindow");
			}
		}

		//************************设置回调的游戏对象
		GameObject goCallBack = new GameObject();//创建新的游戏对象
		// The name is registered with native code before the component is added. AddComponent runs
		// Awake at once on this new active object, which publishes AdVedioCallBack.Instance for
		// ShowFullScreenAd and SetCallback.
		goCallBack.name = "AdVedioCallBack";//自定义对象名称
		SetHandleName(goCallBack.name);
		goCallBack.AddComponent<AdVedioCallBack>();
		// The pay object is registered as "PayCallback" with the pay class. Unlike the ad handle,
		// this registration passes no activity.
		GameObject payCallback = new GameObject();
		payCallback.name = "PayCallback";
		if (null != mAndroidPayClass)
			mAndroidPayClass.CallStatic ("setHandleName", payCallback.name);
		payCallback.AddComponent<AdPayCallback>();
	}

	private void SetHandleName (string name)
	{
		mAndroidAdClass.CallStatic ("setHandleName", mActivity, name);
	}

	#endregion

	#region bannerFunction
	public void ShowBanner (string position)
	{
	}

	#endregion

	#region Baned
	public void CloseBanner ()
	{
		Debug.Log ("+++ Close banner For init");
	}
	#endregion


	#region FB
	public void FbShare ()
	{
		Debug.Log ("+++ Share To Fb");
		mAndroidAdClass.CallStatic ("shareFb", mActivity);
	}

	public void ShareFB ()
	{
		Debug.Log ("+++ ShareFB");
		mAndroidAdClass.CallStatic ("shareFb", mActivity);
	}
	#endregion

	#region adFullScreen

	public void SetAdFree()
	{
		Debug.Log ("+++ Ads is free now");
		PlayerPrefs.SetInt ("IS_ADS_FREE", 1);
	}

	public void AndroidFullAd(string type)
	{
		// SetAdFree stores 1 under IS_ADS_FREE in PlayerPrefs, so from then on every full-screen
		// request returns here, across restarts too.
		if (PlayerPrefs.GetInt ("IS_ADS_FREE", 0) == 1) {
			Debug.Log ("+++ FullAd: " + type + " is Free");
			return;
		}

		Debug.Log ("+++ ShowFullScreenAd: " + type);
		mAndroidAdClass.CallStatic("showFullAd", mActivity,type);
	}
	public void ShowFullScreenAd(string type)
	{
		// Routed through AdVedioCallBack so the native call happens after its 0.3 s coroutine
		// delay.
		AdVedioCallBack.Instance.showDelayFull (type);
	}
#endregion

#region adVedio

	public void ShowVideoAd (string type)
	{
		// In debug mode no native video is shown, and AdVedioCallBack.SetCallback runs the reward
		// action itself.
		if (isDebug) {
			Debug.Log ("+++ [Debug]ShowVideoAd");
			return;
		}

		Debug.Log ("+++ ShowVideoAd: " + type);
		mAndroidAdClass.CallStatic ("showVideo", mActivity, type);
	}
#endregion

#region exitGame
	public void ExitGame ()
	{
		if (null != mAndroidAdClass) {
			Debug.Log ("+++ ExitGame: ");
			mAndroidAdClass.CallStatic ("showExitDialog", mActivity, "Are you sure exit game?");
		}
	}
#endregion

#region paymentFunction
	public void Pay (int payid)
	{
		if (null != mAndroidPayClass) {
			Debug.Log ("+++ pay id: " + payid);
			mAndroidPayClass.CallStatic("doCharge", payid);
		}
	}

	public void Pay (int payid, string payStr)
	{
		if (null != mAndroidPayClass) {
			Debug.Log ("+++ pay id: " + payid);
			// Stored so AdPayCallback.SetCallback can hand this string straight back in debug
			// mode.
			this.debugPayStr = payStr;
			mAndroidPayClass.CallStatic("doCharge", payid,payStr);
		}
	}
#endregion
	public void ShowToast (string s)
	{
		Debug.Log("+++Show Tosat："+s);
		mAndroidAdClass.CallStatic ("toast", s);
	}
	//获取服务器当前时间
	public long getFakeServerTime ()
	{		
		// Counts whole seconds since 1970-01-01 on the local clock. A tick is 100 ns, so one day
		// of 864,000,000,000 ticks divides by 10,000,000 to 86,400.
		DateTime Jan1st1970 = new DateTime (1970, 1, 1);//当地时区
		long timeStamp = (long)((DateTime.Now - Jan1st1970).Ticks / 10000000);
		return timeStamp;
	}

	public void Toast (string msg)
	{
		Debug.Log ("+++ Show Toast:" + msg);
		mAndroidAdClass.CallStatic ("showAlertDialog", msg);
	}

	public void ShowVideoRewardDlg (int gold)
	{
		string msg = string.Format ("Congratulations! Get a double rewards, Gold: {0}", gold);
		Toast (msg);
	}

	public void ShowVideoIcon (string imgName, string position, int x, int y, int w, int h, bool animation)
	{
		// Storing the state lets CheckInVideoIconArea skip the native hit test when no icon is
		// shown, and lets AdVedioCallBack choose the reward by name.
		isShowVideoIcon = true;
		curIconName = imgName;
		mAndroidAdClass.CallStatic ("showVideoIcon", imgName, position, x, y, w, h, animation);
	}

	public void HiddenVideoIcon ()
	{
		isShowVideoIcon = false;
		curIconName = "";
		mAndroidAdClass.CallStatic ("hiddenVideoIcon");
	}

	public void ShowVideoIcon ()
	{
		ShowVideoIcon ("doublereward_icon", "14", 70, 30, 226, 165, true);
	}

	public bool CheckInVideoIconArea ()
	{
		// Returns true only on the frame the first touch begins and the native hit test places it
		// inside the icon.
		if (!isShowVideoIcon)
			return false;
		if (Input.touchCount > 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				float x = Input.GetTouch (0).position.x;
				float y = Input.GetTouch (0).position.y;
				bool flag = mAndroidAdClass.CallStatic<bool> ("checkVideoIconClick", x, y);
				Debug.Log ("+++ CheckInVideoIconArea : x: " + x + " y: " + y + "flag: " + flag);
				return flag;
			}
		}
		return false;
	}

	public bool CheckNotInPopupIconArea ()
	{
		// With no icon name this reports true. Otherwise it is true only when a first touch begins
		// outside the icon, and false on frames without such a touch.
		if (curIconName == "")
			return true;
		if (Input.touchCount > 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				float x = Input.GetTouch (0).position.x;
				float y = Input.GetTouch (0).position.y;
				return !mAndroidAdClass.CallStatic<bool> ("checkVideoIconClick", x, y);
			}
		}
		return false;
	}

	public string dealText (string stringIn)
	{
		// Returns its input unchanged after logging it.
		Debug.Log ("+++ StringIn== " + stringIn + " ---StringOut== " + stringIn);
		return stringIn;
	}

	public void LogGOsChildsName (GameObject go)
	{
		Transform[] children = go.GetComponentsInChildren<Transform> ();
		string debugInfo = "+++ GameObject " + go.name + " has childs as follow: ";
		foreach (Transform child in children) {
			debugInfo += "\n" + child.name;
		}
		Debug.Log (debugInfo);
	}
	
	public void HideChildeByName(GameObject go, string[] names)
	{
		// GetComponentsInChildren includes go's own Transform and, by default, only active
		// objects, so the root is also deactivated if its name is listed.
		Transform[] children = go.GetComponentsInChildren<Transform> ();
		string debugInfo = "+++ GameObject " + go.name + " has childs as follow: ";
		foreach (Transform child in children) {
			for ( int i=0; i< names.Length; i++)
			{
				if ( names[i]==child.name)
				{
					child.gameObject.SetActive(false);
					Debug.Log ("+++ child [" + child.name + "] has been deactivated");
				}
			}
			debugInfo += "\n" + child.name;
		}
		Debug.Log (debugInfo);
	}

	public void LogComponetsName (GameObject go)
	{
		Component[] components = go.GetComponents<Component> ();
		string debugInfo = "+++ GameObject " + go.name + " has components as follow: ";
		
		//use the foreach to iterate throught the array
		foreach (Component component in components) {
			debugInfo += "\n" + component.GetType ();
		}
		Debug.Log (debugInfo);
	}

	public void plusLog (object obj)
	{
		Debug.Log ("+++ " + obj);
	}
	internal string debugPayStr ="";//用于unity测试支付回调
	public string curIconName="";
}
