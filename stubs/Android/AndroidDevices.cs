// Stand-in for the Java side the game reaches through AndroidJavaClass: Unity's player activity,
// the ad SDK (com.sdkUnityTwo.UnityApiNovTwo), the pay SDK (pay.unity.UnityPayNovTwo) and the
// music-check plugin; not the real libraries. Videos complete at once and answer "1"; the pay SDK
// answers unpaid unless a test sets PaySdk.NextAnswerPaid. Answers reach the game as the native
// side's do: a later frame, method handleResult on the object named by setHandleName.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AndroidDevice
{
	internal static class Devices
	{
		public static object Call(AndroidJavaObject obj, string method, object[] args)
		{
			switch (obj.className) {
			case UnityPlayer.ActivityClass:
				return UnityPlayer.CallActivity(method, args);
			case AdSdk.ClassName:
				return AdSdk.Call(method, args);
			case PaySdk.ClassName:
				return PaySdk.Call(method, args);
			case MusicPlugin.ClassName:
				return MusicPlugin.Call(method, args);
			}
			return Unknown(obj.className, method);
		}

		public static object GetStatic(AndroidJavaObject obj, string field)
		{
			if (obj.className == UnityPlayer.ClassName && field == "currentActivity")
				return UnityPlayer.currentActivity;
			return Unknown(obj.className, field);
		}

		public static object Unknown(string className, string member)
		{
			Debug.Log("[android] no stand-in for " + className + "." + member);
			return null;
		}
	}

	public static class UnityPlayer
	{
		public const string ClassName = "com.unity3d.player.UnityPlayer";
		public const string ActivityClass = "com.unity3d.player.UnityPlayerActivity";

		public static readonly AndroidJavaObject currentActivity = new AndroidJavaObject(ActivityClass);
		private static readonly AndroidJavaObject window = new AndroidJavaObject("android.view.Window");

		internal static object CallActivity(string method, object[] args)
		{
			if (method == "getWindow")
				return window;
			return Devices.Unknown(ActivityClass, method);
		}
	}

	public static class AdSdk
	{
		public const string ClassName = "com.sdkUnityTwo.UnityApiNovTwo";

		public class Icon
		{
			public string imgName;
			public string position;
			public int x, y, w, h;
			public bool animation;
		}

		// What the game asked for, for tests to read.
		public static List<string> videosShown = new List<string>();
		public static List<string> fullAdsShown = new List<string>();
		public static Icon shownIcon;
		public static string handleName;

		internal static object Call(string method, object[] args)
		{
			switch (method) {
			case "init":
			case "shareFb":
			case "showExitDialog":
			case "toast":
			case "showAlertDialog":
				return null;
			case "setHandleName":
				handleName = (string)args[1];
				return null;
			case "showVideo":
				// The video plays to the end at once and reports success.
				videosShown.Add((string)args[1]);
				NativeMessages.Post(handleName, "1");
				return null;
			case "showFullAd":
				// Full-screen ads close at once; they grant nothing, so no answer is sent.
				fullAdsShown.Add((string)args[1]);
				return null;
			case "showVideoIcon":
				shownIcon = new Icon {
					imgName = (string)args[0], position = (string)args[1],
					x = (int)args[2], y = (int)args[3], w = (int)args[4], h = (int)args[5],
					animation = (bool)args[6]
				};
				return null;
			case "hiddenVideoIcon":
				shownIcon = null;
				return null;
			case "checkVideoIconClick":
				return IconContains(Convert.ToSingle(args[0]), Convert.ToSingle(args[1]));
			}
			return Devices.Unknown(ClassName, method);
		}

		// The icon's x, y, w, h taken as a screen rectangle from the bottom-left corner.
		private static bool IconContains(float px, float py)
		{
			if (shownIcon == null)
				return false;
			return px >= shownIcon.x && px <= shownIcon.x + shownIcon.w && py >= shownIcon.y && py <= shownIcon.y + shownIcon.h;
		}
	}

	public static class PaySdk
	{
		public const string ClassName = "pay.unity.UnityPayNovTwo";

		/// <summary>
		/// Set only by a test: the next charge answers paid ("1,...") instead of unpaid.
		/// </summary>
		public static bool NextAnswerPaid;
		public static List<string> charges = new List<string>();
		public static string handleName;

		internal static object Call(string method, object[] args)
		{
			switch (method) {
			case "onCreate":
				return null;
			case "setHandleName":
				handleName = (string)args[0];
				return null;
			case "doCharge":
				string payid = args[0].ToString();
				string payStr = args.Length > 1 ? (string)args[1] : "";
				charges.Add(payid + "," + payStr);
				string status = NextAnswerPaid ? "1" : "0";
				NextAnswerPaid = false;
				NativeMessages.Post(handleName, status + "," + payid + "," + payStr);
				return null;
			}
			return Devices.Unknown(ClassName, method);
		}
	}

	public static class MusicPlugin
	{
		public const string ClassName = "com.mivefen.ismusicactive.UnityPlugin";

		/// <summary>
		/// Whether another app plays music; nothing plays here.
		/// </summary>
		public static bool musicActive;

		internal static object Call(string method, object[] args)
		{
			if (method == "isMusicActive")
				return musicActive;
			return Devices.Unknown(ClassName, method);
		}
	}

	/// <summary>
	/// Delivers the native side's answers on a later frame, as UnitySendMessage does: the method
	/// handleResult of the components on the object with the given name.
	/// </summary>
	public class NativeMessages : MonoBehaviour
	{
		private static NativeMessages instance;
		private List<KeyValuePair<string, string>> pending = new List<KeyValuePair<string, string>>();

		public static void Post(string objectName, string message)
		{
			if (instance == null) {
				GameObject go = new GameObject("NativeMessages");
				UnityEngine.Object.DontDestroyOnLoad(go);
				instance = go.AddComponent<NativeMessages>();
			}
			instance.pending.Add(new KeyValuePair<string, string>(objectName, message));
		}

		void Update()
		{
			if (pending.Count == 0)
				return;
			List<KeyValuePair<string, string>> now = pending;
			pending = new List<KeyValuePair<string, string>>();
			foreach (KeyValuePair<string, string> item in now)
				Deliver(item.Key, item.Value);
		}

		private static void Deliver(string objectName, string message)
		{
			GameObject target = objectName == null ? null : GameObject.Find(objectName);
			if (target == null) {
				Debug.Log("[android] no object " + objectName + " for message " + message);
				return;
			}
			target.SendMessage("handleResult", message);
		}
	}
}
