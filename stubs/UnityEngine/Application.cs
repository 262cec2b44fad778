// Stand-in for UnityEngine.Application, its enums, and the UnityEngine.SceneManagement namespace; not the real library.
namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian,
		Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
		SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
		ChineseSimplified, ChineseTraditional, Unknown
	}

	/// <summary>The host sets internetReachability and systemLanguage; Engine.Reset restores the defaults.</summary>
	public static class Application
	{
		public static string persistentDataPath { get; private set; }
		public static NetworkReachability internetReachability { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		public static int targetFrameRate { get; set; }

		static Application() { Reset(System.IO.Path.GetFullPath("save")); }

		internal static void Reset(string dataPath) {
			persistentDataPath = dataPath;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			systemLanguage = SystemLanguage.English;
			targetFrameRate = -1;
		}

		/// <summary>The scene is loaded at the start of the next frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName); }

		public static void Quit() {
			Engine.QuitRequested = true;
			Engine.Log("[quit]");
		}
	}
}

// Imported by ConditionInterface.cs; nothing from it is used.
namespace UnityEngine.SceneManagement
{
}
