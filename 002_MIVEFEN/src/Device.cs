/*
 * Gives static screen and hardware queries. The aspect category, the raw aspect and the UI range
 * are computed together on first use and then cached. The native resolution is captured on first
 * read, and the low fill rate check is evaluated once and then remembered.
 */
using UnityEngine;

public enum ScreenRatio: int {
	RatioUnset = -1,
	Ratio43,
	Ratio32,
	Ratio1610,
	Ratio169
};

public static class Device
{
	static string [] lowFillrateDevices = new string [] {
		"SCH-R970C",
		"SCH-R970X",
		"SGH-M919V",
		"SGH-I337M",
		"SGH-N045",
		"GT-I9502",
		"SCH-I959",
		"GT-I9508",
		"SCH-R970",
		"SPH-L720",
		"SCH-I545",
		"SGH-M919",
		"SGH-I337",
		"GT-I9505G",
		"GT-I9506",
		"GT-I9505",
		"SHV-E330K",
		"SHV-E330L",
		"SHV-E330S",
		"SHV-E300K",
		"SHV-E300L",
		"SHV-E300S",
		"GT-I9500",
	};

	/// <summary>
	/// RatioUnset marks the cache as empty, and RefreshAspectRatio never leaves it unset, so the
	/// values are never recomputed afterwards.
	/// </summary>
	private static ScreenRatio screenAspect = ScreenRatio.RatioUnset;
	private static float screenAspectRaw;
	private static float uiRange;

	#region Use these Device properties

	public static ScreenRatio ScreenAspect {
		get {
			if (screenAspect == ScreenRatio.RatioUnset) {
				RefreshAspectRatio(); 
			}
			return screenAspect;
		}
	}

	public static float ScreenAspectRaw {
		get {
			if (screenAspect == ScreenRatio.RatioUnset) {
				RefreshAspectRatio(); 
			}
			return screenAspectRaw;
		}
	}

	public static float UIRange {
		get {
			if (screenAspect == ScreenRatio.RatioUnset) {
				RefreshAspectRatio();
			}
			return uiRange;
		}
	}
	/// <summary>
	/// Captured once, so later SetResolution calls do not change the base that SetScreenHeight
	/// scales from.
	/// </summary>
	private static Resolution? nativeResolution = null;
	public static Resolution NativeResolution {
		get {
			if (nativeResolution == null) {
				nativeResolution = Screen.currentResolution;
			}
			return nativeResolution.Value;
		}
	}

	private static bool? deviceHasLowFillrate = null;
	#endregion

	/// <summary>
	/// The raw ratio is the long side divided by the short side. uiRange equals that ratio in
	/// landscape and its inverse in portrait. For example, 1920x1080 gives 1.78, which is Ratio169,
	/// and 1024x768 gives 1.33, which is Ratio43. A ratio below 1.32, such as a square screen,
	/// falls back to Ratio43.
	/// </summary>
	private static void RefreshAspectRatio() { 
		screenAspectRaw = Screen.width <= Screen.height ? 
			((float)Screen.height / (float)Screen.width) :
				((float)Screen.width / (float)Screen.height);

		uiRange = Screen.width <= Screen.height ?
			1.0f / screenAspectRaw :
				screenAspectRaw;

		screenAspect = ScreenRatio.RatioUnset;

		if (screenAspectRaw >= 1.32f
		    && screenAspectRaw <= 1.49f) {
			screenAspect = ScreenRatio.Ratio43;
			return;
		}

		if (screenAspectRaw > 1.49f
		    && screenAspectRaw <= 1.59f) {
			screenAspect = ScreenRatio.Ratio32;
			return;
		}

		if (screenAspectRaw > 1.59f
		    && screenAspectRaw <= 1.74f) {
			screenAspect = ScreenRatio.Ratio1610;
			return;
		}

		if (screenAspectRaw > 1.74f) {
			screenAspect = ScreenRatio.Ratio169;
		}

		if (screenAspect == ScreenRatio.RatioUnset) {
			screenAspect = ScreenRatio.Ratio43;
		}
	}

	public static bool IsConnected() {
		return (true);
	}

	public static bool SupportsShadows ()
	{
		return (SystemInfo.supportsShadows);
	}

	public static bool IsHardwareDecent ()
	{
		return (!SystemInfo.deviceModel.Contains ("iPhone2")
		        && !SystemInfo.deviceModel.Contains ("iPhone3"));
	}

	/// <summary>
	/// Any native height of 720 or less is treated as not low fill rate without checking the model.
	/// Above that, the device model must contain one of the listed strings.
	/// </summary>
	public static bool HasLowFillrate() {
		if (deviceHasLowFillrate != null) {
			return deviceHasLowFillrate.Value;
		}

		if (NativeResolution.height <= 720) {
			deviceHasLowFillrate = false;
		} else {
			var currentModel = SystemInfo.deviceModel;
			var hasLowFillRate = false;
			for (int i = 0; i < lowFillrateDevices.Length; i++) {
				if (currentModel.Contains(lowFillrateDevices[i])) {
					hasLowFillRate = true;
					break;
				}
			}
			deviceHasLowFillrate = hasLowFillRate;
		}

		return deviceHasLowFillrate.Value;
	}

	public static void SetScreenHeight (int height)
	{
		Resolution nativeRes = NativeResolution;
		// The native resolution is scaled so its height becomes 720 and the aspect is kept:
		// 2560x1440 gives a rate of 0.5 and a full-screen 1280x720.
		float targetStretchRate = 720.0f / nativeRes.height;
		Screen.SetResolution (
			Mathf.RoundToInt (nativeRes.width * targetStretchRate),
			Mathf.RoundToInt (nativeRes.height * targetStretchRate),
			true);
	}
	
	/// <summary>
	/// Returns the diagonal in inches, since dpiX and dpiY hold the width and height in inches. For
	/// example, 1080x1920 at 441 dpi gives about 2.45 and 4.35, for a diagonal near 5.0.
	/// </summary>
	public static float GetScreenInchSize ()
	{
		float dpi = Screen.dpi;
		if (Mathf.Approximately(dpi, 0)) {
			// Fallback when the DPI is unknown
			dpi = 170;
		}
		
		float screenInch, dpiX, dpiY;
		dpiY = Screen.height / dpi;
		dpiX = Screen.width / dpi;

		screenInch = Mathf.Sqrt (Mathf.Pow (dpiY, 2) + Mathf.Pow (dpiX, 2));
		return screenInch;
	}
}
