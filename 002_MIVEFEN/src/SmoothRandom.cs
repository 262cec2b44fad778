/*
 * Gives smoothly drifting pseudo-random values driven by Time.time, all sampled from one shared
 * FractalNoise that is created on first use.
 */
using UnityEngine;

public class SmoothRandom
{
	private static FractalNoise s_Noise;
	
	public static Vector3 GetVector3(float speed)
	{
		float x = Time.time * 0.01f * speed;
 
 		return new Vector3(Get().HybridMultifractal(x, 15.73f, 0.0f), Get().HybridMultifractal(x, 63.94f, 0.0f), Get().HybridMultifractal(x, 0.2f, 0.0f));
	}
	
	public static float Get(float speed)
	{
		float x = Time.time * 0.01f * speed;
 
		// x is scaled by 0.01 a second time here, so at the same speed this value drifts 100 times
		// slower than GetVector3.
		return Get().HybridMultifractal(x * 0.01f, 15.7f, 0.65f);
	}
	
	private static FractalNoise Get ()
	{
		if (s_Noise == null)
			s_Noise = new FractalNoise (1.27f, 2.04f, 8.36f);
		
		return s_Noise;
	}
}
