// Stand-in for UnityEngine.Random; not the real library. Seedable, backed by System.Random.
namespace UnityEngine {

	public static class Random {
		static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// a float in [0, 1], both ends included
		public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max exclusive; returns min when the range is empty
		public static int Range(int min, int max) {
			if (max <= min) return min;
			return rng.Next(min, max);
		}
	}
}
