// Stand-in for UnityEngine.Debug: writes to the console through Engine.Log; not the real library.
namespace UnityEngine
{
	public class Debug
	{
		/// <summary>
		/// Always true in this stub, while Unity gives false in a player that is not a development
		/// build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Engine.Log(Text(message)); }
		public static void Log(object message, Object context) { Engine.Log(Text(message)); }
		public static void LogWarning(object message) { Engine.Log("[warning] " + Text(message)); }
		public static void LogWarning(object message, Object context) { Engine.Log("[warning] " + Text(message)); }
		public static void LogError(object message) { Engine.Log("[error] " + Text(message)); }
		public static void LogError(object message, Object context) { Engine.Log("[error] " + Text(message)); }

		// Nothing is drawn.
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
