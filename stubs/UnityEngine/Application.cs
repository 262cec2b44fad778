// Stand-in for UnityEngine.Application, its enums, and the UnityEngine.SceneManagement namespace; not the real library.
namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer, WSAPlayerX86, WSAPlayerX64, WSAPlayerARM, PS4, XboxOne, tvOS, Switch }

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian,
		Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
		SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
		ChineseSimplified, ChineseTraditional, Unknown
	}

	/// <summary>The host sets internetReachability, systemLanguage and platform; Engine.Reset restores the defaults.</summary>
	public static class Application
	{
		public static string persistentDataPath { get; private set; }
		public static NetworkReachability internetReachability { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		public static RuntimePlatform platform { get; set; }
		public static int targetFrameRate { get; set; }
		public static string lastOpenedURL { get; private set; }

		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static string loadedLevelName { get { return Engine.ActiveScene; } }

		static Application() { Reset(System.IO.Path.GetFullPath("save")); }

		internal static void Reset(string dataPath) {
			persistentDataPath = dataPath;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			systemLanguage = SystemLanguage.English;
			platform = RuntimePlatform.Android;
			targetFrameRate = -1;
			lastOpenedURL = null;
		}

		/// <summary>The scene is loaded at the start of the next frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName); }

		public static void Quit() {
			Engine.QuitRequested = true;
			Engine.Log("[quit]");
		}

		public static void OpenURL(string url) {
			lastOpenedURL = url;
			Engine.Log("[url] " + url);
		}
	}
}

// Imported by ConditionInterface.cs; nothing from it is used.
namespace UnityEngine.SceneManagement
{
}
