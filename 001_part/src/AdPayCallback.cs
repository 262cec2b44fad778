/*
 * Receives payment results from the native pay plugin, which messages this persistent object by
 * name, and hands the payment string to one pending game action. Adunion4Unity.Init creates the
 * host object, and Awake then publishes it as Instance.
 */
using UnityEngine;
using System;

/// <summary>
///@brief 整体逻辑为游戏每次支付触发原生插件支付购卷，这样可以保证用户在此游戏点击支付跳转原生购卷界面。
///1.客户端购卷支付，当用户在只购卷时，原生插件回调自动游戏支付逻辑，需要游戏监听该回调，游戏可以做真正的支付逻辑。
///2.游戏自动触发购卷支付，用户当账户未余额时，原生插件支持用户跳转购卷界面，并购卷，讲支付信息传入用户账户742，用户回到游戏购卷支付。
///游戏监听该回调，游戏可以做真正的支付逻辑。
/// </summary>
public class AdPayCallback : MonoBehaviour{
	//支付回调处理
	private static AdPayCallback mInstance = null;
	private Action<string> callback;
	public static AdPayCallback Instance {
		get {
			return mInstance;
		}
	}

	void Awake ()
	{
		Debug.Log ("+++AdPayCallback Awake: ");
		mInstance = this;
		DontDestroyOnLoad (gameObject);
	}
	
	public void handleResult(string result)
	{
		Debug.Log ("+++AdPayCallback handleResult: "+result);
		if (!string.IsNullOrEmpty (result)) {
			// When the first comma-separated field is "1", at least three fields must be present:
			// the second is only logged as the pay id and the third goes to the callback, so
			// "1,7,abc" hands over "abc". The callback is cleared afterwards, so a repeated
			// success message runs nothing.
			string[] rsParam = result.Split(',');
			if (rsParam [0].Equals ("1")) {
				
				Debug.Log ("+++AdPayCallback payid : "+rsParam[1]);
				Debug.Log ("+++AdPayCallback payStr : "+rsParam[2]);
				
				if (callback != null) {
					callback(rsParam[2]); //payStr
					callback = null;
				}
			}
		}
	}
	
	//设置回调方法
	public void SetCallback (Action<string> action)
	{
		this.callback = action;
		if (Adunion4Unity.Instance.isDebug)
			callback(Adunion4Unity.Instance.debugPayStr);
	}
}
