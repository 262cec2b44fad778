// Stand-in for UnityEngine.TouchScreenKeyboard; not the real library.
// Device stand-in: Open shows no keyboard; the host or a test types with TouchScreenKeyboard.Type(text).
namespace UnityEngine {

	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

	public class TouchScreenKeyboard {
		static TouchScreenKeyboard open;

		public string text;
		public bool done;
		public bool wasCanceled;
		public bool active;

		TouchScreenKeyboard(string text) {
			this.text = text ?? "";
			active = true;
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) {
			if (open != null) open.active = false;
			open = new TouchScreenKeyboard(text);
			return open;
		}

		/// <summary>Not in Unity: types text into the open keyboard and confirms it. False when none is open.</summary>
		public static bool Type(string text) {
			if (open == null || !open.active) return false;
			open.text = text;
			open.done = true;
			open.active = false;
			return true;
		}
	}
}
