// Stand-in for UnityEngine.Time: game time advanced by Engine.Frame (no wall clock); not the real library.
namespace UnityEngine
{
	public static class Time
	{
		internal static float levelLoadTime;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// This is fixed within a frame here, while Unity reads the real clock on each call.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt) {
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			unscaledTime += dt;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset() {
			deltaTime = unscaledDeltaTime = time = unscaledTime = levelLoadTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
