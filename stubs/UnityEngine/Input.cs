// Stand-in for UnityEngine.Input (keys, axes, mouse, touches, accelerometer, gyro): state the host sets; not the real library.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public float updateInterval { get; set; }
		/// <summary>Set by the host.</summary>
		public Vector3 gravity { get; set; }
	}

	/// <summary>
	/// The host drives it between frames: SetKey (GetKeyDown/GetKeyUp hold for the next frame only),
	/// SetAxis (unset axes follow the arrow keys), SetMouse, SetTouches, SetAcceleration, SetJoystickNames, gyro.gravity.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touchList = new Touch[0];
		static string[] joysticks = new string[0];

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		/// <summary>
		/// An axis name that is neither set nor Horizontal/Vertical gives 0 in this stub, unlike
		/// Unity, which throws an ArgumentException for an axis missing from its Input Manager.
		/// </summary>
		public static float GetAxis(string axisName) {
			float v;
			axes.TryGetValue(axisName, out v);
			return v != 0f ? v : KeyAxis(axisName);
		}
		// Unity's default input axes: Horizontal = left/right arrows or a/d, Vertical = down/up arrows or s/w.
		static float KeyAxis(string axisName) {
			if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
			if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
			return 0f;
		}
		/// <summary>
		/// This gives the same value as GetAxis here, whereas Unity smooths GetAxis from keys over
		/// several frames and only GetAxisRaw jumps straight to -1, 0 or 1.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get; private set; }

		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		public static Vector3 acceleration { get; private set; }
		public static Gyroscope gyro { get; private set; } = new Gyroscope();
		public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }

		// ---- host control
		public static void SetKey(KeyCode key, bool isDown) {
			if (isDown && held.Add(key)) nextDown.Add(key);
			if (!isDown && held.Remove(key)) nextUp.Add(key);
		}
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetMouse(Vector3 position, bool buttonDown) {
			mousePosition = position;
			SetKey(KeyCode.Mouse0, buttonDown);
		}
		public static void SetTouches(params Touch[] current) { touchList = current ?? new Touch[0]; }
		public static void SetAcceleration(Vector3 value) { acceleration = value; }
		public static void SetJoystickNames(params string[] names) { joysticks = names ?? new string[0]; }

		internal static void BeginFrame() {
			down.Clear(); up.Clear();
			down.UnionWith(nextDown); up.UnionWith(nextUp);
			nextDown.Clear(); nextUp.Clear();
		}
		internal static void EndFrame() { down.Clear(); up.Clear(); }

		internal static void Reset() {
			held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); axes.Clear();
			touchList = new Touch[0];
			joysticks = new string[0];
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
			gyro = new Gyroscope();
		}
	}
}
