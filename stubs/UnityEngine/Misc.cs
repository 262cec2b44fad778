// Stand-in for UnityEngine Screen, Resolution, SystemInfo, QualitySettings and GUILayout; not the real library.
// A 1280x720 landscape device; screen settings are only held, the quality level is not kept.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {

	public struct Resolution {
		public int width;
		public int height;
		public int refreshRate;

		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen {
		// The device's own resolution; SetResolution changes only the rendering size below.
		public static Resolution currentResolution = new Resolution { width = 1280, height = 720, refreshRate = 60 };
		static int screenWidth = 1280, screenHeight = 720;

		public static int width { get { return screenWidth; } }
		public static int height { get { return screenHeight; } }
		public static float dpi = 320f;
		public static bool fullScreen = true;
		public static int sleepTimeout;

		public static void SetResolution(int width, int height, bool fullscreen) {
			screenWidth = width;
			screenHeight = height;
			fullScreen = fullscreen;
		}
	}

	public static class SystemInfo {
		static string deviceId;

		public static string deviceModel { get { return "Host Device"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static bool supportsAccelerometer { get { return true; } }
		public static bool supportsGyroscope { get { return true; } }
		public static bool supportsShadows { get { return true; } }

		// 32 hex digits, stable for this machine and user.
		public static string deviceUniqueIdentifier {
			get {
				if (deviceId == null) {
					byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					deviceId = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return deviceId;
			}
		}
	}

	public static class QualitySettings {
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}

	public sealed class GUILayoutOption {
		internal readonly string kind;
		internal readonly float value;
		internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
	}

	// Immediate-mode GUI: nothing is drawn, so no button is ever pressed.
	public static class GUILayout {
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption("MinHeight", minHeight); }
	}
}
